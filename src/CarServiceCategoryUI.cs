using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Интерфейс категории.
/// </summary>
public class CarServiceCategoryUI : MonoBehaviour
{
	/// <summary>
	/// Кнопка категории.
	/// </summary>
	public Button button;
	/// <summary>
	/// Панель категории.
	/// </summary>
	public GUIGroup ui;
	/// <summary>
	/// Основная информация.
	/// </summary>
	public RectTransform main;
	/// <summary>
	/// Событие, вызываемое при обновлении информации о категории.
	/// </summary>
	public UnityEvent onUpdateCategory;


	/// <summary>
	/// Установить видимость интерфейса.
	/// </summary>
	/// <param name="visible"></param>
	public void SetVisible(bool visible)
	{
		// Visibility is handled by the GUIGroup panel, not by turning this object on or off.
		ui.SetVisible(visible);
	}

	/// <summary>
	/// Обновить интерфейс.
	/// </summary>
	public void UpdateUI()
	{
		// Listeners added in the editor refresh the category's contents.
		onUpdateCategory.Invoke();
	}
}
