/*
 * Provides a clock built on real time since startup with its own adjustable speed, plus a
 * per-frame delta and a coroutine wait measured on that clock.
 */
using System.Collections;
using UnityEngine;

public class LocalTime
{
    private float scale;
    private float reference;
    private float offset;

    private int lastCount;
    private float lastTime;

    private float delta;

    public float time { get{ return this.GetTime(); } }
    private float realtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
    /// <summary>
    /// Rebases before changing speed: the current local time becomes the offset and the current
    /// real time becomes the reference, so the clock continues without a jump. Setting scale 2 at
    /// time 10 gives a reading of 16 three real seconds later.
    /// </summary>
    public float timeScale
    {
        get { return scale; }
        set
        {
            offset = GetTime();
            reference = realtimeSinceStartup;
            scale = value;
        }
    }

    public int frameCount { get { return Time.frameCount; } }
    /// <summary>
    /// Computed on the first read in a frame and cached for later reads in that frame. The value
    /// spans back to the previous computation, so frames with no read are folded into the next one.
    /// </summary>
    public float deltaTime { get { return lastCount == this.frameCount ? delta : UpdateDeltaTime(); } }

    public LocalTime()
    {
        this.Reset();
    }

    public void Reset()
    {
        reference = realtimeSinceStartup;
        scale = 1f;
        offset = 0;
        lastCount = this.frameCount;
        lastTime = GetTime();
        delta = 0f;
    }
    public float GetTime()
    {
        return (realtimeSinceStartup - reference) * scale + offset;
    }

    private float UpdateDeltaTime()
    {
        float t = this.GetTime();
        lastCount = this.frameCount;
        delta = t - lastTime;
        lastTime = t;
        return delta;
    }

    /// <summary>
    /// With timeScale 0 the clock stops, so this loop never ends.
    /// </summary>
    public IEnumerator WaitForSeconds(float waitTime)
    {
        float endTime = this.time + waitTime;

        while (this.time < endTime)
            yield return null;
    }

}
