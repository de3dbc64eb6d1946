/*
 * Drives an ExampleScene through text commands and checks the resulting state of its car, money,
 * sun, camera and service categories, along with the lines the stubs print. The constructor
 * redirects Console output into a StringWriter, so a test can search it for lines such as "shop:
 * opened" or "audio: horn". Dispose tears the scene down and restores standard output. Play builds
 * the scene only on its first call, and Option and ApplyButton look up widgets in that scene, so
 * Play must run first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time, each with its own scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ServiceTests : IDisposable
{
	private readonly StringWriter console = new StringWriter();
	/// <summary>
	/// Kept so Dispose can restore the real console after each test.
	/// </summary>
	private readonly TextWriter standardOutput = Console.Out;
	private ExampleScene scene;

	public ServiceTests()
	{
		Console.SetOut(console);
	}

	public void Dispose()
	{
		scene?.Dispose();
		Console.SetOut(standardOutput);
	}

	/// <summary>
	/// Thanks to ??= the kind only counts on the first call; later calls in the same test add
	/// commands to the existing scene.
	/// </summary>
	private ExampleScene Play(string kind, params string[] commands)
	{
		scene ??= new ExampleScene(kind);
		foreach (var command in commands)
		{
			scene.Command(command);
		}
		return scene;
	}

	private ServiceApplyButton ApplyButton => scene.ui.GetComponentInChildren<ServiceApplyButton>();

	private UnityEngine.UI.Button Option(string category, int index)
	{
		// includeInactive is true, so options under inactive objects still count toward the index,
		// which follows the depth-first order of Collect.
		return scene.categories[category].ui.main.GetComponentsInChildren<ServiceButton>(true)[index].button;
	}

	[Fact]
	public void EnteringTheGarageParksTheCarAndOpensRepair()
	{
		var s = Play("garage", "enter");

		Assert.Equal(s.garage.carPlace.position, s.car.transform.position);
		Assert.Equal(Vector3.zero, s.car.GetComponent<Rigidbody>().velocity);
		Assert.Equal(90, s.sun.transform.eulerAngles.x, 3);
		Assert.Equal(1, s.sun.GetComponent<Light>().intensity, 3);
		Assert.False(s.sun.enabled);
		Assert.False(s.player.activeSelf);
		Assert.True(s.cameraTransform.gameObject.activeInHierarchy);
		Assert.False(s.hood.IsOpened);
		Assert.False(s.door.IsOpened);
		Assert.Same(s.categories["repair"], s.ActiveCategory);
		Assert.True(s.categories["repair"].ui.ui.gameObject.activeInHierarchy);
		Assert.Equal(450, s.garage.ApplyCost);
	}

	[Theory]
	[InlineData(1000, true)]
	[InlineData(449, false)]
	public void RepairIsPaidOrOpensTheShop(int money, bool paid)
	{
		var s = Play("garage", "enter");
		s.money.money = money;
		s.Command("repair");

		// With 1000 the repair costs the 450 shown at entry and leaves 550. With 449 the balance
		// is short by one, so nothing is charged and the shop opens instead.
		Assert.Equal(paid ? money - 450 : money, s.money.money);
		Assert.Equal(paid, s.carController.repaired);
		Assert.Equal(!paid, s.garage.CarNeedsRepair);
		Assert.Equal(!paid, console.ToString().Contains("shop: opened"));
		Assert.Same(s.categories[paid ? "categories" : "repair"], s.ActiveCategory);
	}

	[Fact]
	public void AnOptionIsPreviewedPricedAndSavedOnlyWhenApplied()
	{
		var s = Play("garage", "enter", "repair", "category chasisColor", "option 2");
		Assert.Equal(2, s.car.currentState.ChasisColor);
		// The picked option changes only the current state; the saved state still holds 0 until
		// apply.
		Assert.Equal(0, s.car.savedState.ChasisColor);
		Assert.Equal(300, s.garage.ApplyCost);

		s.Command("apply");
		// The repair leaves 550 (the exit test checks the same balance), so applying the 300
		// preview gives 550 − 300 = 250.
		Assert.Equal(250, s.money.money);
		Assert.Equal(2, s.car.savedState.ChasisColor);

		s.Command("option 1");
		s.Command("back");
		// Option 1 was never applied, so leaving with back returns the car to the saved 2.
		Assert.Equal(2, s.car.currentState.ChasisColor);

		s.Command("category number");
		s.Command("number B777OP");
		Assert.Equal("B777OP", s.car.currentState.Number);
		Assert.Equal(50, s.garage.ApplyCost);
		s.Command("back");
		Assert.Equal("A001AA", s.car.currentState.Number);
		// The unapplied number is dropped on back, and the balance stays at 250 because nothing
		// was charged.
		Assert.Equal(250, s.money.money);
	}

	[Theory]
	[InlineData("garage")]
	[InlineData("menu")]
	public void ApplyingTheNextTierUnlocksTheOneAfter(string kind)
	{
		var s = Play(kind, "enter");
		if (s.garage)
		{
			s.Command("repair");
		}
		s.Command("category engine");
		Assert.False(Option("engine", 2).interactable);

		// Picking the next tier, then a lower one, and applying that unlocks nothing.
		s.Command("option 1");
		s.Command("option 0");
		s.Command("apply");
		s.Command("back");
		s.Command("category engine");
		Assert.False(Option("engine", 2).interactable);

		s.Command("option 1");
		s.Command("apply");
		s.Command("back");
		s.Command("category engine");
		Assert.True(Option("engine", 2).interactable);
		Assert.Equal(1, s.car.savedState.EngineTear);

		// The apply below must not charge: the shop opens, and both the balance and the saved tier
		// stay as they were.
		var money = s.money.money;
		s.Command("option 2");
		s.Command("apply");
		Assert.Contains("shop: opened", console.ToString());
		Assert.Equal(money, s.money.money);
		Assert.Equal(1, s.car.savedState.EngineTear);
	}

	[Fact]
	public void GarageLocksCategoriesForRepairAndTheApplyButtonFollowsTheCost()
	{
		var s = Play("garage");
		// Set before enter, so the doors category button is hidden when the service opens.
		s.car.config.doors = false;
		s.Command("enter");
		Assert.False(s.categories["doors"].ui.button.gameObject.activeSelf);
		foreach (var name in new[] { "chasisColor", "wheels", "wheelsColor", "glassTint", "clirrens", "doors", "engine", "suspension", "brakes", "number" })
		{
			Assert.False(s.categories[name].ui.button.interactable, name);
		}

		s.Command("repair");
		Assert.True(s.categories["wheelsColor"].ui.button.interactable);
		s.Command("category wheels");
		Assert.False(ApplyButton.button.interactable);
		s.Command("option 0");
		Assert.True(ApplyButton.button.interactable);
		// Option 0 costs nothing here, so apply is possible but no price is shown. Option 1 shows
		// its price of 200.
		Assert.False(ApplyButton.price.gameObject.activeSelf);
		s.Command("option 1");
		Assert.True(ApplyButton.price.gameObject.activeSelf);
		Assert.Equal("200", ApplyButton.text.text);

		s.Command("apply");
		s.Command("back");
		Assert.False(s.categories["wheelsColor"].ui.button.interactable);
	}

	[Fact]
	public void TheCameraOrbitsOnDragOrEasesToTheCategoryView()
	{
		var s = Play("garage", "enter", "repair");
		var before = s.cameraTransform.position;
		s.Command("drag 50 0");
		Assert.NotEqual(before, s.cameraTransform.position);
		s.Command("drag 0 -100000");
		// A huge upward drag is held at a pitch of 80 degrees rather than following the drag.
		Assert.Equal(80, s.cameraTransform.eulerAngles.x, 2);

		s.Command("category engine");
		var view = s.categories["engine"].cameraPos.position;
		var distance = Vector3.Distance(s.cameraTransform.position, view);
		s.Command("drag 50 0");
		var nearer = Vector3.Distance(s.cameraTransform.position, view);
		// Once a category is open, a drag moves the camera toward that category's view. Each step
		// closes at least a tenth of the gap but does not land on the view in one step.
		Assert.InRange(nearer, 0.001f, distance * 0.9f);
	}

	[Fact]
	public void ExitRestoresTheWorldAndDropsTheUnpaidPreview()
	{
		var s = Play("garage", "enter", "repair", "category chasisColor", "option 1", "exit");

		// Entry set the sun to 90 degrees and intensity 1; exit brings back 30 degrees and 0.5.
		Assert.Equal(30, s.sun.transform.eulerAngles.x, 3);
		Assert.True(s.sun.enabled);
		Assert.Equal(0.5f, s.sun.GetComponent<Light>().intensity, 3);
		Assert.True(s.player.activeSelf);
		Assert.False(s.cameraTransform.gameObject.activeInHierarchy);
		Assert.True(s.baseUI.gameObject.activeSelf);
		Assert.True(s.door.IsOpened);
		Assert.Equal(0, s.car.currentState.ChasisColor);
		// The unpaid colour preview is dropped, and only the 450 repair has been charged: 550
		// left.
		Assert.Equal(550, s.money.money);
		Assert.Null(s.ActiveCategory);
	}

	[Fact]
	public void MenuAppliesEachLockTypeItsOwnWay()
	{
		var s = Play("menu", "enter", "category chasisColor", "apply");
		Assert.Equal(0, s.car.savedState.ChasisColor);

		s.Command("option 3");
		s.Command("apply");
		// Applying option 3 leaves the saved colour unchanged.
		Assert.Equal(0, s.car.savedState.ChasisColor);

		s.Command("option 2");
		s.Command("apply");
		Assert.Equal(2, s.car.savedState.ChasisColor);
		Assert.True(s.car.config.chasisColors[2].Unlocked);

		s.Command("option 1");
		// Option 1 costs 100 (1000 becomes 900 below), so 99 is short by one and the shop opens.
		s.money.money = 99;
		s.Command("apply");
		Assert.Contains("shop: opened", console.ToString());
		Assert.Equal(2, s.car.savedState.ChasisColor);
		s.money.money = 1000;
		s.Command("apply");
		Assert.Equal(900, s.money.money);
		Assert.Equal(1, s.car.savedState.ChasisColor);

		s.Command("option 2");
		s.Command("apply");
		Assert.Equal(2, s.car.savedState.ChasisColor);
		s.Command("option 0");
		s.Command("apply");
		Assert.Equal(0, s.car.savedState.ChasisColor);
		Assert.Equal(900, s.money.money);
		// Options 2 and 0, applied again after being unlocked, cost nothing, and the
		// rewarded-video line appears only once across the whole test.
		Assert.Single(Regex.Matches(console.ToString(), "rewarded video"));
	}

	[Fact]
	public void TheShipSoundsItsHornOnEnterAndLeaveButTheCarDoesNot()
	{
		Play("harbour", "enter ship", "leave ship", "enter car", "leave car");

		var output = console.ToString();
		// Two horns: one for entering the ship and one for leaving it. Entering and leaving the
		// car print no horn line.
		Assert.Equal(2, Regex.Matches(output, "audio: horn").Count);
		Assert.DoesNotContain("car horn", output);
	}
}
