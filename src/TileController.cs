using System;
using UnityEngine;

/// <summary>
/// This class handles the tiles clicked in that tiles
/// The tileControll handles the different tile components and the UI connected to these tiles
/// </summary>
public class TileController : Singleton<TileController> {

    // Sets the tile to be active (the currently selected tile);
    private Tile selectedTile;

    // Sets the drag indication for all tiles if true
    private bool collectingResources;

    /// <summary>
    /// Gets the tile that you have clicked on
    /// </summary>
    /// <value>The tile that was clicked</value>
    public Tile SelectedTile
    {
        get
        {
            return this.selectedTile;
        }
        set
        {
            if (value == null && this.selectedTile != null && TileDeselected != null)
            {
                this.TileDeselected(this.selectedTile);
            }
            this.selectedTile = value;

            if (value != null && this.selectedTile != null && TileSelected != null)
            {
                this.TileSelected(value);
            }
        }
    }

    //Property that raises CollectDraggingChanged when changing state
    public bool CollectingResources
    {
        get
        {
            return this.collectingResources;
        }
        set
        {   
            if(this.collectingResources != value && CollectDraggingChanged != null)
                this.CollectDraggingChanged(value);
            this.collectingResources = value;           
        }
    }

    // These actions are executed depending on current events
    public event Action<Tile> TileSelected;
    public event Action<Tile> TileDeselected;
    public event Action<bool> CollectDraggingChanged;

    /// <summary>
    /// Collects the resources.
    /// Based on information from the Input Class
    /// </summary>
    public void CollectResources()
    {		
	    Ray ray =  Camera.main.ScreenPointToRay(Singleton<BaseInput>.Instance.GetPosition());
		RaycastHit resourceHit;
		
		if (Physics.Raycast (ray, out resourceHit)) {
			ClickableResource resourceHitComp = resourceHit.collider.gameObject.GetComponent<ClickableResource>();

            if (resourceHitComp != null)
            {
                this.CollectResources(resourceHitComp.GetTile());
            }

            Tile tileHitComp = resourceHit.collider.GetComponent<Tile>();
            if (tileHitComp != null) {
                this.CollectResources(tileHitComp);
            }
		

            if (selectedTile && tileHitComp != null && selectedTile != tileHitComp) {
                selectedTile.CloseFeedbackCanvas();
                selectedTile = tileHitComp;

            }
            else if (selectedTile == null) {
                selectedTile = tileHitComp;
            }
        }
    }

    /// <summary>
    /// Should collect resources from the given tile
    /// </summary>
    /// <param name="tile"></param>
    public void CollectResources(Tile tile)
    {		
        if (tile is ResourceTile || tile is VillageTile)
        {
            if (this.hasAvailableResource(tile))
            { 					
                tile.HandleClick();
            }
        } 
    }

    /// <summary>
    /// Checks if the tile has any available resources for collecting
    /// </summary>
    /// <param name="tile"></param>
    /// <returns></returns>
    internal bool hasAvailableResource(Tile tile)
    {
        if (tile is ResourceTile)
        {
            return (tile as ResourceTile).CurrentResources > 0;
        }
        else if (tile is VillageTile)
        {
            return (tile as VillageTile).StoredCloudPower > 0;
        }
        return false;
    }
}
