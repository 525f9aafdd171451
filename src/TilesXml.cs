/*
 * XML root that holds all saved tiles for XmlSerializer.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class TilesXml
{
	/// <summary>
	/// Each entry's element name selects its subclass when reading and writing, so a TempleTileXml
	/// is stored as &lt;TempleTile&gt;.
	/// </summary>
	[XmlArray("Tiles")]
	[XmlArrayItem("Tile", typeof(TileXml))]
	[XmlArrayItem("DryTile", typeof(DryTileXml))]
	[XmlArrayItem("DryingTile", typeof(DryingTileXml))]
	[XmlArrayItem("BoostTile", typeof(BoostTileXml))]
	[XmlArrayItem("VillageTile", typeof(VillageTileXml))]
	[XmlArrayItem("ResourceTile", typeof(ResourceTileXml))]
	[XmlArrayItem("DecorationTile", typeof(DecorationTileXml))]
	[XmlArrayItem("TempleTile", typeof(TempleTileXml))]
	public List<TileXml> tiles = new List<TileXml>();
}
