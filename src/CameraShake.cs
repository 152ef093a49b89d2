using UnityEngine;

/// <summary>
/// Shakes the camera by turning it a little at random each frame, until stopped.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private float amount;
    private Quaternion rotation;

    public void ShakeCamera(float amount)
    {
        if (this.amount <= 0)
            rotation = transform.localRotation;
        this.amount = amount;
    }

    public void StopShaking()
    {
        if (amount > 0)
            transform.localRotation = rotation;
        amount = 0;
    }

    private void Update()
    {
        if (amount > 0)
            transform.localRotation = rotation * Quaternion.Euler(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
    }
}
