using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// This type of tiles use a drying mechanic.
/// If they have adjacent wet tiles, they can stay hydrated.
/// If not, they will dry out over time and eventually degenerate into another tile type.
/// </summary>
public abstract class DryingTile : Tile {
    #region Event declatations
    public delegate void DryingFinishedHandler(GameObject newTile);
    /// <summary>
    /// Triggered when this tile finished drying up and (potentially) lost its previous
    /// identity to become something else.
    /// </summary>
    public event DryingFinishedHandler DryingFinished;
    #endregion
    #region Prefab variables
    #region Drought
    /// <summary>
    /// How fast the tile will dry outs (dryness level increment per time unit).
    /// </summary>
    [SerializeField] private float dryingSpeed = 0.1f;
    /// <summary>
    /// When the tile's dryness level surpasses this value, the tile will
    /// dry out.
    /// </summary>
    [SerializeField] private float drynessThreshold = 100;
    /// <summary>
    /// Prefab of type of tile to turn into after drying out.
    /// </summary>
    [SerializeField] private string degenerateTileType = "GroundTile";
    #endregion
    #endregion
    #region Public properties
    /// <summary>
    /// The dryness level threshold after which the tile will dry out.
    /// </summary>
    public float DrynessThreshold { get { return drynessThreshold; } }
    /// <summary>
    /// True if this tile is part of a waterbed and will stay watered as long as there
    /// are wet tiles adjacent to it.
    /// </summary>
    public bool IsWatered {
        get { return isWatered; }
        set {
            isWatered = value;
            DebugLog("Watered status: " + IsWatered);
        }
    }
    /// <summary>
    /// True if this tile has at least one adjacent dry tile and may start drying out.
    /// </summary>
    public bool HasDryNeighbour {
        get { return hasDryNeighbour; }
        protected set {
            hasDryNeighbour = value;
            DebugLog("Dry neighbour status: " + HasDryNeighbour);
        }
    }
    /// <summary>
    /// The current dryness level of the tile.
    /// </summary>
    public float Dryness { get; protected set; }
    #endregion
    #region Event handling methods
    protected override void Awake(){
        base.Awake();
        Dryness = 0.0f;
        isWatered = false;
        hasDryNeighbour = false;
        if (tileDryingSliderCanvas != null)
        {
            drynessSlider = tileDryingSliderCanvas.GetComponentsInChildren<Slider>(true)[0];
        }
    }
    public override void AdvanceTime(float seconds) {
        base.AdvanceTime(seconds);
        if (ShouldDry()) {
            AdvanceDrought(seconds);
        }
    }
    /// <summary>
    /// Updates the drought levels for this frame
    /// </summary>
    /// <param name="seconds">Seconds that have passed since the last update.</param>
    protected virtual void AdvanceDrought(float seconds) {
        Dryness += dryingSpeed * seconds;
        if (Dryness >= drynessThreshold) {
            DebugLog("Drying up!");
            OnDryingUp();
        }
    }
    /// <summary>
    /// Check if the tile should start drying. This method can be overriden to add
    /// conditions under which the tile will stop drying (see ResourceTile for example).
    /// </summary>
    public virtual bool ShouldDry(){
        return !IsWatered && CurrentAction == null && HasDryNeighbour && Level > 0;
    }

    /// <summary>
    /// Checkif drying so that the UI shows up correctly
    /// </summary>
    public override void CheckIfDrying()
    {
        if (this.tileDryingSliderCanvas != null)
        {

            if (ShouldDry())
            {

                this.tileDryingSliderCanvas.gameObject.SetActive(true);
                drynessSlider.maxValue = DrynessThreshold;
                drynessSlider.value  = DrynessThreshold-Dryness;

            }
            else
            {
                this.tileDryingSliderCanvas.gameObject.SetActive(false);
            }
        }

    }
    public override void Load(TileXml xml) {
        base.Load(xml);
        DryingTileXml dryingXml = xml as DryingTileXml;
        if (dryingXml != null) {
            Dryness = dryingXml.dryness;
        } else {
            DebugLogError("Loading a drying tile but the XML object is not of type DryingTileXml!");
        }
    }
    public override TileXml Save(TileXml xml = null) {
        if (xml == null) {
            xml = new DryingTileXml();
        }
        base.Save(xml);
        DryingTileXml dryingXml = xml as DryingTileXml;
        if (dryingXml != null) {
            dryingXml.dryness = Dryness;
        } else {
            DebugLogError("Saving a drying tile but the XML object is not of type DryingTileXml!");
        }
        return xml;
    }
    /// <summary>
    /// Notify the tile that a new neighbour object has been added. <see cref="Tile.OnNeighbourAdded"/>
    /// </summary>
    /// <param name="neighbour">The new neighbour object.</param>
    protected override void OnNeighbourAdded(Tile neighbour) {
        if (!HasDryNeighbour && neighbour is DryTile) {
            HasDryNeighbour = true;
        } else if (!IsWatered) {
            IWateringTile watering = neighbour as IWateringTile;
            if (watering != null) {
                IsWatered = watering.IsWatering();
            }
        }
    }
    /// <summary>
    /// Notify the tile that a neighbour object has been removed. <see cref="Tile.OnNeighbourRemoved"/>
    /// </summary>
    /// <param name="neighbour">The removed neighbour object.</param>
    protected override void OnNeighbourRemoved(Tile neighbour) {
        if (BeingDestroyed) return;
        if (HasDryNeighbour && neighbour is DryTile) {
            HasDryNeighbour = HasNeighbourType(tile => tile is DryTile);
        } else if (IsWatered && neighbour is IWateringTile) {
            IsWatered = HasNeighbourType(tile => { IWateringTile watering = tile as IWateringTile; return watering != null && watering.IsWatering(); });
        }
    }
    #endregion
    #region Helper methods
    /// <summary>
    /// Check if this tile has at least one neighbour of a certain type.
    /// </summary>
    /// <param name="predicate">Type test to perform on all neighbours.</param>
    /// <returns>True if at least one of the neighbours matches the type case.</returns>
    public bool HasNeighbourType(Predicate<Tile> predicate) {
        foreach (Tile neighbour in Neighbours) {
            if (predicate(neighbour)) return true;
        }
        return false;
    }
    /// <summary>
    /// Invoked when the tile has dried up and will degenerate. It checks if the tile should not be replaced with a new one,
    /// but just changed into a different type, then triggers the <see cref="DryingFinished"/> event.
    /// </summary>
    protected virtual void OnDryingUp(){
        GameObject newTile;
        if (GetType().Name.Equals(degenerateTileType))
        {
            Level = degenerateTileLevel;
            Dryness = 0;
            newTile = gameObject;
        }
        else
        {
            newTile = ChangeType(degenerateTileType, degenerateTileLevel, ResourceTileStage.Depleted);
        }
        OnDryingFinished(newTile);
    }
    /// <summary>
    /// Invokes the <see cref="DryingFinished"/> event with the new tile as the parameter.
    /// </summary>
    /// <param name="newTile">New tile that resulted after the degeneration.</param>
	private void OnDryingFinished(GameObject newTile) {
        if (DryingFinished != null) {
            DryingFinished(newTile);
        }
    }
    /// <summary>
    /// If this tile was watered, make sure that it will start drying up again from the start. <see cref="Tile.FinishAction"/>
    /// </summary>
    protected override void FinishAction() {
        if (CurrentAction.Watering) {
            ResetDryness();
        }
        base.FinishAction();
    }
    /// <summary>
    /// If an action is canceled, we still had the chance to reset the drying level, so make sure
    /// that the drying process is advanced. <see cref="Tile.CancelAction"/>
    /// </summary>
    public override void CancelAction() {
        base.CancelAction();
        AdvanceTime(TimeManager.deltaTime);
    }
    /// <summary>
    /// Sneak a neat trick, if an action is finshed whenever we boost it, it still has the chance
    /// to reset the dryness level of the tile if applicable. <see cref="Tile.BoostAction"/>
    /// </summary>
    public override void BoostAction() {
        FinishAction();
    }
    /// <summary>
    /// Resets the dryness to 0.0f in case the tile was watered successfully.
    /// </summary>
    protected virtual void ResetDryness(){
        DebugLog("Resetting dryness.");
        Dryness = 0;
    }
    /// <summary>
    /// Computes the dryness level at which this tile will be drying out.
    /// Will be used to prevent timeskiping past this event.
    /// </summary>
	public override float GetTimeToNextGameEvent() {
        float timeToDrynessStart = float.PositiveInfinity;
        if (ShouldDry()) {
            timeToDrynessStart = (DrynessThreshold - Dryness)/dryingSpeed;
        }
        return Mathf.Min(base.GetTimeToNextGameEvent(), timeToDrynessStart);
    }
    #endregion

    private bool isWatered;
    private bool hasDryNeighbour;
    [SerializeField] private int degenerateTileLevel;

    private Slider drynessSlider;
}
