using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
/// <summary>
/// Controls the total save state.
/// </summary>
public class TutorialPersistence : PersistenceProvider<List<Tutorial>>
{
  private PersistenceController persistence;
  
  private string filename;
  
  public TutorialPersistence (string filename)
  {
    this.filename = filename;
    persistence = Singleton<PersistenceController>.Instance;
  }
  
  /// <summary>
  /// Loads all Tutorials.
  /// </summary>
  /// <returns>
  /// A list containing all tutorials in the game.
  /// </returns>
  public List<Tutorial> Load()
  {
    List<Tutorial> tutorials = new List<Tutorial>();
    List<TutorialXml> xmlTutorialList = null;
    // Has this save file been written yet?
    if (!XmlParser.FileExists(filename))
    {
      persistence.DebugLog("No saved tutorials found -- creating from defaults.");
      List<TutorialXml> startingTutorials = XmlParser.LoadResource<List<TutorialXml>>("XML/Tutorials/Default");
      try {
        XmlParser.Save<List<TutorialXml>>(startingTutorials, filename);
      } catch (System.Exception e) {
        persistence.DebugLogException(e);
        return startingTutorials.Select(xml => xml.Create()).ToList();
      }
    }
    
    try {
      xmlTutorialList = XmlParser.Load<List<TutorialXml>>(filename);
    } catch (System.Exception e) {
      persistence.DebugLogException(e);
      return tutorials;
    }
    // Load the Tutorials
    
    foreach (TutorialXml xml in xmlTutorialList)
    {
      tutorials.Add(xml.Create());
    }
    return tutorials;
  }
  
  /// <summary>
  /// Persists all tutorials into the save file.
  /// </summary>
  /// <returns>
  /// <c>true</c> if the write is successful, <c>false</c> otherwise.
  /// </returns>
  public bool Save()
  {
  	// first go through tutorials in the game and save all the TutorialXml's
    List<TutorialXml> xmlTutorialList = new List<TutorialXml>();
    TutorialController tutorialController = Singleton<TutorialController>.Instance;
    List<Tutorial> tutorials = tutorialController.Tutorials;
    foreach (Tutorial tutorial in tutorials)
    {
      xmlTutorialList.Add(tutorial.Save());
    }
    
    /// Save to file
    try {
      XmlParser.Save<List<TutorialXml>>(xmlTutorialList, filename);
    } catch (System.Exception e) {
      Singleton<PersistenceController>.Instance.DebugLogException(e);
      return false;
    }
    return true;
    
    
  }
  
  /// <summary>
  /// Clear the persisted tutorials at the Tutorials save file.
  /// </summary>
  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      persistence.DebugLog("Removing saved tutorial data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
}
