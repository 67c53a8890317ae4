using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace MIVEFEN.Networking
{
	/// <summary>
	/// Defines the <see cref="BlockingQueue{T}"/> to create
	/// a queue to be filled by sender thread/peer and serviced by
	/// receiver thread/peer. 
	/// </summary>
	/// <typeparam name="T">Type of value to be stored in the queue</typeparam>
	internal sealed class BlockingQueue<T> : IDisposable, IBlockingQueue<T> where T : class
	{
		Queue<T>								_queue = new Queue<T>();
		readonly object							_lock = new object();
		readonly AutoResetEvent					_waitHandle = new AutoResetEvent(false);
		private bool							disposed = false;
		private EventWaitHandle 				_shutdownHandle = new ManualResetEvent(false);
		private bool							ownsShutdownHandle = true;
		
		/// <summary>
		/// Creates a new instance of the <see cref="BlockingQueue{T}"/> class.
		/// </summary>
		internal BlockingQueue ()
		{
		}
		
		/// <summary>
		/// Releases all resources used by this <see cref="BlockingQueue{T}"/> object.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Close();
		}
		
		/// <summary>
		/// Enqueue the specified <paramref name="message"/> at the end of the internal queue.
		/// </summary>
		/// <param name='message'>Message to be enqueued</param>
		public void Enqueue(T message) 
		{
			if (this.disposed) throw new ObjectDisposedException("MessageQueue.waitHandle");
			lock (_lock) 
			{
				_queue.Enqueue(message);
			}
			// Signal so that requests for any waiting threads can be serviced
			_waitHandle.Set();
		}
		
		/// <summary>
		/// Dequeues the message at the start of the internal queue without waiting.
		/// </summary>
		/// <returns>The message, or null if the queue is empty</returns>
		public T DequeueNonBlocking() 
		{
			if (this.disposed) throw new ObjectDisposedException("MessageQueue.waitHandle");
			T message;	
			lock (_lock) 
			{
				try {
					return this._queue.Dequeue();
				} catch( InvalidOperationException ex ) {
					message = null;
				}
			}
			
			return message;
		}
		
		/// <summary>
		/// Dequeues the first message at the start of the queue, waiting
		/// for the next message if no message available in the queue. However,
		/// if <c>MessageQueue.Close()</c> has been called before, then this 
		/// method returns <c>null</c>.
		/// </summary>
		/// <returns>The message.</returns>
		public T Dequeue() 
		{
			if (this.disposed) throw new ObjectDisposedException("MessageQueue.waitHandle");
			
			T message = null;
			while (true)
			{
				lock (_lock) 
				{
					try {
						message = this._queue.Dequeue();
					} catch( InvalidOperationException ex ) {
					}
					
				}

				// if message found, return it, otherwise wait
				if (message != null )
				{
					return message;
				} 
				
				if ( WaitHandle.WaitAny(new WaitHandle[] {_waitHandle, _shutdownHandle}) == 1 )
				{
					return null;	
				}
			}
		}
		
		/// <summary>
		/// Returns the first message at the start of the queue, waiting
		/// for the next message if no message available in the queue. However,
		/// if <c>MessageQueue.Close()</c> has been called before, then this 
		/// method returns <c>null</c>.Timesout if no message is available 
		/// in given time.
		/// </summary>
		/// <param name="timeout">Timeout in millisecond.</param>
		public T Dequeue(int timeout) 
		{
			if (this.disposed) throw new ObjectDisposedException("MessageQueue.waitHandle");
			
			T message = null;
			while (true)
			{
				lock (_lock) 
				{
					try {
						message = this._queue.Dequeue();
					} catch( InvalidOperationException ex ) {
					}
				}

				// if message found, return it, otherwise wait
				if (message != null )
				{
					return message;
				} 
				
				int handle = WaitHandle.WaitAny(new WaitHandle[] {_waitHandle, _shutdownHandle}, timeout);
				if ( handle == 1 )
				{
					return null;
				}
				else if ( handle == WaitHandle.WaitTimeout )
				{
					return null;
				}
			}
		}
		
		public IBlockingQueue<T> GetForNewPeer()
		{
			return this;
		}

		public void SetShutdownWaitHandle( EventWaitHandle shutdownHandle )
		{
			if (this.ownsShutdownHandle) this._shutdownHandle.Close();
			this.ownsShutdownHandle = false;
			this._shutdownHandle = shutdownHandle;
		}
		
		/// <summary>
		/// Close this instance of <see cref="BlockingQueue{T}"/> to free up 
		/// resources taken up by the message queue in form of eventwaithandle
		/// , allocated objects, etc.
		/// </summary>
		public void Close() 
		{
			_shutdownHandle.Set();
			_waitHandle.Reset();
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		// Private class method to free up resources
		private void Dispose(bool disposing)
		{
			if(disposing)
			{			
				this.disposed = true;
				try {
					this._waitHandle.Close();
					if (this.ownsShutdownHandle) this._shutdownHandle.Close();
				} catch( Exception ex ) {
				}
			}
		}
		
	}

}
