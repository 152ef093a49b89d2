/*
 * Lets the user drag a UI handle around its start position, within a radius derived from that
 * position, and broadcasts the offset through the static onJoystickUpdate callback. The offset is
 * scaled so that the rim of the range has length 1. Releasing the pointer, or the end of an
 * interstitial ad, snaps the handle back and sends a zero vector.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public enum AxisOption
	{
		Both,                           // Use both
		OnlyHorizontal,                 // Only horizontal
		OnlyVertical                    // Only vertical
	}

    [HeaderAttribute("Range depends on position (MIN(X,Y) * movementRange)")]
    public float movementRange = 0.85f;

	public int minRange = 50;
	public int maxRange = 400;
	private int MovementRange = 100;

	[SpaceAttribute]
	public AxisOption axesToUse;

	private Vector3 m_StartPos;
	private Vector3 newPos;
	private bool m_UseX;
	private bool m_UseY;

	public static Action<Vector2> onJoystickUpdate;

	private void Start()
	{
		m_StartPos = transform.position;
		// The radius is the smaller start coordinate times movementRange, clamped to [minRange,
		// maxRange]; for example, a start of (120, 300) with 0.85 gives 102.
		MovementRange = (int)Mathf.Clamp(Mathf.Min(transform.position.x, transform.position.y) * movementRange, minRange, maxRange);
		m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
		m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);
		Advertisement.AdsInterface.Interstitial.OnFinished += ResetJoy;
	}

	void OnDestroy()
	{
		Advertisement.AdsInterface.Interstitial.OnFinished -= ResetJoy;
	}

	void UpdateVirtualAxes(Vector3 value)
	{
        if (onJoystickUpdate != null)
        {
			// The two negations turn start minus value into value minus start, so the handle at
			// the rim sends magnitude 1 and the handle at rest sends zero.
			Vector2 vector = m_StartPos - value;
			vector.y = -vector.y;
			vector.x = -vector.x;
			vector /= MovementRange;
			onJoystickUpdate(vector);
		}
	}

	void ResetJoy()
    {
		transform.position = m_StartPos;
		UpdateVirtualAxes(m_StartPos);
	}

	public void OnDrag(PointerEventData data)
	{
		newPos = Vector3.zero;

		if (m_UseX)
		{
            // The offset is truncated to whole pixels; a disabled axis stays at 0.
            int delta = (int)(data.position.x - m_StartPos.x);
			newPos.x = delta;
		}

		if (m_UseY)
		{
			int delta = (int)(data.position.y - m_StartPos.y);
			newPos.y = delta;
		}

		// Longer offsets are shortened to the radius, keeping their direction.
		if (newPos.magnitude > MovementRange)
        {
            newPos = MovementRange * newPos.normalized;
		}

		transform.position = new Vector3(m_StartPos.x + newPos.x, m_StartPos.y + newPos.y, m_StartPos.z + newPos.z);
		UpdateVirtualAxes(transform.position);
	}

	public void OnPointerUp(PointerEventData data)
	{
		ResetJoy();
	}

	public void OnPointerDown(PointerEventData data)
	{
	}
}
