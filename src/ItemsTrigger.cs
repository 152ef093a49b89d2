using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colliders inside the trigger, in the order they came in, kept to those on the given layers.
/// </summary>
public class ItemsTrigger : MonoBehaviour
{
    public LayerMask layers;
    public List<Collider> triggeredObjects = new List<Collider>();

    private readonly List<Collider> inside = new List<Collider>();

    private void Update()
    {
        // A layer changes when resources are unlocked or picked, so the list is rebuilt each frame.
        triggeredObjects.Clear();
        foreach (var item in inside)
            if (item != null && item.gameObject.activeInHierarchy && (layers & (1 << item.gameObject.layer)) != 0)
                triggeredObjects.Add(item);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!inside.Contains(other))
            inside.Add(other);
        Update();
    }

    public void OnTriggerExit(Collider other)
    {
        inside.Remove(other);
        triggeredObjects.Remove(other);
    }
}
