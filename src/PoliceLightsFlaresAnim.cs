/*
 * Flashes two police flares by setting each renderer's tint alpha from a sine wave every frame.
 */
using UnityEngine;

public class PoliceLightsFlaresAnim : MonoBehaviour
{
    public Renderer policeRed;
    public Renderer policeBlue;
    [Range(0f, 1f)]
    public float redAlpha = 0.5f;
    [Range(0f, 1f)]
    public float blueAlpha = 0.5f;

    void Update()
    {
        // The phases differ by π, so one flare brightens as the other fades; 7 rad/s gives a
        // period of about 0.9 s.
        redAlpha = Mathf.Sin(2f * Mathf.PI + 7f * Time.timeSinceLevelLoad);
        blueAlpha = Mathf.Sin(Mathf.PI + 7f * Time.timeSinceLevelLoad);
        policeRed.material.SetColor("_TintColor", new Color(1f, 0f, 0f, redAlpha));
        policeBlue.material.SetColor("_TintColor", new Color(0f, 0f, 1f, blueAlpha));
    }
}
