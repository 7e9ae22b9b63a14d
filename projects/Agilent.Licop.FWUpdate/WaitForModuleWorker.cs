/*
 * Polls on its own named thread until the module identifier is reported present or a timeout
 * passes, then raises FinishedWaiting with the timed-out flag and the caller's tag. Start creates
 * and starts the thread, and WaitForModule runs on it, checking every three seconds. The event is
 * raised on the worker thread.
 */
using System;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    class WaitForModuleWorker
    {
        public event EventHandler<FinishedWaitingEventArgs> FinishedWaiting;

        Thread workerThread = null;
        AgilentNETLICOPConnector licopConnector = null;
        string moduleUniqueIdentifier = null;
        int timeoutMS = -1;
        object tag = null;

        public WaitForModuleWorker(AgilentNETLICOPConnector licopConnector, string moduleUniqueIdentifier, int timeoutMS, object tag)
        {
            this.licopConnector = licopConnector;
            this.moduleUniqueIdentifier = moduleUniqueIdentifier;
            this.timeoutMS = timeoutMS;
            this.tag = tag;
        }

        public void Start()
        {
            workerThread = new Thread(WaitForModule);
            workerThread.Name = this.GetType().Name + "_Thread";
            workerThread.Start();
        }

        private void WaitForModule()
        {
            bool timedOut = false;
            DateTime afterTimeoutTime = DateTime.Now;
            // The deadline is set once, for example timeoutMS 10000 gives start plus ten seconds.
            afterTimeoutTime = afterTimeoutTime.AddMilliseconds(timeoutMS);
            while (!FirmwareDownloadUtilities.ModuleExists(licopConnector, moduleUniqueIdentifier, true))
            {
                // The deadline is checked only after sleeping, so a wait can overrun it by up to
                // three seconds, and a module that appears during the last sleep is reported as
                // timed out.
                Thread.Sleep(3000);
                if (DateTime.Now > afterTimeoutTime)
                {
                    timedOut = true;
                    break;
                }
            }

            if (FinishedWaiting != null)
                FinishedWaiting(this, new FinishedWaitingEventArgs(timedOut, tag));
        }
    }
}
