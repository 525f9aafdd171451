using UnityEngine;

/// <summary>
/// LimestoneTiles represent limestone outcrops capable of mining limestone, a construction resource.
/// LimestoneTiles don't have any behaviours besides mining limestone.
/// </summary>
public class LimestoneTile : ResourceTile {
    public override string GetGeneratedResourceName() {
        return Resource.limestoneName;
    }

    public override bool ShouldDry() {
        return false;
    }

    protected override void RotateModel(int rotation) {
        base.RotateModel(rotation);
        transform.Find("lime_stone_GEO_npe").transform.Rotate(Vector3.up, 90 * rotation);
    }
}
