/*
 * Polls connectivity and reports changes. Update runs a check at most once per checkRate seconds
 * of unscaled time, and regaining application focus also triggers one. Any code can call
 * CheckConnection directly. The result is kept in a static flag, and calls made later in the same
 * frame reuse it. A real check also pushes back the next scheduled poll.
 */
using MELTALOR;
using System;
using UnityEngine;

public class EnternetConnectionChecker : AbstractSingletone<EnternetConnectionChecker>
{
    public float checkRate = 1;

    public Action OnConnected;
    public Action<bool> OnConnectionStateChanged;

    /// <summary>
    /// Starts as true, so a first check that finds no connection counts as a change and fires the
    /// events, while one that finds a connection fires nothing.
    /// </summary>
    static bool connected = true;

    /// <summary>
    /// A value this low makes the first Update run a check at once.
    /// </summary>
    float lastCheckTime = float.MinValue;

    private static bool checkedAtCurrentFrame = false;

    static bool Connected
    {
        set
        {
            bool changed = connected != value;
            connected = value;
            // The static flag is updated even without an instance, but events are raised only when
            // one exists.
            if (changed && s_Instance != null)
            {
                if (s_Instance.OnConnected != null && connected)
                {
                    s_Instance.OnConnected();
                    // Cleared after firing, so each subscriber runs once, on the next switch to
                    // connected, and must subscribe again to hear about later reconnects.
                    s_Instance.OnConnected = null;
                }

                if (s_Instance.OnConnectionStateChanged != null)
                {
                    s_Instance.OnConnectionStateChanged(connected);
                }
            }
        }
    }

    public bool IsConnected
    {
        get
        {
            return connected;
        }
    }

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();
    }

    void Update()
    {
        checkedAtCurrentFrame = false;
        // With checkRate 1 and a check at 10.0, the next check happens in the first frame after
        // 11.0.
        if (lastCheckTime + checkRate < Time.unscaledTime)
        {
            lastCheckTime = Time.unscaledTime;
            EnternetConnectionChecker.CheckConnection();
        }
    }

    public static bool CheckConnection()
    {
        if (checkedAtCurrentFrame)
        {
            return connected;
        }
        if (s_Instance != null)
            s_Instance.lastCheckTime = Time.unscaledTime;
        checkedAtCurrentFrame = true;
        Connected = Network.IsConnected();
        return connected;
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
            CheckConnection();
    }
}
