/*
 * Prepares the instrument for a test run in two procedure steps. First it makes sure the test
 * cassette with capillary is in place, asking the user to install it when it is not detected. Then
 * it activates system pressure. Start sends cassette temperature setup commands to the CE module.
 * The step handler, attached when automation initializes, advances the procedure or ends the test
 * as passed, aborted by the user or aborted by the system, and finishing the test marks progress
 * complete.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System;
using System.Windows.Forms;

namespace G7101A
{
    public class ReproPrepare : G7101AFinalTestBaseClass
    {
        enum ProcedureSteps
        {
            CheckCassette = 0,
            PrepareSystem = 1
        }

        public ReproPrepare():base()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            Automation.Initializing += Automation_Initializing;
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            // The step handler is attached when automation initializes rather than in the
            // constructor.
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        protected override void Start()
        {
            Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");
            Instrument.SendCommand(CEModule, "CassetteTemperature 20");
            Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            CalculateAndSetTestProgress(true);
        }

        private void Procedure_NextStep()
        {
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.CheckCassette:

                    // The prompt appears only when the required cassette is not detected;
                    // otherwise the step goes straight to the progress timer and the next step.
                    if (CheckRequiredCassette(AvailableCassettes.TestCassetteWithCapillary) == false)
                    {
                        SwitchOnD2Lamp();

                        if (UnloadAllLifters() == false)
                        {
                            // The error occured and the test was stopped in the method!
                            return;
                        }

                        // Show the user the error message to ask him to change the cassette.
                        if (ShowMessageBox(Resources.Strings.PleaseInstallTheTestCassetteWithCapillary, UIMessageDialog.Icons.NoticeIcon,
                            UIMessageDialog.Buttons.OkCancel) != DialogResult.OK)
                        {
                            // User has clicked on the Cancel button. Test needs to be stopped
                            AbortTest(Resources.Strings.AbortedByUserInstallCassetteWithCapillary, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbyUser);
                            return;
                        }

                        // After the user confirms with OK, the cassette is recorded as inserted
                        // without checking again, and the confirmation is logged as test
                        // information.
                        SetInsertedCassette(AvailableCassettes.TestCassetteWithCapillary);
                        SetTestInformation(Resources.Strings.UserConfirmedTestCassetteWithCapillaryInstallOK);
                    }

                    StartTestProgressTimer();
                    Procedure.PerformNextStep();
                    break;
                case (int)ProcedureSteps.PrepareSystem:

                    // Pressure activation is bounded by _ActivateSystemPressureTimeLimit; success
                    // finishes the test as passed, otherwise the reply message becomes the
                    // system-abort reason.
                    CommandReply reply = ActivateSystemPressure(_ActivateSystemPressureTimeLimit);
                    if (reply.IsSucceeded)
                    {
                        TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed);
                    }
                    else
                    {
                        AbortTest(reply.Message, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);
                    }
                    break;
            }
        }
    }
}
