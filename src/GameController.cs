using UnityEngine;

/// <summary>
/// The game's player and the car being driven.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// The player's object, hidden while in the car service.
	/// </summary>
	public GameObject player;
	public Car CurrentCar;

	/// <summary>
	/// The car being driven.
	/// </summary>
	[System.Serializable]
	public class Car
	{
		public RCC_CarControllerV3 controller;
	}
}
