/*
 * Writes the floating quest list kept by TentRequest to one XML file and reads it back. Save turns
 * each quest into its record and writes them all in one document. Load rebuilds quests through
 * each record's Create and returns an empty list when the file is absent. Clear deletes the file
 * under the persistent data path.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

public class FloatingRequestQuestPersistence : PersistenceProvider<List<FloatingRequestQuest>>
{

    private string filename;

    public FloatingRequestQuestPersistence(string filename)
    {
        this.filename = filename;
    }

    public  bool Save()
    {
        FloatingRequestQuestsXml floatinRequestsXml = new FloatingRequestQuestsXml();
        foreach (FloatingRequestQuest floatingRequest in Singleton<TentRequest>.Instance.floatingRequests)
        {
            // Save is called with no record, so each quest's override must create its own record
            // type.
            floatinRequestsXml.floatingRequests.Add(floatingRequest.Save());
        }

        XmlParser.Save<FloatingRequestQuestsXml>(floatinRequestsXml, filename);
        return true;
    }

    public List<FloatingRequestQuest> Load()
    {
        List<FloatingRequestQuest> requestQuests = new List<FloatingRequestQuest>();
        if (XmlParser.FileExists(filename))
        {
            FloatingRequestQuestsXml floatingquestsXml = XmlParser.Load<FloatingRequestQuestsXml>(filename);
            foreach (FloatingRequestQuestXml requestQuestXml in floatingquestsXml.floatingRequests)
            {
                // Create on a temple record also sets TentRequest's current temple quest and its
                // loaded flag, so loading has side effects.
                requestQuests.Add(requestQuestXml.Create());
            }
        }
        return requestQuests;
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
