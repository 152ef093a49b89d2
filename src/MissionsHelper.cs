/*
 * Shakes the camera. The first start adds a CameraShake to the follow camera and reuses it
 * afterwards; stopping does nothing before any start.
 */
using UnityEngine;

public class MissionsHelper : ScriptableObject
{
    public float cameraShakeAmount = 1;

    private CameraShake cameraShake;

    public void StartCameraShaking()
    {
        if (cameraShake == null)
        {
            cameraShake = LocationController.Instance.cameraFollow.gameObject.AddComponent<CameraShake>();
        }
        cameraShake.ShakeCamera(cameraShakeAmount);
    }

    public void StopCameraShaking()
    {
        if (cameraShake != null)
        {
            cameraShake.StopShaking();
        }
    }
}
