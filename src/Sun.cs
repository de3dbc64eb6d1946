using UnityEngine;

/// <summary>
/// The sun: its light follows its height.
/// </summary>
[RequireComponent(typeof(Light))]
public class Sun : MonoBehaviour
{
	private Light sunLight;

	private void Awake()
	{
		sunLight = GetComponent<Light>();
	}

	/// <summary>
	/// Full light straight down (90°), none at or below the horizon.
	/// </summary>
	public void Update()
	{
		sunLight.intensity = Mathf.Clamp01(Mathf.Sin(transform.eulerAngles.x * Mathf.Deg2Rad));
	}
}
