using UnityEngine;

public class MissionBase
{
	public MissionType missionType;
	public int conditional;
	public int progress;
}
