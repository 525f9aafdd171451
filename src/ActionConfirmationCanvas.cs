/*
 * The canvas that asks the player to confirm before something costly happens to a tile: a
 * lightning action (from the cloud canvas), cancelling the running action, or boosting it to its
 * end. It is CloudGUI's confirmActionCanvas, and the boost menu that ShopMenu and OptionsMenu close.
 * The callers show the canvas and say what to confirm; the scene wires its confirm button to
 * Confirm and its cancel button to Cancel. Confirm runs the request, Cancel drops it and reopens
 * the cloud menu it came from. A boost costs MiraclePower, as Utilities.FindMiraclePointsNeeded
 * counts it for the action's time left, and is refused when the player has less. A cancel or boost
 * acts only while the tile still runs the action it was asked about; else Confirm only closes.
 */
using UnityEngine;

public class ActionConfirmationCanvas : BaseBehaviour {
	private System.Func<bool> onConfirm;
	private System.Action onCancel;

	/// <summary>
	/// Asks to confirm the lightning action; once confirmed, it starts on tile under cloud as the
	/// cloud canvas starts the other actions.
	/// </summary>
	public void ConfirmLightning(Transform cloud, Tile tile, Action action) {
		Cloud theCloud = cloud.GetComponent<Cloud>();
		Ask(delegate () {
			if (tile.CurrentAction != null || !Utilities.CanBeExecuted(action)) {
				return false;
			}
			theCloud.CurrentTile = tile;
			tile.CurrentAction = action;
			return true;
		}, delegate () {
			Singleton<CloudGUI>.Instance.OpenCloudCanvas(theCloud, tile);
		});
	}

	/// <summary>
	/// Asks to confirm cancelling the action running on tile (only that action).
	/// </summary>
	public void CancelAction(Transform cloud, Tile tile) {
		Cloud theCloud = cloud.GetComponent<Cloud>();
		Action asked = tile.CurrentAction;
		Ask(delegate () {
			if (tile.CurrentAction == asked) {
				tile.CancelAction();
			}
			return true;
		}, delegate () {
			Singleton<CloudGUI>.Instance.OpenCancelBoostCanvas(theCloud);
		});
	}

	/// <summary>
	/// Asks to confirm finishing the action running on tile at once, for the MiraclePower its time
	/// left costs. growing tells that it came from the grow-boost canvas of a resource tile rather
	/// than from the cancel/boost canvas of a busy cloud.
	/// </summary>
	public void BoostAction(Transform cloud, Tile tile, bool growing) {
		Cloud theCloud = cloud.GetComponent<Cloud>();
		Action asked = tile.CurrentAction;
		Ask(delegate () {
			if (tile.CurrentAction != asked) {
				return true;
			}
			if (tile.CurrentAction == null) {
				return false;
			}
			int cost = Utilities.FindMiraclePointsNeeded(tile.CurrentAction.Duration - tile.TimeSinceActionStart);
			if (!Singleton<ResourceManager>.Instance.AddResource(Resource.miraclePowerName, -cost)) {
				DebugLog("Boost refused: it costs " + cost + " " + Resource.miraclePowerName);
				return false;
			}
			tile.BoostAction();
			return true;
		}, delegate () {
			if (growing) {
				Singleton<CloudGUI>.Instance.OpenBoostGrowingCanvas(theCloud, tile as ResourceTile);
			} else {
				Singleton<CloudGUI>.Instance.OpenCancelBoostCanvas(theCloud);
			}
		});
	}

	/// <summary>
	/// The confirm button: closes the canvas and runs what was asked; if it can no longer be done
	/// (a boost the player cannot pay), reopens the menu it came from.
	/// </summary>
	public void Confirm() {
		System.Func<bool> confirmed = onConfirm;
		System.Action back = onCancel;
		CloseBoostMenu();
		if (confirmed != null && !confirmed()) {
			back();
		}
	}

	/// <summary>
	/// The cancel button: closes the canvas, drops what was asked and reopens the menu it came from.
	/// </summary>
	public void Cancel() {
		System.Action back = onCancel;
		CloseBoostMenu();
		if (back != null) {
			back();
		}
	}

	/// <summary>
	/// Hides the canvas and forgets what was asked.
	/// </summary>
	public void CloseBoostMenu() {
		onConfirm = null;
		onCancel = null;
		gameObject.SetActive(false);
	}

	private void Ask(System.Func<bool> confirmed, System.Action back) {
		onConfirm = confirmed;
		onCancel = back;
	}
}
