using UnityEngine;

/// <summary>
/// Base of trigger zones: the engine calls these as a collider enters or leaves the trigger.
/// </summary>
public class ColliderTrigger : MonoBehaviour
{
	protected virtual void OnTriggerEnter(Collider c)
	{
	}

	protected virtual void OnTriggerExit(Collider c)
	{
	}
}
