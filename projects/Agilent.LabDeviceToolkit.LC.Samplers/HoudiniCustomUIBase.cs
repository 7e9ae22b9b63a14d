/*
 * Sends commands to a module and lets a worker thread wait until chosen device event codes arrive
 * or a timeout passes. When the UI is initialized, the module object is fetched through a wrapper
 * around the device driver, and the driver's DataReceived event is subscribed. Each incoming event
 * is handled on the UI thread, where it strikes codes off the shared wait list and sets the
 * AutoResetEvent once that list is empty. SendCommand resets these shared fields on every call, so
 * they describe the latest command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Holds either event data or reply data, depending on the constructor used; the other property
    /// stays null.
    /// </summary>
    public class DeviceEventEventArgs : EventArgs
    {
        LCEventData eventData = null;
        LCReplyData replyData = null;

        public DeviceEventEventArgs(LCEventData eventData)
        {
            this.eventData = eventData;
        }

        public DeviceEventEventArgs(LCReplyData replyData)
        {
            this.replyData = replyData;
        }

        public LCEventData EventData { get { return this.eventData; } }
        public LCReplyData ReplyData { get { return this.replyData; } }
    }


    public partial class HoudiniCustomUIBase : LCCustomUIBase
    {
        /// <summary>
        /// Runs once UIInitialized fires, because Instrument and ModuleUnderTest are only read at
        /// that point.
        /// </summary>
        void HoudiniToolBase_UIInitialized(object sender, EventArgs e)
        {
            var iclInstrument = new ICL_Instrument(this.Instrument.DeviceDriver);
            this.houdini = iclInstrument.GetModule<ICL_Houdini>(this.ModuleUnderTest.ModuleUniqueIdentifier);
            this.Instrument.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(DeviceDriver_DataReceived);
        }

        void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Invoke needs a live window handle, so events that come in before the handle exists
            // or after disposal are dropped.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;

            if (this.InvokeRequired)
            {
                // Calls this same handler again on the UI thread through a synchronous Invoke, so
                // the wait list is changed only on that thread.
                DoInvokeMethod(new MethodInvoker(() => { DeviceDriver_DataReceived(sender, e); }));
                return;
            }

            var event_Data = e.Data as LCEventData;
            if (event_Data == null)
                return;
            // Example with codes 10 and 20 in wait-for-all mode: when 10 arrives the list becomes
            // {20} and nothing is signalled; when 20 arrives the list is empty and the event is
            // set. In any-event mode, the first matching code clears the list.
            if (this.sendCommandWaitEventCodes.Contains(event_Data.CodeNumber))
            {
                if (this.sendCommandWaitForAllEvents)
                    this.sendCommandWaitEventCodes.Remove(event_Data.CodeNumber);
                else
                    this.sendCommandWaitEventCodes.Clear();
            }

            if (this.sendCommandWaitEventCodes.Count == 0)
                this.sendCommandAutoEvent.Set();
            // Every event is passed to the hook, whether or not it matched a wait code.
            OnEventDataReceived(event_Data);
        }

        /// <summary>
        /// Event handler for event data.
        /// Derived classes override this API.
        /// </summary>
        /// <param name="eventData"></param>
        protected virtual void OnEventDataReceived(LCEventData eventData)
        {
        }

        /// <summary>
        /// Event handler for instrument command start execution.
        /// Derived classes override this API.
        /// </summary>
        protected virtual void OnCommandExecutionStarted()
        {
        }

        /// <summary>
        /// Event handler for instrument command finish execution.
        /// Derived classes override this API.
        /// </summary>
        /// <param name="replyData"></param>
        protected virtual void OnCommandExecutionFinished(Agilent.LabDeviceToolkit.IO.LCReplyData replyData)
        {
        }

        /// <summary>
        /// Send instrument command and wait on a worker thread for the given events or the timeout.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="timeout"></param>
        /// <param name="waitForAllEvents"></param>
        /// <param name="onCommandFinished"></param>
        /// <param name="commandFinishedParameters"></param>
        /// <param name="waitEventCodes"></param>
        protected void SendCommand(string command, int timeout, bool waitForAllEvents, InstrumentCommandMethod onCommandFinished, object[] commandFinishedParameters, params int[] waitEventCodes)
        {
            // Send is called on this context without a null check, so SendCommand needs a current
            // context, such as the UI thread's.
            var synchronizationContext = SynchronizationContext.Current;
            synchronizationContext.Send(state => OnCommandExecutionStarted(), null);

            // The wait list is filled before the command goes out, so events that arrive right
            // after sending are already counted.
            this.sendCommandWaitEventCodes.Clear();
            this.sendCommandWaitForAllEvents = waitForAllEvents;
            this.sendCommandWaitEventCodes.AddRange(waitEventCodes);

            var replyData = this.Instrument.SendCommand(this.ModuleUnderTest, command);
            var waitThread = new Thread(() =>
            {
                // Waits only when the command was accepted and codes are still pending; if every
                // code came in before this thread ran, the wait is skipped.
                if (replyData.IsAcceptedCommand && this.sendCommandWaitEventCodes.Count > 0)
                {
                    // Reset discards any signal left over from earlier, so WaitOne blocks until
                    // the handler sets it again.
                    this.sendCommandAutoEvent.Reset();
                    // On timeout the reply is marked ReplyTimeout, and the callback and the
                    // finished hook then receive it.
                    if (!this.sendCommandAutoEvent.WaitOne(timeout))
                        replyData.Type = Agilent.LabDeviceToolkit.IO.LCReplyData.ReplyType.ReplyTimeout;
                }

                // The callback runs on the UI thread through Invoke, before the finished hook.
                if (onCommandFinished != null)
                    DoInvokeMethod(new MethodInvoker(() => { onCommandFinished(replyData, commandFinishedParameters); }));

                synchronizationContext.Send(state => OnCommandExecutionFinished(replyData), null);
            });
            waitThread.Name = "Samplers_CommandExecutionWaitThread";
            waitThread.Start();
        }

    }//end for class HoudiniCustomUIBase
}//end for namespace Agilent.LabDeviceToolkit.LC.Samplers
