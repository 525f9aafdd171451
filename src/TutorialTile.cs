/*
 * An abstract drying tile for tutorials. Drying can be switched on or off per instance, and
 * dryness is kept below the drought threshold.
 */
using UnityEngine;

public abstract class TutorialTile : DryingTile
{

    [SerializeField]
    private bool shouldDry;

    public override bool ShouldDry()
    {
        return shouldDry;
    }

    protected override void AdvanceDrought(float seconds)
    {
        // If the projected dryness, Dryness plus deltaTime times seconds, would reach the
        // threshold, dryness is clamped just under it instead. Example: a threshold of 100 clamps
        // dryness to 99.
        if (this.Dryness + TimeManager.deltaTime*seconds < this.DrynessThreshold)
        {
            base.AdvanceDrought(seconds);
        } else
        {
            this.Dryness = 0.99f*this.DrynessThreshold;
        }
        
    }
}
