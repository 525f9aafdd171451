/*
 * Stand-in for the A* Pathfinding package's Path and OnPathDelegate: not the package. A path here is
 * the straight line its Seeker was asked for; Claim/Release only keep who holds it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
	/// <summary>Called with the finished path.</summary>
	public delegate void OnPathDelegate(Path p);

	public class Path {
		/// <summary>The waypoints, start first.</summary>
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;
		/// <summary>Link used by Pathfinding.Util.LockFreeStack.</summary>
		public Path next;

		readonly List<object> claims = new List<object>();

		public void Claim(object o) {
			claims.Add(o);
		}

		public void Release(object o) {
			if (!claims.Remove(o)) {
				Debug.LogError("Path.Release: " + o + " did not claim this path");
			}
		}
	}
}
