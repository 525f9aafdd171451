/*
 * Rescans the pathfinding graph of the AstarPath component on the same GameObject. A rescan runs
 * as soon as tiles are loaded. Another runs one second after an action ends whose result type is
 * GroundTile or WaterTile, or contains Tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathfinderRescanner : BaseBehaviour {
    private PersistenceController persistence;
    private ActionManager actionManager;

    protected override void Awake() {
        base.Awake();

        persistence = Singleton<PersistenceController>.Instance;
        persistence.TilesLoaded +=
            OnTileLoaded;

        actionManager = Singleton<ActionManager>.Instance;
        actionManager.ActionEnded += OnTileUpdate;
    }

    /// <summary>
    /// Detaches both handlers so the singletons stop calling back into this component after it is
    /// destroyed.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if (persistence != null) {
            persistence.TilesLoaded -= OnTileLoaded;
        }
        if (actionManager != null) {
            actionManager.ActionEnded -= OnTileUpdate;
        }
    }

    private void Rescan() {
        base.gameObject.GetComponent<AstarPath>().Scan();
        DebugLog("Pathfinder: Rescanning surface");
    }

    void OnTileLoaded(List<Tile> tiles = null) {
        Rescan();
    }

    void OnTileUpdate(Action action, string coordinates) {
        if (action.ResultType.Equals("GroundTile") || action.ResultType.Equals("WaterTile") || action.ResultType.Contains("Tutorial")) {
            DebugLog("Pathfinder: Refresh");
            StartCoroutine(DelayedScan(1.0f));
        }
    }

    IEnumerator DelayedScan(float time) {
        yield return new WaitForSeconds(time);
        Rescan();
    }
}
