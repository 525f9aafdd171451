/*
 * Holds the game's actions, loaded from an XML resource, and indexes them for lookup. Action
 * copies one ActionXml record into properties, writes it back with Save, and sorts by its first
 * cost amount. ActionManager reads the file in Awake and fills two indexes: one by prerequisite
 * type and then level, and one by name. GetActions merges exact matches with wildcard buckets. The
 * manager also passes action start, cancel and end notifications to subscribers through events.
 */
using System.Collections.Generic;
using UnityEngine;

public class Action : IXmlStorable<ActionXml>, System.IComparable<Action> {
    /// <summary>
    /// These two values are index keys for actions that match any prerequisite type or any level.
    /// ReadActionsFromXml maps every negative level in the file to AnyLevel.
    /// </summary>
    public static readonly string AnyType = string.Empty;
    public static readonly int AnyLevel = -1;

    /// <summary>
    /// Leaves every property unset, including Cost and Reward, which stay null until Load runs.
    /// </summary>
    public Action() {
    }

    public Action(ActionXml xml) {
        this.Load(xml);
    }

    public string Name { get; private set; }
    public string SpriteOfAction { get; private set; }

    public string PrerequisiteType { get; private set; }
    public int PrerequisiteLevel { get; private set; }
    public ResourceTileStage PrerequisiteStage { get; private set; }

    public string ResultType { get; private set; }
    public int ResultLevel { get; private set; }
    public ResourceTileStage ResultStage { get; private set; }

    public int GodLevelRequired { get; private set; }
    public float Duration { get; private set; }
    /// <summary>
    /// This is the only property with a public setter, so it can change after loading; GetActions
    /// filters on its current value.
    /// </summary>
    public bool AvailableToPlayer { get; set; }
    public bool Watering { get; private set; }

    public CloudType CloudEffect { get; private set; }

    public List<Resource> Cost { get; private set; }
    public List<Resource> Reward { get; private set; }

    public bool RequireConnection { get; private set; }

    /// <summary>
    /// Sorts ascending by the amount of the first cost entry, so both actions need at least one
    /// cost entry. Example: costs 5 and 3 return a positive value, so 3 sorts first. Costs 4 and 4
    /// with sprites "Rain" and another sprite return -1, placing Rain first. Two Rain actions, or
    /// two non-Rain actions, with equal cost compare equal.
    /// </summary>
    public int CompareTo(Action other) {
        // A null other counts as smaller, so it sorts before this action.
        if (other == null) {
            return 1;
        }

        if (Cost[0].Amount == other.Cost[0].Amount) {
            if (SpriteOfAction.Equals("Rain") == other.SpriteOfAction.Equals("Rain")) {
                return 0;
            }

            if (SpriteOfAction.Equals("Rain")) {
                return -1;
            }

            return 1;
        } else {
            return Cost[0].Amount.CompareTo(other.Cost[0].Amount);
        }
    }

    /// <summary>
    /// Copies every field from xml and builds new Cost and Reward lists with one Resource per
    /// ResourceXml. Those lists replace any left from an earlier load.
    /// </summary>
    public virtual void Load(ActionXml xml) {
        Name = xml.name;
        SpriteOfAction = xml.spriteOfAction;

        PrerequisiteType = xml.prerequisiteType;
        PrerequisiteLevel = xml.prerequisiteLevel;
        PrerequisiteStage = xml.prerequisiteStage;

        ResultType = xml.resultType;
        ResultLevel = xml.resultLevel;
        ResultStage = xml.resultStage;

        GodLevelRequired = xml.godLevelRequired;
        Duration = xml.duration;
        AvailableToPlayer = xml.availableToPlayer;
        Watering = xml.watering;

        CloudEffect = xml.cloudEffect;

        RequireConnection = xml.requireConnection;

        Cost = new List<Resource>(xml.cost.Count);
        Reward = new List<Resource>(xml.reward.Count);

        foreach (var xmlResource in xml.cost) {
            Cost.Add(new Resource(xmlResource));
        }

        foreach (var xmlReward in xml.reward) {
            Reward.Add(new Resource(xmlReward));
        }
    }

    /// <summary>
    /// Writes into the given xml, or into a new ActionXml when none is passed, and returns it. Cost
    /// and reward entries are appended after whatever those lists already hold.
    /// </summary>
    public virtual ActionXml Save(ActionXml xml = null) {
        if (xml == null) {
            xml = new ActionXml();
        }

        xml.name = Name;
        xml.spriteOfAction = SpriteOfAction;

        xml.prerequisiteType = PrerequisiteType;
        xml.prerequisiteLevel = PrerequisiteLevel;
        xml.prerequisiteStage = PrerequisiteStage;

        xml.resultType = ResultType;
        xml.resultLevel = ResultLevel;
        xml.resultStage = ResultStage;

        xml.godLevelRequired = GodLevelRequired;
        xml.duration = Duration;
        xml.availableToPlayer = AvailableToPlayer;
        xml.requireConnection = RequireConnection;

        xml.watering = Watering;

        xml.cloudEffect = CloudEffect;

        foreach (var resource in Cost) {
            xml.cost.Add(resource.Save(null));
        }

        foreach (var resourceReward in Reward) {
            xml.reward.Add(resourceReward.Save(null));
        }

        return xml;
    }
}

public class ActionManager : Singleton<ActionManager> {
    /// <summary>
    /// Resource path handed to XmlParser.LoadResource; SerializeField lets the Inspector change it.
    /// </summary>
    [SerializeField] private string actionsFilename = "XML/actions/actions";

    public event System.Action<Action, Tile> ActionStarted;
    public event System.Action<Action, Tile> ActionCancelled;
    public event System.Action<Action, string> ActionEnded;

    /// <summary>
    /// Each Trigger method raises its event only when at least one handler is attached; with none
    /// attached the call does nothing.
    /// </summary>
    public void TriggerActionStarted(Action action, Tile tile) {
        if (ActionStarted != null) {
            ActionStarted(action, tile);
        }
    }

    public void TriggerActionCancelled(Action action, Tile tile) {
        if (ActionCancelled != null) {
            ActionCancelled(action, tile);
        }
    }

    public void TriggerActionEnded(Action action, string coordinates) {
        if (ActionEnded != null) {
            ActionEnded(action, coordinates);
        }
    }

    public string ActionsFile {
        get { return actionsFilename; }
    }

    /// <summary>
    /// Actions are indexed by prerequisite type and then by prerequisite level, and either key may
    /// be a wildcard. Both dictionaries are created on the first read and only cleared on later
    /// reads. References taken earlier therefore see the reloaded contents.
    /// </summary>
    public Dictionary<string, Dictionary<int, List<Action>>> Actions { get; private set; }
    public Dictionary<string, Action> ActionByName { get; private set; }

    /// <summary>
    /// Loading here fills the indexes during Awake, and GetActions relies on Actions existing.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        this.ReadActionsFromXml();
    }

    /// <summary>
    /// Returns a new list on each call. The exact bucket is filtered to actions whose
    /// AvailableToPlayer equals the flag. When checkGodlevel is set, it also keeps only actions
    /// whose GodLevelRequired does not exceed the current amount of the level resource. Example:
    /// GetActions("GrassTile", 2) gathers the buckets GrassTile/2, Any/Any, GrassTile/Any and
    /// Any/2.
    /// </summary>
    public List<Action> GetActions(string prerequisiteType, int prerequisiteLevel, bool availableToPlayer = true, bool checkGodlevel = true, bool matchExact = false) {
        List<Action> actionList = null;
        if (Actions.ContainsKey(prerequisiteType) && Actions[prerequisiteType].ContainsKey(prerequisiteLevel)) {
            // The level resource is read only when the exact bucket exists.
            int godLevel = Singleton<ResourceManager>.Instance.GetResource(Resource.levelName).Amount;
            actionList = Actions[prerequisiteType][prerequisiteLevel].FindAll(action => action.AvailableToPlayer == availableToPlayer && (!checkGodlevel || action.GodLevelRequired <= godLevel));
        } else {
            actionList = new List<Action>();
        }

        // If we have actions which are generic for a certain prerequisite, and actions which are generic for a certain level
        // they should also end up here.
        if (!matchExact) {
            // These recursive calls pass matchExact as true, so recursion stops after one level.
            actionList.AddRange(this.GetActions(Action.AnyType, Action.AnyLevel, availableToPlayer, checkGodlevel, true));
            actionList.AddRange(this.GetActions(prerequisiteType, Action.AnyLevel, availableToPlayer, checkGodlevel, true));
            actionList.AddRange(this.GetActions(Action.AnyType, prerequisiteLevel, availableToPlayer, checkGodlevel, true));
        }

        return actionList;
    }

    /// <summary>
    /// Can be called again to reload, since existing entries are cleared before refilling.
    /// </summary>
    public void ReadActionsFromXml() {
        ActionsXml actionSet = XmlParser.LoadResource<ActionsXml>(this.actionsFilename);

        if (Actions != null) {
            Actions.Clear();
            ActionByName.Clear();
        } else {
            Actions = new Dictionary<string, Dictionary<int, List<Action>>>();
            ActionByName = new Dictionary<string, Action>();
        }

        foreach (var xmlAction in actionSet.actions) {
            // Any negative level, for example -3, is stored as AnyLevel (-1), so it lands in the
            // wildcard bucket that GetActions queries. The xml record itself is changed before
            // Action copies it.
            xmlAction.prerequisiteLevel = xmlAction.prerequisiteLevel < 0 ? Action.AnyLevel : xmlAction.prerequisiteLevel;
            Action action = new Action(xmlAction);

            if (!Actions.ContainsKey(action.PrerequisiteType)) {
                Actions[action.PrerequisiteType] = new Dictionary<int, List<Action>>();
            }

            if (!Actions[action.PrerequisiteType].ContainsKey(action.PrerequisiteLevel)) {
                Actions[action.PrerequisiteType][action.PrerequisiteLevel] = new List<Action>();
            }

            Actions[action.PrerequisiteType][action.PrerequisiteLevel].Add(action);
            // Dictionary.Add throws on a duplicate key, so action names in the file must be
            // unique.
            ActionByName.Add(action.Name, action);
        }


        // Only debug builds log the loaded actions.
        if (Debug.isDebugBuild == false) {
            return;
        }

        foreach (var actionType in this.Actions) {
            foreach (var actionLevel in actionType.Value) {
                foreach (var action in actionLevel.Value) {
                    // The placeholders are ordered so each line reads: name: prerequisite type,
                    // level, stage -> result type, level, stage.
                    string debugInfo = string.Format("Action read:\n{0}: {1} {3} {5} -> {2} {4} {6}",
                        action.Name,
                        action.PrerequisiteType, action.ResultType,
                        action.PrerequisiteLevel, action.ResultLevel,
                        action.PrerequisiteStage, action.ResultStage);
                    debugInfo += "\n* Duration: " + action.Duration;
                    debugInfo += "\n* Population required: " + action.GodLevelRequired;
                    debugInfo += "\n* Available to player: " + action.AvailableToPlayer;
                    debugInfo += "\n* Cost:";

                    foreach (var actionCost in action.Cost) {
                        debugInfo += string.Format("\n    - {1} {0}", actionCost.Name, actionCost.Amount);
                    }

                    this.DebugLog(debugInfo);
                }
            }
        }
    }
}
