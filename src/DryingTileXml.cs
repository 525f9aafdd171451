/*
 * Save data for drying tiles, adding a dryness value to TileXml.
 */
using UnityEngine;

public class DryingTileXml : TileXml {
	public float dryness;
}
