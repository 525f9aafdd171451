/*
 * Setting an action on an obstacle tile spreads it, with the timer restarted, across every
 * obstacle tile reachable through neighbours on the same level.
 */
using UnityEngine;

public class ObstacleTile : DryTile {
    public override DecorationType Decoration {
        get { return decoration; }
        set { decoration = value; }
    }

    public override Action CurrentAction {
        get { return base.CurrentAction; }
        set {
            base.CurrentAction = value;
            PropagateAction(value);
        }
    }

    protected override void RotateModel(int rotation){
        base.RotateModel(rotation);
        transform.Find("Plane").transform.Rotate(Vector3.up, 90*rotation);
        transform.Find("Obstacle").transform.Rotate(Vector3.up, 90*rotation);
    }

    protected void PropagateAction(Action action) {
        foreach(Tile t in Neighbours) {
            ObstacleTile obsTile = t as ObstacleTile;
            // Skipping neighbours that already hold this action ends the recursion and stops tiles
            // being visited twice.
            if (obsTile != null && t.Level == this.Level && t.CurrentAction != action) {
                // Writing the field instead of the property keeps the setter from starting a
                // second propagation.
                obsTile.currentAction = action;
                obsTile.TimeSinceActionStart = 0;
                obsTile.PropagateAction(action);
            }
        }
    }
}
