using UnityEngine;
using o = UnityEngine.Object;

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
		NextPrefabEnumerator();
	}
	
	void Update () {

		if(Input.GetMouseButtonDown(0)) {
			AudioManager.Instance.PlayRewardMiraclePower();
			counter++;
			if(counter < prefabs.Length) {
				NextPrefabEnumerator();
			} else {
				GodLevelPopupController.Instance.OnPopupDone(gameObject);
			}
		}
	}
	#endregion

	#region Private methods
	void NextPrefabEnumerator() {
		if (currentPrefab != null) {
			o.Destroy(currentPrefab);
		}
		if (counter < prefabs.Length) {
			currentPrefab = (GameObject) Instantiate(prefabs[counter]);
			currentPrefab.transform.parent = this.gameObject.transform;
		}
	}
	#endregion
}
