/*
 * Generates cloud power on a timer for a village tile. Start registers one repeating timer per
 * village level in the TimerBank, and each level gets a longer interval than the one below it.
 * Only the timer for the tile's current level runs. When that timer fires, GenerateCloudPower
 * works out an amount from population and level, moves to the new level's timer if the tile level
 * has changed, and raises CloudPowerGenerated with the amount. Awake caches the TimerBank, the
 * VillageTile and its level, and Start and the timer callbacks depend on those cached values.
 */
using UnityEngine;

[RequireComponent(typeof(TimerBank))]
public class CloudPowerGenerator : BaseBehaviour
{
    private TimerBank timerBank;
    private VillageTile tile;
    private int tileLevel;

    [SerializeField]
    private float cloudPowerPerPopulation = 1.5f;

    [SerializeField]
    private float generationRateFactor = 120f;

    [SerializeField]
    private float generationRateFlatModifier = 30f;

    [SerializeField]
    private float levelMultiplier = .1f;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        timerBank = GetComponent<TimerBank>();
        tile = GetComponent<VillageTile>();
        // Without a VillageTile the cached level is 0, and no timer is keyed "0", so SetGenerating
        // finds no timer and GenerateCloudPower returns early.
        if (tile == null)
        {
            DebugLogError("Could not find VillageTile via GetComponent!");
            tileLevel = 0;
        }
        else
        {
            tileLevel = tile.Level;
        }
    }

    public delegate void CloudPowerGeneratedHandler(int amount);
    public event CloudPowerGeneratedHandler CloudPowerGenerated;

    protected void Start()
    {
        // add timers for all levels
        for (int level = 1; level <= tile.MaxVillageLevel; ++level)
        {
            float interval = GetInterval(level);
            DebugLog("Adding timer: level " + level + ", duration: " + interval);
            // AddTimer returns false when the key already exists, for example when the bank was
            // loaded from a save. Loaded timers carry no callback, so the existing timer gets
            // GenerateCloudPower rebound instead of being replaced.
            bool success = timerBank.AddTimer(level.ToString(), new Timer(GenerateCloudPower, interval, repeating: true), false);
            if (!success)
            {
                timerBank.GetTimer(level.ToString()).OnFire = GenerateCloudPower;
            }
        }

        if (tileLevel > 0)
        {
            SetGenerating(true);
        }
    }

    public void SetGenerating(bool startNow)
    {
        Timer timer;

        if (startNow)
        {
            // The cached level is refreshed only when starting, so a stop call stops the timer of
            // the level that was actually running.
            tileLevel = tile.Level;
        }

        timer = timerBank.GetTimer(tileLevel.ToString());
        // Timers are keyed "1" to MaxVillageLevel, so level 0 or an out-of-range level has no
        // timer and the call does nothing.
        if (timer == null)
        {
            return;
        }

        DebugLog("Setting the timer to start: " + startNow);
        if (startNow)
        {
            timer.Start();
        } else
        {
            timer.Stop();
        }
    }

    public void GenerateCloudPower()
    {
        if (tileLevel <= 0)
        {
            return;
        }

        // The amount is computed with the level whose interval just finished, before any level
        // change below is applied.
        int generatedCloudPower = GetAmountPerInterval(tileLevel);
        Timer levelTimer = timerBank.GetTimer(tileLevel.ToString());
        DebugLog("Cloud Power interval finished for level " + tileLevel + ". Generated Cloud Power: " + generatedCloudPower);

        if (levelTimer == null)
        {
            DebugLogError("No timer found for village level " + tileLevel);
        }
        else if (tileLevel != tile.Level)
        {
            // The tile's level has changed since this timer started, so the old level's timer is
            // stopped and the new level's timer is started. Because the old timer is stopped
            // inside its own callback, its Update loop ends.
            tileLevel = tile.Level;
            Timer nextLevelTimer = timerBank.GetTimer(tileLevel.ToString());
            levelTimer.Stop();
            if (nextLevelTimer != null)
            {
                DebugLog("Cloud Power interval started for level " + tileLevel + ". Duration: " + nextLevelTimer.Duration);
                nextLevelTimer.Start();
            }
        }

        if (CloudPowerGenerated != null)
        {
            CloudPowerGenerated(generatedCloudPower);
        }
    }

    private float GetInterval(int level)
    {
        // With the defaults (factor 120, flat 30), level 1 gives 120 - 90 = 30 s, level 2 gives
        // 150 s and level 3 gives 270 s, so each level adds one factor to the interval.
        return generationRateFactor * level - (generationRateFactor - generationRateFlatModifier);
    }

    private int GetAmountPerInterval(int level)
    {
        // The result is truncated to an int. Example with the defaults: population 10 at level 2
        // gives 1.5 * 10 * (1 + 0.1 * 2) = 18.
        return (int)(cloudPowerPerPopulation * tile.Population * (1 + levelMultiplier * level));
    }
}
