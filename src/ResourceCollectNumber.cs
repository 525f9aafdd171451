/*
 * Shows a collected amount as floating text. The canvas stays hidden until half a second after
 * Initialize, then shows for lifetime seconds and hides again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceCollectNumber : MonoBehaviour {
	
	private Text text;
	private Canvas canvas;
	private Animator anim;
	/// <summary>
	/// Seconds the number stays visible; the 0.5 s delay plus 1.1 s gives 1.6 s from Initialize to
	/// hiding.
	/// </summary>
	private float lifetime = 1.1f;
	
	void Awake() {
		text = transform.Find("Canvas/Text").GetComponent<Text>();
		canvas = transform.Find("Canvas").GetComponent<Canvas>();
		anim = text.GetComponent<Animator>();
		canvas.gameObject.SetActive(false);
	}
	
	public void Initialize(int amount) {
		StartCoroutine(FloatAndDieEnumerator(amount));
	}
	
	private IEnumerator FloatAndDieEnumerator(int amount) {
		yield return new WaitForSeconds(0.5f);
		text.text = amount.ToString();
		canvas.gameObject.SetActive(true);
		canvas.enabled = true;
		yield return new WaitForSeconds(lifetime);
		canvas.gameObject.SetActive(false);
	}
}
