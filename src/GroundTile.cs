using UnityEngine;


/// <summary>
/// XML persistance object for GroundTiles.
/// </summary>
public class GroundTileXml : TileXml {}

/// <summary>
/// GroundTiles don't do anything particular in the game besides preventing water from traveling over
/// them. They are the default type of a tile in a new game (as opposed to GrassTile).
/// </summary>
public class GroundTile : Tile {
	protected override void RotateModel(int rotation){
		base.RotateModel(rotation);
		transform.Find("Plane").transform.Rotate(Vector3.up, 90*rotation);
	}
}
