/// <summary>
/// Save-data type for decoration tiles, adding no fields to DryingTileXml.
/// </summary>
public class DecorationTileXml : DryingTileXml {

}

public class DecorationTile : DryingTile {

}
