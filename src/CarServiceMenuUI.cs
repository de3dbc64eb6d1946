/*
 * Drives the tuning menu screen for a car through a MenuService found at wake-up. Show stores the
 * car, enables only the category buttons its config allows, and syncs the sliders and number field
 * from the current state. Each Update*UI method fills a category's pooled ServiceButtons from a
 * config list, colours the current and saved choices, and routes clicks to a MenuService setter;
 * after each click the list rebuilds itself and the apply button refreshes. Engine, suspension and
 * brakes are tiered: a PlayerPrefs counter gates them and advances only through the service's
 * onChangesApplied event, whose listeners Show, Hide and leaving a category all clear.
 * Apply-button refreshes do nothing until UpdateCategory has found that button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;

public class CarServiceMenuUI : TuningBehaviour {

    /// <summary>
    /// Show hides this group and Hide makes it visible again.
    /// </summary>
    public GUIGroup baseUI;

    public GUIGroup adVideoDialog;

    [Space]
    public CarServiceCategory repair;

    public CarServiceCategory categories;
    public CarServiceCategory chasisColor;
    public CarServiceCategory wheels;
    public CarServiceCategory wheelsColor;
    public CarServiceCategory glassTint;
    public CarServiceCategory clirrens;
    public CarServiceCategory doors;
    public CarServiceCategory engine;
    public CarServiceCategory suspension;
    public CarServiceCategory brakes;
    public CarServiceCategory number;

    private MenuService service;
    private TuningController car;
    private ServiceApplyButton applyButton;

    private Slider frontClirrens;
    private Slider rearClirrens;
    private Slider glassTintSlider;
    private InputField numberField;

    [Space]
    public Color selectedButtonColor = Color.green;

    /// <summary>
    /// Marks the option matching the car's current state; it takes precedence over
    /// selectedButtonColor.
    /// </summary>
    public Color currentButttonColor = Color.red;
    public Color defaultButtonColor = Color.white;

    /// <summary>
    /// Receives the index of the clicked option within the config list.
    /// </summary>
    private delegate void IntDelegate(int arg);

    private void Awake() {
        // A MenuService must exist in the scene, since nearly every method here calls into it.
        service = FindObjectOfType<MenuService>();
        PassBehaviour = service;

        // Stays null until UpdateCategory finds the button, so UpdateServiceButton does nothing
        // before then.
        applyButton = null;

        // Passing true searches inactive children as well, so hidden category panels still yield
        // their controls.
        numberField = number.ui.main.GetComponentInChildren<InputField>(true);
        glassTintSlider = glassTint.ui.main.GetComponentInChildren<Slider>(true);

        // The clirrens panel needs at least two Sliders; the first in hierarchy order is treated
        // as front and the second as rear.
        frontClirrens = clirrens.ui.main.GetComponentsInChildren<Slider>(true)[0];
        rearClirrens = clirrens.ui.main.GetComponentsInChildren<Slider>(true)[1];
    }

    #region Callbacks
    public void OnExitPressed() {
        service.ExitService();
    }

    public void OnApplyPressed() {
        service.ApplyChanges();
    }

    /// <summary>
    /// Only refreshes the apply button's state; it does not touch the option lists.
    /// </summary>
    public void OnChangedApplied() {
        UpdateServiceButton();
    }

    public void OnExitCategoryPressed() {
        // Clearing first drops any pending tier unlock registered by CreateStepConfig, so leaving
        // a category without applying cannot advance the counter on a later apply.
        service.onChangesApplied.RemoveAllListeners();
        service.OnExitCategory();
    }

    public void OnCarRepairPressed() {
        service.OnCarRepairPressed();
    }
    #endregion

    #region UI Management
    /// <summary>
    /// With car left null, InitializeUI skips everything, so only baseUI is hidden and the
    /// listeners are cleared.
    /// </summary>
    public void Show(TuningController car = null) {
        baseUI.SetVisible(false);

        this.car = car;
        InitializeUI();
        service.onChangesApplied.RemoveAllListeners();
    }

    public void Hide() {
        baseUI.SetVisible(true);
        service.onChangesApplied.RemoveAllListeners();
    }

    private void InitializeUI() {
        if(car) {
            // Each category button appears only when the car's config enables it; the repair and
            // categories buttons are not changed here.
            chasisColor.ui.button.gameObject.SetActive(car.config.chasisColor);
            wheels.ui.button.gameObject.SetActive(car.config.wheels);
            wheelsColor.ui.button.gameObject.SetActive(car.config.wheelColor);
            clirrens.ui.button.gameObject.SetActive(car.config.clirrens);
            glassTint.ui.button.gameObject.SetActive(car.config.glassTint);
            number.ui.button.gameObject.SetActive(car.config.number);
            engine.ui.button.gameObject.SetActive(car.config.engine);
            suspension.ui.button.gameObject.SetActive(car.config.suspension);
            brakes.ui.button.gameObject.SetActive(car.config.brakes);
            doors.ui.button.gameObject.SetActive(car.config.doors);

            UpdateCategories();
        }
    }
    #endregion

    public void UpdateCategory() {
        // GetComponentInChildren without includeInactive finds only active buttons, so an inactive
        // apply button leaves this null and later refreshes do nothing.
        applyButton = GetComponentInChildren<ServiceApplyButton>();
        UpdateCategories();
        UpdateServiceButton();
    }

    public void UpdateServiceButton() {
        if(applyButton) {
            // Apply is clickable only while a config is selected. Each badge shows only for a
            // selected config still locked by its kind; for example, a MONEY-locked config not yet
            // unlocked shows the price badge, and its price becomes the label.
            applyButton.button.interactable = service.selectedConfig != null;
            applyButton.ad.gameObject.SetActive(service.selectedConfig != null && service.selectedConfig.lockType == LockType.AD && !service.selectedConfig.Unlocked);
            applyButton.price.gameObject.SetActive(service.selectedConfig != null && service.selectedConfig.lockType == LockType.MONEY && !service.selectedConfig.Unlocked);

            if (service.selectedConfig != null) applyButton.text.text = service.selectedConfig.price.ToString();
        }
    }

    private void UpdateCategories() {
        // The repair entry is always hidden in this menu.
        repair.ui.button.gameObject.SetActive(false);
        // This reads service.car rather than the car given to Show. The current wheel index must
        // fall inside wheelConfigs.
        wheelsColor.ui.button.interactable = service.car.config.wheelConfigs[service.car.currentState.Wheel].colorable;
        if(frontClirrens && service.car.config.clirrens) {
            // normalizedValue treats the state value as a 0..1 fraction of the slider range, so
            // 0.5 puts the handle midway.
            frontClirrens.normalizedValue = service.car.currentState.ClirrensFront;
        }
        if(rearClirrens && service.car.config.clirrens) {
            rearClirrens.normalizedValue = service.car.currentState.ClirrensRear;
        }
        if(glassTintSlider && service.car.config.glassTint) {
            glassTintSlider.normalizedValue = service.car.currentState.GlassTint;
        }
        if(numberField && service.car.config.number) {
            numberField.text = service.car.currentState.Number;
        }
    }

    public void UpdateColorsUI() {
        // The bool test on the category is Unity's object check. The click handler rebuilds the
        // same list so the highlight follows the new current index.
        if(chasisColor && car.config.chasisColor) {
            CreateBaseConfigs(chasisColor.ui.main, car.config.chasisColors.ToArray(), (int index) => {
                service.SetChasisColor(index);
                UpdateColorsUI();
                UpdateServiceButton();
            }, car.currentState.ChasisColor, car.savedState.ChasisColor);
        }
    }

    public void UpdateWheelsUI() {
        if(wheels && car.config.wheels) {
            CreateBaseConfigs(wheels.ui.main, car.config.wheelConfigs.ToArray(), (int index) => {
                service.SetWheel(index);
                UpdateWheelsUI();
                UpdateServiceButton();
            }, car.currentState.Wheel, car.savedState.Wheel);
        }
    }

    public void UpdateWheelsColorUI() {
        if(wheelsColor && car.config.wheelColor) {
            CreateBaseConfigs(wheelsColor.ui.main, car.config.wheelColors.ToArray(), (int index) => {
                service.SetWheelColor(index);
                UpdateWheelsColorUI();
                UpdateServiceButton();
            }, car.currentState.WheelColor, car.savedState.WheelColor);
        }
    }

    public void UpdateEngineUI() {
        if(engine && car.config.engine) {

            // The key combines car id and category and is hashed to a number string, so each car
            // and category keeps its own tier counter.
            CreateStepConfig(engine.ui.main, car.config.engineConfigs.ToArray(),
                string.Format("{0}_engine_tear", car.carId).GetHashCode().ToString(), (int index) => {
                service.SetEngine(index);
                UpdateEngineUI();
                UpdateServiceButton();
            }, car.currentState.EngineTear, car.savedState.EngineTear);
        }
    }

    public void UpdateSuspensionUI() {
        if(suspension && car.config.suspension) {

            CreateStepConfig(suspension.ui.main, car.config.suspensionConfigs.ToArray(),
                string.Format("{0}_suspension_tear", car.carId).GetHashCode().ToString(), (int index) => {
                service.SetSuspension(index);
                UpdateSuspensionUI();
                UpdateServiceButton();
            }, car.currentState.SuspensionTear, car.savedState.SuspensionTear);
        }
    }

    public void UpdateBrakesUI() {
        if(brakes && car.config.brakes) {

            CreateStepConfig(brakes.ui.main, car.config.brakesConfigs.ToArray(),
                string.Format("{0}_brakes_tear", car.carId).GetHashCode().ToString(), (int index) => {
                service.SetBrakes(index);
                UpdateBrakesUI();
                UpdateServiceButton();
            }, car.currentState.BrakesTear, car.savedState.BrakesTear);
        }
    }

    public void UpdateDoorsUI() {
        if(doors && car.config.doors) {
            CreateBaseConfigs(doors.ui.main, car.config.doorConfigs.ToArray(), (int index) => {
                service.SetDoors(index);
                UpdateDoorsUI();
                UpdateServiceButton();
            }, car.currentState.Door, car.savedState.Door);
        }
    }

    #region Установка параметров
    /// <summary>
    /// Each setter defers to the base implementation and then refreshes the apply button so it
    /// reflects the change.
    /// </summary>
    public override void SetRearClirrens(float clirrens) {
        base.SetRearClirrens(clirrens);
        UpdateServiceButton();
    }

    public override void SetFrontClirrens(float clirrens) {
        base.SetFrontClirrens(clirrens);
        UpdateServiceButton();
    }

    public override void SetGlassTint(float tint) {
        base.SetGlassTint(tint);
        UpdateServiceButton();
    }

    public override void SetCarNumber(string number) {
        base.SetCarNumber(number);
        UpdateServiceButton();
    }
    #endregion

    #region UI Elements Creation
    /// <summary>
    /// Walks the pooled buttons, including inactive ones, in hierarchy order and binds button i to
    /// configs[i]. With 6 buttons and 4 configs, buttons 0–3 are shown and 4–5 hidden; configs
    /// beyond the button count get no button. The default index of -1 matches no button.
    /// </summary>
    private void CreateBaseConfigs(RectTransform container, BaseConfig[] configs, IntDelegate clickDelegate, int currentIndex = -1, int savedIndex = -1) {
        ServiceButton[] buttons = container.GetComponentsInChildren<ServiceButton>(true);

        for(int i = 0; i < buttons.Length; i++) {
            ServiceButton button = buttons[i];

            if(i < configs.Length) {
                button.gameObject.SetActive(true);
                BaseConfig config = configs[i];
                var unlocked = config.Unlocked;

                // A locked config shows the one badge matching its lockType. An unlocked config of
                // any kind shows only the free badge.
                button.donate.ui.gameObject.SetActive(config.lockType == LockType.DONATE && !unlocked);
                button.ad.ui.gameObject.SetActive(config.lockType == LockType.AD && !unlocked);
                button.money.ui.gameObject.SetActive(config.lockType == LockType.MONEY && !unlocked);
                button.free.ui.gameObject.SetActive(config.lockType == LockType.NONE || unlocked);

                button.image.sprite = config.icon;
                button.image.color = config.iconColor;

                button.money.text.text = config.price.ToString();

                // The current state gets currentButttonColor and the saved state
                // selectedButtonColor.
                if(i == currentIndex) {
                    // When current and saved are the same index this branch wins, so the saved
                    // colour appears only on a different option.
                    button.button.targetGraphic.color = currentButttonColor;
                } else if(i == savedIndex) {
                    button.button.targetGraphic.color = selectedButtonColor;
                } else {
                    button.button.targetGraphic.color = defaultButtonColor;
                }

                button.button.interactable = true;
                // The IAPButton stays disabled; clicks go only through the Button listener below.
                button.iapButton.enabled = false;
                // Every click rebuilds the list, so handlers would stack without this clear.
                button.button.onClick.RemoveAllListeners();
                // A C# for loop shares one variable across iterations, so capturing i directly
                // would give every listener its final value.
                int index = i;
                button.button.onClick.AddListener(() => {
                    clickDelegate(index);
                });
            } else {
                button.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works like CreateBaseConfigs, except that tiers unlock in order from a PlayerPrefs counter
    /// under prefsTag.
    /// </summary>
    private void CreateStepConfig(RectTransform container, BaseConfig[] configs, string prefsTag, IntDelegate clickDelegate, int currentIndex = -1, int savedIndex = -1) {
        ServiceButton[] buttons = container.GetComponentsInChildren<ServiceButton>(true);

        // The default of 1 means a car with no saved value has tier 0 unlocked and tier 1 next.
        int unlockedValue = PlayerPrefs.GetInt(prefsTag, 1);

        for(int i = 0; i < buttons.Length; i++) {
            ServiceButton button = buttons[i];

            // For example, with unlockedValue 2, tiers 0 and 1 are unlocked and tier 2 is ready;
            // tier 3 and beyond are dimmed to alpha 0.3 and cannot be clicked.
            bool unlocked      = i < unlockedValue;
            bool readyToUnlock = i == unlockedValue;

            if(i < configs.Length) {
                button.gameObject.SetActive(true);
                BaseConfig config = configs[i];

                // Badges here follow lockType alone, whatever the unlock progress.
                button.donate.ui.gameObject.SetActive(config.lockType == LockType.DONATE);
                button.ad.ui.gameObject.SetActive(config.lockType == LockType.AD);
                button.money.ui.gameObject.SetActive(config.lockType == LockType.MONEY);
                button.free.ui.gameObject.SetActive(config.lockType == LockType.NONE);

                button.image.sprite = config.icon;
                Color color = config.iconColor;
                color.a = unlocked || readyToUnlock ? config.iconColor.a : .3f;
                button.image.color = color;

                button.money.text.text = config.price.ToString();

                if(i == currentIndex) {
                    button.button.targetGraphic.color = currentButttonColor;
                } else if(i == savedIndex) {
                    button.button.targetGraphic.color = selectedButtonColor;
                } else {
                    button.button.targetGraphic.color = defaultButtonColor;
                }

                button.iapButton.enabled = false;
                button.button.interactable = unlocked || readyToUnlock;
                button.button.onClick.RemoveAllListeners();
                int index = i;
                button.button.onClick.AddListener(() => {
                    // The unlock counter only advances once changes are applied, and only if the
                    // clicked tier was the next one. Each click replaces the listener of an earlier
                    // click, so only the tier last picked can unlock; the index check keeps repeat
                    // applies from advancing twice.
                    service.onChangesApplied.RemoveAllListeners();
                    service.onChangesApplied.AddListener(() => {
                        if(index == unlockedValue) {
                            // Every listener built in this pass captures the same unlockedValue,
                            // so an increment also changes what later applies compare against
                            // until the list is rebuilt.
                            unlockedValue++;
                            PlayerPrefs.SetInt(prefsTag, unlockedValue);
                        }
                    });
                    clickDelegate(index);
                });
            } else {
                button.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Passes the pointer drag data straight to the service's camera rotation.
    /// </summary>
    public void OnDrag(BaseEventData data) {
        service.OnRotateCamera(data);
    }
}
