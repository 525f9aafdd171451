/*
 * Catches up on the time that passed since the last save, once the world has loaded. Simulate
 * stores the offline seconds. Each LateUpdate then calls AdvanceSimulation, which takes the
 * shortest time to the next game event among all map tiles and uses it as CurrentSimInterval.
 * TimeManager.deltaTime returns that interval while IsSimulating is true, so every frame jumps
 * game time forward to the next event. When the remaining seconds reach zero, the next LateUpdate
 * clears IsSimulating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfflineSimulator : Singleton<OfflineSimulator>
{
    [SerializeField]
    private bool isSimulationEnabled = true;

    [SerializeField]
    private double minTimeSinceLastSave = 1;

    public bool IsSimulating { get; private set; }
    public float CurrentSimInterval { get; private set; }
    public double RemainingSimSeconds { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // The simulation starts from the world-loaded event, so it runs after saved tiles exist.
        PersistenceController.Instance.WorldLoaded += new PersistenceController.WorldLoadedHandler(Simulate);
    }

    protected void LateUpdate()
    {
        if (isSimulationEnabled && IsSimulating && RemainingSimSeconds > 0)
        {
            AdvanceSimulation();
        }
        else if (IsSimulating)
        {
            DebugLog("Stopping simulation: remaining time <= 0.");
            IsSimulating = false;
        }
    }

    public void Simulate()
    {
        Simulate(PersistenceController.Instance.TimeSinceLastSave);
    }

    public void Simulate(TimeSpan? timeSinceLastSave)
    {
        if (!isSimulationEnabled)
        {
            DebugLog("Skipping simulation: simulation disabled.");
            return;
        }

        if (!timeSinceLastSave.HasValue)
        {
            DebugLog("Skipping simulation: no timestamp was found.");
            return;
        }
            
        RemainingSimSeconds = timeSinceLastSave.Value.TotalSeconds;

        // Gaps shorter than minTimeSinceLastSave do not turn simulation on. AdvanceSimulation
        // below still runs either way and sets CurrentSimInterval, but that value is only read
        // while IsSimulating is true.
        IsSimulating = RemainingSimSeconds >= minTimeSinceLastSave;
        if (IsSimulating)
        {
            DebugLog("Starting simulation with duration: " + RemainingSimSeconds + "s.");
        }
        else
        {
            DebugLog("Skipping simulation: time since save below threshold -- " + RemainingSimSeconds + " < " + minTimeSinceLastSave);
        }
        AdvanceSimulation();
    }

    private void AdvanceSimulation()
    {
        List<ISimulatable> simulateList = FindAllSimulatables();

        // If no tile reports an event, minDuration stays infinite and all the remaining time is
        // used as one interval.
        float minDuration = Mathf.Infinity;
        ISimulatable minSim = null;
        foreach (ISimulatable simulatable in simulateList)
        {
            float timeToNextEvent = simulatable.GetTimeToNextGameEvent();
            if (timeToNextEvent < minDuration)
            {
                minDuration = timeToNextEvent;
                minSim = simulatable;
            }
        }

        if (Debug.isDebugBuild)
        {
            Tile minTile = minSim as Tile;
            if (minTile != null)
            {
                minTile.DebugLog("Simulation -- MinDuration");
            }
        }

        // Example: with 100 s remaining and the nearest event in 30 s, the interval is 30 and 70 s
        // remain. If the next frame's nearest event is 80 s away, the interval is the remaining 70
        // and the remainder becomes 0.
        if (RemainingSimSeconds <= minDuration)
        {
            CurrentSimInterval = (float)RemainingSimSeconds;
            RemainingSimSeconds = 0;
        }
        else
        {
            CurrentSimInterval = minDuration;
            RemainingSimSeconds -= CurrentSimInterval;
        }

        DebugLog("Continuing simulation with interval: " + CurrentSimInterval +  "s (" + RemainingSimSeconds + "s still remaining).");
    }

    private List<ISimulatable> FindAllSimulatables()
    {
        List<ISimulatable> simulateList = new List<ISimulatable>();
        // Only map tiles take part in the simulation.
        simulateList.AddRange(Singleton<Map>.Instance.GetTiles());

        return simulateList;
    }
}
