/*
 * Creates one MissionUI row per mission under this transform and refreshes its progress text.
 * Icons are picked from missionSprites by the MissionType's integer value, so the array must reach
 * every type in use.
 */
using UnityEngine;

public class MissionControllerGUI : MonoBehaviour
{
	public MissionUI prefabMissionUI;
	public Sprite[] missionSprites;
	
	public MissionUI[] activeMissions;
	
	public void SetMissions(MissionBase[] missionBase)
	{
		activeMissions = new MissionUI[missionBase.Length];
		for(int i = 0; i < missionBase.Length; i++)	
		{
			activeMissions[i] = Instantiate(prefabMissionUI);
			activeMissions[i].transform.SetParent(transform);
			// Rows are stacked 80 units apart from y = -155, so the third row (i = 2) sits at
			// -315.
			activeMissions[i].transform.localPosition = new Vector3(350.0f, -155.0f - 80.0f * i, 0);
			
			activeMissions[i].Set(missionBase[i].condition, missionBase[i].progress, missionSprites[(int)missionBase[i].missionType], missionBase[i].missionType);
		}
	}
	
	/// <summary>
	/// Single-mission variant: replaces activeMissions with one row at the first slot and returns
	/// it.
	/// </summary>
	public MissionUI SetMission(MissionBase missionBase)
	{
		activeMissions = new MissionUI[1];
		activeMissions[0] = Instantiate(prefabMissionUI);
		activeMissions[0].transform.SetParent(transform);
		activeMissions[0].transform.localPosition = new Vector3(350.0f, -155.0f, 0);
		
		activeMissions[0].Set(missionBase.condition, missionBase.progress, missionSprites[(int)missionBase.missionType], missionBase.missionType);
		
		return activeMissions[0];
	}
	
	public void UpdateProgress(MissionBase missionBase)
	{
		// Rows are matched by type, so every row of that type shows the same value.
		for(int i = 0; i < activeMissions.Length; i++)	
		{
			if(activeMissions[i].missionType == missionBase.missionType)
			{
				// The display is capped at the target: progress 12 of 10 shows "10/10".
				if(missionBase.progress > missionBase.condition)
				{
					activeMissions[i].SetProgress(missionBase.condition, missionBase.condition);					
				}
				else
				{
					activeMissions[i].SetProgress(missionBase.progress, missionBase.condition);
				}
			}
		}
	}
}
