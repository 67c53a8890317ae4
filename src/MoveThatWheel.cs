/*
 * Lowers wheelObject's local z angle by 200 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class MoveThatWheel : MonoBehaviour 
{
	public GameObject wheelObject;
	
	float speed = 200f;
	// Update is called once per frame
	void Update () 
	{
		Vector3 moveThatWheel = wheelObject.transform.localEulerAngles;
		moveThatWheel.z -= speed * Time.deltaTime;
		wheelObject.transform.localEulerAngles = moveThatWheel;
	}
}
