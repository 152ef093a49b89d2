/// <summary>
/// A dialog mission that flags the save to spawn on the next level when activated. On deactivation
/// it stores the next mission's id as current, resets progress to 0 and loads level 1.
/// </summary>
public class EndMissionPhase_1 : DialogMission
{
    public override void Activate(bool isFirst = false)
    {
        base.Activate(isFirst);
        GameController.Instance.saveManager.dataGame.SpawnToNextLevel = true;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        GameController.Instance.saveManager.dataGame.CurrentMainMission = nextMission.id;
        GameController.Instance.saveManager.dataGame.MissionProgress = 0;
        LoadingManager.LoadLevel(1);
    }
}
