/*
 * Holds references to a two-button popup's three texts and two buttons.
 */
using UnityEngine;

public class TwoButtonsPopupController : MonoBehaviour
{
    public TextMesh text;
    public TextMesh left;
    public TextMesh right;
    public GameObject normalButton;
    public GameObject gpsButton;
}
