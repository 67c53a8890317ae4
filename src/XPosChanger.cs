/*
 * Each frame this copies xTarget's z position and mirrors its z rotation. It also dims
 * lightMaterial's tint as the target's yaw turns below zero.
 */
using UnityEngine;

public class XPosChanger : MonoBehaviour
{
	public Transform xTarget;
	[SerializeField]
	private Material lightMaterial;
	private int shaderTintId;

	void Awake() {
		shaderTintId = Shader.PropertyToID("_TintColor");
	}

	void Update ()
	{
		transform.position = new Vector3 (transform.position.x, transform.position.y, xTarget.position.z);
		transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x,
																							transform.localEulerAngles.y ,
																							-xTarget.transform.localEulerAngles.z);
		float yAngle = xTarget.transform.localEulerAngles.y;
		if (yAngle > 180f ) {
			// Example: yaw 350 becomes -10, then 0.5, giving a tint of 0.49. A yaw just under 360
			// gives about 0.99, and one near 181 clamps to 0.
			yAngle = -360 + yAngle;
			yAngle = yAngle / -20;
			float value = Mathf.Clamp01 (0.99f - yAngle);
			Color adjuster = new Color (value, value, value);
			lightMaterial.SetColor (shaderTintId, adjuster);

		}
	}
}
