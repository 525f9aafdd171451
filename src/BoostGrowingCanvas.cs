/*
 * Drives the single localized boost button on a cloud's boost-growing canvas. SetButtons binds the
 * canvas to a tile, listens for that tile's ActionFinished and wires the click to open the shared
 * confirmation canvas with a boost request. The canvas closes itself on click, or when the tile's
 * action finishes, and in that case it first reopens the cloud canvas if the cloud is still
 * selected.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Class that handles the button to boost growing
/// </summary>
public class BoostGrowingCanvas : BaseBehaviour
{
    [SerializeField]
    private Button boostButon;
    private Canvas confirmActionCanvas;
    private Tile tileActing;
    private Cloud cloud;
    private ResourceManager resourceManager;

    protected override void Awake()
    {
        base.Awake();
        cloud = GetComponentInParent<Cloud>();
        // CloudGUI's singleton instance must exist before this Awake runs, because the shared
        // confirmation canvas is read from it here.
        confirmActionCanvas = Singleton<CloudGUI>.Instance.confirmActionCanvas;
    }

    void OnEnable()
    {
        LanguageManager.Instance.OnChangeLanguage += SetLabels;
    }

    void SetLabels(LanguageManager languageManager)
    {
        boostButon.GetComponentInChildren<Text>().text = languageManager.GetTextValue("CloudFinishAction");
    }

    void OnDisable()
    {
        tileActing.ActionFinished -= OnActionFinished;
        LanguageManager.Instance.OnChangeLanguage -= SetLabels;
    }

    void OnActionFinished(Action act)
    {
        // Unsubscribing first means each SetButtons call gets at most one finish callback.
        tileActing.ActionFinished -= OnActionFinished;
        if (cloud.Selected)
        {
            Singleton<CloudGUI>.Instance.OpenCloudCanvas(cloud, tileActing);
        }
        Singleton<CloudGUI>.Instance.CloseBoostGrowingCanvas(cloud);
    }

    /// <summary>
    /// Sets the listeners for the buttons in the canvas
    /// </summary>
    /// <param name="cloud"></param>
    /// <param name="tile"></param>
    public void SetButtons(Transform cloud, Tile tile)
    {
        tileActing = tile;
        // OnDisable removes this subscription again, so SetButtons is expected to run before the
        // object is disabled.
        tileActing.ActionFinished += OnActionFinished;

        SetLabels(LanguageManager.Instance);
        boostButon.interactable = true;
        // Clearing old listeners keeps repeated openings from stacking click handlers.
        boostButon.onClick.RemoveAllListeners();
        boostButon.onClick.AddListener(GenerateBoostCallFunction(cloud));
    }

    /// <summary>
    /// Generates unity events to the buttons call function
    /// </summary>
    private UnityAction GenerateBoostCallFunction(Transform cloud)
    {
        return delegate ()
        {
            confirmActionCanvas.gameObject.SetActive(true);
            // The third argument is true here, while CancelBoostButtons passes false.
            confirmActionCanvas.GetComponent<ActionConfirmationCanvas>().BoostAction(cloud, tileActing, true);
            // this.cloud is the parent Cloud field; the Transform parameter shadows it.
            Singleton<CloudGUI>.Instance.CloseBoostGrowingCanvas(this.cloud);
        };
    }
}
