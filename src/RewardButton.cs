using UnityEngine;
using UnityEngine.Events;

public class RewardButton : MonoBehaviour
{
    /// <summary>
    /// Type id of reward button
    /// </summary>
    public int rewardType = 0;
    /// <summary>
    /// Reward button instance id
    /// </summary>
    long btnId = -1;

    /// <summary>
    /// Events
    /// </summary>
    [Space]
    public UnityEvent OnShow;
    public UnityEvent OnSuccess;

    System.Action showRewardDelegate;

    void Start()
    {
        // This is prepare on buttons event processing
        gameObject.SetActive(false);
        RewardButtonsController.AddRewardButton(this);
    }

    public void SetupButton(System.Action showRewardDelegate, long btnId)
    {
        gameObject.SetActive(true);
        this.showRewardDelegate = showRewardDelegate;
        this.btnId = btnId;
    }

    /// <summary>
    /// Removing button from controller list
    /// </summary>
    void OnDestroy()
    {
        // -1 means the button was never registered, so there is nothing to remove.
        if(btnId != -1)
            RewardButtonsController.RemoveRewardButton(btnId);
    }

    /// <summary>
    /// Calls reward video show
    /// </summary>
    public void ShowRewardedVideo()
    {
        // Nothing happens before setup, when no delegate is assigned.
        if (showRewardDelegate != null)
            showRewardDelegate();
    }
}
