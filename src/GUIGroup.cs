using UnityEngine;

/// <summary>
/// A part of the interface shown and hidden as one.
/// </summary>
public class GUIGroup : MonoBehaviour
{
	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}
}
