/*
 * A component that owns a set of named timers. It updates every timer each frame and saves and
 * loads them as key/timer pairs through TimerBankXml.
 */
using System.Collections.Generic;

public class TimerBank : BaseBehaviour, IXmlStorable<TimerBankXml>
{
    private Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

    protected void Update()
    {
        // All timers are updated every frame, whether started or not. Timer.Update ignores timers
        // that are not started.
        foreach (KeyValuePair<string, Timer> pair in timers)
        {
            pair.Value.Update();
        }
    }

    public bool AddTimer(string timerName, Timer timer, bool start = false)
    {
        // A duplicate name returns false, keeps the existing timer, and does not start either
        // timer.
        if (!timers.ContainsKey(timerName))
        {
            timers.Add(timerName, timer);
        }
        else
        {
            return false;
        }

        if (start)
        {
            timer.Start();
        }

        return true;
    }

    public Timer GetTimer(string timerName)
    {
        // Returns null for an unknown name. Callers check for null instead of catching an
        // exception.
        return timers.ContainsKey(timerName) ? timers[timerName] : null;
    }

    public void RemoveTimer(string timerName)
    {
        timers.Remove(timerName);
    }

    public void ClearTimers(bool onlyFinished = false)
    {
        if (!onlyFinished)
        {
            timers.Clear();
        }
        else
        {
            // The keys are collected first because removing entries while enumerating the
            // dictionary would throw.
            List<string> removalList = new List<string>();
            foreach (KeyValuePair<string, Timer> pair in timers)
            {
                if (pair.Value.Finished)
                {
                    removalList.Add(pair.Key);
                }
            }

            foreach (string timerName in removalList)
            {
                RemoveTimer(timerName);
            }
        }
    }

    public void Load(TimerBankXml xml)
    {
        if (xml == null)
        {
            // A null xml leaves the current timers untouched.
            return;
        }
        timers.Clear();

        foreach (TimerBankXml.TimerPair pair in xml.timers)
        {
            // Loaded timers have no callbacks, so their owners must rebind OnFire.
            timers[pair.key] = new Timer(pair.value);
        }
    }

    public TimerBankXml Save(TimerBankXml xml = null)
    {
        if (xml == null)
        {
            xml = new TimerBankXml();
        }

        foreach (KeyValuePair<string, Timer> pair in timers)
        {
            // The pairs are appended, so any pairs already in a passed-in xml are kept.
            xml.timers.Add(new TimerBankXml.TimerPair { key = pair.Key, value = pair.Value.Save() });
        }

        return xml;
    }
}

/// <summary>
/// Serialized form of a TimerBank, with the dictionary stored as a list of key/value pairs.
/// </summary>
public class TimerBankXml
{
	[System.Serializable]
	public class TimerPair { public string key; public TimerXml value; }
	public List<TimerPair> timers = new List<TimerPair>();
}

/// <summary>
/// Plain fields that mirror Timer's state. The callback is not included.
/// </summary>
public class TimerXml
{
    public float elapsed;
    public float duration;
    public float speedMultiplier;
    public bool repeating;
    public bool started;
    public bool finished;
    public bool paused;
}
