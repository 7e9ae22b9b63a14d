namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// Takes the ActiveObject that the callback concerns.
    /// </summary>
    public delegate void ActiveCallback(ActiveObject obj);
}

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// Runs a MakeRdyDelegate on its own thread at once; Wait blocks until it ends or the timeout
    /// passes (then the work is aborted), ReturnValue gives its result.
    /// </summary>
    public class ActiveObject
    {
        private readonly System.Threading.Thread _Thread;
        private object _Result;

        public ActiveObject(MakeRdyDelegate work) : this(work, null) { }

        public ActiveObject(MakeRdyDelegate work, ActiveCallback finished)
        {
            Status = ActObjStatus.Running;
            _Thread = new System.Threading.Thread(() =>
            {
                try
                {
                    _Result = work();
                    Status = ActObjStatus.Finished;
                }
                catch (System.Threading.ThreadAbortException)
                {
                    Status = ActObjStatus.Aborted;
                    System.Threading.Thread.ResetAbort();
                }
                catch (System.Exception ex)
                {
                    Error = ex;
                    Status = ActObjStatus.Aborted;
                }
                finished?.Invoke(this);
            }) { IsBackground = true, Name = "ActiveObject" };
            _Thread.Start();
        }

        public ActObjStatus Status { get; private set; }

        public System.Exception Error { get; private set; }

        /// <summary>Waits for obj; returns false (and aborts it) when it has not ended in time.</summary>
        public static bool Wait(int timeoutInSeconds, ActiveObject obj)
        {
            if (obj._Thread.Join(System.TimeSpan.FromSeconds(System.Math.Max(0, timeoutInSeconds))))
                return true;
            Abort(obj);
            return false;
        }

        public static void Abort(ActiveObject obj)
        {
            if (obj.Status != ActObjStatus.Running)
                return;
            obj.Status = ActObjStatus.Aborted;
            try { obj._Thread.Abort(); }
            catch (System.PlatformNotSupportedException) { }
        }

        /// <summary>The work's result, or default(T) while it runs or after it was aborted.</summary>
        public T ReturnValue<T>() => Status == ActObjStatus.Finished && _Result is T value ? value : default(T);
    }
}
