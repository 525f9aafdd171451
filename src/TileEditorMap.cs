/*
 * Describes a rows-by-columns tile grid with its tile prefabs and a flat tiles array. When
 * selected, it draws the grid outline as gizmos. It can resize or clear the array, and it tracks
 * the mouse position projected onto the map's plane in local space.
 */
using UnityEngine;

public class TileEditorMap : BaseBehaviour {
	public static TileEditorMap instance;
	
	#region Exposed vars
	public string tilesXmlPath;
	public string mapTag;
	
	public Transform desertPrefab;
	public Transform forestPrefab;
	public Transform groundPrefab;
	public Transform fieldPrefab;
	public Transform grassPrefab;
	public Transform waterPrefab;
	public Transform mountainPrefab;
	public Transform limestonePrefab;
	public Transform obsidianPrefab;
	public Transform oasisPrefab;
	public Transform templePrefab;
	public Transform obstaclePrefab;
	public Transform stockpilePrefab;
	
	public Transform tutroialDryTile;
	public Transform tutroialGround1;
	public Transform tutroialGround2;
	public Transform tutroialGround3;
	
	public int rows; //x-axis
	public int columns; //z-axis
	/// <summary>
	/// Flat grid storage of length columns * rows; updateArray and Clear bring it back to that
	/// length after rows or columns change.
	/// </summary>
	public Transform[] tiles;
	public float tileWidth = 4;
	private Vector3 mouseHitPos;
	public Vector3 markerPos;
	#endregion
	
	#region MonoBehaviour methods
	public TileEditorMap() {
		tiles = new Transform[columns * rows];
	}
	
	protected void Start() {
		Clear();
	}
	#endregion
	
	#region Public methods
	public void updateArray() {
		if(tiles.Length < (columns * rows)) {
			Transform[] newTiles = new Transform[columns * rows];
			for (int i = 0; i < tiles.Length; i++) {//de tiles vi har i dag skal beholdes
				if(i < (columns * rows)){
					newTiles[i] = tiles[i];
				}else {
					DestroyImmediate(tiles[i]);
				}
			}
			tiles = newTiles;
		}else if(tiles.Length > (columns * rows)) {
			Transform[] newTiles = new Transform[columns * rows];
			for(int i = 0; i < tiles.Length; i++) {//de tiles vi har i dag skal beholdes
				if(i < (columns * rows)){
					newTiles[i] = tiles[i];
				}else if(tiles[i] != null) {
					DestroyImmediate(tiles[i].gameObject);
				}
			}
			tiles = newTiles;
		}
	}
	
	//Selected, will draw gizmos only if the objet is selected
	void OnDrawGizmosSelected() {		
		Vector3 pos = transform.position;
		Gizmos.color = Color.gray;

		// Rows advance along negative z and columns along positive x, each cell tileWidth wide,
		// starting at the object's position.
		for(int y = 0; y < rows; y++) {
			DrawSquare(pos);
			for(int x = 0; x < columns - 1; x++) {
				pos.x += tileWidth;
				DrawSquare(pos);
			}
			pos.z -= tileWidth;
			pos.x = transform.position.x;
		}
	}

	public bool UpdateHitPosition() {
		var plane = new Plane(transform.TransformDirection(Vector3.up), transform.position);
		
		Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector3 hitPos = new Vector3();
		float dist;
		// If the ray misses the plane, for instance when it runs parallel, hitPos stays at the
		// zero vector.
		if (plane.Raycast(mRay, out dist)) {
			hitPos = mRay.origin + (mRay.direction.normalized * dist);
		}
		
		// Stored in the map's local space. It returns true only when that position differs from
		// the last stored one, which lets callers skip work otherwise.
		var newHitPos = transform.InverseTransformPoint(hitPos);
		
		if(newHitPos != mouseHitPos) {
			mouseHitPos = newHitPos;
			return true;
		}
		
		return false;
	}
	#endregion
	
	#region Private methods	
	private void DrawSquare(Vector3 pos) {
		Gizmos.DrawLine(new Vector3(pos.x, pos.y, pos.z), new Vector3(pos.x, pos.y, pos.z - tileWidth));
		Gizmos.DrawLine(new Vector3(pos.x, pos.y, pos.z), new Vector3(pos.x + tileWidth, pos.y, pos.z));
		Gizmos.DrawLine(new Vector3(pos.x + tileWidth, pos.y, pos.z - tileWidth), new Vector3(pos.x, pos.y, pos.z - tileWidth));
		Gizmos.DrawLine(new Vector3(pos.x + tileWidth, pos.y, pos.z - tileWidth), new Vector3(pos.x + tileWidth, pos.y, pos.z));
	}
	
	// Destroy all tiles in map
	public void Clear() {
		var map = this;
		Transform row;
		
		// destroy entire array
		for(int i = 0; i < map.rows; i++) {
			// Rows are expected as children named by their index, "0" to rows - 1. Each row is
			// destroyed with all its tiles, then the array is rebuilt empty.
			row = map.transform.Find(string.Format("{0}", i));
			if(row != null) {
				DestroyImmediate(row.gameObject);
			}
		}
		
		map.tiles = new Transform[map.columns * map.rows];
	}
	#endregion
	
}
