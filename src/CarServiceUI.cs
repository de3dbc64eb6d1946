/*
 * Drives the car service screen through a CarService found at wake-up. Show stores the car and
 * enables the category buttons its config allows. It locks every category while the car needs
 * repair, then syncs the sliders and number field. Each Update*UI method rebuilds a category's
 * pooled ServiceButtons, with badges chosen by config price, and routes clicks to a CarService
 * setter. The apply button is not refreshed by clicks; OnGUI polls it from ApplyCost once
 * UpdateCategory has found it. Tier counters use the same PlayerPrefs keys as the tuning menu, so
 * both screens share one counter per car and category.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CarServiceUI : TuningBehaviour {

    /// <summary>
    /// Show hides this group and Hide makes it visible again.
    /// </summary>
    public GUIGroup baseUI;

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

    private CarService service;
    private TuningController car;
    private ServiceApplyButton applyButton;

    private Slider frontClirrens;
    private Slider rearClirrens;
    private Slider glassTintSlider;
    private InputField numberField;

    [Space]
    public Color selectedButtonColor = Color.green;

    public Color currentButttonColor = Color.red;
    public Color defaultButtonColor = Color.white;

    private delegate void IntDelegate(int arg);

    private void Awake() {
        // A CarService must exist in the scene; every handler calls into it.
        service = FindObjectOfType<CarService>();
        PassBehaviour = service;

        // Stays null until UpdateCategory, so OnGUI does nothing before then.
        applyButton = null;

        numberField = number.ui.main.GetComponentInChildren<InputField>(true);
        glassTintSlider = glassTint.ui.main.GetComponentInChildren<Slider>(true);

        // The clirrens panel needs at least two Sliders; the first in hierarchy order is front and
        // the second rear.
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

    public void OnExitCategoryPressed() {
        // Drops any pending tier unlock so that leaving without applying cannot advance a counter
        // later.
        service.onChangesApplied.RemoveAllListeners();
        service.OnExitCategory();
    }

    public void OnCarRepairPressed() {
        service.OnCarRepairPressed();
    }
    #endregion

    #region UI Management
    /// <summary>
    /// With a null car, only baseUI is hidden and the listeners are cleared.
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
            // Syncs from the car given to Show. normalizedValue treats each value as a 0..1
            // fraction of the slider range.
            if(frontClirrens && car.config.clirrens) {
                frontClirrens.normalizedValue = car.currentState.ClirrensFront;
            }
            if(rearClirrens && car.config.clirrens) {
                rearClirrens.normalizedValue = car.currentState.ClirrensRear;
            }
            if(glassTintSlider && car.config.glassTint) {
                glassTintSlider.normalizedValue = car.currentState.GlassTint;
            }
            if(numberField && car.config.number) {
                numberField.text = car.currentState.Number;
            }
        }
    }
    #endregion

    public void UpdateCategory() {
        // Only an active ServiceApplyButton is found; otherwise OnGUI leaves the button alone.
        applyButton = GetComponentInChildren<ServiceApplyButton>();
        UpdateCategories();
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, and each call re-reads ApplyCost. At cost 150
    /// the badge shows and the label reads 150. At 0 the button stays enabled with no badge. A
    /// negative cost disables the button.
    /// </summary>
    private void OnGUI() {
        if(applyButton) {
            applyButton.price.gameObject.SetActive(service.ApplyCost > 0);
            applyButton.button.interactable = service.ApplyCost >= 0;
            applyButton.text.text           = service.ApplyCost.ToString();
        }
    }

    private void UpdateCategories() {
        bool isEnabled;
        
        // The chained assignment gives every category button the same value: clickable only when
        // the car does not need repair.
        isEnabled = chasisColor.ui.button.interactable   = !service.CarNeedsRepair;
        isEnabled = wheels.ui.button.interactable        = isEnabled;
        isEnabled = wheelsColor.ui.button.interactable   = isEnabled;
        isEnabled = clirrens.ui.button.interactable      = isEnabled;
        isEnabled = glassTint.ui.button.interactable     = isEnabled;
        isEnabled = number.ui.button.interactable        = isEnabled;
        isEnabled = engine.ui.button.interactable        = isEnabled;
        isEnabled = suspension.ui.button.interactable    = isEnabled;
        isEnabled = brakes.ui.button.interactable        = isEnabled;
        isEnabled = doors.ui.button.interactable         = isEnabled;

        // The repair entry is shown only while repair is needed.
        repair.ui.button.gameObject.SetActive(service.CarNeedsRepair);
        // Runs after the chain: wheel colour is open only while the chain allows it and the current
        // wheel is colorable.
        wheelsColor.ui.button.interactable = isEnabled && service.car.config.wheelConfigs[service.car.currentState.Wheel].colorable;
    }

    public void UpdateColorsUI() {
        if(chasisColor && car.config.chasisColor) {
            // The list rebuilds after each click so the highlight follows the new current index;
            // the apply button is left to OnGUI.
            CreateBaseConfigs(chasisColor.ui.main, car.config.chasisColors.ToArray(), (int index) => {
                service.SetChasisColor(index);
                UpdateColorsUI();
            }, car.currentState.ChasisColor, car.savedState.ChasisColor);
        }
    }

    public void UpdateWheelsUI() {
        if(wheels && car.config.wheels) {
            CreateBaseConfigs(wheels.ui.main, car.config.wheelConfigs.ToArray(), (int index) => {
                service.SetWheel(index);
                UpdateWheelsUI();
            }, car.currentState.Wheel, car.savedState.Wheel);
        }
    }

    public void UpdateWheelsColorUI() {
        if(wheelsColor && car.config.wheelColor) {
            CreateBaseConfigs(wheelsColor.ui.main, car.config.wheelColors.ToArray(), (int index) => {
                service.SetWheelColor(index);
                UpdateWheelsColorUI();
            }, car.currentState.WheelColor, car.savedState.WheelColor);
        }
    }

    public void UpdateEngineUI() {
        if(engine && car.config.engine) {

            CreateStepConfig(engine.ui.main, car.config.engineConfigs.ToArray(),
                string.Format("{0}_engine_tear", car.carId).GetHashCode().ToString(), (int index) => {
                    service.SetEngine(index);
                    UpdateEngineUI();
            }, car.currentState.EngineTear, car.savedState.EngineTear);
        }
    }

    public void UpdateSuspensionUI() {
        if(suspension && car.config.suspension) {

            CreateStepConfig(suspension.ui.main, car.config.suspensionConfigs.ToArray(),
                string.Format("{0}_suspension_tear", car.carId).GetHashCode().ToString(), (int index) => {
                    service.SetSuspension(index);
                    UpdateSuspensionUI();
            }, car.currentState.SuspensionTear, car.savedState.SuspensionTear);
        }
    }

    public void UpdateBrakesUI() {
        if(brakes && car.config.brakes) {

            CreateStepConfig(brakes.ui.main, car.config.brakesConfigs.ToArray(),
                string.Format("{0}_brakes_tear", car.carId).GetHashCode().ToString(), (int index) => {
                    service.SetBrakes(index);
                    UpdateBrakesUI();
            }, car.currentState.BrakesTear, car.savedState.BrakesTear);
        }
    }

    public void UpdateDoorsUI() {
        if(doors && car.config.doors) {
            CreateBaseConfigs(doors.ui.main, car.config.doorConfigs.ToArray(), (int index) => {
                service.SetDoors(index);
                UpdateDoorsUI();
            }, car.currentState.Door, car.savedState.Door);
        }
    }

    #region UI Elements Creation
    /// <summary>
    /// Binds pooled button i to configs[i] and hides the surplus buttons. The money badge shows for
    /// a positive price and the free badge for zero, so a negative price shows neither. The donate
    /// badge is always hidden, and the ad badge is not touched.
    /// </summary>
    private void CreateBaseConfigs(RectTransform container, BaseConfig[] configs, IntDelegate clickDelegate, int currentIndex = -1, int savedIndex = -1) {
        ServiceButton[] buttons = container.GetComponentsInChildren<ServiceButton>(true);

        for(int i = 0; i < buttons.Length; i++) {
            ServiceButton button = buttons[i];

            if(i < configs.Length) {
                button.gameObject.SetActive(true);
                BaseConfig config = configs[i];

                button.donate.ui.gameObject.SetActive(false);
                button.money.ui.gameObject.SetActive(config.price > 0);
                button.free.ui.gameObject.SetActive(config.price == 0);

                button.image.sprite = config.icon;
                button.image.color = config.iconColor;

                button.money.text.text = config.price.ToString();

                // When current and saved coincide, the current colour wins.
                if(i == currentIndex) {
                    button.button.targetGraphic.color = currentButttonColor;
                } else if(i == savedIndex) {
                    button.button.targetGraphic.color = selectedButtonColor;
                } else {
                    button.button.targetGraphic.color = defaultButtonColor;
                }

                button.button.interactable = true;
                button.iapButton.enabled = false;
                // Every click rebuilds the list, so clearing keeps one handler per button.
                button.button.onClick.RemoveAllListeners();
                // A for loop shares its variable, so each listener needs its own copy.
                int index = i;
                button.button.onClick.AddListener(() => {
                    clickDelegate(index);
                });
            } else {
                button.gameObject.SetActive(false);
            }
        }
    }

    private void CreateStepConfig(RectTransform container, BaseConfig[] configs, string prefsTag, IntDelegate clickDelegate, int currentIndex = -1, int savedIndex = -1) {
        ServiceButton[] buttons = container.GetComponentsInChildren<ServiceButton>(true);

        // The default of 1 leaves tier 0 unlocked and tier 1 next.
        int unlockedValue = PlayerPrefs.GetInt(prefsTag, 1);

        for(int i = 0; i < buttons.Length; i++) {
            ServiceButton button = buttons[i];

            // With unlockedValue 2, tiers 0–2 can be clicked and tier 3 onward is dimmed and
            // disabled.
            bool unlocked = i < unlockedValue;
            bool readyToUnlock = i == unlockedValue;

            if(i < configs.Length) {
                button.gameObject.SetActive(true);
                BaseConfig config = configs[i];

                // Badges follow price alone, whatever the unlock progress.
                button.donate.ui.gameObject.SetActive(false);
                button.money.ui.gameObject.SetActive(config.price > 0);
                button.free.ui.gameObject.SetActive(config.price == 0);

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
                    // The unlock count rises only when changes are applied and only for the next
                    // tier; the captured unlockedValue keeps repeat applies from advancing it
                    // twice. A new click drops the listener of an earlier click, so only the tier
                    // last picked can unlock.
                    service.onChangesApplied.RemoveAllListeners();
                    service.onChangesApplied.AddListener(() => {
                        if(index == unlockedValue) {
                            // All listeners from this pass share the captured counter until the
                            // next rebuild.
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
    /// Passes the drag data to the service's camera rotation.
    /// </summary>
    public void OnDrag(BaseEventData data) {
        service.OnRotateCamera(data);
    }
}
