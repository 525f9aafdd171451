/*
 * Groups water tiles into formations: sets of orthogonally connected water tiles that share one
 * WaterTileFormation object, which records whether the set touches the oasis and how many of its
 * tiles are being watered. When a neighbour is added, formations either merge (the larger absorbs
 * the smaller) or are flagged for a rebuild. Level changes and neighbour removals also flag a
 * rebuild. LateUpdate then rebuilds the formation with flood fills. A formation linked to the
 * oasis fills its tiles to level 1 and keeps their dryness at zero. Drying is blocked while the
 * oasis link or a watering action lasts.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterTile : DryingTile, IWateringTile {
	/// <summary>
	/// Shared by reference with every tile in the same formation. Awake sets it, so it is non-null
	/// before any neighbour event.
	/// </summary>
	private WaterTileFormation formation;
	[SerializeField] private WaterBedsContainer bedContainer;

	public WaterTileFormation Formation {
		get {
			return this.formation;
		}
		// Assigning a formation that touches the oasis fills this tile to level 1, refreshes its
		// neighbours and zeroes dryness across the whole new formation, so every assignment during
		// a merge or rebuild repeats that reset.
		private set {
			if (Debug.isDebugBuild) {
				string log = "Setting formation to:";
				if (value != null) {
					foreach (WaterTile waterTile in value.tiles) {
						log += " " + waterTile.GetCoordinates();
					}
				}
				DebugLog (log);
			}
			else if (value == null) {
				DebugLogError ("Setting formation to null!");
			}
			
			this.formation = value;

			if (this.Formation.IsConnectedToOasis) {
				this.level = 1;
				this.UpdateMaterial ();
				this.UpdateNeighboursWatered ();
				this.ResetDryness ();
			}
		}
	}

	public override Action CurrentAction {
		get {
			return base.CurrentAction;
		}
		set {
			// Counts watering actions on the whole formation. FinishAction and CancelAction
			// subtract one again, and ShouldDry refuses to dry while the count is above zero.
			if (value != null && value.Watering) {
				this.Formation.TilesBeingWatered += 1;
			}
			base.CurrentAction = value;
		}
	}

	protected override void Awake () {
		base.Awake ();

		// Every tile starts as a single-tile formation until a neighbour event merges it or a
		// rebuild replaces it.
		this.formation = new WaterTileFormation ();
		this.formation.tiles.Add (this);
	}

	public override void Load (TileXml xml) {
		base.Load (xml);
		// A loaded watering action is counted as the setter counts a new one.
		if (this.CurrentAction != null && this.CurrentAction.Watering) {
			this.Formation.TilesBeingWatered += 1;
		}
	}

	protected override void Start () {
		base.Start ();
		this.UpdateMaterial ();
		bedContainer.SetWaterBed ();
	}

	/// <summary>
	/// Runs after all Updates, so changes within a frame are handled in one rebuild. The first tile
	/// to see the shared flag does the rebuild, and the flag is then cleared on that tile's new
	/// formation.
	/// </summary>
	protected void LateUpdate () {
		if (this.Formation.NeedsUpdate) {
			this.UpdateFormation ();
			this.Formation.NeedsUpdate = false;
		}
	}

	/// <summary>
	/// Only a tile that holds water and sits next to a dry tile dries, and only when its formation
	/// is cut off from the oasis, no tile in it is being watered and this tile has no action.
	/// </summary>
	public override bool ShouldDry ()
	{
        return this.HasDryNeighbour
					    && this.IsWatering ()
					    && !this.Formation.IsConnectedToOasis
					    && this.Formation.TilesBeingWatered <= 0
					    && this.CurrentAction == null;
	}

	protected override void OnLevelChange (int oldLevel) {
		base.OnLevelChange (oldLevel);

		// Update water body around tile if it becomes/is no longer watering.
		if (oldLevel == 0 && this.Level != 0
			|| this.Level == 0 && oldLevel != 0) {
			this.UpdateNeighboursWatered ();

			this.DebugLog ("Formation needs to be updated.");
			this.Formation.NeedsUpdate = true;
		}

		this.UpdateMaterial ();
	}

	private void UpdateMaterial () {
		// The material is picked by level, so level 2 loads "Materials/Water 2". If no such
		// material exists, the current one stays.
		Material mat = Resources.Load <Material> ("Materials/Water " + this.Level);
		if (mat != null)
		{
			this.GetComponentInChildren <Renderer> ().material = mat;
		}
	}

	protected override void FinishAction () {
		// The counter is read from CurrentAction before the base call, which runs last.
		if (this.CurrentAction.Watering) {
			this.Formation.TilesBeingWatered -= 1;
		}
		
		base.FinishAction ();
	}

	public override void CancelAction () {
		if (this.CurrentAction.Watering) {
			this.Formation.TilesBeingWatered -= 1;
		}

		// Clears IsWatered before the base cancel, which then advances time by one tick, with the
		// watering counter already lowered.
		this.IsWatered = false;

		base.CancelAction ();
	}

	// Updates neighbours to see if they are watered.
	protected void UpdateNeighboursWatered () {
		// Recomputes IsWatered from scratch for each DryingTile neighbour, true only if one of its
		// own neighbours is an IWateringTile that holds water. This covers both gaining and losing
		// water.
		foreach (Tile neighbour in this.Neighbours) {
			DryingTile dryingTile = neighbour as DryingTile;
			if (dryingTile != null) {
				dryingTile.IsWatered = dryingTile.HasNeighbourType (
					tile => {
						IWateringTile waterTile = tile as IWateringTile;
						return waterTile != null && waterTile.IsWatering ();
					}
				);
			}
		}
	}

	protected override void OnNeighbourAdded (Tile neighbour) {
		base.OnNeighbourAdded (neighbour);

		bool isOrthogonal = this.IsOrthogonalNeighbour (neighbour);

		WaterTile waterTile = neighbour as WaterTile;

		// Any watering neighbour, diagonal included, changes the bed shape.
		if(neighbour is IWateringTile)
		{
			bedContainer.SetWaterBed ();

		}
		// Only orthogonal water tiles from another formation lead to a merge or a rebuild.
		if (waterTile != null && isOrthogonal && !this.Formation.tiles.Contains (waterTile)) {
			// Update formation if tiles are becoming (dis)connected from/to the oasis.
			if (((!waterTile.IsWatering () && this.IsWatering ()
				|| waterTile.IsWatering () && !this.IsWatering ())
				&& (!waterTile.Formation.IsConnectedToOasis && this.Formation.IsConnectedToOasis))
				|| (waterTile.Formation.IsConnectedToOasis && !this.Formation.IsConnectedToOasis)) {
				this.Formation.NeedsUpdate = true;

				return;
			}

			// If this tile is not in the same formation as the neighbour, merge the formations.
			if (this.Formation.tiles.Count > waterTile.Formation.tiles.Count) {
				// Merge own formation with other formation.
				this.DebugLog (
					"Merging formation with " + waterTile.GetCoordinates () + " (this formation is larger)"
				);
				this.MergeFormationWith (waterTile);
			}
			else {
				// Merge other formation with own formation.
				this.DebugLog (
					"Merging formation with " + waterTile.GetCoordinates () + " (this formation is smaller)"
				);
				waterTile.MergeFormationWith (this);
			}

			if (Debug.isDebugBuild) {
				string log = "Updated formation (neighbour added: {0}):";

				foreach (WaterTile t in this.Formation.tiles) {
					log += " " + t.GetCoordinates ();
				}

				log += ", oasis: " + this.Formation.IsConnectedToOasis;

				DebugLog (
					string.Format (
						log,
						neighbour.GetCoordinates ()
					)
				);
			}
		}
		else if (isOrthogonal && neighbour is OasisTile) {
			// An orthogonal oasis links the whole shared formation and zeroes dryness for all its
			// tiles.
			this.Formation.IsConnectedToOasis = true;
			this.ResetDryness ();
		}
	}

	protected override void OnNeighbourRemoved (Tile neighbour) {
		// Update formation.
		if (this.BeingDestroyed) {
			return;
		}

		base.OnNeighbourRemoved (neighbour);

		if (neighbour is IWateringTile) {
			this.DebugLog (
				"Formation needs to be updated."
			);
			this.Formation.NeedsUpdate = true;
		}

		if (neighbour is IWateringTile) {
			bedContainer.SetWaterBed ();
		}
	}

	protected override void OnDestroy () {
		// Removes itself from the shared set, so the remaining tiles' formation no longer holds
		// it.
		this.Formation.tiles.Remove (this);

		base.OnDestroy ();
	}

	// Merges this tile's formation with the formation of the given tile.
	protected void MergeFormationWith (WaterTile waterTile) {
		// The absorbed tiles are added first, then the oasis flags are ORed and the watering
		// counts added, then each absorbed tile gets the merged formation through the setter. The
		// loop keeps enumerating the old set, so reassigning waterTile itself partway through does
		// not change what it visits.
		foreach (WaterTile tile in waterTile.Formation.tiles) {
			this.Formation.tiles.Add (tile);
		}

		this.Formation.IsConnectedToOasis = this.Formation.IsConnectedToOasis
			|| waterTile.Formation.IsConnectedToOasis;
		this.Formation.TilesBeingWatered += waterTile.Formation.TilesBeingWatered;

		foreach (WaterTile tile in waterTile.Formation.tiles) {
			tile.Formation = this.Formation;
		}
	}

	// Updates the formation around this water tile.
	protected void UpdateFormation () {
		// Every tile of the stale formation is queued, and each one not yet processed starts a
		// flood fill that yields a new formation. A formation split in two therefore becomes two
		// formations.
		Queue <WaterTile> toProcess = new Queue <WaterTile> (
			this.formation.tiles
		);

		HashSet <WaterTile> processed = new HashSet <WaterTile> ();

		while (toProcess.Count > 0) {
			WaterTile tile = toProcess.Dequeue ();

			if (tile.BeingDestroyed || processed.Contains (tile)) {
				// Skip this tile if it is no longer in the formation.
				string log = "Skipping " + tile.GetCoordinates () + " in update formation: tile ";
				if (tile.BeingDestroyed) {
					log += "being destroyed.";
				}
				else if (processed.Contains (tile)) {
					log += "already processed.";
				}

				this.DebugLog (log);
				continue;
			}

			HashSet <WaterTile> connectedTiles = null;
			HashSet<WaterTile> sameTypeConnected = new HashSet<WaterTile>();
			bool connectedToOasis = false;

			WaterTileFormation waterTileFormation = new WaterTileFormation ();

			tile.GetConnectedTiles (
				processed,
				ref connectedTiles,
				ref connectedToOasis,
                sameTypeConnected
			);

            // Without the oasis, only tiles in the same water state as the start tile are kept.
            // The others are dropped from processed so that they start their own fill later. For
            // example, in wet A - dry B - wet C starting at A, only A is kept, and B and C are
            // handled afterwards.
            if (!connectedToOasis)
            {
                processed.RemoveWhere(waterTile => connectedTiles.Contains(waterTile) && !sameTypeConnected.Contains(waterTile));
                connectedTiles = sameTypeConnected;
            }

			waterTileFormation.tiles = connectedTiles;
			waterTileFormation.IsConnectedToOasis = connectedToOasis;

			foreach (WaterTile connectedTile in connectedTiles) {
				// Dry tiles reached in a formation linked to the oasis are filled before the
				// formation is assigned.
				if (!connectedTile.IsWatering () && waterTileFormation.IsConnectedToOasis)
				{
					connectedTile.level = 1;
					connectedTile.UpdateMaterial ();
					connectedTile.UpdateNeighboursWatered ();
				}

				// Assign new water tile formation, which counts the watering actions of its tiles.
				connectedTile.Formation = waterTileFormation;
				if (connectedTile.CurrentAction != null && connectedTile.CurrentAction.Watering) {
					waterTileFormation.TilesBeingWatered += 1;
				}
			}

			if (Debug.isDebugBuild) {
				string log = "Updated formation (current tile was {0}):";

				foreach (WaterTile t in tile.Formation.tiles) {
					log += " " + t.GetCoordinates ();
				}

				log += ", oasis: " + tile.Formation.IsConnectedToOasis;
				tile.DebugLog (
					string.Format (
						log,
						tile.GetCoordinates ()
					)
				);
			}
		}
	}

	// Gets a list of all tiles orthogonally connected to this tile.
	protected void GetConnectedTiles (
		HashSet <WaterTile> processedTiles,
		ref HashSet <WaterTile> connected,
		ref bool connectedToOasis,
        HashSet<WaterTile> sameTypeConnected
	) {
		// A depth-first fill. The connected set is created on the first call and shared through
		// the recursion by ref, as is the oasis flag.
		if (connected == null) {
			connected = new HashSet <WaterTile> ();
		}

		processedTiles.Add (this);
		connected.Add (this);
        // Becomes null once the chain crosses a change of water state and stays null deeper, so
        // tiles beyond that change count as connected, and as the same type only when a chain of
        // their own state reaches them too.
        if(sameTypeConnected != null) sameTypeConnected.Add (this);

		// Go trough all neighbours:
		// - Check if any of the neighbours is the oasis.
		// - Add orthogonal water tiles to the connected set.
		// - Get a list of all water tiles connected to those tiles.
		foreach (Tile neighbour in this.Neighbours) {
			if (!this.IsOrthogonalNeighbour (neighbour)) {
				continue;
			}

			if (neighbour.BeingDestroyed) {
				continue;
			}

			// The oasis is detected anywhere in the fill, including through tiles of the other
			// water state.
			if (neighbour is OasisTile) {
				connectedToOasis = true;
			}
			
			WaterTile waterTile = neighbour as WaterTile;
			// processedTiles marks tiles visited in this fill and also tiles claimed by earlier
			// fills in the same rebuild. A tile of this fill first reached across a change of water
			// state is entered again from a tile of its own state, so that it joins the same type.
			bool rejoins = sameTypeConnected != null && connected.Contains (waterTile)
				&& !sameTypeConnected.Contains (waterTile) && this.IsWatering () == waterTile.IsWatering ();
			if (waterTile == null || processedTiles.Contains (waterTile) && !rejoins) {
				continue;
			}
            bool sameType;

            if (this.IsWatering () == waterTile.IsWatering ()) sameType = true;
            else sameType = false;
            
            waterTile.GetConnectedTiles (
				processedTiles,
				ref connected,
				ref connectedToOasis,
                (sameType == true)? sameTypeConnected : null
            );
		}
	}

	protected override void ResetDryness () {
		// Resets every tile in the formation, not only this one.
		foreach (WaterTile tile in this.Formation.tiles) {
			this.DebugLog ("Resetting dryness of " + tile.GetCoordinates ());
			tile.Dryness = 0;
		}
	}

	public bool IsWatering () {
		// Level 0 is a dry bed. Any level above 0 holds water and waters neighbouring tiles.
		return this.Level > 0;
	}
}
