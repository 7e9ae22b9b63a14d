using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Detector
{
    /// <summary>
    /// The detector tests plug-in (013) run by the test-set engine from its shipped test set against
    /// detectors of the LC module stand-in, through the module plug-in kit; dialogs that open are answered OK.
    /// </summary>
    public class DetectorPlugInTests : ModulePlugInKit
    {
        private readonly DetectorModule vwd, dad, wideDad, fld, rid;
        private readonly SolarisDetectorModule solaris;

        public DetectorPlugInTests()
        {
            dad = StandIn.Module<DetectorModule>();
            StandIn.Modules.Add(vwd = new DetectorModule(StandIn, "G1314B", "DEAAH00007"));
            StandIn.Modules.Add(wideDad = new DetectorModule(StandIn, "G1315B", "DEAAJ00008"));
            StandIn.Modules.Add(fld = new DetectorModule(StandIn, "G1321A", "DEAAK00009"));
            StandIn.Modules.Add(rid = new DetectorModule(StandIn, "G1362A", "DEAAL00010"));
            StandIn.Modules.Add(solaris = new SolarisDetectorModule(StandIn, "G7123B", "DEAAM00011"));
        }

        private static string Uid(StandInModule module)
        {
            return module.Type + ":" + module.Serial;
        }

        /// <summary>
        /// Runs the shipped test set's test with the stand-in as the instrument (a tool is only activated,
        /// as when the operator selects it, until its screen shows; whileShown then works it).
        /// </summary>
        private RESULT Run(string testId, StandInModule module, Action<Form> whileShown = null, string toolScreen = null)
        {
            return Run(testId, Uid(module), whileShown, toolScreen);
        }

        private RESULT Run(string testId, string moduleUid, Action<Form> whileShown = null, string toolScreen = null)
        {
            return Run(TestSetOf("DetectorTests.testset.xml", testId, moduleUid), 90, toolScreen, whileShown);
        }

        private void Send(DetectorModule module, string command)
        {
            Assert.True(Driver.Send(Driver.Modules.First(m => m.ModuleUniqueIdentifier == Uid(module)), command).IsAcceptedCommand);
        }

        private static double Number(RESULT result, string name)
        {
            return double.Parse(Value(result, name), System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void IntensityTestIgnitesTheLampsReadsTheSpectrumAndPassesAFreshLamp()
        {
            RESULT result = Run("_IntensityTestG1315A", wideDad);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.True(wideDad.LampOn);
            Assert.True(wideDad.VisLampOn);
            Assert.Equal("1", Value(result, "Act Lamp"));
            // The deuterium maximum lies in the first window (190..350 nm), the minimum of the UV in the third.
            Assert.True(Number(result, "Intensity Test Max1") > Number(result, "Intensity Test Min3"));
        }

        [Fact]
        public void WavelengthCalibrationMeasuresTheDeuteriumLinesAndCorrectsTheModule()
        {
            RESULT result = Run("_WLCalibrationG1315C", dad);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.InRange(Number(result, "Abs Alpha Dev"), 0.3, 0.4);
            Assert.InRange(Number(result, "Alpha Line"), 656.4, 656.5);
            // WCAL took the measured deviations off.
            Assert.InRange(dad.AlphaError, -0.02, 0.02);
            Assert.InRange(dad.BetaError, -0.02, 0.02);
        }

        [Fact]
        public void SelfTestMeasuresTheWholeDiodeArrayAndPasses()
        {
            RESULT result = Run("_SelfTestG1315C", dad);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // The last window of the intensity evaluation (to 640 nm) lies inside the measured spectrum.
            Assert.True(Number(result, "Intensity Test Min4") > 1000);
            Assert.InRange(Number(result, "Holmium Dev1"), -1, 1);
        }

        [Fact]
        public void VwdWavelengthCalibrationSendsTheMeasuredGaps()
        {
            RESULT result = Run("_WLCalibrationG1314A", vwd);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal(3.5, Number(result, "WLGap6"));
            Assert.InRange(vwd.AlphaError, -0.001, 0.001);
        }

        [Fact]
        public void RefractiveIndexCalibrationSendsTheEnteredSetting()
        {
            Inputs[""] = "1.25";
            RESULT result = Run("_WLCalibrationG1362A", rid);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.False(rid.AutoRecalibration);
            Assert.Equal(1.25, rid.RefractiveIndexUnit);
        }

        [Fact]
        public void CellTestFailsADirtyCell()
        {
            RESULT result = Run("_CellTestG1315A", wideDad);
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);

            wideDad.CellTransmission = 0.3;
            result = Run("_CellTestG1315A", wideDad);
            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
        }

        [Fact]
        public void DarkCurrentTestLeavesTheDarkCurrentModeAndChecksTheMaximum()
        {
            RESULT result = Run("_DarkCurrentTestG1314A", vwd);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.False(vwd.DarkCurrentMode);
            Assert.InRange(Number(result, "Sample Max Result Value"), 1800 * 1.05, 1840 * 1.05);
        }

        [Fact]
        public void HolmiumOxideTestRunsTheFirmwareFilterTestAndKeepsItsScans()
        {
            Send(vwd, "INIT");
            RESULT result = Run("_HolmiumOxideTestG1314A", vwd);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Contains(result.SIGNALS, s => s.NAME == "Holmium Filter Scan WL 1");
            // The deviation at 361 nm: the wavelength error found between the deuterium lines, extrapolated.
            Assert.InRange(Number(result, "Holmium Dev1"), 0.15, 0.2);
        }

        [Fact]
        public void AstmNoiseTestRecordsTheBaselineAndFailsANoisyOldLamp()
        {
            Send(dad, "LAMP 1");
            dad.WarmUp(60);
            RESULT result = Run("_ASTMDriftNoiseTestG1315C", dad);
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.True(Number(result, "Noise Test UV Signal Noise") > 0);

            dad.Counters["D_TI"] = 200000;
            result = Run("_ASTMDriftNoiseTestG1315C", dad);
            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
        }

        [Fact]
        public void FluorescenceWavelengthAccuracyFindsTheRamanLineOfWater()
        {
            RESULT result = Run("_WLAccuracyTestG1321A", fld);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // The deviations of the found maxima from 350 and 397 nm.
            Assert.InRange(Number(result, "WCALEx"), 0.3, 0.4);
            Assert.InRange(Number(result, "WCALEm"), 0.2, 0.3);
        }

        [Fact]
        public void RamanTestFollowsTheDetectorsPhasesAndRestoresTheEmission()
        {
            RESULT result = Run("_RamanASTMSignalNoiseTestG1321A", fld);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // Raman signal over dark (10) against the noise of the Raman phases.
            Assert.InRange(Number(result, "Raman ASTM"), 400, 2000);
            Assert.InRange(Number(result, "Rayleigh Raman Ratio"), 0.15, 0.25);
            Assert.Equal(440, fld.Emission);
        }

        [Fact]
        public void ATestWhoseCommandTheModuleRejectsFails()
        {
            // The detector is in its dark current test: it refuses the intensity test.
            Send(wideDad, "TEST:DARK 1");

            RESULT result = Run("_IntensityTestG1315A", wideDad);

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal(STEPSTATUS.Failed, result.PROCEDURE.Single(p => p.STEPNAME == "Measure the lamp intensity").STEPSTATUS);
        }

        [Fact]
        public void ATestOnAModuleOfAnotherTypeDoesNotRun()
        {
            RESULT result = Run("_IntensityTestG1315A", "G1311C:DEAAB00001");

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal("Required module G1311C:DEAAB00001 missing", result.COMMENT);
            Assert.Equal(STEPSTATUS.Failed, result.PROCEDURE[0].STEPSTATUS);
            Assert.False(dad.LampOn);
        }
        private static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>What a click on the screen's button does (its Click handler; the screen's layout is the plain one of its resources).</summary>
        private static void Click(Control screen, string handler)
        {
            for (Type type = screen.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    method.Invoke(screen, new object[] { screen, EventArgs.Empty });
                    return;
                }
            }
            throw new MissingMethodException(screen.GetType().Name, handler);
        }

        [Fact]
        public void SpectralScanOpensTheDiodeArrayScreenSwitchesTheLampOnAndPlotsAScan()
        {
            int points = 0;
            Run("_SpectralScan", dad, form =>
            {
                Control ui = AllControls(form).First(c => c.GetType().Name == "SpectralScanUIG1315A");
                Click(ui, "btnLamp_Click");
                TestSetRunTests.WaitFor(() => dad.LampOn, 10);
                Click(ui, "btnScan_Click");
                TestSetRunTests.WaitFor(() => Field<ZedGraph.CurveItem>(ui, "mPlot1")?.Points.Count > 0, 30);
                points = Field<ZedGraph.CurveItem>(ui, "mPlot1").Points.Count;
            }, "SpectralScanUIG1315A");

            // The scan runs over the detector's range, 190..950 nm, in its 2 nm steps.
            Assert.Equal(381, points);
        }

        [Fact]
        public void SpectralScanExportsOnlyTheLastScanWhenTheDetectorRanAScanOfItsOwn()
        {
            int exported = 0;
            Run("_SpectralScan", dad, form =>
            {
                Control ui = AllControls(form).First(c => c.GetType().Name == "SpectralScanUIG1315A");
                System.Collections.IList export = Field<System.Collections.IList>(ui, "mExportData");
                Click(ui, "btnLamp_Click");
                TestSetRunTests.WaitFor(() => dad.LampOn, 10);
                Click(ui, "btnScan_Click");
                TestSetRunTests.WaitFor(() => export.Count == 381, 30);
                // A scan over 200..300 nm that the screen did not start.
                Send(dad, "WLRG 200,300,2");
                Send(dad, "SCAN");
                TestSetRunTests.WaitFor(() => export.Count != 381, 30);
                exported = export.Count;
            }, "SpectralScanUIG1315A");

            Assert.Equal(51, exported);
        }

        [Fact]
        public void SpectralScanOpensTheVariableWavelengthScreenOnItsRange()
        {
            decimal to = 0;
            bool rangeShown = false;
            double graphShare = 0;
            Run("_SpectralScan", vwd, form =>
            {
                // The room the program gives the test host in its 1024 x 768 window; the screen
                // lays itself out once its (deferred) size change is handled.
                form.ClientSize = new System.Drawing.Size(824, 665);
                Control ui = AllControls(form).First(c => c.GetType().Name == "SpectralScanUIG1314A");
                Control graph = Field<Control>(ui, "simpleGraph1");
                TestSetRunTests.WaitFor(() => ui.ClientRectangle.Contains(graph.Bounds), 10);
                NumericUpDown from = Field<NumericUpDown>(ui, "npWLfrom"), upTo = Field<NumericUpDown>(ui, "npWLto");
                to = upTo.Value;
                rangeShown = new[] { from, upTo }.All(n => n.Visible && ui.ClientRectangle.Contains(n.Bounds));
                graphShare = graph.Width * graph.Height / (double)(ui.ClientSize.Width * ui.ClientSize.Height);
            }, "SpectralScanUIG1314A");

            Assert.Equal(600m, to);
            // The scan's range inputs lie on the screen, and the spectrum takes the room left.
            Assert.True(rangeShown);
            Assert.InRange(graphShare, 0.4, 1);
        }

        [Fact]
        public void RidToolsShowTheOpticalBalanceAndSwitchTheRecycleValve()
        {
            string balance = null;
            Run("_RIDTools", rid, form =>
            {
                Control ui = AllControls(form).First(c => c.GetType().Name == "RIDToolsUI");
                Field<RadioButton>(ui, "m_radioOpticalBalanceOff").Checked = false;
                balance = Field<Label>(ui, "m_ActDiodValue").Text;
                Field<RadioButton>(ui, "m_radioRecycleValveWaste").Checked = true;
            }, "RIDToolsUI");

            Assert.Equal("1.250", balance);
            Assert.False(rid.AutoRecalibration);
        }

        [Fact]
        public void FluorescenceGratingResetStopsTheAcquisitionAndRestoresTheFactoryCalibration()
        {
            fld.AlphaError = 1.0;
            using (var form = new Form())
            using (var control = new Agilent.LabDeviceToolkit.Tests.LC.Detector.ICSCustomControls.ControlScreenFldResetGrating())
            {
                // As the control screen's button panel hands them on: the module, then the driver, before the control has a window.
                control.Item = Driver.Modules.First(m => m.ModuleUniqueIdentifier == Uid(fld));
                control.Instrument = Driver;
                form.Controls.Add(control);
                form.Show();
                bool answering = true;
                var answer = new System.Threading.Thread(() => { while (answering) { AnswerDialogs(form); System.Threading.Thread.Sleep(100); } }) { IsBackground = true };
                answer.Start();
                try
                {
                    Click(control, "btnResetGrating_Click");
                    // The caution is confirmed; the reset ends with its message.
                    TestSetRunTests.WaitFor(() => { lock (Dialogs) return Dialogs.Count == 2; }, 30);
                }
                finally
                {
                    answering = false;
                }
            }

            Assert.Equal(0.35, fld.AlphaError);
        }

        [Fact]
        public void LampReplacementSwitchesTheOldLampOffWritesTheNewLampsDataAndSwitchesItOn()
        {
            string oldLamp = null;
            Run("_ReplaceHgXeLampTool", solaris, form =>
            {
                var ui = AllControls(form).OfType<Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris.ReplaceHgXeLamp.ReplaceHgXeLampUI>().Single();
                oldLamp = Field<Label>(ui, "lblOldLamp").Text;
                // The operator's clicks on the buttons of each page (only the shown page's buttons can be reached).
                Action<string> press = name => typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(Field<Button>(ui, name), new object[] { EventArgs.Empty });
                press("btnSwitchOff");
                TestSetRunTests.WaitFor(() => ui.CurrentPage == 1, 10);
                press("btnReplaced");
                Field<TextBox>(ui, "txtSerialNumber").Text = "HGXE-0815";
                Field<NumericUpDown>(ui, "numBurnTime").Value = 0;
                Field<NumericUpDown>(ui, "numIgnitions").Value = 0;
                press("btnWriteLampData");
                TestSetRunTests.WaitFor(() => ui.CurrentPage == 3, 10);
                press("btnSwitchOn");
                TestSetRunTests.WaitFor(() => ui.Status == "The lamp is on.", 30);
            }, "ReplaceHgXeLampUI");

            Assert.StartsWith("Installed lamp: HGXE-0001, 1800.0 h, 412 ignitions", oldLamp);
            Assert.True(solaris.LampOn);
            Assert.Equal("HGXE-0815", solaris.LampSerial);
            Assert.Equal(1u, solaris.Ignitions);
            Assert.True(solaris.BurnTime < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void SolarisIntensityScanOpensTheFilterSwitchesTheLampOnAndRecordsTheLampSpectrum()
        {
            RESULT result = Run("_SolarisIntensityScan", solaris);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.True(solaris.LampOn);
            Assert.Equal("HGXE-0001", Value(result, "Lamp Tag Serial No"));
            // The scan's wavelengths are the requested 200..1200 nm (by grating position); the strongest line of the HgXe lamp is mercury's 253.7 nm.
            double[,] spectrum = result.SIGNALS.Single(s => s.NAME == "Intensity Spectrum").GetSignalDataXY();
            Assert.Equal(1001, spectrum.GetLength(1));
            Assert.InRange(Math.Min(spectrum[0, 0], spectrum[0, 1000]), 199.5, 200.5);
            Assert.InRange(Math.Max(spectrum[0, 0], spectrum[0, 1000]), 1199.5, 1200.5);
            // The test scans the module's 25..1025 nm and stores them 175 nm up, as 200..1200.
            int peak = Enumerable.Range(0, spectrum.GetLength(1)).OrderByDescending(i => spectrum[1, i]).First();
            Assert.InRange(spectrum[0, peak] - 175, 252.5, 255);
        }

        [Fact]
        public void SolarisFilterAlignmentTurnsABlockingFilterAQuarterTurnFindsTheZeroOrderAndAlignsTheFilter()
        {
            solaris.FilterOffsetSteps = 2400;

            RESULT result = Run("_SolarisFilterAlignmentTest", solaris);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal(0, solaris.FilterOffsetSteps);
            Assert.True(solaris.FilterAligned);
            Assert.False(solaris.EvalMode);
            // The alignment's buffers are kept: the wheel's angle and the Ex grating's distance from its zero order.
            var buffers = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string[]>>(Value(result, "OpticalFilterAlignmentBuffers"));
            Assert.Equal("0", buffers["OFIL_ALIGN_OFFSETS"][0]);
            Assert.InRange(Math.Abs(int.Parse(buffers["OFIL_ALIGN_OFFSETS"][1])), 0, 200);
        }

        [Fact]
        public void SolarisWavelengthAccuracyTestFindsTheRamanPeaksOfTheMercuryLinesInTwo3DScans()
        {
            RESULT result = Run("_SolarisWavelengthAccuracyTest", solaris);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            // The peaks lie at the mercury lines (313.2, 435.8 nm) and water's Raman band 3400 1/cm further, within a nanometre of the expected wavelengths.
            foreach (string point in new[] { "Point AEx", "Point AEm", "Point BEx", "Point BEm" })
                Assert.InRange(Number(result, point), -1, 1);
        }

        /// <summary>
        /// The Raman noise test records the filtered photomultiplier at water's Raman band and beside it
        /// (dark) and compares both signal-to-noise ratios with their limits: a healthy detector passes;
        /// one whose photomultiplier has six times the electronic noise fails on the dark ratio alone.
        /// The test's warm-up and recording times are set short once it made its run (its module's
        /// sample clock runs ten times fast, for the minute of samples the evaluation takes).
        /// </summary>
        [Theory]
        [InlineData(0.05, TESTSTATUS.Passed, true)]
        [InlineData(0.3, TESTSTATUS.Failed, false)]
        public void SolarisRamanNoiseTestComparesTheRamanAndDarkSignalToNoiseWithTheirLimits(double electronicNoise, TESTSTATUS status, bool darkValid)
        {
            solaris.ElectronicNoise = electronicNoise;
            solaris.SamplePace = 10;
            var times = new TimeSpan[2];

            RESULT result = Run("_SolarisNoiseTest", solaris, form =>
            {
                var invoker = AllControls(form).OfType<Agilent.LabDeviceToolkit.UIMethodInvoker>().Single();
                new System.Threading.Thread(() =>
                {
                    for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; System.Threading.Thread.Sleep(1))
                    {
                        object test = Field<object>(invoker, "m_currentTest");
                        var run = test == null ? null : Field<Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.ICL_Det_Solaris_RamanNoiseTest>(test, "noiseTest");
                        if (run == null)
                            continue;
                        times[0] = run.Config.WarmupTime;
                        times[1] = run.Config.TimeAnalysisRaman;
                        run.Config.WarmupTime = TimeSpan.FromSeconds(2);
                        run.Config.TimeAnalysisRaman = run.Config.TimeAnalysisDark = TimeSpan.FromSeconds(7);
                        return;
                    }
                }) { IsBackground = true }.Start();
            });

            Assert.Equal(new[] { TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(3) }, times);
            Assert.Equal(status, result.TESTSTATUS);
            var ramanSnr = result.NAMEDVALUES.Single(v => v.NAME == "RamanSNR");
            var darkSnr = result.NAMEDVALUES.Single(v => v.NAME == "RamanDarkSNR");
            Assert.Equal(NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid, ramanSnr.ValidState);
            Assert.Equal(darkValid ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid, darkSnr.ValidState);
        }

        [Fact]
        public void SolarisTestOnADiodeArrayDetectorFailsInItsFirstStepNotFindingTheModule()
        {
            RESULT result = Run("_SolarisIntensityScan", dad);

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.EndsWith(Uid(dad) + " not found in connected Instrument", result.COMMENT);
            Assert.Equal(new[] { STEPSTATUS.Failed, STEPSTATUS.Open, STEPSTATUS.Open }, result.PROCEDURE.Select(s => s.STEPSTATUS).ToArray());
            Assert.False(solaris.LampOn);
        }

        [Fact]
        public void SolarisWavelengthCalibrationFindsTheZeroOrdersAndStoresTheCalibrationForTheCell()
        {
            // A calibration that is off by thousands of steps on both gratings.
            solaris.Calibration[0] = 280000;
            solaris.Calibration[4] = 245000;

            RESULT result = Run("_SolarisWavelengthCalibration", solaris);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            // The cell's zero orders of the gratings (285311, 240000 steps), stored for good.
            Assert.True(solaris.CalibrationStored);
            Assert.InRange(solaris.Calibration[0], 285311 - 30, 285311 + 30);
            Assert.InRange(solaris.Calibration[4], 240000 - 30, 240000 + 30);
            Assert.Equal("FC-0008", Value(result, "CellSerial"));
        }
    }
}
