/*
 * XML persistence object of a tile: which island and name it has, its type (the Tile class name,
 * which also names its prefab), level, rotation, position and the action it is running. Create
 * rebuilds the tile from it under its island.
 */
using UnityEngine;

/// <summary>
/// XML persistence object for tiles; the base of the XML objects of every tile type.
/// </summary>
public class TileXml {
	/// <summary>
	/// Resources folder that holds the tile prefabs, each named after its Tile class.
	/// </summary>
	public static readonly string prefabFolder = "Tiles/";

	/// <summary>
	/// Name of the island object the tile belongs to (its x coordinate).
	/// </summary>
	public string parentName;
	/// <summary>
	/// Name of the tile object (its y coordinate).
	/// </summary>
	public string name;
	/// <summary>
	/// Class name of the tile, which is also the name of its prefab.
	/// </summary>
	public string type;
	public int level;
	/// <summary>
	/// Quarter turns of the tile's model.
	/// </summary>
	public int rotation;
	public Vector3 position;
	/// <summary>
	/// Name of the running action, null when the tile is idle.
	/// </summary>
	public string currentAction;
	public float timeSinceActionStart;

	/// <summary>
	/// Finds the prefab of a tile type. TileXml.Create and Tile.ChangeType both use it.
	/// </summary>
	/// <param name="type">Class name of the tile.</param>
	public static Object GetPrefab(string type) {
		Object prefab = Resources.Load(prefabFolder + type);
		if (prefab == null) {
			Debug.LogError("No tile prefab at Resources path " + prefabFolder + type);
		}
		return prefab;
	}

	/// <summary>
	/// Instantiates the tile's prefab at its position under the given island and loads this state
	/// into it.
	/// </summary>
	/// <param name="parent">The island object.</param>
	/// <returns>The new tile object.</returns>
	public GameObject Create(Transform parent) {
		GameObject go = Object.Instantiate(GetPrefab(type), position, Quaternion.identity) as GameObject;
		go.transform.SetParent(parent);
		go.name = name;
		go.GetComponent<Tile>().Load(this);
		return go;
	}
}
