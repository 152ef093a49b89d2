/*
 * Base asset for missions. Activate shows the mission panel and fires onActivaded, the other hooks
 * do nothing, and CheckCompletion returns true.
 */
using UnityEngine;
using UnityEngine.Events;

public class Mission : ScriptableObject
{
    public int id;
    [Space]
    public Mission nextMission;
    public Mission[] missionsToCheck;
    [Space]
    public MissionType type;
    [Space]
    public string text;
    public Sprite sprite;
    public UnityEvent onActivaded;
    public UnityEvent onComplete;
    [Space]
    public int count = 1;

    public virtual void Awake() { }

    public virtual void Load() { }

    public virtual void Activate(bool isFirst = false)
    {
        UI_Controller.Instance.ShowMissionPanel(true);
        if (onActivaded != null) onActivaded.Invoke();
    }

    public virtual void Deactivate() { }

    public virtual bool CheckCompletion() { return true; }

    void OnValidate()
    {
        // id is reset to the instance id whenever the asset is validated in the editor.
        id = GetInstanceID();
    }
}
