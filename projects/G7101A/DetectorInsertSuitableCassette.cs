/*
 * Runs the step that makes sure a suitable detector test cassette is installed before
 * cassette-based tests run. In the Initialize step it looks for the first checked test that needs
 * a cassette and decides between the green-interface and red-interface cassette. If such a test is
 * found, it asks for that cassette; otherwise it records a comment and marks the step done. It
 * then moves on with PerformNextStep, unless the cassette request failed and the test was aborted.
 * The WarmUpLamp step has no case here.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.TMFramework.InstrumentIO;
using G7101A.Resources;

namespace G7101A
{
    public class DetectorInsertSuitableCassette : G7101AFinalTestBaseClass
    {
        enum ProcedureSteps
        {
            Initialize,
            WarmUpLamp
        }

        public DetectorInsertSuitableCassette()
        {
            IsTest = true;
            // Progress is updated with false at the start of each step and with true when the test
            // finishes.
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }

        void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
        }

        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            
            CalculateAndSetTestProgress(true);
        }

        private int waitTime;
        private int maxTime = -1;

        void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                case ProcedureSteps.Initialize:
                    TEST test = null;
                    bool useGreenCassette;
                    // When no cassette test is checked, a comment is set and the step is marked
                    // done instead of asking the user.
                    if (IsAnyTestCheckedThatRequiresACassette(out test, out useGreenCassette))
                    {
                        if (!AskForSuitableCassette(test, useGreenCassette))
                        {
                            // Aborts with an empty message and NotSet status; the return skips
                            // PerformNextStep.
                            AbortTest(string.Empty, TESTSTATUS.NotSet);
                            return;
                        }
                    }
                    else
                    {
                        TestResult.SET_COMMENT = G7101A.Resources.Strings.TestCommentNoCassetteRequired;
                        Procedure.CurrentStep.STEPSTATUS = STEPSTATUS.Done; // just to ensure that Level 3 does not include this step
                    }
                    Procedure.PerformNextStep();
                    break;
            }
        }

        bool IsAnyTestCheckedThatRequiresACassette(out TEST test, out bool useGreenCassette)
        {
            // Green is the default; only the noise drift test can change it, through its
            // UseCassetteWithGreenInterface value.
            useGreenCassette = true;

            // Tests are checked in a fixed order and the first checked one wins, so the noise
            // drift test takes precedence over the three G7151A detector tests.
            if (IsTestChecked(typeof(DetectorNoiseDriftTemperatureLabAdvisor).FullName, true, out test))
            {
                List<VALUE> paramList = new List<VALUE>(test.VALUES);
                VALUE greenInterface_ValueSet = paramList.Find((temp) => { return temp.NAME == "UseCassetteWithGreenInterface"; });
                if (greenInterface_ValueSet!=null)
                {
                    // bool.TryParse sets the out value to false when VALUEVAL cannot be parsed, so
                    // an unparsable value selects the red-interface cassette; a missing value
                    // keeps green.
                    bool.TryParse(greenInterface_ValueSet.VALUEVAL, out useGreenCassette);
                }
                return true;
            }
            else if (IsTestChecked("DetectorTests", "DarkCurrentTestG7151A", true, out test))
            {
                useGreenCassette = true;
                return true;
            }
            else if (IsTestChecked("DetectorTests", "HolmiumOxideTestG7151A", true, out test))
            {
                useGreenCassette = true;
                return true;
            }
            else if (IsTestChecked("DetectorTests", "IntensityTestG7151A", true, out test))
            {
                useGreenCassette = true;
                return true;
            }

            return false;
        }

        bool AskForSuitableCassette(TEST test, bool useGreenCassette)
        {
            // A null test returns false, which makes the caller abort the test.
            if (test == null)
                return false;

            bool isCassetteInstalled;

            if (useGreenCassette)
            {
                isCassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteGreenInterface);
            }
            else
            {
                isCassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteRedInterface);
            }

            // A matching installed cassette returns true without any prompt; otherwise the lifters
            // must unload, the user must press OK, and only then is the chosen cassette recorded
            // as inserted.
            if (!isCassetteInstalled)
            {
                if (!UnloadAllLifters())
                {
                    return false;
                }

                // 'Please install a noise drift cassette.' - 'Noise Drift Test'
                if (ShowMessageBox(useGreenCassette ? G7101A.Resources.Strings.PleaseInstallNoiseDriftCassetteGreen : G7101A.Resources.Strings.PleaseInstallNoiseDriftCassette,
                    UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok) != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }

                SetInsertedCassette(useGreenCassette ? AvailableCassettes.DetectorTestCassetteGreenInterface : AvailableCassettes.DetectorTestCassetteRedInterface);
                SetTestInformation(G7101A.Resources.Strings.NoiseDriftUserConfirmedInstallationOfCorrectCassette);
            }
            return true;
        }
    }
}
