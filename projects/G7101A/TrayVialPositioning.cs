/*
 * Drives the CE module's tray through vial positions 1 to 50, waiting for event 15510 after each
 * move, and passes once every move reports in time. Procedure_NextStep is attached when the
 * automation initializes and dispatches on the current step index. Initialize parks the tray at
 * position 50 with a 30 s wait, then EvaluateVialPositioning walks the positions with 3 s per
 * move. Any timeout aborts the test with AbortedbySystem, and the finish handler marks progress
 * complete on pass or abort.
 */
using System;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G7101A.Resources;

namespace G7101A
{
    /// <summary>
    /// Test step that moves the tray through every vial position to confirm each is reached.
    /// </summary>
    public class TrayVialPositioning : G7101AFinalTestBaseClass
    {
        #region private enums
        /// <summary>
        /// Values must match the procedure's step order, since Procedure_NextStep casts
        /// CurrentStepIndex to them.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize,
		    EvaluateVialPositioning
        }
        #endregion

        public TrayVialPositioning()
        {
            #region Set the default test values
            base.IsTest = true;
            base.TestAutomation.Finished += new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            base.Automation.Initializing += new EventHandler(Automation_Initializing);
            #endregion
		}

        void Automation_Initializing(object sender, EventArgs e)
        {
            base.Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
        }

        void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
        {
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Updates progress on entry; an index beyond the two steps matches no case and does
        /// nothing.
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (base.Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    {
                        // Moves to position 50 first so the loop below starts its run from the far
                        // end.
                        LCReplyData ev = SendWaitEvent(CEModule, "tray:movevial 4,50"
                            , 30000, "15510");

                        // On timeout the test aborts instead of advancing, so the loop never
                        // starts from an unknown position.
                        if (CheckForTimeout(ev))
                        {
                            AbortTest(Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
                        }
                        else
                            base.Procedure.PerformNextStep();
                        break;
                    }
                case (int)ProcedureSteps.EvaluateVialPositioning:
                    {
                        //Move tray one vial per time to ensure that on all positions the sensors are hit
                        for (int i = 1; i <= 50; i++)
                        {
                            // Each single-position move gets 3000 ms, against 30000 ms for the
                            // first move; position 1 is requested straight after position 50.
                            LCReplyData ev = SendWaitEvent(CEModule, "tray:movevial 4," + i.ToString()
                                                , 3000, "15510");

                            if (CheckForTimeout(ev))
                            {
                                AbortTest(Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
                                // Returns at the first timeout, skipping the remaining positions
                                // and the pass below; a timeout at i = 12 leaves positions 13 to
                                // 50 unvisited.
                                return;
                            }
                        }
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": " + Strings.PositioningTrayPosFinished);
                        // Reached only when all 50 moves reported 15510 within their timeout.
                        base.TestAutomation.Finish(TESTSTATUS.Passed);
                        break;
                    }
            }
        }

    }
}
