/*
 * On touch, plays a click sound and shrinks the object to 90 percent; on release, it restores the
 * scale and calls the named method.
 */
using UnityEngine;

public class GameButton : Multitouchable
{
    public MonoBehaviour control;
    public string methodName;

    private Vector3 originalScale;

    private void Awake()
    {
        originalScale = gameObject.transform.localScale;
    }

    public override void OnTouchDown(Vector3 touchPosition)
    {
        SoundManager.instance.PlayButtonSound();
        iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale* 0.9f, "time", 0.2f, "ignoretimescale", true));
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale, "time", 0.2f, "ignoretimescale", true));
        // Invokes methodName on control by name, so the name must match a method on that
        // component.
        control.Invoke(methodName, 0);
    }
}
