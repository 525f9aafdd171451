/*
 * Singleton shop with three tabs: clouds, cloud power and miracle power. It shows the cloud-power
 * and miracle-power amounts in the resource panel, updating them from ResourceManager's change
 * event and capping the shown number. Opening the shop closes the boost menu and the options menus
 * and marks the UI as open, and tabs switch by the pressed button's name. Buying a cloud spends
 * miracle power, registers the cloud with CloudManager and places it where the lower middle of the
 * screen meets the cloud's height plane.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ShopMenu : Singleton<ShopMenu> {
	#region Private variables
	private GameObject currentTab;
	[SerializeField] private GameObject shopMenu;
	[SerializeField] private Sprite tabActive;
	[SerializeField] private Sprite tabInActive;
	[SerializeField] private GameObject miracleButton;
	[SerializeField] private GameObject cloudPowerButton;
	[SerializeField] private GameObject cloudsButton;
	[SerializeField] private GameObject miracleTab;
	[SerializeField] private GameObject cloudPowerTab;
	[SerializeField] private GameObject cloudsTab;
	[SerializeField] private GameObject boostMenu;
	/// <summary>
	/// Amounts above this show as "maxResources+"; for example, with 99, an amount of 150 shows
	/// "99+".
	/// </summary>
	[SerializeField] private int maxResources;
	[SerializeField] private Text warning;
	private bool shopMenuUp = false;
	private ResourceManager resourceManager;
	private Text miracleText;
	private Text cloudText;
	/// <summary>
	/// Miracle-power price checked when the clouds tab decides whether its buy button is enabled.
	/// </summary>
	[SerializeField] private int costOfCloud;
	[SerializeField] private List<Text> miraclePriceList;
	[SerializeField] private List<Text> cloudPowerPriceList;
	private GameObject shopMenuInstance;
	#endregion
	
	#region Singleton methods
	protected override void Awake () {
		base.Awake();
		resourceManager = ResourceManager.Instance;
		miracleText = transform.Find("ResourcePanel/MiraclePowerPanel/MiraclePowerText").GetComponent<Text>();
		cloudText = transform.Find("ResourcePanel/CloudPowerPanel/CloudPowerText").GetComponent<Text>();

		// Subscribed in Awake, so ResourceManager.Instance is read at that point.
		resourceManager.ResourceChanged += OnResourceChanged;
	}
	#endregion
	
	#region Public methods
	public void ToggleMenu (GameObject tab) {
		if (!shopMenuUp) {
			boostMenu.GetComponent<ActionConfirmationCanvas>().CloseBoostMenu();
			OptionsMenu.Instance.CloseAllMenus();
			shopMenu.SetActive(true);
			shopMenuUp = true;
			InputController.UIOpen = true;
			ChangeToTab(tab);
			currentTab = tab;
			UpdateShopLanguage();
		} else {
			// With the shop open, pressing a different tab button other than BackButton clears the
			// flag and reopens on that tab. Pressing the current tab or BackButton closes the
			// shop.
			if(tab != currentTab && tab.name != "BackButton") {
				shopMenuUp = false;
				ToggleMenu(tab);
			} else {
				shopMenu.SetActive(false);
				shopMenuUp = false;
				InputController.UIOpen = false;
			}
		}
	}

	public void CloseMenu () {
		if(shopMenu != null) {
			shopMenu.SetActive(false);
			shopMenuUp = false;
		}
	}
	
	public void SpawnCloud (int cost) {
		// Affordability is decided by the clouds tab, which enables the buy button only when
		// HasEnough passes and the level limit allows another cloud.
		GameObject cloud = GameObject.Instantiate(Resources.Load("Clouds/Cloud")) as GameObject;
		resourceManager.AddResource(Resource.miraclePowerName, -cost);
		miracleText.text = resourceManager.GetResource(Resource.miraclePowerName).Amount.ToString();
		List<Transform> cloudsInGame = CloudManager.Instance.CloudsInGame;
		cloudsInGame.Add(cloud.transform);
		CloudManager.Instance.CloudsInGame = cloudsInGame;
		DebugLog("Bought a cloud");
		
		// The aim point is the horizontal centre, one fifth up from the bottom; on a 1920x1080
		// screen that is (960, 216).
		int x = Screen.width/2;
		int y = Screen.height / 5;
		
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, y));
		// Plane(Vector3.up, d) holds the points with y = -d, so this plane lies at y =
		// cloudHeight. The cloud keeps its own y and takes the hit point's x and z.
		Plane plane = new Plane(Vector3.up, -cloud.GetComponent<Cloud>().cloudHeight);
		float distance;
		
		if(plane.Raycast(ray, out distance)) {
			Vector3 aim = ray.GetPoint(distance);
			cloud.transform.position = new Vector3(aim.x, cloud.transform.position.y, aim.z);
		} else {
			DebugLogError("Cloud was not instantiated at the correct spot");
		}
		// Refreshes the clouds tab, so its count and button state include the new cloud.
		if(shopMenu.activeSelf)
			ChangeToTab(cloudsButton);
	}
	
	public void AddCloudPower (int amount) {
		resourceManager.AddResource(Resource.cloudPowerName, amount);
		DebugLog("Bought " + amount + " amount of CloudPower");
	}
	
	public void AddMiracle (int amount) {
		resourceManager.AddResource(Resource.miraclePowerName, amount);
		DebugLog("Bought " + amount + " amount of MiraclePower");
	}
	#endregion
	
	#region Event handlers
	void OnResourceChanged (Resource oldResource, Resource newResource) {
		if (newResource.Name.Equals(Resource.cloudPowerName)) {
			
			if(newResource.Amount > maxResources) {
				cloudText.text = maxResources + "+";
			} else {
				cloudText.text = newResource.Amount.ToString();
			}
		} else if (newResource.Name.Equals(Resource.miraclePowerName)) {
			if(newResource.Amount > maxResources) {
				miracleText.text = maxResources + "+";
			} else {
				miracleText.text = newResource.Amount.ToString();
			}
		}
	}
	#endregion
	
	#region Private methods
	public void ChangeToTab(GameObject tab) {
		if(tab.name == "CloudsButton") {
			warning.gameObject.SetActive(false);
			bool hasEnoughForAction = resourceManager.HasEnough(Resource.miraclePowerName, costOfCloud);
			cloudsButton.GetComponent<Image>().sprite = tabActive;
			cloudPowerButton.GetComponent<Image>().sprite = tabInActive;
			miracleButton.GetComponent<Image>().sprite = tabInActive;
			cloudsTab.transform.Find("Panel/CloudsText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Clouds");
			cloudsTab.transform.Find("Panel/CloudsLimitText").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("CloudsLimit");
			cloudsTab.transform.Find("Panel/CloudsNumber").GetComponent<Text>().text = CloudManager.Instance.CloudsInGame.Count.ToString();
			cloudsTab.transform.Find("Panel/CloudsLimitNumber").GetComponent<Text>().text = GUIManager.Instance.CurrentLevel.ToString();
			cloudsTab.SetActive(true);
			cloudPowerTab.SetActive(false);
			miracleTab.SetActive(false);
			// The buy button is enabled only while there are fewer clouds than the current level
			// and miracle power covers costOfCloud. For example, at level 3 with 3 clouds, it is
			// disabled.
			if(GUIManager.Instance.CurrentLevel > CloudManager.Instance.CloudsInGame.Count && hasEnoughForAction) {
				cloudsTab.GetComponentInChildren<Button>().interactable = true;
			} else {
				cloudsTab.GetComponentInChildren<Button>().interactable = false;
			}
		} else if(tab.name == "CloudPowerButton") {
			// The warning is shown on both purchase tabs and hidden on the clouds tab.
			warning.gameObject.SetActive(true);
			warning.text = LanguageManager.Instance.GetTextValue("Warning");
			for(int i = 0; i < cloudPowerPriceList.Count; i++) {
				// Price labels are localized by position, using the keys "price0", "price1" and so
				// on in list order.
				cloudPowerPriceList[i].text = LanguageManager.Instance.GetTextValue("price" + i);
			}
			cloudsButton.GetComponent<Image>().sprite = tabInActive;
			cloudPowerButton.GetComponent<Image>().sprite = tabActive;
			miracleButton.GetComponent<Image>().sprite = tabInActive;
			cloudsTab.SetActive(false);
			cloudPowerTab.SetActive(true);
			miracleTab.SetActive(false);
		} else if(tab.name == "MiraclePowerButton") {
			warning.gameObject.SetActive(true);
			warning.text = LanguageManager.Instance.GetTextValue("Warning");
			for(int i = 0; i < miraclePriceList.Count; i++) {
				miraclePriceList[i].text = LanguageManager.Instance.GetTextValue("price" + i);
			}
			cloudsButton.GetComponent<Image>().sprite = tabInActive;
			cloudPowerButton.GetComponent<Image>().sprite = tabInActive;
			miracleButton.GetComponent<Image>().sprite = tabActive;
			cloudsTab.SetActive(false);
			cloudPowerTab.SetActive(false);
			miracleTab.SetActive(true);
		} else {			
			// Any other button name leaves the tabs unchanged and logs an error.
			DebugLogError("Did not change menu tab correctly");
		}
	}
	
	public void UpdateShopLanguage () {
		// Relabels the three tab buttons under the "Shop" child in the current language;
		// ToggleMenu calls this on each open.
		shopMenuInstance = transform.Find("Shop").gameObject;
		shopMenuInstance.transform.Find("CloudsButton/Text").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("CLOUDSBUTTON");
		shopMenuInstance.transform.Find("CloudPowerButton/Text").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("CLOUDPOWERBUTTON");
		shopMenuInstance.transform.Find("MiraclePowerButton/Text").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("MIRACLEBUTTON");
	}
	#endregion
}
