/*
 * On-screen steering button. While it is held, it moves the player car's turnValue toward -1 or +1
 * at _Mod per second, clamped to that range; with 1.3 it goes from 0 to full lock in about 0.77 s.
 * Releasing it sets the player car's turnToZero.
 */
using UnityEngine;

public class TurnButton : Multitouchable
{
    public enum TurnSide
    {
        left,
        right
    }
    [System.NonSerialized]
    public bool buttonPressed;

    [Range(0.01f, 10.0f)]
    [SerializeField]
    private float _Mod = 1.3f;

    public TurnSide turnSide;

    float value;
    public override void OnTouchDown(Vector3 touchPos)
    {
        buttonPressed = true;
    }
    public override void OnTouchUp()
    {
        buttonPressed = false;
        GameController.instance.playerObj.turnToZero = true;
    }

    void Update()
    {
        if (buttonPressed == true)
        {
            value = GameController.instance.playerObj.turnValue;
            value += (turnSide == TurnSide.left ? -1 : 1) * Time.deltaTime * _Mod;
            GameController.instance.playerObj.turnValue = Mathf.Clamp(value, -1, 1);
        }
    }
}
