/*
 * Walks the operator through filling the tray with the vials that the selected performance tests
 * need, in two procedure steps. The constructor hooks the test-finished event, and once automation
 * initializes it also hooks the procedure's next-step event, so Procedure_NextStep runs for each
 * step index. The first step waits for the vial handler, unloads the lifters and builds
 * _UsedVialsList from the selected test IDs, then advances. The second step reads that list,
 * checks tray positions 1 to 50 and keeps showing the fill table until no needed position reports
 * a nonzero vial state, then finishes the test as passed. The steps must run in this order because
 * the second step only reads the list the first step fills.
 */
using System;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G = Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog;
using System.Windows.Forms;
using System.Threading;
using G7101A.Resources;

namespace G7101A
{
    /// <summary>
    /// Test that collects the required vials and blocks until the operator has placed them in the
    /// tray.
    /// </summary>
    public class FillTray : G7101AFinalTestBaseClass
    {
        #region --- Constructors ---

        public FillTray()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            // Procedure_NextStep is not attached here but in Automation_Initializing, so step
            // dispatch begins only once the automation has initialized.
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }

        #endregion

        #region --- Public Methods ---

        #endregion

        #region --- Protected Methods ---

        #endregion

        #region --- Private Methods ---
        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        /// <summary>
        /// Left empty on purpose, since all work is driven by procedure step events.
        /// </summary>
        protected override void Start()
        {
            //Do nothing
        }


        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Passing true reports the final progress; every intermediate step passes false from
            // Procedure_NextStep.
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Runs once per procedure step and dispatches on the current step index, which follows the
        /// order of the ProcedureSteps values.
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.GetNeededVials:

                    // check VialHandler
                    LCEventData eventData = Instrument.LookupStateMachine(CEModule, "VialHandler");
                    // The wait of 180000 ms (three minutes) for event code 15091 is made only when
                    // the vial handler is not already in that state.
                    if (eventData.Code != "15091")
                    {
                        Instrument.WaitForEvent(CEModule, 180000, true, "15091");
                    }
                    // The state is read again rather than relying on the wait; if it is still not
                    // 15091 the test aborts as failed before any vial list is built.
                    eventData = Instrument.LookupStateMachine(CEModule, "VialHandler");
                    if (eventData.Code != "15091")
                    {
                        AbortTest(Resources.Strings.TimeoutInitVialhandler, TESTSTATUS.Failed);
                        return;
                    }

                    // to get a data state of the lifters
                    if (!UnloadAllLifters())
                        return;

                    // Cleared so a repeated run starts from an empty list instead of carrying over
                    // vials from an earlier selection.
                    _UsedVialsList.Clear();

                    // Each selected test ID below adds its vials; tests listed in the first group
                    // need none.
                    int[] selectedTestIDs = Automation.GetGlobalInformation("SelectedTests") as int[];
                    foreach (int item in selectedTestIDs)
                    {
                        // AddVialToList ignores designators that are already present, so shared
                        // vials appear once. For example, selecting ReleaseSysPressAndVacuum and
                        // StackingTwoVialsMethod1 yields VialO then VialN, with VialO added only
                        // once.
                        switch (item)
                        {
                            case (int)PerformanceTest.IRPAirDetection:
                            case (int)PerformanceTest.BasicSetupT7101A:
                            case (int)PerformanceTest.BubbleTest:
                            case (int)PerformanceTest.ElectrospraySystem:
                            case (int)PerformanceTest.IRPCapabilityTest:
                            case (int)PerformanceTest.Confirmation:
                            case (int)PerformanceTest.LifterOneVial:
                            case (int)PerformanceTest.LifterVialAndHolderCalibration:
                            case (int)PerformanceTest.StackingOneVial:
                                break;

                            case (int)PerformanceTest.ReleaseSysPressAndVacuum:
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.CleanTubes:
                                // In a module test no vial is requested here; the same holds for
                                // TestTubingRun with VialM and for CEAndLifterDetection with
                                // VialN.
                                if (!IsModuleTest)
                                {
                                    AddVialToList(_VialM);
                                }
                                break;

                            case (int)PerformanceTest.TestTubingRun:
                                if (!IsModuleTest)
                                {
                                    AddVialToList(_VialM);
                                }
                                break;

                            case (int)PerformanceTest.LifterHolderAndRampsCalibration:
                                AddVialToList(_VialM);
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.StackingTwoVialsMethod1:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.StackingTwoVialsMethod2:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.StackingTwoVialsMethod3:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.StackingTwoVialsMethod4:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.StackingTwoVialsMethod5:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.StackingTwoVialsMethod6:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.CEAndLifterDetection:
                                if (!IsModuleTest)
                                {
                                    AddVialToList(_VialN);
                                }
                                break;

                            case (int)PerformanceTest.StackingTwoVialsWithoutStop:
                                AddVialToList(_VialN);
                                AddVialToList(_VialO);
                                break;

                            case (int)PerformanceTest.IRPInRepeat:
                                AddVialToList(_VialN);
                                break;
                            // Requests tray positions 20, 21, 3 and 6.
                            case (int)PerformanceTest.VacuumPressCalibration:
                                AddVialToList(_VialK);
                                AddVialToList(_VialL);
                                AddVialToList(_VialA);
                                AddVialToList(_VialD);
                                break;
                            // Requests four buffer positions (3 to 6) and five empty vials at
                            // positions 11 to 15.
                            case (int)PerformanceTest.ColumnTemperaturePerformance:
                                AddVialToList(_VialA);
                                AddVialToList(_VialB);
                                AddVialToList(_VialC);
                                AddVialToList(_VialD);
                                AddVialToList(_VialF);
                                AddVialToList(_VialG);
                                AddVialToList(_VialH);
                                AddVialToList(_VialI);
                                AddVialToList(_VialJ);
                                break;
                            case (int)PerformanceTest.IRP:
                                AddVialToList(_VialA);
                                AddVialToList(_VialB);
                                AddVialToList(_VialC);
                                AddVialToList(_VialE);
                                break;
                            case (int)PerformanceTest.CETray:
                                AddVialToList(_VialA);
                                AddVialToList(_VialB);
                                AddVialToList(_VialC);
                                AddVialToList(_VialE);
                                break;
                        }
                    }

                    // Advances to ShowVialTableToUser, which reads the list built above.
                    Procedure.PerformNextStep();

                    break;

                case (int)ProcedureSteps.ShowVialTableToUser:

                    // With no needed vials the table loop is skipped and the test passes at once.
                    if (_UsedVialsList.Count > 0)
                    {
                        string headline = "\r\n========================================\r\n\r\n";
                        string seperatelineTable = "\r\n---------------------------------------------------------------------\r\n";
                        // The table text is built once, before the loop, so every repeated prompt
                        // shows the same rows.
                        string sVialsListTable = Resources.Strings.Vial + "\r\n" + Resources.Strings.Position + "\t   " + Resources.Strings.Content + seperatelineTable;

                        // Screen position passed to ShowMessageBox for the fill-table dialog.
                        int nLeftPos = 400;
                        int nTopPos = 500;

                        foreach (Vial vialItem in _UsedVialsList.Values)
                        {
                            sVialsListTable = sVialsListTable + vialItem.GetVialAsStringForTable();
                        }

                        // Repeats the door check and the tray scan after each OK, until a scan
                        // finds no unfilled needed position (break) or the operator cancels
                        // (abort).
                        while (true)
                        {
                            bool bEmptyVial = false;

                            //Wait until Tray is closed
                            LCReplyData ecReply = Instrument.SendCommand(CEModule, "act:nrdy?");
                            // A reply that is not an integer makes Int32.Parse throw.
                            int state = Int32.Parse(ecReply.Reply);
                            // Bit 9 (value 512) of the not-ready mask keeps the door prompt
                            // looping; for example, state 515 gives 515 & 512 = 512, so the prompt
                            // is shown again.
                            while ((state & (int)Math.Pow(2, 9)) > 0)
                            {
                                if (DialogResult.OK != ShowMessageBox(Resources.Strings.PleaseCloseTrayDoorShort, G.Icons.NoticeIcon, G.Buttons.OkCancel))
                                {
                                    AbortTest(Resources.Strings.AbortedByUserWhileFillingTray, TESTSTATUS.AbortedbyUser);
                                    return;
                                }
                                ecReply = Instrument.SendCommand(CEModule, "act:nrdy?");
                                state = Int32.Parse(ecReply.Reply);
                            }

                            //Wait until eVialsave is finished
                            int countReady = 0;
                            // Polls once per second, at most 10 times (about 10 s), then continues
                            // even if code 15091 has not been reached.
                            while (15091 != Instrument.LookupStateMachine(CEModule, "VialHandler").CodeNumber && countReady < 10)
                            {
                                Thread.Sleep(1000);
                                countReady++;
                            }

                            // Every position from 1 to 50 is queried, and a linear search decides
                            // whether the position belongs to a needed vial.
                            for (int vialNr = 1; vialNr <= 50; vialNr++)
                            {
                                bool bNeededVial = false;
                                Vial vialTmp = new Vial("", -1, "");
                                foreach (Vial vialItem in _UsedVialsList.Values)
                                {
                                    if (vialItem.VialPos == vialNr)
                                    {
                                        bNeededVial = true;
                                        vialTmp = vialItem;
                                        break;
                                    }
                                }

                                LCReplyData ecTrayVialState = Instrument.SendCommand(CEModule, "TRAY:GETVIALSTATE? " + vialNr.ToString());
                                double dTrayVialState = ecTrayVialState.GetDoubleParam(1);

                                // The first needed position with a nonzero state ends the scan and
                                // triggers the fill dialog.
                                if (bNeededVial == true && dTrayVialState != 0)
                                {
                                    bEmptyVial = true;
                                    break;
                                }
                            }

                            if (bEmptyVial == true)
                            {
                                // Cancel aborts the test; OK returns to the top of the loop to
                                // recheck the door and rescan.
                                if (DialogResult.OK != ShowMessageBox(Resources.Strings.FillTrayAccToTable + headline + sVialsListTable, G.Icons.WarningIcon, G.Buttons.OkCancel, nLeftPos, nTopPos))
                                {
                                    AbortTest(Resources.Strings.AbortedByUserWhileFillingTray, TESTSTATUS.AbortedbyUser);
                                    return;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    SetTestInformation(Resources.Strings.FillingOfTrayCompleted);
                    TestAutomation.Finish(TESTSTATUS.Passed);

                    break;
            }
        }

        /// <summary>
        /// Keyed by designator, so for a duplicate the first entry stays.
        /// </summary>
        private void AddVialToList(Vial VialToAdd)
        {
            if (!_UsedVialsList.ContainsKey(VialToAdd.Designator))
            {
                _UsedVialsList.Add(VialToAdd.Designator, VialToAdd);
            }
        }

        #endregion

        #region --- Private Types ---
        /// <summary>
        /// The values 0 and 1 must match the procedure's step order, because CurrentStepIndex is
        /// compared against them.
        /// </summary>
        private enum ProcedureSteps
        {
            GetNeededVials,
            ShowVialTableToUser,
        }
        #endregion

        #region --- Private Fields ---
        /// <summary>
        /// Each vial holds a designator (the dictionary key), a fixed tray position and the content
        /// text shown to the operator.
        /// </summary>
        Vial _VialA = new Vial("VialA", 3, Resources.Strings.EmptyBufferWithBorateBuffer20mMPH93);
        Vial _VialB = new Vial("VialB", 4, Resources.Strings.BorateBuffer20mMPH93);
        Vial _VialC = new Vial("VialC", 5, Resources.Strings.BorateBuffer20mMPH93);
        Vial _VialD = new Vial("VialD", 6, Resources.Strings.BorateBuffer20mMPH93);

        Vial _VialE = new Vial("VialE", 9, Resources.Strings.HydroxyAcetophenoneTestSample1mM);
        Vial _VialF = new Vial("VialF", 11, Resources.Strings.EmptyVial);
        Vial _VialG = new Vial("VialG", 12, Resources.Strings.EmptyVial);
        Vial _VialH = new Vial("VialH", 13, Resources.Strings.EmptyVial);
        Vial _VialI = new Vial("VialI", 14, Resources.Strings.EmptyVial);
        Vial _VialJ = new Vial("VialJ", 15, Resources.Strings.EmptyVial);
        Vial _VialK = new Vial("VialK", 20, Resources.Strings.SodiumHydroxideSolution10N06ml);
        Vial _VialL = new Vial("VialL", 21, Resources.Strings.DistilledWater06ml);
        /// <summary>
        /// Positions 46 to 48 hold the standard vials for the replenish, inlet and outlet lifters.
        /// </summary>
        Vial _VialM = new Vial("VialM", 46, Resources.Strings.StandardVialForReplenishLifter);
        Vial _VialN = new Vial("VialN", 47, Resources.Strings.StandardVialForInletLifter);
        Vial _VialO = new Vial("VialO", 48, Resources.Strings.StandardVialForOutletLifter);
        #endregion

    }
}
