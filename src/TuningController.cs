/// <summary>
/// The car's tuning: what its config offers, the state being previewed and the state paid for.
/// The setters write the preview; Save keeps it and Revert drops it.
/// </summary>
public class TuningController : TuningBehaviour
{
	public string carId;
	public TuningConfig config;
	/// <summary>
	/// The state shown now, saved or not.
	/// </summary>
	public TuningState currentState;
	/// <summary>
	/// The state paid for.
	/// </summary>
	public TuningState savedState;

	public override void SetChasisColor(int color)
	{
		currentState.ChasisColor = color;
	}

	public override void SetWheel(int wheel)
	{
		currentState.Wheel = wheel;
	}

	public override void SetWheelColor(int wheelColor)
	{
		currentState.WheelColor = wheelColor;
	}

	public override void SetEngine(int engine)
	{
		currentState.EngineTear = engine;
	}

	public override void SetSuspension(int suspension)
	{
		currentState.SuspensionTear = suspension;
	}

	public override void SetBrakes(int brakes)
	{
		currentState.BrakesTear = brakes;
	}

	public override void SetDoors(int doors)
	{
		currentState.Door = doors;
	}

	public override void SetFrontClirrens(float clirrens)
	{
		currentState.ClirrensFront = clirrens;
	}

	public override void SetRearClirrens(float clirrens)
	{
		currentState.ClirrensRear = clirrens;
	}

	public override void SetGlassTint(float tint)
	{
		currentState.GlassTint = tint;
	}

	public override void SetCarNumber(string number)
	{
		currentState.Number = number;
	}

	/// <summary>
	/// Makes the current state the saved one.
	/// </summary>
	public void Save()
	{
		savedState = currentState;
	}

	/// <summary>
	/// Puts the saved state back.
	/// </summary>
	public void Revert()
	{
		currentState = savedState;
	}
}

/// <summary>
/// A car's tuning values: option indices, clearance and tint from 0 to 1, and the number. A struct,
/// so saving and reverting are plain copies.
/// </summary>
[System.Serializable]
public struct TuningState
{
	public int ChasisColor;
	public int Wheel;
	public int WheelColor;
	public int EngineTear;
	public int SuspensionTear;
	public int BrakesTear;
	public int Door;
	public float ClirrensFront;
	public float ClirrensRear;
	public float GlassTint;
	public string Number;
}
