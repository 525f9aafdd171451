/*
 * Saves and restores villagers as the direct children of the object with the mobs tag, through one
 * XML file. Save records each child's local position, rotation and scale. Load first writes the
 * bundled starting villagers when no save exists, then recreates each villager under the holder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Controls the total save state.
/// </summary>
public class VillagerPersistence : PersistenceProvider<List<GameObject>>
{
  private string filename;
  /// <summary>
  /// The constructor replaces this serialized default with the tag it receives.
  /// </summary>
  [SerializeField] private string mobsTag = "mobs";
  
  
  public VillagerPersistence (string filename, string mobsTag)
  {
    this.filename = filename;
    this.mobsTag = mobsTag;
  }
  
  private static string baseXmlFile = "XML/Villagers/starting";
	public bool Save()
	{
		Transform mobsTransform = GameObject.FindGameObjectWithTag(mobsTag).transform;
		VillagersXml villagersXml = new VillagersXml();
		// Every direct child is written as a villager with the same prefab name, whatever
		// components it has.
		foreach(Transform villagerTransform in mobsTransform)
		{
		  VillagerXml villagerXml = new VillagerXml();
			villagerXml.prefabName = "Villagers/Villager";
			villagerXml.position = villagerTransform.localPosition;
			villagerXml.rotation = villagerTransform.localRotation;
			villagerXml.scale = villagerTransform.localScale;
			villagersXml.villagers.Add(villagerXml);
		}
		
		XmlParser.Save<VillagersXml>(villagersXml, filename);
		return true;
	}
	
	/// <summary>
	/// Loads all Mobs.
	/// </summary>
	/// <returns>
	/// A list containing the game objects of all persisted villagers.
	/// </returns>
  public List<GameObject> Load()
  {
  	Transform mobsTransform = GameObject.FindGameObjectWithTag(mobsTag).transform;
    List<GameObject> villagerObjects = new List<GameObject>();
    if(!XmlParser.FileExists(filename))
    {
      SetupStandardVillagers();
    }
    // The file is checked again after the default copy, so if it still does not exist the result
    // is an empty list.
    if(XmlParser.FileExists(filename))
    {
	    VillagersXml villagers = XmlParser.Load <VillagersXml>(filename);
	    foreach (VillagerXml villagerXml in villagers.villagers)
	    {
	    	GameObject villager = villagerXml.Create(mobsTransform);
				// Local position, scale and rotation are set again after Create, so each villager
				// ends with the transform that was saved.
				villager.transform.localPosition = villagerXml.position;
				villager.transform.localScale = villagerXml.scale;
				villager.transform.localRotation = villagerXml.rotation;
	      villagerObjects.Add(villager);
	    }
    }
    return villagerObjects;
  }

  public void Clear()
  {
    if (XmlParser.FileExists(filename))
    {
      Singleton<PersistenceController>.Instance.DebugLog("Removing saved villager data.");
      File.Delete(Application.persistentDataPath + "/" + filename);
    }
  }
  private void SetupStandardVillagers()
  {
  	TextAsset data = (TextAsset) Resources.Load(baseXmlFile);
		// Overwrites the save file with the bundled starting text; the resource must exist, or
		// data.text throws.
		File.WriteAllText(Application.persistentDataPath + "/" + filename, data.text);
  }
}
