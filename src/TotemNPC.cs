/*
 * A talkative NPC that also works as a level portal or a mini-game trigger. Interacting tries a
 * dialog first, then the mini-game if its mission is current, and otherwise opens the portal
 * panel. Use then records progress, saves the spawn direction and loads the next or previous
 * level.
 */
using UnityEngine;

public class TotemNPC : TalkativeNPC
{
    public MiniGameMission miniGameMission = null;
    public bool toNextLevel = true;

    protected override void Awake()
    {
        base.Awake();
        Type = TypeNPC.totem;
    }
    protected override void UpdateInteractivity()
    {
        // It becomes interactable when unlocked totems reach the loaded level and this is not the
        // last level, or always for a backward portal. For example, 3 totems on level 3 opens it.
        if ((GameController.Instance.saveManager.dataGame.UnlockedTotems >= LoadingManager.LoadedLevel 
            && !LoadingManager.IsLevevelLast) || !toNextLevel)
                gameObject.layer = locationController.treeController.InteractableLayer;
        else gameObject.layer = locationController.treeController.TransparentLayer;
    }
    protected override void Deactivate()
    {
        if (GameController.Instance.saveManager.dataGame.UnlockedTotems < LoadingManager.LoadedLevel && toNextLevel)
            gameObject.layer = locationController.treeController.TransparentLayer;
    }
    public override void Interact()
    {
        if (!TryToStartDialog())
        {
            if (miniGameMission != null && miniGameMission.id == locationController.missionsManager.CurrentMissionId)
            {
                MiniGamesController.Instance.StartMiniGameMission(miniGameMission.miniGame);
            }
            else
            {
                CurrentNPC = this;
                UI_Controller.Instance.ShowPortalPanel(toNextLevel);
            }
        }
    }
    public override void Use()
    {
        if (toNextLevel)
            locationController.missionsManager.TryAddProgress(MissionType.nextLevel, 1);
        GameController.Instance.saveManager.dataGame.SpawnToNextLevel = toNextLevel;
        CurrentNPC = null;
        // When toNextLevel is false, it goes one level down.
        LoadingManager.LoadLevel(LoadingManager.LoadedLevel + (!toNextLevel ? -1 : +1));
    }
}
