/*
 * Lock button that turns horizontal touch drags into garage button scrolling. Each drag passes the
 * x change since the last touch to GarageController.MoveButtons, and touch up does nothing.
 */
using UnityEngine;

public class DecalButton : LockButton {

	const float maxTime = 0.25f;
	
	public GarageController garage;
	
	float time;
	Vector2 lastPos;
	
	
	public override void OnTouchUp()
	{
		
	}
	
	public override void OnTouchDown(Vector2 touchPosition)
	{
		time = 0;
		lastPos = touchPosition;
	}
	
	public override void OnTouchDrag(Vector2 touchPosition)
	{
		garage.MoveButtons(lastPos.x - touchPosition.x);
		lastPos = touchPosition;
	}
	
	void Update()
	{
		time += Time.deltaTime;	
	}
}
