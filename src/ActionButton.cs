/*
 * Calls methodName on control, by name, when a touch or mouse button is released.
 */
using UnityEngine;

public class ActionButton : Touchable {
	public MonoBehaviour control;
	public string methodName;

	public override void OnTouchUp(){
		control.Invoke(methodName, 0f);
	}

    public void OnMouseUp()
    {
        control.Invoke(methodName, 0f);
    }
}
