/*
 * Singleton that opens and closes the options panel and the credits, and keeps the sound volume,
 * music volume and language in GUIManager. Opening the options closes the boost menu, the shop and
 * the other menus, then binds the volume sliders. Closing saves the settings through
 * PersistenceController. Language changes relabel the menu through LanguageManager's change event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

public class OptionsMenu : Singleton<OptionsMenu> {

	#region Private variables
	[SerializeField] private GameObject options;
	[SerializeField] private GameObject credits;
	private GameObject optionsMenu;
	private Slider effectSlider;
	private Slider musicSlider;
	[SerializeField] private GameObject enLanguageActive;
	[SerializeField] private GameObject daLanguageActive;
	[SerializeField] private GameObject boostMenu;
	
	public bool muteMusic;
	public bool muteSound;
	
	private GameObject Options;
	private string currentLanguage;
	
	/// <summary>
	/// These flags record visibility, so each toggle knows whether to open or close.
	/// </summary>
	private bool creditsUp = false;
	private bool optionsMenuUp = false;
	#endregion

	#region MonoBehaviour methods
	protected override void Awake () {
		base.Awake();
		optionsMenu = transform.Find("Options/OptionsCanvas").gameObject;
	}

	protected void Start() {
		// Subscribed in Start, after Awake has found optionsMenu, which UpdateLanguageMenu reads.
		LanguageManager.Instance.OnChangeLanguage += UpdateLanguageMenu;  
	}
	#endregion
	
	#region Event handlers
	private void OnEffectSliderChange(float value) {
		if (effectSlider != null) {
			GUIManager.Instance.effectVolume =  effectSlider.value;
		}
	}
	
	private void OnMusicSliderChange(float value) {
		if(musicSlider != null) {
			GUIManager.Instance.musicVolume =  musicSlider.value;
		}
	}
	
	#endregion
	#region Public methods
	public void BeginCredits() {
		if(!creditsUp) {
			// ToggleMenu runs in both branches, so the credits open and close together with the
			// options panel, and closing them also saves the settings.
			ToggleMenu ();
			credits.SetActive(true);
			creditsUp = true;
			InputController.UIOpen = true;
		} else {
			ToggleMenu ();
			credits.SetActive(false);
			creditsUp = false;
		}
	}
	
	public void ToggleMenu () {
		if (!optionsMenuUp) {
			boostMenu.GetComponent<ActionConfirmationCanvas>().CloseBoostMenu();
			CloseAllMenus();
			ShopMenu.Instance.CloseMenu();
			options.SetActive(true);
			optionsMenuUp = true;
			InputController.UIOpen = true;
			// The sliders are found again on every open. Removing each listener before adding it
			// keeps repeated opens from stacking duplicate handlers.
			effectSlider = optionsMenu.transform.Find("SoundSlider").GetComponent<Slider>();
			musicSlider = optionsMenu.transform.Find("MusicSlider").GetComponent<Slider>();
			effectSlider.onValueChanged.RemoveListener(OnEffectSliderChange);
			musicSlider.onValueChanged.RemoveListener(OnMusicSliderChange);
			effectSlider.onValueChanged.AddListener(OnEffectSliderChange);
			musicSlider.onValueChanged.AddListener(OnMusicSliderChange);
			// The listeners are already attached, so setting these values can fire the handlers,
			// which write the same values back to GUIManager.
			effectSlider.value = (GUIManager.Instance.effectVolume);
			musicSlider.value = (GUIManager.Instance.musicVolume);
			LoadLanguage();
		} else {
			SaveSettings();
			options.SetActive(false);
			optionsMenuUp = false;
			InputController.UIOpen = false;
		}
	}
	
	public void CloseAllMenus () {
		// The shop calls this before opening, so only one menu shows at a time. It resets both
		// flags so the next toggle opens again.
		if(options != null || credits != null) {
			SaveSettings();
			options.SetActive(false);
			credits.SetActive(false);
			optionsMenuUp = false;
			creditsUp = false;
			SaveSettings();
		}
	}
	
	public void SaveSettings () {
		if(effectSlider != null) {
			GUIManager.Instance.effectVolume =  effectSlider.value;
		}
		if(musicSlider != null) {
			GUIManager.Instance.musicVolume =  musicSlider.value;
		}
		// currentLanguage stays null until LoadLanguage or ChangeLanguage sets it; until then
		// GUIManager keeps its own language.
		if(currentLanguage != null) {
			GUIManager.Instance.currentLanguage = currentLanguage;
		}
		
		PersistenceController.instance.SavePreferences();
	}
	
	public void ChangeLanguage (string language) {
		LanguageManager.Instance.ChangeLanguage(language);
		// Stored for SaveSettings; GUIManager receives the language only when settings are saved.
		currentLanguage = language;
	}
	
	public void UpdateLanguageMenu (LanguageManager thisLanguageManager) {
		
		// Runs after a language change and relabels the fixed child texts under OptionsCanvas.
		optionsMenu.transform.Find("OptionsTitle").GetComponent<Text>().text = thisLanguageManager.GetTextValue("OPTIONS");
		optionsMenu.transform.Find("LanguageText").GetComponent<Text>().text = thisLanguageManager.GetTextValue("LANGUAGE");
		optionsMenu.transform.Find("SoundVolume").GetComponent<Text>().text = thisLanguageManager.GetTextValue("SOUNDVOLUME");
		optionsMenu.transform.Find("MusicVolume").GetComponent<Text>().text = thisLanguageManager.GetTextValue("MUSICVOLUME");
		optionsMenu.transform.Find("CreditsButton/Text").GetComponent<Text>().text = thisLanguageManager.GetTextValue("CREDITS");
	}
	
	#endregion
		
	#region Private methods
	void LoadLanguage () {
		// Any value other than "da" or "en" leaves both markers and currentLanguage unchanged.
		if(GUIManager.Instance.currentLanguage == "da") {
			daLanguageActive.SetActive (true);
			enLanguageActive.SetActive (false);
			currentLanguage = "da";
		} else if(GUIManager.Instance.currentLanguage == "en") {
			daLanguageActive.SetActive (false);
			enLanguageActive.SetActive (true);
			currentLanguage = "en";
		}
	}
	#endregion
}
