using UnityEngine;

/// <summary>
/// The camera that follows the player. It turns the joystick's direction into a direction on the
/// ground, seen from the camera, and hands it to the player.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = new Vector3(0, 10, -10);

    private void Awake()
    {
        Joystick.onJoystickUpdate += UpdateJoy;
    }

    private void OnDestroy()
    {
        Joystick.onJoystickUpdate -= UpdateJoy;
    }

    private void Update()
    {
        transform.position = target.position + offset;
    }

    private void UpdateJoy(Vector2 joyDir)
    {
        Vector3 forward = transform.forward;
        forward.y = 0;
        Vector3 right = transform.right;
        right.y = 0;
        PlayerController.Instance.UpdateMove(right.normalized * joyDir.x + forward.normalized * joyDir.y);
    }
}
