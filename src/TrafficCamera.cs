/*
 * Holds the camera of the most recently enabled TrafficCamera statically. The setter skips a
 * missing camera or an unchanged value, and the getter returns 0 without a camera.
 */
using UnityEngine;

public class TrafficCamera : MonoBehaviour
{
	private static Camera s_Camera;
	
	void OnEnable()
	{
		s_Camera = GetComponent<Camera>();
	}

	public static void SetFarClipPlane(float distance)
	{
		if (s_Camera == null)
			return;

		if (s_Camera.farClipPlane == distance)
			return;

		s_Camera.farClipPlane = distance;
	}

	public static float GetFarClipPlane()
	{
		if (s_Camera == null)
			return 0;

		return s_Camera.farClipPlane;
	}
}
