/*
 * Spins wheelObject about its local z axis at 200 degrees per second, only while this component is
 * enabled.
 */
using UnityEngine;

public class WheelLoadingAnimation : MonoBehaviour {

	public GameObject wheelObject;
	bool rolling;
	private float speed = 200f;

	// Update is called once per frame
	void Update () {
		if (rolling)
		{
			Vector3 angles = wheelObject.transform.localEulerAngles;
			angles.z -= speed * Time.deltaTime;
			wheelObject.transform.localEulerAngles = angles;

		}
	}

	void OnEnable()
	{
		rolling = true;
	}

	void OnDisable()
	{
		rolling = false;
	}
}
