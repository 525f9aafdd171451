/*
 * Declares boost tiles and their save data, adding nothing to the Tile and TileXml bases.
 */
using UnityEngine;

public class BoostTileXml : TileXml {

}

public class BoostTile : Tile {

}
