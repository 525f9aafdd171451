/*
 * Activates the chosen language marker in place of this one and applies that button's language,
 * "en" or "da".
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderOnOff : BaseBehaviour {
	public void ToggleSlider (GameObject button) {
		transform.gameObject.SetActive(false);
		button.SetActive(true);
		if(button.name == "en") {
			OptionsMenu.Instance.ChangeLanguage("en");
		} if(button.name == "da") {
			OptionsMenu.Instance.ChangeLanguage("da");
		}
	}
}
