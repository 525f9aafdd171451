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
