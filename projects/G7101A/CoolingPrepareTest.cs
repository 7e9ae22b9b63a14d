/*
 * Checks that the cassette, peltier cold-side and peltier hot-side temperature sensors deliver
 * plausible raw data, then makes sure the cassette needed by later tests is fitted. Initialize
 * clears the three sensor flags, opens the RDSIGMON raw-data channel on the CE module and starts
 * signal monitoring, then moves to a step that only waits. Incoming packets reach
 * CheckForDefectiveTempSensors through the signal handler, which sets one flag per healthy sensor
 * or aborts on a defective one. Once all three flags are set, the test either finishes or advances
 * to InstallCassette, which compares the fitted cassette with the one chosen by "UseNoiseCassette"
 * and asks the operator to swap it if needed. The Finished handler always stops monitoring and
 * closes the channel.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G7101A.Resources;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.IO;

namespace G7101A
{
    /// <summary>
    /// Checks that the three cooling temperature sensors report real values, then makes sure the
    /// right cassette is fitted.
    /// </summary>
    public class CoolingPrepareTest : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// A signal whose min and max are both below this value counts as a defective sensor.
        /// </summary>
        private const int SensorDefectValue = -4000;

        /// <summary>
        /// Once set, a flag stays true for the rest of the run; a later packet below the defect
        /// value for the same sensor still aborts the test.
        /// </summary>
        private bool _CassetteTempSensorOK;
        private bool _PeltierColdTempSensorOK;
        private bool _PeltierHotTempSensorOK;

        public CoolingPrepareTest()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
            // Raw signal packets arrive through this event; the handler drops them unless the test
            // is running.
            OnSignalData += new EventHandler<ComponentDataEventArgs>(CoolingPrepareTest_OnSignalData);
        }

        private void CoolingPrepareTest_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData data = e.Data as LCSignalData;

            if (!TestAutomation.IsRunning)
            {
                return;
            }

            lock (_LockFinishTest)
            {

                // Packets are evaluated only while the procedure sits in CheckCoolingTempSensors;
                // in every other step they are dropped.
                switch (Procedure.CurrentStepIndex)
                {
                    case (int)ProcedureSteps.CheckCoolingTempSensors:

                        CheckForDefectiveTempSensors(data);

                        break;
                }
            }
        }


        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
        }


        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // This teardown runs on every finish, whether passed, failed or aborted: monitoring is
            // stopped, the signal set removed, then the channel closed.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            CalculateAndSetTestProgress(true);
        }

        private void CheckForDefectiveTempSensors(LCSignalData data)
        {
            // Other record types leave the flags unchanged, so they neither pass nor fail a
            // sensor.
            if (data.RecordType == LCSignalData.RecordTypes.SampleMonitorData)
            {
                switch (data.SignalID)
                {
                    case (int)SignalID.ACTUAL_CASSETTE_TEMPERATURE:
                        // Both limits must be below the defect value. For example, min -4500 and
                        // max -4100 count as defective, while min -4500 and max 22 count as OK
                        // because the max is not below -4000.
                        if (data.MinValue < SensorDefectValue
                            && data.MaxValue < SensorDefectValue)
                        {
                            AbortTest(Strings.TempSensorCassetteNotOK, TESTSTATUS.Failed);
                        }
                        else
                        {
                            _CassetteTempSensorOK = true;
                        }
                        break;

                    case (int)SignalID.ACTUAL_PELTIER_COLD_SIDE_TEMP:
                        if (data.MinValue < SensorDefectValue
                            && data.MaxValue < SensorDefectValue)
                        {
                            AbortTest(Strings.TempSensorPeltierColdNotOK, TESTSTATUS.Failed);
                        }
                        else
                        {
                            _PeltierColdTempSensorOK = true;
                        }
                        break;

                    case (int)SignalID.ACTUAL_PELTIER_HOT_SIDE_TEMP:
                        if (data.MinValue < SensorDefectValue
                            && data.MaxValue < SensorDefectValue)
                        {
                            AbortTest(Strings.TempSensorPeltierHotNotOK, TESTSTATUS.Failed);
                        }
                        else
                        {
                            _PeltierHotTempSensorOK = true;
                        }
                        break;

                }

                // Passes only when all three sensors have sent a valid raw packet. A module test
                // finishes here; otherwise the procedure moves on to fitting the cassette.
                if (_CassetteTempSensorOK && _PeltierColdTempSensorOK && _PeltierHotTempSensorOK)
                {
                    SetTestInformation(Strings.AllCoolingSysTempSensorsOK);
                    // A module test ends after the sensor check and never reaches the cassette
                    // step.
                    if (IsModuleTest)
                    {
                        TestAutomation.Finish(TESTSTATUS.Passed);
                    }
                    else
                    {
                        // Moving to InstallCassette changes the current step, so later packets no
                        // longer reach this check through the handler.
                        Procedure.PerformNextStep();
                    }
                }

            }
        }

        private enum ProcedureSteps
        {
            Initialize = 0,
            CheckCoolingTempSensors = 1,
            InstallCassette = 2,
        }

        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:

                    // The flags are cleared in every run, so sensor results from an earlier run
                    // never carry over.
                    _CassetteTempSensorOK = false;
                    _PeltierColdTempSensorOK = false;
                    _PeltierHotTempSensorOK = false;

                    // If the channel cannot be opened, no monitoring commands are sent and the
                    // procedure stays at Initialize while the abort takes effect.
                    if (!Instrument.OpenChannel(CEModule, "RDSIGMON"))
                    {
                        //Unable to open channel
                        AbortTest(Strings.UnableOpenRawDataChannel,
                            TESTSTATUS.AbortedbySystem);
                    }
                    else
                    {
                        // Monitoring is switched off before the signal set is changed and switched
                        // on again at the end, so packets for signals 25, 26 and 27 begin arriving
                        // as soon as the next step starts.
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 25,26,27");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                        // The next step does nothing itself; the sensor check in the signal
                        // handler is what moves the procedure past it.
                        Procedure.PerformNextStep();
                    }

                    break;
                // This step waits; the signal handler moves the test on.
                case (int)ProcedureSteps.CheckCoolingTempSensors:

                    break;
                case (int)ProcedureSteps.InstallCassette:

                    bool useNoiseCassette = false;
                    // A missing or unreadable value leaves useNoiseCassette false, so the
                    // capillary cassette is used.
                    if (Values != null && Values["UseNoiseCassette"] != null) bool.TryParse(Values["UseNoiseCassette"].VALUEVAL, out useNoiseCassette);
                    // The capillary cassette is used unless "UseNoiseCassette" parses as true, for
                    // example "True" or "true"; any other text parses as false.
                    if (!useNoiseCassette)
                    {

                        // When the required cassette is already recorded as inserted, no lifter
                        // unloading or operator prompt takes place.
                        if (CheckRequiredCassette(AvailableCassettes.TestCassetteWithCapillary))
                        {
                            //Ok, no need to change cassette
                        }
                        else
                        {
                            //Need to check if sample vial(s) is loaded
                            if (!UnloadAllLifters())
                            {
                                // If the lifters cannot be emptied, the step returns at once, so
                                // no prompt is shown and Finish is not called here.
                                return;
                            }

                            //Ask user to change cassette
                            if (ShowMessageBox(Strings.PleaseInstallTheTestCassetteWithCapillary,
                                UIMessageDialog.Icons.NoticeIcon,
                                UIMessageDialog.Buttons.OkCancel) != DialogResult.OK)
                            {
                                // Cancel, or any result other than OK, aborts as user-aborted; the
                                // break skips the Finish call below.
                                AbortTest(Strings.AbortedByUserInstallCassetteWithCapillary, TESTSTATUS.AbortedbyUser);
                                break;
                            }

                            // The cassette is only recorded as inserted after the operator
                            // confirms with OK.
                            SetInsertedCassette(AvailableCassettes.TestCassetteWithCapillary);
                            SetTestInformation(Strings.UserConfirmedTestCassetteWithCapillaryInstallOK);
                        }
                    }
                    else
                    {
                        // The noise cassette path mirrors the capillary path, differing only in
                        // the cassette type and the messages.
                        if (CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteRedInterface))
                        {
                            //Ok, no need to change cassette
                        }
                        else
                        {
                            //Need to check if sample vial(s) is loaded
                            if (!UnloadAllLifters())
                            {
                                // As in the capillary path, a failed unload leaves the step
                                // without prompting or finishing.
                                return;
                            }

                            //Ask user to change cassette
                            if (ShowMessageBox(Strings.PleaseInstallNoiseDriftCassette,
                                UIMessageDialog.Icons.NoticeIcon,
                                UIMessageDialog.Buttons.OkCancel) != DialogResult.OK)
                            {
                                AbortTest(Strings.AbortedByUserWhileNoiseDriftCassetteInstallation, TESTSTATUS.AbortedbyUser);
                                break;
                            }

                            SetInsertedCassette(AvailableCassettes.DetectorTestCassetteRedInterface);
                            SetTestInformation("User confirmed the installation of the correct cassette");
                        }
                    }
                    // Reached only when the required cassette was already fitted or the operator
                    // confirmed the swap with OK.
                    TestAutomation.Finish(TESTSTATUS.Passed);
                    break;

            }
        }
    }
}
