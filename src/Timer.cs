/*
 * A countdown that Update advances by scaled time and that calls OnFire when Elapsed reaches
 * Duration. A one-shot timer stops and is marked Finished. A repeating timer carries the extra
 * time over. All state except the callback round-trips through TimerXml, so a loaded timer needs
 * OnFire assigned again.
 */
using System;

public class Timer : IXmlStorable<TimerXml>
{
    public Timer() { }
    public Timer(TimerXml xml) { Load(xml);  }
    public Timer(System.Action onFire, float duration, float multiplier = 1, bool repeating = false)
    {
        this.OnFire = onFire;
        this.Elapsed = 0;
        this.Duration = duration;
        this.SpeedMultiplier = multiplier;
        this.Repeating = repeating;
        this.Started = false;
        this.Finished = false;
        this.Paused = false;
    }

    public System.Action OnFire { get; set; }
    public float Elapsed { get; private set; }
    public float Duration { get; private set; }
    public float SpeedMultiplier { get; private set; }
    public bool Repeating { get; set; }

    public bool Started { get; private set; }
    public bool Finished { get; private set; }
    public bool Paused { get; private set; }

    public virtual void Start()
    {
        // Calling Start on a running timer does nothing.
        if (Started)
        {
            return;
        }

        // Unless the timer is paused, starting resets the elapsed time to zero.
        if (!Paused)
        {
            Elapsed = 0f;
        }
        Started = true;
    }

    public virtual void Stop()
    {
        Started = false;
        Paused = false;
    }

    public virtual void Update()
    {
        if (Started)
        {
            // The step uses TimeManager.deltaTime, so during offline simulation one update can add
            // a large simulated interval.
            Elapsed += SpeedMultiplier * TimeManager.deltaTime;
            // The loop lets one large step fire more than once. Example: with Duration 30 and a
            // step of 100, a repeating timer fires 3 times and keeps 10, while a one-shot timer
            // fires once and Stop ends the loop.
            while (Started && Elapsed >= Duration)
            {
                Fire();
            }
        }
    }

    protected void Fire()
    {
        // The state is updated before OnFire runs, so a callback that restarts or stops the timer
        // sees the post-fire state.
        if (!Repeating)
        {
            Stop();
            Finished = true;
        }
        else
        {
            Elapsed -= Duration;
        }

        if (OnFire != null)
        {
            OnFire();
        }
    }

    public void Load(TimerXml xml)
    {
        // OnFire is not restored here, so its owner must assign it again.
        Elapsed = xml.elapsed;
        Duration = xml.duration;
        SpeedMultiplier = xml.speedMultiplier;
        Repeating = xml.repeating;
        Started = xml.started;
        Finished = xml.finished;
        Paused = xml.paused;
    }

    public TimerXml Save(TimerXml xml = null)
    {
        if (xml == null)
        {
            xml = new TimerXml();
        }

        xml.elapsed = Elapsed;
        xml.duration = Duration;
        xml.speedMultiplier = SpeedMultiplier;
        xml.repeating = Repeating;
        xml.started = Started;
        xml.finished = Finished;
        xml.paused = Paused;

        return xml;
    }

}
