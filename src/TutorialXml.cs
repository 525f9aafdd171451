/*
 * Turns saved tutorial data back into a live game object: Create makes an object named after the
 * tutorial, places it under the TutorialController singleton, and loads this data into a new
 * Tutorial component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class TutorialXml {
	public string name;

	public int currentStep;
	/// <summary>
	/// These attributes let this one field hold any of the listed trigger subclasses, each written
	/// under its own element name.
	/// </summary>
	[XmlElement(typeof(TutorialTimeTriggerXml)),XmlElement(typeof(TutorialResourceTriggerXml)),XmlElement(typeof(TutorialTriggerXml)),XmlElement(typeof(TutorialCloudReleasedTriggerXml))] public TutorialTriggerXml trigger;
	public List<TutorialStepXml> steps;

	public bool enqueued;
	public TutorialStage stage;

	public TutorialXml() {

	}

	public Tutorial Create() {
		GameObject tutorialObject = new GameObject(name);
		tutorialObject.transform.SetParent(Singleton<TutorialController>.Instance.transform);
		Tutorial tutorial = tutorialObject.AddComponent<Tutorial>();
		tutorial.Load(this);
		return tutorial;
	}
}
