/*
 * Checks the vial sensor by reading the MarkerWidth diagnostic list from the CE module and testing
 * the reference pin width it contains against the AllowedRefPinWidth limit. The Initialize step
 * only advances the procedure. The second step sends the query, aborts on timeout, and records the
 * measured width with its pass flag before finishing as passed or failed.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using System;

namespace G7101A
{
    public class VialSensorCheck : G7101AFinalTestBaseClass
    {
        private enum ProcedureSteps
        {
            Initialize = 0,
            VialSensorCheck = 1,
        }

        public VialSensorCheck()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            Automation.Initializing += Automation_Initializing;
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        protected override void Start()
        {
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            CalculateAndSetTestProgress(true);
        }

        private void Procedure_NextStep()
        {
            // Progress is updated on entry to every step, before the step is handled.
            CalculateAndSetTestProgress(false);

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    Procedure.PerformNextStep();
                    break;

                case (int)ProcedureSteps.VialSensorCheck:

                    LCReplyData diagListReply = Instrument.SendCommand(CEModule, "DIAG:LIST \"MarkerWidth\"");

                    if (CheckForTimeout(diagListReply))
                    {
                        AbortTest(Resources.Strings.VialSensorCheckTimeOut, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
                        return;
                    }

                    LCDiagData diagListData = diagListReply.AdditionalLabDeviceData as LCDiagData;
                    // Only the first value string of the first data entry is used; it is split on
                    // commas with or without a following space and the second field is the width,
                    // e.g. "3, 41" gives 41.
                    string diagValues = diagListData.Data[0].Values[0];
                    string[] valueSplit = diagValues.Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                    double refPinWidth = ConvertStringToDouble(valueSplit[1]);

                    // A CompareTo result of 0 means the width is within the range; both branches
                    // store the value under the key VialSensorRefPinWidth with the limit range
                    // attached.
                    if (Limits.GetLimitRange("AllowedRefPinWidth").CompareTo(refPinWidth) == 0)
                    {
                        SetTestInformation(Resources.Strings.VialSensorCheckOK);
                        AddNamedValue(Resources.Strings.MeasuredRefPinWidth, ConvertDoubleToString(refPinWidth), Resources.Strings.EncoderSteps, true, "VialSensorRefPinWidth", Limits.GetLimitRange("AllowedRefPinWidth"));
                        TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed);
                    }
                    else
                    {
                        AddNamedValue(Resources.Strings.MeasuredRefPinWidth, ConvertDoubleToString(refPinWidth), Resources.Strings.EncoderSteps, false, "VialSensorRefPinWidth", Limits.GetLimitRange("AllowedRefPinWidth"));
                        AbortTest(Resources.Strings.VialSensorCheckOutOfLimit, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed);
                    }

                    break;
            }
        }
    }
}
