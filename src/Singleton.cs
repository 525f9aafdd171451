/*
 * On the first read of Instance, finds the single scene object of type T and caches it. If none
 * exists, it logs an error and returns null.
 */
using UnityEngine;

public class Singleton<T> : BaseBehaviour where T : BaseBehaviour {
	protected static T instance;
	
	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				
				if (instance == null) {
					Debug.LogError("An instance of " + typeof(T) + 
					               " is needed in the scene, but there is none.");
				}
			}
			
			return instance;
		}
	}
}
