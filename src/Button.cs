/*
 * A touch button that shrinks to 90% when pressed. On release it restores its scale and calls
 * methodName on control through Invoke.
 */
using UnityEngine;

public class Button : Touchable
{
	public MonoBehaviour control;

	public string methodName;

	private Vector3 originalScale;

	private void Awake()
	{
		// Captured in Awake, so every release tween returns to the scale set in the editor.
		this.originalScale = base.gameObject.transform.localScale;
	}

	public override void OnTouchDown(Vector2 touchPosition)
	{
		SoundManager.instance.PlayButtonSound();
		iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
		{
			"scale",
			this.originalScale * 0.9f,
			"time",
			0.2f
		}));
	}

	public override void OnTouchUp()
	{
		iTween.ScaleTo(base.gameObject, this.originalScale, 0.2f);
		this.control.Invoke(this.methodName, 0f);
	}
}
