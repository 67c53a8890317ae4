/*
 * Holds one mission goal for a stage: the target value, the reward and the clamped progress. It
 * decides completion and payout from a raw int or float result, and looks up localized names by
 * mission type.
 */
using System;
using System.Linq;
using UnityEngine;

public class StageMission
{
	/// <summary>
	/// Both key tables are indexed by casting MissionType, so their order must match the enum
	/// order.
	/// </summary>
	readonly string[] MissionKey = new string[4] {
		"gameplay_missions_overtake",
		"gameplay_missions_oneWheel",
		"gameplay_missions_wrongWay",
		"opponent_quest_daily"
	};
	readonly string[] MissionKeySummary = new string[4] {
		"gameplay_missions_overtake_new",
		"gameplay_missions_oneWheel_new",
		"gameplay_missions_wrongWay_new",
		"opponent_quest_daily"
	};
	int _Condition;
	int _Reward;
	int _Progress;
	MissionType _Type;
	MissionUI _UI;
	public StageMission(MissionType type, int condition, int reward)
	{
		_Type = type;
		_Condition = condition;
		_Reward = reward;
	}

	/// <summary>
	/// Float targets are rounded to the nearest int, so 2.6 becomes a condition of 3.
	/// </summary>
	public StageMission(MissionType type, float condition, int reward)
	{
		_Type = type;
		_Condition = Mathf.RoundToInt(condition);
		_Reward = reward;
	}

	public MissionType Type { get { return _Type; } }
	public int Condition { get { return _Condition; } }
	/// <summary>
	/// A condition of zero or less marks the mission as unavailable, and it is then shown as "-".
	/// </summary>
	public string ConditionString { get { return _Condition <= 0 ? "-" : _Condition.ToString("N0"); } }
	/// <summary>
	/// Stored progress never exceeds the condition. Setting 15 against a condition of 10 stores 10.
	/// </summary>
	public int Progress { get { return _Progress; } set { _Progress = Mathf.Min(value, Condition); } }
	public int Reward { get { return _Reward; } }
	public bool IsAvailable { get { return _Condition > 0; } }
	public bool IsFinished(int value)
	{
		return value >= _Condition;
	}

	public bool IsFinished(float value)
	{
		return Mathf.RoundToInt(value) >= _Condition;
	}

	public string MissionName { get { return LocalizationManager.GetText(MissionKey[(int) _Type]); } }
	public string MissionNameSummary { get { return LocalizationManager.GetText(MissionKeySummary[(int) _Type]); } }

	public MissionUI UI
	{
		get
		{
			return _UI;
		}
		private set
		{
			_UI = value;
		}
	}

	/// <summary>
	/// The reward is paid only when the value reaches the condition. With a condition of 10 and a
	/// reward of 200, a value of 9 pays 0 and a value of 10 pays 200.
	/// </summary>
	public int CheckAndGetReward(int value)
	{
		return IsFinished(value) ? Reward : 0;
	}

	public int CheckAndGetReward(float value)
	{
		return CheckAndGetReward(Mathf.RoundToInt(value));
	}

	public void RegisterUI(MissionUI ui)
	{
		UI = ui;
	}
}
