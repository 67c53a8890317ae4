using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;
using UnityEngine;
using UnityEngine.UI;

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
