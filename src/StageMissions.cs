/*
 * Builds the in-race mission list from a template MissionUI and routes progress updates to the
 * clone made for each mission. SetMissions must run first, because it binds each clone to its
 * mission.
 */
using System.Linq;
using UnityEngine;

public class StageMissions : MonoBehaviour
{
	[SerializeField]
	public Sprite[] missionSprites;
	[SerializeField]
	MissionUI _MissionUI;

	/// <summary>
	/// The list registers with StageController only in story mode, and it always starts hidden.
	/// </summary>
	void Awake()
	{
		if (Global.isStoryMode)
		{
			StageController.RegisterMissionsController(this);
		}
		Hide();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Each clone shares the template's parent and is placed 75 units below the previous one, so
	/// the third mission sits at y = -150.
	/// </summary>
	public void SetMissions()
	{
		var iter = 0;
		foreach (StageMission mission in StageController.Current.AvailableMissions)
		{
			MissionUI ui = Instantiate(_MissionUI);
			ui.transform.SetParent(_MissionUI.transform.parent);
			ui.transform.localPosition = new Vector3(0, -75 * iter, 0);
			ui.Set(mission.MissionName, mission.Condition, 0, missionSprites[(int) mission.Type]);
			ui.gameObject.SetActive(true);
			if (mission.Type == MissionType.OVERTAKE)
			{
				StageController.Current.Overtake.RegisterUI(ui);
			}
			else if (mission.Type == MissionType.ONE_WHEEL)
			{
				StageController.Current.OneWheel.RegisterUI(ui);
			}
			else if (mission.Type == MissionType.WRONG_WAY)
			{
				StageController.Current.WrongWay.RegisterUI(ui);
			}
			iter++;
		}
	}

	/// <summary>
	/// Types with no mission in the current stage, or with an unavailable mission, are ignored.
	/// Progress is clamped by StageMission before the bar is drawn.
	/// </summary>
	public void SetProgress(MissionType type, int progress)
	{
		StageMission mission = StageController.Current.AvailableMissions.FirstOrDefault(m => m.Type == type);
		if (mission == null || !mission.IsAvailable)
			return;
		mission.Progress = progress;
		mission.UI.SetProgress(mission.Progress, mission.Condition);
	}

	public void SetProgress(MissionType type, float progress)
	{
		SetProgress(type, Mathf.RoundToInt(progress));
	}
}
