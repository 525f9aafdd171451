using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Controls the total save state.
/// </summary>
public class CloudPersistence : PersistenceProvider<List<Cloud>>
{
  private string filename;
  
  public CloudPersistence (string filename)
  {
    this.filename = filename;
  }
  
  private static string baseXmlFile = "XML/Clouds/cloud";
  private void SetupStandardClouds()
  {
  	TextAsset data = (TextAsset) Resources.Load(baseXmlFile);
		File.WriteAllText(Application.persistentDataPath + "/" + filename, data.text);
		Debug.Log("Wrote to "+ filename);
  }
  
  /// <summary>
  /// Loads all Clouds.
  /// </summary>
  /// <returns>
  /// A list containing the data for all clouds in the game.
  /// </returns>
  public List<Cloud> Load()
  {
    List<Cloud> clouds = new List<Cloud >();
    if(!XmlParser.FileExists(filename))
    {
      SetupStandardClouds();
    }
    List<CloudXml> intermediates = XmlParser.Load <List<CloudXml>>(filename);
    List<Transform> cloudsInGame = Singleton<CloudManager>.Instance.CloudsInGame;
    foreach (CloudXml intermediate in intermediates)
    {
    	GameObject cloud = intermediate.Create();
    	cloudsInGame.Add(cloud.transform);
      clouds.Add(cloud.GetComponent<Cloud>());
    }
    return clouds;
  }
  
  /// <summary>
  /// Persists all Cloud into the save file.
  /// </summary>
  /// <returns>
  /// <c>true</c> if the write is successful, <c>false</c> otherwise.
  /// </returns>
  public bool Save()
  {
		// First we need to look for all the cloud objects
		GameObject [] cloudObjectsInScene = GameObject.FindGameObjectsWithTag("Cloud");
		List <Transform> cloudsToSave = new List <Transform>();
		foreach(GameObject cloudObject in cloudObjectsInScene)
		{
			cloudsToSave.Add(cloudObject.transform);
		}
		
		List <CloudXml> cloudXmlList = new List <CloudXml>();
		foreach(Transform cloudTransform in cloudsToSave)
		{
			Cloud cloud = cloudTransform.GetComponent<Cloud>();
			if(cloud != null)
			{
			  cloudXmlList.Add(cloud.Save());
			}
		}
	  
		XmlParser.Save <List <CloudXml>>(cloudXmlList, filename);
		return true;
	}
	
  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      Singleton<PersistenceController>.Instance.DebugLog("Removing saved cloud data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
}
