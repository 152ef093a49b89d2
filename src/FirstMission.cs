/*
 * A dialog mission that spawns a Resources prefab when activated. On deactivation it enables the
 * animators on the prefab's first two children and plays TigerWalk on each child's own first
 * child.
 */
using UnityEngine;

public class FirstMission : DialogMission
{
    public string prefabInResources = "FirstMission/parents";
    private GameObject parents;

    public override void Activate(bool isFirst = false)
    {
        base.Activate(isFirst);
        parents = Instantiate(Resources.Load<GameObject>(prefabInResources));
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // parents is only set by Activate, so Activate must have run on this instance first.
        Transform parentsFirst = parents.transform.GetChild(0);
        Transform parentsSecond = parents.transform.GetChild(1);
        parentsFirst.GetComponent<Animator>().enabled = true;
        parentsSecond.GetComponent<Animator>().enabled = true;
        parentsFirst.GetChild(0).GetComponent<Animator>().Play("TigerWalk");
        parentsSecond.GetChild(0).GetComponent<Animator>().Play("TigerWalk");
    }
}
