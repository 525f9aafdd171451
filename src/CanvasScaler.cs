/*
 * Sizes the world-space canvases shown over clouds and tiles when they open, so that they keep
 * the same size on screen however far the orthographic main camera is zoomed: the canvas's scale
 * is canvasScale at referenceOrthographicSize and grows in proportion to the camera's size.
 */
using UnityEngine;

public class CanvasScaler : Singleton<CanvasScaler> {
	[SerializeField]
	private float canvasScale = 1f;
	[SerializeField]
	private float referenceOrthographicSize = 10f;

	/// <summary>
	/// Sets canvas's local scale for the main camera's current zoom; without a main camera it
	/// leaves the canvas as it is.
	/// </summary>
	public void ScaleCanvas(Canvas canvas) {
		Camera camera = Camera.main;
		if (camera != null && referenceOrthographicSize > 0f) {
			canvas.transform.localScale = Vector3.one * (canvasScale * camera.orthographicSize / referenceOrthographicSize);
		}
	}
}
