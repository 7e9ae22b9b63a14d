using System;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;

namespace G7101A
{
  /// <summary>
  /// Tests the belt tension by lifting the tray up and evaluating the lift finger clearance
  /// </summary>
  public class TrayBeltTension : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Handles test initialization
        /// Resets all values to get a new measurement and connects all self defined procedure steps with
        /// the procedure automation
        /// </summary>
        public TrayBeltTension()
        {
            IsTest = true;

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
        protected override void Start() 
        { 

 
        }

        /// <summary>
        /// Calculates the final progress
        /// </summary>
        /// <param name="sender">sending object</param>
        /// <param name="e">additional data</param>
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
            EvaluateTrayBeltTension
        }
        /// <summary>
        /// Performs the next test procedure procedure step
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);
            switch (Procedure.CurrentStepIndex)
            {
                // No setup is needed; the step moves straight on to the measurement.
                case (int)ProcedureSteps.Initialize:
                    Procedure.PerformNextStep();
                    break;

                case (int)ProcedureSteps.EvaluateTrayBeltTension:
                    LCReplyData labDev;
                    LCDiagData sensor;
                    string[] getValues;
                    double isInlet;
                    double isOutlet;
                    double isRepl;
                    double meanClearance;

                    // The three offset readings are read one after another, and any timeout aborts
                    // before the mean is formed.
                    labDev = Instrument.SendCommand(CEModule, "DIAG:LIST \"OffsetInlt\"");
                    if (CheckForTimeout(labDev))
                    {
                        AbortTest(Strings.TimeoutGetLiftFingerClearanceInlet, TESTSTATUS.Failed);
                    }
                    else
                    {
                        sensor = labDev.AdditionalLabDeviceData as LCDiagData;
                        // The reply is split on commas with or without a trailing space; the third
                        // field is the clearance. Fewer than three fields throws.
                        getValues = sensor.Data[0].Values[0].Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                        isInlet = ConvertStringToDouble(getValues[2]);
                        labDev = Instrument.SendCommand(CEModule, "DIAG:LIST \"OffsetOutl\"");
                        if (CheckForTimeout(labDev))
                        {
                            // The outlet and replenish timeouts report the inlet timeout message
                            // as shown.
                            AbortTest(Strings.TimeoutGetLiftFingerClearanceInlet, TESTSTATUS.Failed);
                        }
                        else
                        {
                            sensor = labDev.AdditionalLabDeviceData as LCDiagData;
                            getValues = sensor.Data[0].Values[0].Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                            isOutlet = ConvertStringToDouble(getValues[2]);
                            labDev = Instrument.SendCommand(CEModule, "DIAG:LIST \"OffsetRepl\"");
                            if (CheckForTimeout(labDev))
                            {
                                AbortTest(Strings.TimeoutGetLiftFingerClearanceInlet, TESTSTATUS.Failed);
                            }
                            else
                            {
                                sensor = labDev.AdditionalLabDeviceData as LCDiagData;
                                getValues = sensor.Data[0].Values[0].Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                                isRepl = ConvertStringToDouble(getValues[2]);
                                // The mean of the three lifter clearances is judged, e.g. 10, 12
                                // and 14 give 12; a single lifter can be outside the range while
                                // the mean passes.
                                meanClearance = (isInlet + isOutlet + isRepl) / 3;
                                // CompareTo returning 0 means the mean lies inside the limit
                                // range.
                                if (Limits.GetLimitRange("LiftFingerTrayClearance").CompareTo(meanClearance) == 0)
                                {
                                    SetTestInformation(Strings.LiftFingerClearanceOK);
                                    AddNamedValue(Strings.LiftFingerClearance, ConvertDoubleToString(meanClearance), Strings.EncoderSteps, true, "LiftFingerMeanClearance", Limits.GetLimitRange("LiftFingerTrayClearance"));
                                    TestAutomation.Finish(TESTSTATUS.Done);
                                }
                                else
                                {
                                    AddNamedValue(Strings.LiftFingerClearance, ConvertDoubleToString(meanClearance), Strings.EncoderSteps, false, "LiftFingerMeanClearance", Limits.GetLimitRange("LiftFingerTrayClearance"));
                                    AbortTest(Strings.LiftFingerClearanceNotOK, TESTSTATUS.AbortedbySystem);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }
}
