using UnityEngine;

public class RewardButtonHideKostyl : MonoBehaviour
{
    public RewardButton rewardButtonScript;
    public GameObject rewardButtonGO;
    public float rewardRate = 300;

    private float lastRewardInvokeTime;

    /// <summary>
    /// The fallback time makes the first cooldown already over. With rate 300 at time 0 it stores
    /// -301, and -301 + 300 &lt; 0 shows the button.
    /// </summary>
    private void Awake()
    {
        rewardButtonScript.OnSuccess.AddListener(OnReward);
        lastRewardInvokeTime = PlayerPrefs.GetFloat("lastRewardInvokeTime_" + GetInstanceID(), Time.unscaledTime - rewardRate - 1);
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
            PlayerPrefs.SetFloat("lastRewardInvokeTime_" + GetInstanceID(), lastRewardInvokeTime);
    }
}
