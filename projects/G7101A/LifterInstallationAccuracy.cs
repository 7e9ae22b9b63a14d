using System;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;

namespace G7101A
{
    /// <summary>
    /// Tests the lift finger center deviation by checking the distance measuring unit
    /// </summary>
    public class LifterInstallationAccuracy : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Handles test initialization
        /// Resets all values to get a new measurement and connects all self defined procedure steps with
        /// the procedure automation
        /// </summary>
        public LifterInstallationAccuracy()
        {
            IsTest = true;

            // Finished runs on both completion and abort and only records final progress.
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }

        /// <summary>
        /// Prepares the connection to the procedure automation
        /// </summary>
        /// <param name="sender">the sending object</param>
        /// <param name="e">empty event parameters</param>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            // The step handler is attached only once the automation initializes.
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        /// <summary>
        /// Start method is not needed, all processing is done step by step
        /// </summary>
        protected override void Start() { }

        /// <summary>
        /// Calculates the final progress
        /// </summary>
        /// <param name="sender">the sending object</param>
        /// <param name="e">not needed</param>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Self defined procedure steps
        /// Right now not really needed, here to be able to expand the test easily
        /// i.e for the use with the production line
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize = 0,
            CheckInletLifter,
            CheckOutletLifter,
            CheckReplenishLifter,
        }
        /// <summary>
        /// Performs the next test procedure procedure step
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);
            LCReplyData labDev;
            switch (Procedure.CurrentStepIndex)
            {
                // No setup is needed; the step moves straight on to the inlet check.
                case (int)ProcedureSteps.Initialize:
                    Procedure.PerformNextStep();
                    break;

                case (int)ProcedureSteps.CheckInletLifter:
                    // Each lifter is read in its own step, and EvaluateLiftFingerDeviation
                    // advances on pass, so the three run in order inlet, outlet, replenish.
                    labDev = Instrument.SendCommand(CEModule, "DIAG:LIST \"OffsetInlt\"");
                    if (CheckForTimeout(labDev))
                    {
                        // Each lifter has its own timeout message.
                        AbortTest(Strings.TimeoutGetLiftFingerDevInlet, TESTSTATUS.Failed);
                    }
                    else
                        EvaluateLiftFingerDeviation(labDev.AdditionalLabDeviceData as LCDiagData);
                    break;

                case (int)ProcedureSteps.CheckOutletLifter:
                    labDev = Instrument.SendCommand(CEModule, "DIAG:LIST \"OffsetOutl\"");
                    if (CheckForTimeout(labDev))
                    {
                        AbortTest(Strings.TimeoutGetLiftFingerDevOutlet, TESTSTATUS.Failed);
                    }
                    else
                        EvaluateLiftFingerDeviation(labDev.AdditionalLabDeviceData as LCDiagData);
                    break;

                case (int)ProcedureSteps.CheckReplenishLifter:
                    labDev = Instrument.SendCommand(CEModule, "DIAG:LIST \"OffsetRepl\"");
                    if (CheckForTimeout(labDev))
                    {
                        AbortTest(Strings.TimeoutGetLiftFingerDevReplenish, TESTSTATUS.Failed);
                    }
                    else
                        EvaluateLiftFingerDeviation(labDev.AdditionalLabDeviceData as LCDiagData);
                    break;
            }
        }
        /// <summary>
        /// Helper
        /// Evaluates the deviation of the measured values regards to the lift finger center
        /// </summary>
        /// <param name="Data">The measured values</param>
        void EvaluateLiftFingerDeviation(LCDiagData Data)
        {
            string sensor = Data.Data[0].Values[0];
            // The second comma-separated field is the centre deviation; the third field of the
            // same reply is the clearance used by the belt tension test.
            double dev = ConvertStringToDouble(sensor.Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries)[1]);
            string Names;
            // The step index chooses the name the value is recorded under; any other step records
            // nothing and does not advance.
            if (Procedure.CurrentStepIndex == (int)ProcedureSteps.CheckInletLifter)
                Names = "InletLiftFingerCenterDeviation";
            else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.CheckOutletLifter)
                Names = "OutletLiftFingerCenterDeviation";
            else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.CheckReplenishLifter)
                Names = "ReplenishLiftFingerCenterDeviation";
            else
                return;
            // One limit range applies to all three lifters; CompareTo returning 0 means inside the
            // range.
            if (Limits.GetLimitRange("LiftFingerCenterDeviation").CompareTo(dev) == 0)
            {
                SetTestInformation(Strings.LiftFingerDeviationInLimit);
                AddNamedValue(Strings.LiftFingerDeviation, ConvertDoubleToString(dev), Strings.EncoderSteps, true, Names, Limits.GetLimitRange("LiftFingerCenterDeviation"));
                // After the replenish lifter this advances past the last step.
                Procedure.PerformNextStep();          
            }
            else
            {
                AddNamedValue(Strings.LiftFingerDeviation, ConvertDoubleToString(dev), Strings.EncoderSteps, false, Names, Limits.GetLimitRange("LiftFingerCenterDeviation"));
                AbortTest(Strings.LiftFingerDeviationOutOfLimit, TESTSTATUS.Failed);
            }
        }
  }
}
