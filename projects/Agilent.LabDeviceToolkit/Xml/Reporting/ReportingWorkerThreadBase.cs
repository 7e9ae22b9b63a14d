/*
 * Runs one piece of work on a dedicated thread, either the OnDoWork event or an overridden DoWork,
 * and reports start, completion, abort and failure through events. mThreadLock guards mThread and
 * mThreadState between Start, Abort and the worker's own completion. Start creates the thread, and
 * Wait, Join and DoWaitUntilFinishedOrTimeout wait for it. Abort, also called by Dispose and when
 * the owner component is disposed, stops the thread and always ends in the Aborted state.
 */
using System;
using System.ComponentModel;
using System.Threading;
namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
	internal class ReportingWorkerThreadBase : IDisposable
	{
		public delegate void ThreadEventHandler(object sender);

		private delegate void ThreadStartDelegate(object sender);

		private EventArgs mEventArgs;

		private object mEventSender;

		private ThreadState mThreadState = ThreadState.Unstarted;

		private object mThreadLock = new object();

		private System.ComponentModel.Component mOwner;

		private Thread mThread;

		private bool mBackground;

		public event ThreadEventHandler WorkStarted;

		public event ThreadEventHandler WorkDone;

		public event ThreadEventHandler WorkAborted;

		public event ThreadEventHandler WorkExceptionThrown;

		public event EventHandler OnDoWork;

		public ReportingWorkerThreadBase(System.ComponentModel.Component owner)
		{
			InitializeClass(owner);
		}

		public ReportingWorkerThreadBase(System.ComponentModel.Component owner, System.Globalization.CultureInfo currentUICulture)
		{
			// This sets the UI culture of the thread calling the constructor, and Start later
			// copies the caller's UI culture onto the worker.
			System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;

			InitializeClass(owner);
		}

		private void InitializeClass(System.ComponentModel.Component owner)
		{
			mOwner = owner;
			mEventSender = this;
			// Disposing the owner aborts the work. With a null owner, only Dispose or Abort stop
			// it.
			if (mOwner != null)
				mOwner.Disposed += new EventHandler(mOwner_Disposed);
		}

		void mOwner_Disposed(object sender, EventArgs e)
		{
			this.Abort();
		}

		public void Dispose()
		{
			this.Abort();
			GC.SuppressFinalize(this);
		}

		public ThreadState State
		{
			get { return mThreadState; }
		}

		public bool IsBackground
		{
			get
			{
				if (mThread != null)
					return mThread.IsBackground;
				return mBackground;
			}

			set
			{
				mBackground = value;
				if (mThread != null)
					mThread.IsBackground = value;
			}
		}

		public EventArgs OnWorkEventArgs
		{
			get { return mEventArgs; }
			set { mEventArgs = value; }
		}

		public object OnWorkEventSender
		{
			get { return mEventSender; }
			set { mEventSender = value; }
		}

		public void Start()
		{
			// A second Start does nothing while mThread is set. Once the work ends or is aborted,
			// mThread is cleared and Start creates a fresh thread.
			if (mThread != null)
				return;

			lock (mThreadLock)
			{
				mThread = new Thread(new ThreadStart(ExecuteWork));
				mThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
				mThread.Name = TypeDescriptor.GetClassName(this) + "_" + System.Convert.ToString(mThread.ManagedThreadId, System.Globalization.CultureInfo.InvariantCulture);
				mThread.IsBackground = mBackground;
				try
				{
					mThread.Start();
					// Running is set and WorkStarted is raised while the lock is held, so a worker
					// that finishes at once waits at its own lock and cannot record Stopped before
					// Running.
					mThreadState = ThreadState.Running;
					if (WorkStarted != null)
						WorkStarted(this);
				}
				catch
				{
					// A failed start is reported through WorkExceptionThrown instead of being
					// thrown to the caller.
					if (WorkExceptionThrown != null)
						WorkExceptionThrown(this);
				}
			}
		}

		public void Abort()
		{
			lock (mThreadLock)
			{
				if (mThread != null)
				{
					if (mThreadState == ThreadState.Running)
					{
						try
						{
							mThreadState = ThreadState.AbortRequested;
							mThread.Abort();
							mThread.Join();
						}
						finally
						{
							mThread = null;
						}
					}
				}
				try
				{
					// Aborted is set and WorkAborted is raised even when no thread was running, so
					// Dispose after a normal completion also reports an abort. Exceptions from
					// handlers are swallowed.
					mThreadState = ThreadState.Aborted;
					if (WorkAborted != null)
						WorkAborted(this);
				}
				catch
				{
				}
			}
		}

		public ThreadState Wait()
		{
			return Wait(-1);
		}
		public ThreadState Wait(int milliseconds)
		{
			// Pumps UI messages while polling so a caller on the UI thread keeps repainting.
			// Returns the state the work is in when the wait ends. A negative timeout waits with no limit.
			DateTime deadline = DateTime.Now.AddMilliseconds(milliseconds);
			System.Windows.Forms.Application.DoEvents();
			while ((mThread != null) && (mThreadState == ThreadState.Running) && (milliseconds < 0 || DateTime.Now < deadline))
			{
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(1);
			}
			return mThreadState;
		}
		/// <summary>
		/// Unlike Wait, the Join overloads block without pumping messages. They return true when
		/// nothing is running or when Join throws.
		/// </summary>
		public bool Join(TimeSpan timeout)
		{
			if ((mThread != null) && (mThreadState == ThreadState.Running))
			{
				try
				{
					return mThread.Join(timeout);
				}
				catch { }
			}
			return true;
		}
		public bool Join(int millisecondsTimeout)
		{
			if ((mThread != null) && (mThreadState == ThreadState.Running))
			{
				try
				{
					return mThread.Join(millisecondsTimeout);
				}
				catch { }
			}
			return true;
		}
		public void Join()
		{
			if ((mThread != null) && (mThreadState == ThreadState.Running))
			{
				try
				{
					mThread.Join();
				}
				catch { }
			}
		}

		void IDisposable.Dispose()
		{
			Dispose();
			GC.SuppressFinalize(this);
		}

		private void ExecuteWork()
		{
			bool threadAbortInException = false;
			try
			{

				// When OnDoWork is subscribed it replaces DoWork; its sender defaults to this
				// object and its args to null.
				if (OnDoWork != null)
				{
					OnDoWork(mEventSender, mEventArgs);
				}
				else
				{
					DoWork();
				}


				lock (mThreadLock)
				{
					if (mThread != null)
					{
						mThread = null;
						mThreadState = ThreadState.Stopped;
						if (WorkDone != null)
							WorkDone(this);
					}
					else
					{
						mThreadState = ThreadState.Unstarted;
					}
				}

			}
			catch (ThreadAbortException)
			{
				threadAbortInException = true;
			}
			catch (Exception)
			{
				lock (mThreadLock)
				{
					mThread = null;
					mThreadState = ThreadState.Stopped;
				}
				// Handlers receive only this object, and the exception itself is not passed on.
				if (WorkExceptionThrown != null)
					WorkExceptionThrown(this);
			}
			if (threadAbortInException)
				Abort();
		}

		protected virtual void DoWork()
		{
		}

		protected void DoWaitUntilFinishedOrTimeout(double timeOutSeconds)
		{
			DateTime dt = DateTime.Now;
			// A timeout of zero or less waits with no limit. With 2.5 seconds, the loop polls
			// every 10 ms and calls Abort once the deadline passes, which sets Aborted and ends
			// the loop.
			if (0 < timeOutSeconds)
				dt = dt.AddSeconds(timeOutSeconds);

			while (State == ThreadState.Running)
			{
				System.Windows.Forms.Application.DoEvents();
				if (0 < timeOutSeconds && dt <= DateTime.Now)
					Abort();
				else
					Thread.Sleep(10);
			}
		}
	}
}
