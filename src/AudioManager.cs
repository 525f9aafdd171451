/*
 * Drives the game's sound from gameplay events, passing every playback request to the AudioPlayer
 * on the same object. Start subscribes to cloud, feedback, resource and camera events, sets the
 * starting volumes, starts the music and the temple ambience, and launches a coroutine that moves
 * the ambience between three stages by population. Update keeps the Fabric music and effect group
 * volumes in step with the GUI sliders and scales the 3D sound group by camera zoom. A count of
 * lightning clouds, shared by the thunder start and stop handlers, decides when the main music is
 * paused for the lightning theme and when it comes back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using System;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Taken from the same GameObject in Start; every sound call goes through it, so nothing here
    /// may play before Start has run.
    /// </summary>
    private AudioPlayer audioplayer;
    
    // Music and FBX Volumes
    private bool isLightning = false; 
    /// <summary>
    /// Stops a second drag event from starting another drag sound while one is already playing.
    /// </summary>
    private bool isCloudDragging = false;
    /// <summary>
    /// Set from the camera event; the zoom-based volume is only recomputed while this is true.
    /// </summary>
    private bool isZooming = false; 

    /// <summary>
    /// Last ambience stage switched to; compared each tick so the switch is sent only when the
    /// stage actually changes.
    /// </summary>
    private musicStage curMusic = musicStage.None;
    private enum musicStage { None, Desert, FewVillagers, BigCity }
    private float minMusicVol = 0f;
    private float maxMusicVol = 1f;
    private float minFBXVol = 0f;
    private float maxFBXVol = 1f;
    private float curMusicVol;
    private float curFBXVol;
    /// <summary>
    /// Lightning clouds over tiles whose runtime class name is in this list neither change the
    /// music nor count toward amountCloudThunder.
    /// </summary>
    private List<string> notChangeMusicTiles = new List<string> {"StoneTile", "LimestoneTile"};
    /// <summary>
    /// Number of active lightning clouds that count toward the music change; the lightning music
    /// starts when it leaves zero and ends when it returns to zero.
    /// </summary>
    private int amountCloudThunder = 0; 
    [SerializeField]
    private Fabric.GroupComponent musicManager = null;
    [SerializeField]
    private Fabric.GroupComponent fbxManager = null;
    [SerializeField]
    private int villageCountFew = 4; 
    [SerializeField]
    private int villageCountCity = 8;
    [SerializeField]
    private float checkVillagerCountInterval = 5f;
    
    // Zoomed out volume
    [SerializeField]
    private float zoomedOutVol = 0.1f;
    /// <summary>
    /// Volume applied to the 3D sounds group, from zoomedOutVol at the widest zoom up to 1 at the
    /// closest.
    /// </summary>
    private float listenerVol = 1f; 

    
    // Events
    private string eventAmbience = "Ambience";
    private string eventCloudDrag = "CloudDraggingIntroLoopOutro";
    private string eventHeavyRain = "HeavyRainLoop";
    private string eventLightRain = "LightRainLoop";
    private string eventThunderLoop = "ThunderLoop";
    private string eventThunder = "Thunder";
    private string eventMusicManager = "MusicManager";
    private string eventMusicMaya = "MusicMaya";
    private string eventRewardStone = "RewardStone";
    private string eventRewardWood = "RewardWood";
    private string eventRewardCloudpower = "RewardCloudpower";
    private string eventRewardWheat = "RewardWheat";
    private string eventRewardLimestone = "RewardLimestone";
    private string eventRewardFieldGrown = "RewardFieldGrown";
    private string eventRewardForestGrown = "RewardForestGrown";
    private string eventRewardLevel = "RewardLevel";
    private string eventRewardMiraclepower = "RewardMiraclepower";
    private string eventRewardObsidian = "RewardObsidian";
    private string eventRewardWaterDone = "RewardWaterDone";
    private string eventStockpileReceive = "StockpileReceive";
    private string eventPickupnado = "Pickupnado";
    private string eventMenuTap = "MenuTap";
    private string eventVillagerHumming = "VillagerHumming";
    private string eventVillagerCheering = "VillagerCheering";
    private string eventVillagerQuest = "VillagerQuest";
    private string eventVillagerBuilding = "VillagerBuilding";
    private string eventVillagerPraying = "VillagerPraying";

    protected override void Awake()
    {
        base.Awake();
    }

    protected void Start()
    {        
        // A null cloud from this event means dragging ended; see StartCloudDragging.
        Singleton<CloudManager>.Instance.OnCloudDraggedChanged += StartCloudDragging;
        Singleton<FeedbackManager>.Instance.IsCloudEffectLightning += PlayThunder;
        Singleton<FeedbackManager>.Instance.IsCloudEffectStart += ManageCloudEffect;
        Singleton<FeedbackManager>.Instance.IsCloudEffectStop += InterruptCloudSound;

        Singleton<ResourceManager>.Instance.ResourceChanged += OnResourceChanged;
        Singleton<CameraManager>.Instance.IsCameraZoomingChanged += OnCameraZoomChange;
        
        // Looked up after the subscriptions, so any event that fires before this line finds
        // audioplayer still null.
        audioplayer = GetComponent<AudioPlayer>();
        
        // Initial music and FXX volume
        ChangeMusicVol(Singleton<GUIManager>.Instance.musicVolume);
        ChangeFBXVol(Singleton<GUIManager>.Instance.effectVolume);
        
        audioplayer.PlayMusic(eventMusicManager);
        // The ambience trigger is parented under the root of the temple-tagged object, where
        // SwitchAmbience later looks for it.
        audioplayer.StartAmbience(eventAmbience, GameObject.FindWithTag("temple"));
        StartCoroutine(checkingForVillagerTiles());

    }

    protected void Update() 
    {
        // Music volume
        if (musicManager != null) 
        {
            // Polled every frame; the volume is only written to Fabric when the slider value
            // differs from the cached one.
            float musicVol = Singleton<GUIManager>.Instance.musicVolume;
            if (curMusicVol!=musicVol)
            {
                curMusicVol = musicVol;
                ChangeMusicVol(curMusicVol);
            }
        }

        // FBX volume
        if (fbxManager != null) 
        {
            float fbxVol = Singleton<GUIManager>.Instance.effectVolume;
            if (curFBXVol!=fbxVol)
            {
                curFBXVol = fbxVol;
                ChangeFBXVol(curFBXVol);
            }
        }
        
        // Listener volume linked to the camera FOV
        if (isZooming) 
        {
            float minOrthographicSize = Singleton<CameraManager>.Instance.minOrthographicSize;
            float maxOrthographicSize = Singleton<CameraManager>.Instance.maxOrthographicSize;
            float orthographicSize = Camera.main.orthographicSize;
            // Maps the orthographic size linearly so that the minimum size gives 1 and the maximum
            // gives zoomedOutVol; with min 5, max 15, size 10 and zoomedOutVol 0.1 it is 0.1 + (10
            // − 5) / 10 × 0.9 = 0.55. Equal minimum and maximum sizes would divide by zero.
            listenerVol = zoomedOutVol + (maxOrthographicSize - minOrthographicSize - (orthographicSize - minOrthographicSize)) / (maxOrthographicSize - minOrthographicSize) * (1f - zoomedOutVol);
            // Searched by path every frame while zooming, so renaming or moving that child in the
            // hierarchy breaks this line.
            transform.FindChild("Audio/FBXManager/3DSounds").GetComponent<Fabric.GroupComponent>().Volume = listenerVol;
        }
    }
    
    void OnCameraZoomChange(bool zooming) 
    {
        isZooming = zooming;
    }
    
    // Reward from resources
    void OnResourceChanged(Resource oldResource, Resource newResource) 
    {
        // Only gains play a sound; losses and unchanged amounts are ignored.
        if (newResource.Amount - oldResource.Amount > 0) {
            bool pickupnado = false;
            // Collected physical resources also play the pickupnado sound; CloudPower,
            // MiraclePower and Level play only their reward sound, and unknown names play nothing.
            switch (newResource.Name) {
                case "Wheat": PlayRewardWheat(); pickupnado = true; break;
                case "Wood": PlayRewardWood(); pickupnado = true; break;
                case "CloudPower": PlayRewardCloudPower(); break;
                case "Stone": PlayRewardStone(); pickupnado = true; break;
                case "Limestone": PlayRewardLimestone(); pickupnado = true; break;
                case "Obsidian": PlayRewardObsidian(); pickupnado = true; break;
                case "MiraclePower": PlayRewardMiraclePower(); break;
                case "Level": PlayRewardLevel(); break;
                default: break;
            }
            if (pickupnado) {
                PlayPickupnado();
            }
        }
    }
    
    void PlayPickupnado() 
    {
        audioplayer.PlaySoundOnce(eventPickupnado);
    }
    
    // Rewards on tile
    public void OnTileChange(Transform tile, Tile tileType, bool isNewTile = true)
    {
        if (isNewTile)
        {
            switch (tileType.GetType().Name) {
                    case "WaterTile": PlayRewardWaterDone(); break;
                    default: break;
                }
        }
        else 
        {
            switch (tileType.GetType().Name) {
                    case "FieldTile": PlayRewardFieldGrown(); break; 
                    case "ForestTile": PlayRewardForestGrown(); break; 
                    default: break;
            }
        }
    }

    void PlayRewardCloudPower() 
    {
        audioplayer.PlaySoundOnce(eventRewardCloudpower);
    }
    
    void PlayRewardWheat() 
    {        
        audioplayer.PlaySoundOnce(eventRewardWheat);
    }
    
    void PlayRewardLimestone() 
    {        
        audioplayer.PlaySoundOnce(eventRewardLimestone);
    }
    
    void PlayRewardStone() 
    {
        audioplayer.PlaySoundOnce(eventRewardStone);
    }

    void PlayRewardWood()
    {
        audioplayer.PlaySoundOnce(eventRewardWood);
    }

    void PlayRewardObsidian()
    {
        audioplayer.PlaySoundOnce(eventRewardObsidian);
    }
    
     void PlayRewardLevel()
    {
        audioplayer.PlaySoundOnce(eventRewardLevel);
    }

    public void PlayRewardMiraclePower()
    {
        audioplayer.PlaySoundOnce(eventRewardMiraclepower);
    }
    
     public void PlayStockpileReceive()
    {
        audioplayer.PlaySoundOnce(eventStockpileReceive);
    }

    void PlayRewardFieldGrown()
    {
        audioplayer.PlaySoundOnce(eventRewardFieldGrown);
    }

    void PlayRewardForestGrown()
    {
        audioplayer.PlaySoundOnce(eventRewardForestGrown);
    }

    void PlayRewardWaterDone()
    {
        audioplayer.PlaySoundOnce(eventRewardWaterDone);
    }

    IEnumerator checkingForVillagerTiles()
    {
        // A one-second delay before the first check, then one check per checkVillagerCountInterval
        // seconds for the life of this object.
        yield return new WaitForSeconds(1);
        while (true)
        {
            // With the default thresholds a population of 3 picks desert, 5 picks few villagers
            // and 8 picks city; the curMusic test in each branch stops the same switch being sent
            // every tick.
            int populationCount = Singleton<ResourceManager>.Instance.GetResource(Resource.populationName).Amount;
            // While the lightning theme is playing, the ambience stage is left as it is; the stage
            // is reapplied once isLightning clears, because PlayThunderLoop reset curMusic.
            if (isLightning)
            {
            }
            else if (populationCount < villageCountFew && curMusic != musicStage.Desert)
            {
                DebugLog("Change to stage one(music_maya) music");
                curMusic = musicStage.Desert;
                // The stage string is used as the Fabric switch value, and as a child name under
                // the Ambience switch when the trigger has to be created anew.
                audioplayer.SwitchAmbience(eventAmbience, "ambience_desert", GameObject.FindGameObjectWithTag("temple"));
            }
            else if (villageCountFew <= populationCount && populationCount < villageCountCity && curMusic != musicStage.FewVillagers)
            {
                DebugLog("Change to stage two(music_few_buildings) music");
                curMusic = musicStage.FewVillagers;
                audioplayer.SwitchAmbience(eventAmbience, "ambience_few_birds", GameObject.FindGameObjectWithTag("temple"));
            }
            else if (villageCountCity <= populationCount && curMusic != musicStage.BigCity)
            {
                DebugLog("Change to stage three(music_maya_2) music");
                curMusic = musicStage.BigCity;
                audioplayer.SwitchAmbience(eventAmbience, "ambience_more_birds", GameObject.FindGameObjectWithTag("temple"));
            }
            yield return new WaitForSeconds(checkVillagerCountInterval);
        }
    }

    void OnTemplePrayerComplete()
    {
        audioplayer.PauseMusic(eventMusicManager);
        // Clearing the stage makes the next coroutine tick send the ambience switch again.
        curMusic = musicStage.None;
        DebugLog("Play temple music");
    }

    void ManageCloudEffect(Transform cloud, CloudType cloudType) 
    {
        if (cloudType == CloudType.Rain) 
        {
            PlayLightRainLoop(cloud);
        } 
        else if (cloudType == CloudType.Lightning)
        {
            PlayThunderLoop(cloud);
        }
    }

    void InterruptCloudSound(Transform cloud, CloudType cloudType) 
    {
        if (cloudType == CloudType.Rain)
        {
            // Rain loops are stopped by removing every audio trigger under the cloud's root.
            audioplayer.StopSoundOnObject(cloud);
        }
        else if (cloudType == CloudType.Lightning)
        {
            audioplayer.StopSoundOnObject(cloud);
            // The music state is only rewound if lightning music is actually on, so a lightning
            // cloud that never raised the count does not lower it.
            if (isLightning)
            {
                OnThunderLoopStop(cloud);
            }
        }
    }
    
    // Cloud draggin sound
    void StartCloudDragging(Transform cloud) 
    {
        // Starts the drag loop once per drag, attached to the dragged cloud.
        if (!isCloudDragging && cloud != null) 
        {
            audioplayer.StartSoundIntroLoopOutro(eventCloudDrag, cloud);
            isCloudDragging = true;
        }

        if (cloud == null) 
        {
            // Passing true stops the trigger that is attached to the cloud and lets its outro
            // finish before the trigger goes back to the pool.
            audioplayer.StopSoundIntroLoopOutro(eventCloudDrag, true);
            isCloudDragging = false;
        }
        
    }
    
    void StopCloudDragging(Transform cloud)
    {
        audioplayer.StopSoundIntroLoopOutro(eventCloudDrag, false);
        isCloudDragging = false;
    }

    void ChangeMusicVol(float vol)
    {
        // Clamped to the range 0 to 1 defined by the min and max fields.
        musicManager.Volume = Mathf.Clamp(vol, minMusicVol, maxMusicVol);
    }

    void ChangeFBXVol(float vol)
    {
        fbxManager.Volume = vol;
    }
    
    public void ButtonPress() 
    {
        audioplayer.PlaySoundOnce(eventMenuTap);
    }
    
    void PlayLightRainLoop(Transform cloud) 
    {
        audioplayer.PlaySoundLoop(eventLightRain, cloud);
    }
    
    void PlayThunderLoop(Transform cloud) 
    {
        // Reads the tile under the cloud's root Cloud component; a root without a Cloud, or a null
        // CurrentTile, throws here.
        string tileType = cloud.root.GetComponent<Cloud>().CurrentTile.GetType().Name;
        bool notChangeMusic = !notChangeMusicTiles.Contains(tileType);
        audioplayer.PlaySoundLoop(eventThunderLoop, cloud);
        // Only the first counted lightning cloud swaps the music: it stops the temple ambience,
        // pauses the main music and plays the lightning theme; later clouds add only their own
        // thunder loop.
        if (amountCloudThunder == 0 && notChangeMusic) //When doesn't exist at least a cloud it changes the music (don't change the music when dragging cloud over cloudnado)
        {
            audioplayer.StopSoundOnObject(GameObject.FindGameObjectWithTag("temple").transform);
            audioplayer.PauseMusic(eventMusicManager);
            audioplayer.PlaySoundOnce(eventMusicMaya);
            curMusic = musicStage.None; //to reset music after lightning
            isLightning = true; 
        }
        //Amount of lightning-clouds exist
        if (notChangeMusic) 
        {
            // Example: two lightning clouds over grass give a count of 2; one over stone leaves it
            // unchanged.
            amountCloudThunder = amountCloudThunder + 1; 
        } 
    }
    
    void OnThunderLoopStop(Transform cloud) 
    {
        string tileType = cloud.root.GetComponent<Cloud>().CurrentTile.GetType().Name;
        // The same tile test as in PlayThunderLoop; the increment and decrement pair up only when
        // the cloud is over the same kind of tile at start and at stop.
        bool notChangeMusic = !notChangeMusicTiles.Contains(tileType);
        if (notChangeMusic)
        {
            amountCloudThunder = amountCloudThunder - 1;
        }
        //Stop sound
        audioplayer.StopSoundOnObject(cloud, eventThunderLoop);
        // When the last counted cloud stops, the lightning theme ends, a new temple ambience
        // trigger is spawned and the main music resumes.
        if (amountCloudThunder == 0 && notChangeMusic) 
        {
            audioplayer.StopSound(eventMusicMaya);
            audioplayer.StartAmbience(eventAmbience, GameObject.FindWithTag("temple"));
            audioplayer.UnpauseMusic(eventMusicManager);
            isLightning = false;
        }
    }
    
    void PlayThunder(GameObject lightning)
    {
        audioplayer.PlaySoundOnce(eventThunder, lightning.transform);
    }
    
    public void VillagerAction(string action, Transform villager)
    {
        // The building loop is stopped before any new action, so switching from Build to anything
        // else silences it.
        StopAllVillagerSounds(villager);
        switch (action)
        {
            case "Harvest":
                break;
            case "Build":
                // The building sound loops on the villager until the next action stops it.
                audioplayer.PlaySoundLoop(eventVillagerBuilding, villager);
                break;
            case "Quest":
                PlayVillagerSound(eventVillagerQuest, villager);
                break;
            case "Temple":
                PlayVillagerSound(eventVillagerPraying, villager);
                break;
            case "Dance":
                break;
            case "Jump":
                PlayVillagerSound(eventVillagerCheering, villager);
                break;
            case "Walk":
                // Random.Range with integers excludes the upper bound, giving 0 to 99, so values
                // below 25 make a 25 in 100 chance of humming per walk.
                int randomance = UnityEngine.Random.Range(0, 100);
                if (randomance < 25)
                {
                    PlayVillagerSound(eventVillagerHumming, villager);
                }
                break;
            case "Idle":
                break;
        }
    }
    
    void PlayVillagerSound(string eventName, Transform villager)
    {
        audioplayer.PlaySoundOnce(eventName, villager);
    }
    
    void StopAllVillagerSounds(Transform villager)
    {
        audioplayer.StopSoundOnObject(villager, eventVillagerBuilding);
    }
    
    void StopSound(string sound)
    {
        audioplayer.StopSound(sound);
    }
}
