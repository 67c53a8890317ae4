/*
 * Shows Cameras one at a time, each for its Time entry. Start hides all but the first and
 * schedules the first switch. SwitchCamera hides the current camera and shows the next.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Camera[] Cameras;

	public float[] Time;

	public int index;

	private float[] RealTime;

	private void Start()
	{
		// If the lengths differ, setup is skipped: no camera is hidden and no switch is scheduled.
		if (this.Cameras.Length == this.Time.Length)
		{
			// RealTime holds running totals: Time {2,3,4} gives {2,5,9}. Invoke's delay counts from
			// the call, so each camera stays its own Time[index].
			this.RealTime = new float[this.Time.Length];
			float runningTotal = 0f;
			for (int i = 0; i < this.Time.Length; i++)
			{
				runningTotal += this.Time[i];
				this.RealTime[i] = runningTotal;
				if (i > 0)
				{
					this.Cameras[i].gameObject.SetActive(false);
				}
			}
			base.Invoke("SwitchCamera", this.RealTime[0]);
		}
	}

	private void SwitchCamera()
	{
		this.Cameras[this.index].gameObject.SetActive(false);
		this.index++;
		// After wrapping to the first camera, nothing further is scheduled, so the sequence runs
		// through only once.
		if (this.index == this.Cameras.Length)
		{
			this.index = 0;
			this.Cameras[this.index].gameObject.SetActive(true);
		}
		else
		{
			this.Cameras[this.index].gameObject.SetActive(true);
			if (this.index < this.Cameras.Length)
			{
				base.Invoke("SwitchCamera", this.Time[this.index]);
			}
		}
	}
}
