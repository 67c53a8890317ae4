/*
 * Static connectivity checks derived from Unity's Application.internetReachability; Init, Register
 * and Deregister do nothing.
 */
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
	public class ConnectivityWSA
{

			
		public static void Init()
	{
	}

		public static bool IsConnected ()
	{
			
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					return false;
				}
				return true;
	}

		public static bool IsConnectedWifi ()
	{

				// Only a local-area-network reachability counts as Wi-Fi, so carrier data and no
				// network both give false.
				if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
					return false;
				}
				return true;
	}

		public static bool IsConnectedMobile ()
	{
				// True only for ReachableViaCarrierDataNetwork.
				if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork) {
					return false;
				}
				return true;
	}

		public static bool IsConnectedFast()
	{
				// Same test as IsConnected, so any reachable network counts as fast.
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					return false;
				}
				return true;
	}

		public static void Register ()
	{
	}
	
		public static void Deregister()
	{
	}
}
}
