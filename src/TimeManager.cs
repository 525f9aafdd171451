using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
    private OfflineSimulator simulator;

    public static float deltaTime
    {
        get
        {
            OfflineSimulator s = Instance.simulator;
            return s.IsSimulating ? s.CurrentSimInterval : Time.deltaTime;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        simulator = OfflineSimulator.Instance;
    }
}
