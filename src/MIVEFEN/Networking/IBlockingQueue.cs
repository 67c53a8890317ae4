using System.Threading;

namespace MIVEFEN.Networking
{
	/// <summary>
	/// A queue filled by a sender thread/peer and serviced by a receiver thread/peer.
	/// </summary>
	/// <typeparam name="T">Type of value to be stored in the queue</typeparam>
	internal interface IBlockingQueue<T> where T : class
	{
		void Enqueue(T message);

		T DequeueNonBlocking();

		T Dequeue();

		T Dequeue(int timeout);

		IBlockingQueue<T> GetForNewPeer();

		void SetShutdownWaitHandle(EventWaitHandle shutdownHandle);

		void Close();
	}
}
