/*
 * Switches on the D2 lamp and waits until the detector reports that it has been on long enough to
 * meet the TimeToHeatD2 limit. Before that it can ask for the cassette that a later noise and
 * drift test needs. The WarmUpLamp step only opens the monitor channel and starts monitoring,
 * without advancing the procedure. The OnActual handler reads each reported lamp-on time, shows an
 * estimated duration and progress, and finishes the test as passed once the limit compares as
 * reached.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using G7101A.Resources;
using System.Windows.Forms;

namespace G7101A
{
    public class DetectorWarmUpLamp : G7101AFinalTestBaseClass
    {
        #region private enums
        /// <summary>
        /// Cast to int and compared with Procedure.CurrentStepIndex, so the order must match the
        /// procedure's steps.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize,
            WarmUpLamp,
            InsertCassetteForNextTest
        }
        #endregion
        /// <summary>
        /// TimeToHeatD2 limit in seconds, read in Initialize and used for the remaining-time
        /// estimate.
        /// </summary>
        int waitTime;
        /// <summary>
        /// -1 marks that no estimate has been made yet; the first actual-value packet replaces it
        /// with the estimated total in minutes.
        /// </summary>
        int maxTime = -1;

        public DetectorWarmUpLamp()
        {
            base.IsTest = true;
            base.TestAutomation.Finished += new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            base.Automation.Initializing += new EventHandler(Automation_Initializing);
            base.OnActual += new EventHandler<ComponentDataEventArgs>(DetectorWarmUpLamp_OnActual);
        }

        /// <summary>
        /// Runs for each actual-value packet and holds _LockFinishTest, so packet handling does not
        /// interleave with itself.
        /// </summary>
        void DetectorWarmUpLamp_OnActual(object sender, ComponentDataEventArgs e)
        {
            lock (_LockFinishTest)
            {
                if (!TestAutomation.IsRunning)
                    return;

                LCActualsData data = e.Data as LCActualsData;

                // Parameter 2 of the lamp-on counter reply, treated as the lamp-on time in
                // seconds.
                double time = data.GetActualDoubleParam("ACT:CNT \"D_ON\"", 2);

                // A CompareTo result of zero or more ends the test as passed with the elapsed time
                // recorded.
                if (Limits.GetLimitValue("TimeToHeatD2").CompareTo(time) >= 0)
                {
                    SetTestInformation(Strings.D2LampHeatedUp);
                    AddNamedValue(Strings.ElapsedD2WarmupTime, ConvertDoubleToString(time), Strings.Seconds, true);
                    base.TestAutomation.Finish(TESTSTATUS.Passed);
                }
                else
                {
                    if (maxTime == -1)
                    {
                        // The cast covers only the difference before integer division; with
                        // waitTime 1800 and time 100, 1700 / 60 is 28, so the estimate is 29
                        // minutes.
                        maxTime = (int)(waitTime - time) / 60 + 1;
                        base.TestXML.SET_APPROXIMATE_TIME(maxTime.ToString() + " " + Strings.Minutes);
                    }
                    else
                    {
                        // Progress is estimated minutes minus whole minutes still left; with a
                        // 29-minute estimate and time 700, 1100 / 60 is 18, giving 11 of 29.
                        base.TestResult.SET_PROGRESS(maxTime - (int)(waitTime - time) / 60,maxTime, 0);
                    }
                }
            }

           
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

        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (base.Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    {
                        //handle cassette installation dialogs for final test

                        TEST noiseDriftTest=null;
                        // The cassette prompt applies only when the noise and drift test is
                        // checked; if the user cancels or the lifters cannot be unloaded, the step
                        // stops here and the lamp is not switched on.
                        if (IsTestChecked(typeof(DetectorNoiseDriftTemperatureLabAdvisor).FullName, true, out noiseDriftTest))
                        {
                            if (!AskForSuitableCassette(noiseDriftTest))
                            {
                                break;
                            }
                        }

                        // Reset so a repeated run computes a new time estimate from its first
                        // packet.
                        maxTime = -1;

                        waitTime = (int)Limits.GetLimitValue("TimeToHeatD2").LIMITVAL;

                        //**************
                        //* Start Lamp *
                        //**************

                        if ((SwitchOnD2Lamp()))
                        {
                            SetTestInformation(Strings.D2LampSwitchedOnOK);
                            base.Procedure.PerformNextStep();
                        }
                        else
                        {
                            AbortTest(Strings.FailedSwitchOnD2, TESTSTATUS.AbortedbySystem);
                        }

                        break;
                    }

                case (int)ProcedureSteps.WarmUpLamp:
                    {
                        if (!Instrument.OpenChannel(DetectorModule, "MO"))
                        {
                            AbortTest(Strings.UnableOpenMonitorChannel, TESTSTATUS.AbortedbySystem);
                        }
                        else
                        {
                            SetTestInformation(Strings.LampIsSwitchedOnWarmingUp);

                            // The monitor command asks the detector every 5 units for the lamp-on
                            // counter; this step does not call PerformNextStep, so the test ends
                            // only through the OnActual handler or an abort.
                            LCReplyData data = Instrument.SendCommand(DetectorModule, "moni:strt 5,\"ACT:CNT? \"D_ON\"\"");

                            if (!data.IsAcceptedCommand)
                            {
                                AbortTest(Strings.UnableStartMonitoring, TESTSTATUS.AbortedbySystem);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns true with no prompt when the test, its values, the UseCassetteWithGreenInterface
        /// value or a parsable boolean in it is missing, and false only when the lifters cannot be
        /// unloaded or the user cancels.
        /// </summary>
        protected bool AskForSuitableCassette(TEST test)
        {
            if (test == null || test.VALUES == null||test.VALUES.Length==0)
                return true;

            List<VALUE> values = new List<VALUE>(test.VALUES);

            VALUE useGreenVariant = values.Find(delegate (VALUE temp) { return temp.NAME == "UseCassetteWithGreenInterface"; });

            if (useGreenVariant == null)
                return true;

            bool useGreenCassette = true;
            // A failed parse returns before any cassette check, so the initial true value is never
            // used as a choice.
            if (!bool.TryParse(useGreenVariant.VALUEVAL, out useGreenCassette))
                return true;


            bool cassetteInstalled;
            if (useGreenCassette)
            {
                cassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteGreenInterface);
            }
            else
            {
                cassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteRedInterface);
            }

            if (!cassetteInstalled)
            {
                // A false lifter result returns false without calling AbortTest here.
                if (UnloadAllLifters() == false)
                    return false;

                if (ShowMessageBox(useGreenCassette ? Strings.PleaseInstallNoiseDriftCassetteGreen : Strings.PleaseInstallNoiseDriftCassette
                    , UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) != System.Windows.Forms.DialogResult.OK)
                {
                    AbortTest(Strings.AbortedByUserWhileNoiseDriftCassetteInstallation, TESTSTATUS.AbortedbyUser);
                    return false;
                }

                // Records the confirmed cassette so later checks treat it as installed.
                SetInsertedCassette(useGreenCassette ? AvailableCassettes.DetectorTestCassetteGreenInterface : AvailableCassettes.DetectorTestCassetteRedInterface);
                SetTestInformation(Strings.NoiseDriftUserConfirmedInstallationOfCorrectCassette);
            }
            return true;

        }

    }
}
