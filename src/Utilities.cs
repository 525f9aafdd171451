/*
 * Holds stateless helpers used across the game. They clamp positions to the map bounds and turn
 * durations into miracle-point costs. They check action costs against the ResourceManager
 * singleton and filter actions by whether the target tile is connected to the temple. They also
 * format countdowns and pick localized error texts by tile type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class Utilities {
	
	public static string DefaultErrorMessageKey = "TutorialNoActions";

	/// <summary>
	/// x is widened by mapOffset.x on both sides, while z is narrowed by mapOffset.z on both sides;
	/// y passes through unchanged.
	/// </summary>
	public static Vector3 RestrictToMap(Map map, Vector3 position, Vector3 mapOffset)
	{
		return new Vector3 (
			Mathf.Clamp (position.x, map.minX - mapOffset.x, map.maxX + mapOffset.x),
			position.y,
			Mathf.Clamp (position.z, map.minZ + mapOffset.z, map.maxZ - mapOffset.z)
		);
	}

	/// <summary>
	/// Duration is in seconds, and each band includes its upper limit. So 120 s costs 1, 121 s
	/// costs 2, 1500 s costs 3, and anything over 3600 s costs 5; zero or negative durations cost
	/// 1.
	/// </summary>
	public static int FindMiraclePointsNeeded(float duration)
	{
		float SECONDS_IN_MINUTE = 60;
		int miracleNeeded;
		if (duration <= 2*SECONDS_IN_MINUTE) {
			miracleNeeded = 1;
		} else if(duration > 2*SECONDS_IN_MINUTE && duration <= 5*SECONDS_IN_MINUTE) {
			miracleNeeded = 2;
		} else if(duration > 5*SECONDS_IN_MINUTE && duration <= 25*SECONDS_IN_MINUTE) {
			miracleNeeded = 3;
		} else if(duration > 25*SECONDS_IN_MINUTE && duration <= 60*SECONDS_IN_MINUTE) {
			miracleNeeded = 4;
		} else {
			miracleNeeded = 5;
		}

		return miracleNeeded;
	}

	/// <summary>
	/// Stops at the first cost entry the player cannot afford. An empty cost list returns true.
	/// </summary>
	public static bool CanBeExecuted (Action action) {
		ResourceManager resourceManager = Singleton<ResourceManager>.Instance;
		foreach (Resource cost in action.Cost) {
			if(!resourceManager.HasEnough(cost.Name,cost.Amount)) {
				return false;
			}
		}
		return true;
	}

	public static bool HasEnoughMiracle (float duration)
	{
		int miracleNeeded = FindMiraclePointsNeeded (duration);
		
		if (miracleNeeded <= Singleton<ResourceManager>.Instance.GetResource(Resource.miraclePowerName).Amount) {
			return true;
		}
		return false;
	}

	public static List<Action> FilterActions(List<Action> allActions, Tile target){
		List<Action> actions = new List<Action> ();
		foreach (Action action in allActions) {
			// Actions that need a connection are kept only when the target tile is connected to
			// the temple. All other actions are always kept, in their original order.
			if(target.IsConnectedToTemple || !action.RequireConnection){
				actions.Add(action);
			}
		}
		return actions;
	}

	public static bool IsOdd(int value)
	{
		return value % 2 != 0;
	}

	/// <summary>
	/// Formats duration minus elapsed seconds. At one hour or more it shows hours, minutes and
	/// seconds; for example, 3725 s left gives 01h 02m 05s. Under a minute it shows seconds only.
	/// The hours wrap at 24 because TimeSpan.Hours leaves out whole days.
	/// </summary>
	public static string SecondsToHoursMinSec(float timeSinceActionStarted,float duration) {
		TimeSpan timeLeft = TimeSpan.FromSeconds(duration - timeSinceActionStarted);

		string formatted;
		if (timeLeft >= new TimeSpan(0, 1, 0, 0, 0))
		{
			formatted = string.Format ("{0:D2}h {1:D2}m {2:D2}s",timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
			
		}
		else if(timeLeft >= new TimeSpan(0, 0, 1, 0, 0))
		{
			formatted = string.Format ("{0:D2}m {1:D2}s", timeLeft.Minutes, timeLeft.Seconds);
		}
		else
		{
			formatted = string.Format("{0:D2}s",timeLeft.Seconds);
		}

		return formatted;
	}

	public static string GetErrorMessageForTileType(Tile targetTile) {
		string errorMessage = SmartLocalization.LanguageManager.Instance.GetTextValue (DefaultErrorMessageKey);
		// This compares the exact runtime class name, so a subclass of these tile types gets the
		// default message key.
		switch (targetTile.GetType ().Name) {
		case "OasisTile":
			errorMessage = SmartLocalization.LanguageManager.Instance.GetTextValue ("OasisHasNoActions");
			break;
		case "ObstacleTile":
			errorMessage = SmartLocalization.LanguageManager.Instance.GetTextValue ("ObstacleNotRemovable");
			break;
		case "TempleTile":
			errorMessage = SmartLocalization.LanguageManager.Instance.GetTextValue ("TempleHasNoActions");
			break;
		}
		return errorMessage;
	}
}
