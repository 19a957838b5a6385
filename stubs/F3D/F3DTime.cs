// Stand-in for the FORGE3D pack's F3DTime: timers that call back every rate seconds, ticks times.
using System;
using System.Collections.Generic;
using UnityEngine;

public class F3DTime : MonoBehaviour
{
    public static F3DTime time;

    private class Timer
    {
        public float mRate;
        public int mTicks;
        public float mElapsed;
        public Action mCallback;
    }

    private List<Timer> mTimers = new List<Timer>();

    void Awake()
    {
        time = this;
    }

    /// <summary>
    /// Calls _callback every _rate seconds, _ticks times.
    /// </summary>
    public void AddTimer(float _rate, int _ticks, Action _callback)
    {
        Timer timer = new Timer();
        timer.mRate = _rate;
        timer.mTicks = _ticks;
        timer.mCallback = _callback;
        mTimers.Add(timer);
    }

    void Update()
    {
        // Timers added by a callback start on the next step.
        int count = mTimers.Count;
        for (int i = 0; i < count; i++)
        {
            Timer timer = mTimers[i];
            timer.mElapsed += Time.deltaTime;
            while (timer.mTicks > 0 && timer.mElapsed >= timer.mRate)
            {
                timer.mElapsed -= timer.mRate;
                timer.mTicks--;
                timer.mCallback();
            }
        }
        mTimers.RemoveAll(t => t.mTicks <= 0);
    }
}
