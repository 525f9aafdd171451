/*
 * Rebuilds a saved building request: it spawns a villager at the saved tile, looks up the action
 * "BuildHut" plus the level (level 2 gives "BuildHut2") and has TentRequest build the quest.
 */
using UnityEngine;

public class BuildingRequestQuestXml : RequestQuestXml
{
  public int buildingLvl;
	public BuildingRequestQuestXml()
	{
	}
  
  public override RequestQuest Create()
	{
    GameObject villager = Singleton<TentRequest>.Instance.SpawnVillager(parentTileCoordinates);
    Action action = new Action();
		Singleton<ActionManager>.Instance.ActionByName.TryGetValue("BuildHut" + buildingLvl, out action);
    return Singleton<TentRequest>.Instance.CreateBuildRequest(villager, buildingLvl, action);
	}
}
