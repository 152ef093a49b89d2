/*
 * Holds an inspector-assigned array of Pet prefabs.
 */
using UnityEngine;

public class PetsController : MonoBehaviour
{
    public Pet[] petPrefabs;
    
    public void Init()
    {

    }
}
