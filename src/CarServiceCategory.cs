using UnityEngine;

/// <summary>
/// Категория сервиса.
/// </summary>
public class CarServiceCategory : MonoBehaviour
{
	/// <summary>
	/// Делегат события, вызываемого при установлении категории.
	/// </summary>
	public delegate void CarServiceCategoryDelegate(CarServiceCategory category);
	/// <summary>
	/// Событие, вызываемое при установлении категории.
	/// </summary>
	public static event CarServiceCategoryDelegate onServiceCategoryChanged;


	/// <summary>
	/// Интерфейс категории.
	/// </summary>
	public CarServiceCategoryUI ui;
	/// <summary>
	/// Можно ли крутить камеру в этой категории.
	/// </summary>
	[Space]
	public bool useRotation = false;
	/// <summary>
	/// Стартовая позиция и угол обзора камеры для этой категории.
	/// </summary>
	public Transform cameraPos;
	/// <summary>
	/// Является ли категория категорией по умолчанию.
	/// </summary>
	[Space]
	public bool isDefault = false;


	private void OnEnable()
	{
		if (ui.button)
		{
			// Clicking the category button broadcasts this category to every listening service.
			ui.button.onClick.AddListener(SetCategoryVisible);
		}
	}

	private void OnDisable()
	{
		if (ui.button)
		{
			// Removed on disable so a disabled category keeps no stale listener.
			ui.button.onClick.RemoveListener(SetCategoryVisible);
		}
	}

	private void SetCategoryVisible()
	{
		// The static event has no subscribers while no service is enabled.
		if (onServiceCategoryChanged != null)
		{
			onServiceCategoryChanged(this);
		}
	}
}
