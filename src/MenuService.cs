/*
 * Drives the cosmetic tuning menu around a car already placed under carPlace, using the first
 * camera found in the scene. EnterService pauses auto-rotation, stores the current camera pose as
 * the default category's viewpoint and opens that category, and ExitService hands the camera back
 * to auto-rotation and hides the menu. Tuning setter overrides record in selectedConfig which
 * config the chosen option belongs to. ApplyChanges then clears that config's lock by ad, by money
 * or for free before OnChangedApplied saves the car. Category changes arrive through the static
 * CarServiceCategory event and revert unsaved changes.
 */
using OG;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Обеспечивает логику СТО по кастомизации внешнего вида авто. Включает установление камеры, 
/// настройку параметров авто, поиск категорий.
/// </summary>
public class MenuService : TuningBehaviour
{
	/// <summary>
	/// Позиция, куда машина будет помещена при входе в СТО.
	/// </summary>
	public Transform carPlace;


	private CarServiceMenuUI ui;
	private Transform camTransform;
	private MouseOrbitImproved rotatingCamera;
	private PlayerMoney money;
	private CarServiceCategory[] categories = new CarServiceCategory[0];


	/// <summary>
	/// Авто.
	/// </summary>
	public TuningController car { get; private set; }
	/// <summary>
	/// Активная категория.
	/// </summary>
	public CarServiceCategory activeCategory { get; private set; }
	/// <summary>
	/// Категория по умолчанию.
	/// </summary>
	public CarServiceCategory defaultCategory { get; private set; }

	/// <summary>
	/// Выбранная в данный момент конфигурация.
	/// </summary>
	public BaseConfig selectedConfig;
	

	/// <summary>
	/// Событие, вызываемое при применении изменений.
	/// </summary>
	[HideInInspector]
	public UnityEvent onChangesApplied;


	private void Awake()
	{
		ui = FindObjectOfType<CarServiceMenuUI>();
		money = FindObjectOfType<PlayerMoney>();
		// Takes whichever Camera FindObjectOfType returns, so the menu and the orbit script share
		// that scene camera.
		camTransform = FindObjectOfType<Camera>().transform;
		rotatingCamera = camTransform.GetComponent<MouseOrbitImproved>();
		categories = GetComponentsInChildren<CarServiceCategory>(true);
		foreach (var category in categories)
		{
			category.ui.SetVisible(false);
		}
		// PassBehaviour stays null until EnterService points it at the car.
		PassBehaviour = null;
	}

	/// <summary>
	/// Вызывается при завершении просмотра рекламы для доступа к модификации.
	/// </summary>
	public void OnRewardVideoWatched()
	{
		
	}

	private void OnEnable()
	{
		// The event is static, so the handler is subscribed only while enabled.
		CarServiceCategory.onServiceCategoryChanged += OnServiceCategoryChanged;
	}

	private void OnDisable()
	{
		CarServiceCategory.onServiceCategoryChanged -= OnServiceCategoryChanged;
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
			// Gives the orbit script the viewpoint's yaw (euler y) and pitch (euler x), so its
			// angles match that category's view.
			rotatingCamera.SetAngle(new Vector2(activeCategory.cameraPos.eulerAngles.y, activeCategory.cameraPos.eulerAngles.x));
		}
		// Unsaved tuning is dropped on every category switch, so car must already be set by
		// EnterService.
		car.Revert();
		UpdateCategories();
	}

	/// <summary>
	/// Вызывается при нажатии кнопки "Выход".
	/// </summary>
	public void OnExitCategory()
	{
		OnServiceCategoryChanged(defaultCategory);
		defaultCategory.ui.UpdateUI();
		// With selectedConfig cleared, a later ApplyChanges does nothing until another option is
		// picked.
		selectedConfig = null;
	}

	/// <summary>
	/// Вызывается для вращения камеры.
	/// </summary>
	/// <param name="data"></param>
	public void OnRotateCamera(BaseEventData data)
	{
		if (rotatingCamera.enabled)
		{
			rotatingCamera.OnDrag(data);
		}
	}

	/// <summary>
	/// Вызывается для входа в меню модификаций.
	/// </summary>
	public void EnterService()
	{
		// Auto-rotation stays off for the whole menu session and is restored in ExitService.
		rotatingCamera.AutoRotate = false;
		// Only an active TuningController under carPlace is taken, and the car is not moved.
		car = carPlace.GetComponentInChildren<TuningController>(false);
		PassBehaviour = car;
		foreach (var category in categories)
		{
			if (category.isDefault)
			{
				defaultCategory = category;
				break;
			}
		}
		// Overwrites the default viewpoint with the camera's current pose, so going back to the
		// default category eases the camera to where the menu was opened.
		defaultCategory.cameraPos.SetPositionAndRotation(camTransform.position, camTransform.rotation);
		OnServiceCategoryChanged(defaultCategory);
		ui.Show(car);
		StartCoroutine(UpdateCameraPosition());
		// Opened car parts are toggled shut with Interact.
		var parts = car.GetComponentsInChildren<InteractiveCarPart>();
		foreach (var part in parts)
		{
			if (part.IsOpened)
			{
				part.Interact();
			}
		}
		Analytics.CustomEvent("enter_car_service");
	}

	/// <summary>
	/// Вызывается при нажатии кнопки "Починить".
	/// </summary>
	public void OnCarRepairPressed()
	{
		
	}

	/// <summary>
	/// Вызывается для выхода из меню модификаций.
	/// </summary>
	public void ExitService()
	{
		rotatingCamera.AutoRotate = true;
		ui.Hide();
		StopAllCoroutines();
		// The orbit script is re-enabled here because the null category change below skips the
		// block that would set it.
		rotatingCamera.enabled = true;
		// Passing null hides every panel and reverts anything not yet applied.
		OnServiceCategoryChanged(null);
		PassBehaviour = null;
	}

	/// <summary>
	/// Вызывается при нажатии кнопки "Применить".
	/// Сохраняет внесенные изменении.
	/// </summary>
	public void ApplyChanges()
	{
		// With nothing selected, applying does nothing.
		if (selectedConfig != null)
		{
			if (selectedConfig.Unlocked)
			{
				// A config that is already unlocked is applied without cost or ad.
				OnChangedApplied();
			}
			else
			{
				switch (selectedConfig.lockType)
				{
					case LockType.AD:
						if (AdsManagerV2.Instance)
						{
							// Changes are applied only inside the ad callback, and without an
							// AdsManagerV2 instance nothing happens.
							AdsManagerV2.Instance.ShowRewardedVideoWithCallback(AdShowingType.USE_ORDER, () =>
							{
								Analytics.CustomEvent("tuning_unlocked", new AnalyticsParameterBuilder()
								.Add("id", selectedConfig.ID)
								.Build());
								OnChangedApplied();
							});
						}
						break;
					case LockType.NONE:
						OnChangedApplied();
						break;
					case LockType.MONEY:
						// The price is charged through PlayerMoney. If that fails the shop opens
						// and the selection is kept for another try.
						if (money.GetMoney(selectedConfig.price))
						{
							OnChangedApplied();
						}
						else
						{
							ShopBehaviour.Show();
						}
						break;
					case LockType.DONATE:
						// DONATE configs are not applied from here.
						break;
				}
			}
		}
	}

	/// <summary>
	/// Вызывается при окончательном применении изменений.
	/// </summary>
	private void OnChangedApplied()
	{
		car.Save();
		onChangesApplied.Invoke();
		// Marks the config unlocked so that applying it again takes the free branch; this must run
		// before the next line clears selectedConfig.
		selectedConfig.Unlocked = true;
		selectedConfig = null;
		ui.OnChangedApplied();
		ui.UpdateCategory();
	}

	private IEnumerator UpdateCameraPosition()
	{
		while (true)
		{
			if (activeCategory && !activeCategory.useRotation)
			{
				// Each step covers Time.deltaTime * 10 of the remaining gap, which is 20% at 0.02
				// s per frame.
				camTransform.position = Vector3.Lerp(camTransform.position, activeCategory.cameraPos.position, Time.deltaTime * 10);
				camTransform.rotation = Quaternion.Lerp(camTransform.rotation, activeCategory.cameraPos.rotation, Time.deltaTime * 10);
			}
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
			// Orbiting is enabled only for categories with useRotation; in other categories the
			// easing loop moves the camera.
			rotatingCamera.enabled = activeCategory && activeCategory.useRotation;
			rotatingCamera.Reset();
		}
		ui.UpdateCategory();
	}


	public override void SetBrakes(int brakes)
	{
		base.SetBrakes(brakes);
		// Each setter records the config of the option just chosen, indexed by the number passed
		// to the base setter, and front and rear clearance share clirrensConfig.
		selectedConfig = car.config.brakesConfigs[brakes];
	}

	public override void SetCarNumber(string number)
	{
		base.SetCarNumber(number);
		selectedConfig = car.config.numberConfig;
	}

	public override void SetChasisColor(int color)
	{
		base.SetChasisColor(color);
		selectedConfig = car.config.chasisColors[color];
	}

	public override void SetEngine(int engine)
	{
		base.SetEngine(engine);
		selectedConfig = car.config.engineConfigs[engine];
	}

	public override void SetFrontClirrens(float clirrens)
	{
		base.SetFrontClirrens(clirrens);
		selectedConfig = car.config.clirrensConfig;
	}

	public override void SetRearClirrens(float clirrens)
	{
		base.SetRearClirrens(clirrens);
		selectedConfig = car.config.clirrensConfig;
	}

	public override void SetGlassTint(float tint)
	{
		base.SetGlassTint(tint);
		selectedConfig = car.config.glassTintConfig;
	}

	public override void SetSuspension(int suspension)
	{
		base.SetSuspension(suspension);
		selectedConfig = car.config.suspensionConfigs[suspension];
	}

	public override void SetWheel(int wheel)
	{
		base.SetWheel(wheel);
		selectedConfig = car.config.wheelConfigs[wheel];
	}

	public override void SetWheelColor(int wheelColor)
	{
		base.SetWheelColor(wheelColor);
		selectedConfig = car.config.wheelColors[wheelColor];
	}

	public override void SetDoors(int doors)
	{
		base.SetDoors(doors);
		selectedConfig = car.config.doorConfigs[doors];
	}
}
