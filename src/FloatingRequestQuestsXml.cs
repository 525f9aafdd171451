/*
 * Root XML document for floating quests. The element name of each list item decides whether it is
 * read as a temple or a building quest record.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class FloatingRequestQuestsXml
{
    [XmlArray("FloatingRequests")]
    [XmlArrayItem("FloatingTempleRequestQuest", Type = typeof(FloatingTempleRequestQuestXml))]
    [XmlArrayItem("FloatingBuildingRequestQuest", Type = typeof(FloatingBuildingRequestQuestXml))]
    public List<FloatingRequestQuestXml> floatingRequests = new List<FloatingRequestQuestXml>();
}
