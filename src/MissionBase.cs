/*
 * Data for one mission: its type, its target count and its current progress.
 */
using UnityEngine;

public class MissionBase
{
	public MissionType missionType;
	public int condition;
	public int progress;
}
