/// <summary>
/// Saved form of a temple tile, carrying only TileXml's fields.
/// </summary>
public class TempleTileXml : TileXml
{
}
