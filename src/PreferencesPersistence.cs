using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
/// <summary>
/// Controls the total save state.
/// </summary>
public class PreferencesPersistence
{
  private string filename;
  
  private PersistenceController persistence;
  
  public PreferencesPersistence (string filename)
  {
    this.filename = filename;
    this.persistence = Singleton<PersistenceController>.Instance;
  }
  
  /// <summary>
  /// Loads all Preferences.
  /// </summary>
  /// <returns>
  /// A list containing the data for all preferences in the game.
  /// </returns>
  public List<Preference> Load()
  {
    List<Preference> preferences = new List<Preference>();
    List<PreferenceXml> preferenceXmlList = null;
    /// Get the Preferences from file
    if (!XmlParser.FileExists(filename))
    {
      persistence.DebugLog("No saved preferences found -- creating from defaults.");
      Debug.Log("No saved preferences found, creating from default");
      List<PreferenceXml> startingPreferences = XmlParser.LoadResource<List<PreferenceXml>>("XML/Preferences/Starting");
      try {
        XmlParser.Save<List<PreferenceXml>>(startingPreferences, filename);
      } catch (Exception e) {
        persistence.DebugLogException(e);
        return startingPreferences.Select(xml => new Preference(xml)).ToList();
      }
    }
    try {
      preferenceXmlList = XmlParser.Load<List<PreferenceXml>>(filename);
    } catch (Exception e) {
      Debug.Log(e.Message);
      return preferences;
    }
    
    
    /// Load the Preferences
    foreach (PreferenceXml xml in preferenceXmlList)
    {
      preferences.Add(new Preference(xml));
    }
    
    return preferences;
  }
  
  /// <summary>
  /// Persists all preferences into the save file.
  /// </summary>
  /// <returns>
  /// <c>true</c> if the write is successful, <c>false</c> otherwise.
  /// </returns>
  public bool Save()
  {
    List<Preference> preferences = Singleton<GUIManager>.Instance.GetPreferences();
    List<PreferenceXml> preferenceXmlList = new List<PreferenceXml>(preferences.Count);
    foreach (Preference preference in preferences)
    {
      preferenceXmlList.Add(preference.Save());
    }
    try {
      XmlParser.Save<List<PreferenceXml>>(preferenceXmlList, filename);
    } catch (Exception e) {
      Debug.Log(e.Message);
      return false;
    }
    
    persistence.DebugLog("Preferences Saved");
    return true;
  }
  
  /// <summary>
  /// Clear the persisted preferences at the Preferences save file.
  /// </summary>
  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      Singleton<PersistenceController>.Instance.DebugLog("Removing saved preference data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
}
