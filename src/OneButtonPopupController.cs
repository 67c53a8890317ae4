/*
 * Holds a one-button popup's message and button labels for callers to set.
 */
using UnityEngine;

public class OneButtonPopupController : MonoBehaviour
{
    public TextMesh text;

    public TextMesh button;
}
