/*
 * Stand-in for the A* Pathfinding package's SimpleSmoothModifier component: not the package. A
 * straight two-point path needs no smoothing, so it does nothing; AI requires it on its object.
 */
using UnityEngine;

namespace Pathfinding {
	public class SimpleSmoothModifier : MonoBehaviour {
	}
}
