/*
 * Defines the temple prayer quest and its XML record. The record's Create marks TentRequest as
 * loaded, spawns a villager on the saved tile and has TentRequest rebuild the quest for the saved
 * action name. The quest uses the PrayerGUI canvas and shows the action's rewards and a prayer
 * text. On confirmation it puts the prayer action on the temple tile and raises
 * TempleRequestComplete, which TentRequest answers by scheduling the next temple request.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;
using System.Xml.Serialization;

public class TempleRequestQuestXml : RequestQuestXml
{
    public string actionName;

    public TempleRequestQuestXml()
    {
    }

    public override RequestQuest Create()
    {
        Singleton<TentRequest>.Instance.isLoaded = true;
        GameObject villager = Singleton<TentRequest>.Instance.SpawnVillager(parentTileCoordinates);
        return Singleton<TentRequest>.Instance.CreateTempleRequest(villager, actionName);
    }
}

public class TempleRequestQuest : RequestQuest
{

    public delegate void TempleRequestCompleteHandler();

    public event TempleRequestCompleteHandler TempleRequestComplete;

    public string actionName;
    private Action prayerAction;

    protected override void OnRequestConfirmed()
    {
        // The temple tile's action is set only when something is listening to
        // TempleRequestComplete.
        if (TempleRequestComplete != null)
        {
            Tile tile = Singleton<Map>.Instance.templePosition.GetComponent<Tile>();
            tile.CurrentAction = prayerAction;
            TempleRequestComplete.Invoke();
        }
    }

    protected override void AddRewards()
    {
        UIElements.rewardsLabel.text = LanguageManager.Instance.GetTextValue("Rewards");
        for (int i = 0; i < UIElements.canvasRewards.Count; ++i)
        {
            // Example: with two rewards and four rows, the first two rows are filled and the other
            // two are hidden.
            if (i < action.Reward.Count)
            {
                UIElements.canvasRewards[i].transform.parent.gameObject.SetActive(true);
                UIElements.canvasRewards[i].text = action.Reward[i].Amount.ToString();
                UIElements.canvasRewardIcons[i].sprite = UIElements.ResourceByName[action.Reward[i].Name];
            }
            else
            {
                UIElements.canvasRewards[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    protected override void AddMiddleInfo()
    {
        UIElements.canvasLabel.text = LanguageManager.Instance.GetTextValue("Prayer");
        UIElements.prayerText.GetComponentInChildren<Text>().text = BuildingReequestsUtilitiy.FindPrayerText(this.prayerAction);
    }


    /// <summary>
    /// The base InitializeRequest runs GetUIElements, which finds PrayerGUI, before the action is
    /// stored.
    /// </summary>
    public void InitializeRequest(Action action, string actionName)
    {
        InitializeRequest(action);
        this.prayerAction = action;
        this.actionName = actionName;
    }


    protected override void GetUIElements()
    {
        base.GetUIElements();
        // Only direct children of ScreenGUI are searched. If several are named PrayerGUI the last
        // one wins, and if none is, UIElements stays unset.
        foreach (Transform child in GameObject.Find("ScreenGUI").transform)
        {
            if (child.name.Equals("PrayerGUI"))
            {
                UIElements = child.GetComponent<CanvasUIElements>();
            }
        }
    }

}
