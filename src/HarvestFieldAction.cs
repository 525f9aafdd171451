/*
 * Empty component whose Start and Update do nothing when attached.
 */
using UnityEngine;



public class HarvestFieldAction : MonoBehaviour
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
