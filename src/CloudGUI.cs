using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The backend for the communication between oppening/closing the cloud GUI, and 
/// providing the activity information for the players cloud.
/// </summary>
public class CloudGUI : Singleton<CloudGUI>
{
    [SerializeField]
    public Canvas confirmActionCanvas;
    private int isOpenIdCache;
    private int isBoostHarvestIdCache;
    private int isCancelIdCache;

    private CloudManager manager;

    protected override void Awake()
    {
        base.Awake();

        isBoostHarvestIdCache = Animator.StringToHash("isBoostHarvestOpen");
        isCancelIdCache = Animator.StringToHash("CancelAction");
        isOpenIdCache = Animator.StringToHash("IsOpen");
        manager = Singleton<CloudManager>.Instance;
        manager.OnCloudReleasedOnTile += OnCloudReleased;
        manager.OnCloudPressed += OnCloudPressedChanged;
        manager.OnCloudDeselected += OnCloudDeselectedChanged;
    }

    void OnCloudDeselectedChanged(Transform cloud)
    {
        Cloud theCloud = cloud.GetComponent<Cloud>();
        CloseCancelBoostCanvas(theCloud);
        CloseCloudCanvas(theCloud);
        CloseBoostGrowingCanvas(theCloud);
    }

    void OnCloudReleased(Transform cloud, Tile tile)
    {
        Cloud theCloud = cloud.GetComponent<Cloud>();
        if (theCloud.IsBusy)
        {
            OpenCancelBoostCanvas(theCloud);
        }
        else if (tile != null && tile.CurrentAction == null)
        {
            OpenCloudCanvas(theCloud, tile);
        }
    }

    void OnCloudPressedChanged(Transform cloud)
    {
        Cloud theCloud = cloud.GetComponent<Cloud>();
        CloseCancelBoostCanvas(theCloud);
        CloseCloudCanvas(theCloud);
    }

    /// <summary>
    /// Opens the growing tile gui options window to the right of the cloud.
    /// </summary>
    public void OpenBoostGrowingCanvas(Cloud theCloud, ResourceTile tile)
    {
        if (!theCloud.boostGrowingCanvas.gameObject.activeSelf && theCloud.Selected && theCloud.Selected && tile.Stage == ResourceTileStage.Growing)
        {
            theCloud.boostGrowingCanvas.gameObject.SetActive(true);
            Singleton<CanvasScaler>.Instance.ScaleCanvas(theCloud.boostGrowingCanvas);
            theCloud.GetComponent<Animator>().SetBool(isBoostHarvestIdCache, true);
            theCloud.boostGrowingCanvas.GetComponent<BoostGrowingCanvas>().SetButtons(theCloud.transform, tile);
        }
    }

    /// <summary>
    /// Opens the cloud gui options window and populates it with the approriate buttons of the given tile,
    /// before the confirmation window pops up. 
    /// Returns true if the canvas was opened.
    /// </summary>
    public bool OpenCloudCanvas(Cloud theCloud, Tile tile)
    {
        ResourceTile currentTile = tile as ResourceTile;
        if (currentTile == null || currentTile.Stage == ResourceTileStage.Mature)
        {
            if (!theCloud.cloudCanvas.gameObject.activeSelf)
            {
                theCloud.cloudCanvas.gameObject.SetActive(true);
                Singleton<CanvasScaler>.Instance.ScaleCanvas(theCloud.cloudCanvas);
                theCloud.GetComponent<Animator>().SetBool(isOpenIdCache, true);
                List<Action> possibleActions = Singleton<ActionManager>.Instance.GetActions(tile.GetType().Name, tile.Level, true, true, false);
                theCloud.cloudCanvas.GetComponent<CloudCanvasButtons>().AddActionButtons(tile, Utilities.FilterActions(possibleActions, tile), theCloud);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens up the cloud gui buttons for canceling and boosting above the cloud
    /// </summary>
    public void OpenCancelBoostCanvas(Cloud theCloud)
    {
        if (!theCloud.cancelBoostCanvas.gameObject.activeSelf && theCloud.Selected)
        {
            theCloud.cancelBoostCanvas.gameObject.SetActive(true);
            Singleton<CanvasScaler>.Instance.ScaleCanvas(theCloud.cancelBoostCanvas);
            theCloud.GetComponent<Animator>().SetBool(isCancelIdCache, true);
            theCloud.cancelBoostCanvas.GetComponent<CancelBoostButtons>().SetButtons(theCloud.transform);
        }
    }

    /// <summary>
    /// Opens the action duration timer
    /// </summary>
    public void OpenActionDurationCanvas(float duration, Tile tile, Cloud thecloud)
    {
        tile.TimeLeftChanged += thecloud.OnTimeLeftChanged;
        Canvas actionDuration = thecloud.actionDurationCanvas;
        actionDuration.gameObject.SetActive(true);
        actionDuration.gameObject.GetComponentInChildren<Slider>().maxValue = duration;
    }

    /// <summary>
    /// Closes the cloud gui cancelation and boost options window for the cloud.
    /// </summary>
    public void CloseCancelBoostCanvas(Cloud theCloud)
    {
        if (theCloud.cancelBoostCanvas.gameObject.activeSelf)
        {
            theCloud.GetComponent<Animator>().SetBool(isCancelIdCache, false);
            theCloud.cancelBoostCanvas.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the cloud gui options window for growing sources (harvesting)
    /// </summary>
    public void CloseBoostGrowingCanvas(Cloud theCloud)
    {
        if (theCloud.boostGrowingCanvas.gameObject.activeSelf)
        {
            theCloud.GetComponent<Animator>().SetBool(isBoostHarvestIdCache, false);
            theCloud.boostGrowingCanvas.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the cloud gui options window belonging to the players cloud.
    /// </summary>
    public void CloseCloudCanvas(Cloud theCloud)
    {
        if (theCloud.cloudCanvas.gameObject.activeSelf)
        {
            theCloud.GetComponent<Animator>().SetBool(isOpenIdCache, false);
            theCloud.cloudCanvas.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the action duration timer
    /// </summary>
    public void CloseActionDurationCanvas(Tile tile, Cloud theCloud)
    {
        tile.TimeLeftChanged -= theCloud.OnTimeLeftChanged;
        theCloud.actionDurationCanvas.gameObject.SetActive(false);
    }
}
