/*
 * Gives subclasses connectivity queries and a static network-state event. InitInternal makes sure
 * a NetworkStateReceiver exists, creating one that survives scene loads if none is found. It then
 * subscribes to that receiver's static event and re-raises each change through this class's own
 * event. The queries and Register/Deregister forward to an IConnectivity, here a
 * ConnectivitySetterAndroid. Pausing the app deregisters and resuming registers again.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal
{
	public class ConnectivityBase : MonoBehaviour
	{
		private static string logTag = "[ConnectivityBase] ";

		/// <summary>
		/// Set when the component is created; every query and registration call below goes through
		/// this one object.
		/// </summary>
		private IConnectivity connectivity = new ConnectivitySetterAndroid();   

		public static event Action<bool> onNetworkStateChangeEvent;


		protected void InitInternal ()
		{
			NetworkStateReceiver networkStateReceiver = FindObjectOfType<NetworkStateReceiver> ();
			if (networkStateReceiver == null) {
				GameObject go = new GameObject ("NetworkStateReceiver");
				DontDestroyOnLoad (go);
				networkStateReceiver = go.AddComponent<NetworkStateReceiver>(); 
			}
			// The event is static, so the subscription works whether the receiver was found or
			// just created; each call to InitInternal adds another handler.
			NetworkStateReceiver.onNetworkStateChangeEvent += OnNetworkStateChangeEvent;

			connectivity.Init();
		}

		protected bool IsConnected ()
		{
			return connectivity.IsConnected();
		}

		protected bool IsConnectedWifi ()
		{
			return connectivity.IsConnectedWifi();
		}
	
		protected bool IsConnectedMobile ()
		{
			return connectivity.IsConnectedMobile ();
		}

		protected bool IsConnectedFast ()
		{
			return connectivity.IsConnectedFast ();
		}
		
		protected void Deregister() 
		{
			connectivity.Deregister();
		}

		protected void Register() 
		{
			connectivity.Register ();
		}

		private void OnNetworkStateChangeEvent (bool isConnected)
		{
			if (onNetworkStateChangeEvent != null) {
				onNetworkStateChangeEvent (isConnected);
			}
		}

		/// <summary>
		/// Unity calls this with true when the app pauses and with false when it resumes.
		/// </summary>
		private void OnApplicationPause (bool pauseStatus)
		{
			if (pauseStatus) {
				Deregister ();
			} else {
				Register ();
			}
		}
	}
}
