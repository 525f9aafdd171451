/*
 * Saves and restores the map's tiles, grouped by island, through one XML file. Save writes one
 * group per direct child of the map holder and one entry per Tile beneath it. Load first copies a
 * bundled default island into the save path when no file exists, then recreates every tile under
 * its named island object.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Controls the total save state.
/// </summary>
public class TilePersistence : PersistenceProvider<List<Tile>>
{
  private string filename;
  private string mapTag;
  
  public TilePersistence (string filename, string mapTag)
  {
    this.filename = filename;
    this.mapTag = mapTag;
  }
  
  private static string baseXmlFile = "XML/BaseIsland/tiles";
	public bool Save()
	{
		Transform mapHolder = GameObject.FindGameObjectWithTag(mapTag).transform;
    List<TilesXml> xmlIslands = new List<TilesXml>();
    bool allIslandsSaved = true; /// flag that says if all the islands save smoothly
		foreach(Transform islandTransform in mapHolder)
		{
      // An entry is added for every island child, even one with no tiles, and the inner loop
      // always appends to this newest entry.
      xmlIslands.Add(new TilesXml());
      foreach(Transform tileTransform in islandTransform)
      {
        Tile tile = tileTransform.GetComponent<Tile>();
        if(tile != null)
        {
          xmlIslands[xmlIslands.Count-1].tiles.Add(tile.Save());
        }
      }
		}
		
    Debug.Log("Saving tiles.");
		XmlParser.Save<List<TilesXml>>(xmlIslands, filename);
		return allIslandsSaved;
	}
	private void SetupStandardIsland()
	{
  	// The bundled text is copied unchanged; Resources.Load returns null when no asset has this
  	// path, and data.text would then throw.
  	TextAsset data = (TextAsset) Resources.Load(baseXmlFile);
		File.WriteAllText(Application.persistentDataPath + "/" + filename, data.text);
		Debug.Log("Wrote to "+ filename);
  }
  /// <summary>
	/// Loads all Tiles.
	/// </summary>
	/// <returns>
	/// A list containing the data for all Tiles in the game.
	/// </returns>
  public List<Tile> Load()
  {
    Transform mapHolder = GameObject.FindGameObjectWithTag(mapTag).transform;
    List<Tile> tiles = new List<Tile>();

    if(!XmlParser.FileExists(filename))
    {
      SetupStandardIsland();
    }
    List<TilesXml> intermediates = XmlParser.Load <List<TilesXml>>(filename);
    foreach (TilesXml islandXml in intermediates)
    {
    	foreach(TileXml xml in islandXml.tiles)
    	{
        // The tile's parentName, not its group in the file, decides where it goes; tiles that
        // share a name join one island, which is made on first need under the map holder.
        Transform islandTransform = mapHolder.Find(xml.parentName);
    		if(islandTransform == null)
    		{
    		  islandTransform = new GameObject(xml.parentName).transform;
    		  islandTransform.parent = mapHolder;
    		}
				GameObject tileGameObject = xml.Create(islandTransform);
	      tiles.Add(tileGameObject.GetComponent<Tile>());
    	}
    }
    return tiles;
  }

  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      Singleton<PersistenceController>.Instance.DebugLog("Removing saved tile data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
}
