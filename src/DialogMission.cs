/*
 * Activation shows the mission panel, links the dialog to this mission, gives its end callback to
 * the missions manager and starts it.
 */
using UnityEngine;

public class DialogMission : Mission
{
    public Dialog dialog;

    public override void Awake()
    {
        base.Awake();
        type = MissionType.dialog;
    }

    public override void Activate(bool isFirst = false)
    {
        base.Activate(false);
        dialog.mission = this;
        dialog.onEnd = LocationController.Instance.missionsManager.DialogEnded;
        DialogSystem.Instance.StartDialog(dialog);
    }
}
