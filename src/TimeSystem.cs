/*
 * The game clock, read from the engine's Time. Game time and its frame step are scaled, so pause
 * and bullet time slow them; GetDeltaTime(true) gives the step at normal speed for effects that
 * keep their pace in bullet time (none while paused). The net date is the wall-clock date taken at
 * Initial, moved on by the real seconds the engine has run since: item lock times follow it. Tick
 * stamps each frame's tick count in milliseconds for the event system.
 */
using System;
using UnityEngine;

public class TimeSystem
{
    public static readonly TimeSystem Instance = new TimeSystem();

    private DateTime startDate;
    private float startRealTime;
    private uint tickCount;

    public TimeSystem()
    {
        Initial();
    }

    public void Initial()
    {
        startDate = DateTime.Now;
        startRealTime = Time.realtimeSinceStartup;
        tickCount = 0;
    }

    public void Tick()
    {
        tickCount = (uint)(Time.realtimeSinceStartup * 1000f);
    }

    public uint GetTickCount()
    {
        return tickCount;
    }

    public float GetTimeNow()
    {
        return Time.time;
    }

    public float GetRealTime()
    {
        return Time.realtimeSinceStartup;
    }

    public float GetDeltaTime()
    {
        return Time.deltaTime;
    }

    public float GetDeltaTime(bool normalSpeed)
    {
        return Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f;
    }

    public DateTime GetNetTimeNow()
    {
        return startDate.AddSeconds(Time.realtimeSinceStartup - startRealTime);
    }
}
