using Analytics;
using UnityEngine;

/// <summary>
/// The consent window of the first start. Its accept button stores the consent; with the consent
/// already stored it confirms at start without showing.
/// </summary>
public class GdprWindowController : WindowController
{
    private static GdprWindowController instance;

    public static GdprWindowController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<GdprWindowController>();
            return instance;
        }
    }

    public System.Action OnConfirm;

    private void Start()
    {
        if (GameController.Instance.saveManager.dataSystem.IsGdpr)
        {
            Hide();
            OnConfirm?.Invoke();
        }
        else
        {
            Show();
        }
    }

    /// <summary>
    /// Called by the accept button.
    /// </summary>
    public void Accept()
    {
        SaveManager saveManager = GameController.Instance.saveManager;
        saveManager.dataSystem.IsGdpr = true;
        saveManager.SaveSystemData();
        AnalyticsInterface.LogGDPRAccept();
        Hide();
        OnConfirm?.Invoke();
    }
}
