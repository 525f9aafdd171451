/*
 * Villager AI action that asks the player to build a hut on a tile given by an "x/y" coordinate
 * string. Trigger switches to a random action if another villager already runs a quest for the
 * same coordinates or the tile is no longer grass or village. Otherwise it enables the action and
 * shows the villager's Canvas. Update finds the tile once and connects a BuildingRequestQuest
 * component to tile and quest events. Accepting assigns the matching BuildHut action to the tile,
 * and OnDone removes those handlers and hides the Canvas.
 */
using UnityEngine;

public class QuestAction : AIAction {
    private readonly string tileCoords;
    private BuildingRequestQuest quest;
    private Action nextAction;

    public QuestAction(AI ai, bool oneTime, string tileCoords) : base(ai, oneTime) {
        name = "Quest";
        this.tileCoords = tileCoords;
    }

    public Tile Tile { get; private set; }

    public override void FixedUpdate() {
    }

    public override void Update() {
        // Once Tile is set, setup is skipped, so handlers are attached only once.
        if (Tile) {
            return;
        }
        Tile = FindTile(tileCoords);

        this.SetUpQuest();
    }

    private void SetUpQuest() {
        // Hut level selection: a GrassTile asks for BuildHut1, a VillageTile of level 2 asks for
        // BuildHut3, and any other tile asks for BuildHut0.
        var level = 0;
        if (Tile is GrassTile) {
            level = 1;
        } else if (Tile is VillageTile) {
            level = Tile.Level + 1;
        }

        var nextAction = new Action();
        Singleton<ActionManager>.Instance.ActionByName.TryGetValue("BuildHut" + level, out nextAction);

        var quest = ai.gameObject.AddComponent<BuildingRequestQuest>();

        Tile.TileClicked += quest.OnTileClicked;
        quest.RequestAccepted += OnQuestAccepted;
        Tile.ActionFinished += OnLightningTileFinished;

        if (Tile is DryingTile) {
            ((DryingTile) Tile).DryingFinished += OnDryingFinished;
        }

        quest.InitializeRequest(nextAction, level);

        this.quest = quest;
        this.nextAction = nextAction;
    }

    void OnDryingFinished(GameObject newTile) {
        ai.CancelAndDoRandom();
    }

    public override void Interrupt() {
        if (!isEnabled) {
            return;
        }

        this.OnDone(new DoneEventArgs(false));
    }

    protected override void OnDone(DoneEventArgs e) {
        Debug.Log("QuestAction OnDone: " + ai.transform.position);
        // Calls after the first one find isEnabled false and return, so an Interrupt after
        // completion does nothing.
        if (!this.isEnabled) {
            return;
        }

        // Removes the handlers that SetUpQuest attached, so Update must already have set quest and
        // Tile.
        Tile.TileClicked -= quest.OnTileClicked;
        quest.RequestAccepted -= OnQuestAccepted;
        Tile.ActionFinished -= OnLightningTileFinished;

        if (Tile is DryingTile) {
            ((DryingTile)Tile).DryingFinished -= OnDryingFinished;
        }

        quest.SetActive = false;
        isEnabled = false;
        ai.transform.FindChild("Canvas").gameObject.SetActive(false);
        base.OnDone(e);
    }

    public void OnQuestAccepted() {
        Tile.CurrentAction = nextAction;
        this.OnDone(new DoneEventArgs(true));
    }

    /// <summary>
    /// Parses "x/y": for example, "12/7" gives the tile at (12, 7). Non-numeric parts make
    /// Convert.ToInt32 throw.
    /// </summary>
    private Tile FindTile(string coords) {
        string[] splitCoords = coords.Split('/');

        var x = System.Convert.ToInt32(splitCoords[0]);
        var y = System.Convert.ToInt32(splitCoords[1]);

        return Singleton<Map>.Instance.GetTile(x, y);
    }

    public override void Trigger() {
        Transform mobs = GameObject.FindGameObjectWithTag("mobs").transform;
        // Walks the children of the object tagged mobs. A match on another villager's quest
        // coordinates cancels this one, leaving one asking villager per tile.
        foreach (Transform mob in mobs) {
            if (mob.gameObject == ai.gameObject) {
                continue;
            }

            AI triggerAI = mob.GetComponent<AI>();
            if (triggerAI.CurrentAction == null) {
                continue;
            }
            if (triggerAI.CurrentAction is QuestAction) {
                QuestAction triggerAction = triggerAI.CurrentAction as QuestAction;
                if (triggerAction.tileCoords != this.tileCoords) {
                    continue;
                }

                this.ai.CancelAndDoRandom();
                return;
            }
        }

        Tile tile = FindTile(tileCoords);
        if (!(tile is GrassTile) && !(tile is VillageTile)) {
            // The tile changed on the way and can no longer take a hut.
            this.ai.CancelAndDoRandom();
            return;
        }

        isEnabled = true;

        ai.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ai.transform.FindChild("Canvas").gameObject.SetActive(true);

        Singleton<AudioManager>.Instance.VillagerAction("Quest", ai.transform);
    }

    private void OnLightningTileFinished(Action action) {
        // Any finished action whose name starts with Lightning, or a Tile that no longer tests
        // true, ends this quest and switches to a random action.
        if (action.Name.StartsWith("Lightning") || !Tile) {
            this.ai.CancelAndDoRandom();
        }
    }
}
