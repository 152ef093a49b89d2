using UnityEngine;

/// <summary>
/// Runs the level's chain of missions. The current mission and its progress live in the saved game
/// data, so the chain goes on after a restart or a level change.
/// </summary>
public class MissionsManager : MonoBehaviour
{
    /// <summary>
    /// Every mission of the chain; the first one starts a new game.
    /// </summary>
    public Mission[] missions;

    private Mission currentMission;

    public Mission CurrentMission { get { return currentMission; } }

    public int CurrentMissionId { get { return currentMission != null ? currentMission.id : int.MinValue; } }

    private SaveDataGame GameData { get { return GameController.Instance.saveManager.dataGame; } }

    public void Init()
    {
        SaveDataGame.berriesCountChanged += BerriesCountChanged;
        for (int i = 0; i < missions.Length; i++)
            missions[i].Load();

        if (GameData.CurrentMainMission == int.MinValue)
        {
            StartMission(missions[0].id);
        }
        else
        {
            currentMission = FindMission(GameData.CurrentMainMission);
            if (currentMission != null)
            {
                currentMission.Activate(false);
                CheckMission();
            }
        }
    }

    private void OnDestroy()
    {
        SaveDataGame.berriesCountChanged -= BerriesCountChanged;
    }

    private Mission FindMission(int id)
    {
        for (int i = 0; i < missions.Length; i++)
            if (missions[i].id == id)
                return missions[i];
        return null;
    }

    public void StartMission(int id)
    {
        currentMission = FindMission(id);
        GameData.CurrentMainMission = id;
        GameData.MissionProgress = 0;
        currentMission.Activate(true);
        CheckMission();
    }

    public void DialogEnded(Dialog dialog)
    {
        if (dialog.mission != null && dialog.mission == currentMission)
            TryAddProgress(MissionType.dialog, 1);
    }

    public void ItemCollected(ObjectGroup group, int count)
    {
        CollectMission collectMission = currentMission as CollectMission;
        if (collectMission != null && collectMission.groupToCollect == group)
            TryAddProgress(MissionType.collect, count);
    }

    private void BerriesCountChanged(int changed)
    {
        if (changed > 0)
            ItemCollected(ObjectGroup.Bush, changed);
    }

    public void TryAddProgress(MissionType type, int value)
    {
        if (currentMission == null || currentMission.type != type)
            return;
        GameData.MissionProgress += value;
        CheckMission();
    }

    /// <summary>
    /// A collect mission is done when enough is held; the others when the progress reaches count.
    /// </summary>
    private void CheckMission()
    {
        if (currentMission == null)
            return;
        if ((currentMission.type == MissionType.collect || GameData.MissionProgress >= currentMission.count) && currentMission.CheckCompletion())
            CompleteMission();
    }

    private void CompleteMission()
    {
        Mission mission = currentMission;
        if (mission.onComplete != null) mission.onComplete.Invoke();
        mission.Deactivate();
        // A mission that moved the save on itself (as the end of a phase does) has already left
        // the level.
        if (GameData.CurrentMainMission != mission.id)
            return;
        if (mission.nextMission != null)
        {
            StartMission(mission.nextMission.id);
        }
        else
        {
            currentMission = null;
            UI_Controller.Instance.ShowMissionPanel(false);
        }
    }
}
