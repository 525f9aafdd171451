/*
 * Shows the player's stockpile both as pile models on the map and as an info panel. When
 * ResourceManager reports a change, the pile for that resource is hidden at once if its amount
 * hits zero, or shown after a delay. The persistence load event replays every loaded resource
 * through the same handler with no delay. Clicking opens the panel, refreshes its amounts and
 * moves the camera, and language changes relabel it. All three event subscriptions made in Awake
 * are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;
using System.Collections.Generic;

public class StockpileTile : Tile
{
	public static readonly string obsidianIconName = "Obsidian";
	public static readonly string grainIconName = "Grain";
	public static readonly string woodIconName = "Forest";
	public static readonly string stoneIconName = "Stone";
	public static readonly string limestoneIconName = "Limestone";

	[SerializeField]
	private GameObject grainGameObject;
	[SerializeField]
	private GameObject woodGameObject;
	[SerializeField]
	private GameObject stoneGameObject;
	[SerializeField]
	private GameObject limestoneGameObject;
	[SerializeField]
	private GameObject obsidianGameObject;
	/// <summary>
	/// Seconds a pile waits before it reappears: 0 while loaded resources are replayed, 2
	/// afterwards, and 0 before any load has happened.
	/// </summary>
	private int updateStockpileTime;

	private Animator animator;
	[SerializeField]
	private Text limestone;
	[SerializeField]
	private Text limestoneLabel;
	[SerializeField]
	private Image limestoneIcon;
	[SerializeField]
	private Text obsidian;
	[SerializeField]
	private Text obsidianLabel;
	[SerializeField]
	private Image obsidianIcon;
	[SerializeField]
	private Text wood;
	[SerializeField]
	private Text woodLabel;
	[SerializeField]
	private Image woodIcon;
	[SerializeField]
	private Text stone;
	[SerializeField]
	private Text stoneLabel;
	[SerializeField]
	private Image stoneIcon;
	[SerializeField]
	private Text wheat;
	[SerializeField]
	private Text wheatLabel;
	[SerializeField]
	private Image wheatIcon;
	[SerializeField]
	private Canvas infoCanvas;

	/// <summary>
	/// D writes an integer amount as plain digits, so 1500 becomes "1500" with no separators.
	/// </summary>
	private static readonly string format = "{0:D}";

	private ResourceManager resourceManager;
	private PersistenceController persistence;
	private LanguageManager languageManager;

	protected override void Awake ()
	{
		base.Awake ();

		// Handlers are attached here so they exist before Start fills the panel, and OnDestroy
		// detaches each one.
		Singleton<ResourceManager>.Instance.ResourceChanged += UpdateStockpileTile;
		persistence = Singleton<PersistenceController>.Instance;
		persistence.ResourcesLoaded += OnResourcesLoaded;

		languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage +=SetLabels;

		resourceManager = Singleton<ResourceManager>.Instance;
		animator = GetComponent<Animator>();
	}

	protected override void Start()
	{
		base.Start();
		OnLevelChange(Level);
		// SetInfo fills labels, amounts and icons once. After that, labels follow language
		// changes, but amounts only refresh when the panel opens.
		SetInfo();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (resourceManager != null)
		{
			resourceManager.ResourceChanged -= UpdateStockpileTile;
		}
		if (persistence != null)
		{
			persistence.ResourcesLoaded -= OnResourcesLoaded;
		}
		if (languageManager != null)
		{
			languageManager.OnChangeLanguage -= SetLabels;
		}
	}

	public override void HandleClick ()
	{
		// The canvas is activated before it is scaled and animated. Amounts are read again on
		// every open so the panel shows current values, and the camera moves to the
		// CameraFocusPoint child.
		infoCanvas.gameObject.SetActive(true);
		Singleton<CanvasScaler>.Instance.ScaleCanvas(infoCanvas);
		animator.SetBool("IsOpen", true);

		SetAmounts();
		Singleton<CameraManager>.Instance.StartCameraLerp(transform.Find("CameraFocusPoint").position);
	}

	public override void HandleUnclick ()
	{
		animator.SetBool("IsOpen", false);

		infoCanvas.gameObject.SetActive(false);
	}

	protected void SetInfo ()
	{
		SetLabels(LanguageManager.Instance);
		SetAmounts();
		SetIcons();
	}

	protected void SetLabels (LanguageManager languageManager)
	{
		obsidianLabel.text = languageManager.GetTextValue("StockpileLabelObsidian");
		limestoneLabel.text = languageManager.GetTextValue("StockpileLabelLimestone");
		wheatLabel.text = languageManager.GetTextValue("StockpileLabelGrain");
		woodLabel.text = languageManager.GetTextValue("StockpileLabelWood");
		stoneLabel.text = languageManager.GetTextValue("StockpileLabelStone");
	}

	protected void SetAmounts ()
	{
		obsidian.text = string.Format(format, resourceManager.GetResource(Resource.obsidianName).Amount);
		limestone.text = string.Format(format, resourceManager.GetResource(Resource.limestoneName).Amount);
		wood.text = string.Format(format, resourceManager.GetResource(Resource.woodName).Amount);
		stone.text = string.Format(format, resourceManager.GetResource(Resource.stoneName).Amount);
		wheat.text = string.Format(format, resourceManager.GetResource(Resource.wheatName).Amount);
	}

	protected void SetIcons ()
	{
		// Each sprite loads from a Resources path built from its icon name, such as "UI_04/Forest"
		// for wood, and the wheat row uses the Grain icon.
		obsidianIcon.sprite = Resources.Load<Sprite>("UI_04/" + obsidianIconName);
		limestoneIcon.sprite = Resources.Load<Sprite>("UI_04/" + limestoneIconName);
		woodIcon.sprite = Resources.Load<Sprite>("UI_04/" + woodIconName);
		stoneIcon.sprite = Resources.Load<Sprite>("UI_04/" + stoneIconName);
		wheatIcon.sprite = Resources.Load<Sprite>("UI_04/" + grainIconName);
	}

	private void OnResourcesLoaded (List<Resource> resources)
	{
		// Each resource is passed as both old and new, so UpdateStockpileTile sets its pile from
		// the loaded amount with a zero delay. The delay goes back to 2 seconds once all are
		// replayed.
		foreach (var resource in resources)
		{
			updateStockpileTime = 0;
			UpdateStockpileTile(resource,resource);
		}
		updateStockpileTime = 2;
	}

	/// <summary>
	/// Matches on the old resource's name and ignores any other name. A zero amount hides the pile
	/// immediately, and any other amount starts a delayed show; for example, wood going from 0 to 3
	/// after load shows the wood pile 2 seconds later.
	/// </summary>
	private void UpdateStockpileTile (Resource oldResource, Resource newResource)
	{
		if (oldResource.Name.Equals(Resource.woodName))
		{
			if (newResource.Amount == 0)
			{
				woodGameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(resourceUpdateEnumerator(updateStockpileTime,woodGameObject,newResource.Name));
			}
		}
		else if (oldResource.Name.Equals(Resource.wheatName))
		{
			if (newResource.Amount == 0)
			{
				grainGameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(resourceUpdateEnumerator(updateStockpileTime,grainGameObject,newResource.Name));
			}
		}
		else if (oldResource.Name.Equals(Resource.stoneName))
		{
			if (newResource.Amount == 0)
			{
				stoneGameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(resourceUpdateEnumerator(updateStockpileTime,stoneGameObject,newResource.Name));
			}
		}
		else if (oldResource.Name.Equals(Resource.limestoneName))
		{
			if (newResource.Amount == 0)
			{
				limestoneGameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(resourceUpdateEnumerator(updateStockpileTime,limestoneGameObject,newResource.Name));
			}
		}
		else if (oldResource.Name.Equals(Resource.obsidianName))
		{
			if (newResource.Amount == 0)
			{
				obsidianGameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(resourceUpdateEnumerator(updateStockpileTime,obsidianGameObject,newResource.Name));
			}
		}
	}

	private IEnumerator resourceUpdateEnumerator (int time, GameObject target, string resourceName)
	{
		// WaitForSeconds(0) still resumes on a later frame. The amount is read again after the
		// wait, so a pile whose resource fell to zero in the meantime stays hidden; each coroutine
		// only ever activates its pile and never hides it.
		yield return new WaitForSeconds(time);
		if (resourceManager.GetResource(resourceName).Amount != 0)
		{
			target.SetActive(true);
		}
	}
}
