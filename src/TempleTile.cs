/*
 * Temple tile whose level follows the level resource. Awake registers its transform with the map
 * and marks it connected once the world loads. Start shows the current level's model and
 * subscribes LevelUp, which copies the level resource's new amount into Level.
 */
using UnityEngine;

public class TempleTile : Tile
{
	private ResourceManager resourceManager;

	[SerializeField]
	private int maxTempleLevel = 4;
	public int MaxTempleLevel {
		get { return maxTempleLevel; }

	}

	protected override void Awake ()
	{
		base.Awake();

		Singleton<Map>.Instance.templePosition = transform;
		resourceManager = Singleton<ResourceManager>.Instance;
		Singleton<PersistenceController>.Instance.WorldLoaded += delegate {IsConnectedToTemple = true;};
	}

	protected override void Start ()
	{
		base.Start();
		OnLevelChange(Level);
		resourceManager.ResourceChanged += LevelUp;
	}

	private void LevelUp (Resource oldResource, Resource newResource)
	{
		if(oldResource.Name.Equals(Resource.levelName))
		{
			Level = newResource.Amount;
		}
	}

	/// <summary>
	/// A level above MaxTempleLevel is logged and leaves the models as they are. Otherwise children
	/// level1 to levelMax are toggled so only the one matching Level is active; for example, Level
	/// 2 shows level2 and hides level1, level3 and level4. Missing children are skipped.
	/// </summary>
	protected override void OnLevelChange (int oldLevel)
	{
		if (Level > MaxTempleLevel)
		{
			DebugLogWarning("New level greater than max: " + Level + " > " + MaxTempleLevel);
			return;
		}

		base.OnLevelChange(oldLevel);
		for (int i = 1; i <= maxTempleLevel; i++)
		{
			Transform child = transform.FindChild("level" + i);
			if (child != null)
			{
				child.gameObject.SetActive(i == Level);
			}
		}
	}

	public override void HandleClick () {
		base.HandleClick();
	}

	public override void HandleUnclick () {}

	protected override void RotateModel (int rotation) {
		base.RotateModel(rotation);
		transform.Find ("Plane").transform.Rotate (Vector3.up, 90 * rotation);
		transform.Find ("level1").transform.Rotate (Vector3.up, 90 * rotation);
		transform.Find ("level2").transform.Rotate (Vector3.up, 90 * rotation);
		transform.Find ("level3").transform.Rotate (Vector3.up, 90 * rotation);
		transform.Find ("level4").transform.Rotate (Vector3.up, 90 * rotation);
		transform.Find ("level5").transform.Rotate (Vector3.up, 90 * rotation);
	}
}
