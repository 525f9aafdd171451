/*
 * Steps through the prefabs array one mouse click at a time, showing each prefab as a child of
 * this object. After the last one, it hands itself to GodLevelPopupController, which restores the
 * camera and destroys the popup.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class GodLevelPopup : BaseBehaviour {
	#region Serializable variables
	[SerializeField] private GameObject[] prefabs;
	#endregion
	
	#region Private variables
	private GameObject currentPrefab;
	private int counter;
	#endregion

	#region MonoBehaviour methods
	protected override void Awake () {
		base.Awake ();
		ShowNextPrefab();
	}
	
	void Update () {

		if(Input.GetMouseButtonDown(0)) {
			AudioManager.Instance.PlayRewardMiraclePower();
			// counter indexes prefabs; once it reaches prefabs.Length, the sequence is finished.
			counter++;
			if(counter < prefabs.Length) {
				ShowNextPrefab();
			} else {
				GodLevelPopupController.Instance.OnPopupDone(gameObject);
			}
		}
	}
	#endregion

	#region Private methods
	void ShowNextPrefab() {
		if (currentPrefab != null) {
			Object.Destroy(currentPrefab);
		}
		if (counter < prefabs.Length) {
			currentPrefab = Instantiate(prefabs[counter]);
			currentPrefab.transform.parent = this.gameObject.transform;
		}
	}
	#endregion
}
