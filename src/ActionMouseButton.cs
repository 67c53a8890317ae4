/*
 * Calls methodName on control, by name, when the mouse button goes down.
 */
using UnityEngine;

public class ActionMouseButton : Touchable
{
    public MonoBehaviour control;
    public string methodName;

    private void OnMouseDown()
    {
        control.Invoke(methodName, 0f);
    }
}
