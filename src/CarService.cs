/*
 * Runs the repair and tuning garage for the player's current car. EnterService parks the car at
 * carPlace, fixes the sun overhead, swaps the player for the garage camera and opens the repair
 * category if the car is damaged, otherwise the default category. ExitService restores the sun,
 * the player and the camera. Category buttons raise the static CarServiceCategory event, which
 * reaches OnServiceCategoryChanged; that handler reverts unsaved tuning, shows only that
 * category's panel and resets ApplyCost. The tuning setter overrides store the chosen option's
 * price in ApplyCost, and ApplyChanges or OnCarRepairPressed charge it through PlayerMoney.
 */
using OG;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Обеспечивает логику СТО. Включает установление камеры, 
/// настройку параметров авто, поиск категорий.
/// </summary>
public class CarService : TuningBehaviour
{
	/// <summary>
	/// Максимальное значение повреждения.
	/// </summary>
	public const float MAX_DAMAGE_VALUE = 3f;
	/// <summary>
	/// Показатель, что стоимость не определена.
	/// </summary>
	public const int APPLY_COST_UNDEFINED = -1;

	/// <summary>
	/// Дверь.
	/// </summary>
	public InteractiveTransform door;
	/// <summary>
	/// Позиция, куда машина будет помещена при входе в СТО.
	/// </summary>
	public Transform carPlace;
	/// <summary>
	/// Категория ремонта.
	/// </summary>
	[Space]
	public CarServiceCategory repairCategory;


	private CarServiceUI ui;
	private GameController gameController;
	private Transform camTransform;
	private MouseOrbitImproved rotatingCamera;
	private Sun sun;
	private PlayerMoney money;
	/// <summary>
	/// Every category under this object, inactive ones included, gathered once in Awake; the empty
	/// array lets the loops run before that.
	/// </summary>
	private CarServiceCategory[] categories = new CarServiceCategory[0];
	/// <summary>
	/// Sun rotation saved by EnterService and written back by ExitService.
	/// </summary>
	private Vector3 sunEulers = Vector3.zero;


	/// <summary>
	/// Авто.
	/// </summary>
	public TuningController car { get; private set; }
	/// <summary>
	/// Контроллер Авто.
	/// </summary>
	public RCC_CarControllerV3 carController { get; private set; }
	/// <summary>
	/// Активная категория.
	/// </summary>
	public CarServiceCategory activeCategory { get; private set; }
	/// <summary>
	/// Категория по умолчанию.
	/// </summary>
	public CarServiceCategory defaultCategory { get; private set; }
	/// <summary>
	/// Стоимость проведения всех операций.
	/// </summary>
	public int ApplyCost { get; private set; }
	/// <summary>
	/// Есть ли необходимость в ремонте.
	/// </summary>
	public bool CarNeedsRepair { get; private set; }

	
	/// <summary>
	/// Событие, вызываемое при собственно применении изменений.
	/// </summary>
	[HideInInspector]
	public UnityEvent onChangesApplied;


	private void Awake()
	{
		sun = FindObjectOfType<Sun>();
		gameController = FindObjectOfType<GameController>();
		ui = FindObjectOfType<CarServiceUI>();
		money = FindObjectOfType<PlayerMoney>();
		// The garage camera is looked up among this object's children, and its orbit script is
		// taken from the same object.
		camTransform = GetComponentInChildren<Camera>().transform;
		rotatingCamera = camTransform.GetComponent<MouseOrbitImproved>();
		categories = GetComponentsInChildren<CarServiceCategory>(true);
		foreach (var category in categories)
		{
			category.ui.SetVisible(false);
		}
		camTransform.gameObject.SetActive(false);
		// PassBehaviour stays null until EnterService points it at the car, and ExitService clears
		// it again.
		PassBehaviour = null;
	}

	private void OnEnable()
	{
		// The event is static, so the handler is added on enable and removed on disable, and a
		// disabled service gets no category clicks.
		CarServiceCategory.onServiceCategoryChanged += OnServiceCategoryChanged;
	}

	private void OnDisable()
	{
		CarServiceCategory.onServiceCategoryChanged -= OnServiceCategoryChanged;
		// Also stops the camera-easing loop started by EnterService.
		StopAllCoroutines();
	}

	/// <summary>
	/// Вызывается при установлении другой категории.
	/// </summary>
	/// <param name="category"></param>
	private void OnServiceCategoryChanged(CarServiceCategory category)
	{
		activeCategory = category;
		if (activeCategory)
		{
			activeCategory.ui.UpdateUI();
		}
		// Switching category discards any tuning not saved by ApplyChanges. This handler needs car
		// to be set, so it depends on EnterService having run.
		car.Revert();
		UpdateCategories();
		if (category == repairCategory && carController.useDamage && !carController.repaired)
		{
			// Repair cost scales with damage, and Mathf.Lerp clamps the ratio to 0..1. With
			// maxRepairCost 900 and DamageValue 1.5 the cost is (int)(900 * 0.5) = 450, and damage
			// of 3 or more costs the full 900.
			ApplyCost = (int)Mathf.Lerp(0, car.config.maxRepairCost, carController.DamageValue / MAX_DAMAGE_VALUE);
		}
		else
		{
			// Any other category starts without a price until a tuning setter assigns one.
			ApplyCost = APPLY_COST_UNDEFINED;
		}
	}

	/// <summary>
	/// Вызывается при нажатии кнопки "Выход"..
	/// </summary>
	public void OnExitCategory()
	{
		OnServiceCategoryChanged(defaultCategory);
		defaultCategory.ui.UpdateUI();
	}

	/// <summary>
	/// Установить дверь в необходимое состояние. Если требуется выполняет соответствующую анимацию.
	/// </summary>
	/// <param name="opened"></param>
	public void SetDoorOpened(bool opened)
	{
		// Interact toggles the door, so it is called only when the current state differs from the
		// requested one.
		if (door.IsOpened != opened)
		{
			door.Interact();
		}
	}

	/// <summary>
	/// Вызывается для вращения камеры.
	/// </summary>
	/// <param name="data"></param>
	public void OnRotateCamera(BaseEventData data)
	{
		// The orbit script is enabled only for categories with useRotation, so drags in other
		// categories are ignored.
		if (rotatingCamera.enabled)
		{
			rotatingCamera.OnDrag(data);
		}
	}

	/// <summary>
	/// Входит в СТО.
	/// </summary>
	public void EnterService()
	{
		car = gameController.CurrentCar.controller.GetComponent<TuningController>();
		carController = car.GetComponent<RCC_CarControllerV3>();
		PassBehaviour = car;
		car.transform.position = carPlace.position;
		car.transform.rotation = carPlace.rotation;
		// Zeroing velocity keeps the car from rolling off the spot it was just moved to.
		car.GetComponent<Rigidbody>().velocity = Vector3.zero;
		sunEulers = sun.transform.eulerAngles;
		// Points the sun straight down and calls Update once so the angle takes effect, then
		// disables the component so the angle stays fixed while in the garage.
		sun.transform.eulerAngles = new Vector3(90, 0, 0);
		sun.Update();
		sun.enabled = false;
		gameController.player.gameObject.SetActive(false);
		camTransform.gameObject.SetActive(true);
		// The first category flagged isDefault is taken; one must exist, because the camera
		// placement below reads it.
		foreach (var category in categories)
		{
			if (category.isDefault)
			{
				defaultCategory = category;
				break;
			}
		}
		// A damaged car opens straight into the repair category, where the cost is recomputed from
		// the damage value.
		CarNeedsRepair = carController.useDamage && !carController.repaired;
		if (CarNeedsRepair)
		{
			ApplyCost = car.config.maxRepairCost;
			OnServiceCategoryChanged(repairCategory);
		}
		else
		{
			OnServiceCategoryChanged(defaultCategory);
		}
		ui.Show(car);
		// The camera starts at the default viewpoint even when repair is active, and the coroutine
		// then eases it toward the active category's viewpoint.
		camTransform.position = defaultCategory.cameraPos.position;
		camTransform.rotation = defaultCategory.cameraPos.rotation;
		StartCoroutine(UpdateCameraPosition());
		// Opened car parts are closed again, since Interact toggles them.
		var parts = car.GetComponentsInChildren<InteractiveCarPart>();
		foreach (var part in parts)
		{
			if (part.IsOpened)
			{
				part.Interact();
			}
		}
		SetDoorOpened(false);
		Analytics.CustomEvent("enter_car_service");
	}

	/// <summary>
	/// Вызывается при нажатии кнопки "Починить".
	/// </summary>
	public void OnCarRepairPressed()
	{
		// A cost of zero or more is charged first, while APPLY_COST_UNDEFINED skips payment and
		// repairs straight away.
		if (ApplyCost >= 0)
		{
			if (money.GetMoney(ApplyCost))
			{
				ApplyCost = CarService.APPLY_COST_UNDEFINED;
				CarNeedsRepair = false;
				// The repair is requested through the controller's repairNow flag followed by
				// Damage(), and then the view returns to the default category.
				carController.repairNow = true;
				carController.Damage();
				OnExitCategory();
			}
			else
			{
				// If the money cannot be taken, the shop opens and the car stays damaged.
				ShopBehaviour.Show();
			}
		}
		else
		{
			ApplyCost = CarService.APPLY_COST_UNDEFINED;
			CarNeedsRepair = false;
			carController.repairNow = true;
			carController.Damage();
			OnExitCategory();
		}
	}

	/// <summary>
	/// Выходит из СТО.
	/// </summary>
	public void ExitService()
	{
		sun.transform.eulerAngles = sunEulers;
		sun.enabled = true;
		gameController.player.gameObject.SetActive(true);
		camTransform.gameObject.SetActive(false);
		ui.Hide();
		StopAllCoroutines();
		// Passing null hides every category panel and reverts unsaved tuning before PassBehaviour
		// is cleared.
		OnServiceCategoryChanged(null);
		PassBehaviour = null;
		SetDoorOpened(true);
	}

	/// <summary>
	/// Вызывается при нажатии кнопки "Применить".
	/// Сохраняет внесенные изменении.
	/// </summary>
	public void ApplyChanges()
	{
		// Uses the same payment rule as repair: a set price must be paid before car.Save, while
		// APPLY_COST_UNDEFINED saves without payment.
		if (ApplyCost >= 0)
		{
			if (money.GetMoney(ApplyCost))
			{
				ApplyCost = CarService.APPLY_COST_UNDEFINED;
				car.Save();
				onChangesApplied.Invoke();
			}
			else
			{
				ShopBehaviour.Show();
			}
		}
		else
		{
			ApplyCost = CarService.APPLY_COST_UNDEFINED;
			car.Save();
			onChangesApplied.Invoke();
		}
		// Refreshes the open panel whether or not the payment went through, so activeCategory must
		// not be null here.
		activeCategory.ui.UpdateUI();
	}

	private IEnumerator UpdateCameraPosition()
	{
		while (true)
		{
			if (activeCategory && !activeCategory.useRotation)
			{
				// Each step moves Time.deltaTime * 10 of the remaining distance, so at 0.02 s per
				// frame the camera covers 20% of the gap.
				camTransform.position = Vector3.Lerp(camTransform.position, activeCategory.cameraPos.position, Time.deltaTime * 10);
				camTransform.rotation = Quaternion.Lerp(camTransform.rotation, activeCategory.cameraPos.rotation, Time.deltaTime * 10);
			}
			// Waits about one frame between steps, and the loop runs until ExitService or
			// OnDisable stops the coroutines.
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	/// <summary>
	/// Обновляет категории.
	/// </summary>
	private void UpdateCategories()
	{
		foreach (var category in categories)
		{
			if (category != activeCategory)
			{
				category.ui.SetVisible(false);
			}
		}
		if (activeCategory)
		{
			activeCategory.ui.SetVisible(true);
			// With no active category this block is skipped, so the orbit script keeps its last
			// enabled state.
			rotatingCamera.enabled = activeCategory && activeCategory.useRotation;
			rotatingCamera.Reset();
		}
		ui.UpdateCategory();
	}


	public override void SetBrakes(int brakes)
	{
		base.SetBrakes(brakes);
		// Each setter replaces ApplyCost with the price of the option just chosen, indexed by the
		// number passed to the base setter.
		ApplyCost = car.config.brakesConfigs[brakes].price;
	}

	public override void SetCarNumber(string number)
	{
		base.SetCarNumber(number);
		ApplyCost = car.config.numberConfig.price;
	}

	public override void SetChasisColor(int color)
	{
		base.SetChasisColor(color);
		ApplyCost = car.config.chasisColors[color].price;
	}

	public override void SetEngine(int engine)
	{
		base.SetEngine(engine);
		ApplyCost = car.config.engineConfigs[engine].price;
	}

	public override void SetFrontClirrens(float clirrens)
	{
		base.SetFrontClirrens(clirrens);
		ApplyCost = car.config.clirrensConfig.price;
	}

	public override void SetRearClirrens(float clirrens)
	{
		base.SetRearClirrens(clirrens);
		ApplyCost = car.config.clirrensConfig.price;
	}

	public override void SetGlassTint(float tint)
	{
		base.SetGlassTint(tint);
		ApplyCost = car.config.glassTintConfig.price;
	}

	public override void SetSuspension(int suspension)
	{
		base.SetSuspension(suspension);
		ApplyCost = car.config.suspensionConfigs[suspension].price;
	}

	public override void SetWheel(int wheel)
	{
		base.SetWheel(wheel);
		ApplyCost = car.config.wheelConfigs[wheel].price;
	}

	public override void SetWheelColor(int wheelColor)
	{
		base.SetWheelColor(wheelColor);
		ApplyCost = car.config.wheelColors[wheelColor].price;
	}

	public override void SetDoors(int doors)
	{
		base.SetDoors(doors);
		ApplyCost = car.config.doorConfigs[doors].price;
	}
}
