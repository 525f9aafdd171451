/*
 * Drives a speech panel whose Canvas children are looked up once in Awake, so the setters work
 * only after Awake has run; hiding the Canvas hides everything, while button and background toggle
 * separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechGUI : Singleton<SpeechGUI> {

	Button button;
	Text text;
	Image image;

	GameObject canvasObj;
	GameObject backgroundObj;

	protected override void Awake() {
		// A renamed child makes Find return null, and the GetComponent call then throws.
		button = transform.Find ("Canvas/Panel/Button").GetComponent<Button>();
		text = transform.Find ("Canvas/Panel/Text").GetComponent<Text>();
		image = transform.Find ("Canvas/Panel/Image").GetComponent<Image>();

		canvasObj = transform.Find ("Canvas").gameObject;
		backgroundObj = transform.Find ("Canvas/Background").gameObject;
	}

	public void SetVisibility(bool visible) {
		DebugLog ("Setting SpeechGUI Visibility: " + visible);
		canvasObj.SetActive (visible);
	}

	public bool IsVisible() {
		// activeSelf ignores inactive parents.
		return canvasObj.activeSelf;
	}

	public void SetText(string text) {
		this.text.text = text;
	}

	public void SetImage(Sprite sprite) {
		this.image.sprite = sprite;
	}

	public void SetButtonActive(bool isActive) {
		this.button.gameObject.SetActive (isActive);
	}

	public void SetBackgroundActive(bool isActive) {
		backgroundObj.SetActive (isActive);
	}
}
