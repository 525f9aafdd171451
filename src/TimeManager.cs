/*
 * Supplies the time step for game logic. During offline simulation it returns the simulator's
 * current interval instead of the frame time, so timers advance by whole simulated chunks.
 */
using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
    private OfflineSimulator simulator;

    public static float deltaTime
    {
        get
        {
            OfflineSimulator simulator = Instance.simulator;
            return simulator.IsSimulating ? simulator.CurrentSimInterval : Time.deltaTime;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The simulator is cached on Awake, and the static deltaTime reads it through Instance.
        simulator = OfflineSimulator.Instance;
    }
}
