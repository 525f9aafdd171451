/*
 * Base component for a quest offer shown on a canvas. Subclasses fill UIElements in GetUIElements
 * and supply the rewards and middle text, while this class shows the action's resource costs and
 * an accept button. InitializeRequest must run before SetActive, because showing the panel reads
 * both UIElements and the action. Accepting with enough resources raises RequestAccepted, runs
 * OnRequestConfirmed and destroys this component.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.EventSystems;

/// <summary>
/// Parent class for the clouds/actions/requests system. 
/// 
/// Make sure to derive from an UIElements class in the childern, which GEts populated by the child.
/// </summary>
public class RequestQuest : BaseBehaviour
{

    public event System.Action RequestAccepted;

    protected Action action;
    protected CanvasUIElements UIElements;
    public VillageTile village;
    protected bool setActive;

    /// <summary>
    /// Listeners are cleared on every show and hide so that accept handlers do not stack up.
    /// SetupButtons adds exactly one back when the panel is shown.
    /// </summary>
    public bool SetActive
    {
        get { return this.setActive; } set 
        {
            setActive = value;
            if (setActive == true)
            {
                UIElements.requestGUI.gameObject.SetActive(true);
                UIElements.acceptButton.onClick.RemoveAllListeners();
                // The button is enabled only when every cost can be paid right now.
                UIElements.acceptButton.interactable = HasRequirementsBeenMet();
                AddTextToCanvas();
            }
            else
            {
                UIElements.requestGUI.gameObject.SetActive(false);
                UIElements.acceptButton.onClick.RemoveAllListeners();
            }
        }
    }

    private void AddTextToCanvas()
    {
        AddRequirementsText();
        AddRewards();
        AddMiddleInfo();
        SetupButtons();
    }

    protected virtual void AddMiddleInfo()
    {

    }

    protected virtual void AddRewards()
    {
    }

    private void AddRequirementsText()
    {
        UIElements.requirementsLabel.text =  LanguageManager.Instance.GetTextValue("Requirements");
        // Rows beyond the number of costs are hidden by deactivating their parent object; costs
        // beyond the number of rows are not shown.
        for (int i = 0; i < UIElements.canvasRequirements.Count; ++i)
        {
            if (i < action.Cost.Count)
            {
                UIElements.canvasRequirements[i].transform.parent.gameObject.SetActive(true);

                string resourceName = action.Cost[i].Name;
                // Example: holding 3 of a resource that costs 5 shows "3/5" in red.
                UIElements.canvasRequirements[i].text = Singleton<ResourceManager>.Instance.GetResource(resourceName).Amount + "/" + action.Cost[i].Amount;
                if(Singleton<ResourceManager>.Instance.HasEnough(action.Cost[i].Name, action.Cost[i].Amount))
                {
                    UIElements.canvasRequirements[i].color = Color.black;
                }
                else
                {
                    UIElements.canvasRequirements[i].color = Color.red;
                }

                // Every cost's resource name needs a sprite in ResourceByName, or the lookup
                // throws.
                UIElements.canvasRequirementIcons[i].sprite = UIElements.ResourceByName[resourceName];
            }
            else
            {
                UIElements.canvasRequirements[i].transform.parent.gameObject.SetActive(false);
            }
        }





    }

    /// <summary>
    /// GetUIElements runs first so the subclass has its canvas in place before the action is
    /// stored.
    /// </summary>
    protected void InitializeRequest(Action action)
    {
        GetUIElements();
        this.action = action;

    }

    protected virtual void GetUIElements()
    {

    }



    private void SetupButtons()
    {
        UIElements.acceptButton.onClick.AddListener(() => { this.Accept(); });
        UIElements.acceptButton.GetComponentInChildren<Text>().text =  LanguageManager.Instance.GetTextValue("Accept");
    }


    /// <summary>
    /// The tile argument is not used; any click shows the panel.
    /// </summary>
    public void OnTileClicked(Tile tile)
    {
        SetActive = true;
    }

    /// <summary>
    /// Costs are checked again because resources may change while the panel is open. The panel is
    /// hidden whether or not the accept went through.
    /// </summary>
    private void Accept()
    {
        if (HasRequirementsBeenMet())
        {
            if(RequestAccepted != null)
            {
                RequestAccepted.Invoke();
            }
            OnRequestConfirmed();
            // Destroy removes only this component, not the villager's game object.
            Destroy(this);
        }
       
        UIElements.requestGUI.gameObject.SetActive(false);
    }



    /// <summary>
    /// An action with no costs counts as having its requirements met.
    /// </summary>
    private bool HasRequirementsBeenMet()
    {
        bool hasMetRequirements = true;

        for (int i = 0; i < action.Cost.Count; i++)
        {
            if (!Singleton<ResourceManager>.Instance.HasEnough(action.Cost[i].Name, action.Cost[i].Amount))
            {
                hasMetRequirements = false;
                break;
            }
        }

        return hasMetRequirements;
    }

    protected virtual void OnRequestConfirmed()
    {

    }

}
