using System.Collections.Generic; // Needed to enable usage of the 'generic' collection lists (which are type specific lists).
using UnityEngine;
    
public class ClickableResource : BaseBehaviour
{
    public Tile GetTile()
    {   
        return transform.parent.parent.GetComponent<Tile>();
    }
}
