/*
 * Turns named Fabric events into sound, either posted globally or through pooled audio trigger
 * objects parented into the scene so the sound comes from that object. Triggers come from the
 * "EffectPool" spawn pool; one-shot sounds return theirs after playback through a coroutine, while
 * loops and ambience keep theirs until StopSoundOnObject or a stop call finds them. Every trigger
 * taken back is sent a stop event, reset to a default state, despawned and reparented under the
 * pool. Events whose names start with "Villager" attach to the target itself; all others attach to
 * the target's root, and the search on stop follows the same rule.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;
using System.Linq;

public class AudioPlayer : BaseBehaviour
{
    [SerializeField]
    private GameObject audioTrigger = null;
    [SerializeField]
    private GameObject MainMusic = null;
    /// <summary>
    /// The single drag trigger; a second start call replaces the reference, and the earlier trigger
    /// is then only taken back by a search on its object.
    /// </summary>
    private Transform curCloudDraggedAudioTrigger = null;
    private SpawnPool pool;

    protected override void Awake()
    {
        base.Awake();
    }

    protected void Start()
    {
        // The pool must exist before Start runs, and every spawning method needs Start to have run
        // first.
        pool = PoolManager.Pools["EffectPool"];
        MainMusic = GameObject.Find("MusicSequenceComponent");
    }
    
    // Play sounds
   	public void PlaySoundOnce(string soundName)
	{
        // Global post with no position and no pooled object.
        Fabric.EventManager.Instance.PostEvent(soundName, Fabric.EventAction.PlaySound);
	}

   	public void PlaySoundOnce(string soundName, Vector3 pos)
	{
        Transform audioTrigCache = pool.Spawn(audioTrigger, pos, Quaternion.identity);
        // Sets the position again after spawning, in case the pool does not apply the spawn
        // position.
        audioTrigCache.position = pos;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventName = soundName;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.PlaySound;
        audioTrigCache.GetComponent<Fabric.EventTrigger>().PostEvent();
        StartCoroutine(DestroyAfterFinish(audioTrigCache, soundName));
	}
	
    public void PlaySoundOnce(string soundName, Transform target)
	{
        Transform audioTrigCache = pool.Spawn(audioTrigger);
        // Villager sounds follow the villager object itself; other sounds sit at the origin of the
        // target's whole hierarchy.
        if (soundName.StartsWith("Villager"))
        {
            audioTrigCache.SetParent(target);
        } else
        {
            audioTrigCache.SetParent(target.root);
        }
        audioTrigCache.localPosition = Vector3.zero;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventName = soundName;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.PlaySound;
        audioTrigCache.GetComponent<Fabric.EventTrigger>().PostEvent();
        // Takes the trigger back once the sound has finished; see DestroyAfterFinish.
        StartCoroutine(DestroyAfterFinish(audioTrigCache, soundName));
	}
    
    public void PlaySoundLoop(string soundName, float time)
    {
        Fabric.EventManager.Instance.PostEvent(soundName, Fabric.EventAction.PlaySound);
        // Plays the event, then posts a stop after the given number of seconds.
        StartCoroutine(LoopBeforeOutroEvent(soundName, time));
    }

    public void PlaySoundLoop(string soundName, Transform target)
    {   
        // No return coroutine is started, so the trigger stays parented until StopSoundOnObject
        // finds and returns it.
        Transform audioTrigCache = pool.Spawn(audioTrigger);
        if (soundName.StartsWith("Villager"))
        {
            audioTrigCache.SetParent(target);
        } else
        {
            audioTrigCache.SetParent(target.root);
        }
        audioTrigCache.localPosition = Vector3.zero;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventName = soundName;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.PlaySound;
        audioTrigCache.GetComponent<Fabric.EventTrigger>().PostEvent();
    }

    public void StartSoundIntroLoopOutro(string soundName, Transform target = null)
    {
        if (target == null)
        {
            Fabric.EventManager.Instance.PostEvent(soundName, Fabric.EventAction.PlaySound);
        } 
        else 
        {
            Transform audioTrigCache = pool.Spawn(audioTrigger);
            audioTrigCache.SetParent(target.root);
            audioTrigCache.localPosition = Vector3.zero;
            audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventName = soundName;
            audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.PlaySound;
            audioTrigCache.GetComponent<Fabric.EventTrigger>().PostEvent();
            // Stored so StopSoundIntroLoopOutro can stop this trigger and let its outro play.
            curCloudDraggedAudioTrigger = audioTrigCache;
        }    
    }
    
    public void StopSoundIntroLoopOutro(string soundName, bool isOnCloud)
    {
        // With isOnCloud false the stop is posted globally, which matches a drag started without a
        // target.
        if (!isOnCloud) 
        {
            Fabric.EventManager.Instance.PostEvent(soundName, Fabric.EventAction.StopSound);
        } 
        else 
        {
            if (curCloudDraggedAudioTrigger != null)
            {
                curCloudDraggedAudioTrigger.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.StopSound;
                curCloudDraggedAudioTrigger.GetComponent<Fabric.EventTrigger>().PostEvent();
                // Waits on the object named "cloud_outro" rather than on the event name before
                // returning the trigger to the pool.
                StartCoroutine(DestroyAfterFinish(curCloudDraggedAudioTrigger, "cloud_outro"));
            }
            // Cleared even when no trigger was tracked, so a repeated stop does nothing.
            curCloudDraggedAudioTrigger = null;
        }
    }
    

	
    // Sequence, Mixer, Switch, Struck and Music Commands
    
    public void PlayMusic(string musicName, Transform target = null)
    {
        Fabric.EventManager.Instance.PostEvent(musicName, Fabric.EventAction.PlaySound);
    }
    
    public void SwitchMusic(string musicName, string stage)
    {
        Fabric.EventManager.Instance.PostEvent(musicName, Fabric.EventAction.SetSwitch, stage);
    }
    
    public void PauseMusic(string eventName)
    {
        Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PauseSound);
        if (MainMusic != null) 
        {
            // Also pauses the Fabric sequence component, which the event alone does not pause.
            MainMusic.GetComponent<Fabric.SequenceComponent>().Pause(true);
        }
    }
    
    public void UnpauseMusic(string eventName)
    {
        Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.UnpauseSound);
        if (MainMusic != null) 
        {
            MainMusic.GetComponent<Fabric.SequenceComponent>().Pause(false);
        }
    }
    
    public void StartAmbience(string ambienceName, GameObject target)
    {
        Transform audioTrigCache = pool.Spawn(audioTrigger);
        audioTrigCache.transform.SetParent(target.transform.root);
        audioTrigCache.transform.localPosition = Vector3.zero;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventName = ambienceName;
        audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.PlaySound;
        audioTrigCache.GetComponent<Fabric.EventTrigger>().PostEvent();
    }
    
    
    public void SwitchAmbience(string ambienceName, string stage, GameObject target)
    {
        // Looks only at direct children of the target; StartAmbience places its trigger under the
        // target's root, so the two agree when the target is itself a root.
        if(target.transform.FindChild("AudioTrigger(Clone)") != null) 
        {
            GameObject audioTrigCache = target.transform.FindChild("AudioTrigger(Clone)").gameObject;
            // Reuses the running ambience trigger and changes only its switch value, so the
            // ambience is not restarted.
            audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventAction = Fabric.EventAction.SetSwitch;
            audioTrigCache.GetComponent<Fabric.EventTrigger>()._eventValue = stage;
            audioTrigCache.GetComponent<Fabric.EventTrigger>().PostEvent();
        }
        else 
        {
            DebugLog("creating new ambience audiotrigger");
            string path = "Audio/FBXManager/3DSounds/Ambience";
            // With no trigger to switch, the Ambience switch is preset to the stage's child
            // component before a new trigger plays it; a stage name without a matching child
            // throws here.
            transform.FindChild(path).GetComponent<Fabric.SwitchComponent>()._selectedComponent = transform.FindChild(path + "/" + stage).GetComponent<Fabric.Component>();
            
            Transform audioTrigCache = pool.Spawn(audioTrigger);
            audioTrigCache.transform.SetParent(target.transform.root);
            audioTrigCache.transform.localPosition = Vector3.zero;
            Fabric.EventTrigger trigger = audioTrigCache.GetComponent<Fabric.EventTrigger>();
            trigger._eventName = ambienceName;
            trigger._eventAction = Fabric.EventAction.PlaySound;
            trigger.PostEvent();
        }
    }
    
    public void PauseSound (string eventName) 
    {
        Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PauseSound);
    }
    
    public void UnpauseSound (string eventName) 
    {
        Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.UnpauseSound);
    }

    // Stop Sounds
     public void StopSound(string soundName)
     {
        Fabric.EventManager.Instance.PostEvent(soundName, Fabric.EventAction.StopSound);
        // Also stops, by direct call, an AudioComponent on an object named after the event.
        StopSoundInProject(soundName);
     }
    
    // Stop sound of a specific game object
    public void StopSoundOnObject(Transform target, string eventName = null)
	{
        // The coroutine never yields before its work, so the search and despawn finish within this
        // call.
        StartCoroutine(FindAndDestroyAudioTrigger(target, eventName));
    }
    
    /// <summary>
    /// Help functions
    /// </summary>

    void ResetTrigger(Transform audioTrig) 
    {
        Fabric.EventTrigger trigger = audioTrig.GetComponent<Fabric.EventTrigger>();
        // Returns a pooled trigger to a neutral state so its next user starts from known values.
        trigger._eventName = "_UnSet_";
        trigger._eventTriggerType = Fabric.EventTriggerType.OnPlay;
        trigger._eventAction = Fabric.EventAction.PlaySound;
    }

    IEnumerator DestroyAfterFinish(Transform audioTrig, string soundName)
    {
        // Short wait so the sound has time to start before it is checked for playing.
        yield return new WaitForSeconds(0.1f);
        // Checks that isn't on looped audio loop
        if (GameObject.Find(soundName) != null && GameObject.Find(soundName).GetComponent<Fabric.AudioComponent>() != null)
        {
            while (GameObject.Find(soundName).GetComponent<Fabric.AudioComponent>().IsPlaying())
            {
                yield return new WaitForFixedUpdate();
            }
        }
        // Sends a stop through the trigger and resets it before it goes back to the pool.
        StopSoundInProject(audioTrig.GetComponent<Fabric.EventTrigger>()._eventName, audioTrig);
        if (pool.IsSpawned(audioTrig))
        {
            pool.Despawn(audioTrig);
        }
        // Reparents under the pool even when it is no longer counted as spawned, so it leaves the
        // object it was attached to.
        if (audioTrig.parent != pool.transform) {
            audioTrig.parent = pool.transform;
        }
    }

    IEnumerator FindAndDestroyAudioTrigger(Transform parent, string eventName = null)
    {
        Transform searchedParent;
        // Searches the same place that PlaySoundOnce and PlaySoundLoop attach to for that event
        // name.
        if (eventName != null && eventName.StartsWith("Villager"))
        {
            searchedParent = parent;
        } else
        {
            searchedParent = parent.root;
        }
        
        // Works on a copied list because despawning reparents children while the loop runs.
        foreach (Transform child in searchedParent.Cast<Transform>().ToList())
        {
            if (child.GetComponent<Fabric.EventTrigger>() != null)
            {
                string childName = child.GetComponent<Fabric.EventTrigger>()._eventName;
                if (child.name.StartsWith("AudioTrigger")) 
                {
                    // With an event name only the first matching trigger is taken back; with no
                    // name every audio trigger under the searched object is.
                    if (eventName != null && eventName == childName)
                    { 
                        StopSoundInProject(childName, child);
                        if (pool.IsSpawned(child))
                        {
                            pool.Despawn(child);
                        }
                        if (child.parent != pool.transform) {
                            child.parent = pool.transform;
                        }
                        break;
                    } else if (eventName == null) { 
                        StopSoundInProject(childName, child);
                        if (pool.IsSpawned(child))
                        {
                            pool.Despawn(child);
                        }
                        if (child.parent != pool.transform) {
                            child.parent = pool.transform;
                        }
                    }
                }
            }
        }
        yield break;
    }

    IEnumerator LoopBeforeOutroEvent(string soundName, float time)
    {
        yield return new WaitForSeconds(time);
        Fabric.EventManager.Instance.PostEvent(soundName, Fabric.EventAction.StopSound);
    }
    
    void StopSoundInProject(string soundName, Transform audioTrig = null) 
    {
        // With a trigger, the stop goes through that trigger and the trigger is reset; without
        // one, the stop is done by name on a matching AudioComponent.
        if (audioTrig != null) 
        {
            Fabric.EventTrigger trigger = audioTrig.GetComponent<Fabric.EventTrigger>();
            trigger._eventAction = Fabric.EventAction.StopSound;
            trigger.PostEvent();
            ResetTrigger(audioTrig);
        } 
        else if (GameObject.Find(soundName) != null && GameObject.Find(soundName).GetComponent<Fabric.AudioComponent>() != null)
        {
            GameObject.Find(soundName).GetComponent<Fabric.AudioComponent>().Stop();
        }
    }
}
