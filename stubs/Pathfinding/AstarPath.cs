/*
 * Stand-in for the A* Pathfinding package's AstarPath component: not the package. There is no graph
 * to build (Seeker answers with straight paths), so Scan has nothing to do.
 */
using UnityEngine;

public class AstarPath : MonoBehaviour {
	public void Scan() {
	}
}
