/*
 * Base for persisted floating quests, which carry only their parent tile's coordinates. Subclasses
 * create the record and pass it down to Save.
 */
using UnityEngine;
using System.Xml.Serialization;


public class FloatingRequestQuest : IXmlStorable<FloatingRequestQuestXml>
{
    public string parentTileCoordinates;

    public FloatingRequestQuest()
    {
    }

    
    public virtual FloatingRequestQuestXml Save(FloatingRequestQuestXml xml = null)
    {
        // When called without a record, nothing is written and null is returned, so each subclass
        // must supply its own record.
        if (xml != null)
        {
            xml.parentTileCoordinates = parentTileCoordinates; 
        }
        return xml;
    }
    
    public virtual void Load(FloatingRequestQuestXml xml)
    {    
        parentTileCoordinates = xml.parentTileCoordinates;
    }
}
