/*
 * One set of orthogonally connected water tiles. Every WaterTile of the set shares the same
 * formation object, which records whether the set touches the oasis, how many of its tiles are
 * being watered right now and whether the set must be rebuilt in the next LateUpdate.
 */
using System.Collections.Generic;

/// <summary>
/// The shared state of a group of connected water tiles.
/// </summary>
public class WaterTileFormation {
	/// <summary>
	/// The water tiles that belong to this formation.
	/// </summary>
	public HashSet<WaterTile> tiles = new HashSet<WaterTile>();

	/// <summary>
	/// True if one of the tiles is orthogonally next to the oasis.
	/// </summary>
	public bool IsConnectedToOasis { get; set; }

	/// <summary>
	/// Number of tiles of this formation that have a watering action running.
	/// </summary>
	public int TilesBeingWatered { get; set; }

	/// <summary>
	/// True when the tiles have changed and the formation must be recomputed.
	/// </summary>
	public bool NeedsUpdate { get; set; }
}
