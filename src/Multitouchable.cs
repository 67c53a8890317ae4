/*
 * Base for touch handlers; each hook does nothing until a subclass overrides it.
 */
using UnityEngine;

public class Multitouchable : MonoBehaviour
{
    public virtual void OnTouchDown(Vector3 touchPos)
    {
    }

    public virtual void OnTouchDrag(Vector3 touchPos)
    {
    }

    public virtual void OnTouchUp()
    {
    }

    public bool canMoveOutside;
}
