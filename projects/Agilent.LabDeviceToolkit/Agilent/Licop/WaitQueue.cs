using System;
using System.Collections.Generic;
using System.Threading;

namespace Agilent.Licop
{
	/// <summary>
	/// A synchronized queue implementation that allows blocking waits for the next element.
	/// </summary>
	/// <typeparam name="T">The type of the queue elements.</typeparam>
	/// <remarks>
	/// The one and only difference between this class and <see cref="System.Collections.Generic.Queue{T}"/>
	/// is the wait functionality.
	/// </remarks>
	internal class WaitQueue<T>
	{
		private Queue<T> mQueue;
		/// <summary>
		/// Auto-reset: one Set releases at most one waiter, and several Sets before a wait collapse
		/// into a single signal.
		/// </summary>
		private AutoResetEvent mEvent;
		private object mLock;
		private bool mAborted;

		/// <summary>
		/// Constructs an instance of <see cref="WaitQueue{T}"/>.
		/// </summary>
		public WaitQueue()
		{
			mQueue = new Queue<T>();
			mEvent = new AutoResetEvent(false);
			mLock = new object();
			mAborted = false;
		}

		/// <summary>
		/// Adds an item to the queue.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void AddItem(T item)
		{
			lock (mLock)
			{
				mQueue.Enqueue(item);
				mEvent.Set();
			}
		}

		/// <summary>
		/// Waits for the next element in the queue and removes it
		/// </summary>
		/// <param name="item">The item from the queue.</param>
		/// <param name="timeout">The timeout in ms.</param>
		/// <returns>WaitResult.Success if the element was received, WaitResult.Timeout on timeout,
		/// and WaitResult.Abort if the wait was aborted with <see cref="Abort"/>.</returns>
		public WaitResult WaitForItem(out T item, int timeout)
		{
			return WaitForItem(out item, TimeSpan.FromMilliseconds(timeout));
		}

		/// <summary>
		/// Waits for the next element in the queue and removes it
		/// </summary>
		/// <param name="item">The item from the queue.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>WaitResult.Success if the element was received, WaitResult.Timeout on timeout,
		/// and WaitResult.Abort if the wait was aborted with <see cref="Abort"/>.</returns>
		public WaitResult WaitForItem(out T item, TimeSpan timeout)
		{
			item = default(T);
			TimeSpan infinite = TimeSpan.FromMilliseconds(-1);
			DateTime deadline = DateTime.UtcNow + timeout;

			// The wait runs outside the lock so producers can enqueue while a consumer blocks. A
			// timeout of -1 ms waits indefinitely.
			while (mEvent.WaitOne(timeout, false))
			{
				lock (mLock)
				{
					WaitResult result;

					// An abort is consumed by exactly one waiter and leaves any queued items in
					// place.
					if (mAborted)
					{
						mAborted = false;
						result = WaitResult.Abort;
					}
					else if (mQueue.Count > 0)
					{
						item = mQueue.Dequeue();
						result = WaitResult.Success;
					}
					else
					{
						if (timeout != infinite)
						{
							timeout = deadline - DateTime.UtcNow;
							if (timeout < TimeSpan.Zero)
								timeout = TimeSpan.Zero;
						}
						continue;
					}

					// Items added between waits may have shared one signal. Without re-signalling,
					// the remaining items would sit until the next AddItem.
					if (mQueue.Count > 0)
						mEvent.Set();

					return result;
				}
			}

			return WaitResult.Timeout;
		}

		/// <summary>
		/// Aborts a pending wait on the queue.
		/// </summary>
		public void Abort()
		{
			lock (mLock)
			{
				mAborted = true;
				mEvent.Set();
			}
		}

		/// <summary>
		/// Clears any resources used for waiting, removes all items in the queue
		/// and resets any pending wait.
		/// </summary>
		public void Clear()
		{
			lock (mLock)
			{
				mQueue.Clear();
				// Resetting drops a pending signal, so no waiter wakes up on the emptied queue. A
				// pending abort is discarded as well.
				mEvent.Reset();
				mAborted = false;
			}
		}

		/// <summary>
		/// Gets the count of items stored in the queue.
		/// </summary>
		public int Count
		{
			get
			{
				int count = 0;
				lock (mLock)
				{
					count = mQueue.Count;
				}
				return count;
			}
		}
	}
}
