/*
 * Villager AI action that asks the player to approve a given action on a given tile. Trigger
 * enables it, shows the villager's Canvas, and adds a TempleRequestQuest component that listens to
 * the tile's clicks. Accepting assigns the action to the tile and finishes. OnDone is guarded by
 * isEnabled; it removes those handlers and hides the Canvas.
 */
using UnityEngine;

public class TempleAction : AIAction {
    private readonly Tile tile;
    private TempleRequestQuest quest;
    private Action action;

    public TempleAction(AI ai, bool oneTime, Tile tile, Action action) : base(ai, oneTime) {
        name = "Temple";
        this.tile = tile;
        this.action = action;
    }

    public override void FixedUpdate() {
    }

    private void DoStuffWithTile() {
    }

    public override void Interrupt() {
        if (!isEnabled) {
            return;
        }

        this.OnDone(new DoneEventArgs(false));
    }

    protected override void OnDone(DoneEventArgs e) {
        Debug.Log("TempleAction OnDone: " + ai.transform.position);
        if (!this.isEnabled) {
            return;
        }

        tile.TileClicked -= quest.OnTileClicked;
        quest.RequestAccepted -= OnQuestAccepted;

        quest.SetActive = false;
        isEnabled = false;
        ai.transform.FindChild("Canvas").gameObject.SetActive(false);
        base.OnDone(e);
    }

    public void OnQuestAccepted() {
        tile.CurrentAction = action;
        this.OnDone(new DoneEventArgs(true));
    }

    public override void Trigger() {
        isEnabled = true;
        ai.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ai.transform.FindChild("Canvas").gameObject.SetActive(true);

        // Each Trigger adds a new quest component, and the field keeps only the latest one, which
        // is the one OnDone detaches.
        var quest = ai.gameObject.AddComponent<TempleRequestQuest>();

        quest.InitializeRequest(action, action.Name);
        this.quest = quest;
        quest.RequestAccepted += OnQuestAccepted;

        tile.TileClicked += quest.OnTileClicked;

        Singleton<AudioManager>.Instance.VillagerAction("Temple", ai.transform);
    }

    public override void Update() {
    }
}
