using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;
using UnityEngine;
using UnityEngine.UI;

public class OneButtonPopupController : MonoBehaviour
{
    public TextMesh text;

    public TextMesh button;
}
