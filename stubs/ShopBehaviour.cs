// Stand-in for the game's in-game money shop (ShopBehaviour). Billing is not rebuilt: opening the
// shop is only reported on the console, and it sells nothing.
using System;
using UnityEngine;

public class ShopBehaviour : MonoBehaviour
{
	public static void Show()
	{
		Console.WriteLine("shop: opened (the stand-in sells nothing)");
	}
}
