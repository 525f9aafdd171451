/*
 * Persists a floating building request. The Xml class holds its level and two flags; Create makes
 * a quest and fills it through Load, and Save writes the fields back. Setting either property on a
 * live quest raises the matching event with the quest itself.
 */
using System;
using Pathfinding.Serialization.JsonFx;

public class FloatingBuildingRequestQuestXml : FloatingRequestQuestXml
{
	public int buildLvl;
	public bool isGodLvlReqMet;
	public bool isVillagerReady;
	
	public FloatingBuildingRequestQuestXml() {}
	
	public override FloatingRequestQuest Create()
	{
		// Load overwrites buildLvl and both flags straight after, from this object.
		FloatingBuildingRequestQuest request = new FloatingBuildingRequestQuest(String.Empty, 0);
		request.Load(this);
		return request;
	}
}

public class FloatingBuildingRequestQuest : FloatingRequestQuest
{
	public int buildLvl;
  private bool isGodLvlReqMet;
  private bool isVillagerReady;
  
	public FloatingBuildingRequestQuest(string parentTileCoordinates, int buildLvl)
	{
		this.parentTileCoordinates = parentTileCoordinates;
		this.buildLvl = buildLvl;
	}
  
  public delegate void VillagerIsReadyHandler(FloatingBuildingRequestQuest floatingQuest);
  public delegate void GodLvlReqMetHandler(FloatingBuildingRequestQuest floatingQuest);

  public event GodLvlReqMetHandler GodLvlReqMet;
  public event VillagerIsReadyHandler OnVillagerIsReady;
	
	public bool IsGodLvlReqMet
  {
    get { return isGodLvlReqMet; }
    set {
    	// Assigning stores true and then raises GodLvlReqMet with this quest.
    	isGodLvlReqMet = true; GodLvlReqMet(this);
    }
  }
  
  public bool IsVillagerReady
  {
    get { return isVillagerReady; }
    set {
    	isVillagerReady = true; OnVillagerIsReady(this);
    }
  }

	public override void Load(FloatingRequestQuestXml xml)
	{
		base.Load(xml);
		FloatingBuildingRequestQuestXml specXml = (FloatingBuildingRequestQuestXml)xml;
		buildLvl = specXml.buildLvl;
		// Fields are set directly rather than through the properties, so loading raises neither
		// event.
		isGodLvlReqMet = specXml.isGodLvlReqMet;
		isVillagerReady = specXml.isVillagerReady;
	}
	
	public override FloatingRequestQuestXml Save(FloatingRequestQuestXml xml = null)
	{
		// A new subtype instance is made when none is passed, so the cast below succeeds; passing
		// any other FloatingRequestQuestXml subtype makes that cast throw InvalidCastException.
		if (xml == null)
		{
			xml = new FloatingBuildingRequestQuestXml();
		}
		base.Save(xml);
		FloatingBuildingRequestQuestXml specXml = (FloatingBuildingRequestQuestXml)xml;
		specXml.buildLvl = buildLvl;
		specXml.isGodLvlReqMet = isGodLvlReqMet;
		specXml.isVillagerReady = isVillagerReady;
		return xml;
	}
}
