/*
 * Drives a sampler module through test procedures. It finds the module under test, clears and
 * readies it, links it to the active pump, checks replies, reads hall sensor values and sets the
 * pass or fail result. LoadICLModule must run before any command is sent, because the helpers talk
 * through the ICLSampler it caches; PrepareModule and SetupRemoteClientConnection call it
 * themselves. Most helpers report a problem by setting a comment or log line, often abort through
 * TestAutomation, and return false so callers stop at the first failure. When the automation
 * finishes, a handler sends an optional closing command and, after an abort with the error melody
 * enabled, starts a tone that a one-shot timer switches off eight seconds later.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using Timer = System.Timers.Timer;


namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class HoudiniTestBase : LCEnhancedTestProcedure
    {
        protected const string CLER = "cler!";
        protected const string CLEAN_ROBOT = "CLER;TRANS:~RUNMODE 1!";
        /// <summary>
        /// Set through SwitchOnErrorBehaviour and read only by the finish handler to decide whether
        /// an abort sounds the tone.
        /// </summary>
        private bool m_PlayMelodyOnError = false;
        /// <summary>
        /// Raw command sent to the module when the automation finishes; an empty value means
        /// nothing is sent.
        /// </summary>
        private string m_SendOnFinishing = string.Empty;
        /// <summary>
        /// Holds only the pending tone-off timer: StartMelodyTimer replaces it, and it is cleared
        /// once it fires.
        /// </summary>
        private Timer m_MelodyTimer;

        protected bool PlayMelodyOnError
        {
            get { return m_PlayMelodyOnError; }
            set { m_PlayMelodyOnError = value; }
        }

        /// <summary>The steps of the running procedure, null when none is loaded.</summary>
        protected internal STEP[] ProcSteps
        {
            get { return this.Procedure != null ? this.Procedure.Steps : null; }
        }

        /// <summary>
        /// Created in LoadICLModule; the remote client setup reads the active pump's module
        /// identifier from it.
        /// </summary>
        private ICL_Instrument ICLInstrument { get; set; }
        /// <summary>
        /// Stays null until LoadICLModule finds the module under test; a non-null value also marks
        /// the module as already loaded.
        /// </summary>
        protected ICL_Houdini ICLSampler { get; set; }

        public Timer MelodyTimer
        {
            get { return m_MelodyTimer; }
            set { m_MelodyTimer = value; }
        }

        public string SendOnFinishing
        {
            get { return m_SendOnFinishing; }
            set { m_SendOnFinishing = value; }
        }

        public HoudiniTestBase()
        {
            IsTest = true;
            // Subscribing in the constructor means every instance reacts to the finish of the
            // automation, whether it passed, failed or was aborted.
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // The finishing command is only sent when a module has been loaded.
            if (!string.IsNullOrEmpty(SendOnFinishing) && ICLSampler != null)
            {
                ICLSampler.SendCommand(SendOnFinishing);
            }

            if (ICLSampler != null)
            {
                // The tone is only started for an abort, whether raised by the code or by the
                // user, and never for a normal pass or fail.
                if (e.Aborted || e.AbortedByUser)
                {
                    if (PlayMelodyOnError)
                    {
                        // A send failure here is caught and dropped, so a communication problem
                        // cannot raise an exception out of the finish handler.
                        try
                        {
                            LCReplyData reply = ICLSampler.SendCommand("~hps:tone 12,1");
                            // The tone switched on by the previous command stays on until the
                            // timer sends the matching off command.
                            StartMelodyTimer();
                            if (!reply.IsAcceptedCommand)
                            {
                                AddLogLine(reply.UnParsed, LOG_CATEGORY.LogWarning);
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        private void StartMelodyTimer()
        {
            // 8000 ms with AutoReset off, so the elapsed handler runs exactly once per started
            // timer.
            MelodyTimer = new Timer(8000);
            MelodyTimer.AutoReset = false;
            MelodyTimer.Elapsed += new ElapsedEventHandler(MelodyTimer_Elapsed);
            MelodyTimer.Start();
        }

        private void MelodyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer reference is released before the off command is sent, so the property no
            // longer points at an expired timer.
            MelodyTimer.Stop();
            MelodyTimer = null;
            try
            {
                LCReplyData reply = ICLSampler.SendCommand("~hps:tone 12,0");
                if (!reply.IsAcceptedCommand)
                {
                    AddLogLine(reply.UnParsed, LOG_CATEGORY.LogWarning);
                }
            }
            catch { }

        }

        /// <summary>
        /// Order matters: the module is cleared, the tone is silenced and the robot is cleaned
        /// before any readiness check. The AutoRef not-ready check is then switched off, and
        /// CheckModuleReady is told to ignore it. The needles and palette are homed and the light
        /// is switched on only after all of this succeeds.
        /// </summary>
        public void PrepareModule()
        {
            LoadICLModule();
            if (!CheckReplyError(ICLSampler.SendCommand(CLER))) return;
            if (!CheckReplyError(ICLSampler.SendCommand("~HPS:TONE 12,0"))) return;
            if (!CheckReplyError(ICLSampler.SendCommand(CLEAN_ROBOT))) return;

            // These switch helpers only log on failure and do not abort, so the abort is raised
            // here. A failed CheckReplyError has already aborted, so a plain return is enough for
            // it.
            if (!SwitchAutoRefNRDY(false))
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return;
            }
            else if (!SwitchMovingPalettesWithoutPlate(true))
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return;
            }
            else if (!CheckModuleReady(true))
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return;
            }

            if (!CheckReplyError(ICLSampler.Needles.MoveHome())) return;
            if (!CheckReplyError(ICLSampler.Robot.TakePaletteHome())) return;
            ICLSampler.SendCommand("LGHT 1");//switch assy light on
        }
        public void SetupRemoteClientConnection()
        {
            LoadICLModule();
            InternalSetupRemoteClientConnection();
        }

        /// <summary>
        /// Any existing registration is torn down first. If the options reply lacks DUAL_NEEDLE,
        /// the method returns true without registering anything. Otherwise six named values are
        /// registered against the active pump's identifier.
        /// </summary>
        private bool InternalSetupRemoteClientConnection()
        {
            if (!CheckReplyError(ICLSampler.SendCommand("REMOTECLIENT:TEARDOWN"))) return false;
            LCReplyData ReplyData = ICLSampler.SendCommand("OPT?");
            if (!CheckReplyError(ReplyData)) return false;
            if (!ReplyData.Reply.ToUpper().Contains("DUAL_NEEDLE"))
            {
                return true;
            }

            if (!CheckReplyError(ICLSampler.SendCommand(string.Format("REMOTECLIENT:SETUP 'CbltAndPres', '{0}'", ICLInstrument.ActivePump.LcModule.ModuleUniqueIdentifier)))) return false;
            if (!CheckReplyError(ICLSampler.SendCommand(string.Format("REMOTECLIENT:SETUP 'WaitVolume', '{0}'", ICLInstrument.ActivePump.LcModule.ModuleUniqueIdentifier)))) return false;
            if (!CheckReplyError(ICLSampler.SendCommand(string.Format("REMOTECLIENT:SETUP 'PressFreeze', '{0}'", ICLInstrument.ActivePump.LcModule.ModuleUniqueIdentifier)))) return false;
            if (!CheckReplyError(ICLSampler.SendCommand(string.Format("REMOTECLIENT:SETUP 'HighPressLimit', '{0}'", ICLInstrument.ActivePump.LcModule.ModuleUniqueIdentifier)))) return false;
            if (!CheckReplyError(ICLSampler.SendCommand(string.Format("REMOTECLIENT:SETUP 'ActualFlow', '{0}'", ICLInstrument.ActivePump.LcModule.ModuleUniqueIdentifier)))) return false;
            if (!CheckReplyError(ICLSampler.SendCommand(string.Format("REMOTECLIENT:SETUP 'SwitchValve1', '{0}'", ICLInstrument.ActivePump.LcModule.ModuleUniqueIdentifier)))) return false;
            //check error
            System.Threading.Thread.Sleep(200);
            // After the 200 ms pause, the not-ready bit field is read to check whether the remote
            // server was found.
            LCReplyData data = ICLSampler.SendCommand("ACT:NRDY?");
            if (!CheckReplyError(data)) return false;
            // The reply parameter is a double, so it is truncated to int before the bits are
            // tested.
            int nrdyStatus = (int)(data.GetDoubleParam(0));
            //Bit 16 RemoteServerInvalid
            if (((nrdyStatus >> 16) & 0x01) == 1)
            {
                AddLogLine("Remote server is missing. This could mean the pump is turned off or has a wrong FW version", LOG_CATEGORY.LogError);
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks are made in sequence. Error event 102 logs the driver's recent errors and returns
        /// false without aborting. The door loop blocks until the door event reads 25048. The
        /// sampler loop waits while the sampler event reads 25039. Finally the Ready event decides
        /// the result.
        /// </summary>
        protected bool CheckModuleReady(bool ignoreAutoRefNRDY)
        {
            LCEventData Event = ICLSampler.LookupStateMachine("Error");
            if (Event.CodeNumber == 102)
            {
                StringBuilder sb = new StringBuilder("Module is in ERROR state!\r\n");

                List<LCEventData> errList = Instrument.DeviceDriver.GetErrorEventList(ICLSampler.LcModule);
                if (errList != null)
                {
                    sb.Append("Last Errors reported by driver:\r\n");
                    foreach (LCEventData ev in errList)
                    {
                        sb.Append(string.Format("{0} - {1};\r\n", ev.CodeNumber, ev.CodeDescription));
                    }
                }

                AddLogLine(sb.ToString(), LOG_CATEGORY.LogError);

                return false;
            }

            // The loop repeats the dialog once per second until the event is null or reads 25048,
            // so the method cannot return while that condition holds.
            for (Event = ICLSampler.LookupStateMachine("FrontDoor"); Event != null && Event.CodeNumber != 25048; Event = ICLSampler.LookupStateMachine("FrontDoor"))
            {
                ShowMessageBox("Door is opened! Close the door to continue and press OK...", UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                System.Threading.Thread.Sleep(1000);
            }

            Event = ICLSampler.LookupStateMachine("Sampler");
            while (Event != null && Event.CodeNumber == 25039)
            {
                this.TestResult.SET_COMMENT = "Sampler is initializing. Waiting for init done...";
                System.Threading.Thread.Sleep(1000);
                Event = ICLSampler.LookupStateMachine("Sampler");
                // This exit prevents the wait from spinning forever once the automation is
                // aborting or has stopped.
                if (TestAutomation.IsAborting || !TestAutomation.IsRunning) return false;
            }
            Event = ICLSampler.LookupStateMachine("Ready");
            LCReplyData reply = ICLSampler.SendCommand("ACT:NRDY?");
            int nrdyStatus = (int)(reply.GetDoubleParam(0));
            // A missing Ready event is treated as ready, and so is ready event code 109.
            if (Event != null)
            {
                if (Event.CodeNumber.Equals(109))//System ready
                {
                    return true;
                }

                // The ignore flag only applies when the not-ready value is exactly 0x200000
                // (2097152). If other bits are set as well, for example 0x200001, the free-text
                // diagnosis still runs and false is returned.
                if (reply.GetDoubleParam(0) == 0x200000 && ignoreAutoRefNRDY)
                {
                    //we ignore AutoRef errors
                }
                else
                {

                    reply = ICLSampler.SendCommand("~rdy?");
                    string freeFormatReply = reply.Reply;
                    StringBuilder notReadyReason = new StringBuilder("Gerät ist 'NotReady' und sagt:\r\n");
                    notReadyReason.AppendLine(freeFormatReply);
                    // When both tags appear, the combined hint is added; the else branch adds the
                    // valve-only hint only when the right meter tag is not also reported.
                    if (freeFormatReply.ToUpper().Contains("VALVETAGINVALID") && freeFormatReply.ToUpper().Contains("RIGHTMETERTAGINVALID"))
                    {
                        notReadyReason.AppendLine("ValveTag und Analytical Head Tag werden nicht gesehen -> Hydraulik Box richtig eingesteckt?");
                    }
                    else if (freeFormatReply.ToUpper().Contains("VALVETAGINVALID"))
                    {
                        notReadyReason.AppendLine("ValveTagInvalid = Tag vom VENTIL nicht richtig oder falsch beschrieben. SW Eng. informieren.");
                    }

                    if (freeFormatReply.ToUpper().Contains("NOTOPERATIONAL"))
                    {
                        notReadyReason.AppendLine("NotOperational = Roboter wird nicht verfahren");
                    }
                    if (freeFormatReply.ToUpper().Contains("INTERNALERROR"))
                    {
                        notReadyReason.AppendLine("InternalError = kann verschiedene Gründe haben..möglicherweise Problem beim Initialisieren");
                    }

                    if (freeFormatReply.ToUpper().Contains("ABORTCLEANUP"))
                    {
                        notReadyReason.AppendLine("Besser einen Reset machen falls das Gerät nicht mehr hochkommt...");
                    }
                    AddLogLine(notReadyReason.ToString(), LOG_CATEGORY.LogError);
                    return false;
                }
            }
            return true;
        }

        public void SetModuleDefaults()
        {
            // The InstrumentDefaults test value is sent unchanged as one command; a null or empty
            // value skips sending it.
            if (string.IsNullOrEmpty(PluginData.TestValues["InstrumentDefaults"].ValueStr)) return;
            LCReplyData reply = ICLSampler.SendCommand(PluginData.TestValues["InstrumentDefaults"].ValueStr);
            if (!CheckReplyError(reply)) return;
        }

        /// <summary>
        /// Fails if any result has ISVALID specified and false. Results without ISVALID specified
        /// are ignored, and an empty result set passes.
        /// </summary>
        public void EvaluateData()
        {
            bool failed = false;
            foreach (DataResultValue val in PluginData.ResultValues.Values)
            {
                if (val.TestXmlItem.ISVALIDSpecified && !val.TestXmlItem.ISVALID) failed = true;
            }
            if (failed)
            {
                TestResult.SET_COMMENT = "Not all results within limits";
                TestAutomation.Finish(TESTSTATUS.Failed);
            }
            else
            {
                TestAutomation.Finish(TESTSTATUS.Passed);
            }
        }

        protected void SwitchOnErrorBehaviour(bool showErrorToOperator, bool switchAssyLight)
        {
            PlayMelodyOnError = showErrorToOperator;
            if (switchAssyLight)
            {
                // The light follows showErrorToOperator: it is switched on when errors are shown
                // and off when they are not.
                ICLSampler.SendCommand(string.Format("LGHT {0}", showErrorToOperator ? "1" : "0"));//switch assy light on
            }
        }

        protected bool CheckReplyError(LCReplyData reply)
        {
            LCEventData unused;
            return CheckReplyError(reply, false, out unused);
        }

        /// <summary>
        /// A null reply returns false without a comment or an abort. A rejected command sets the
        /// comment and aborts. With doCheckTimeout set, an accepted reply that carries no
        /// LCEventData is treated as a timeout and also aborts. eventData is assigned before the
        /// acceptance check, so it is set even when the reply is rejected.
        /// </summary>
        protected bool CheckReplyError(LCReplyData reply, bool doCheckTimeout, out LCEventData eventData)
        {
            if (reply == null)
            {
                eventData = null;
                return false;
            }
            eventData = reply.AdditionalLabDeviceData as LCEventData;
            if (!reply.IsAcceptedCommand)
            {
                TestResult.SET_COMMENT = String.Format(Strings.FrictionTestDeviceError, reply.CodeDescriptionLocalized, reply.CodeNumber);
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return false;
            }
            if (doCheckTimeout)
            {
                if (eventData == null)
                {
                    TestResult.SET_COMMENT = Strings.ErrorInstrumentTimeout;
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return false;
                }
            }
            return true;
        }

        protected bool CheckReplyError(ICL_Reply ireply)
        {
            // Relies on ICL_Reply converting to bool, with false meaning the call failed.
            if (!ireply)
            {
                TestResult.SET_COMMENT = String.Format("Module communication error:\r\n{0} {1}", ireply.ErrorCode, ireply.ErrorMessage);
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only logs on rejection and returns false; callers decide whether to abort. After an
        /// accepted switch it waits one second for the module's not-ready state to update.
        /// </summary>
        protected bool SwitchAutoRefNRDY(bool enableNRDYStatus)
        {
            LCReplyData reply = ICLSampler.SendCommand(string.Format("~HPS:AR:CHECK {0}", enableNRDYStatus ? "1" : "0"));
            if (!reply.IsAcceptedCommand)
            {
                AddLogLine("Could not switch 'AutoRefNRDY' on/off", LOG_CATEGORY.LogError);
                return false;
            }
            else {
                System.Threading.Thread.Sleep(1000);//wait for new state
                return true;
            }
        }

        /// <summary>
        /// True writes -1 to all three settings and false writes 2. The &amp;= operator still sends
        /// every command even after an earlier one fails, and a single log line covers any failure.
        /// </summary>
        protected bool SwitchMovingPalettesWithoutPlate(bool PlateRequired)
        {
            bool success = true;
            string value = PlateRequired ? "-1" : "2";
            success &= ICLSampler.SendCommand(string.Format("~hps:hall 3308, {0}", value)).IsAcceptedCommand;//PP,2 = don’t need Plate Track Sensor
            success &= ICLSampler.SendCommand(string.Format("~hps:hall 3307, {0}", value)).IsAcceptedCommand;//PF,2 = don’t need Plate Track Sensor
            success &= ICLSampler.SendCommand(string.Format("~hps:hall 3315, {0}", value)).IsAcceptedCommand;//PV,2 = don’t need Plate Track Sensor
            if (!success)
            {
                AddLogLine("Could not set pallete withouth plate handling", LOG_CATEGORY.LogError);
            }
            return success;
        }

        protected bool ReadHallSensorValuesAndStoreToResult()
        {
            // The reply is expected to carry LCDiagData whose first block's first line is comma
            // separated.
            LCReplyData Reply = ICLSampler.SendCommand("DIAG:LIST 'HALLANALOG'");
            LCDiagData diagData = Reply.AdditionalLabDeviceData as LCDiagData;
            try
            {
                if (diagData.Data[0].Values.Count < 1)
                {
                    AddLogLine("No HALLANALOG diag data available", LOG_CATEGORY.LogError);
                    return false;
                }
                string[] lineVals = diagData.Data[0].Values[0].Split(new char[] { ',' });
                // The line must have 17 fields: field 0 is skipped, and fields 1 to 16 fill
                // HallSensor1 to HallSensor16. For example, a line "x,10,11,…" gives HallSensor1 =
                // 10 and HallSensor2 = 11.
                if (lineVals.Length != 17)
                {
                    AddLogLine("HALLANALOG diag data does not have 16 columns", LOG_CATEGORY.LogError);
                    return false;
                }
                   
                for (int i = 1; i <= 16; i++)
                {
                    PluginData.ResultValues[string.Format("HallSensor{0}", i)].ValueInt = int.Parse(lineVals[i]);
                }

            }
            catch (Exception)
            {
                AddLogLine("Error while parsing HALLANALOG", LOG_CATEGORY.LogError);
                return false;
            }
            return true;
        }

        protected void LoadICLModule()
        {
            // Returns at once once a module is cached, so repeated calls from PrepareModule and
            // SetupRemoteClientConnection reuse the same module.
            if (ICLSampler != null) return;
            ICLInstrument = new ICL_Instrument(Instrument.DeviceDriver);
            List<ICL_Houdini> samplers;
            string sampmodules = "[GK]7167|5668|4767|G7137|3167";
            try
            {
                samplers = ICLInstrument.GetModules<ICL_Houdini>(sampmodules);
            }
            catch
            {
                // A lookup failure is rethrown as a generic exception that names the model pattern
                // rather than the original error.
                throw new Exception(string.Format("Did not find a suitable device (\"{0}\")", sampmodules));
            }
            // With no module under test, the literal "UNDEFINED" is matched against the module
            // IDs.
            string currentModuleUnderTestIdentifier = ModuleUnderTest == null ? "UNDEFINED" : ModuleUnderTest.ModuleUniqueIdentifier;
            ICLSampler = samplers.Find((ICL_Houdini temp) => temp.ModuleID == currentModuleUnderTestIdentifier);
            if (ICLSampler == null)
            {
                throw new Exception(string.Format("Did not find a suitable device (\"{0}\")", sampmodules));
            }
        }

        /// <summary>
        /// Builds one Event per number, in the given order, with only No set; passing no numbers
        /// yields an empty array.
        /// </summary>
        protected Agilent.LabDeviceToolkit.LC.Data.Event[] CreateEventArray(params uint[] evNumbers)
        {
            List<Event> evList = new List<Event>();
            foreach (uint u in evNumbers)
            {
                Event ev = new Event();
                ev.No = u;
                evList.Add(ev);
            }
            return evList.ToArray();
        }
    }
}
