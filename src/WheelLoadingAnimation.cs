using UnityEngine;

public class WheelLoadingAnimation : MonoBehaviour {

	public GameObject wheelObject;
	bool rollit;
	private float speed = 200f;

	// Update is called once per frame
	void Update () {
		if (rollit)
		{
			Vector3 a = wheelObject.transform.localEulerAngles;
			a.z -= speed * Time.deltaTime;
			wheelObject.transform.localEulerAngles = a;

		}
	}

	void OnEnable()
	{
		rollit = true;
	}

	void OnDisable()
	{
		rollit = false;
	}
}
