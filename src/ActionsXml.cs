/*
 * The root of the actions data file (XML/actions/actions) that ActionManager reads: the list of
 * every action the game knows.
 */
using System.Collections.Generic;

[System.Serializable]
public class ActionsXml {
	/// <summary>
	/// Every action, one ActionXml an element.
	/// </summary>
	public List<ActionXml> actions = new List<ActionXml>();
}
