/*
 * Activation hides the second mission panel, instantiates a Resources prefab and invokes
 * onActivaded itself, without calling the base Activate.
 */
using UnityEngine;

public class EndMissionPhase_3 : Mission
{
    public string prefabInResources = "LastMission/totemsMPrefab";

    public override void Activate(bool isFirst = false)
    {
        UI_Controller.Instance.missionPanel_2.SetActive(false);
        Object.Instantiate(Resources.Load<GameObject>(prefabInResources));
        if (onActivaded != null) onActivaded.Invoke();
    }
}
