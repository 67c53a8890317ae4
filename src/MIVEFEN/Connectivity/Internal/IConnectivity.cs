/*
 * Contract for a network-status source: setup, connection-type queries, registration and
 * deregistration.
 */
namespace MIVEFEN.Connectivity.Internal
{
	public interface IConnectivity
	{
		void Init();

		bool IsConnected();

		bool IsConnectedWifi();

		bool IsConnectedMobile();

		bool IsConnectedFast();

		void Deregister();

		void Register();
	}
}
