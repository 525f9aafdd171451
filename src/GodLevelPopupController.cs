/*
 * Shows a level-up popup prefab when the level resource reaches certain values, zooming the main
 * camera out while the popup shows. It restores the previous orthographic size when the popup
 * reports done. It subscribes to resource changes only after the world has loaded.
 */
using UnityEngine;

public class GodLevelPopupController : Singleton<GodLevelPopupController> {
	#region Serializable variables
	[SerializeField] private GameObject[] popupPrefabs = new GameObject[4];
	#endregion
	
	#region Private variables
	private GameObject showing;
	private float lastOrthoSize;
	#endregion

	#region Public methods
	public bool IsShowingPopup() {
		return showing != null;
	}
	#endregion
	
	#region Singleton methods
	protected override void Awake () {
		base.Awake();

		PersistenceController.Instance.WorldLoaded += OnWorldLoaded;
	}
	#endregion
	
	#region Event handlers
	public void OnPopupDone(GameObject popup) {
		showing = null;
		Camera.main.orthographicSize = lastOrthoSize;
		Destroy(popup);
	}
	#endregion
	
	#region Private methods
	private void OnWorldLoaded() {
		ResourceManager.Instance.ResourceChanged += OnResourceChanged;
	}
	
	void OnResourceChanged (Resource oldResource, Resource newResource) {
		// Level 2 maps to prefab 0; with the default four entries, levels 2 to 5 trigger a popup
		// and every other level is ignored.
		int idx = newResource.Amount - 2;
		if (newResource.Name.Equals(Resource.levelName) && idx >= 0 && idx < popupPrefabs.Length) {
			Trigger(idx);
		}
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.L)) {
			ResourceManager.Instance.AddResource("XP", 100);
		}
	}
	
	void Trigger(int idx) {
		// A popup already showing is replaced. The camera is restored first, so AdjustCamera saves
		// the original size rather than the zoomed 25.
		if (showing != null) {
			Destroy(showing);
			Camera.main.orthographicSize = lastOrthoSize;
		}
		GameObject popup = Instantiate(popupPrefabs[idx]);
		showing = popup;
		
		AdjustCamera();
		
		popup.transform.parent = this.gameObject.transform;
	}
	
	void AdjustCamera() {
		lastOrthoSize = Camera.main.orthographicSize;
		Camera.main.orthographicSize = 25f;
	}
	#endregion
}
