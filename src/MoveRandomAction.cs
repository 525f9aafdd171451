/*
 * Walks a villager to a random tile. Trigger picks a position from the shared possibleDestinations
 * list and asks the Seeker for a path, and OnPathComplete stores that path and starts the walk
 * animation. FixedUpdate then steers toward each waypoint in turn and reports Done after the last
 * one. UpdatePossibleTiles fills the static list after the world loads.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class MoveRandomAction : AIAction
{
    public int currentWaypoint = 0;
    public Path path;

    public Vector3 targetPosition;
    public float movementSpeed = 100f;
    public float nextWaypointDistance = 0.2f;

    public MoveRandomAction(AI ai, bool once)
        : base(ai, once)
    {
        isIdleAction = true;
        name = "MoveRandom";
    }

    #region Pathfinding

    //Changed to static, lot of time required to fill this list!
    public static List<Tile> possibleDestinations = new List<Tile>();

    private Vector3 GetRandomTarget()
    {
        // Picks uniformly from the shared list, and a null entry retries with another pick.
        Tile randomTile = possibleDestinations[Random.Range(0, possibleDestinations.Count)];
        if (randomTile != null)
        {
            return randomTile.transform.position;

        }
        else
        {
            return GetRandomTarget();
        }
    }

    public override void FixedUpdate()
    {
        // Nothing moves until OnPathComplete supplies a path.
        if (path == null || !isEnabled)
            return;

        if (currentWaypoint >= path.vectorPath.Count)
        {
            OnDone(new DoneEventArgs(true));
            return;
        }

        Vector3 dir = (path.vectorPath[currentWaypoint] - ai.transform.position).normalized;
        // With speed 100 and a fixed step of 0.02 s the length is 2 before y is zeroed, so a
        // waypoint above or below the villager gives a slower horizontal move. SimpleMove takes
        // this as a per-second velocity.
        dir *= movementSpeed * Time.fixedDeltaTime;
        dir = new Vector3(dir.x, 0, dir.z);


        Quaternion rot;
        rot = new Quaternion();
        rot.SetLookRotation(dir);
        visual.rotation = rot;

        ai.controller.SimpleMove(dir);

        //Check if close enough to next 
        if (Vector3.Distance(ai.transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
        {
            currentWaypoint++;
            return;
        }
    }

    public override void Update()
    { }

    protected override void OnDone(DoneEventArgs e)
    {
        if (!isEnabled) 
            return;

        // Resets the path state so a reused instance starts clean on its next Trigger.
        if (path != null)
            path.Release(this);
        path = null;
        currentWaypoint = 0;
        isEnabled = false;

        ai.animator.SetBool("Walking", false);

        base.OnDone(e);
    }

    public override void Interrupt()
    {
        if (!isEnabled)
            return;

        OnDone(new DoneEventArgs(false));
    }

    public override void Trigger()
    {
        isEnabled = true;
        targetPosition = GetRandomTarget();
        ai.seeker.StartPath(ai.transform.position, targetPosition, OnPathComplete);
    }

    public void OnPathComplete(Path p)
    {
        // A one-time action that has already finished has dropped its AI, and an interrupted one
        // is no longer enabled, so a path result that arrives late is ignored.
        if (ai == null || ai.animator == null || !isEnabled)
            return;
        // A path kept for walking stays claimed until it is replaced or OnDone drops it; an
        // error path is released at once.
        p.Claim(this);
        if (!p.error)
        {
            if (path != null)
                path.Release(this);
            path = p;
            currentWaypoint = 0;

            ai.animator.StopPlayback();
            ai.animator.SetBool("Walking", true);
            Singleton<AudioManager>.Instance.VillagerAction("Walk", ai.transform);
        }
        else
        {
            p.Release(this);
        }
    }

    #endregion

    /// <summary>
    /// Adds every Tile found two levels below the map, and each call appends to the list.
    /// </summary>
    public static void UpdatePossibleTiles()
    {

        Transform mapTransform = Singleton<Map>.Instance.transform;
        int sectionCount = 0;
        foreach (Transform island in mapTransform)
        {

            foreach (Transform section in island)
            {
                sectionCount += 1;
                Tile tile = section.GetComponent<Tile>();
                if (tile != null)
                {
                    
                    possibleDestinations.Add(tile);
                }
            }
        }
    }
}
