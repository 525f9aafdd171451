/*
 * XML persistence object of a village: the tile's state plus the cloud power it has stored and
 * the timers of its cloud power generator.
 */

/// <summary>
/// XML persistence object for VillageTiles.
/// </summary>
public class VillageTileXml : TileXml {
	/// <summary>
	/// Cloud power generated but not yet collected. <see cref="VillageTile.StoredCloudPower"/>
	/// </summary>
	public int storedCloudPower;
	/// <summary>
	/// Saved state of the timer bank of the village's cloud power generator.
	/// </summary>
	public TimerBankXml timerBank;
}
