/*
 * A cloud floating at cloudHeight that reacts to the tile under it and to actions run on that
 * tile. While it is idle and no UI is open, Update raycasts down each frame to claim or release
 * the resource tile beneath, through CloudAbove and the boost canvas. Assigning CurrentTile
 * subscribes to that tile's events. An accepted action start marks the cloud busy, swaps its
 * material, opens the duration and cancel canvases and raises CloudActionStarted; finish or cancel
 * undo this and raise their own events. Selected and Dragged follow CloudManager's events, and
 * Load and Save round-trip the state through CloudXml.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Cloud : BaseBehaviour, IXmlStorable<CloudXml> {
	//***********Delegates***************
	public delegate void CloudActionFinishedHandler(Action action, string coordinates, CloudType cloudEffect);
	public delegate void CloudActionCanceledHandler(CloudType cloudEffect);
	public delegate void CloudActionStartedHandler(CloudType cloudEffect);

	//***********Events******************
	public event CloudActionStartedHandler CloudActionStarted;
	public event CloudActionCanceledHandler CloudActionCanceled;
	public event CloudActionFinishedHandler CloudActionFinished;

	private CloudManager manager;
	private CloudGUI cloudGui;
	private Animator animations;

	[SerializeField]
	public Canvas cloudCanvas;
	[SerializeField]
	public Canvas cancelBoostCanvas;
	[SerializeField]
	public Canvas actionDurationCanvas;
	[SerializeField]
	public Slider ActionDurationCanvasSlider;
	[SerializeField]
	public Text ActionDurationCanvasText;
	[SerializeField]
	public Canvas boostGrowingCanvas;

	[SerializeField]
	private Material cloudBaseMaterial;
	[SerializeField]
	private Material cloudRainMaterial;
	[SerializeField]
	private Material cloudLightningMaterial;

	[SerializeField]
	protected String prefabName = "Cloud/Cloud";

	private ResourceTile currentResourceTile;
	/// <summary>
	/// Set while the tile is being replaced, between OnTileChanged and OnTileReady; it stops
	/// OnTileActionFinished from reopening canvases.
	/// </summary>
	private bool isTileChanged;

	private Tile currentTile;
	public Tile CurrentTile {
		get {
			return currentTile;
		}
		set {
			// Handlers leave the old tile before joining the new one, so reassigning the same tile
			// does not double them; assigning null just detaches.
			if (currentTile != null) {
				currentTile.ActionFinished -= OnTileActionFinished;
				currentTile.ActionCanceled -= OnTileActionCanceled;
				currentTile.ActionStarted -= OnTileActionStarted;
				currentTile.TileChanged -= OnTileChanged;
				if (currentTile is ResourceTile) {
					ResourceTile tile = (currentTile as ResourceTile);
					tile.StageChanged -= OnStageChanged;
				}
			}
			currentTile = value;
			if (value != null) {
				value.TileChanged += OnTileChanged;
				value.ActionFinished += OnTileActionFinished;
				value.ActionCanceled += OnTileActionCanceled;
				value.ActionStarted += OnTileActionStarted;
				if (value is ResourceTile) {
					ResourceTile tile = (value as ResourceTile);
					tile.StageChanged += OnStageChanged;
				}
			}
		}
	}

	/// <summary>
	/// Forwards the resource tile's stage changes to the AIManager while that tile is current.
	/// </summary>
	private void OnStageChanged(ResourceTile tile, ResourceTileStage newstage) {
		Singleton<AIManager>.Instance.OnTileStageChanged(tile, newstage);
	}

	[SerializeField]
	public float cloudHeight = 3.5f;

	/// <summary>
	/// The first Cloud component on this object, handed to CloudGUI to identify this cloud.
	/// </summary>
	private Cloud cloudScript;

	//some checks
	public bool Selected {
		get;
		private set;
	}
	public bool Dragged {
		get;
		private set;
	}
	public bool IsBusy {
		get;
		private set;
	}

	#region XML Serialization
	public void Load(CloudXml xml) {
		transform.position = new Vector3(xml.position.x, cloudHeight, xml.position.z);
		transform.rotation = xml.rotation;

		prefabName = xml.prefabName;
		name = xml.name;
		// A busy cloud rebinds to its tile; otherwise the field is cleared directly, bypassing the
		// setter, so no tile handlers are touched.
		if (xml.isBusy) {
			// Coordinates split on '/', '.' or ','; the first two parts are x and z, e.g. "3,7"
			// gives tile (3,7), and non-numeric parts make int.Parse throw.
			String[] coords = xml.TileCoordinates.Split('/', '.', ',');
			int x = int.Parse(coords[0]);
			int z = int.Parse(coords[1]);

			// The tile must exist and hold a CurrentAction, and cloudGui must already be set by
			// Awake.
			Tile tile = Singleton<Map>.Instance.GetTile(x, z);
			IsBusy = true;
			CurrentTile = tile;
			Action action = CurrentTile.CurrentAction;
			cloudGui.OpenActionDurationCanvas(action.Duration, currentTile, cloudScript);
			if (CloudActionStarted != null) {
				CloudActionStarted(action.CloudEffect);
			}
		} else currentTile = null;
	}

	/// <summary>
	/// Fills the given xml or a new one; TileCoordinates is only written for a busy cloud and is
	/// empty otherwise, matching what Load parses.
	/// </summary>
	public CloudXml Save(CloudXml xml = null) {
		if (xml == null) {
			xml = new CloudXml();
		}

		xml.position = transform.position;
		xml.rotation = transform.rotation;
		xml.name = name;
		xml.prefabName = prefabName;
		xml.isBusy = IsBusy;
		if (IsBusy) {
			xml.TileCoordinates = currentTile.GetCoordinates();
		} else xml.TileCoordinates = String.Empty;

		return xml;
	}
	#endregion

	protected override void Awake() {
		base.Awake();

		transform.position = new Vector3(transform.position.x, cloudHeight, transform.position.z); //clouds sit higher than the ground

		// The singletons cached here are used by the handlers below; OnDestroy undoes these
		// subscriptions.
		manager = Singleton<CloudManager>.Instance;
		cloudGui = Singleton<CloudGUI>.Instance;
		cloudScript = GetComponent<Cloud>();
		//caching some vars

		manager.OnCloudDraggedChanged += OnCloudDraggedChanged;
		manager.OnCloudDeselected += OnCloudDeselectedChanged;


	}

	protected void Update() {
		//checks below only if not busy
		if (!IsBusy && !InputController.UIOpen)
			CheckIfTileBelow();
	}

	private void CheckIfTileBelow() {
		Ray ray = new Ray(transform.position, Vector3.down);
		RaycastHit rhit = new RaycastHit();
		// The ray points straight down and is limited to the layers in the mask; if nothing is
		// hit, the current claim is left as it is.
		if (Physics.Raycast(ray, out rhit, Mathf.Infinity, (1 << 9 | 1 << 10))) {
			// While the cloud is dragged, resources of each tile under it are collected every
			// frame.
			Tile otherTile = (rhit.collider).GetComponent<Tile>();

			if (Dragged)
				Singleton<TileController>.Instance.CollectResources(otherTile);

			ResourceTile hitresource = null;
			if (otherTile is ResourceTile)
				hitresource = (ResourceTile)otherTile;
			if (hitresource != null) {                
				// Claims the tile when it is unclaimed or already claimed by this cloud; a tile
				// held by another cloud makes this cloud drop its own claim.
				if (hitresource.CloudAbove == null || hitresource.CloudAbove == transform)
					SetResourceTile(hitresource);
				else if (hitresource.CloudAbove != transform) {
					RemoveResourceTile(hitresource);
				}

			} else if (currentResourceTile != null) {
				// Moving over a non-resource tile drops the held claim; RemoveResourceTile only
				// uses currentResourceTile, so the null argument has no effect.
				RemoveResourceTile(hitresource);
			}

		}
	}

	private void SetResourceTile(ResourceTile resTile) {
		// Moving straight between resource tiles releases the previous one first, so this cloud
		// holds at most one claim.
		if (currentResourceTile != null && currentResourceTile != resTile) {
			cloudGui.CloseBoostGrowingCanvas(cloudScript);
			currentResourceTile.CloseFeedbackCanvas();
			currentResourceTile.CloudAbove = null;
		}
		currentResourceTile = resTile;
		currentResourceTile.CloudAbove = transform;
		// Runs every frame the cloud stays over the tile, so these open calls repeat.
		cloudGui.OpenBoostGrowingCanvas(cloudScript, resTile);
		currentResourceTile.OpenFeedbackCanvas();

	}

	/// <summary>
	/// Closes the boost canvas even when no tile is held.
	/// </summary>
	private void RemoveResourceTile(ResourceTile resTile) {
		cloudGui.CloseBoostGrowingCanvas(cloudScript);
		if (currentResourceTile != null) {
			currentResourceTile.CloseFeedbackCanvas();
			currentResourceTile.CloudAbove = null;
			currentResourceTile = null;
		}
	}
	//action based on manager metods
	private void OnCloudDraggedChanged(Transform cloud) {
		// CloudManager passes the dragged cloud when a drag starts and null on release, so any
		// other value ends this cloud's drag while Selected stays set.
		if (cloud == transform) {
			Dragged = true;
			Selected = true;
		} else Dragged = false;
	}

	//action based on manager metods
	private void OnCloudDeselectedChanged(Transform cloud) {
		// Selected is only cleared when the deselected cloud is this one.
		if (cloud == transform) {
			Selected = false;
		}
	}

	private void OnTileActionStarted(Action action) {
		// Actions whose names contain "harvest" or "grow", in any case, leave the cloud idle and
		// still subscribed for a later start.
		if (!action.Name.ToLower().Contains("harvest") && !action.Name.ToLower().Contains("grow")) {
			Material targetMaterial;
			// Lightning gets its own material; every other effect uses the rain material.
			if (action.CloudEffect == CloudType.Lightning)
				targetMaterial = cloudLightningMaterial;
			else
				targetMaterial = cloudRainMaterial;

			transform.FindChild("cloud_base_ANI_nja/cloud_baseAnimExp_RIG_nja:cloud_base_001_GEO").GetComponent<Renderer>().material = targetMaterial;	
		
			// Being busy stops the per-frame tile scan in Update.
			IsBusy = true;
			cloudGui.OpenActionDurationCanvas(action.Duration, currentTile, cloudScript);

			cloudGui.OpenCancelBoostCanvas(cloudScript);
			if (CloudActionStarted != null) {
				CloudActionStarted(action.CloudEffect);
			}
			// After one accepted start, further starts on this tile are ignored until CurrentTile
			// is assigned again.
			currentTile.ActionStarted -= OnTileActionStarted;
		}
	}
	private void OnTileActionCanceled(Action action) {
		if (CloudActionCanceled != null) {
			CloudActionCanceled(action.CloudEffect);
		}
		// Cleared after the event is raised, so cancel listeners still see the cloud as busy.
		IsBusy = false;
		cloudGui.CloseActionDurationCanvas(currentTile, cloudScript);
		cloudGui.CloseCancelBoostCanvas(cloudScript);
		// The cloud canvas is reopened on the tile before CurrentTile is cleared below.
		if (Selected) {
			cloudGui.OpenCloudCanvas(cloudScript, CurrentTile);
		}
		currentTile.TileChanged -= OnTileChanged;
		currentTile.ActionFinished -= OnTileActionFinished;
		currentTile.ActionCanceled -= OnTileActionCanceled;
		// The setter removes the remaining handlers; removing handlers that are already gone does
		// nothing for C# events.
		CurrentTile = null;
		
		transform.FindChild("cloud_base_ANI_nja/cloud_baseAnimExp_RIG_nja:cloud_base_001_GEO").GetComponent<Renderer>().material = cloudBaseMaterial;
	}
	//if action finished the tile will give feedback on own that action has been completed
	private void OnTileActionFinished(Action action) {
		DebugLog("Gathering data!");

		// Logs the tile's world position formatted as "(x; y; z)".
		Singleton<DataGathering>.Instance.GatherData("OnTileActionFinished", "Tile Position", "("+currentTile.transform.position.x + "; "+currentTile.transform.position.y + "; "+currentTile.transform.position.z+")");


		// Cleared before CloudActionFinished is raised, so finish listeners see an idle cloud,
		// unlike on cancel.
		IsBusy = false;
		if (CloudActionFinished != null) {
			CloudActionFinished(action, currentTile.GetCoordinates(), action.CloudEffect);
		}
		cloudGui.CloseActionDurationCanvas(currentTile, cloudScript);
		cloudGui.CloseCancelBoostCanvas(cloudScript);
		cloudGui.CloseCloudCanvas(cloudScript);
		// CurrentTile stays assigned here; only these three handlers are removed, so stage changes
		// of a resource tile are still forwarded.
		currentTile.ActionCanceled -= OnTileActionCanceled;
		currentTile.ActionFinished -= OnTileActionFinished;
		currentTile.TileChanged -= OnTileChanged;
		ResourceTile resourceTile = currentTile.GetComponent<ResourceTile>();
		// With no tile change pending, a selected cloud over a plain tile gets its cloud canvas,
		// and a cloud over a resource tile gets the boost canvas whether it is selected or not.
		if (isTileChanged == false && Selected == true && !isResourceTile(currentTile)) {
			cloudGui.OpenCloudCanvas(cloudScript, currentTile);
		} else if (!isTileChanged && resourceTile != null) {
			cloudGui.OpenBoostGrowingCanvas(cloudScript, resourceTile);
		}
		transform.FindChild("cloud_base_ANI_nja/cloud_baseAnimExp_RIG_nja:cloud_base_001_GEO").GetComponent<Renderer>().material = cloudBaseMaterial;


	
	}

	//for cloud it means snap to one of another tiles around
	private void OnTileChanged(Tile newTile) {
		// Defers the rebind until the replacement tile raises TileReady.
		isTileChanged = true;
		newTile.TileReady += OnTileReady;
	}

	 
	private void OnTileReady(Tile newTile) {
		// Clearing CurrentTile detaches the remaining handlers; the new tile is only used to pick
		// a canvas for a selected cloud.
		isTileChanged = false;
		currentTile.TileChanged -= OnTileChanged;
		currentTile.TileReady -= OnTileReady;
		CurrentTile = null;
		ResourceTile resourceTile = newTile.GetComponent<ResourceTile>();

		if (Selected && !isResourceTile(newTile)) {
			cloudGui.OpenCloudCanvas(cloudScript, newTile);
		} else if (Selected) {
			cloudGui.OpenBoostGrowingCanvas(cloudScript, resourceTile);
		}

		
	}

	//invoked by tile
	public void OnTimeLeftChanged(float timeSinceActionStarted, float duration) {
		// The slider takes elapsed seconds, not the remaining time.
		ActionDurationCanvasSlider.value = timeSinceActionStarted;
		ActionDurationCanvasText.text = Utilities.SecondsToHoursMinSec(timeSinceActionStarted, duration);
	}

	/// <summary>
	/// Checks for a ResourceTile component on the tile's object rather than the tile's own type.
	/// </summary>
	private bool isResourceTile(Tile tile) {
		ResourceTile resourceTile = tile.GetComponent<ResourceTile>();
		if (resourceTile != null) {
			return true;
		}
		return false;
	}


	protected override void OnDestroy() {
		base.OnDestroy();
		// Guards against manager never having been cached.
		if (manager != null) {
			manager.OnCloudDraggedChanged -= OnCloudDraggedChanged;
			manager.OnCloudDeselected -= OnCloudDeselectedChanged;
		}
	}



}
