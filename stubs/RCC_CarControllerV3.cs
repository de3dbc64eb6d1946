// Stand-in for Realistic Car Controller's car controller (RCC_CarControllerV3): only the damage
// state the car service reads and the repair it asks for. It drives nothing.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public bool useDamage;
	public bool repaired = true;
	public float DamageValue;
	/// <summary>
	/// Asks the next Damage() call to repair the car.
	/// </summary>
	public bool repairNow;

	public void Damage()
	{
		if (repairNow)
		{
			DamageValue = 0;
			repaired = true;
			repairNow = false;
		}
	}
}
