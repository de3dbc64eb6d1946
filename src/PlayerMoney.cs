using UnityEngine;

/// <summary>
/// The player's balance.
/// </summary>
public class PlayerMoney : MonoBehaviour
{
	public int money;

	/// <summary>
	/// Takes the sum when there is enough; otherwise changes nothing and answers false.
	/// </summary>
	public bool GetMoney(int sum)
	{
		if (money < sum)
		{
			return false;
		}
		money -= sum;
		return true;
	}
}
