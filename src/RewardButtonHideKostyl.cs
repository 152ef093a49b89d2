using UnityEngine;
using System;

public class RewardButtonHideKostyl : MonoBehaviour
{
    public RewardButton rewardButtonScript;
    public GameObject rewardButtonGO;
    public float rewardRate = 300;

    private float lastRewardInvokeTime;

    /// <summary>
    /// The saved time is in Unix seconds, kept per reward type, so the cooldown goes on while the
    /// game is closed. The fallback makes the first cooldown already over: with rate 300 at time 0
    /// it gives -301, and -301 + 300 &lt; 0 shows the button.
    /// </summary>
    private void Awake()
    {
        rewardButtonScript.OnSuccess.AddListener(OnReward);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        long savedTime = long.Parse(PlayerPrefs.GetString("lastRewardInvokeTime_" + rewardButtonScript.rewardType, (now - (long)rewardRate - 1).ToString()));
        lastRewardInvokeTime = Time.unscaledTime - (now - savedTime);
    }
    private void OnEnable()
    {
        // Strict less-than: the button shows only after more than rewardRate seconds.
        rewardButtonGO.SetActive(lastRewardInvokeTime + rewardRate < Time.unscaledTime);
    }
    private void OnReward()
    {
        lastRewardInvokeTime = Time.unscaledTime;
        rewardButtonGO.SetActive(false);
    }
    /// <summary>
    /// Brings the button back once the cooldown passes while the object stays enabled.
    /// </summary>
    private void Update()
    {
        if (lastRewardInvokeTime + rewardRate < Time.unscaledTime && !rewardButtonGO.activeSelf)
            rewardButtonGO.SetActive(true);
    }
    /// <summary>
    /// Persists the time only when focus is lost.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
            PlayerPrefs.SetString("lastRewardInvokeTime_" + rewardButtonScript.rewardType,
                (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)(Time.unscaledTime - lastRewardInvokeTime)).ToString());
    }
}
