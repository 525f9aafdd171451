using UnityEngine;

/// <summary>
/// Holds, as public fields on a scene component, Inspector-set file names for each kind of game
/// data plus three tag strings.
/// </summary>
public class XmlPaths : BaseBehaviour {
    public string tilesXmlPath;
    public string villagersXmlPath;
    public string challengesXmlPath;
    public string requestXmlPath;
	public string playerXmlPath;
	public string cloudXmlPath;
	public string preferenceXmlPath;
	public string resourceXmlPath;
	public string timestampXmlPath;
    public string tutorialsXmlPath;
	public string mapTag;
	public string mobsTag;
	public string requestsTag;
    public string floatingRequestsXmlPath;
}
