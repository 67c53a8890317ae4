/*
 * Keeps the current race's missions and pushes progress changes to GameInterface's
 * missionControllerGUI. Init must be called first; until then missions is null and every On*
 * handler does nothing.
 */
using UnityEngine;

public class MissionController : MonoBehaviour
{
	MissionBase[] missions;
	public void Init(MissionBase[] _missions)
	{
		missions = _missions;
		
		SetMission(missions);
	}
	
	public void SetMission(MissionBase[] missionsBase)
	{
		GameInterface.instance.missionControllerGUI.SetMissions(missionsBase);
	}
	
	public void OnOverTake()
	{
		if(missions != null)
		{
			for(int i = 0; i < missions.Length; i++)
			{
				// Because of the break, only the first OVERTAKE mission gets the increment.
				if(missions[i].missionType == MissionType.OVERTAKE)
				{
					missions[i].progress += 1;
					
					GameInterface.instance.missionControllerGUI.UpdateProgress(missions[i]);					
					break;
				}
			}
		}
	}
	
	public void OnDistanceTravelled_ONE_WHEEL()
	{
		if(missions != null)
		{
			for(int i = 0; i < missions.Length; i++)
			{
				if(missions[i].missionType == MissionType.ONE_WHEEL)
				{
					// Progress is the finished one-wheel distance plus, while still on one wheel,
					// the current run from s_LastPosition to the player's x divided by
					// Global.meter. For example, 40 plus 300 units at a meter of 10 gives 70.
					// Every ONE_WHEEL mission is updated.
					missions[i].progress = (int)(OneWheelDrivingButton.s_DistanceTravelled + (OneWheelDrivingButton.IsOnOneWheel ? (GameController.instance.playerObj.transform.position.x - OneWheelDrivingButton.s_LastPosition) / Global.meter : 0f));
					GameInterface.instance.missionControllerGUI.UpdateProgress(missions[i]);					
				}
			}
		}
	}
	
	public void OnDistanceTravelled_WRONG_WAY()
	{
		if(missions != null)
		{
			for(int i = 0; i < missions.Length; i++)
			{
				if(missions[i].missionType == MissionType.WRONG_WAY)
				{
					// A non-positive distance leaves progress as it was, but the row is still
					// refreshed.
					if(GameController.instance.wrongWayDistance > 0f)
					{
						missions[i].progress = (int)GameController.instance.wrongWayDistance;
					}
					GameInterface.instance.missionControllerGUI.UpdateProgress(missions[i]);					
				}
			}
		}
	}
}
