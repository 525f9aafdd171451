using UnityEngine;

/// <summary>
/// XML persistance object for OasisTiles.
/// </summary>
public class OasisTileXml : TileXml {}

/// <summary>
/// OasisTile represents the water source of a scene. It is a special tile, different from all other types of tiles
/// and correspondingly it has its own graphical representation, it should be unique in a scene, it wouldn't make
/// sense to have more than one and behaves differently from all other tiles, being the only possible tile of its
/// type and serving a particular purpose.
/// </summary>
public class OasisTile : Tile, IWateringTile {
    #region Prefab variables
    /// <summary>
    /// Water bed container that is attached to this instance.
    /// </summary>
    [SerializeField] WaterBedsContainer bedContainer;
    #endregion

    protected override void Awake(){
        base.Awake();
    }
    protected override void Start(){
        base.Start();
        bedContainer.SetWaterBed();
    }
    public bool IsWatering() {
        return true;
    }

    #region Event handling methods
    protected override void OnNeighbourAdded(Tile neighbour) {
        base.OnNeighbourAdded(neighbour);
        if (neighbour is IWateringTile) {
            bedContainer.SetWaterBed();
        }
    }
    protected override void OnNeighbourRemoved(Tile neighbour) {
        base.OnNeighbourRemoved(neighbour);
        if (neighbour is IWateringTile) {
            bedContainer.SetWaterBed();
        }
    }
    #endregion
}
