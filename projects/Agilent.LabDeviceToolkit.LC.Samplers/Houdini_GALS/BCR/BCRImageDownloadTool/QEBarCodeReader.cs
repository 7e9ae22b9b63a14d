/*
 * Wraps a HoudiniDevice in an LCEnhancedTest so that code expecting a test object can drive the
 * sampler. The constructor copies the device handles, uses reflection to link a new Automation
 * engine and the TestAutomation control back to this object, enables it and sets IsRunning to
 * true. Every DataReceived packet from the driver is re-raised as OnEvent. The command helpers log
 * a warning and return false on empty or rejected replies, and logging only raises LogLineAdded.
 */
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloadTool
{
    /// <summary>
    /// Fake LCEnhancedTest to mimic the Houdini device, and allow to interact with it.
    /// </summary>
    public class QEBarCodeReader : LCEnhancedTest
    {
        private HoudiniDevice device;
        private TestAutomationControl testAutomation;
        // Houdini object to call functions on the sampler
        public ICL_Houdini Houdini { get; private set; }
        // Has IseeU barcode reader
        public bool HoudiniHasIseeU { get; private set; }
        // Reference to ICL_Instrument
        public ICL_Instrument ICLInstrument { get; private set; }

        // Logline added event
        public event EventHandler<LogLineEventArgs> LogLineAdded;
        // Event Received from Houdini
        public event EventHandler<ComponentDataEventArgs> OnEvent;

        #region Initialization
        public QEBarCodeReader(HoudiniDevice device)
        {
            this.device = device;
            Houdini = device.InstrumentControl;
            HoudiniHasIseeU = device.HasBarCodeReader;
            ICLInstrument = device.InstrumentControl.Instrument;
            base.ModuleUnderTest = device.Module;

            TweakPropertyValues();
            TweakTestEvents();
            SetIsRunning(true);
        }

        public void SetIsRunning(bool isRunning)
        {
            // The property is looked up by name, so if it is not found, SetValue is called on null
            // and throws. Callers that poll TestAutomation.IsRunning stop their loops once this is
            // set to false.
            typeof(TestAutomationControl).GetProperty("IsRunning").SetValue(TestAutomation, isRunning);
        }


        private void TweakPropertyValues()
        {
            // Set the automation engine to the default one
            var automationEngine = new Automation();
            // The engine's active test points back at this object.
            typeof(Automation).GetField("mActiveTest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(automationEngine, this);
            // GetType is the runtime type, so a subclass must still expose the non-public
            // AutomationEngine property.
            this.GetType().GetProperty("AutomationEngine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, automationEngine);

            // The control's parent test and enabled flag are set directly, so TestAutomation acts
            // as if it were owned by a real test.
            typeof(TestAutomationControl).GetField("parentTest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(TestAutomation, this);
            typeof(TestAutomationControl).GetField("enabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(TestAutomation, true);
        }

        private void TweakTestEvents()
        {
            // All received data reaches OnEvent, not only events, so subscribers must filter it
            // themselves.
            device.DeviceDriver.DataReceived += DeviceDriver_DataReceived;
        }

        #endregion

        public bool GotListing(string listName, ICL_BaseDevice device, out LCReplyData reply)
        {
            reply = device.SendCommand("LIST \"" + listName + "\"");
            // An empty reply and a rejected command both count as failure, but the reply is still
            // handed back through the out parameter.
            if (string.IsNullOrWhiteSpace(reply.Reply) || !reply.IsAcceptedCommand)
            {
                AddLogLine("Error (" + (reply.Reply) + ") getting listing " + listName + " from device " + device.ModuleID + "!", LOG_CATEGORY.LogWarning);
                return false;
            }
            return true;
        }

        public bool CommandSentAndHandled(string command, ICL_BaseDevice device, out LCReplyData reply)
        {
            reply = device.SendCommand(command);
            if (string.IsNullOrWhiteSpace(reply.Reply) || !reply.IsAcceptedCommand)
            {
                AddLogLine("Error (" + (reply.Reply) + ") sending command " + command + " to device " + device.ModuleID + "!", LOG_CATEGORY.LogWarning);
                return false;
            }
            return true;
        }
        #region Events
        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            OnEvent?.Invoke(this, e);
        }

        #endregion
        public void AddLogLine(string message, LOG_CATEGORY category)
        {
            // With no subscribers, the message is dropped.
            this.LogLineAdded?.Invoke(this, new LogLineEventArgs(message, category));
        }


    }
}
