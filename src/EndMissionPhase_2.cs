/*
 * A dialog mission that instantiates a prefab from Resources when activated and deletes the
 * mini-game saves when deactivated.
 */
using UnityEngine;
using MiniGames;

public class EndMissionPhase_2 : DialogMission
{
    public string prefabInResources = "FirstMission/parents";

    public override void Activate(bool isFirst = false)
    {
        base.Activate(isFirst);
        Object.Instantiate(Resources.Load<GameObject>(prefabInResources));
    }

    public override void Deactivate()
    {
        base.Deactivate();
        MG_Controller.DeleteSaves();
    }
}
