/*
 * Saves the world on pause and on quit, and runs the offline simulation on resume. Pause and
 * resume are ignored until PersistenceController raises WorldLoaded, which the handler set in
 * Awake records; quitting saves unconditionally.
 */
using System;
using UnityEngine;

public class GameController : Singleton<GameController> {
    private bool afterWorldLoaded;
    public bool AfterWorldLoaded {
        get { return afterWorldLoaded; }
    }

    protected override void Awake() {
        base.Awake();
        Singleton<PersistenceController>.Instance.WorldLoaded += () => { afterWorldLoaded = true; };
    }

    protected void OnApplicationPause(bool isPaused) {
        if (AfterWorldLoaded) {
			// A full garbage collection runs before both saving and simulating.
			GC.Collect();
            if (isPaused) {
                DebugLog("Application paused: saving world.");
                Singleton<PersistenceController>.Instance.SaveWorld();
            } else {
                DebugLog("Application resumed: time elapsed -- " + Singleton<PersistenceController>.Instance.TimeSinceLastSave);
                Singleton<OfflineSimulator>.Instance.Simulate();
            }
        }
    }

    protected void OnApplicationQuit() {
        DebugLog("Application quitting: saving world.");
        Singleton<PersistenceController>.Instance.SaveWorld();
    }
}
