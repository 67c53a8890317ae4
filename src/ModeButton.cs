/*
 * On release, stores this button's play mode in Global.playModeType, then opens free ride for
 * free_mode and scene select for any other mode.
 */
using UnityEngine;

public class ModeButton : Touchable 
{
	public MenuController menuController;
	public FreeModeController gameModeController;
	
	public Global.PlayModeType playModeType;
	
	public override void OnTouchUp()
	{
		if(playModeType == Global.PlayModeType.free_mode)
		{
			Global.playModeType = playModeType;
			menuController.OpenFreeRide();
		}
		else
		{
			Global.playModeType = playModeType;
			menuController.OpenSceneSelect();
		}
	}
}
