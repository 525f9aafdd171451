/*
 * Collects timestamped gameplay events in a static list and periodically posts them to a remote
 * server as a CSV attachment. GatherData adds one CSVStructure per event, and Start launches
 * AutoUpload, which starts Upload every timeBetweenUploads seconds. Upload builds a header line
 * plus one line per event, and after a response with no error it removes only the events it sent,
 * so events added while the request was pending wait for the next upload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;

public class CSVStructure
{

	private string eventName;
	private string type;
	private string value;
    private DateTime timeStamp = new DateTime();

    public CSVStructure(string eventName, string type, string value, DateTime timeStamp) {
		this.eventName = eventName;
		this.type = type;
		this.value = value;
		this.timeStamp = timeStamp;

	}

    public string ColoumnNames() {
        return "Event Name, Type, Value, Time stamp";
    }

	public override string ToString(){
		// Fields are joined by a comma and a space with no quoting, so a value that contains a
		// comma adds an extra column; the timestamp is written day-month-year with 24-hour time.
		return this.eventName + ", " + this.type + ", " + this.value + ", " + timeStamp.ToString("dd-MM-yyyy HH:mm:ss");
	}

}

public class DataGathering : Singleton<DataGathering> {

	// Time between each auto upload
	[SerializeField]
	private float timeBetweenUploads = 20f;

	// List that contains all the events
	private static List<CSVStructure> csv = new List<CSVStructure>();

    protected override void Awake(){
        base.Awake();
    }

	protected void Start () {
		StartCoroutine(AutoUpload());

	}

	void Update () {}

	// Adds the data to the csv collection
	public void GatherData(string eventName, string type, string value) {
        csv.Add(new CSVStructure(eventName, type, value, System.DateTime.Now));
	}

	public IEnumerator AutoUpload() {
		while (true) {
			yield return new WaitForSeconds(timeBetweenUploads);
			StartCoroutine(Upload());
		}
	}
	
	// Uploads the data to the server
	public IEnumerator Upload() {
		DebugLog("csv.count: " + csv.Count);

		if (csv.Count > 0) {
			DateTime uploadDate = System.DateTime.Now;

			string path = Application.persistentDataPath + "/" + uploadDate.ToString("dd-MM-yyyy HH-mm-ss") + ".csv";
            
			// The copy is taken before yielding so that the later removal affects only the events
			// sent in this request.
			List<CSVStructure> uploaded = new List<CSVStructure>(csv);
			StringBuilder textToUpload = new StringBuilder ();
			textToUpload.AppendLine (csv[0].ColoumnNames());
			foreach (CSVStructure s in csv)
				textToUpload.AppendLine (s.ToString ());
			
			// ASCII encoding turns any non-ASCII character into a question mark.
			byte[] dataToUpload = Encoding.ASCII.GetBytes (textToUpload.ToString ());
			
			WWWForm form = new WWWForm();
			form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);
			form.AddBinaryData ("uploadFile", dataToUpload, uploadDate.ToString("dd-MM-yyyy HH-mm-ss") + ".csv");
			
			WWW w = new WWW("http://stats.example/uploadHeatmap.php", form);
			yield return w;
			
			if (w.isDone && string.IsNullOrEmpty(w.error)) {
				DebugLog("Uploading Complete");
                // CSVStructure does not override Equals, so Contains compares references and
                // removes exactly the objects in the copy.
                csv.RemoveAll(uploaded.Contains);
                System.IO.File.Delete(path);
			}
		}
	}
}
