/*
 * An NPC that talks. On Start it links each dialog's end to the missions manager and to clearing
 * CurrentNPC, and gives each dialog its name. Interacting starts the first dialog whose mission id
 * matches the current mission, or an empty dialog if none does.
 */
using UnityEngine;

public class TalkativeNPC : NPC
{
    public Dialog[] dialogs;

    protected override void Awake()
    {
        base.Awake();
        Type = TypeNPC.talkative;
    }
    protected override void Start()
    {
        base.Start();
        SetupDialogs();
    }
    protected virtual void SetupDialogs()
    {
        for (int i = 0; i < dialogs.Length; i++)
        {
            dialogs[i].onEnd += locationController.missionsManager.DialogEnded;
            dialogs[i].onEnd += (Dialog dialog) => { CurrentNPC = null; };
            dialogs[i].opponentName = name;
        }
    }
    protected override void UpdateInteractivity()
    {
        // Both refreshing and deactivating put it on the transparent layer.
        gameObject.layer = locationController.treeController.TransparentLayer;
    }
    protected override void Deactivate()
    {
        gameObject.layer = locationController.treeController.TransparentLayer;
    }
    public override void Interact()
    {
        if (!TryToStartDialog())
            DialogSystem.Instance.StartEmptyDialog(name);
    }
    protected bool TryToStartDialog()
    {
        for (int i = 0; i < dialogs.Length; i++)
            if (dialogs[i].mission.id == locationController.missionsManager.CurrentMissionId)
            {
                // CurrentNPC is set before the dialog starts, so it already points here when
                // StartDialog runs.
                CurrentNPC = this;
                DialogSystem.Instance.StartDialog(dialogs[i]);
                return true;
            }
        return false;
    }
}
