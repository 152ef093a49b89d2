/*
 * Ties a mission to one mini-game type. Activation moves every totem NPC onto the interactable
 * layer, and deactivation records the loaded level as the unlocked totems and clears the
 * spawn-to-next-level flag.
 */
using UnityEngine;
using MiniGames;

public class MiniGameMission : Mission
{
    public GameType miniGame;

    public override void Awake()
    {
        base.Awake();
        type = MissionType.miniGame;
    }

    public void StartMiniGame()
    {
        MiniGamesController.Instance.StartMiniGameMission(miniGame);
    }

    public override void Activate(bool isFirst = false)
    {
        // Only the first activation shows the mission panel and invokes onActivaded.
        if(isFirst)
        {
            base.Activate(false);
        }

        for (int i = 0; i < NPC.allNPCs.Count; i++)
        {
            if (NPC.allNPCs[i].Type == NPC.TypeNPC.totem)
            {
                NPC.allNPCs[i].gameObject.layer = LocationController.Instance.treeController.InteractableLayer; 
            }
        }
    }

    public override void Deactivate()
    {
        GameController.Instance.saveManager.dataGame.UnlockedTotems = LoadingManager.LoadedLevel;
        GameController.Instance.saveManager.dataGame.SpawnToNextLevel = false;
    }
}
