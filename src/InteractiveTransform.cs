using UnityEngine;

/// <summary>
/// Something that opens and closes, such as a door: Interact flips it and turns it to its opened or
/// closed angles.
/// </summary>
public class InteractiveTransform : MonoBehaviour
{
	public Vector3 openedAngles;
	public Vector3 closedAngles;

	public bool IsOpened { get; private set; }

	public void Interact()
	{
		IsOpened = !IsOpened;
		transform.eulerAngles = IsOpened ? openedAngles : closedAngles;
	}
}
