using System.Collections.Generic;

/// <summary>
/// What a car offers in the service: the categories it has, their options and the repair price.
/// </summary>
[System.Serializable]
public class TuningConfig
{
	public bool chasisColor;
	public bool wheels;
	public bool wheelColor;
	public bool clirrens;
	public bool glassTint;
	public bool number;
	public bool engine;
	public bool suspension;
	public bool brakes;
	public bool doors;

	public List<BaseConfig> chasisColors;
	public List<WheelConfig> wheelConfigs;
	public List<BaseConfig> wheelColors;
	/// <summary>
	/// Engine, suspension and brake tiers, bought one after another.
	/// </summary>
	public List<BaseConfig> engineConfigs;
	public List<BaseConfig> suspensionConfigs;
	public List<BaseConfig> brakesConfigs;
	public List<BaseConfig> doorConfigs;
	public BaseConfig numberConfig;
	public BaseConfig clirrensConfig;
	public BaseConfig glassTintConfig;

	/// <summary>
	/// Repair price at full damage.
	/// </summary>
	public int maxRepairCost;
}
