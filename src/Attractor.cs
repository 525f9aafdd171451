using UnityEngine;
using System.Collections;

public class Attractor : MonoBehaviour
{
    // destination is the movement target
    // moveVelocity is the actual image movement speed
    private Vector3 destination;
    private Vector3 currentPosition;
    private Transform targetCanvas;
    private int amount;

    [SerializeField]
    private float moveVelocity = 100f;

    /// <summary>
    /// Desired behaviour
    /// Transform target = completion button
    /// Object with this script is executed and moved to origin location
    /// Moves toward the target at the specified moveVelocity
    /// Waits until transform position is in threshold of target position
    /// then returns itself to the pool
    /// At this point the resource is given to the player
    /// The resource amount can be set
    /// </summary>
    public void initialize(Transform origin, Transform target, int Amount)
    {

        transform.position = origin.position;

        targetCanvas = target;

        currentPosition = transform.position;
        destination = targetCanvas.position;

        // the amount of resource given
        this.amount = Amount;
        StartCoroutine(LerpToTarget());
    }

    public void initialize(Vector3 origin, Transform target, int amount)
    {

        transform.SetParent(GUIManager.Instance.transform, false);
        transform.position = origin;
        targetCanvas = target;

        currentPosition = transform.position;
        destination = target.position;

        this.amount = amount;
        StartCoroutine(LerpToTarget());
        transform.localScale = Vector3.one;
    }

    IEnumerator LerpToTarget()
    {
        // save the original movement velocity
        float originalVelocity = moveVelocity;
        // while the object has not yet touched the target
        // keep lerping towards it
        while (true)
        {
            // The position of the image is set to the move point
            // on every step, so it's making a smooth movement
            currentPosition = Vector3.MoveTowards(currentPosition, destination,
                moveVelocity * Time.deltaTime);
            // The speed of the movement progressively make the image movement faster
            moveVelocity += 5f;

            transform.position = currentPosition;

            // If the distance between the actual position and
            // the destination position is below the threshold,
            // it means the image has just reached the destination
            if (Vector3.Distance(currentPosition, destination) < 10f)
                break;
            yield return new WaitForEndOfFrame();
        }
        //reset movement velocity
        moveVelocity = originalVelocity;

        Singleton<ResourceManager>.Instance.AddResource(Resource.cloudPowerName, amount, false);

        PathologicalGames.PoolManager.Pools["EffectPool"].Despawn(transform);
    }
}
