/*
 * Moves one tutorial step through Inactive, Pre, Action and Post. Activate locks the listed player
 * actions, starts the trigger and shows the first pre slide. OnClick advances the slides; after
 * the last one the step waits in Action for the trigger or, with no trigger or a blank one, goes
 * straight to the post slides. The trigger's event calls OnValidAction, which destroys the action
 * object and starts the post slides, and passing the last post slide raises Done; the tutorial then
 * deactivates the step, which gives its rewards.
 * Load and Save keep state and currentSlide so Resume can redraw the same point, and language
 * changes redraw the current slide.
 */
using System.Linq;
using SmartLocalization;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines a step in a tutorial. Has pre and post info slides, a action phase with an action prefab.
/// Also, action restrictions and rewards are included.
/// </summary>
public class TutorialStep : IXmlStorable<TutorialStepXml>
{

	/// <summary>
	/// Possible tutorial step states.
	/// </summary>
	public enum TutorialStepState
	{
		Inactive,
		Pre,
		Action,
		Post
	}

	TutorialStepState _state;               // Current state of the step
	List<TutorialInfoSlide> preSlides;      // Materials for slide 1
	List<TutorialInfoSlide> postSlides;     // Materials for post slide
	TutorialStepTrigger trigger;            // A trigger that will cause step advancement
	List<TutorialStepReward> rewards;       // Rewards for preformed action
	List<string> restrictedActions;         // Restricted actions from user
	/// <summary>
	/// -1 means no slide shown yet. Each advancing PreSlide or PostSlide call increments before
	/// indexing, so the first call shows index 0. The same counter serves pre and post slides and
	/// is reset to -1 between them.
	/// </summary>
	int currentSlide = -1;                  // Current slide
	GameObject actionPrefab;                // Action to be performed
	/// <summary>
	/// Kept so OnValidAction can destroy the instance once the action is done.
	/// </summary>
	GameObject actionObject;                // Spawned instance of the action prefab
	public Tutorial tutorial;               // Reference for parent GameObject
	bool reactToClicks = true;              // Do we react to clicks, or ignore them?
	/// <summary>
	/// Set whenever a slide is shown; OnClick measures against it to drop clicks that come within
	/// slideChangeThreshold seconds.
	/// </summary>
	System.DateTime slideChangedTime;       // when the slide was last updated
	double slideChangeThreshold = 0.1;      // 100 millisecond buffer between slide changes
	/// <summary>
	/// When true, the last pre slide stays on screen, without button or background, while the
	/// player performs the action.
	/// </summary>
	bool showSlideDuringAction = true;      // do we show the slide during the action step?

	/// <summary>
	/// Raised once the player clicks past the last post slide; with no post slides it fires as soon
	/// as PostSlide first runs.
	/// </summary>
	public event System.Action Done;        // The done Action

	public TutorialStep() { }

	public TutorialStep(TutorialStepXml xml)
	{
		Load(xml);
	}

	/// <summary>
	/// Builds a fresh step in Inactive state. The action prefab is loaded from Resources by name
	/// right away, and a null or empty name means no action object is ever spawned. The trigger is
	/// set separately through SetTrigger.
	/// </summary>
	public TutorialStep(List<TutorialInfoSlide> preSlides, List<TutorialInfoSlide> postSlides, List<TutorialStepReward> rewards, List<string> restrictedActions, string actionPrefabName, bool showSlideDuringAction = true)
	{
		currentSlide = -1;
		State = TutorialStepState.Inactive;
		this.preSlides = preSlides;
		this.postSlides = postSlides;
		this.rewards = rewards;
		this.restrictedActions = restrictedActions;
		ActionPrefabName = actionPrefabName;
		actionPrefab = !string.IsNullOrEmpty(ActionPrefabName) ? Resources.Load<GameObject>(ActionPrefabName) : null;
		this.showSlideDuringAction = showSlideDuringAction;
	}

	/// <summary>
	/// Gets the tutorial step state.
	/// </summary>
	/// <value>The tutorial step state.</value>
	public TutorialStepState state
	{
		get {
			return _state;
		} private set {
			_state = value;
		}
	}

	TutorialStepState State
	{
		set {
			state = value;
		}
	}

	/// <summary>
	/// Sets the trigger of the step.
	/// </summary>
	/// <param name="trigger">Trigger, that will cause advancement.</param>
	public void SetTrigger(TutorialStepTrigger trigger)
	{
		this.trigger = trigger;
	}

	/// <summary>
	/// Activates the tutorial step.
	/// </summary>
	public void Activate()
	{
		reactToClicks = false;                          // Do not react to clicks yet, need time to listen up for others.
		currentSlide = -1;
		state = TutorialStepState.Pre;
		RestrictActions(true);                     // Restrict the actions
		ActivateTrigger();
		// Example with three pre slides, an action trigger and showSlideDuringAction: this call
		// shows slide 0, two clicks show slides 1 and 2, and showing slide 2 also switches to
		// Action. With no pre slides the step enters Action at once without showing a slide.
		PreSlide(true);                                 // Show thy initial slide
		// The coroutine runs on the parent tutorial, so tutorial must be assigned before Activate.
		// Clicks come back only after this frame ends, so a click handled later in the same frame
		// cannot skip the first slide.
		tutorial.StartCoroutine( DelayedSetReactToClicks(true)); // put that back now
		// Removed again in Deactivate. The handler receives the language manager, which
		// RefreshCurrentSlide uses to tell a language change from a resume.
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += new SmartLocalization.ChangeLanguageEventHandler(RefreshCurrentSlide);	//listen up for languageChangeEvent
	}

	/// <summary>
	/// Resumes the tutorial step - loads in information from a previous step to get the slides ready to go
	/// </summary>
	public void Resume()
	{
		// Relies on the state and currentSlide restored by Load; unlike Activate it does not reset
		// them or delay clicks, and it redraws the saved point instead of advancing.
		RestrictActions(true);                     // Restrict the actions
		ActivateTrigger();
		// Null marks this as a resume, so in Action the action object is spawned again.
		RefreshCurrentSlide(null);                      // Show whatever slide you are on.
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += new SmartLocalization.ChangeLanguageEventHandler(RefreshCurrentSlide);	//listen up for more changes
	}

	/// <summary>
	/// Redraws without advancing: Pre and Post re-show the slide at currentSlide, and Action
	/// re-shows the last pre slide in its action-phase look.
	/// </summary>
	void RefreshCurrentSlide(SmartLocalization.LanguageManager languageManager)
	{
		switch(this.state)
		{
			
		case TutorialStepState.Action:
			if	(	this.preSlides != null					// Are there pre slides to load
				&& 	this.preSlides.Count > 0				// from the last action cycle
				&& 	this.showSlideDuringAction)				// that are meant to be shown during the action
			{
				TutorialInfoSlide currentInfoSlide = this.preSlides[this.preSlides.Count - 1];	// the last pre slide is shown during the action
				Singleton<SpeechGUI>.Instance.SetText(SmartLocalization.LanguageManager.Instance.GetTextValue(currentInfoSlide.text));
				Singleton<SpeechGUI>.Instance.SetImage(currentInfoSlide.sprite);
				Singleton<SpeechGUI>.Instance.SetVisibility(true);
				// Background and button are off, matching the look PreSlide gives this slide when
				// it enters Action early.
				Singleton<SpeechGUI>.Instance.SetBackgroundActive(false);
				Singleton<SpeechGUI>.Instance.SetButtonActive(false);
			}
			if(languageManager == null)
			{
				SpawnActionObject(); // only do this if the function was not called from a changeLanguageAction
			}
			break;
			
		case TutorialStepState.Inactive:
			break;
		
		case TutorialStepState.Post:
			this.PostSlide(false);
			break;
			
		case TutorialStepState.Pre:
			this.PreSlide(false);
			break;
			
		default:
			tutorial.DebugLogWarning("Tutorial '" + tutorial.name + "': unknown state in TutorialStep.Resume: " + this.state.ToString());
			break;
		}
	}
	
	/// <summary>
	/// Spawns the supposed action object.
	/// </summary>
	void SpawnActionObject()
	{
		// Create the tutorial action object, if something given
		if (actionPrefab != null)
		{
			// Parented under the tutorial's transform.
			actionObject = UnityEngine.Object.Instantiate(actionPrefab);
			actionObject.transform.SetParent(tutorial.transform);
		}
	}

	/// <summary>
	/// Deactivates the tutorial step.
	/// </summary>
	/// <param name="reward">If set to <c>true</c> gives a reward, if the player has succeeded theirselves in a step. False if the tutorial step is skipped.</param>
	public void Deactivate(bool reward)
	{
		// C# delegate removal compares target and method, so this new delegate removes the one
		// added in Activate or Resume.
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= new SmartLocalization.ChangeLanguageEventHandler(RefreshCurrentSlide);	//stop listening up
		state = TutorialStepState.Inactive;
		
		Singleton<SpeechGUI>.Instance.SetVisibility(false);
		// Cleared together with hiding the GUI, since ShowSlide sets it whenever a slide is up.
		InputController.UIOpen = false;

		RestrictActions(false);					// Lose the restrictions

		if (reward)
		{
			GiveRewards();
		}
	}

	/// <summary>
	/// Gets the trigger.
	/// </summary>
	/// <returns> The trigger.</returns>
	public TutorialStepTrigger GetTrigger()
	{
		return this.trigger;
	}

	/// <summary>
	/// Called when someone clicks on the SpeechGUI. Advances the slides if within a tutorial advanceable state.
	/// </summary>
	public void OnClick()
	{
		// Example: a slide shown at time t and a click at t + 0.05 s gives 0.05 < 0.1, so the
		// click is dropped; a click at t + 0.15 s advances.
		if((DateTime.UtcNow - this.slideChangedTime).TotalSeconds < this.slideChangeThreshold)
			return;	// just a 100 millisecond buffer between clicks, this prevents something which looks like a double click
		
		// Clicks in Action or Inactive do nothing; in Action only the trigger moves the step on.
		if (reactToClicks)
		{
			if (state == TutorialStepState.Pre)
			{
				PreSlide();
			}
			else if (state == TutorialStepState.Post)
			{
				PostSlide();
			}
		}
	}

	/// <summary>
	/// Activates the trigger.
	/// </summary>
	void ActivateTrigger()
	{
		if (trigger != null)
		{
			// Listen to the action in the trigger 'Done'.
			trigger.Trigger += OnValidAction;
			trigger.Activate();
		}
	}

	/// <summary>
	/// Waits until the end of the current frame before storing the value.
	/// </summary>
	IEnumerator DelayedSetReactToClicks(bool value)
	{
		yield return new WaitForEndOfFrame();
		reactToClicks = value;
	}

	/// <summary>
	/// Restricts the required actions, if defined.
	/// </summary>
	/// <param name="restricted">A boolean that determines whether the actions are restricted or not.</param>
	void RestrictActions(bool restricted)
	{
		if(restrictedActions != null)
		{
			foreach(string actionName in this.restrictedActions)
			{
				// Restrict the action on the UI level
				ActionManager.Instance.ActionByName[actionName].AvailableToPlayer = !restricted;
			}
		}
		return;
	}

	/// <summary>
	/// Gives the rewards, if any have been defined.
	/// </summary>
	void GiveRewards()
	{
		foreach (var reward in rewards)
		{
			reward.Reward();
		}
	}

	/// <summary>
	/// Slides to a new slide at the pre-action state.
	/// </summary>
	void PreSlide(bool advance = true)
	{
		// advance is false when redrawing after a resume or language change, so the same slide is
		// shown again.
		if (advance)
		{
			Singleton<TutorialController>.Instance.DebugLog("Tutorial '" + tutorial.name + "'  pre-slide: " + currentSlide + " -> " + (currentSlide + 1));
			currentSlide++;
		}
		// Stamped before any branch so OnClick's debounce counts from this change.
		slideChangedTime = DateTime.UtcNow;

		// Early Action: the last pre slide is reached, there is a real trigger and the slide
		// should stay visible. Example with three slides: currentSlide 2 >= 2 takes this branch,
		// and currentSlide stays on that last index.
		if (showSlideDuringAction && currentSlide >= preSlides.Count - 1 && preSlides.Count > 0 && this.trigger != null && !(this.trigger is TutorialStepBlankTrigger))
		{
			ShowSlide(preSlides[currentSlide]);
			Singleton<SpeechGUI>.Instance.SetBackgroundActive(false);
			Singleton<SpeechGUI>.Instance.SetButtonActive(false);
			InputController.UIOpen = false;

			Singleton<TutorialController>.Instance.DebugLog("Tutorial '" + tutorial.name + "' action phase (early).");
			state = TutorialStepState.Action;

			// Create the tutorial action object, if something given
			SpawnActionObject();
			return;
		}

		// Check whether there are more pre-slides
		if (currentSlide >= preSlides.Count)
		{
			currentSlide = -1;	// Preparing for the next slide
			Singleton<SpeechGUI>.Instance.SetVisibility(false);

			// No trigger, or a blank one, means nothing to wait for, so Action is skipped.
			if (trigger == null || this.trigger is TutorialStepBlankTrigger)
			{
				Singleton<TutorialController>.Instance.DebugLog("Switching to post-slides in tutorial '" + tutorial.name + "'.");
				
				// No action required, move to the post-slides
				state = TutorialStepState.Post;
				// currentSlide is already -1 here, so this shows post slide 0.
				PostSlide();
			}
			else
			{
				Singleton<TutorialController>.Instance.DebugLog("Tutorial '" + tutorial.name + "' action phase.");
				state = TutorialStepState.Action;

				// Create the tutorial action object, if something given
				SpawnActionObject();
			}
		}
		else
		{
			TutorialInfoSlide currentInfoSlide = preSlides[currentSlide];
			ShowSlide(currentInfoSlide);
		}
	}

	/// <summary>
	/// Slides to a new slide in the post-action state.
	/// </summary>
	void PostSlide(bool advance = true)
	{
		if (advance)
		{
			Singleton<TutorialController>.Instance.DebugLog("Tutorial '" + tutorial.name + "' post-slide: " + currentSlide + " -> " + (currentSlide + 1));
			currentSlide++;
		}
		slideChangedTime = DateTime.UtcNow;

		// Check whether there are more post-slides
		if (currentSlide >= postSlides.Count)
		{
			Singleton<TutorialController>.Instance.DebugLog("Tutorial '" + tutorial.name + "' step done.");

			// Done, back to normal
			Singleton<SpeechGUI>.Instance.SetVisibility(false);
			InputController.UIOpen = false;

			if (Done != null)
			{
				Done();
			}
		}
		else
		{
			TutorialInfoSlide currentInfoSlide = postSlides[currentSlide];
			ShowSlide(currentInfoSlide);
		}
	}

	/// <summary>
	/// Shows the given slide.
	/// </summary>
	/// <param name="slide">Slide to be shown.</param>
	void ShowSlide(TutorialInfoSlide slide)
	{
		// slide.text is used as a localization key and looked up in the current language each
		// time, which is why a language change only needs a redraw.
		Singleton<SpeechGUI>.Instance.SetText(SmartLocalization.LanguageManager.Instance.GetTextValue(slide.text));
		Singleton<SpeechGUI>.Instance.SetImage(slide.sprite);
		Singleton<SpeechGUI>.Instance.SetButtonActive(true);
		Singleton<SpeechGUI>.Instance.SetBackgroundActive(true);
		Singleton<SpeechGUI>.Instance.SetVisibility(true);
		// Set while a clickable slide is up; cleared when the GUI is hidden or the action phase
		// begins.
		InputController.UIOpen = true;
	}

	/// <summary>
	/// Method that is called once a valid action has been completed.
	/// </summary>
	internal void OnValidAction()
	{
		// Trigger events outside Action are ignored, for example an action finished while the pre
		// slides are still showing.
		if (state == TutorialStepState.Action)
		{
			// Destroy the "action" object
			UnityEngine.Object.Destroy(actionObject);

			// Move to the post-slides
			state = TutorialStepState.Post;
			// Reset so the following PostSlide call advances to post slide 0.
			currentSlide = -1;
			// Rewards are given once, by Deactivate when the tutorial moves past this step.
			PostSlide();	// Moving on
		}
	}

	/// <summary>
	/// Loads the specified XML file.
	/// </summary>
	/// <param name="xml">File to load information from.</param>
	public void Load(TutorialStepXml xml)
	{
		// Only data is restored here: no slide is shown and no trigger activated, and Resume later
		// reads these values to redraw the same point.
		currentSlide = xml.currentSlide;
		state = xml.state;
		ActionPrefabName = xml.actionPrefabName;
		// Only the name is stored, so the prefab is looked up again.
		actionPrefab = !string.IsNullOrEmpty(ActionPrefabName) ? Resources.Load<GameObject>(ActionPrefabName) : null;
		restrictedActions = xml.restrictedActions;
		showSlideDuringAction = xml.showPreslideDuringAction;

		// Lists are rebuilt from scratch, so loading replaces any earlier content.
		preSlides = new List<TutorialInfoSlide>();
		postSlides = new List<TutorialInfoSlide>();
		rewards = new List<TutorialStepReward>();
		foreach (var slide in xml.preSlides)
		{
			preSlides.Add(slide.Create());
		}
		foreach (var slide in xml.postSlides)
		{
			postSlides.Add(slide.Create());
		}
		foreach (var reward in xml.rewards)
		{
			rewards.Add(reward.Create());
		}
		// The xml object's Create picks the trigger subclass matching its own type (none for a step
		// saved without one); the new trigger is not activated here.
		SetTrigger(xml.trigger != null ? xml.trigger.Create() : null);
	}

	/// <summary>
	/// Saves the current state to XML.
	/// </summary>
	/// <param name="xml">Save file to add information to.</param>
	/// <returns>The possibly modified save file.</returns>
	public TutorialStepXml Save(TutorialStepXml xml = null)
	{
		if (xml == null)
		{
			xml = new TutorialStepXml();
		}
		xml.currentSlide = currentSlide;
		xml.state = state;
		xml.actionPrefabName = ActionPrefabName;
		// Called without xml, so each trigger subclass creates its own matching xml type.
		xml.trigger = trigger != null ? trigger.Save() : null;
		xml.restrictedActions = restrictedActions;
		xml.showPreslideDuringAction = showSlideDuringAction;

		// Capacities match the source counts so the lists fill without resizing.
		xml.preSlides = new List<TutorialInfoSlideXml>(preSlides.Count);
		xml.postSlides = new List<TutorialInfoSlideXml>(postSlides.Count);
		xml.rewards = new List<TutorialStepRewardXml>(rewards.Count);

		foreach (var slide in preSlides)
		{
			xml.preSlides.Add(slide.Save());
		}
		foreach (var slide in postSlides)
		{
			xml.postSlides.Add(slide.Save());
		}
		foreach (var reward in rewards)
		{
			xml.rewards.Add(reward.Save());
		}

		return xml;
	}

	/// <summary>
	/// Gets the name of the action prefab.
	/// </summary>
	/// <value>The name of the action prefab.</value>
	public string ActionPrefabName { get; private set;
	}
}
