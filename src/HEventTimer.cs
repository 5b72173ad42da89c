/*
 * Two-phase timer that is ticked from outside. ScheduleAfterDelay arms a delay, and OnTick opens a
 * triggered window once the delay elapses and ends that window after its duration. Conditions read
 * IsTrigger and call Reset to consume a trigger, while a cycling timer restarts its window at each
 * expiry and raises onTimeOver every time. All timing uses Time.time, so scaled game time drives
 * it.
 */
using UnityEngine;
using Ixvovik;

public class HEventTimer 
{
    float triggerDuration;
    float triggerStartTime;
    bool isCycle;
    bool isTriggered;
    bool isInDelayDuration;
    float delayDuration;
    float delayStartTime;
    Pawn attachment;

    public event OnTimeOverDelegate onTimeOver;

    public bool IsTrigger
    {
        get
        {
            return isTriggered;
        }
    }

    public Pawn Target
    {
        get
        {
            return attachment;
        }
        // Setting stores the given pawn as the attachment.
        set
        {
            attachment = value;
        }
    }

    bool isEnable = true;

    public void Enable(bool value = true)
    {
        isEnable = value;
    }


    public bool isWillTrigger()
    {
        return isInDelayDuration || isTriggered;
    }


    public void ScheduleAfterDelay(float seconds, float duration, bool isCyc = false, Pawn attach = null)
    {
        isCycle = isCyc;
        delayStartTime = UnityEngine.Time.time;
        delayDuration = seconds;
        triggerDuration = duration;
        isInDelayDuration = true;
        attachment = attach;
    }

    public void Stop()
    {
        Reset();
    }

    public void Restart()
    {
        // Restart only moves the window start of an already triggered timer; an idle or delaying
        // timer is left unchanged.
        if (isTriggered)
        {
            triggerStartTime = UnityEngine.Time.time;
        }
    }

    public void Reset()
    {
        isTriggered = false;
        triggerDuration = -1f;
        triggerStartTime = -1f;
        isInDelayDuration = false;
        delayStartTime = -1f;
        delayDuration = -1f;
        attachment = null;
    }

    public void OnTick(int i)
    {
        if (!isEnable)   // 禁用掉不要tick
            return;

        if (isTriggered)
        {
            // Example: scheduled at time 10 with delay 2 and duration 3, the first tick at or
            // after 12 triggers, and the first tick after 15 ends the window.
            if (UnityEngine.Time.time - triggerStartTime > triggerDuration)  // 超过持续时间了
            {
                if (!isCycle) 
                {
                    // A one-shot timer clears all its state, including the target pawn, before the
                    // callback runs, so handlers see it idle.
                    isTriggered = false;
                    Reset();
                    isInDelayDuration = false;
                }
                else
                {
                    triggerStartTime = UnityEngine.Time.time;
                }
                if (onTimeOver != null)
                {
                    onTimeOver();
                }
            }
        }
        else
        {
            if (isInDelayDuration && UnityEngine.Time.time - delayStartTime >= delayDuration)  // 超过延迟时间了
            {
                isTriggered = true;
                triggerStartTime = UnityEngine.Time.time;
                isInDelayDuration = false;
            }
        }
    }

    public delegate void OnTimeOverDelegate();
}
