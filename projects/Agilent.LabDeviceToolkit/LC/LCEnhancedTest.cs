/*
 * Adds test-mode behaviour to LCEnhanced by hooking the automation start, finish and release
 * events. On start it reads optional state-machine settings from PluginDef, runs the base start
 * logic and clears output variables. It then refuses to start if the module under test reports an
 * error or test state. On finish it runs the EPC abort script (only when aborted) and then the
 * finish script. When there is no finish section, it decides from two instrument queries whether
 * to send STOP. It also aborts a still-running step script while automation is aborting.
 * Signal-data handlers are removed after a successful start and again on release.
 */
using System;
#pragma warning disable 618, 612 //intentionally referencing obsolete types.

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// this class is the plugin for EPC TEST Mode
    /// </summary>
    public class LCEnhancedTest : LCEnhanced
    {
        public LCEnhancedTest()
        {
            IsTest = true;  //this is Test
            // Subscribed once per instance in the constructor; because the handler is virtual,
            // derived classes change finish behaviour without re-subscribing.
            TestAutomation.Finishing += TestAutomation_Finishing;
        }

        protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
        {
            this.EPTrace.EventHandler(EPEvent.Automation);

            // Both checks default to true, so a PluginDef without a Start.StateMachines section
            // still gets the error-state and test-state checks.
            bool checkErrorStm = true;
            bool checkTestStm = true;

            if (PluginDef != null && PluginDef.Start != null && PluginDef.Start.StateMachines != null)
            {
                Data.StateMachines s = PluginDef.Start.StateMachines;
                // AutomaticErrorCleanupBeforeStart is only overwritten when ClearErrorSTM is
                // present, and it is set before the base start logic runs.
                if (s.ClearErrorSTM != null)
                    AutomaticErrorCleanupBeforeStart = s.ClearErrorSTM.ToAutomaticCleanErrorMode();
                checkErrorStm = s.CheckErrorSTM;
                checkTestStm = s.CheckTestSTM;
            }

            base.TestAutomation_StartingInternal(sender, e);

            // Output variables are reset after the base start logic, so values left from a
            // previous run are cleared each time a test starts.
            if (PluginData != null)
                PluginData.ResetOutVars();

            if (Instrument != null)
            {
                // The state machines are queried separately for each check; throwing
                // BeforeStartFailedException stops the start, and the message includes this
                // plugin's Name.
                if (checkErrorStm && Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == IO.LC1100ErrorSTM.Error)
                {
                    throw new BeforeStartFailedException(string.Format(Strings.ErrModuleInErrorState, Name));
                }
                if (checkTestStm && Instrument.GetCommonStateMachines(ModuleUnderTest).TestSTM == IO.LC1100TestSTM.Test)
                {
                    throw new BeforeStartFailedException(string.Format(Strings.ErrModuleInTestState, Name));
                }
            }

            // Reached only when neither check throws, so a refused start leaves the handlers in
            // place until release.
            RemoveAllOnSignalDataEventHandlers();
        }

        protected virtual void TestAutomation_Finishing(object sender, TestFinishEventArgs e)
        {
            this.EPTrace.EventHandler(EPEvent.Automation);

            if (Instrument != null)
            {
                if (Procedure != null && PluginDef != null)
                {
                    // The abort script runs before the finish script, so on an aborted run both
                    // execute in that order.
                    if (e.Aborted)
                    {
                        if (PluginDef.Abort != null)
                        {
                            if (PluginDef.Abort.Script != null)
                            {
                                this.EPTrace.ScriptItemDetails("Run Abort Script from EPC");
                                // Only EnhancedLCPluginException is swallowed, so a failing abort
                                // script does not prevent the finish script; any other exception
                                // type propagates out of the handler.
                                try
                                {
                                    PluginDef.Abort.Script.Init(PluginDef.epcResources, null);
                                    PluginDef.Abort.Script.Run();
                                }
                                catch (EnhancedLCPluginException)
                                {
                                }
                            }
                            else
                            {
                                this.EPTrace.ScriptItemDetails("No Abort Script in EPC");
                            }
                        }
                        else
                        {
                            this.EPTrace.ScriptItemDetails("Abort section is missing in EPC");
                        }
                    }

                    if (PluginDef.Finish != null)
                    {
                        if (PluginDef.Finish.Script != null)
                        {
                            this.EPTrace.ScriptItemDetails("Run Finish Script from EPC");
                            try
                            {
                                PluginDef.Finish.Script.Init(PluginDef.epcResources, null);
                                // Unlike the abort script, the finish script receives the finish
                                // event args.
                                PluginDef.Finish.Script.Run(e);
                            }
                            catch (EnhancedLCPluginException)
                            {   //must be caught
                            }
                        }
                        else
                        {
                            this.EPTrace.ScriptItemDetails("No Finish Script in EPC");
                        }
                    }
                    else
                    {
                        if (null != ModuleUnderTest)
                        {
                            // Every exception from this fallback path is logged to EPTrace and not
                            // rethrown, so finishing continues to the abort-script check below.
                            try
                            {
                                // STOP is sent when AOCP? is accepted with reply "0", or when its
                                // reply equals an accepted OCPY? reply. Example: AOCP? "3" and
                                // OCPY? "3" sends STOP; AOCP? "3" and OCPY? "5" sends nothing. A
                                // null AOCP? reply also sends nothing.
                                bool bDoSendDefaultStopCommand = false;
                                IO.LCReplyData cntRid = Instrument.SendCommand(ModuleUnderTest, "AOCP?");
                                if (null != cntRid)
                                {
                                    if (cntRid.Type == IO.LCReplyData.ReplyType.ReplyAccepted && cntRid.Reply == "0")
                                    {
                                        bDoSendDefaultStopCommand = true;
                                    }
                                    else
                                    {
                                        // This branch also covers a non-accepted AOCP? reply,
                                        // whose Reply text is still compared against OCPY?.
                                        string oldCntRid = cntRid.Reply;
                                        cntRid = Instrument.SendCommand(ModuleUnderTest, "OCPY?");
                                        if (null != cntRid && cntRid.Type == IO.LCReplyData.ReplyType.ReplyAccepted)
                                        {
                                            if (cntRid.Reply == oldCntRid)
                                            {
                                                bDoSendDefaultStopCommand = true;
                                            }
                                        }
                                    }
                                }

                                if (bDoSendDefaultStopCommand)
                                {
                                    this.EPTrace.ScriptItemDetails("Finish section is missing in EPC, send STOP to instrument module (default)");
                                    Instrument.SendCommand(ModuleUnderTest, "STOP");
                                }
                                else
                                {
                                    this.EPTrace.ScriptItemDetails("Finish section is missing in EPC, but module is locked. Therefore do not send any commands.");
                                }
                            }
                            catch (IO.InstrumentException ie)
                            {
                                this.EPTrace.Error("Instrument Error: " + ie.Message + Environment.NewLine + ie.StackTrace);
                            }
                            catch (ArgumentNullException ae)
                            {
                                this.EPTrace.Error("Argument Null exception: Most likely the module under test is not the CAP but disconnected from CAN: " + ae.Message + Environment.NewLine + ae.StackTrace);
                            }
                            catch (System.Exception ex)
                            {
                                this.EPTrace.Error("Exception occured: " + ex.Message + Environment.NewLine + ex.StackTrace);
                            }
                        }
                    }
                }
            }

            // Checked even when Instrument is null; the index bounds test keeps CurrentStepIndex
            // inside PluginDef.Steps before it is used.
            if (TestAutomation.IsAborting)
            {
                // if script is running, abort it
                if (Procedure != null && PluginDef != null && PluginDef.Steps != null && Procedure.CurrentStepIndex >= 0 && Procedure.CurrentStepIndex < PluginDef.Steps.Length)
                {
                    // Abort is called only on a script that reports IsRunning, so a finished or
                    // missing step script is left alone.
                    if (PluginDef.Steps[Procedure.CurrentStepIndex].Script != null && PluginDef.Steps[Procedure.CurrentStepIndex].Script.IsRunning)
                    {
                        PluginDef.Steps[Procedure.CurrentStepIndex].Script.Abort();
                    }
                }
            }
        }

        protected override void Automation_ReleasingInternal(object sender, EventArgs e)
        {
            this.EPTrace.EventHandler(EPEvent.Automation);

            // The base release logic runs first, and the signal-data handlers are removed
            // afterwards.
            base.Automation_ReleasingInternal(sender, e);

            RemoveAllOnSignalDataEventHandlers();
        }
    }
}
