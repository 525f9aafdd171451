using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Controls the total save state.
/// </summary>
public class ResourcePersistence : PersistenceProvider<List<Resource>>
{
  private string filename;
  
  private PersistenceController persistence;
  
  public ResourcePersistence (string filename)
  {
    this.filename = filename;
    this.persistence = Singleton<PersistenceController>.Instance;
  }
  
  /// <summary>
  /// Loads all Resources.
  /// </summary>
  /// <returns>
  /// A list containing the data for all resources in the game.
  /// </returns>
  public List<Resource> Load()
  {
    List<Resource> resources = new List<Resource>();
    List<ResourceXml> xmlResourceList = null;
    // Get the Resource from file
    if (!XmlParser.FileExists(filename))
    {
      persistence.DebugLog("No saved resources found -- creating from defaults.");
      List<ResourceXml> startingResources = XmlParser.LoadResource<List<ResourceXml>>("XML/Resources/Starting");
      try {
        XmlParser.Save<List<ResourceXml>>(startingResources, filename);
      } catch (Exception e) {
        persistence.DebugLogException(e);
        return startingResources.Select(xml => new Resource(xml)).ToList();
      }
    }
    try {
      xmlResourceList = XmlParser.Load<List<ResourceXml>>(filename);
    } catch (Exception e) {
      persistence.DebugLogException(e);
      return resources;
    }
    
    // Load the Resources
    foreach (ResourceXml xml in xmlResourceList)
    {
      resources.Add(new Resource(xml));
    }
    
    return resources;
  }
  
  /// <summary>
  /// Persists all resources into the save file.
  /// </summary>
  /// <returns>
  /// <c>true</c> if the write is successful, <c>false</c> otherwise.
  /// </returns>
  public bool Save()
  {
    List<Resource> resources = Singleton<ResourceManager>.Instance.GetResources();
    List<ResourceXml> resourceXmlList = new List<ResourceXml>(resources.Count);
    foreach (Resource resource in resources)
    {
      resourceXmlList.Add(resource.Save());
    }
    try {
      XmlParser.Save<List<ResourceXml>>(resourceXmlList, filename);
    } catch (Exception e) {
      /// notify persistence controller
      persistence.DebugLogException(e);
      return false;
    }
    return true;
  }
  
  /// <summary>
  /// Clear the persisted resources at the Resources save file.
  /// </summary>
  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      Singleton<PersistenceController>.Instance.DebugLog("Removing saved resource data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
}
