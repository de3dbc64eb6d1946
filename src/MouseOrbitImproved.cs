using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Camera on an orbit around a target: a drag turns it, AutoRotate turns it slowly, and each frame
/// it is placed on the orbit for the current angles.
/// </summary>
public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;
	public float distance = 5f;
	/// <summary>
	/// Degrees per pixel of drag.
	/// </summary>
	public float dragSpeed = 0.2f;
	public float pitchMin = -20f;
	public float pitchMax = 80f;
	/// <summary>
	/// Degrees per second while AutoRotate is on.
	/// </summary>
	public float autoRotateSpeed = 10f;
	public bool AutoRotate = false;

	private float yaw;
	private float pitch;

	private void Awake()
	{
		yaw = transform.eulerAngles.y;
		pitch = transform.eulerAngles.x;
	}

	public void OnDrag(BaseEventData data)
	{
		var delta = ((PointerEventData)data).delta;
		yaw += delta.x * dragSpeed;
		pitch = Mathf.Clamp(pitch - delta.y * dragSpeed, pitchMin, pitchMax);
	}

	public void SetAngle(Vector2 yawPitch)
	{
		yaw = yawPitch.x;
		pitch = yawPitch.y;
	}

	/// <summary>
	/// Puts the camera on its orbit for the current angles at once.
	/// </summary>
	public void Reset()
	{
		var rotation = Quaternion.Euler(pitch, yaw, 0);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0, 0, -distance) + target.position;
	}

	private void LateUpdate()
	{
		if (AutoRotate)
		{
			yaw += autoRotateSpeed * Time.deltaTime;
		}
		Reset();
	}
}
