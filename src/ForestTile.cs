using UnityEngine;

/// <summary>
/// ForestTiles represent forests capable of generating wood, a construction resource.
/// ForestTiles use hydration and drying mechanics, like RockTiles and FieldTiles do.
/// </summary>
public class ForestTile : ResourceTile {
    public override string GetGeneratedResourceName() {
        return Resource.woodName;
    }

    protected override void RotateModel(int rotation){
        base.RotateModel(rotation);
        transform.Find("ForestGrowing0").transform.Rotate(Vector3.up, 90*rotation);
        transform.Find("ForestGrowing1").transform.Rotate(Vector3.up, 90*rotation);
        transform.Find("ForestDepleted0").transform.Rotate(Vector3.up, 90*rotation);
        transform.Find("ForestDepleted1").transform.Rotate(Vector3.up, 90*rotation);
    }
}
