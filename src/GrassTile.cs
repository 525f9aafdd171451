using UnityEngine;

/// <summary>
/// GrassTiles are a type of tile that can dry up and may have decorations on them, but have no other
/// properties/actions on them. They are used as a start point for building your own empire.
/// </summary>
public class GrassTile : DryingTile {

	[SerializeField] private GameObject construction;
	private ActionManager actionManager;

    protected override void Awake(){
        base.Awake();
        actionManager = Singleton<ActionManager>.Instance;
        actionManager.ActionStarted += ConstructHut;
    }

    protected override void OnDestroy(){
        base.OnDestroy();
        if (actionManager != null) {
            actionManager.ActionStarted -= ConstructHut;
        }
    }

    private void ConstructHut(Action action, Tile tile){
        if (action.Name.Equals("BuildHut1") && tile.Equals(this)){
            construction.SetActive(true);
        }
    }


    public override void HandleClick()
    {
        base.HandleClick();
    }


    public override void HandleUnclick()
    {
        base.HandleUnclick();
    }


    protected override void RotateModel(int rotation){
		base.RotateModel(rotation);
		transform.Find("Plane").transform.Rotate(Vector3.up, 90*rotation);
	}
}
