/*
 * Gives each scene object carrying this component a string identifier that stays unique among all
 * such components. Awake checks it each time the object loads: it creates one when the identifier
 * is empty, and replaces it when another helper already holds the same value.
 */
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Helper component that gives its object a unique identifier.
	/// This component will generate a unique identifier GUID when created.
	/// </summary>
	[ExecuteInEditMode]
	public class UnityReferenceHelper : MonoBehaviour {
		/// <summary>GUID represented as a string</summary>
		[HideInInspector][SerializeField]
		string guid;

		/// <summary>
		/// Returns the GUID for this object.
		/// </summary>
		public string GetGUID () {
			return guid;
		}

		public void Awake () {
			Reset();
		}

		/// <summary>
		/// Generates a new GUID and saves it in this object
		/// if none was set yet or another helper already uses the same one.
		/// </summary>
		public void Reset () {
			if (guid == null || guid == string.Empty) {
				guid = Pathfinding.Util.Guid.NewGuid().ToString();
				Debug.Log("Created new GUID - "+guid);
			} else {
				// Compares against every loaded helper except this one; the first match gets a
				// fresh identifier and ends the search.
				var helpers = FindObjectsOfType(typeof(UnityReferenceHelper)) as UnityReferenceHelper[];

				for (int i = 0; i < helpers.Length; i++) {
					if (helpers[i] != this && guid == helpers[i].guid) {
						guid = Pathfinding.Util.Guid.NewGuid().ToString();
						Debug.Log("Created new GUID - "+guid);
						return;
					}
				}
			}
		}
	}
}
