using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>The CE plug-in (009) from its test set: the control screen of a G7150A with its G7151A detector of the stand-in.</summary>
    public class CEPlugInTests : ModulePlugInKit
    {
        /// <summary>
        /// The dialogs and logs of the run, less the report of an Invoke on a control without a
        /// window and its error box: the status monitor (StatusMonitorModule) updates itself through
        /// Invoke when an instrument event comes before its window exists (slow full test runs);
        /// Mono's InvokeRequired is true there, where .NET's is false and the update runs at once.
        /// </summary>
        private List<string> OperatorDialogs
        {
            get
            {
                // Dialogs is read under its lock and copied out, so the returned list no longer
                // changes.
                lock (Dialogs)
                {
                    // If the Invoke-without-window message appears anywhere, every exception log
                    // entry and error box entry of that kind is dropped from the list. Without
                    // that message, all entries stay.
                    bool reported = Dialogs.Any(d => d.Contains("Cannot call Invoke or BeginInvoke on a control until the window handle is created"));
                    return Dialogs.Where(d => !(reported && (d.StartsWith("Log|System.InvalidOperationException") || d.StartsWith("UIErrorBox| - unhandled exception")))).ToList();
                }
            }
        }

        /// <summary>
        /// Type and serial of the CE module added in the constructor, joined by a colon.
        /// </summary>
        private const string CEId = "G7150A:DEAAJ00010";
        private readonly CEModule ce;
        private readonly CEDetectorModule detector;

        public CEPlugInTests()
        {
            // Both modules are added in the constructor, before any test runs the screen.
            ce = new CEModule(StandIn, "G7150A", "DEAAJ00010");
            detector = new CEDetectorModule(StandIn, "G7151A", "DEAAK00011");
            StandIn.Modules.Add(ce);
            StandIn.Modules.Add(detector);
        }

        private static void Click(Control ui, string button)
        {
            // The button is looked up once. WaitFor then allows up to 30 s for it to become
            // enabled, so the click does not fall on a disabled button while an earlier action
            // still runs.
            Button found = AllControls(ui).OfType<Button>().First(b => b.Name == button);
            TestSetRunTests.WaitFor(() => found.Enabled, 30);
            found.PerformClick();
        }

        [Fact]
        public void ControlScreenStartsTheSignalMonitorsAndForceReadyForcesAndRestoresTheReadyState()
        {
            // The flag starts at 0, so the change to 1 while forced shows.
            ce.CassetteTemperatureAnalysis = 0;
            int forced = -1, flagWhileForced = -1;
            int[] ceSignals = null, detectorSignals = null;

            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                // The screen starts both modules' signal monitors when it opens. The signal lists
                // are copied here, since leaving the screen empties them.
                TestSetRunTests.WaitFor(() => ce.SignalMonitorOn && detector.SignalMonitorOn, 30);
                ceSignals = ce.MonitoredSignals;
                detectorSignals = detector.MonitoredSignals;
                Click(ui, "btnForceReady");
                // The first Force Ready sets pressure control 3 and the flag to 1. Both are
                // captured for the assertions after Run.
                TestSetRunTests.WaitFor(() => ce.PressureControl == 3 && ce.CassetteTemperatureAnalysis == 1, 30);
                forced = ce.PressureControl;
                flagWhileForced = ce.CassetteTemperatureAnalysis;
                // The second run of the action restores what the first changed.
                Click(ui, "btnForceReady");
                TestSetRunTests.WaitFor(() => ce.PressureControl == 1 && ce.CassetteTemperatureAnalysis == 0, 30);
            });

            Assert.Equal(3, forced);
            Assert.Equal(1, flagWhileForced);
            // The exact signal numbers each module is asked to monitor.
            Assert.Equal(new[] { 0, 1, 2, 6, 11, 12, 13, 14, 15, 25, 26, 27, 28, 100 }, ceSignals);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, detectorSignals);
            // Leaving the screen stops the monitors.
            Assert.False(ce.SignalMonitorOn);
            Assert.Empty(ce.MonitoredSignals);
        }

        [Fact]
        public void CleanUpResetsTheModuleAndFinishesOnTheVialHandlersReadyEvent()
        {
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                Click(ui, "btnCleanUp");
                // Clean Up resets the module once. Afterwards pressure control is back at 1 and no
                // not-ready bits remain.
                TestSetRunTests.WaitFor(() => ce.Resets == 1, 30);
                // The action reports its end in a message box.
                TestSetRunTests.WaitFor(() => { lock (Dialogs) return Dialogs.Count > 0; }, 30);
            });

            Assert.Equal(1, ce.Resets);
            Assert.Equal(1, ce.PressureControl);
            Assert.Equal(0, ce.NotReadyBits);
            Assert.Contains(Dialogs, d => d.Contains("0:0"));
        }

        [Fact]
        public void ChangeBottlesReleasesThePressureWhileTheOperatorChangesThemAndRebuildsIt()
        {
            // Starts at -1, so a dialog that never matched the note shows in the assertions.
            int controlWhileChanging = -1;
            double pressureWhileChanging = -1;
            // Read while the operator's dialog shows, before it is answered.
            OperatorAction = note =>
            {
                // The note is matched on its text, and the module values are read while that
                // dialog is still open.
                if (note.Contains("Change the bottles now"))
                {
                    controlWhileChanging = ce.PressureControl;
                    pressureWhileChanging = ce.Pressure;
                }
            };
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                Click(ui, "btnChangeBottles");
                TestSetRunTests.WaitFor(() => { lock (Dialogs) return Dialogs.Any(d => d.Contains("Change the bottles now")); }, 60);
                // After the dialog is answered the action rebuilds the pressure: control 1 and no
                // not-ready bits.
                TestSetRunTests.WaitFor(() => ce.PressureControl == 1 && ce.NotReadyBits == 0, 60);
                // The action has ended once its button is offered again.
                TestSetRunTests.WaitFor(() => AllControls(ui).OfType<Button>().First(b => b.Name == "btnChangeBottles").Enabled, 60);
            });

            Assert.Equal(0, controlWhileChanging);
            Assert.InRange(pressureWhileChanging, -5, 5);
            Assert.Equal(1, ce.PressureControl);
            Assert.Equal(0, ce.NotReadyBits);
        }

        [Fact]
        public void PressureOffsetReleasesThePressureZeroesTheSensorsWhileTheBottlesAreOpenAndRebuildsIt()
        {
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                Click(ui, "btnPerformPressureOffset");
                // The sensors must be calibrated and the pressure rebuilt. Then three dialogs must
                // have been counted: the two about the bottles and the end message.
                TestSetRunTests.WaitFor(() => ce.SensorsCalibrated && ce.PressureControl == 1 && ce.NotReadyBits == 0, 60);
                // The action reports its end in a message box after the two about the bottles.
                TestSetRunTests.WaitFor(() => { lock (Dialogs) return Dialogs.Count >= 3; }, 30);
            });

            Assert.True(ce.SensorsCalibrated);
            Assert.Equal(1, ce.PressureControl);
            Assert.Contains(Dialogs, d => d.Contains("Open the bottles and click OK."));
            Assert.Contains(Dialogs, d => d.Contains("Close the bottles."));
        }

        [Fact]
        public void MoveTrayTurnsTheTrayToTheVialAndEndsWhenTheTrayHasHadItsTime()
        {
            // Starts true, so the assertion passes only if the button was seen disabled.
            bool doneAtOnce = true;
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                // The tray and lifter controls sit on the Core System tab, which is selected
                // before they are used.
                TabPage core = AllControls(ui).OfType<TabPage>().First(t => t.Name == "tabPage_CoreSystem");
                ((TabControl)core.Parent).SelectedTab = core;
                AllControls(ui).OfType<NumericUpDown>().First(n => n.Name == "numVialTray").Value = 17;
                Click(ui, "btnMoveTray");
                Button move = AllControls(ui).OfType<Button>().First(b => b.Name == "btnMoveTray");
                // Read right after the click; the button stays off while the move runs.
                doneAtOnce = move.Enabled;
                TestSetRunTests.WaitFor(() => ce.TrayPosition == 17, 30);
                // The action gives the tray its time (2 s) before it offers the button again.
                TestSetRunTests.WaitFor(() => move.Enabled, 60);
            });

            Assert.False(doneAtOnce);
            Assert.Equal(17, ce.TrayPosition);
            // When the filtered list is not empty, the message shows every dialog entry.
            Assert.True(OperatorDialogs.Count == 0, string.Join(" / ", Dialogs));
        }

        [Fact]
        public void InletLifterLoadsTheVialAtTheLoadOffsetAndMovesToACustomHeight()
        {
            // Load offset 3 shifts the Loaded height the inlet list offers.
            ce.LoadOffset = 3;
            string[] positions = null;
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                TabPage core = AllControls(ui).OfType<TabPage>().First(t => t.Name == "tabPage_CoreSystem");
                ((TabControl)core.Parent).SelectedTab = core;
                Control inlet = AllControls(ui).First(c => c.Name == "lifterMoveInlet");
                // The inlet lifter control holds exactly one combo box, one number box and one
                // button; Single fails otherwise.
                ComboBox position = AllControls(inlet).OfType<ComboBox>().Single();
                NumericUpDown value = AllControls(inlet).OfType<NumericUpDown>().Single();
                Button move = AllControls(inlet).OfType<Button>().Single();
                // The list must have items and the button must be enabled before either is used.
                TestSetRunTests.WaitFor(() => position.Items.Count > 0 && move.Enabled, 30);
                positions = position.Items.Cast<string>().ToArray();
                // Without a vial on it the lifter offers Loaded; the move waits for the vial handler's ready event.
                value.Value = 5;
                move.PerformClick();
                // Vial 5 ends on lifter 1, so Tray[5] becomes 2; in the setups here a tray entry
                // is 1 in the tray and the lifter's index plus one on a lifter.
                TestSetRunTests.WaitFor(() => ce.Lifters[1] == 5, 30);
                TestSetRunTests.WaitFor(() => move.Enabled, 60);
                // The last entry of the list is taken with value 10. The lifter's step count is
                // checked once the button is back.
                position.SelectedIndex = position.Items.Count - 1;
                value.Value = 10;
                move.PerformClick();
                TestSetRunTests.WaitFor(() => ce.LifterSteps[1] != 0 && move.Enabled, 60);
            });

            // The Loaded height is the sealed height less the module's load offset (80.5 - 3 mm).
            Assert.Contains(positions, p => p.Contains("77.5") || p.Contains("77,5"));
            Assert.Equal(5, ce.Lifters[1]);
            Assert.Equal(2, ce.Tray[5]);
            Assert.Equal(-6826, ce.LifterSteps[1]);
            Assert.True(OperatorDialogs.Count == 0, string.Join(" / ", Dialogs));
        }

        /// <summary>The operator sets number boxes of the dialog of this type (name, value, ...) on the dialog's thread before it is answered.</summary>
        private void OperatorSets(string dialogType, params object[] boxValues)
        {
            OperatorAction = note =>
            {
                // Notes of other dialogs are left alone. A note starts with the dialog's type name
                // and a bar.
                if (!note.StartsWith(dialogType + "|"))
                    return;
                // The newest open form of that type is taken as the dialog that sent the note.
                Form dialog = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == dialogType);
                // BeginInvoke sets the boxes on the dialog's own thread without blocking the
                // note's thread. The values come as name and value pairs, and each value must be
                // an int.
                dialog.BeginInvoke(new MethodInvoker(() =>
                {
                    for (int i = 0; i < boxValues.Length; i += 2)
                        AllControls(dialog).OfType<NumericUpDown>().First(n => n.Name == (string)boxValues[i]).Value = (int)boxValues[i + 1];
                }));
            };
        }

        [Fact]
        public void FlushTubesLowersThePressureOpensTheTubeValvesForTheChosenTimeAndRebuildsThePressure()
        {
            // The replenish lifter holds the solvent vial.
            ce.Lifters[3] = 48;
            ce.Tray[48] = 4;
            // A 2 s flush, set in the duration dialog before it is answered; the measured flush
            // time must fall between 1.5 and 3 s.
            OperatorSets("SelectFlushDuration", "numTimeSeconds", 2);
            int controlWhileFlushing = -1;
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                Click(ui, "btnFlushTubes");
                // Valves 3 and 4 open together, and pressure control is read while they are open.
                // All must then return to closed valves and control 1.
                TestSetRunTests.WaitFor(() => ce.Valves[3] == 1 && ce.Valves[4] == 1, 60);
                controlWhileFlushing = ce.PressureControl;
                TestSetRunTests.WaitFor(() => ce.Valves[3] == 0 && ce.Valves[4] == 0 && ce.PressureControl == 1, 60);
                TestSetRunTests.WaitFor(() => AllControls(ui).OfType<Button>().First(b => b.Name == "btnFlushTubes").Enabled, 60);
            });

            Assert.Equal(4, controlWhileFlushing);
            Assert.InRange(ce.TubesFlushedSeconds, 1.5, 3);
            Assert.Contains(Dialogs, d => d.StartsWith("SelectFlushDuration|"));
        }

        [Fact]
        public void CleanTubesCleansFromTheChosenVialOnTheReplenishLifterForTheChosenCyclesAndReturnsTheVial()
        {
            // Vial 12 and 3 cycles, set in the vial dialog before it is answered.
            OperatorSets("SelectFlushVial", "numVialNumber", 12, "numFlushCycles", 3);
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                Click(ui, "btnCleanTubes");
                // After the cycles, vial 12 is back in the tray, lifter 3 is empty and the tray
                // stands at 12.
                TestSetRunTests.WaitFor(() => ce.TubeCleaningCycles == 3, 60);
                // The action ends on the module's end event (15620) and reports the vial's return.
                TestSetRunTests.WaitFor(() => { lock (Dialogs) return Dialogs.Any(d => d.Contains("returning vial 12")); }, 30);
                TestSetRunTests.WaitFor(() => AllControls(ui).OfType<Button>().First(b => b.Name == "btnCleanTubes").Enabled, 30);
            });

            Assert.Equal(3, ce.TubeCleaningCycles);
            Assert.Equal(0, ce.Lifters[3]);
            Assert.Equal(1, ce.Tray[12]);
            Assert.Equal(12, ce.TrayPosition);
            Assert.Contains(Dialogs, d => d.StartsWith("SelectFlushVial|"));
        }

        [Fact]
        public void OutletLifterLoadsTheChosenVialAndTheReplenishLifterGivesItsVialBack()
        {
            // The replenish lifter holds the solvent vial.
            ce.Lifters[3] = 48;
            ce.Tray[48] = 4;
            string[] outletPositions = null, replenishPositions = null;
            string replenishChoice = null;
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                TabPage core = AllControls(ui).OfType<TabPage>().First(t => t.Name == "tabPage_CoreSystem");
                ((TabControl)core.Parent).SelectedTab = core;
                Control outlet = AllControls(ui).First(c => c.Name == "lifterMoveOutlet"), replenish = AllControls(ui).First(c => c.Name == "lifterMoveReplenish");
                ComboBox outletPosition = AllControls(outlet).OfType<ComboBox>().Single(), replenishPosition = AllControls(replenish).OfType<ComboBox>().Single();
                Button outletMove = AllControls(outlet).OfType<Button>().Single(), replenishMove = AllControls(replenish).OfType<Button>().Single();
                TestSetRunTests.WaitFor(() => outletPosition.Items.Count > 0 && replenishPosition.Items.Count > 0 && outletMove.Enabled && replenishMove.Enabled, 30);
                outletPositions = outletPosition.Items.Cast<string>().ToArray();
                replenishPositions = replenishPosition.Items.Cast<string>().ToArray();
                // The replenish lifter holds a vial: its move is preset to give it back.
                replenishChoice = (string)replenishPosition.SelectedItem;
                // The replenish choice was read before the click and must be the first entry of
                // its list.
                replenishMove.PerformClick();
                TestSetRunTests.WaitFor(() => ce.Lifters[3] == 0, 30);
                TestSetRunTests.WaitFor(() => outletMove.Enabled, 60);
                // Outlet entry 2 with vial 7; vial 7 then sits on lifter 2, so Tray[7] is 3.
                outletPosition.SelectedIndex = 2;
                AllControls(outlet).OfType<NumericUpDown>().Single().Value = 7;
                outletMove.PerformClick();
                TestSetRunTests.WaitFor(() => ce.Lifters[2] == 7, 30);
                TestSetRunTests.WaitFor(() => outletMove.Enabled && replenishMove.Enabled, 60);
            });

            Assert.Equal(replenishPositions[0], replenishChoice);
            // The replenish lifter has one pair of alignment heights, the others a long and a short pair.
            Assert.Equal(8, replenishPositions.Length);
            Assert.Equal(10, outletPositions.Length);
            // Vial 48 is back in the tray after the replenish move.
            Assert.Equal(1, ce.Tray[48]);
            Assert.Equal(3, ce.Tray[7]);
            Assert.True(OperatorDialogs.Count == 0, string.Join(" / ", Dialogs));
        }

        [Fact]
        public void HighVoltageIsAppliedForTheChosenTimeWithinTheCurrentLimitAndShown()
        {
            // The capillary's ends stand in the vials of the inlet and outlet lifters.
            ce.Lifters[1] = 1;
            ce.Tray[1] = 2;
            ce.Lifters[2] = 2;
            ce.Tray[2] = 3;
            string voltage = null, current = null;
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                TabPage core = AllControls(ui).OfType<TabPage>().First(t => t.Name == "tabPage_CoreSystem");
                ((TabControl)core.Parent).SelectedTab = core;
                Control hv = AllControls(ui).First(c => c.Name == "m_HighVoltageControl");
                // Looks up a number box of the high voltage control by name on each call.
                Func<string, NumericUpDown> box = name => AllControls(hv).OfType<NumericUpDown>().First(n => n.Name == name);
                box("numVoltage").Value = 20;
                box("numCurrent").Value = 25;
                box("numTime").Value = 2;
                Click(hv, "btnApply");
                // 20 kV would drive 50 uA through the capillary (400 MOhm): the 25 uA limit holds it at 10 kV.
                Label voltageLabel = AllControls(hv).OfType<Label>().First(l => l.Name == "label_Voltage_Value");
                // The label is polled until it starts with 10. Both labels are read while the
                // voltage is still applied.
                TestSetRunTests.WaitFor(() => voltageLabel.Text.StartsWith("10"), 30);
                voltage = voltageLabel.Text;
                current = AllControls(hv).OfType<Label>().First(l => l.Name == "label_Current_Value").Text;
                TestSetRunTests.WaitFor(() => AllControls(hv).OfType<Button>().First(b => b.Name == "btnApply").Enabled, 30);
            });

            // The patterns accept a dot or a comma as the decimal separator, followed by a space.
            Assert.Matches("^10[.,]0 ", voltage);
            Assert.Matches("^25[.,]0 ", current);
            Assert.InRange(ce.HighVoltageSeconds, 1.5, 3);
            // After the chosen time the high voltage is off again.
            Assert.False(ce.HighVoltageEnabled);
            Assert.True(OperatorDialogs.Count == 0, string.Join(" / ", Dialogs));
        }

        [Fact]
        public void HighVoltageOfAFractionalVoltageIsAppliedAsChosenOnASystemWithDecimalCommas()
        {
            ce.Lifters[1] = 1;
            ce.Tray[1] = 2;
            ce.Lifters[2] = 2;
            ce.Tray[2] = 3;
            string voltage = null;
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                TabPage core = AllControls(ui).OfType<TabPage>().First(t => t.Name == "tabPage_CoreSystem");
                ((TabControl)core.Parent).SelectedTab = core;
                Control hv = AllControls(ui).First(c => c.Name == "m_HighVoltageControl");
                Func<string, NumericUpDown> box = name => AllControls(hv).OfType<NumericUpDown>().First(n => n.Name == name);
                // A fractional voltage, which the German culture set below writes with a comma.
                box("numVoltage").Value = 8.5m;
                box("numCurrent").Value = 25;
                box("numTime").Value = 2;
                // The action runs in the culture of the window thread when Apply is clicked.
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // Only the click runs under de-DE. The finally restores the old culture even when
                // the click fails, so the later steps on this thread keep it.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try { Click(hv, "btnApply"); }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                // 8.5 kV drives 21.25 uA through the capillary (400 MOhm), within the 25 uA limit.
                Label voltageLabel = AllControls(hv).OfType<Label>().First(l => l.Name == "label_Voltage_Value");
                TestSetRunTests.WaitFor(() => voltageLabel.Text.StartsWith("8"), 30);
                voltage = voltageLabel.Text;
                TestSetRunTests.WaitFor(() => AllControls(hv).OfType<Button>().First(b => b.Name == "btnApply").Enabled, 30);
            });

            // The label must show 8.5 with either separator.
            Assert.Matches("^8[.,]5 ", voltage);
            Assert.InRange(ce.HighVoltageSeconds, 1.5, 3);
        }

        /// <summary>Waits on the dialog answering thread, which must not pump messages.</summary>
        private static void Until(Func<bool> condition, int seconds)
        {
            // Polls and gives up quietly when time runs out; the callers' later waits and
            // assertions catch the failure.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
                System.Threading.Thread.Sleep(50);
        }

        [Fact]
        public void AlignmentPreparesTheVialOnTheLifterBouncesItInTheCheckAndReturnsItOnExit()
        {
            int loadsPrepared = -1, loadsChecked = -1;
            // Time of the last event from the driver, updated in the DataReceived handler so the
            // dialog answerer can wait for a quiet second.
            DateTime lastEvent = DateTime.Now;
            Driver.DataReceived += (sender, e) => { if (e.Data is Agilent.LabDeviceToolkit.IO.LCEventData) lastEvent = DateTime.Now; };
            OperatorAction = note =>
            {
                // The newest open form whose type name starts the note. LastOrDefault gives null
                // for notes of other dialogs, and neither branch below handles those.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => note.StartsWith(f.GetType().Name + "|"));
                Func<string, Button> button = name => AllControls(dialog).OfType<Button>().First(b => b.Name == name);
                if (note.StartsWith("AlignmentCenterStart|"))
                    // The door stays closed: the operator confirms and goes on.
                    dialog.BeginInvoke(new MethodInvoker(() =>
                    {
                        // The single check box confirms the closed door before Continue is
                        // pressed.
                        AllControls(dialog).OfType<CheckBox>().Single().Checked = true;
                        button("btnContinue").PerformClick();
                    }));
                else if (note.StartsWith("AlignmentCenter|"))
                {
                    dialog.BeginInvoke(new MethodInvoker(() => button("btnPrepare").PerformClick()));
                    // Prepare puts vial 48 on lifter 1. Its load count is taken once Check is
                    // enabled again.
                    Until(() => ce.Lifters[1] == 48 && button("btnCheck").Enabled, 30);
                    loadsPrepared = ce.LifterLoads[1];
                    dialog.BeginInvoke(new MethodInvoker(() => button("btnCheck").PerformClick()));
                    // More than 20 further loads, with Check enabled again, mark the end of the
                    // check.
                    Until(() => ce.LifterLoads[1] > loadsPrepared + 20 && button("btnCheck").Enabled, 60);
                    loadsChecked = ce.LifterLoads[1];
                    // The operator exits once the check's last events have reached the dialog: one that
                    // came after it closed would find no window to invoke on (Mono).
                    Until(() => DateTime.Now - lastEvent > TimeSpan.FromSeconds(1), 30);
                }
            };
            Run(TestSetOf("CECommon.testset.xml", "_CEControlScreen", CEId), toolScreen: "IRPSystemUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "IRPSystemUI");
                Click(ui, "btnAlignmentCenter");
                // 120 s covers both dialogs, the check and the return of the vial, after which
                // lifter 1 is empty.
                TestSetRunTests.WaitFor(() => loadsChecked >= 0 && ce.Lifters[1] == 0, 120);
                TestSetRunTests.WaitFor(() => AllControls(ui).OfType<Button>().First(b => b.Name == "btnAlignmentCenter").Enabled, 30);
            });

            // Prepare loads the vial once; the check moves it down and up ten times and down again.
            Assert.Equal(1, loadsPrepared);
            // 1 load from Prepare plus 21 from the check: ten down and up moves and a last move
            // down.
            Assert.Equal(22, loadsChecked);
            Assert.Equal(1, ce.Tray[48]);
            // Exactly two dialog entries must remain after the window-handle report is filtered
            // out.
            Assert.True(OperatorDialogs.Count == 2, string.Join(" / ", Dialogs));
        }
    }
}
