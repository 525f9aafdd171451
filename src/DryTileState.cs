/*
 * Desert tile that can show one of three decoration objects and swaps its mesh to match its level.
 * The Decoration property switches the serialized holder objects on and off. Load and Save carry
 * the chosen decoration through DryTileXml around the base Tile handling.
 */
using UnityEngine;

public class DryTileXml : TileXml {
	public DryTile.DecorationType decorationType;
}

public class DryTile : Tile {
	public enum DecorationType {
		None,
		Stones,
		Cacti,
		Sticks
	}

    /// <summary>
    /// Set what of decoration should be visible on the desert tile
    /// </summary>
	public virtual DecorationType Decoration {
		get {
			return decoration;
		}
		// Every holder is hidden first, so only the one matching the new value ends up visible;
		// None leaves all three hidden.
		set {
			stoneHolder.SetActive(false);
			sticksHolder.SetActive(false);
			cactiHolder.SetActive(false);
			decoration = value;

            switch (value) {
                case DecorationType.Stones:
                    stoneHolder.SetActive(true);
                    break;
                case DecorationType.Sticks:
                    sticksHolder.SetActive(true);
                    break;
                case DecorationType.Cacti:
                    cactiHolder.SetActive(true);
                    break;
                default:
                    break;
            }
		}
	}
	protected DecorationType decoration;

	[SerializeField]
	private GameObject stoneHolder;
	[SerializeField]
	private GameObject sticksHolder;
	[SerializeField]
	private GameObject cactiHolder;


    protected override void Start(){
        base.Start();
        // Applies the mesh for the current level as soon as the tile starts.
        OnLevelChange(Level);
    }
    /// <summary>
    /// Updates the model according to the level
    /// </summary>
    /// <param name="oldLevel"></param>
    protected override void OnLevelChange(int oldLevel){
        base.OnLevelChange(oldLevel);
        // The prefab path is built from the level, so level 2 loads Models/Tiles/Desert2; only its
        // shared mesh is copied, onto the first MeshFilter found on this object or its children.
        GameObject tile = Resources.Load<GameObject>("Models/Tiles/Desert"+Level);
        Mesh mesh = tile.GetComponent<MeshFilter>().sharedMesh;
        if (mesh != null) {
            GetComponentInChildren<MeshFilter>().sharedMesh = mesh;
        }
    }

    public void UpdateLevel(){
        Debug.Log("UpdateLevel");
        OnLevelChange(Level);
    }

    public override bool IsConnectedToTemple {
		get {
			return base.IsConnectedToTemple;
		}
        // Writes the field directly instead of going through the base setter.
        protected set {
            isConnectedToTemple = value;
        }
	}

    protected override void RotateModel(int rotation) {
        base.RotateModel(rotation);       
        // Turns the Plane child in quarter turns about the up axis, so a rotation of 3 gives 270
        // degrees.
        transform.Find("Plane").transform.Rotate(Vector3.up, 90 * rotation);
	}

    public override void Load(TileXml xml){
		base.Load(xml);

		DryTileXml dryXml = xml as DryTileXml;

		// Save data of any other type resets the decoration to None rather than keeping the
		// current one.
		if(dryXml != null) {
			Decoration = dryXml.decorationType;
		}
		else {
			Decoration = DecorationType.None;
		}
	}

    public override TileXml Save(TileXml xml){
		DryTileXml dryXml;
		
		if(xml == null) {
			dryXml = new DryTileXml();
			xml = dryXml;
		}
		else {
			dryXml = xml as DryTileXml;
			// Save data of another type is returned unchanged, and base.Save is not called for it.
			if(dryXml == null) {
				return xml;
			}
		}

		dryXml.decorationType = Decoration;

		return base.Save(xml);
	}
}
