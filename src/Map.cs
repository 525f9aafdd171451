using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Maps are singletons representing the objects that hold all tiles in a
/// scene and facilitates access to them.
/// </summary>
public class Map : Singleton<Map> {
    #region Public properties
    public List<Tile> TilesWithLeftSkirt { get; set; }

    public List<Tile> TilesWithRightSkirt { get; set; }

    // Properties required to get all tiles for render to texture functionality
    public float minX { get; set; }
    public float maxX { get; set; }
    public float minZ { get; set; }
    public float maxZ { get; set; }
    #endregion

    #region Editor properties
    public Transform templePosition;
    public float tileSize;
    #endregion

    #region Event handling methods
    protected override void Awake(){
		base.Awake();
        TilesWithLeftSkirt = new List<Tile>();
        TilesWithRightSkirt = new List<Tile>();
    }
	protected void Start() {
		Singleton<PersistenceController>.Instance.TilesLoaded += CalculateBounds;
	}
    #endregion
    #region Tile iteration methods
    /// <summary>
    /// Finds and returns the tile located at the specified tile coordinates.
    /// </summary>
    /// <param name="x">Horizontal coordinate.</param>
    /// <param name="y">Vertical coordinate.</param>
    public Tile GetTile(int x, int y) {
        Transform tileQuery = transform.Find(string.Format(GetNameFormat(), x, y));
        return (tileQuery != null)? tileQuery.GetComponent<Tile>() : null;
    }
    /// <summary>
    /// Fetches all the tiles currently loaded into the scene in a child to parent chain.
    /// </summary>
    public Tile[] GetTiles() {
        return GetComponentsInChildren<Tile>();
    }
    /// <summary>
    /// Shortcut for searching the neighbour tiles.
    /// </summary>
    /// <param name="tile">Tile whose neighbours are searched.</param>
    /// <returns>The tiles surrounding the given tile.</returns>
    public List<Tile> GetNeighbours(Tile tile){
        int x = int.Parse(tile.transform.parent.name);
        int y = int.Parse(tile.name);

        return GetNeighbours(x, y);
    }
    /// <summary>
    /// Finds and returns all the tiles in a 3x3 square centered at the specified tile coordinates.
    /// </summary>
    /// <param name="tileX">Horizontal coordinate to search at.</param>
    /// <param name="tileY">Vertical coordinate to search at</param>
    public List<Tile> GetNeighbours(int tileX, int tileY) {
        List<Tile> tiles = new List<Tile>();
        for(int i = tileX-1; i <= tileX+1; i++) {
            for(int j = tileY-1; j <= tileY+1; j++) {
                if(i == tileX && j == tileY) {
                    continue;
                }
                if (i == tileX && j == tileY + 1) {
                    Transform skirtNeighbourTransform = this.transform.Find(string.Format(GetNameFormat(), i, j));
                    if (skirtNeighbourTransform == null)
                    {
                        Transform middleTileTransform = this.transform.Find(string.Format(GetNameFormat(), tileX, tileY));
                        TilesWithLeftSkirt.Add(middleTileTransform.GetComponent<Tile>());
                    }
                }
                if (i == tileX-1 && j == tileY)
                {
                    Transform skirtNeighbourTransform = this.transform.Find(string.Format(GetNameFormat(), i, j));
                    if (skirtNeighbourTransform == null)
                    {
                        Transform middleTileTransform = this.transform.Find(string.Format(GetNameFormat(), tileX, tileY));
                        TilesWithRightSkirt.Add(middleTileTransform.GetComponent<Tile>());
                    }
                }
                Transform neighbourTransform = this.transform.Find(string.Format(GetNameFormat(), i, j));
                if(neighbourTransform != null) {
                    Tile neighbourTile = neighbourTransform.GetComponent<Tile>();
                    tiles.Add(neighbourTile);
                }
            }
        }
        DebugLog("Total neighbours found: " + tiles.Count);
        return tiles;
    }

    public static string GetNameFormat() {
        return "{0}/{1}";
    }
    #endregion

    private void CalculateBounds(List<Tile> tiles) {
        Tile firstTile = tiles[0];
        minX = firstTile.transform.position.x;
        maxX = firstTile.transform.position.x;
        minZ = firstTile.transform.position.z;
        maxZ = firstTile.transform.position.z;

		foreach (Tile tile in tiles) {
			Vector3 tilePosition = tile.transform.position;

			if (tilePosition.x < minX) {
				minX = tilePosition.x;
			}
			if (tilePosition.x > maxX) {
				maxX = tilePosition.x;
			}
			if (tilePosition.z < minZ) {
				minZ = tilePosition.z;
			}
			if (tilePosition.z > maxZ) {
				maxZ = tilePosition.z;
			}
		}
	}
}
