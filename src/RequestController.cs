/*
 * Singleton that owns the active requests, passes every cloud's finished-action event on to them,
 * and retires completed ones. Once the world loads, it subscribes to each cloud held by the cloud
 * manager. Completion only queues the request. LateUpdate then removes it from the list, pays its
 * rewards and destroys its game object. Because of this, the list is not changed while
 * OnCloudActionFinished is looping over it, even though a task completing inside that loop raises
 * RequestComplete.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestController : Singleton<RequestController> {

	private List<Request> requests = new List<Request>();
	private Queue<Request> toRemove = new Queue<Request>();


	private void BindToCloudMgr ()
    {
		foreach (Transform cloudTrans in Singleton<CloudManager>.Instance.CloudsInGame)
        {
			
			cloudTrans.GetComponent<Cloud>().CloudActionFinished += OnCloudActionFinished;
		}
	}

    protected override void Awake()
    {
        base.Awake();
        Singleton<PersistenceController>.Instance.WorldLoaded += OnWorldLoaded;
    }

    public void OnWorldLoaded()
    {
        BindToCloudMgr();
    }


	public void AddRequests(List<Request> reqs)
    {
		foreach(var req in reqs)
        {
			AddRequest(req);
		}
	}

	public void AddRequest(Request req)
    {
		DebugLog("Adding request: " + req);
		requests.Add(req);
        req.RequestComplete += OnRequestComplete;
        req.RequestFailed += OnRequestFailed;
        req.RequestExpired += OnRequestExpired;
        req.Activate();
	}

    public void RemoveRequest(Request req)
    {
        DebugLog("Removing request: " + req);
        // This only detaches the handlers. The request is neither deactivated nor destroyed.
        requests.Remove(req);
        req.RequestComplete -= OnRequestComplete;
        req.RequestFailed -= OnRequestFailed;
        req.RequestExpired -= OnRequestExpired;
    }

	public void OnRequestComplete(Request req)
    {
		DebugLog("Request completed: " + req);
		// Requests that are no longer tracked are ignored.
		if(requests.Contains(req))
        {
			toRemove.Enqueue(req);
		}
	}

	/// <summary>
	/// Failure and expiry are only logged, and the request stays in the list.
	/// </summary>
	public void OnRequestFailed(Request req)
    {
		DebugLog("Request failed: " + req);
	}

	public void OnRequestExpired(Request req)
    {
		DebugLog("Request expired: " + req);
	}

	public void OnCloudActionFinished(Action action, string coordinates, CloudType cloudEffect)
    {
		// The cloud type is not passed on to the requests.
		foreach(Request req in requests)
        {
			req.OnCloudActionFinished(action, coordinates);
		}
	}

	private void LateUpdate()
    {
		
		while(toRemove.Count > 0 ) {
			Request req = toRemove.Dequeue();
			DebugLog("Deleting request: " + req);
			requests.Remove(req);
			req.GiveRewards();
			Destroy(req.gameObject);

		}
	}
}
