/*
 * Saves and restores the active quest givers of TentRequest through one XML file. Save keeps only
 * building and temple quests, storing the level or the action name together with the parent tile
 * coordinates. Load calls each entry's Create, which for building quests also spawns the villager.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Controls the total save state.
/// </summary>
public class RequestQuestPersistence : PersistenceProvider<List<RequestQuest>>
{
	private string filename;
  
  public RequestQuestPersistence (string filename)
  {
    this.filename = filename;
  }
  
	public bool Save()
	{
	  RequestQuestsXml requestsXml = new RequestQuestsXml();
	  foreach (RequestQuest quest in Singleton<TentRequest>.Instance.activeQuestGivers)
	  {
	    BuildingRequestQuest buildingQuest = quest as BuildingRequestQuest;
	    TempleRequestQuest templeQuest = quest as TempleRequestQuest;
	    RequestQuestXml questXml = null;
	    // The building type is tested first; a quest of neither type gets no entry.
	    if (buildingQuest != null)
	      questXml = new BuildingRequestQuestXml { buildingLvl = buildingQuest.buildingLvl };
	    else if (templeQuest != null)
	      questXml = new TempleRequestQuestXml { actionName = templeQuest.actionName };
	    if (questXml != null)
	    {
	      // The quest's parent must carry a Tile component, or this line throws
	      // NullReferenceException.
	      questXml.parentTileCoordinates = quest.transform.parent.GetComponent<Tile>().GetCoordinates();
	      requestsXml.requests.Add(questXml);
	    }
	  }
	  XmlParser.Save<RequestQuestsXml>(requestsXml, filename);
	  return true;
	}
	
	/// <summary>
	/// Loads all Requests.
	/// </summary>
	/// <returns>
	/// A list of the persisted request quests.
	/// </returns>
  public List<RequestQuest> Load()
  {
    List<RequestQuest> requestList = new List<RequestQuest>();
    if (XmlParser.FileExists(filename))
    {
      foreach (RequestQuestXml requestQuestXml in XmlParser.Load<RequestQuestsXml>(filename).requests)
      {
        RequestQuest requestQuest = requestQuestXml.Create();
        // A null from Create is dropped, so the list can be shorter than the number of entries in
        // the file.
        if (requestQuest != null)
        {
          requestList.Add(requestQuest);
        }
      }
    }
    return requestList;
  }

  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      Singleton<PersistenceController>.Instance.DebugLog("Removing saved request data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
}
