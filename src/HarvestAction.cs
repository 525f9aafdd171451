/*
 * Runs a harvest on a resource tile. Trigger shows the tool object and sets the animator bool for
 * the resource, and tile events end the action instead of Update. Leaving the Harvesting stage
 * ends it with success, and a cancelled tile action with the resource's name interrupts it. OnDone
 * unsubscribes from the tile, hides the tool and clears the bool.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarvestAction : AIAction
{
    //keys - resource names, values - animation param names
    private static readonly Dictionary<string, string> resourceNameToAnimationBool = new Dictionary<string, string>
                                                                                         {
                                                                                             {Resource.wheatName, "Harvesting Grain"},
                                                                                             {Resource.woodName, "Harvesting Wood"},
                                                                                             {Resource.stoneName, "Harvesting Stone"}
                                                                                         };

    /// <summary>
    /// Tool objects are found under the villager's Visuals child by these names, and both maps use
    /// the same keys.
    /// </summary>
    private static readonly Dictionary<string, string> resourceNameToAnimationTool = new Dictionary<string, string>
                                                                                         {
                                                                                             {Resource.wheatName, "scythe_GRP"},
                                                                                             {Resource.woodName, "axe_GRP"},
                                                                                             {Resource.stoneName, "tool_GRP"}
                                                                                         };

    private readonly Tile _tile;
    private readonly string _actionName;
    /// <summary>
    /// Stays empty for an unknown resource or a non-resource tile, and then the tool and animation
    /// steps are skipped.
    /// </summary>
    private readonly string _animationName = string.Empty;

    public HarvestAction(AI ai, bool once, Tile tile, string actionName)
        : base(ai, once)
        
    {
        name = "Harvest";

        // On a non-resource tile the constructor stops here and leaves the tile unset, so no
        // events are subscribed and OnDone skips unsubscribing.
        if (!(tile is ResourceTile))
        {
            Debug.Log("ERROR: HarvestAction created for non-resource tile at " + tile.GetCoordinates());
            return;
        }

        var resourceTile = tile as ResourceTile;
        _actionName = actionName;
        if (resourceNameToAnimationBool.ContainsKey(_actionName))
        {
            _animationName = resourceNameToAnimationBool[_actionName];
        }
        _tile = resourceTile;
        // These subscriptions happen at construction, before Trigger, and the isEnabled guard
        // ignores any event that arrives earlier.
        _tile.ActionCanceled += OnActionCancelled;

        resourceTile.StageChanged += OnStageChanged;
    }

    public void OnStageChanged(ResourceTile tile, ResourceTileStage newstage)
    {
        // Any stage other than Harvesting ends the harvest as a success.
        if (newstage != ResourceTileStage.Harvesting)
        {
            OnDone(new DoneEventArgs(true));
        }
    }

    public void OnActionCancelled(Action action)
    {
        if (action.Name.Equals(_actionName))
        {
            Interrupt();
        }
    }

    public override void FixedUpdate()
    { }

    public override void Update()
    { }

    protected override void OnDone(DoneEventArgs e)
    {
        if (!isEnabled) 
            return;

        // The field is typed Tile, so a cast is needed to reach StageChanged on ResourceTile.
        if (_tile != null)
        {
            _tile.ActionCanceled -= OnActionCancelled;
            ((ResourceTile)_tile).StageChanged -= OnStageChanged;
        }

        isEnabled = false;

        if (!_animationName.Equals(string.Empty))
        {
            // The tool map always holds this key, because the animation name is only set when the
            // bool map has the same key.
            ai.transform.Find("Visuals/" + resourceNameToAnimationTool[_actionName]).gameObject.SetActive(false);
            ai.animator.SetBool(_animationName, false);
        }
        base.OnDone(e);
    }

    public override void Interrupt()
    {
        if (!isEnabled) 
            return;

        OnDone(new DoneEventArgs(false));
    }

    public override void Trigger()
    {
        isEnabled = true;
        
        if (!_animationName.Equals(string.Empty))
        {
            ai.transform.Find("Visuals/" + resourceNameToAnimationTool[_actionName]).gameObject.SetActive(true);
            ai.animator.SetBool(_animationName, true);
        }
        Singleton<AudioManager>.Instance.VillagerAction("Harvest", ai.transform);
    }
}
