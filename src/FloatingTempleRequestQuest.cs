/*
 * Defines the floating temple quest, a timer that holds when the next temple request should
 * appear, and its XML form. Loading a record marks TentRequest as loaded. It also registers the
 * rebuilt quest as TentRequest's current temple quest, which TentRequest's once-per-second time
 * check then reads.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class FloatingTempleRequestQuestXml : FloatingRequestQuestXml 
{
    public DateTime whenToShowRequest;

    public FloatingTempleRequestQuestXml()
    {
    }

    public override FloatingRequestQuest Create()
    {
        // Setting isLoaded stops the god-level handler from spawning a first temple request on top
        // of the loaded one.
        Singleton<TentRequest>.Instance.isLoaded = true;
        // These placeholder arguments are overwritten by Load on the next line.
        FloatingTempleRequestQuest quest = new FloatingTempleRequestQuest(string.Empty, new DateTime());
        quest.Load(this);

        Singleton<TentRequest>.Instance.currentFloatingTempleQuest = quest;
        return quest;
    }
}

public class FloatingTempleRequestQuest : FloatingRequestQuest
{
    public DateTime whenToShowRequest;
    private string actionName;

    public FloatingTempleRequestQuest(string parentTileCoordinates, DateTime whenToShowRequest)
    {
        this.parentTileCoordinates = parentTileCoordinates;
        this.whenToShowRequest = whenToShowRequest;
    }

    public override void Load(FloatingRequestQuestXml xml)
    {
        base.Load(xml);
        FloatingTempleRequestQuestXml templeQuestXml = (FloatingTempleRequestQuestXml)xml;
        whenToShowRequest = templeQuestXml.whenToShowRequest;
    }

    public override FloatingRequestQuestXml Save(FloatingRequestQuestXml xml = null)
    {
        // Creates the record when called with none, so the base can write the coordinates into it.
        if (xml == null)
        {
            xml = new FloatingTempleRequestQuestXml();
        }

        base.Save(xml);

        FloatingTempleRequestQuestXml templeQuestXml = (FloatingTempleRequestQuestXml)xml;
        templeQuestXml.whenToShowRequest = this.whenToShowRequest;

        return xml;
    }
}
