/*
 * A village of huts, built on grass by the BuildHut actions and raised a level by each further
 * BuildHut. Its CloudPowerGenerator makes cloud power at a rate set by the level; the village
 * stores it until the player taps the village, which adds it to the CloudPower resource. The
 * village's population follows its level and is counted in the Population resource.
 */
using UnityEngine;

/// <summary>
/// A tile that houses villagers and generates cloud power; its prefab carries the
/// CloudPowerGenerator (with its TimerBank).
/// </summary>
public class VillageTile : Tile {
	#region Prefab variables
	/// <summary>
	/// The highest level a village can reach.
	/// </summary>
	[SerializeField] private int maxVillageLevel = 5;
	#endregion
	#region Public properties
	/// <summary>
	/// The highest level a village can reach.
	/// </summary>
	public int MaxVillageLevel { get { return maxVillageLevel; } }
	/// <summary>
	/// Cloud power generated and not yet collected by the player.
	/// </summary>
	public int StoredCloudPower { get; protected set; }
	/// <summary>
	/// Number of villagers living in the village at its current level.
	/// </summary>
	public int Population { get { return GetPopulation(Level); } }
	#endregion
	#region Event handling methods
	protected override void Awake() {
		base.Awake();
		builtAfterLoad = Singleton<GameController>.Instance.AfterWorldLoaded;
		timerBank = GetComponent<TimerBank>();
		generator = GetComponent<CloudPowerGenerator>();
		generator.CloudPowerGenerated += OnCloudPowerGenerated;
	}
	/// <summary>
	/// A village built now brings its population and starts generating; a loaded one resumes
	/// generating at its level.
	/// </summary>
	protected override void Start() {
		base.Start();
		if (builtAfterLoad) {
			OnLevelChange(0);
		} else {
			generator.SetGenerating(true);
		}
	}
	private void OnCloudPowerGenerated(int amount) {
		StoredCloudPower += amount;
	}
	/// <summary>
	/// Restarts the generator for the new level and adds the population difference.
	/// </summary>
	/// <param name="oldLevel">Level before the change.</param>
	protected override void OnLevelChange(int oldLevel) {
		base.OnLevelChange(oldLevel);
		generator.SetGenerating(false);
		generator.SetGenerating(true);
		int populationChange = GetPopulation(Level) - GetPopulation(oldLevel);
		if (populationChange != 0) {
			Singleton<ResourceManager>.Instance.AddResource(Resource.populationName, populationChange);
		}
	}
	/// <summary>
	/// Collects the stored cloud power, after the base click handling.
	/// </summary>
	public override void HandleClick() {
		base.HandleClick();
		if (StoredCloudPower > 0) {
			Singleton<ResourceManager>.Instance.AddResource(Resource.cloudPowerName, StoredCloudPower);
			StoredCloudPower = 0;
		}
	}
	public override TileXml Save(TileXml xml = null) {
		if (xml == null) {
			xml = new VillageTileXml();
		}
		base.Save(xml);
		VillageTileXml villageXml = xml as VillageTileXml;
		if (villageXml != null) {
			villageXml.storedCloudPower = StoredCloudPower;
			villageXml.timerBank = timerBank.Save();
		} else {
			DebugLogError("Saving a village tile but the XML object is not of type VillageTileXml!");
		}
		return xml;
	}
	public override void Load(TileXml xml) {
		base.Load(xml);
		VillageTileXml villageXml = xml as VillageTileXml;
		if (villageXml != null) {
			StoredCloudPower = villageXml.storedCloudPower;
			timerBank.Load(villageXml.timerBank);
		} else {
			DebugLogError("Loading a village tile but the XML object is not of type VillageTileXml!");
		}
	}
	#endregion
	#region Helper methods
	/// <summary>
	/// Population of a village of the given level (none below level 1).
	/// </summary>
	private static int GetPopulation(int villageLevel) {
		int[] populations = BuildingReequestsUtilitiy.populationPerVillageLvl;
		if (villageLevel <= 0) return 0;
		return populations[System.Math.Min(villageLevel, populations.Length) - 1];
	}
	#endregion

	private bool builtAfterLoad;
	private TimerBank timerBank;
	private CloudPowerGenerator generator;
}
