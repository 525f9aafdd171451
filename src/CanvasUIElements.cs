/*
 * Holds the inspector-set text, image and button references of the request panel that quests fill
 * in, plus a name-to-sprite map for resource icons that is built on Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CanvasUIElements : BaseBehaviour
{
	public Text canvasLabel;
  public Text requirementsLabel;
  public List<Text> canvasRequirements;
  public List<Image> canvasRequirementIcons;
  public Text rewardsLabel;
  public List<Text> canvasRewards;
  public List<Image> canvasRewardIcons;

  public List<Sprite> buildingImages;

  public GameObject prayerText;
  public Text buildingName;
  public Text buildinglvl;

  [SerializeField] private List<Sprite> resourceIcons;
  [HideInInspector] public Dictionary<string, Sprite> ResourceByName = new Dictionary<string, Sprite>();

  public Image canvasImage;
  public Button acceptButton;

	public Transform requestGUI;
  protected override void Awake()
  {
    base.Awake();
    // Icons are taken by fixed position, so resourceIcons must list at least eight sprites in this
    // order; Dictionary.Add throws if the same name is added twice.
    ResourceByName.Add(Resource.wheatName, resourceIcons[0]);
    ResourceByName.Add(Resource.woodName, resourceIcons[1]);
    ResourceByName.Add(Resource.stoneName, resourceIcons[2]);
    ResourceByName.Add(Resource.limestoneName, resourceIcons[3]);
    ResourceByName.Add(Resource.obsidianName, resourceIcons[4]);
    ResourceByName.Add(Resource.xpName, resourceIcons[5]);
    ResourceByName.Add(Resource.cloudPowerName, resourceIcons[6]);
    ResourceByName.Add(Resource.miraclePowerName, resourceIcons[7]);
  }
}
