/*
 * Static reachability checks that read only Unity's Application.internetReachability. All four
 * checks return true unless it reports NotReachable, so Wi-Fi, mobile and fast connections cannot
 * be told apart here. init does nothing.
 */
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
	public class ConnectivityIos
{

			
		public static void init ()
	{
	}

		public static bool isConnected ()
	{
			
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					return false;
				}
				return true;
	}

		public static bool isConnectedWifi ()
	{

				if (Application.internetReachability == NetworkReachability.NotReachable) {
					return false;
				}
				return true;
	}

		public static bool isConnectedMobile ()
	{
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					return false;
				}
				return true;
	}

		public static bool isConnectedFast ()
	{
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					return false;
				}
				return true;
	}
}
}
