/*
 * Makes the object's scale pulse with iTween. After _Delay seconds, and then every _Interval
 * seconds, Beat punches the scale by _ScaleMod over _Time seconds. Disabling the object cancels
 * the repeat.
 */
using UnityEngine;
public class HeartBit : MonoBehaviour
{
	[SerializeField]
	private Vector3 _ScaleMod = new Vector3(0.1f,0.1f,0.0f);
	[SerializeField]
	private float _Delay = 1.0f;
	[SerializeField]
	private float _Time = 1.0f;
	[SerializeField]
	private float _Interval = 5.0f;

	void OnEnable()
	{
		InvokeRepeating("Beat",_Delay,_Interval);
	}

	void Beat()
	{
		iTween.PunchScale(gameObject,_ScaleMod,_Time);
	}

	void OnDisable()
	{
		CancelInvoke("Beat");
	}
}
