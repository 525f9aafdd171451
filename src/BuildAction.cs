/*
 * Plays the building animation until the tile at the given coordinates finishes an action whose
 * name starts with BuildHut. The tile is looked up and subscribed to only in Trigger, and OnDone
 * unsubscribes, so the coordinates must name an existing tile when the action starts.
 */
using System;
using UnityEngine;

public class BuildAction : AIAction
{
    private Tile tile;
    private readonly string tileCoords;
    private readonly string animationBool = "Building";

    public BuildAction(AI ai, bool once, string coords)
        : base(ai, once)
    {
        name = "Build";
        tileCoords = coords; 
    }

    public override void FixedUpdate() { }

    public override void Update() { }

    protected override void OnDone(DoneEventArgs e)
    {
        // Because of this guard, a second Done, or an Interrupt that comes before Trigger, does
        // nothing.
        if (!isEnabled) 
            return;

        tile.ActionFinished -= OnActionFinished;
        isEnabled = false;
        ai.animator.SetBool(animationBool, false);
        base.OnDone(e);
    }

    public override void Interrupt()
    {
        if (!isEnabled) 
            return;

        OnDone(new DoneEventArgs(false));
    }

    private Tile FindTile(string coords)
    {
        string[] vals = coords.Split('/');
        int x = Convert.ToInt32(vals[0]);
        int z = Convert.ToInt32(vals[1]);

        return Map.Instance.GetTile(x, z);    
    }

    public override void Trigger()
    {
        isEnabled = true;
        ai.animator.SetBool(animationBool, true);
        tile = FindTile(tileCoords);
        tile.ActionFinished += OnActionFinished;
        Singleton<AudioManager>.Instance.VillagerAction("Build", ai.transform);
    }

    /// <summary>
    /// Other finished tile actions, such as a change to grass, are ignored.
    /// </summary>
    private void OnActionFinished(Action action)
    {
        if (action.Name.StartsWith("BuildHut"))
        {
            OnDone(new DoneEventArgs(true));
        }
    }
}
