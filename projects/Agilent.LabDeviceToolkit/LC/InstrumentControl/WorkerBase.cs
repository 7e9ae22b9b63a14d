/*
 * Runs ThreadMethod either on a new thread (Start) or on the caller's thread (StartSync). When the
 * work ends, ThreadDone raises WorkDone through the SynchronizationContext captured at start.
 * Handlers are also kept in a list, so Stop can detach every one before aborting the thread.
 */
using System.ComponentModel;
using System.Threading;
using System.Collections;
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
  internal class WorkerBase
  {
    protected Thread mConnectionThread;
    protected SynchronizationContext mSyncContext;
    protected string mThreadName = string.Empty;
    private event EventHandler WorkDoneReal;

    private ArrayList delegates = new ArrayList();

    internal event EventHandler WorkDone
    {
      add
      {
        this.WorkDoneReal += value;
        this.delegates.Add(value);
      }
      remove
      {
        this.WorkDoneReal -= value;
        this.delegates.Remove(value);
      }
    }

    internal void Start()
    {
      this.mSyncContext = SynchronizationContext.Current;
      if (this.mSyncContext == null)
        this.mSyncContext = new SynchronizationContext();
      this.mConnectionThread = new Thread(new ThreadStart(this.ThreadMethod));
      this.mConnectionThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
      if (this.mThreadName != string.Empty)
        this.mConnectionThread.Name = this.mThreadName;
      this.mConnectionThread.Start();
    }

    internal void StartSync()
    {
      this.mSyncContext = SynchronizationContext.Current;
      if (this.mSyncContext == null)
        this.mSyncContext = new SynchronizationContext();
      this.ThreadMethod();
    }

    internal void Stop()
    {
      if (this.mConnectionThread == null)
        return;
      // Stop does nothing after StartSync, which never creates a thread. Otherwise it detaches
      // every handler first, so none runs after the abort.
      foreach (EventHandler eventHandler in this.delegates)
        this.WorkDoneReal -= eventHandler;
      this.delegates.Clear();
      this.mConnectionThread.Abort();
    }

    protected void ThreadDone()
    {
      try
      {
        // Send blocks the worker until the handlers return. InvalidAsynchronousStateException is
        // swallowed, so the event is then skipped.
        this.mSyncContext.Send(new SendOrPostCallback(this.WorkingDone), null);
      }
      catch (InvalidAsynchronousStateException)
      {
      }
      catch (Exception)
      {
        throw;
      }
    }

    private void WorkingDone(object someState)
    {
      try
      {
        if (this.WorkDoneReal == null)
          return;
        this.WorkDoneReal(this, new EventArgs());
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// The default does no work and signals completion at once. An override must call ThreadDone
    /// for WorkDone to fire.
    /// </summary>
    internal virtual void ThreadMethod() => this.ThreadDone();
  }
}
