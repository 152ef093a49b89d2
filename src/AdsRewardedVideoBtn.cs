/*
 * Shows a rewarded video when pressed and passes the ad's impression and success callbacks only to
 * the button that asked for it. Two static fields, shared by every instance, record the last
 * requester and when it asked. Each button stays hidden until the ad system is initialised.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class AdsRewardedVideoBtn : MonoBehaviour
{
    /// <summary>
    /// Every button subscribes to the same ad events, so this shared id lets each one ignore
    /// callbacks meant for another.
    /// </summary>
    private static long lastInvokedRewardId = -1;
    private static float lastInvokedRewardTime = float.NegativeInfinity;

    public Text                 text;
    public string               textEarn    = string.Empty;
    public int                  rewardType;

    private long                btnId;

    public UnityEvent           OnShow;
    public UnityEvent           OnSuccess;

    private long GenerateRewardId()
    {
        // Combines the transform's instance id with rewardType. For example, id -1234 and type 2
        // give 1234*100+2 = 123402.
        return Math.Abs(Math.Abs((long)gameObject.transform.GetInstanceID()) * 100L + rewardType);
    }

    private void Start()
    {
        // The button stays hidden until SetupButton runs, so it can't be pressed before the ads
        // are ready.
        gameObject.SetActive(false);
        if (Advertisement.AdsInterface.IsInited)
        {
            SetupButton();
        }
        else
        {
            Advertisement.AdsInterface.OnInit += SetupButton;
        }
    }

    private void SetupButton()
    {
        btnId = GenerateRewardId();
        
        Advertisement.AdsInterface.RewardedVideo.OnImpression += OnShowInvoke;
        Advertisement.AdsInterface.RewardedVideo.OnSuccess += OnSuccessInvoke;
        gameObject.SetActive(true);
    }

    private void OnShowInvoke()
    {
        if (lastInvokedRewardId != btnId) return;
        if (OnShow != null) OnShow.Invoke();
    }

    private void OnSuccessInvoke()
    {
        if (lastInvokedRewardId != btnId) return;
        Debug.Log("Rewarded Type: " + rewardType);
        if (OnSuccess != null) OnSuccess.Invoke();
    }

    private void OnDestroy()
    {
        Advertisement.AdsInterface.OnInit -= SetupButton;
        Advertisement.AdsInterface.RewardedVideo.OnImpression -= OnShowInvoke;
        Advertisement.AdsInterface.RewardedVideo.OnSuccess -= OnSuccessInvoke;
    }

    public void ShowRewardedVideo()
    {
        // The 5-second cooldown is shared by all buttons. The id is set before Show so the
        // callbacks reach the right button.
        if (Time.realtimeSinceStartup - lastInvokedRewardTime < 5f) return;
        lastInvokedRewardId = btnId;
        lastInvokedRewardTime = Time.realtimeSinceStartup;
        Advertisement.AdsInterface.RewardedVideo.Show();
    }
}
