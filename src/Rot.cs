/*
 * Spins the object about the (1,1,1) axis at 5 degrees per second.
 */
using UnityEngine;

public class Rot : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.Rotate(Vector3.one, Time.fixedDeltaTime * 5);
    }
}
