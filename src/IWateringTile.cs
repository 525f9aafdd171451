/*
 * A tile that can hold water and so keeps its neighbours watered (the oasis always, a water tile
 * while its level is above 0). Drying tiles ask their neighbours through this interface.
 */

/// <summary>
/// A tile that may water the tiles around it.
/// </summary>
public interface IWateringTile {
	/// <summary>
	/// True while this tile holds water and waters its neighbours.
	/// </summary>
	bool IsWatering();
}
