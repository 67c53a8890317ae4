/*
 * At Awake, multiplies the local x scale by Device.UIRange divided by designRatio. For example, a
 * UIRange of 1.7777778 gives a factor of about 1.333.
 */
using UnityEngine;

public class HorizontalUIScaler : MonoBehaviour {
	public float designRatio = 1.3333334f;
	// Use this for initialization
	void Awake () {
		Vector3 scale = transform.localScale;
		scale.x *= Device.UIRange/designRatio; 
		transform.localScale = scale;
	}

	

}
