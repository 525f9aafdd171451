/*
 * Saved form of a cloud; Create instantiates prefabName from Resources, renames it and lets
 * Cloud.Load restore position, rotation and busy tile.
 */
using System;
using UnityEngine;

public class CloudXml {
	public Vector3 position;
	public Quaternion rotation;
	public String name;
	public string prefabName;
	public bool isBusy;
	public string TileCoordinates;

	public GameObject Create() {
		GameObject go = UnityEngine.Object.Instantiate(Resources.Load(prefabName), Vector3.zero, Quaternion.identity) as GameObject;
		go.name = this.name;
		go.GetComponent<Cloud>().Load(this);
		return go;
	}
}
