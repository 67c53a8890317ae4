/*
 * Static helpers for screen shape and device capabilities. The aspect ratio, its category and
 * uiRange are computed together on the first read of any of the three properties. They are then
 * cached, since RatioUnset is the only trigger and every computation replaces it.
 */
using UnityEngine;

public static class Device {
	
	private static ScreenRatio screenAspect = ScreenRatio.RatioUnset;

	private static float screenAspectRaw;
	private static float uiRange;

	public static ScreenRatio ScreenAspect
	{
		get{
			if(screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}
			return screenAspect;
		}
	}

	public static float ScreenAspectRaw
	{
		get{
			if(screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}
			return screenAspectRaw;
		}
	}



	public static float UIRange
	{
		get
		{
			if(screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}
			return uiRange;
		}
	}



	private static void RefreshAspectRatio()
	{
		// The raw ratio is always the long side over the short side, so it is at least 1 in either
		// orientation; e.g. 1080x1920 gives 1.777.
		float asp = screenAspectRaw =  (Screen.width > Screen.height)? Screen.width / (float)Screen.height : Screen.height / (float)Screen.width;

		// uiRange is width over height: the raw ratio in landscape and its inverse in portrait,
		// e.g. 0.5625 for 1080x1920.
		uiRange =  (Screen.width > Screen.height)? screenAspectRaw : 1 / screenAspectRaw;

		screenAspect = ScreenRatio.RatioUnset;

		// Buckets: 1.32 to 1.49 is 4:3, up to 1.59 is 3:2, up to 1.74 is 16:10, and above that
		// 16:9; anything below 1.32, such as a square screen, falls back to 4:3.
		if (asp >= 1.32f  && asp <= 1.49f) {
			screenAspect = ScreenRatio.Ratio43;
		}else if (asp > 1.49f  && asp <= 1.59f) {
			screenAspect  = ScreenRatio.Ratio32;
		}else if (asp > 1.59f  && asp <= 1.74f) {
			screenAspect  = ScreenRatio.Ratio1610;
		}else if (asp > 1.74f) {
			screenAspect = ScreenRatio.Ratio169;
		}else{
			screenAspect = ScreenRatio.Ratio43;
		}

	}
	
	public static bool IsConnected()
	{
		return !(Application.internetReachability == NetworkReachability.NotReachable);
	}
	
	public static bool SupportsShadows()
	{
		return SystemInfo.supportsShadows;
	}
	
	public static bool CanTilt()
	{
		return (SystemInfo.supportsGyroscope || SystemInfo.supportsAccelerometer);
	}
	
	public static bool IsHardwareDecent()
	{
		return true;
	}
	
	public static void SetScreenWidth(int width)
	{
		// Keeps the current aspect ratio in full screen, e.g. 1920x1080 with width 1280 gives a
		// height of 720.
		Screen.SetResolution (width, (int)((Screen.height / (float)Screen.width) * width), true);
	}
	
	public static void SetScreenHeight(int height)
	{
		Screen.SetResolution((int)((Screen.width / (float)Screen.height) * height), height, true);
	}
}
