/*
 * Waits one frame, then moves this object horizontally halfway toward a point just outside the
 * camera's bottom-left corner, keeping its y and z.
 */
using UnityEngine;

public class TotemKostyl : MonoBehaviour
{
    public Camera camera;

    private void Awake()
    {
        StartCoroutine(Delayed());
    }

    private System.Collections.IEnumerator Delayed()
    {
        yield return null;
        var leftBottomPos = camera.ScreenToWorldPoint(-Vector3.one);
        leftBottomPos.x = (leftBottomPos.x + transform.position.x) / 2;
        leftBottomPos.y = transform.position.y;
        leftBottomPos.z = transform.position.z;

        transform.position = leftBottomPos;
    }
}
