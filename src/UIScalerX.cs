/*
 * Stretches the object's x scale once at startup by Device.UIRange over designLimit, then removes
 * this component.
 */
using UnityEngine;

public class UIScalerX : MonoBehaviour
{
	public Camera cam;
	public float designLimit = 1.7777f;
	
	
	void Awake ()
	{
		AdjustPosition ();
	}
	
	public void AdjustPosition ()
	{
		Vector3 tempScale = transform.localScale;

		if (cam == null) {
			cam = Camera.main;
		}

		// Example: a UIRange of 2.0 over 1.7777 multiplies x by about 1.125.
		tempScale.x = transform.localScale.x * (UIRange / designLimit);
		transform.localScale = tempScale;
	
		Destroy (this);
	}
	
	public static float UIRange {
		get {
			return Device.UIRange;
		}
	}
}
