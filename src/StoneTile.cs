/*
 * Stone resource tile that never dries and turns its extra models along with the tile.
 */
using UnityEngine;

public class StoneTile : ResourceTile
{
	public override string GetGeneratedResourceName ()
	{
		return Resource.stoneName;
	}

	public override bool ShouldDry ()
	{
		return false;
	}

	protected override void RotateModel (int rotation)
	{
		base.RotateModel(rotation);
		// Each rotation step adds 90 degrees, so 3 turns the model 270.
		transform.Find("Plane").transform.Rotate(Vector3.up, 90 * rotation);
		transform.Find("Mountain1").transform.Rotate(Vector3.up, 90 * rotation);
	}
}
