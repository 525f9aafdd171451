/*
 * The base of every tile on the map. A tile's coordinates are its island's and its own object
 * names ("x/y"). It links itself with the tiles around it, both ways, and tells subclasses when a
 * neighbour comes or goes. Assigning CurrentAction pays the action's cost and starts it; time
 * (Update, or the offline simulation) runs it, and at its end the tile gives the rewards and
 * either takes the result level or is replaced by a tile of the result type (ChangeType). The
 * tile also spreads the temple connection, raises the click and feedback events, and saves and
 * loads its state through TileXml.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Tile : BaseBehaviour, ISimulatable, IXmlStorable<TileXml> {
	#region Event declarations
	public delegate void ActionEventHandler(Action action);
	public delegate void TileEventHandler(Tile tile);
	public delegate void TimeLeftChangedHandler(float timeSinceActionStart, float duration);
	/// <summary>
	/// Triggered when an action starts on this tile, after its cost is paid.
	/// </summary>
	public event ActionEventHandler ActionStarted;
	/// <summary>
	/// Triggered when the running action is done, after the rewards and the result are applied.
	/// </summary>
	public event ActionEventHandler ActionFinished;
	/// <summary>
	/// Triggered when the running action is canceled.
	/// </summary>
	public event ActionEventHandler ActionCanceled;
	/// <summary>
	/// Triggered by the old tile when it is replaced by a tile of another type; the parameter is the new tile.
	/// </summary>
	public event TileEventHandler TileChanged;
	/// <summary>
	/// Triggered at the end of Start, when the tile is linked with its neighbours.
	/// </summary>
	public event TileEventHandler TileReady;
	/// <summary>
	/// Triggered when the player taps the tile.
	/// </summary>
	public event TileEventHandler TileClicked;
	/// <summary>
	/// Triggered each time the running action advances.
	/// </summary>
	public event TimeLeftChangedHandler TimeLeftChanged;
	#endregion
	#region Prefab variables
	/// <summary>
	/// Level of the tile. Written directly, it skips OnLevelChange.
	/// </summary>
	[SerializeField] protected int level;
	/// <summary>
	/// Canvas with the slider that shows how far the tile has dried (may be null).
	/// </summary>
	[SerializeField] protected Canvas tileDryingSliderCanvas;
	#endregion
	#region Public properties
	/// <summary>
	/// Level of the tile; a change calls OnLevelChange with the old level.
	/// </summary>
	public int Level {
		get { return level; }
		protected set {
			int oldLevel = level;
			level = value;
			if (level != oldLevel) {
				OnLevelChange(oldLevel);
			}
		}
	}
	/// <summary>
	/// The running action, null when the tile is idle. Written directly, the setter is skipped.
	/// </summary>
	public Action currentAction;
	/// <summary>
	/// Setting an action restarts the clock, pays the action's cost and raises ActionStarted on the
	/// tile and on the ActionManager. Setting null only clears it.
	/// </summary>
	public virtual Action CurrentAction {
		get { return currentAction; }
		set {
			currentAction = value;
			TimeSinceActionStart = 0;
			if (value != null) {
				foreach (Resource cost in value.Cost) {
					Singleton<ResourceManager>.Instance.AddResource(cost.Name, -cost.Amount);
				}
				if (ActionStarted != null) {
					ActionStarted(value);
				}
				Singleton<ActionManager>.Instance.TriggerActionStarted(value, this);
			}
		}
	}
	/// <summary>
	/// Seconds the running action has been going.
	/// </summary>
	public float TimeSinceActionStart { get; protected set; }
	/// <summary>
	/// The tiles in the 3x3 square around this one, linked both ways.
	/// </summary>
	public List<Tile> Neighbours { get; private set; }
	/// <summary>
	/// True if this tile can be reached from the temple. Setting it to true spreads it to the
	/// neighbours that are not connected yet.
	/// </summary>
	public virtual bool IsConnectedToTemple {
		get { return isConnectedToTemple; }
		protected set {
			isConnectedToTemple = value;
			if (value) {
				foreach (Tile neighbour in Neighbours) {
					if (!neighbour.IsConnectedToTemple) {
						neighbour.IsConnectedToTemple = true;
					}
				}
			}
		}
	}
	protected bool isConnectedToTemple;
	/// <summary>
	/// The cloud hovering over this tile, if any.
	/// </summary>
	public Transform CloudAbove { get; set; }
	#endregion
	#region Event handling methods
	protected override void Awake() {
		base.Awake();
		Neighbours = new List<Tile>();
		persistence = Singleton<PersistenceController>.Instance;
		persistence.TilesLoaded += OnTilesLoaded;
	}
	protected virtual void Start() {
		RotateModel(rotation);
		LinkNeighbours();
		if (isConnectedToTemple) {
			IsConnectedToTemple = true;
		}
		if (TileReady != null) {
			TileReady(this);
		}
	}
	protected void Update() {
		AdvanceTime(TimeManager.deltaTime);
		if (feedbackCanvasOpen && !BeingDestroyed) {
			CheckIfDrying();
		}
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		if (persistence != null) {
			persistence.TilesLoaded -= OnTilesLoaded;
		}
		if (Neighbours == null) return;
		foreach (Tile neighbour in Neighbours) {
			if (neighbour != null && !neighbour.BeingDestroyed) {
				neighbour.RemoveNeighbour(this);
			}
		}
	}
	/// <summary>
	/// Loaded tiles link their neighbours once all tiles of the map exist.
	/// </summary>
	private void OnTilesLoaded(List<Tile> tiles) {
		persistence.TilesLoaded -= OnTilesLoaded;
		LinkNeighbours();
	}
	/// <summary>
	/// Called when the level changes, and by subclasses from Start with the current level.
	/// </summary>
	/// <param name="oldLevel">Level before the change.</param>
	protected virtual void OnLevelChange(int oldLevel) {
	}
	/// <summary>
	/// Called when a ResourceTile's stage changes.
	/// </summary>
	/// <param name="oldStage">Stage before the change.</param>
	protected virtual void OnStageChanged(ResourceTileStage oldStage) {
	}
	/// <summary>
	/// Called when a tile is linked as a neighbour of this one.
	/// </summary>
	/// <param name="neighbour">The new neighbour.</param>
	protected virtual void OnNeighbourAdded(Tile neighbour) {
	}
	/// <summary>
	/// Called when a neighbour is gone, after it was taken out of Neighbours.
	/// </summary>
	/// <param name="neighbour">The removed neighbour.</param>
	protected virtual void OnNeighbourRemoved(Tile neighbour) {
	}
	#endregion
	#region Actions
	/// <summary>
	/// Runs the current action on by the given time and finishes it once its duration is reached.
	/// </summary>
	/// <param name="seconds">Seconds that have passed.</param>
	public virtual void AdvanceTime(float seconds) {
		if (currentAction == null) return;
		TimeSinceActionStart += seconds;
		if (TimeLeftChanged != null) {
			TimeLeftChanged(TimeSinceActionStart, currentAction.Duration);
		}
		if (TimeSinceActionStart >= currentAction.Duration) {
			FinishAction();
		}
	}
	/// <summary>
	/// Seconds until the current action finishes; +Infinity when the tile is idle.
	/// </summary>
	public virtual float GetTimeToNextGameEvent() {
		if (currentAction == null) {
			return float.PositiveInfinity;
		}
		return System.Math.Max(0f, currentAction.Duration - TimeSinceActionStart);
	}
	/// <summary>
	/// Ends the current action: gives its rewards, then sets the result level or replaces the tile
	/// by the result type, raises ActionFinished and tells the ActionManager.
	/// </summary>
	protected virtual void FinishAction() {
		Action action = currentAction;
		if (action == null) return;
		string coordinates = GetCoordinates();
		currentAction = null;
		TimeSinceActionStart = 0;
		foreach (Resource reward in action.Reward) {
			Singleton<ResourceManager>.Instance.AddResource(reward);
		}
		if (string.IsNullOrEmpty(action.ResultType) || action.ResultType.Equals(GetType().Name)) {
			if (action.ResultLevel >= 0) {
				Level = action.ResultLevel;
			}
		} else {
			ChangeType(action.ResultType, action.ResultLevel, action.ResultStage);
		}
		if (ActionFinished != null) {
			ActionFinished(action);
		}
		Singleton<ActionManager>.Instance.TriggerActionEnded(action, coordinates);
	}
	/// <summary>
	/// Stops the current action without a result; its cost is not refunded. It is cleared through
	/// the setter, so tiles that share their action (an obstacle group) stop it too.
	/// </summary>
	public virtual void CancelAction() {
		Action action = currentAction;
		if (action == null) return;
		CurrentAction = null;
		if (ActionCanceled != null) {
			ActionCanceled(action);
		}
		Singleton<ActionManager>.Instance.TriggerActionCancelled(action, this);
	}
	/// <summary>
	/// Finishes the current action at once.
	/// </summary>
	public virtual void BoostAction() {
		if (currentAction != null) {
			FinishAction();
		}
	}
	/// <summary>
	/// Replaces this tile by a new tile of the given type at the same island, name and place, with
	/// the same rotation and temple connection, raises TileChanged and destroys this tile.
	/// </summary>
	/// <param name="type">Class name of the new tile.</param>
	/// <param name="level">Level of the new tile (below 0 keeps the prefab's).</param>
	/// <param name="stage">Stage of the new tile, if it is a ResourceTile.</param>
	/// <returns>The new tile object.</returns>
	protected GameObject ChangeType(string type, int level, ResourceTileStage stage) {
		if (replacement != null) return replacement;
		GameObject newGameObject = Instantiate(TileXml.GetPrefab(type), transform.position, transform.rotation) as GameObject;
		newGameObject.transform.SetParent(transform.parent);
		newGameObject.name = name;
		Tile newTile = newGameObject.GetComponent<Tile>();
		TileXml xml = newTile.Save();
		if (level >= 0) {
			xml.level = level;
		}
		xml.rotation = rotation;
		ResourceTileXml resourceXml = xml as ResourceTileXml;
		if (resourceXml != null) {
			resourceXml.stage = stage;
		}
		newTile.Load(xml);
		newTile.isConnectedToTemple = isConnectedToTemple;
		replacement = newGameObject;
		if (TileChanged != null) {
			TileChanged(newTile);
		}
		DestroyImmediate(gameObject);
		return newGameObject;
	}
	#endregion
	#region Clicks and feedback
	/// <summary>
	/// Handles the player tapping the tile.
	/// </summary>
	public virtual void HandleClick() {
		if (TileClicked != null) {
			TileClicked(this);
		}
	}
	/// <summary>
	/// Handles the tile losing the selection.
	/// </summary>
	public virtual void HandleUnclick() {
		CloseFeedbackCanvas();
	}
	/// <summary>
	/// Shows the tile's feedback (the drying slider) and keeps it updated.
	/// </summary>
	public void OpenFeedbackCanvas() {
		feedbackCanvasOpen = true;
		CheckIfDrying();
	}
	/// <summary>
	/// Hides the tile's feedback.
	/// </summary>
	public void CloseFeedbackCanvas() {
		feedbackCanvasOpen = false;
		if (tileDryingSliderCanvas != null) {
			tileDryingSliderCanvas.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Updates the drying slider; drying tiles override it.
	/// </summary>
	public virtual void CheckIfDrying() {
	}
	/// <summary>
	/// Turns the model by quarter turns; subclasses turn their children after calling base.
	/// </summary>
	/// <param name="rotation">Number of quarter turns.</param>
	protected virtual void RotateModel(int rotation) {
		this.rotation = rotation;
	}
	#endregion
	#region Neighbours and coordinates
	/// <summary>
	/// The tile's coordinates, "x/y": its island's name and its own.
	/// </summary>
	public string GetCoordinates() {
		return string.Format(Map.GetNameFormat(), transform.parent.name, name);
	}
	/// <summary>
	/// True if the other tile is next to this one horizontally or vertically (not diagonally).
	/// </summary>
	public bool IsOrthogonalNeighbour(Tile other) {
		int dx = int.Parse(other.transform.parent.name) - int.Parse(transform.parent.name);
		int dy = int.Parse(other.name) - int.Parse(name);
		return System.Math.Abs(dx) + System.Math.Abs(dy) == 1;
	}
	/// <summary>
	/// Finds the tiles around this one once and links them with it both ways.
	/// </summary>
	private void LinkNeighbours() {
		if (neighboursLinked) return;
		neighboursLinked = true;
		foreach (Tile neighbour in Singleton<Map>.Instance.GetNeighbours(this)) {
			if (neighbour == null || neighbour == this || neighbour.BeingDestroyed) continue;
			AddNeighbour(neighbour);
			neighbour.AddNeighbour(this);
		}
	}
	private void AddNeighbour(Tile neighbour) {
		if (Neighbours.Contains(neighbour)) return;
		Neighbours.Add(neighbour);
		OnNeighbourAdded(neighbour);
	}
	private void RemoveNeighbour(Tile neighbour) {
		if (Neighbours.Remove(neighbour)) {
			OnNeighbourRemoved(neighbour);
		}
	}
	#endregion
	#region Persistence
	/// <summary>
	/// Writes the tile's state into the given XML object (a new TileXml when null).
	/// </summary>
	public virtual TileXml Save(TileXml xml = null) {
		if (xml == null) {
			xml = new TileXml();
		}
		xml.parentName = transform.parent.name;
		xml.name = name;
		xml.type = GetType().Name;
		xml.level = level;
		xml.rotation = rotation;
		xml.position = transform.position;
		xml.currentAction = (currentAction != null) ? currentAction.Name : null;
		xml.timeSinceActionStart = TimeSinceActionStart;
		return xml;
	}
	/// <summary>
	/// Restores the tile's state; a running action goes on without paying its cost again.
	/// </summary>
	public virtual void Load(TileXml xml) {
		level = xml.level;
		rotation = xml.rotation;
		currentAction = null;
		TimeSinceActionStart = 0;
		if (!string.IsNullOrEmpty(xml.currentAction)) {
			if (Singleton<ActionManager>.Instance.ActionByName.TryGetValue(xml.currentAction, out currentAction)) {
				TimeSinceActionStart = xml.timeSinceActionStart;
			} else {
				DebugLogError("Unknown action in saved tile: " + xml.currentAction);
			}
		}
	}
	#endregion

	private PersistenceController persistence;
	private int rotation;
	private bool neighboursLinked;
	private bool feedbackCanvasOpen;
	private GameObject replacement;
}
