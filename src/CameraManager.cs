/*
 * Moves the main camera over the map: ZoomCamera scales the orthographic size from input,
 * DragCamera shifts the camera by the ground-plane offset between two screen points,
 * StartCameraLerp glides it to a target, and AdjustCameraToCloud pushes it when a cloud's screen
 * point enters a border margin. Drags, each lerp frame before the final snap, and scrolled
 * adjustments then call KeepCameraInMap. That method pulls the ground point under the screen
 * centre back onto the map and keeps the camera's offset from that point. DragCamera reads
 * currentPosition and CameraPosition, which this class never writes, so callers must set them
 * before dragging.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraManager : Singleton<CameraManager> {
	#region Public Fields
	public Vector3 currentPosition = Vector3.zero;
	/// <summary>
	/// Zoom step per unit of input zoom value; e.g. a value of 100 at 0.01 grows the size by 1.
	/// </summary>
	public float orthoZoomSpeed = 0.01f;
	[SerializeField]
	public float minOrthographicSize = 3;
	[SerializeField]
	public float maxOrthographicSize = 20;
	#endregion

	#region Events
	public event Action<Boolean> IsCameraDraggedChanged;
	public event Action<Boolean> IsCameraZoomingChanged;
	#endregion

	#region Private Fields
	[SerializeField]
	private float lerpTime;

	private bool isLerping;
	private bool isCameraDragged;

	private bool isCameraZooming;

	[SerializeField]
	private float rightBorder;

	[SerializeField]
	private float topBorder;

	[SerializeField]
	private float leftBorder;

	[SerializeField]
	private float bottomBorder;

	[SerializeField]
	private float scrollSpeed;

	/// <summary>
	/// Extra leftward travel per unit of orthographic size when AdjustCameraToCloud lerps; see the
	/// trace there.
	/// </summary>
	private float ZoomRatio = 0.1f;
	#endregion

	#region Methods
	#region Public Methods
	/// <summary>
	/// The setter raises IsCameraDraggedChanged on every assignment, even when the value is
	/// unchanged.
	/// </summary>
	public bool IsCameraDragged {
		get {
			return isCameraDragged;
		}
		set {
			isCameraDragged = value;

			if (IsCameraDraggedChanged != null) {
				IsCameraDraggedChanged(value);
			}
		}
	}
	public bool IsCameraZooming {
		get {
			return isCameraZooming;
		}
		set {
			isCameraZooming = value;

			if (IsCameraZoomingChanged != null) {
				IsCameraZoomingChanged(value);
			}
		}
	}

	public Vector3 CameraPosition {
		get;
		set;
	}

	public void ZoomCamera() {
		Camera.main.orthographicSize += Singleton<BaseInput>.Instance.GetZoomValue() * orthoZoomSpeed;
		// The size is clamped after adding, so it stays within minOrthographicSize and
		// maxOrthographicSize; e.g. size 19.5 plus 1 becomes 20.
		Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, minOrthographicSize, maxOrthographicSize);
	}

	public void DragCamera(Vector3 mouseHitPosition) {
		Plane playerPlane = new Plane(Vector3.up, Camera.main.transform.position);

		// ray where touch got registered
		Ray clickRay = Camera.main.ScreenPointToRay(mouseHitPosition);
		Ray posRay = Camera.main.ScreenPointToRay(currentPosition);

		float clickHitDist, posHitDist;
		Vector3 hitVector = Vector3.zero;
		// If either ray misses the plane, hitVector stays zero and the camera lands exactly on
		// CameraPosition.
		if (playerPlane.Raycast(clickRay, out clickHitDist) && playerPlane.Raycast(posRay, out posHitDist)) {
			// get difference between click ray & current camera position ray
			hitVector = posRay.GetPoint(posHitDist) - clickRay.GetPoint(clickHitDist);
		}
		// After negation hitVector is the click point minus the current point; e.g. a current hit
		// at (0,_,0) and a click hit at (2,_,1) move the camera by (2,0,1) from CameraPosition.
		hitVector *= -1;
		Vector3 finalPosition = CameraPosition + hitVector;
		Camera.main.transform.position = finalPosition;

		KeepCameraInMap();
	}

	public void StartCameraLerp(Vector3 target) {
		// A target requested while a lerp runs is dropped, not queued.
		if (!isLerping) {
			isLerping = true;
			StartCoroutine(LerpCameraToTileEnumerator(target));
		}

	}
	private IEnumerator LerpCameraToTileEnumerator(Vector3 target) {
		Vector3 source = Camera.main.transform.position;
		float startTime = Time.time;
		// Only x and z change; the camera keeps its height.
		target.y = source.y;

		// Progress is elapsed time over lerpTime, rising from 0 toward 1; if lerpTime is zero or
		// negative the loop is skipped and the camera jumps straight to the target.
		while (Time.time < startTime + lerpTime) {
			Camera.main.transform.position = Vector3.Lerp(source, target, (Time.time - startTime) / lerpTime);
			KeepCameraInMap();
			yield return null;
		}
		// The final snap reaches the exact target but does not go through KeepCameraInMap.
		Camera.main.transform.position = target;
		isLerping = false;
	}

	
	public void AdjustCameraToCloud(Transform cloudHit, bool scrolling) {
		Vector3 pointScreen = Camera.main.WorldToScreenPoint(cloudHit.position);

		int xRightSign = 0;
		int zTopSign = 0;
		int xLeftSign = 0;
		int zBottomSign = 0;


        // Each sign is negative when the point lies inside that border margin, e.g. x beyond
        // pixelWidth minus rightBorder, and zero exactly on the edge.
        xRightSign = Math.Sign(Camera.main.pixelWidth - rightBorder - pointScreen.x);
		zTopSign = Math.Sign(Camera.main.pixelHeight - topBorder - pointScreen.y);

		xLeftSign = Math.Sign(pointScreen.x - leftBorder);
		zBottomSign = Math.Sign(pointScreen.y - bottomBorder);


		if (xRightSign < 0 || xLeftSign < 0 || zTopSign < 0 || zBottomSign < 0) {
			// cloudHit must carry a BoxCollider once its point enters a margin.
			Bounds cloudBounds = cloudHit.GetComponent<BoxCollider>().bounds;
			// Per axis the two signs cancel while the point is between the margins; inside the
			// right margin xRightSign is -1 and xLeftSign +1, giving x = 2 * extents.x, and inside
			// the left margin x = -2 * extents.x.
			Vector3 extents = new Vector3(cloudBounds.extents.x * xLeftSign - cloudBounds.extents.x * xRightSign, 0, cloudBounds.extents.z * zBottomSign - cloudBounds.extents.z * zTopSign);

			// auto zoom on boost
			if (!scrolling && extents.x < 0) {
				// Only a negative x is enlarged, by a factor of 1 + size * ZoomRatio; e.g. -2 at
				// size 10 becomes -4.
				extents.x += extents.x * Camera.main.orthographicSize * ZoomRatio;
			}

			// The offset is built in camera space and turned into world space here; y is zeroed so
			// the camera never changes height.
			Vector3 rotatedNewPosition = Camera.main.transform.rotation * extents;
			rotatedNewPosition.y = 0;

			if (!scrolling) {
				StartCameraLerp(Camera.main.transform.position + rotatedNewPosition);
			} else {
				// While scrolling, the offset is applied as a per-frame step scaled by deltaTime
				// and scrollSpeed rather than as a lerp.
				Camera.main.transform.position += rotatedNewPosition * Time.deltaTime * scrollSpeed;
				KeepCameraInMap();
			}
		}
	}

	public Vector3 GetCameraPosOnMap() {
		Camera cam = Camera.main;
		Ray posRay = Camera.main.ScreenPointToRay(new Vector3(cam.pixelWidth/2, cam.pixelHeight / 2, 0));

		Plane mapPlane = new Plane(Vector3.up, Vector3.zero);

		float posHitDist;
		if (mapPlane.Raycast(posRay, out posHitDist)) {
			return posRay.GetPoint(posHitDist);
		}

		// Returned when the centre ray does not hit the y = 0 plane, e.g. when it runs parallel to
		// it.
		return Vector3.zero;
	}
	#endregion

	#region Private Methods
	protected override void Awake() {
		base.Awake();
	}

	private void KeepCameraInMap() {
		Camera cam = Camera.main;
		Ray posRay = Camera.main.ScreenPointToRay(new Vector3(cam.pixelWidth / 2, cam.pixelHeight / 2, 0));

		Plane mapPlane = new Plane(Vector3.up, Vector3.zero);

		float posHitDist;
		if (mapPlane.Raycast(posRay, out posHitDist)) {
			Vector3 center = posRay.GetPoint(posHitDist);

			// The horizontal offset from the look point to the camera, kept so the same relative
			// placement can be restored after correction.
			Vector3 adjustVector = new Vector3(cam.transform.position.x, 0, cam.transform.position.z)-center;

			center = Utilities.RestrictToMap(Singleton<Map>.Instance, posRay.GetPoint(posHitDist), Vector3.left + Vector3.forward);

			// The camera goes to the restricted point plus the saved offset at its old height;
			// e.g. camera (5,10,-3), centre (5,0,7) and restricted centre (4,0,7) give (4,10,-3).
			cam.transform.position = new Vector3(center.x + adjustVector.x, cam.transform.position.y, center.z + adjustVector.z);
		}
	}
	#endregion
	#endregion
}
