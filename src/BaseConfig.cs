using UnityEngine;

/// <summary>
/// One option of a category: its price, icon and lock. Once unlocked it stays open.
/// </summary>
[System.Serializable]
public class BaseConfig
{
	public string ID;
	public int price;
	public Sprite icon;
	public Color iconColor = Color.white;
	public LockType lockType;

	/// <summary>
	/// Whether the option is unlocked, kept in PlayerPrefs under ID.
	/// </summary>
	public bool Unlocked
	{
		get
		{
			return PlayerPrefs.GetInt(ID, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(ID, value ? 1 : 0);
		}
	}
}

/// <summary>
/// A wheel option.
/// </summary>
[System.Serializable]
public class WheelConfig : BaseConfig
{
	/// <summary>
	/// Whether the wheel takes a wheel colour.
	/// </summary>
	public bool colorable;
}

/// <summary>
/// What an option asks before it is unlocked.
/// </summary>
public enum LockType
{
	NONE,
	MONEY,
	AD,
	DONATE
}
