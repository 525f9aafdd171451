/*
 * Works out what a villager's building request produces and fills the shared request panel with
 * it. The static helper turns a level from 1 to 5 into a cloud power amount and an interval, and
 * it maps request action names to localized text. BuildingRequestQuest overrides the base quest's
 * UI steps: it finds the "RequestGUI" panel under "ScreenGUI", then fills in the label, the
 * building image, the level text and a reward row built from the helper's amount and interval.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public static class BuildingReequestsUtilitiy
{
  private static Dictionary<string, int> ex;
  
/// <summary>
/// Tuning values read by GetInterval and GetAmountPerInterval; because they are public static, a
/// change applies to every later call.
/// </summary>
public static float cloudPowerPerPopulation = 4.0f;
public static float generationRateFactor = 30.0f;
public static float generationRateFlatModifier = 30.0f; /// Used to generate shorter intervals for lower level buildings
public static float levelMultiplier = 0.1f;
public static int[] populationPerVillageLvl = {2,4,7,10,14};
  
/// <summary>
/// Equals factor*(level-1)+flat; with both at 30 this is 30*level, so level 1 gives 30 and level 3
/// gives 90, which AddRewards passes to SecondsToHoursMinSec.
/// </summary>
public static float GetInterval(int level)
{
  return generationRateFactor * level - (generationRateFactor - generationRateFlatModifier);
}

/// <summary>
/// Level must be 1 to 5 because it indexes populationPerVillageLvl at level-1; level 1 gives
/// 4*2*1.1 = 8.8, truncated to 8, and level 5 gives 4*14*1.5 = 84.
/// </summary>
public static int GetAmountPerInterval(int level)
{
  return (int)(cloudPowerPerPopulation * populationPerVillageLvl[level-1] * (1 + (levelMultiplier * level)));
}
      
/// <summary>
/// Each case looks up the key equal to the action's name, so only these fifteen names give text;
/// any other name returns the empty string.
/// </summary>
public static string FindPrayerText(Action prayerAction)
{
  string text = string.Empty;
  switch (prayerAction.Name)
  {
    case "Lvl1RandomRequest1":
      text = LanguageManager.Instance.GetTextValue("Lvl1RandomRequest1");
      break;
    case "Lvl1RandomRequest2":
      text = LanguageManager.Instance.GetTextValue("Lvl1RandomRequest2");
      break;
    case "Lvl1RandomRequest3":
      text = LanguageManager.Instance.GetTextValue("Lvl1RandomRequest3");
      break;
    case "Lvl2RandomRequest1":
      text = LanguageManager.Instance.GetTextValue("Lvl2RandomRequest1");
      break;
    case "Lvl2RandomRequest2":
      text = LanguageManager.Instance.GetTextValue("Lvl2RandomRequest2");
      break;
    case "Lvl2RandomRequest3":
      text = LanguageManager.Instance.GetTextValue("Lvl2RandomRequest3");
      break;
    case "Lvl3RandomRequest1":
      text = LanguageManager.Instance.GetTextValue("Lvl3RandomRequest1");
      break;
    case "Lvl3RandomRequest2":
      text = LanguageManager.Instance.GetTextValue("Lvl3RandomRequest2");
      break;
    case "Lvl3RandomRequest3":
      text = LanguageManager.Instance.GetTextValue("Lvl3RandomRequest3");
      break;
    case "Lvl4RandomRequest1":
      text = LanguageManager.Instance.GetTextValue("Lvl4RandomRequest1");
      break;
    case "Lvl4RandomRequest2":
      text = LanguageManager.Instance.GetTextValue("Lvl4RandomRequest2");
      break;
    case "Lvl4RandomRequest3":
      text = LanguageManager.Instance.GetTextValue("Lvl4RandomRequest3");
      break;
    case "Lvl5RandomRequest1":
      text = LanguageManager.Instance.GetTextValue("Lvl5RandomRequest1");
      break;
    case "Lvl5RandomRequest2":
      text = LanguageManager.Instance.GetTextValue("Lvl5RandomRequest2");
      break;
    case "Lvl5RandomRequest3":
      text = LanguageManager.Instance.GetTextValue("Lvl5RandomRequest3");
      break;
    default:
      break;
  }
  return text;
}
}
public class BuildingRequestQuest : RequestQuest
{
  public int buildingLvl;



	public BuildingRequestQuest()
	{

	}

  protected override void OnRequestConfirmed() {
  }

	/// <summary>
	/// The base overload runs first and the level is stored after it; AddMiddleInfo later uses
	/// buildingLvl-1 as an image index, so the level must be at least 1.
	/// </summary>
	public void InitializeRequest(Action action, int buildingLvl)
	{
		InitializeRequest(action);
		this.buildingLvl = buildingLvl;
	}

  protected override void GetUIElements()
  {
    base.GetUIElements();
    // GameObject.Find returns null when no active object has this name, and .transform would then
    // throw.
    Transform screenGuiTransform = GameObject.Find("ScreenGUI").transform;
    // Only direct children are checked; if several are named "RequestGUI" the last one wins, and
    // with none UIElements keeps what the base call set.
    foreach (Transform child in screenGuiTransform)
    {
      if (child.name.Equals("RequestGUI"))
      {
        UIElements = child.GetComponent<CanvasUIElements>();
      }
    }
  }

  protected override void AddRewards()
  {
    UIElements.rewardsLabel.text = LanguageManager.Instance.GetTextValue("Produces");
    // Only slot 0 is shown, and only for a "VillageTile" result; every other slot, and slot 0 for
    // other result types, is hidden through its parent object.
    for (int i = 0; i < UIElements.canvasRewards.Count; ++i)
    {
      if (action.ResultType.Equals("VillageTile") && i == 0)
      {
        UIElements.canvasRewards[i].transform.parent.gameObject.SetActive(true);
        int amount = BuildingReequestsUtilitiy.GetAmountPerInterval(action.ResultLevel);
        float interval = BuildingReequestsUtilitiy.GetInterval(action.ResultLevel);
        // Result level 1 gives "8 per " followed by the formatted 30 seconds; the icon is the
        // cloud power sprite registered in CanvasUIElements.Awake.
        UIElements.canvasRewards[i].text = amount + " per " + Utilities.SecondsToHoursMinSec(0, interval);
        UIElements.canvasRewardIcons[i].sprite = UIElements.ResourceByName[Resource.cloudPowerName];
      }
      else
      {
        UIElements.canvasRewards[i].transform.parent.gameObject.SetActive(false);
      }
    }
  }
  protected override void AddMiddleInfo()
  {
    UIElements.canvasLabel.text = LanguageManager.Instance.GetTextValue("BuildingRequest");
    // The image comes from buildingLvl while the level text below uses action.ResultLevel, so the
    // two are set independently.
    UIElements.canvasImage.sprite = UIElements.buildingImages[buildingLvl-1];
    UIElements.buildingName.text = LanguageManager.Instance.GetTextValue("BuildingName");
    UIElements.buildinglvl.text = LanguageManager.Instance.GetTextValue("Level") + " " + action.ResultLevel;
  }
}
