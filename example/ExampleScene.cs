/*
 * Builds a garage, menu or harbour scene from code and then drives it the way a player would. The
 * constructor builds everything under an inactive root, wiring the service UI's fields and events
 * by name through reflection, and then activates the root so that every component wakes with its
 * fields already set. While building, the scene fills the categories, buttons and sliders tables.
 * Command later reads those tables to reach a control, deliver the input and run one frame. Status
 * reads the scripts' state back as text, and Program prints that text after each command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OG;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The engine's part and no more: builds one scene in code under an inactive root, sets the fields
/// and wires the events as the editor would, activates it, then delivers the player's commands and
/// runs a frame after each. Every result comes from the game's scripts.
/// </summary>
public class ExampleScene : IDisposable
{
	/// <summary>
	/// Seconds passed to EngineHost.RunFrame once after construction and again after every command,
	/// unknown commands included.
	/// </summary>
	public const float FrameTime = 0.05f;
	/// <summary>
	/// Program accepts only these kinds. "harbour" builds the horn zone; the other two build a
	/// service scene, and only "menu" builds the menu variant.
	/// </summary>
	public static readonly string[] Kinds = { "garage", "menu", "harbour" };

	/// <summary>
	/// The service UIs' category fields; the first is the default one.
	/// </summary>
	private static readonly string[] categoryNames = { "categories", "repair", "chasisColor", "wheels", "wheelsColor", "glassTint", "clirrens", "doors", "engine", "suspension", "brakes", "number" };
	/// <summary>
	/// Categories that get useRotation set on their CarServiceCategory.
	/// </summary>
	private static readonly string[] rotatingCategories = { "categories", "chasisColor", "wheels", "wheelsColor", "glassTint", "doors" };
	/// <summary>
	/// Maps a category to the UI method bound to its onUpdateCategory event; only these categories
	/// get option buttons.
	/// </summary>
	private static readonly Dictionary<string, string> updateMethods = new Dictionary<string, string>
	{
		["chasisColor"] = "UpdateColorsUI", ["wheels"] = "UpdateWheelsUI", ["wheelsColor"] = "UpdateWheelsColorUI", ["doors"] = "UpdateDoorsUI",
		["engine"] = "UpdateEngineUI", ["suspension"] = "UpdateSuspensionUI", ["brakes"] = "UpdateBrakesUI",
	};
	/// <summary>
	/// Option prices by category; "ad" and "donate" are options locked that way, a price above 0 is
	/// locked by money.
	/// </summary>
	private static readonly Dictionary<string, string> garageOptions = new Dictionary<string, string>
	{
		["chasisColor"] = "0 100 300", ["wheels"] = "0 200 400", ["wheelsColor"] = "0 50", ["doors"] = "0 150",
		["engine"] = "0 300 1500", ["suspension"] = "0 300 1500", ["brakes"] = "0 300 1500",
		["number"] = "50", ["clirrens"] = "80", ["glassTint"] = "60",
	};
	/// <summary>
	/// Copies the garage prices and then replaces two categories, so for example chasisColor offers
	/// four options here against three in the garage.
	/// </summary>
	private static readonly Dictionary<string, string> menuOptions = new Dictionary<string, string>(garageOptions)
	{
		["chasisColor"] = "0 100 ad donate", ["wheels"] = "0 200 ad",
	};

	public readonly string kind;
	/// <summary>
	/// Everything is parented under this object, so that Dispose can destroy the whole scene in one
	/// call.
	/// </summary>
	public readonly GameObject root = new GameObject("scene");
	public CarService garage;
	public MenuService menu;
	public TuningBehaviour ui;
	public GUIGroup baseUI;
	public PlayerMoney money;
	public TuningController car;
	public RCC_CarControllerV3 carController;
	public InteractiveCarPart hood;
	public InteractiveTransform door;
	public Sun sun;
	public GameObject player;
	public Transform cameraTransform;
	public ShipHornZone zone;
	public Collider ship;
	public Collider harbourCar;
	/// <summary>
	/// Filled by BuildCategory in categoryNames order and keyed by category name.
	/// </summary>
	public readonly Dictionary<string, CarServiceCategory> categories = new Dictionary<string, CarServiceCategory>();
	/// <summary>
	/// Maps a command word to every button wired for it. Every panel after the first adds its own
	/// back button and an apply or repair button, and every panel adds an exit button.
	/// </summary>
	private readonly Dictionary<string, List<Button>> buttons = new Dictionary<string, List<Button>>();
	/// <summary>
	/// Keyed by the command words front, rear and tint.
	/// </summary>
	private readonly Dictionary<string, Slider> sliders = new Dictionary<string, Slider>();
	private InputField numberField;
	/// <summary>
	/// Fired by the drag command, with the service UI's OnDrag as its listener.
	/// </summary>
	private readonly UnityEvent<BaseEventData> dragArea = new UnityEvent<BaseEventData>();

	public ExampleScene(string kind)
	{
		this.kind = kind;
		// Unity delays Awake on an inactive object until activation. For example, the orbit
		// camera's Awake reads the angles that View set during building (pitch 20, yaw 180).
		root.SetActive(false);
		if (kind == "harbour")
		{
			BuildHarbour();
		}
		else
		{
			BuildService(kind == "menu");
		}
		root.SetActive(true);
		// One frame runs before the first status, so the scripts have already updated once.
		EngineHost.RunFrame(FrameTime);
	}

	/// <summary>
	/// Uses the garage when one was built and the menu otherwise.
	/// </summary>
	public CarServiceCategory ActiveCategory => garage ? garage.activeCategory : menu.activeCategory;

	/// <summary>
	/// Clears the scene and the saved prefs.
	/// </summary>
	public void Dispose()
	{
		UnityEngine.Object.DestroyImmediate(root);
		// BaseConfig keeps unlocks in PlayerPrefs under each option ID, so clearing them makes the
		// next scene start fully locked again.
		PlayerPrefs.DeleteAll();
	}

	#region Scenes
	private void BuildService(bool isMenu)
	{
		money = Make("money", root.transform).AddComponent<PlayerMoney>();
		money.money = 1000;
		var place = Make("car place", root.transform).transform;
		place.position = new Vector3(40, 0, 10);
		// In the menu the car sits under the car place and is undamaged. In the garage it sits
		// under the root and is damaged.
		BuildCar(isMenu ? place : root.transform, isMenu ? menuOptions : garageOptions, !isMenu);
		var serviceObject = Make("service", root.transform);
		// The camera sits under the root in the menu and under the service object in the garage.
		var cameraObject = Make("camera", isMenu ? root.transform : serviceObject.transform);
		cameraObject.AddComponent<Camera>();
		var orbit = cameraObject.AddComponent<MouseOrbitImproved>();
		orbit.target = place;
		orbit.AutoRotate = isMenu;
		cameraTransform = cameraObject.transform;
		View(cameraTransform, place, 20, 180);
		if (isMenu)
		{
			menu = serviceObject.AddComponent<MenuService>();
			menu.carPlace = place;
			menu.onChangesApplied = new UnityEvent();
			// AdsManagerV2 sets its static Instance in Awake, which runs only when the root
			// activates.
			Make("ads", root.transform).AddComponent<AdsManagerV2>();
		}
		else
		{
			garage = serviceObject.AddComponent<CarService>();
			garage.carPlace = place;
			garage.onChangesApplied = new UnityEvent();
			BuildGarageWorld();
		}
		var canvas = Make("canvas", root.transform);
		// The service UI must exist before Set, Method and BuildCategory are called, because they
		// all reflect on it.
		ui = isMenu ? canvas.AddComponent<CarServiceMenuUI>() : canvas.AddComponent<CarServiceUI>();
		baseUI = Make("base ui", root.transform).AddComponent<GUIGroup>();
		// If the UI type has no public field of this name, GetField returns null and SetValue
		// throws.
		Set("baseUI", baseUI);
		dragArea.AddListener(Method<UnityAction<BaseEventData>>("OnDrag"));
		// The longest option list is 3 tokens for the garage and 4 for the menu, so each updating
		// category gets 4 or 5 option slots.
		int options = (isMenu ? menuOptions : garageOptions).Values.Max(spec => spec.Split(' ').Length);
		for (int i = 0; i < categoryNames.Length; i++)
		{
			// Index 0 must be built first, because every later category puts its button under the
			// first category's main panel.
			BuildCategory(categoryNames[i], i, serviceObject.transform, canvas.transform, place, options + 1);
		}
		if (garage)
		{
			garage.repairCategory = categories["repair"];
		}
	}

	private void BuildCar(Transform parent, Dictionary<string, string> options, bool damaged)
	{
		var carObject = Make("car1", parent);
		carObject.AddComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
		carController = carObject.AddComponent<RCC_CarControllerV3>();
		carController.useDamage = damaged;
		carController.repaired = !damaged;
		// A damaged car starts at damage 1.5 and is marked not repaired; an undamaged one starts
		// at 0 and is marked repaired.
		carController.DamageValue = damaged ? 1.5f : 0;
		car = carObject.AddComponent<TuningController>();
		car.carId = "car1";
		car.config = new TuningConfig
		{
			chasisColor = true, wheels = true, wheelColor = true, clirrens = true, glassTint = true,
			number = true, engine = true, suspension = true, brakes = true, doors = true,
			chasisColors = Options<BaseConfig>("chasisColor", options),
			wheelConfigs = Options<WheelConfig>("wheels", options),
			wheelColors = Options<BaseConfig>("wheelsColor", options),
			engineConfigs = Options<BaseConfig>("engine", options),
			suspensionConfigs = Options<BaseConfig>("suspension", options),
			brakesConfigs = Options<BaseConfig>("brakes", options),
			doorConfigs = Options<BaseConfig>("doors", options),
			numberConfig = Options<BaseConfig>("number", options)[0],
			clirrensConfig = Options<BaseConfig>("clirrens", options)[0],
			glassTintConfig = Options<BaseConfig>("glassTint", options)[0],
			maxRepairCost = 900,
		};
		// Every wheel takes a colour except option 1, which is matched by reference.
		car.config.wheelConfigs.ForEach(wheel => wheel.colorable = wheel != car.config.wheelConfigs[1]);
		// TuningState is a struct, so both fields start as equal copies, with clearance 0.5 front
		// and rear.
		car.currentState = car.savedState = new TuningState { ClirrensFront = .5f, ClirrensRear = .5f, Number = "A001AA" };
		hood = Make("hood", carObject.transform).AddComponent<InteractiveCarPart>();
		hood.openedAngles = new Vector3(-60, 0, 0);
		// A single Interact flips IsOpened from false to true, which turns the hood to (-60, 0,
		// 0).
		hood.Interact();
	}

	private static List<T> Options<T>(string category, Dictionary<string, string> options) where T : BaseConfig, new()
	{
		return options[category].Split(' ').Select((token, i) =>
		{
			// Parsing fails for "ad" and "donate", so their price stays 0. For example, "0 100 ad
			// donate" gives chasisColor_0 to chasisColor_3 with prices 0, 100, 0, 0 and locks
			// NONE, MONEY, AD, DONATE.
			int.TryParse(token, out var price);
			var lockType = token == "ad" ? LockType.AD : token == "donate" ? LockType.DONATE : price > 0 ? LockType.MONEY : LockType.NONE;
			return new T { ID = category + "_" + i, price = price, lockType = lockType };
		}).ToList();
	}

	private void BuildGarageWorld()
	{
		var game = Make("game", root.transform).AddComponent<GameController>();
		player = game.player = Make("player", root.transform);
		// The current car is the one BuildCar made, so BuildCar must run before this method.
		game.CurrentCar = new GameController.Car { controller = carController };
		var sunObject = Make("sun", root.transform);
		// At 30°, Sun.Update gives an intensity of sin 30° = 0.5. Sun requires a Light, so
		// AddComponent adds that Light too.
		sunObject.transform.eulerAngles = new Vector3(30, 0, 0);
		sun = sunObject.AddComponent<Sun>();
		door = Make("door", root.transform).AddComponent<InteractiveTransform>();
		door.openedAngles = new Vector3(0, 90, 0);
		// Opened once, the door reports IsOpened true and turns 90° about its vertical axis.
		door.Interact();
		garage.door = door;
	}

	/// <summary>
	/// A category under the service with its camera view, and its panel on the canvas.
	/// </summary>
	private void BuildCategory(string name, int index, Transform service, Transform canvas, Transform place, int optionSlots)
	{
		var category = Make(name, service).AddComponent<CarServiceCategory>();
		category.isDefault = index == 0;
		category.useRotation = rotatingCategories.Contains(name);
		category.cameraPos = Make(name + " view", service).transform;
		// Each view orbits the car 5 units away at pitch 15 and a yaw 30° per index; for example,
		// wheelsColor at index 3 looks from yaw 90.
		View(category.cameraPos, place, 15, 30 * index);
		category.ui = Make(name + " ui", canvas).AddComponent<CarServiceCategoryUI>();
		var panel = Make(name + " panel", category.ui.transform);
		category.ui.ui = panel.AddComponent<GUIGroup>();
		category.ui.onUpdateCategory = new UnityEvent();
		// The main panel needs a RectTransform, so the type is given at creation.
		var main = category.ui.main = (RectTransform)Make("main", panel.transform, typeof(RectTransform)).transform;
		categories[name] = category;
		// The UI is expected to have a public field named after each category.
		Set(name, category);
		if (index > 0)
		{
			// The first category acts as the category list, so it has no button of its own.
			category.ui.button = Make(name + " button", categories[categoryNames[0]].ui.main).AddComponent<Button>();
		}
		if (updateMethods.TryGetValue(name, out var update))
		{
			category.ui.onUpdateCategory.AddListener(Method<UnityAction>(update));
			for (int i = 0; i < optionSlots; i++)
			{
				OptionButton(main, i);
			}
		}
		if (name == "clirrens")
		{
			// Sliders call the UI's setters directly; no category update method is involved.
			AddSlider("front", main, ui.SetFrontClirrens);
			AddSlider("rear", main, ui.SetRearClirrens);
		}
		if (name == "glassTint")
		{
			AddSlider("tint", main, ui.SetGlassTint);
		}
		if (name == "number")
		{
			numberField = Make("number field", main).AddComponent<InputField>();
			numberField.onEndEdit.AddListener(ui.SetCarNumber);
		}
		if (index > 0)
		{
			// The repair panel's button is keyed "repair" and calls OnCarRepairPressed. Every
			// other panel's button is keyed "apply".
			ApplyButton(panel.transform, name == "repair" ? "repair" : "apply", name == "repair" ? "OnCarRepairPressed" : "OnApplyPressed");
			Wire(Make("back", panel.transform).AddComponent<Button>(), "back", "OnExitCategoryPressed");
		}
		Wire(Make("exit", panel.transform).AddComponent<Button>(), "exit", "OnExitPressed");
	}

	private void OptionButton(Transform main, int index)
	{
		var go = Make("option " + index, main);
		var option = go.AddComponent<ServiceButton>();
		option.button = go.AddComponent<Button>();
		// Option reads this graphic's colour to mark the current and saved options.
		option.button.targetGraphic = go.AddComponent<Image>();
		option.image = Make("icon", go.transform).AddComponent<Image>();
		option.iapButton = go.AddComponent<IAPButton>();
		option.money = new ServiceButton.PriceConfig();
		option.free = new ServiceButton.PriceConfig();
		option.ad = new ServiceButton.PriceConfig();
		option.donate = new ServiceButton.PriceConfig();
		foreach (var (badgeName, badge) in Badges(option))
		{
			var badgeObject = Make(badgeName, go.transform, typeof(RectTransform));
			badge.ui = (RectTransform)badgeObject.transform;
			badge.text = badgeObject.AddComponent<Text>();
		}
	}

	private static (string, ServiceButton.PriceConfig)[] Badges(ServiceButton option)
	{
		// The order matters: Option shows the first badge that is active.
		return new[] { ("$", option.money), ("free", option.free), ("ad", option.ad), ("donate", option.donate) };
	}

	private void ApplyButton(Transform panel, string command, string method)
	{
		var apply = Make(command, panel).AddComponent<ServiceApplyButton>();
		apply.price = Make("price", apply.transform).AddComponent<GUIGroup>();
		apply.ad = Make("ad", apply.transform).AddComponent<GUIGroup>();
		apply.text = Make("text", apply.transform).AddComponent<Text>();
		apply.price.gameObject.SetActive(false);
		// Both badges start hidden.
		apply.ad.gameObject.SetActive(false);
		Wire(apply.button, command, method);
	}

	private void AddSlider(string command, Transform main, UnityAction<float> call)
	{
		sliders[command] = Make(command, main).AddComponent<Slider>();
		sliders[command].onValueChanged.AddListener(call);
	}

	private void BuildHarbour()
	{
		zone = Make("horn zone", root.transform).AddComponent<ShipHornZone>();
		// The mask 1 << 4 = 16 holds only layer 4. The ship on layer 4 passes IsMaskContainsLayer
		// (16 & 16 ≠ 0), and the car on layer 0 does not (16 & 1 = 0).
		zone.mask = 1 << 4;
		ship = Vehicle("ship", 4, "horn");
		harbourCar = Vehicle("car", 0, "car horn");
	}

	private Collider Vehicle(string name, int layer, string clip)
	{
		var vehicle = Make(name, root.transform);
		vehicle.layer = layer;
		Make(name + " horn", vehicle.transform).AddComponent<ShipHorn>().clip = new AudioClip { name = clip };
		// The collider is what the enter and leave commands hand to the zone.
		return vehicle.AddComponent<BoxCollider>();
	}

	/// <summary>
	/// Only Transform types may be given: other components wait until the object has its parent.
	/// </summary>
	private static GameObject Make(string name, Transform parent, params Type[] transformType)
	{
		var go = new GameObject(name, transformType);
		go.transform.SetParent(parent);
		return go;
	}

	private static void View(Transform view, Transform target, float pitch, float yaw)
	{
		view.rotation = Quaternion.Euler(pitch, yaw, 0);
		// This is the same placement MouseOrbitImproved.Reset uses at its default distance of 5;
		// with pitch 0 and yaw 0 the view lands at the target plus (0, 0, -5).
		view.position = view.rotation * new Vector3(0, 0, -5) + target.position;
	}

	/// <summary>
	/// Sets a field of the service UI by name, as the editor does.
	/// </summary>
	private void Set(string field, object value)
	{
		ui.GetType().GetField(field).SetValue(ui, value);
	}

	/// <summary>
	/// A method of the service UI by name, as the editor wires events.
	/// </summary>
	private T Method<T>(string method) where T : Delegate
	{
		// CreateDelegate throws if the UI has no method of that name matching the delegate's
		// signature.
		return (T)Delegate.CreateDelegate(typeof(T), ui, method);
	}

	private void Wire(Button button, string command, string method)
	{
		button.onClick.AddListener(Method<UnityAction>(method));
		if (!buttons.ContainsKey(command))
		{
			buttons[command] = new List<Button>();
		}
		buttons[command].Add(button);
	}
	#endregion

	#region Commands
	/// <summary>
	/// Delivers one command as the player would, then runs a frame.
	/// </summary>
	public void Command(string line)
	{
		// The command splits into at most two parts. For example, "number A 12" gives the verb
		// "number" and the argument "A 12". A blank line yields an empty verb, which is reported
		// as unknown.
		var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.FirstOrDefault() ?? "", arg = words.Length > 1 ? words[1].Trim() : "";
		if (kind == "harbour")
		{
			HarbourCommand(verb, arg);
		}
		else
		{
			ServiceCommand(verb, arg);
		}
		EngineHost.RunFrame(FrameTime);
	}

	private void HarbourCommand(string verb, string arg)
	{
		var vehicle = arg == "ship" ? ship : arg == "car" ? harbourCar : null;
		if (vehicle == null || (verb != "enter" && verb != "leave"))
		{
			Say("unknown command; the harbour takes: enter ship, leave ship, enter car, leave car");
			return;
		}
		// SendMessage reaches the zone's protected trigger methods by name and passes the
		// vehicle's collider.
		zone.SendMessage(verb == "enter" ? "OnTriggerEnter" : "OnTriggerExit", vehicle);
	}

	private void ServiceCommand(string verb, string arg)
	{
		// Each argument token is parsed to a number, and a token that is not a number becomes
		// null.
		var numbers = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
		switch (verb)
		{
			case "enter":
				// The base UI is hidden while the player is inside the service.
				if (!baseUI.gameObject.activeSelf)
				{
					Say("already inside");
				}
				else if (garage)
				{
					garage.EnterService();
				}
				else
				{
					menu.EnterService();
				}
				break;
			case "category":
				// The first category has no button, so it falls through to the message, and the
				// listed names skip it.
				if (categories.TryGetValue(arg, out var category) && category.ui.button)
				{
					Click("category " + arg, category.ui.button);
				}
				else
				{
					Say("no category button " + arg + "; the categories: " + string.Join(", ", categoryNames.Skip(1)));
				}
				break;
			case "option":
				// Passing true counts hidden slots too, so a hidden option is still clicked and
				// reported by Click.
				var options = ActiveCategory ? ActiveCategory.ui.main.GetComponentsInChildren<ServiceButton>(true) : new ServiceButton[0];
				if (int.TryParse(arg, out var index) && index >= 0 && index < options.Length)
				{
					Click("option " + index, options[index].button);
				}
				else
				{
					Say("no option " + arg + " here");
				}
				break;
			case "front":
			case "rear":
			case "tint":
				// A comparison with a null number is false, so "tint abc" fails here just as
				// "front 1.5" does.
				if (numbers.Length != 1 || !(numbers[0] >= 0 && numbers[0] <= 1))
				{
					Say(verb + " takes a number from 0 to 1");
				}
				else if (Usable(verb, sliders[verb]))
				{
					sliders[verb].normalizedValue = numbers[0].Value;
					sliders[verb].onValueChanged.Invoke(numbers[0].Value);
				}
				break;
			case "number":
				if (Usable(verb, numberField))
				{
					numberField.text = arg;
					// The field's text is set first, and then the end-of-edit event fires as it
					// does after typing.
					numberField.onEndEdit.Invoke(arg);
				}
				break;
			case "apply":
			case "repair":
			case "back":
			case "exit":
				// Uses the visible button of the open panel if there is one; otherwise it uses the
				// first one registered, so that Click can report it hidden.
				Click(verb, buttons[verb].FirstOrDefault(b => b.gameObject.activeInHierarchy) ?? buttons[verb][0]);
				break;
			case "drag":
				if (numbers.Length == 2 && numbers.All(n => n.HasValue))
				{
					// The delta is given in pixels, as a pointer drag reports it.
					dragArea.Invoke(new PointerEventData { delta = new Vector2(numbers[0].Value, numbers[1].Value) });
				}
				else
				{
					Say("drag takes two numbers: DX DY");
				}
				break;
			default:
				Say("unknown command: " + verb);
				break;
		}
	}

	private static float? Number(string text)
	{
		// Invariant culture keeps "0.5" parsing the same on any machine, and Float also accepts a
		// sign and an exponent.
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : null;
	}

	/// <summary>
	/// A pointer click: the button itself ignores it when hidden or disabled; this says so.
	/// </summary>
	private static void Click(string what, Button button)
	{
		if (!button.isActiveAndEnabled || !button.interactable)
		{
			Say(what + ": the button is " + (button.isActiveAndEnabled ? "disabled" : "hidden") + ", nothing happens");
		}
		// The message only explains the outcome; the click is still delivered, and the button's
		// own check decides whether it acts.
		button.OnPointerClick(new PointerEventData());
	}

	private static bool Usable(string what, Behaviour control)
	{
		if (!control.isActiveAndEnabled)
		{
			Say(what + ": the control is hidden, nothing happens");
		}
		return control.isActiveAndEnabled;
	}

	private static void Say(string text)
	{
		Console.WriteLine("example: " + text);
	}
	#endregion

	#region Status
	/// <summary>
	/// What the scene shows, a few lines.
	/// </summary>
	public string Status()
	{
		if (kind == "harbour")
		{
			// For example: "zone mask 16; ship on layer 4, car on layer 0".
			return $"zone mask {zone.mask.value}; ship on layer {ship.gameObject.layer}, car on layer {harbourCar.gameObject.layer}";
		}
		var active = ActiveCategory;
		// Only the menu has a selected option; the garage shows its apply cost instead.
		var selected = menu ? menu.selectedConfig : null;
		var lines = new List<string>
		{
			$"money {money.money} | category {(active ? active.gameObject.name : "none")} | " + (garage ? "cost " + garage.ApplyCost
				: selected == null ? "selected none" : $"selected {selected.ID} ({selected.lockType} {selected.price}{(selected.Unlocked ? ", unlocked" : "")})"),
			"car now:   " + State(car.currentState),
			"car saved: " + State(car.savedState),
		};
		// Without includeInactive this returns an active apply button, which is the one on the
		// open panel.
		var apply = ui.GetComponentInChildren<ServiceApplyButton>();
		if (apply)
		{
			lines.Add($"{apply.gameObject.name} button: {(apply.button.interactable ? "clickable" : "disabled")} \"{apply.text.text}\""
				+ (apply.price.gameObject.activeSelf ? " +price badge" : "") + (apply.ad.gameObject.activeSelf ? " +ad badge" : ""));
		}
		// Unlike the option command, this lists only the visible slots.
		var options = active ? active.ui.main.GetComponentsInChildren<ServiceButton>() : new ServiceButton[0];
		if (options.Length > 0)
		{
			lines.Add("options: " + string.Join(" | ", options.Select((option, i) => i + " " + Option(option))));
		}
		var shown = categories.Values.Where(c => c.ui.button && c.ui.button.gameObject.activeSelf);
		lines.Add("category buttons: " + string.Join(", ", shown.Select(c => c.gameObject.name + (c.ui.button.interactable ? "" : " (disabled)"))));
		// Prints the sun's height with no decimals and its light with two; for example, "sun 30
		// light 0.50".
		string world = garage ? $"door {(door.IsOpened ? "open" : "closed")} | sun {sun.transform.eulerAngles.x:0} light {sun.GetComponent<Light>().intensity:0.00}"
			+ $" {(sun.enabled ? "on" : "off")} | player {(player.activeSelf ? "shown" : "hidden")} | " : "";
		lines.Add(world + "camera " + (cameraTransform.gameObject.activeInHierarchy ? cameraTransform.position.ToString() : "off"));
		return string.Join(Environment.NewLine, lines);
	}

	private static string State(TuningState s)
	{
		return $"colour {s.ChasisColor} wheel {s.Wheel} wheel colour {s.WheelColor} engine {s.EngineTear} suspension {s.SuspensionTear} brakes {s.BrakesTear}"
			+ $" door {s.Door} clearance {s.ClirrensFront:0.##}/{s.ClirrensRear:0.##} tint {s.GlassTint:0.##} number {s.Number}";
	}

	private string Option(ServiceButton option)
	{
		var (name, badge) = Badges(option).FirstOrDefault(b => b.Item2.ui.gameObject.activeSelf);
		var colour = option.button.targetGraphic.color;
		// A graphic tinted exactly red marks the option shown now, and exactly green marks the
		// saved one.
		string mark = colour.Equals(Color.red) ? " now" : colour.Equals(Color.green) ? " saved" : "";
		// When no badge is active, the tuple is default and its name is null, so the option shows
		// "-".
		return (name == "$" ? "$" + badge.text.text : name ?? "-") + mark + (option.button.interactable ? "" : " locked");
	}
	#endregion
}
