/*
 * Serializable record of one action as stored in the actions XML file; Action.Load reads it and
 * Action.Save fills it. The cost and reward lists serialize as arrays named cost and
 * resultResources.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class ActionXml {
    public string name;
    public string spriteOfAction;
    public CloudType cloudEffect;

    public bool requireConnection;

    public string prerequisiteType;
    public int prerequisiteLevel;
    public ResourceTileStage prerequisiteStage;

    public string resultType;
    public int resultLevel;
    public ResourceTileStage resultStage;

    public int godLevelRequired;
    public float duration;
    public bool availableToPlayer;
    public bool watering;

    [XmlArray("cost")]
    public List<ResourceXml> cost = new List<ResourceXml>();

    [XmlArray("resultResources")]
    public List<ResourceXml> reward = new List<ResourceXml>();
}
