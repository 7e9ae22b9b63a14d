/*
 * Checks the top cover and tray door sensors by asking the operator to open and close each one
 * while the CE module's not-ready state is polled. The Initialize step first makes sure both are
 * closed, with bit 20 of the "act:nrdy?" reply taken as the cover and bit 9 as the tray. The
 * second step then requires each sensor to be seen set and then cleared, and passes only if all
 * four changes are seen. The event handler closes any visible message box when the instrument
 * reports one of the listed sensor events, so the loops can read the state again without operator
 * input.
 */
using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using G7101A.Resources;

namespace G7101A
{       
    public class DoorSensors : G7101AFinalTestBaseClass
    {
       #region private enums
        private enum ProcedureSteps
        {
            Initialize,
            step_TestSafetySensors
        }
        #endregion

        public DoorSensors()
        {
            #region Set the default test values
            base.IsTest = true;
            base.TestAutomation.Finished += new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            base.Automation.Initializing += new EventHandler(Automation_Initializing);
            #endregion
            // The event subscription is what lets sensor events close open prompts during the
            // dialog loops.
            base.OnEvent += new EventHandler<ComponentDataEventArgs>(SafetyCheck_OnEvent);
        }

        void Automation_Initializing(object sender, EventArgs e)
        {
            base.Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }
        void SafetyCheck_OnEvent(object sender, ComponentDataEventArgs e)
        {
            if (!TestAutomation.IsRunning)
                return;
           // Only "ES" events with one of the six listed codes close the message box; all other
           // events are ignored.
           LCEventData data = e.Data as LCEventData;
            //handle deadfront safety message
            if (data.EventType.ToUpper() == "ES" && 
                (data.Code == "15110" 
                 || data.Code == "15111"
                 || data.Code == "15100" //COVER OPEN: Manual operation sensor (Detector TopCover) is OFF!
                 || data.Code == "15101" //COVER CLOSE: Manual operation sensor (Detector TopCover) is ON!
                 || data.Code == "15113" 
                 || data.Code == "15114")) //DEADFRONT: Safety shields are OFF.
            {
                    CloseCurrentVisibleMessageBox();
            }
        }

        protected override void Start()
        {
        }

        void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
        {
            CalculateAndSetTestProgress(true);
        }

        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (base.Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    {
                        LCReplyData reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                        // The reply must be a decimal integer, since Int32.Parse throws otherwise;
                        // bit 20 is 1048576 and bit 9 is 512.
                        int state = Int32.Parse(reply.Reply);

                        //Bit 20 is cover
                        if ((state & (int)Math.Pow(2,20)) > 0)
                        {
                            do
                            {
                                // Any result other than Cancel, including a box closed by a sensor
                                // event, leads to another read of the state.
                                if (DialogResult.Cancel == ShowMessageBox(Strings.PleaseCloseTopCover, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.YesNoAbrt))
                                {
                                    AbortTest(Strings.AbortedByUserWhileDoorSensorTest, TESTSTATUS.AbortedbyUser);
                                    // Leaves the step; neither the tray check nor PerformNextStep
                                    // below runs after the abort.
                                    return;
                                }

                                reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                                state = Int32.Parse(reply.Reply);

                            } while ((state & (int)Math.Pow(2, 20)) > 0);
                        }

                        // State is read again because the cover loop may have ended on a stale
                        // value.
                        reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                        state = Int32.Parse(reply.Reply);
                        //Bit 9 is tray
                        if ((state & (int)Math.Pow(2, 9)) > 0)
                        {
                            do
                            {
                                if (DialogResult.Cancel == ShowMessageBox(Strings.PleaseCloseTrayDoor, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.YesNoAbrt))
                                {
                                    AbortTest(Strings.AbortedByUserWhileDoorSensorTest, TESTSTATUS.AbortedbyUser);
                                    return;
                                }

                                reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                                state = Int32.Parse(reply.Reply);

                            } while ((state & (int)Math.Pow(2,9)) > 0);
                        }

                        // Reached only after both the cover and tray bits read as clear.
                        base.Procedure.PerformNextStep();
                        break;
                    }
                    
                case (int)ProcedureSteps.step_TestSafetySensors:
                    {
                        // A false result means the operator cancelled, so it is recorded as an
                        // abort by the user and not as a failed test.
                        if (TestSafetySensors())
                        {
                            SetTestInformation(Strings.TopCoverAndTraySensorOK);
                            base.TestAutomation.Finish(TESTSTATUS.Passed);
                        }
                        else
                            AbortTest(Strings.AbortedByUserWhileDoorSensorTest, TESTSTATUS.AbortedbyUser);

                        break;
                    }
            }
        }

        /// <summary>
        /// Runs four polling loops in order: wait for the cover bit to set, then clear, then the
        /// tray bit to set, then clear. Cancel in any prompt returns false at once, and the
        /// remaining checks are skipped.
        /// </summary>
        private bool TestSafetySensors()
        {
            LCReplyData reply;
            int state;
            do//check top cover status by opening it!
            {
                if (DialogResult.Cancel == base.ShowMessageBox(G7101A.Resources.Strings.PleaseOpenTopCover
                    , UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.YesNoAbrt))
                {
                    return false;
                }

                reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                state = Int32.Parse(reply.Reply);

            } while ((state & (int)Math.Pow(2, 20)) == 0);



            // Pauses one second after each confirmed change before asking for the next movement.
            System.Threading.Thread.Sleep(1000);

            //Now close top cover again!
            do
            {
                if (DialogResult.Cancel == base.ShowMessageBox(G7101A.Resources.Strings.PleaseCloseTopCover
                    , UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.YesNoAbrt))
                {
                    return false;
                }

                reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                state = Int32.Parse(reply.Reply);

            } while ((state & (int)Math.Pow(2, 20)) > 0);

            System.Threading.Thread.Sleep(1000);



            //Now open (check) tray!
            do
            {
                if (DialogResult.Cancel == base.ShowMessageBox(G7101A.Resources.Strings.PleaseOpenTrayDoor
                    , UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.YesNoAbrt))
                {
                    return false;
                }

                reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                state = Int32.Parse(reply.Reply);

            } while ((state & (int)Math.Pow(2, 9)) == 0);

            // The tray phase uses the same set-then-clear pattern as the cover, with bit 9 instead
            // of bit 20.
            System.Threading.Thread.Sleep(1000);

            //Now close tray again!
            do
            {
                if (DialogResult.Cancel == base.ShowMessageBox(G7101A.Resources.Strings.PleaseCloseTrayDoor
                    , UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.YesNoAbrt))
                {
                    return false;
                }

                reply = Instrument.SendCommand(CEModule, "act:nrdy?");
                state = Int32.Parse(reply.Reply);

            } while ((state & (int)Math.Pow(2, 9)) > 0);


            // True only after all four sensor changes have been seen.
            return true;
        }

    }

}
