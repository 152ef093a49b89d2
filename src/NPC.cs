/*
 * Base class for non-player characters. Every instance adds itself to a shared static list on
 * Awake and removes itself on OnDestroy, so the static DeactivateAll and UpdateAll can reach each
 * live NPC's overridable hooks. Start refreshes interactivity once, and subclasses set Type and
 * fill in the empty virtual methods.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
    public string name = "NPC";
    protected LocationController locationController;

    public enum TypeNPC
    {
        talkative,
        totem,
        triggerMiniGame
    }

    public static NPC CurrentNPC { get; protected set; }
    public TypeNPC Type { get; protected set; }
    public static System.Collections.Generic.List<NPC> allNPCs;

    public static void DeactivateAll()
    {
        for (int i = 0; i < allNPCs.Count; i++)
            allNPCs[i].Deactivate();
    }
    public static void UpdateAll()
    {
        for (int i = 0; i < allNPCs.Count; i++)
            allNPCs[i].UpdateInteractivity();
    }
    protected virtual void Awake()
    {
        locationController = LocationController.Instance;
        // The first NPC to wake creates the list. The Contains check stops a repeated Awake from
        // adding the same NPC twice.
        if (allNPCs == null)
        {
            allNPCs = new System.Collections.Generic.List<NPC>();
            allNPCs.Add(this);
        }
        else if (!allNPCs.Contains(this))
            allNPCs.Add(this);
    }
    protected virtual void Start()
    {
        UpdateInteractivity();
    }
    protected virtual void UpdateInteractivity() { }
    protected virtual void Deactivate() { }
    public virtual void Interact() { }
    public virtual void Use() { }
    protected virtual void OnDestroy()
    {
        allNPCs.Remove(this);
    }
}
