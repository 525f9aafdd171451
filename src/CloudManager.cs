using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudManager : Singleton<CloudManager> {
	//***********Events******************
	public event Action<Transform> OnCloudPressed;

	//Whenever user presses one cloud
	public event Action<Transform> OnCloudSelected;

	//user presses one cloud after one cloud has been selected
	public event Action<Transform> OnCloudDeselected;

	//cloud dragged/released
	public event Action<Transform> OnCloudDraggedChanged;

	//cloud has been released above tile, if null release was not above any tile
	public event Action<Transform, Tile> OnCloudReleasedOnTile;
	//***********Public Fields***********

	//list of Clouds
	[SerializeField]
	private List<Transform> cloudsInGame;
	public List<Transform> CloudsInGame {
		get;
		set;
	}
	private Vector3 offset; //difference between center of tile and cursor pressure, so that cloud doesnt snap into center of touch(smooth drag..)
	private bool snapCloudToTile; //is cloud dragged or just released near(some number of pixels) to the tile
	private Transform selectedCloud;
	public Transform SelectedCloud {
		get { return selectedCloud; }
		set {
			if (value == null && selectedCloud != null)
				if (OnCloudDeselected != null) {
					OnCloudDeselected(selectedCloud);
					DebugLog("Deselected Cloud");
				}
			selectedCloud = value;
			if (value != null)
				if (OnCloudSelected != null) {
					OnCloudSelected(value);
					DebugLog("Selected Cloud");
				}
		}
	}

	private Transform cloudHit; //cloud user is pressing or dragging
	public Transform CloudHit {
		get { return cloudHit; }
		set {
			if (value == null && cloudHit != null)
				if (OnCloudDraggedChanged != null) {
					OnCloudDraggedChanged(value);
				}
			cloudHit = value;
			if (value != null) {
				//run if user pressed cloud
				if (OnCloudPressed != null) { OnCloudPressed(value); }
				//run if user begans to drag the cloud
				if (OnCloudDraggedChanged != null) { OnCloudDraggedChanged(value); }
			}
		}
	}

	//***********************************
	protected override void Awake() {
		base.Awake();
		CloudsInGame = new List<Transform>();

	}

	//***********Public Metods************
	//used outside for obvious reasons
	public void ReleaseCloud() {
		snapCloudToTile = true;
		CloudHit = null;
		CheckTile(selectedCloud);
	}
	//used outside for obvious reasons
	public void SelectCloud(Transform cloud) {
		CloudHit = cloud;
		if (cloud != selectedCloud) {
			SelectedCloud = cloudHit;
		}
	}
	//calcualtes position for users drag
	public void DragCloud() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		Plane playerPlane = new Plane(Vector3.up, CloudHit.transform.position);
		float hitDist = 0.0f;
		if (!CloudHit.GetComponent<Cloud>().IsBusy && playerPlane.Raycast(ray, out hitDist)) {
			Vector3 targetPoint = ray.GetPoint(hitDist);
			CloudHit.position = (new Vector3(targetPoint.x, CloudHit.transform.position.y, targetPoint.z)) + offset;
			CloudHit.position = Utilities.RestrictToMap(Singleton<Map>.Instance, CloudHit.position, new Vector3(Singleton<Map>.Instance.tileSize * 2, 0, -Singleton<Map>.Instance.tileSize * 2));
			snapCloudToTile = false;
		}
	}
	private void CheckTile(Transform cloud) {
		Ray ray = new Ray(cloud.position, Vector3.down);
		RaycastHit rhit = new RaycastHit();

		if (Physics.Raycast(ray, out rhit, Mathf.Infinity, (1 << 9 | 1 << 10))) {
			Tile otherTile = rhit.collider.GetComponent<Tile>(); 
			if (snapCloudToTile && otherTile != null) {
				snapCloudToTile = false;
				StartCoroutine(snapToTile(cloud, rhit));
				if (OnCloudReleasedOnTile != null) {
					OnCloudReleasedOnTile(cloud, otherTile);
				}
			} else if (snapCloudToTile && otherTile == null && OnCloudReleasedOnTile != null) {
				OnCloudReleasedOnTile(cloud, null);
			}
		}
	}

	//***********Coroutines***************
	IEnumerator snapToTile(Transform cloud, RaycastHit OtherHit) {
		Vector3 targetPosition = OtherHit.transform.position; 
		targetPosition.y = cloud.position.y; //dont want it go down
		float i = 0.0f;
		float rate = 0.2f;
		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			cloud.transform.position = Vector3.Lerp(cloud.transform.position , targetPosition, i);
			if (CloudHit == cloud)
				yield break;
			if (cloud.transform.position.x == targetPosition.x) {
				yield break;
			}
			yield return null;
		}
	}
	//**********************************
	public void CalculateOffset(Ray ray, RaycastHit Hit) {
		Vector3 plainedHit;
		Plane playerPlane = new Plane(Vector3.up, CloudHit.transform.position);
		float hitDist = 0.0f;
		if (playerPlane.Raycast(ray, out hitDist)) {
			Vector3 targetPoint = ray.GetPoint(hitDist);
			plainedHit = new Vector3(targetPoint.x, CloudHit.transform.position.y, targetPoint.z);
			offset = Hit.transform.position;
			offset.x = offset.x - plainedHit.x;
			offset.y = 0; 
			offset.z = offset.z - plainedHit.z;
		}
	}
}
