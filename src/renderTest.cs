/*
 * Every frame, paints every vertex of the object's shared mesh with one serialised colour, which
 * changes the mesh for every object that shares it.
 */
using UnityEngine;

public class renderTest : MonoBehaviour {

	Mesh mesh;
	[SerializeField]
	Color newColor = Color.grey;
	void Start () {
		mesh = GetComponent <MeshFilter> ().sharedMesh;
	}

	// Update is called once per frame
	void Update () {
		Color[] colors = new Color[mesh.vertices.Length];

		for (int i = 0; i < mesh.vertices.Length; i++) {
			colors [i] = newColor; 
		}
		mesh.colors = colors;
		
	
	}
}
