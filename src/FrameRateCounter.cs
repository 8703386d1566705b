/*
 * Keeps a rolling average of the time between CaptureFrame calls over the last 100 calls, with
 * each interval clamped to 0..0.05 s.
 */
using System;
using UnityEngine;		// Necessary for any Unity-related scripting
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FrameRateCounter
{
    private const int QueueSize = 100;
    private const float MaxFrameTime = 0.05f;

    private Queue<float> _updateTimes = new Queue<float>(QueueSize + 1);
    private DateTime _lastUpdateTime;

    public void CaptureFrame()
    {
        // The first call measures from the default DateTime, which the clamp turns into 0.05.
        var timeSinceLastUpdate = (float)(DateTime.Now - _lastUpdateTime).TotalSeconds;
        timeSinceLastUpdate = Mathf.Clamp(timeSinceLastUpdate, 0, MaxFrameTime);
        _updateTimes.Enqueue(timeSinceLastUpdate);
        if (_updateTimes.Count > QueueSize) {
            _updateTimes.Dequeue();
        }
        _lastUpdateTime = DateTime.Now;
    }

    public float AverageTimeBetweenFrames()
    {
        // Returns 0 before any frame has been captured.
        return _updateTimes.Count > 0 ? _updateTimes.Average() : 0;
    }
}
