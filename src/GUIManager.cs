/*
 * Runs the menu scene HUD: the level and XP display, audio and language preferences, and input
 * blocking. ResourceManager changes drive it: a level change updates CurrentLevel and its labels,
 * and an XP change starts XpLerpEnumerator. That coroutine animates the bar and, once XP reaches
 * the level threshold, calls LevelUp and subtracts the threshold from XP. Preferences are applied
 * once from PersistenceController and handed back by GetPreferences. Cloud and camera drags toggle
 * the CanvasGroup so buttons ignore input while dragging.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Class used to control the GUI in the Menu scene
/// </summary>
public class GUIManager : Singleton<GUIManager>
{
    #region References from Unity

    /// <summary>
    /// XPPerLevel[n - 1] is the XP threshold for level n, and the array length acts as the top
    /// level at which XP tracking stops.
    /// </summary>
    [SerializeField]
    private float[] XPPerLevel;

    [SerializeField]
    private int miraclePowerOnLevelUp = 5;

    [SerializeField]
    private float XpLerpTime = 2f;

    #endregion

    #region References from editor

    private Slider XPSlider;
    private Text currentXp;
    private Text xpToNextLevel;
    private Slider effectSlider;
    private Slider musicSlider;
    private Text levelText;

    /// <summary>
    /// True if the current Xp lerp is leveling up the player
    /// </summary>
    private bool isLevelingUp;

    /// <summary>
    /// The setter also refreshes the label and the slider maximum, so the value must lie between 1
    /// and XPPerLevel.Length; for example, level 3 sets maxValue to XPPerLevel[2].
    /// </summary>
    public int CurrentLevel 
    {
        get
        {
            return currentLevel;
        }
        private set
        {
            currentLevel = value;
            levelText.text = value.ToString();
            XPSlider.maxValue = XPPerLevel[value - 1];
        }
    }

    [SerializeField]
    private GameObject blockRaycast;

    #endregion

    private int currentLevel;

    [HideInInspector]
    public float effectVolume;
    [HideInInspector]
    public float musicVolume;
    [HideInInspector]
    public string currentLanguage;

    private Preference language;

    protected override void Awake()
    {
        base.Awake();
        
        // These child paths are relative to this transform, and Awake throws if any of them is
        // missing from the hierarchy.
        XPSlider = transform.Find("XPBarBackground/XPBar").GetComponent<Slider>();
        currentXp = transform.Find("XPBarBackground/XPBar/CurrentXpText").GetComponent<Text>();
        xpToNextLevel = transform.Find("XPBarBackground/XPBar/XpToLevelUpText").GetComponent<Text>();
        levelText = transform.Find("LevelPanel/LevelText").GetComponent<Text>();

        // Of these subscriptions, only the preferences handler removes itself later.
        Singleton<PersistenceController>.Instance.PreferencesLoaded += OnPreferencesLoaded;
        Singleton<ResourceManager>.Instance.ResourceChanged += OnResourceChanged;
        Singleton<CloudManager>.Instance.OnCloudDraggedChanged += DisableGUIOnCloudDragged;
        Singleton<CloudManager>.Instance.OnCloudReleasedOnTile += EnableGUIOnCloudReleased;
        Singleton<CameraManager>.Instance.IsCameraDraggedChanged += GUIOnCameraDragged;
    }

    public void LevelUp()
    {
        // This adds one level to the level resource; the level and XP labels that follow are built
        // from currentLevel.
        Singleton<ResourceManager>.Instance.AddResource(Resource.levelName , 1, false);
        xpToNextLevel.text = "/" + XPPerLevel[currentLevel - 1];

        if (CurrentLevel == 2)
        {
            Singleton<ShopMenu>.Instance.SpawnCloud(0);
        }

        if (CurrentLevel == 5)
        {
            // At level 5 the XP label is set to one below that level's threshold.
            currentXp.text = (XPPerLevel[currentLevel - 1] - 1).ToString();
            xpToNextLevel.text = "/" + XPPerLevel[currentLevel - 1];
        }

        AddMiraclePowerOnLevelUp(miraclePowerOnLevelUp);
    }

    public void OnResourceChanged(Resource oldResource, Resource newResource)
    {
        // Once the top level is reached, every later resource change, XP included, is ignored.
        if(CurrentLevel >= XPPerLevel.Length)
        {
            return;
        }
        
        // A level amount above the array length is ignored, so CurrentLevel never indexes past
        // XPPerLevel.
        if (newResource.Name.Equals(Resource.levelName) && newResource.Amount <= XPPerLevel.Length)
        {
            CurrentLevel = newResource.Amount;
            xpToNextLevel.text = "/" + XPPerLevel[currentLevel - 1];
            
            if (CurrentLevel >= XPPerLevel.Length)
            {
                // At the top level both labels show the previous level's threshold; with five
                // entries, level 5 shows XPPerLevel[3] / XPPerLevel[3].
                currentXp.text = (XPPerLevel[currentLevel - 2]).ToString();
                xpToNextLevel.text = "/" + XPPerLevel[currentLevel - 2];
            }
        }
        if (newResource.Name.Equals(Resource.xpName) && CurrentLevel < XPPerLevel.Length)
        {
            // Every XP change starts its own coroutine, animating from the old amount to the new
            // one.
            StartCoroutine(XpLerpEnumerator(oldResource.Amount, newResource.Amount));
        }
    }

    #region Preferences

    public void OnPreferencesLoaded(List<Preference> preferenceList)
    {
        

        // The handler unsubscribes whether or not the list had entries, so only the first load is
        // ever applied.
        if (preferenceList == null || preferenceList.Count <= 0)
        {
            DebugLog("The loaded preference list is empty!");
        }
        else
        {
            foreach (Preference preference in preferenceList)
            {
                UpdatePreference(preference);
            }
        }

        Singleton<PersistenceController>.Instance.PreferencesLoaded -= OnPreferencesLoaded;
    }

    /// <summary>
    /// Returns a list with the preferences that the GuiController knows
    /// </summary>
    public List<Preference> GetPreferences()
    {
        List<Preference> result = new List<Preference>();
        Preference effectPreference = new Preference(Preference.soundVolumeName, effectVolume, true);
        Preference musicPreference = new Preference(Preference.musicVolumeName, musicVolume, true);

        // The language is stored in the Volume field as 1 for "da" and 0 for anything else, which
        // UpdatePreference reads back.
        if (currentLanguage == "da")
        {
            language = new Preference(Preference.languageName, 1, true);
        }
        else
        {
            language = new Preference(Preference.languageName, 0, true);
        }

        result.Add(effectPreference);
        result.Add(musicPreference);
        result.Add(language);

        return result;
    }

    /// <summary>
    /// Updates the corresponding preferences in the GUIManager
    /// </summary>
    /// <param name="preference"></param>
    public void UpdatePreference(Preference preference)
    {
        if (preference.Name == Preference.soundVolumeName)
        {
            effectVolume = preference.Volume;
        }
        else if (preference.Name == Preference.musicVolumeName)
        {
            musicVolume = preference.Volume;
        }
        else if(preference.Name == Preference.languageName)
        {
            // A volume of 1 selects "da" and 0 selects "en"; any other value only logs an error
            // and leaves the language unchanged.
            if(preference.Volume == 1)
            {
                currentLanguage = "da";
                LanguageManager.Instance.ChangeLanguage("da");
            }
            else if(preference.Volume == 0)
            {
                currentLanguage = "en";
                LanguageManager.Instance.ChangeLanguage("en");
            }
            else
            {
                DebugLogError("Language not defined " + preference.Volume + " " + preference.Name);
            }
        }
        else
        {
            DebugLog("Preference not defined");
        }
    }
    #endregion

    /// <summary>
    /// Disables interaction and raycast blocking on the GUI
    /// </summary>
    public void DisableGUI()
    {
        // This requires a CanvasGroup on the same object; turning off blocksRaycasts lets touches
        // pass through the HUD.
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void EnableGUI()
    {
        GetComponent<CanvasGroup>().interactable = true;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    /// <summary>
    /// Disables the buttons on the GUI when dragging a cloud, so that the buttons do not activate
    /// </summary>
    /// <param name="placeholder"></param>
    public void DisableGUIOnCloudDragged(Transform placeholder)
    {
        DisableGUI();
    }

    /// <summary>
    /// Re-enables the buttons on the GUI when releasing a cloud, so that the buttons can activate
    /// </summary>
    /// <param name="placeholder"></param>
    /// <param name="tilePlaceholder"></param>
    public void EnableGUIOnCloudReleased(Transform placeholder, Tile tilePlaceholder)
    {
        EnableGUI();
    }

    /// <summary>
    /// Enable or disable gui when dragging the terrain
    /// </summary>
    /// <param name="active"></param>
    public void GUIOnCameraDragged(bool active)
    {
        // The bool argument is not used; the current drag state is read from CameraManager.
        if (Singleton<CameraManager>.Instance.IsCameraDragged)
        {
            DisableGUI();
        }
        else
        {
            EnableGUI();
        }
    }

    /// <summary>
    /// Co-routine that increases the slider value over time and the text gained from the previous state of the slider.
    /// If the target XP reaches the amount needed for the current level the player levels up.
    /// </summary>
    public IEnumerator XpLerpEnumerator(float pastXp, float targetXp)
    {
        float startTime = Time.time;

        // The animation lasts at most XpLerpTime seconds; each frame the lerp fraction is elapsed
        // time divided by XpLerpTime.
        while (Time.time < startTime + XpLerpTime)
        {
            // Right after a level up the bar restarts from 0 instead of pastXp, and this branch
            // runs the full duration without the early exit.
            if (isLevelingUp)
            {
                float currentValue = Mathf.Lerp(0f, targetXp, (Time.time - startTime) / XpLerpTime);

                XPSlider.value = currentValue;
                int textValue = (int)currentValue;
                currentXp.text = textValue.ToString();
            }
            else
            {
                float currentValue = Mathf.Lerp(pastXp, targetXp, (Time.time - startTime) / XpLerpTime);

                XPSlider.value = currentValue;
                int textValue = (int)currentValue;
                currentXp.text = textValue.ToString();

                // The animation stops early once the bar is full, leaving the level check below to
                // handle it.
                if (XPSlider.value >= XPSlider.maxValue)
                {
                    break;
                }
            }
            yield return null;
        }

        isLevelingUp = false;

        // Worked example: at level 1 with a threshold of 100, XP rising to 120 calls LevelUp. Once
        // the level has become 2, XPPerLevel[currentLevel - 2] is 100, which is subtracted. The
        // resulting XP change starts another lerp with isLevelingUp set, animating from 0 to 20.
        if (targetXp >= XPPerLevel[CurrentLevel - 1])
        {
            isLevelingUp = true;
            LevelUp();

            // To ensure that Xp overload is placed as the new resource value
            if (CurrentLevel <= 5)
            {
                Singleton<ResourceManager>.Instance.AddResource(Resource.xpName, -((int)XPPerLevel[currentLevel - 2]), false);
            }
        }

        // The final label is read from the XP resource, so it reflects any subtraction made above.
        currentXp.text = Singleton<ResourceManager>.Instance.GetResource("XP").Amount.ToString();
    }

    private void AddMiraclePowerOnLevelUp(int amount)
    {
        Singleton<ResourceManager>.instance.AddResource("MiraclePower", amount, false);
    }
}
