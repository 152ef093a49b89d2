/*
 * Lets the player gather a set number of items of one group. Activation shows the mission panel
 * and enables that group's resources, and completion needs at least count of them in the
 * inventory.
 */
using UnityEngine;

public class CollectMission : Mission
{
    public ObjectGroup groupToCollect;

    public override void Awake()
    {
        base.Awake();
        type = MissionType.collect;
    }

    public void RemoveCollectedItemsFromInvetory()
    {
        // When RemoveItem reports failure, the mission is restarted by its id through the missions
        // manager.
        if(!PlayerController.Instance.RemoveItem(groupToCollect, count))
        {
            LocationController.Instance.missionsManager.StartMission(id);
        }
    }

    public override void Activate(bool isFirst = false)
    {
        UI_Controller.Instance.ShowMissionPanel(true);

        LocationController.Instance.treeController.SetResoursesEnabled(groupToCollect, true);
    }

    public override void Deactivate()
    {
        if(groupToCollect != ObjectGroup.Bush)
        {
            LocationController.Instance.treeController.SetResoursesEnabled(groupToCollect, false);
        }
    }

    public override bool CheckCompletion()
    { 
        if (!base.CheckCompletion()) return false;
        if (PlayerController.Instance.GetItemsCount(groupToCollect) < count) return false;
        return true;
    }
}
