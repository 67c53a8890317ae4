/*
 * Sets isPressed on touch down and clears it on touch up.
 */
using UnityEngine;

public class GameBoolButton : Multitouchable
{
    [System.NonSerialized]
    public bool isPressed = false;

    public override void OnTouchDown(Vector3 touchPos)
    {
        isPressed = true;
    }

    public override void OnTouchUp()
    {
        isPressed = false;
    }
}
