/*
 * Flips through a grid of tiles on the renderer's shared material. It scales the main texture to
 * one tile, then a coroutine steps the texture offset, and a curve shapes the delay between steps.
 */
using UnityEngine;
using System.Collections;

public class tileChange_atlasAnimation : MonoBehaviour {

	public int columns = 2; //number of atlas tiles horizontally
	public int rows = 2; //number of atlas tiles vertically
	private int cycling;
	private GameObject myObject;
	public float maxDelay = 0.2f; //maximum wait time between animation iterations
	public AnimationCurve ac = new AnimationCurve(); // delay scale
	public int frameAmount = 8;
	private int index; //tracks current index of animation

	void Start () {
		StartCoroutine (updateTiling ());
		cycling = 0;
		Vector2 size = new Vector2 (1.0f/columns, 1.0f/rows);
		renderer.sharedMaterial.SetTextureScale("_MainTex", size);
	}
		
	private IEnumerator updateTiling() {
		int maxIndex = rows*columns;
		while (true) {
			++index;
			if (index >= maxIndex)
				index = 0;
			
			// X is the fractional column position and y is the row fraction: with 2 columns and 2
			// rows, index 3 gives (0.5, 0.5).
			Vector2 offset = new Vector2 ((float)index / columns - index / columns, 0 + (index / columns) / (float)rows);
			renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
			yield return new WaitForSeconds ((1 - ac.Evaluate (((float)(index + 1) / maxIndex)) )* maxDelay);
		} 
	}
}
