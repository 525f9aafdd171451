/*
 * Manages the stop and boost buttons shown above a busy cloud. SetButtons takes the tile from the
 * parent Cloud's CurrentTile, relocalizes both labels and rebinds each button. Each button gets a
 * closure that opens the shared confirmation canvas with a cancel or boost request and then closes
 * this canvas through CloudGUI. Labels follow language changes while the object is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Class for controlling the cancel and boost buttons on the cloud
/// </summary>
public class CancelBoostButtons : BaseBehaviour
{
    [SerializeField]
    private Button stopButton;
    [SerializeField]
    private Button boostButon;
    private Canvas confirmActionCanvas;
    private Tile tileActing;
    private Cloud cloud;

    protected override void Awake()
    {
        base.Awake();

        cloud = GetComponentInParent<Cloud>();
        // The shared confirmation canvas comes from CloudGUI, so that singleton must be
        // initialised before this Awake.
        confirmActionCanvas = Singleton<CloudGUI>.Instance.confirmActionCanvas;
    }

    void OnEnable()
    {
        LanguageManager.Instance.OnChangeLanguage += SetLabels;
    }

    void SetLabels(LanguageManager languageManager)
    {
        boostButon.GetComponentInChildren<Text>().text = languageManager.GetTextValue("CloudFinishAction");
        stopButton.GetComponentInChildren<Text>().text = languageManager.GetTextValue("CloudCancelAction");
    }

    void OnDisable()
    {

        LanguageManager.Instance.OnChangeLanguage -= SetLabels;
    }


    /// <summary>
    /// Sets the listeners for the buttons in the canvas
    /// </summary>
    /// <param name="cloud"></param>
    public void SetButtons(Transform cloud)
    {
        // The closures read tileActing when they are clicked, not when they are built, so a later
        // SetButtons call changes the tile that both buttons target.
        tileActing = GetComponentInParent<Cloud>().CurrentTile;

        SetLabels(LanguageManager.Instance);

        stopButton.interactable = true;
        boostButon.interactable = true;
        // Old listeners are removed before new ones are added, so reopening never leaves duplicate
        // handlers.
        stopButton.onClick.RemoveAllListeners();
        boostButon.onClick.RemoveAllListeners();
        stopButton.onClick.AddListener(GenerateCancelCallFunction(cloud));
        boostButon.onClick.AddListener(GenerateBoostCallFunction(cloud));
    }

    /// <summary>
    /// Generates unity events to the cancel buttons call function
    /// </summary>
    private UnityAction GenerateCancelCallFunction(Transform cloud)
    {
        return delegate ()
        {
            confirmActionCanvas.gameObject.SetActive(true);
            confirmActionCanvas.GetComponent<ActionConfirmationCanvas>().CancelAction(cloud, tileActing);
            // this.cloud is the parent Cloud field, not the shadowing Transform parameter.
            Singleton<CloudGUI>.Instance.CloseCancelBoostCanvas(this.cloud);
        };
    }

    /// <summary>
    /// Generates unity events to the boost buttons call function
    /// </summary>
    private UnityAction GenerateBoostCallFunction(Transform cloud)
    {
        return delegate ()
        {
            confirmActionCanvas.gameObject.SetActive(true);
            // The third argument is false here, while BoostGrowingCanvas passes true.
            confirmActionCanvas.GetComponent<ActionConfirmationCanvas>().BoostAction(cloud, tileActing, false);
            Singleton<CloudGUI>.Instance.CloseCancelBoostCanvas(this.cloud);
        };
    }
}
