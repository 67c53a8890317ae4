/*
 * Sets a static flag while a Player-tagged collider is inside this trigger. The flag is shared, so
 * any instance's exit clears it.
 */
using System;
using UnityEngine;

public class BayController : MonoBehaviour
{
	public static bool s_InBay;

	private void Start()
	{
		BayController.s_InBay = false;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag.Equals("Player"))
		{
			BayController.s_InBay = true;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.tag.Equals("Player"))
		{
			BayController.s_InBay = false;
		}
	}
}
