/*
 * Stand-in for the A* Pathfinding package's Seeker component: not the package. StartPath makes the
 * straight path [start, end] over a flat graph (the start taken to the end's height, as a path's
 * points lie on the graph, not where the walker hovers) and hands it to the callback on the next
 * frame, as a path search would finish later; a newer StartPath on the same Seeker supersedes a path
 * not yet delivered.
 */
using System.Collections;
using UnityEngine;

namespace Pathfinding {
	public class Seeker : MonoBehaviour {
		Path pending;

		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback) {
			Path path = new Path();
			path.vectorPath.Add(new Vector3(start.x, end.y, start.z));
			path.vectorPath.Add(end);
			pending = path;
			StartCoroutine(Deliver(path, callback));
			return path;
		}

		IEnumerator Deliver(Path path, OnPathDelegate callback) {
			yield return null;
			if (pending == path) {
				pending = null;
				if (callback != null) {
					callback(path);
				}
			}
		}
	}
}
