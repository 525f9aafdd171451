/*
 * Saves and restores the Request components under the object tagged "requests" through one XML
 * file. Save walks that object's direct children, Load recreates each saved request under it, and
 * Clear deletes the file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Controls the total save state.
/// </summary>
public class RequestPersistence : PersistenceProvider<List<Request>>
{
	private string filename;

  [SerializeField] private string requestsTag = "requests";
  
  public RequestPersistence (string filename, string mobsTag)
  {
    this.filename = filename;
  }
  
	public bool Save()
	{
		// FindGameObjectWithTag returns null when no active object has the tag, and .transform
		// would then throw; the same holds in Load.
		Transform requestHolder = GameObject.FindGameObjectWithTag(requestsTag).transform;
		RequestsXml requestsXmlList = new RequestsXml();
		foreach(Transform reqTransform in requestHolder)
		{
		  Request request = reqTransform.GetComponent<Request>();
    // Children without a Request component are skipped rather than saved as empty entries.
    if (request == null)
      continue;
			requestsXmlList.requests.Add(request.Save());
		}
		
    Debug.Log("Saving requests.");
		XmlParser.Save<RequestsXml>(requestsXmlList, filename);
		return true;
	}
	
	/// <summary>
	/// Loads all Requests.
	/// </summary>
	/// <returns>
	/// A list containing all persisted requests in the game.
	/// </returns>
  public List<Request> Load()
  {
  	Transform requestsTransform = GameObject.FindGameObjectWithTag(requestsTag).transform;
    List<Request> requestList = new List<Request>();
    // When there is no file the result is an empty list and nothing is created.
    if(XmlParser.FileExists(filename))
    {
	    RequestsXml requestsXmlList = XmlParser.Load <RequestsXml>(filename);
	    foreach (RequestXml intermediate in requestsXmlList.requests)
	    {
	      requestList.Add(intermediate.Create(requestsTransform).GetComponent<Request>());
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
