using UnityEngine;

/// <summary>
/// Swipe steering: a horizontal drag turns the bike, releasing it turns back to straight.
/// </summary>
public class SwipeController : Multitouchable
{
    public bool enable = true;

    /// <summary>
    /// Drag length on screen, in pixels, that gives a full turn.
    /// </summary>
    [SerializeField]
    private float _FullTurnWidth = 200f;

    private Vector3 startPosition;

    public override void OnTouchDown(Vector3 touchPos)
    {
        startPosition = touchPos;
    }

    public override void OnTouchDrag(Vector3 touchPos)
    {
        if (!enable)
            return;

        GameController.instance.playerObj.turnToZero = false;
        GameController.instance.playerObj.turnValue = Mathf.Clamp((touchPos.x - startPosition.x) / _FullTurnWidth, -1, 1);
    }

    public override void OnTouchUp()
    {
        if (!enable)
            return;

        GameController.instance.playerObj.turnToZero = true;
    }
}
