/*
 * Adapts static connectivity calls to IConnectivity. The using alias binds the name
 * ConnectivityAndroid to ConnectivityWSA, so every method here forwards to ConnectivityWSA,
 * including IsConnectedFast, which ConnectivitySetterWSA does not forward.
 */
using UnityEngine;
using ConnectivityAndroid = MIVEFEN.Connectivity.Internal.ConnectivityWSA;

namespace MIVEFEN.Connectivity.Internal
{
	public class ConnectivitySetterAndroid : IConnectivity
	{
	
		public void Init() {
			ConnectivityAndroid.Init();
		}
			
		public bool IsConnected() {
			return ConnectivityAndroid.IsConnected();
		}

		public bool IsConnectedWifi() {
			return ConnectivityAndroid.IsConnectedWifi();
		}
	
		public bool IsConnectedMobile() {
			return ConnectivityAndroid.IsConnectedMobile();
		}

		public bool IsConnectedFast() {
			return ConnectivityAndroid.IsConnectedFast();
		}

		public void Deregister() {
			ConnectivityAndroid.Deregister ();
		}

		public void Register() {
			ConnectivityAndroid.Register ();
		}
	}
}
