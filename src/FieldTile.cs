using UnityEngine;

/// <summary>
/// XML persistance object for FielTiles.
/// </summary>
public class FieldTileXml : ResourceTileXml {}

/// <summary>
/// FieldTiles represent fields capable of generating wheat, a food resource. FieldTiles
/// use hydration and drying mechanics, like RockTiles and TreeTiles do.
/// </summary>
public class FieldTile : ResourceTile {
    public override string GetGeneratedResourceName() {
        return Resource.wheatName;
    }

    protected override void RotateModel(int rotation){
        base.RotateModel(rotation);
        transform.Find("FieldGrown0").transform.Rotate(Vector3.up, 90*rotation);
        transform.Find("FieldGrowing0").transform.Rotate(Vector3.up, 90*rotation);
    }
}
