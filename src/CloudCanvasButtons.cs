/*
 * Fills a cloud's action canvas with up to five buttons for the actions available on a tile.
 * AddActionButtons sorts the actions and picks a fixed set of slot images through
 * CalculateButtonPositions. SetButton then writes each slot's icon, duration, cost and click
 * handler; when there are no actions, a message for the tile type is shown instead. While the
 * canvas is enabled, cloud-power changes refresh every slot and language changes refresh the
 * message. For a drying tile, the canvas subscribes to DryingFinished and rebuilds its buttons
 * from ActionManager for the finished tile.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Class to handle the cloud canvas actions, primarily control the button text and spawning the confirmation window
/// </summary>
public class CloudCanvasButtons : BaseBehaviour
{
    /// <summary>
    /// Slots for odd action counts: CalculateButtonPositions uses oddButton3 alone, oddButton2 to
    /// 4, or all five, so every odd layout includes oddButton3.
    /// </summary>
    [SerializeField]
    private Image oddButton1;
    [SerializeField]
    private Image oddButton2;
    [SerializeField]
    private Image oddButton3;
    [SerializeField]
    private Image oddButton4;
    [SerializeField]
    private Image oddButton5;
    /// <summary>
    /// Slots for even action counts: two actions use evenButton2 and 3, four use all four.
    /// </summary>
    [SerializeField]
    private Image evenButton1;
    [SerializeField]
    private Image evenButton2;
    [SerializeField]
    private Image evenButton3;
    [SerializeField]
    private Image evenButton4;
    [SerializeField]
    private Image noButtonText;

    private ResourceManager resourceManager;
    private Cloud cloud;
    /// <summary>
    /// actionsToDisplay and buttonsPosition are parallel: entry i of one goes into slot i of the
    /// other, and OnResourceChange relies on that pairing to redraw.
    /// </summary>
    private List<Action> actionsToDisplay;
    private List<Image> buttonsPosition;
    private Tile tileActing;
    private Canvas confirmActionCanvas;

    protected override void Awake()
    {
        base.Awake();
        confirmActionCanvas = Singleton<CloudGUI>.Instance.confirmActionCanvas;
    }

    void OnEnable()
    {
        // The manager is fetched here rather than in Awake, and OnDisable unsubscribes from this
        // same stored instance.
        resourceManager = Singleton<ResourceManager>.Instance;
        resourceManager.ResourceChanged += OnResourceChange;
        LanguageManager.Instance.OnChangeLanguage += SetErrorMessage;
    }
    void SetErrorMessage(LanguageManager languageManager)
    {
        // The text is only rewritten while the message is visible, so a language change never
        // writes into a hidden message.
        if (noButtonText.gameObject.activeSelf)
            noButtonText.gameObject.GetComponentInChildren<Text>().text = Utilities.GetErrorMessageForTileType(tileActing);
    }

    void OnDisable()
    {
        resourceManager.ResourceChanged -= OnResourceChange;
        LanguageManager.Instance.OnChangeLanguage -= SetErrorMessage;
    }

    void OnResourceChange(Resource oldRes, Resource newRes)
    {
        // Only cloud-power changes trigger a redraw, which re-runs the affordability check in
        // SetButton for every displayed action.
        if(newRes.Name.Equals(Resource.cloudPowerName))
        {
            for (int i = 0; i < actionsToDisplay.Count; i++)
            {
                SetButton(buttonsPosition[i], actionsToDisplay[i], tileActing);
            }
        }
    }

    void OnDryingFinished(GameObject newTile)
    {
        // The DryingTile component is read from the object the event delivered, and may be absent.
        DryingTile oldTile = newTile.GetComponent<DryingTile>();
        tileActing = newTile.GetComponent<Tile>();

        ClearButtons();

        actionsToDisplay = Singleton<ActionManager>.Instance.GetActions(tileActing.GetType().Name, tileActing.Level, true, true, false);
        buttonsPosition = CalculateButtonPositions(actionsToDisplay.Count);
        // The message is shown only for an empty list; SetErrorMessage then fills it in, because
        // it writes only when the message is active.
        noButtonText.gameObject.SetActive(actionsToDisplay.Count == 0);
        SetErrorMessage(LanguageManager.Instance);

        for (int i = 0; i < actionsToDisplay.Count; i++)
        {
            SetButton(buttonsPosition[i], actionsToDisplay[i], newTile.GetComponent<Tile>());
        }

        if (oldTile && tileActing != null && newTile.gameObject == tileActing.gameObject)
        {
            oldTile.DryingFinished -= OnDryingFinished;
        }
        tileActing = newTile.GetComponent<Tile>();
    }

    /// <summary>
    /// Takes a target tile, fetches the possible currentActions and displays them
    /// </summary>
    /// <param name="tile"></param>
    public void AddActionButtons(Tile targetTile, List<Action> displayedActions, Cloud theCloud)
    {        
        // List.Sort reorders the caller's list in place, using Action's own comparison.
        displayedActions.Sort();
        cloud = theCloud;

        int numberOfActions = displayedActions.Count;
        // The previous drying tile's handler is removed before tileActing is replaced, so the old
        // tile can no longer rebuild this canvas.
        if (tileActing != null && tileActing.GetComponent<DryingTile>() != null)
        {
            tileActing.GetComponent<DryingTile>().DryingFinished -= OnDryingFinished;
        }
        tileActing = targetTile;

        /*
         * Hard coded to existing tiles at this point, to prevent unwanted interaction(the animated drying tile)
         */
        DryingTile dryingTile = tileActing.GetComponent<DryingTile>();
        if(dryingTile != null)
        {
            dryingTile.DryingFinished += OnDryingFinished;
        }

        // Example: three actions give oddButton2, oddButton3 and oddButton4, filled left to right
        // in sorted order.
        buttonsPosition = CalculateButtonPositions(numberOfActions);
        actionsToDisplay = displayedActions;

        // ClearButtons also hides noButtonText, so it must run before the message visibility is
        // set.
        ClearButtons();
        noButtonText.gameObject.SetActive(numberOfActions == 0);
        if(numberOfActions == 0)
        {
            noButtonText.gameObject.GetComponentInChildren<Text>().text = Utilities.GetErrorMessageForTileType(targetTile);
        }

        for(int i = 0; i < numberOfActions; i++)
        {
            SetButton(buttonsPosition[i], displayedActions[i], targetTile);
        }
    }

    /// <summary>
    /// With includeInactive true, GetComponentsInChildren also returns the target's own Image at
    /// index 0. So index 1 is the action icon and index 2 is the cost icon, while Text 0 is the
    /// duration and Text 1 is the cost. Only the first Cost entry is shown, and its resource name
    /// picks the cost icon.
    /// </summary>
    private void SetButton(Image target, Action action, Tile tile)
    {
        if (target != null)
        {
            target.gameObject.SetActive(true);
            target.GetComponentsInChildren<Image>(true)[1].sprite = Resources.Load<Sprite>("UI_04/" + action.SpriteOfAction);
            Text[] content = target.GetComponentsInChildren<Text>(true);
            content[0].text = Utilities.SecondsToHoursMinSec(0, action.Duration);
            content[1].text = string.Format("{0}", action.Cost[0].Amount);

            // Listeners are cleared on every redraw; a button that cannot be executed keeps no
            // listener at all.
            target.GetComponentsInChildren<Button>(true)[0].onClick.RemoveAllListeners();

            if (!Utilities.CanBeExecuted(action))
            {
                target.GetComponentsInChildren<Button>(true)[0].interactable = false;
                if(action.Cost[0].Name == Resource.miraclePowerName)
                {
                    target.GetComponentsInChildren<Image>(true)[2].sprite = Resources.Load<Sprite>("UI_04/Miracle Power");
                }
                else
                {
                    target.GetComponentsInChildren<Image>(true)[2].sprite = Resources.Load<Sprite>("UI_04/Cloud");
                }
                target.GetComponentsInChildren<Image>(true)[2].color = Color.red;

            }
            else
            {
                // An action whose sprite name is "Lightning" goes through the confirmation canvas;
                // every other action is applied as soon as it is clicked.
                if (action.SpriteOfAction.Equals("Lightning"))
                {
                    target.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(GenerateConfirmLightningFunction(tile, action, noButtonText));
                }
                else
                {
                    target.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(GenerateFunction(tile, action, noButtonText));
                }

                target.GetComponentsInChildren<Button>(true)[0].interactable = true;
               
                if (action.Cost[0].Name == Resource.miraclePowerName)
                {
                    target.GetComponentsInChildren<Image>(true)[2].sprite = Resources.Load<Sprite>("UI_04/Miracle Power");
                }
                else
                {
                    target.GetComponentsInChildren<Image>(true)[2].sprite = Resources.Load<Sprite>("UI_04/Cloud");
                }
                // An executable action gets an opaque dark-grey cost icon in place of the red
                // tint.
                target.GetComponentsInChildren<Image>(true)[2].color = new Color32(80, 80, 80, 255);
            }
        }
        else
        {
            DebugLogError("An invalid position for a button on the GUI.");
        }
    }

    /// <summary>
    /// The closure captures the tile and action it was built with. On click it hides the message,
    /// assigns the tile to the cloud and the action to the tile, then closes the canvas.
    /// </summary>
    private UnityEngine.Events.UnityAction GenerateFunction(Tile tile, Action action, Image errorText)
    {
        return delegate ()
        {
            errorText.gameObject.SetActive(false);
            cloud.CurrentTile = tile;
            tile.CurrentAction = action;
            Singleton<CloudGUI>.Instance.CloseCloudCanvas(cloud);
        };
    }

    private UnityEngine.Events.UnityAction GenerateConfirmLightningFunction(Tile tile, Action action, Image errorText)
    {
        return delegate ()
        {
            errorText.gameObject.SetActive(false);
            confirmActionCanvas.gameObject.SetActive(true);
            // The closure reads the tileActing field at click time rather than the captured tile.
            confirmActionCanvas.GetComponent<ActionConfirmationCanvas>().ConfirmLightning(cloud.transform, tileActing, action);
            Singleton<CloudGUI>.Instance.CloseCloudCanvas(cloud);
        };
    }


    /// <summary>
    /// Hides all nine slots and the message; callers reactivate only the slots they fill.
    /// </summary>
    public void ClearButtons()
    {
        oddButton1.gameObject.SetActive(false);
        oddButton2.gameObject.SetActive(false);
        oddButton3.gameObject.SetActive(false);
        oddButton4.gameObject.SetActive(false);
        oddButton5.gameObject.SetActive(false);
        evenButton1.gameObject.SetActive(false);
        evenButton2.gameObject.SetActive(false);
        evenButton3.gameObject.SetActive(false);
        evenButton4.gameObject.SetActive(false);
        noButtonText.gameObject.SetActive(false);
    }

    public void HideText()
    {
        noButtonText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts of 1 to 5 map to fixed slot sets; zero or any other count returns an empty list.
    /// </summary>
    private List<Image> CalculateButtonPositions(int actionCount)
    {
        List<Image> result = new List<Image>();
        if (Utilities.IsOdd(actionCount))
        {
            if (actionCount == 1)
            {
                result.Add(oddButton3);
            }
            if (actionCount == 3)
            {
                result.Add(oddButton2);
                result.Add(oddButton3);
                result.Add(oddButton4);
            }
            if (actionCount == 5)
            {
                result.Add(oddButton1);
                result.Add(oddButton2);
                result.Add(oddButton3);
                result.Add(oddButton4);
                result.Add(oddButton5);
            }
        }
        else
        {
            if (actionCount == 2)
            {
                result.Add(evenButton2);
                result.Add(evenButton3);
            }
            if (actionCount == 4)
            {
                result.Add(evenButton1);
                result.Add(evenButton2);
                result.Add(evenButton3);
                result.Add(evenButton4);
            }
        }
        return result;
    }
}
