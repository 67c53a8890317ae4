/*
 * A MonoBehaviour that turns a string network-state message into a bool and raises it on a static
 * event.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
	public class NetworkStateReceiver  : MonoBehaviour
	{
		public static event Action<bool> onNetworkStateChangeEvent;

		public void NetworkStateChange (string isConnectedString) 
		{
			if (onNetworkStateChangeEvent != null) {
				bool isConnected = false;
				// Only the exact string "1" means connected; any other string, such as "0", gives
				// false.
				if (isConnectedString.Equals ("1")) {
					isConnected = true;
				}
				onNetworkStateChangeEvent (isConnected);
			}
		}
	}
}
