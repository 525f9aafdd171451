/*
 * Writes game log messages as an HTML page under the persistent data path, replacing any earlier
 * file. Awake opens the file and writes the script and stylesheet links, one filter button per
 * message type and a header line, then starts the clock. Each later message becomes a timestamped
 * line with a STACK link, followed by a matching preformatted stack trace. OnDestroy writes a last
 * line and closes the file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class HtmlLogger : Singleton<HtmlLogger>
{
	public static readonly string hideTraceFunctionName = "Hide";
	public static readonly string hideClassFunctionName = "HideClass";
	
	[SerializeField] private string path = "Logs/";
	[SerializeField] private string filename = "log";
	
	[SerializeField] private string[] messageTypes;

	private Stopwatch stopwatch = new Stopwatch();
	
	private StreamWriter logFile;
	private long traceNumber = 0;
	
	#region Public Interface
	protected override void Awake()
	{
		base.Awake();
		logFile = new StreamWriter(Application.persistentDataPath + "/" + filename + ".html", false);
		// Each line reaches disk as soon as it is written, so the log can be read while the game
		// is still running.
		logFile.AutoFlush = true;

		WriteHtmlHeader();
		WriteButtons();
		WriteLogHeader();

		// The clock starts after the header, so timestamps count seconds from the end of Awake's
		// setup.
		stopwatch.Start();
		
		DebugLog("Logging started.");
	}
	protected override void OnDestroy()
	{
		DebugLog("Logging ended.");
		logFile.Close();
		base.OnDestroy();
	}
	public void Log(object message, string messageType)
	{
		LogToHtml(message.ToString(), "p", messageType);
	}
	public void LogWarning(object message)
	{
		LogToHtml(message.ToString(), "p", "warning");
	}
	public void LogError(object message)
	{
		LogToHtml(message.ToString(), "p", "error");
	}
	public void LogException(object message)
	{
		LogToHtml(message.ToString(), "p", "exception");
	}
	#endregion
	
	protected virtual void WriteLogHeader()
	{
		// Time and trace are turned off here, so the header has neither and does not use up a
		// trace number.
		LogToHtml(DateTime.Now.ToString() + ", " + Application.platform + ", Unity " + Application.unityVersion, "h1", "date", false, false);
	}

	protected void LogToHtml(string text, string tag, string messageType, bool showTime = true, bool showTrace = true)
	{
		text = text.Replace("\n", "<br />");
		
		// The STACK link is made before the trace line is written and before the counter moves, so
		// both carry the same name, such as "trace3".
		LogLine(text, tag, messageType, (showTime) ? (GetTimestampTag()) : null, (showTrace) ? (GetTraceTag()) : null);
		
		if (showTrace)
		{
			LogLine(Environment.StackTrace, "pre", GetTraceName(), null, null, "id");
			traceNumber += 1;
		}
	}
	
	protected void LogLine(string text, string tag, string messageType, string timeTag, string traceTag, string classAttribute = "class")
	{
		// LogWarning("low") at 1.5 s with traceNumber 3 writes a p with class "warning" holding
		// the time span, the STACK link for trace3 and "low"; the trace line that follows uses tag
		// pre and id "trace3".
		string template = "<{0} {1}=\"{2}\">{3}{4} {5}</{0}>"; // <tag class|id="type">time trace text</tag>
		logFile.WriteLine(string.Format(template, tag, classAttribute, messageType, (timeTag != null) ? timeTag : string.Empty, (traceTag != null) ? traceTag : string.Empty, text));
	}
	
	protected string GetTimestampTag()
	{
		return string.Format("<span class=\"time\">{0:F6}s</span>", stopwatch.Elapsed.TotalSeconds);
	}
	
	protected string GetTraceTag()
	{
		return string.Format("<a onclick=\"{0}('{1}')\">STACK</a>", hideTraceFunctionName, GetTraceName());
	}

	protected string GetTraceName()
	{
		return "trace" + traceNumber;
	}
	
	protected void WriteHtmlHeader()
	{
		// Write out all headcode here
		logFile.WriteLine("<script language=\"javascript\" src=\"" + filename + ".js\"></script>");
		logFile.WriteLine("<link rel=\"stylesheet\" type=\"text/css\" href=\"" + filename + ".css\" />\n");
	}
	
	protected void WriteButtons()
	{
		logFile.WriteLine("<div class=\"header\">");
		
		foreach (string type in messageTypes)
		{
			logFile.WriteLine(MessageTypeToButtonTag(type));
		}
		
		logFile.WriteLine("<br />");
		logFile.WriteLine("</div>\n");
	}
	
	protected string MessageTypeToButtonTag(string type)
	{
		// The type "Warning" gives class "warning button" and onclick HideClass('warning'), which
		// matches lines written with the lower-case type as their class.
		return string.Format("<input type=\"button\" value=\"{0}\" class=\"{1} button\" onclick=\"{2}('{1}')\" />", type, type.ToLower(), hideClassFunctionName);
	}
}
