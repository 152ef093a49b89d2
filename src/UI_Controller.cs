using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's screen: the mission panels, the portal panel, and the collect and interact buttons,
/// each offered only while its trigger holds something.
/// </summary>
public class UI_Controller : AbstractSingletone<UI_Controller>
{
    public GameObject missionPanel;
    public Text missionText;
    public Image missionImage;
    public GameObject missionPanel_2;
    [Space]
    public GameObject portalPanel;
    public GameObject toNextLevelSign;
    public GameObject toPreviousLevelSign;
    [Space]
    public GameObject collectButton;
    public GameObject interactButton;

    private void Update()
    {
        PlayerController player = PlayerController.Instance;
        SetActive(collectButton, player.collectablesTrigger.triggeredObjects.Count > 0);
        SetActive(interactButton, player.interactablesTrigger.triggeredObjects.Count > 0);
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (go.activeSelf != active)
            go.SetActive(active);
    }

    /// <summary>
    /// Shows the current mission's text and sprite.
    /// </summary>
    public void ShowMissionPanel(bool show)
    {
        missionPanel.SetActive(show);
        Mission mission = LocationController.Instance.missionsManager.CurrentMission;
        if (show && mission != null)
        {
            missionText.text = mission.text;
            missionImage.sprite = mission.sprite;
        }
    }

    public void ShowPortalPanel(bool toNextLevel)
    {
        toNextLevelSign.SetActive(toNextLevel);
        toPreviousLevelSign.SetActive(!toNextLevel);
        portalPanel.SetActive(true);
    }

    /// <summary>
    /// The portal panel's button: travels through the totem that opened the panel.
    /// </summary>
    public void UsePortal()
    {
        portalPanel.SetActive(false);
        NPC.CurrentNPC.Use();
    }

    public void HidePortalPanel()
    {
        portalPanel.SetActive(false);
    }
}
