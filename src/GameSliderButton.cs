/*
 * Slider handle: pressing marks the slider as dragging, dragging follows the touch along world x
 * only, and releasing calls SetNewValue.
 */
using UnityEngine;

public class GameSliderButton : Multitouchable {
				
	public Slider slider;
		
				public override void OnTouchDown (Vector3 position)
		{
			slider.dragging = true;
		}
		
		public override void OnTouchUp ()
		{
						slider.SetNewValue ();
		}
		
		public override void OnTouchDrag (Vector3 touchPosition)
		{
			// Converted through the interface camera; y and z stay fixed.
			Vector3 worldTouchPosition = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPosition);
			transform.position = new Vector3 (worldTouchPosition.x, transform.position.y, transform.position.z);
			
		}
}
