/*
 * A touchable that opens its url when a touch is released.
 */
using UnityEngine;

public class ButtonUrl : Touchable
{
	public string url;

	public override void OnTouchUp()
	{
		Application.OpenURL(this.url);
	}
}
