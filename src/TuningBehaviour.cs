using UnityEngine;

/// <summary>
/// A link of the tuning chain UI → service → car: each setter passes the call on to PassBehaviour,
/// and subclasses add their own part around it.
/// </summary>
public class TuningBehaviour : MonoBehaviour
{
	/// <summary>
	/// The next link; the chain ends where there is none.
	/// </summary>
	public TuningBehaviour PassBehaviour { get; protected set; }

	public virtual void SetChasisColor(int color)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetChasisColor(color);
		}
	}

	public virtual void SetWheel(int wheel)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetWheel(wheel);
		}
	}

	public virtual void SetWheelColor(int wheelColor)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetWheelColor(wheelColor);
		}
	}

	public virtual void SetEngine(int engine)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetEngine(engine);
		}
	}

	public virtual void SetSuspension(int suspension)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetSuspension(suspension);
		}
	}

	public virtual void SetBrakes(int brakes)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetBrakes(brakes);
		}
	}

	public virtual void SetDoors(int doors)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetDoors(doors);
		}
	}

	public virtual void SetFrontClirrens(float clirrens)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetFrontClirrens(clirrens);
		}
	}

	public virtual void SetRearClirrens(float clirrens)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetRearClirrens(clirrens);
		}
	}

	public virtual void SetGlassTint(float tint)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetGlassTint(tint);
		}
	}

	public virtual void SetCarNumber(string number)
	{
		if (PassBehaviour)
		{
			PassBehaviour.SetCarNumber(number);
		}
	}
}
