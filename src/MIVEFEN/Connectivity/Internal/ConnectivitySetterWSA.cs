/*
 * Implements IConnectivity by forwarding each call to the static ConnectivityWSA methods, except
 * IsConnectedFast.
 */
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
	public class ConnectivitySetterWSA : IConnectivity
	{
	
		public void Init() {
			ConnectivityWSA.Init();
		}
			
		public bool IsConnected() {
			return ConnectivityWSA.IsConnected();
		}

		public bool IsConnectedWifi() {
			return ConnectivityWSA.IsConnectedWifi();
		}
	
		public bool IsConnectedMobile() {
			return ConnectivityWSA.IsConnectedMobile();
		}

		public bool IsConnectedFast() {
			// Returns false on every call, even when ConnectivityWSA.IsConnectedFast would return
			// true.
			return false;
		}

		public void Deregister() {
			ConnectivityWSA.Deregister ();
		}

		public void Register() {
			ConnectivityWSA.Register ();
		}
		
	}
}
