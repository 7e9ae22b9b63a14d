using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>
    /// The sampler plug-in's tests (026), as its test set defines them, run by the test-set engine
    /// against an autosampler of the LC module stand-in.
    /// </summary>
    public partial class SamplerTestRunTests : IDisposable
    {
        private const string Sampler = "G1329B:DEAAC00002";
        private const string Pump = "G1311C:DEAAB00001";

        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly AutosamplerModule sampler;
        private readonly IxteVexDevDrv driver;

        public SamplerTestRunTests()
        {
            sampler = new AutosamplerModule(standIn, "G1329B", "DEAAC00002");
            standIn.Modules[1] = sampler;
            standIn.Start();
            driver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(driver.Connection.Connect());
        }

        public void Dispose()
        {
            driver.Connection.Disconnect();
            standIn.Dispose();
        }

        /// <summary>
        /// The plug-in's test set with only the test of the given class, for the given module, its
        /// library and procedure definition taken from the plug-in's folder.
        /// </summary>
        private static TESTSET SamplerTest(string objectName, string moduleUid, string folder)
        {
            string pluginFolder = Path.GetDirectoryName(typeof(Agilent.LabDeviceToolkit.LC.Samplers.TrayHandler).Assembly.Location);
            TESTSET testSet = TESTSET.DeSerializeTestsetXML(Path.Combine(pluginFolder, "Samplers.testset.xml"));
            TEST test = testSet.Items.OfType<TEST>().Single(t => t.LIB.OBJECTNAME == objectName);
            test.ID = "_1";
            test.LIB.LIBNAME = Path.Combine(pluginFolder, test.LIB.LIBNAME);
            test.TEST_SPECIFIC.GENERAL.MODULE_UID = moduleUid;
            if (test.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE != null)
                test.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE[0].Items[0] = Path.Combine(pluginFolder, test.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE[0].Items[0]);
            testSet.Items = new object[] { test };
            testSet.RESULT_LOG_CONFIGURATION = new RESULT_LOG_CONFIGURATION { RESULT_LOG_PATH = folder, RESULT_LOG_EXTENSION = "lrs", RESULT_LOG_SAVEMODE = RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_RUN };
            return testSet;
        }

        /// <summary>Whether the operator skips the auto referencing that a list of prerequisites offers.</summary>
        private static bool skipAutoReferencing;

        /// <summary>Answers each message box of the run: the given action for the first one whose text holds the key, else OK.</summary>
        private static Timer Operator(params Tuple<string, Action>[] actions)
        {
            var done = new System.Collections.Generic.HashSet<string>();
            var unanswered = new System.Collections.Generic.Dictionary<Form, DateTime>();
            var asked = new System.Collections.Generic.HashSet<Form>();
            var timer = new Timer { Interval = 100 };
            Action answer = () =>
            {
                // a message box with the test's settings: only the given action answers it
                foreach (Form dialog in Application.OpenForms.OfType<UICustomMessageBox>().Where(d => d.Visible && !d.InvokeRequired).ToList())
                {
                    string text = dialog.Text + " " + string.Join(" ", All(dialog).Select(c => c.Text));
                    Tuple<string, Action> action = actions.FirstOrDefault(a => text.Contains(a.Item1));
                    if (action != null && done.Add(action.Item1))
                        action.Item2();
                }
                foreach (UIMessageDialog dialog in Application.OpenForms.OfType<UIMessageDialog>().Where(d => d.Visible && !d.InvokeRequired).ToList())
                {
                    string text = string.Join(" ", All(dialog).Select(c => c.Text));
                    Tuple<string, Action> action = actions.FirstOrDefault(a => text.Contains(a.Item1));
                    if (action == null)
                        All(dialog).OfType<Button>().First(b => b.Visible && b.Text == "Ok").PerformClick();
                    else if (done.Add(action.Item1))
                        action.Item2();
                }
                // a list of prerequisites: all of them are met
                foreach (var form in Application.OpenForms.OfType<Agilent.LabDeviceToolkit.LC.Samplers.ChangePartPrerequisitesForm>().Where(f => f.Visible && !f.InvokeRequired).ToList())
                {
                    CheckedListBox prerequisites = All(form).OfType<CheckedListBox>().Single();
                    for (int i = 0; i < prerequisites.Items.Count; i++)
                        prerequisites.SetItemChecked(i, true);
                    if (skipAutoReferencing)
                        All(form).OfType<CheckBox>().Single(c => c.Text == "Skip the auto referencing").Checked = true;
                    ((Button)form.AcceptButton).PerformClick();
                }
                // any other dialog (a message box's text is kept in a field of Mono's message box form): only the given action answers it
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !f.InvokeRequired && !(f is UICustomMessageBox || f is UIMessageDialog || f is Agilent.LabDeviceToolkit.LC.Samplers.ChangePartPrerequisitesForm)).ToList())
                {
                    string text = dialog.GetType().Name + " " + dialog.Text + " " + dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(dialog);
                    Tuple<string, Action> action = actions.FirstOrDefault(a => text.Contains(a.Item1));
                    if (action != null && done.Add(action.Item1))
                        action.Item2();
                    // one that nothing answers is closed after 30 s: the run then ends on its own (its result tells)
                    else if (!unanswered.ContainsKey(dialog))
                        unanswered[dialog] = DateTime.Now;
                    else if (DateTime.Now - unanswered[dialog] > TimeSpan.FromSeconds(30))
                        dialog.Close();
                }
            };
            // Mono fires a timer on one thread only: the one that starts it or, if that one has no
            // window yet, the first one that then activates a form (a step's own dialog took it, and
            // a box on the run's thread then stayed unanswered). Run starts it once its window shows;
            // the operator acts on a window from that window's own thread only, so it has a dialog of
            // another thread answered there.
            timer.Tick += (s, e) =>
            {
                lock (done)
                    answer();
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.InvokeRequired).ToList())
                    lock (asked)
                        if (asked.Add(dialog))
                            dialog.BeginInvoke(new Action(() => { lock (done) answer(); lock (asked) asked.Remove(dialog); }));
            };
            return timer;
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in All(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Runs the test set's test on a UI thread as the program does, with the stand-in as the
        /// instrument. The operator answers the message boxes (see Operator) and, for a tool, works
        /// on its screen once that shows and then stops the run. Returns the test's result (null for a tool that writes none).
        /// </summary>
        private static RESULT Run(IxteVexDevDrv driver, TESTSET testSet, string folder, Action<Form> operate, params Tuple<string, Action>[] answers)
        {
            UIThread.Run(() =>
            {
                Globals.gAppConf = new AppConfiguration();
                INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
                LabDeviceMgr devices = new LabDeviceMgr(folder);
                devices.AddLabDevice(driver, new[] { lc });
                // The plug-in shows its dialogs over the first open window, in the program its main
                // window: windows that earlier tests left open are taken out of the list meanwhile.
                Form[] leftOpen = Application.OpenForms.Cast<Form>().ToArray();
                System.Reflection.MethodInfo remove = typeof(FormCollection).GetMethod("Remove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                System.Reflection.MethodInfo add = typeof(FormCollection).GetMethod("Add", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                foreach (Form open in leftOpen)
                    remove.Invoke(Application.OpenForms, new object[] { open });
                try
                {
                    using (Timer answering = Operator(answers))
                    using (var form = new Form())
                    using (var app = new UIApplication { Dock = DockStyle.Fill })
                    {
                        form.Controls.Add(app);
                        form.Show();
                        Assert.Same(form, Application.OpenForms[0]);
                        answering.Start();
                        bool initDone = false, runDone = false;
                        app.InitDone += (s, e) => initDone = true;
                        app.TestRunDone += (s, e) => runDone = true;
                        app.InitApplication(testSet, new[] { lc }, new object[] { devices });
                        TestSetRunTests.WaitFor(() => initDone, 30);
                        app.StartTestRun(new System.Collections.Generic.List<int> { 1 });
                        if (operate != null)
                        {
                            operate(form);
                            // a tool's run is done as it starts: the stop's own end is waited for
                            runDone = false;
                            app.StopTestRun();
                        }
                        TestSetRunTests.WaitFor(() => runDone, 120);
                        app.ExitApplication();
                    }
                }
                finally
                {
                    foreach (Form open in leftOpen.Where(f => !f.IsDisposed))
                        add.Invoke(Application.OpenForms, new object[] { open });
                }
            });
            return testSet.Tests[0].RESULTS == null ? null : testSet.Tests[0].RESULTS.Last();
        }

        /// <summary>The first visible control of the type in the form, once it shows.</summary>
        private static T Screen<T>(Form form) where T : Control
        {
            T screen = null;
            TestSetRunTests.WaitFor(() => (screen = All(form).OfType<T>().FirstOrDefault(c => c.Visible)) != null, 30);
            return screen;
        }

        /// <summary>Clicks the button and waits until its step is done (the screen enables its buttons again).</summary>
        private static void Click(Control screen, string buttonName)
        {
            Button button = All(screen).OfType<Button>().Single(b => b.Name == buttonName);
            TestSetRunTests.WaitFor(() => button.Enabled, 10);
            button.PerformClick();
            TestSetRunTests.WaitFor(() => !button.Enabled, 10);
            TestSetRunTests.WaitFor(() => button.Enabled, 20);
        }

        [Fact]
        public void InjectorDoorTestFollowsTheDoorAndSwitchesTheLight()
        {
            string folder = PlugInBuilder.NewFolder();
            RESULT result = Run(driver, SamplerTest("InjectorDoorTest", Sampler, folder), folder, null,
                Tuple.Create<string, Action>("Open the front door", sampler.OpenDoor),
                Tuple.Create<string, Action>("Close the front door", sampler.CloseDoor));

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal("Successfully monitored Door sensor change.", result.COMMENT);
            Assert.Equal(new[] { "MONA:DOOR?", "LGHT 0", "LGHT 1", "LGHT 0" }, sampler.Received.ToArray());
            Assert.Equal("0", result.NAMEDVALUES.Single(v => v.NAME == "Diode board").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void InjectorDoorTestGivesUpWhenTheDoorStaysOpen()
        {
            sampler.OpenDoor();
            string folder = PlugInBuilder.NewFolder();
            RESULT result = Run(driver, SamplerTest("InjectorDoorTest", Sampler, folder), folder, null);

            Assert.Equal(TESTSTATUS.AbortedbyUser, result.TESTSTATUS);
            Assert.StartsWith("Front Door Sensor shows door is open.", result.COMMENT);
            Assert.Equal(new[] { "MONA:DOOR?", "MONA:DOOR?" }, sampler.Received.ToArray());
        }

        [Fact]
        public void InjectorDoorTestOnTheStandInsDefaultSamplerWaitsForTheDoorItsSensorShowsClosed()
        {
            // The default stand-in's sampler of the same type, whose door nobody opens: the test
            // starts, asks for the door and gives up after its wait.
            using (var defaultStandIn = new StandInServer(IPAddress.Loopback, 0, 0))
            {
                defaultStandIn.Start();
                var defaultDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + defaultStandIn.Port } };
                Assert.True(defaultDriver.Connection.Connect());
                string folder = PlugInBuilder.NewFolder();
                RESULT result = Run(defaultDriver, SamplerTest("InjectorDoorTest", Sampler, folder), folder, null);
                defaultDriver.Connection.Disconnect();

                Assert.Equal(TESTSTATUS.AbortedbyUser, result.TESTSTATUS);
                Assert.StartsWith("Timeout occured.", result.COMMENT);
            }
        }

        [Fact]
        public void TorqueTestMovesEachAxisAndRecordsItsTorque()
        {
            string folder = PlugInBuilder.NewFolder();
            RESULT result = Run(driver, SamplerTest("AlsTorque", Sampler, folder), folder, null);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // The stand-in's torque grows with the distance moved: Z 29 mm, X 27.9 mm.
            Assert.Equal("54", result.NAMEDVALUES.Single(v => v.NAME == "Z axis down, average torque").NAMEDVALUE_VALUE);
            Assert.Equal("47", result.NAMEDVALUES.Single(v => v.NAME == "X axis right, average torque").NAMEDVALUE_VALUE);
            Assert.Equal(8, result.TABLES.Single().ROWS.Length);
            Assert.Equal(0, sampler.Position("X"));
        }

        [Fact]
        public void TorqueTestRefusesAModuleThatIsNoAutosampler()
        {
            string folder = PlugInBuilder.NewFolder();
            TESTSET testSet = SamplerTest("AlsTorque", Pump, folder);
            // listed for every module, the test itself checks the module's type
            testSet.Tests[0].TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES = ".*";
            RESULT result = Run(driver, testSet, folder, null);

            Assert.NotEqual(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Contains("G1311C", result.COMMENT);
            Assert.Empty(sampler.Received);
        }

        [Fact]
        public void TorqueTestFailsWhenTheSamplerRefusesItsTorqueReadout()
        {
            sampler.Refused.Add("MONA:TRQ?");
            string folder = PlugInBuilder.NewFolder();
            RESULT result = Run(driver, SamplerTest("AlsTorque", Sampler, folder), folder, null);

            Assert.NotEqual(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Contains("RE 0003 MONA:TRQ", result.COMMENT);
            // the test stops at the first refused readout: no other axis is watched
            Assert.Equal(1, sampler.Received.Count(c => c.StartsWith("MONA:TRQ ")));
        }

        [Fact]
        public void TransportAlignmentAlignsTheTransportToTheTrayAndShowsOldAndNewAlignment()
        {
            // a real alignment takes over a minute (the stand-in's too): one that ends sooner means the tray holds a plate;
            // the sampler not initialized, as right after it is switched on (a ready one makes the alignment wait for its
            // ready event after the tray step)
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Initialized = false };
            standIn.Modules.Add(multisampler);
            var alignDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(alignDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            TESTSET testSet = SamplerTest("WPSTransportAlignment", "G7167B:DEAAC00007", folder);
            testSet.Tests[0].VALUES = new[] { new VALUE { NAME = "ShowAlignmentValues", VALUEVAL = "True" } };
            RESULT result;
            try
            {
                result = Run(alignDriver, testSet, folder, null);
            }
            finally
            {
                alignDriver.Connection.Disconnect();
            }

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(new[] { 0.25, 78.5, -0.1 }, multisampler.Alignment);
            Func<string, string> value = name => result.NAMEDVALUES.Single(v => v.NAME == name).NAMEDVALUE_VALUE;
            Assert.Equal(new[] { "0", "78", "0" }, new[] { value("Previous alignment X"), value("Previous alignment Y"), value("Previous alignment theta") }.Select(v => v.Split(' ')[0]).ToArray());
            Assert.Equal(new[] { "0.25", "78.5", "-0.1" }, new[] { value("Current alignment X"), value("Current alignment Y"), value("Current alignment theta") }.Select(v => v.Split(' ')[0]).ToArray());
            // the tray values before and after: the replies to the line of queries, not the queries
            Assert.StartsWith("0.000000,0.000000,0.000000,78.000000,", value("Values before the calibration"));
            Assert.StartsWith("0.250000,-0.100000,0.000000,78.500000,", value("Values after the calibration"));
            Assert.Equal(1, multisampler.Received.Count(c => c == "NDLE:ALIG"));
        }

        [Fact]
        public void ChillerCooldownTestFollowsTheCoolerOnItsSignalMonitor()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Options = "BARCODEREADER,THERMOSTAT", Firmware = "D.07.20", CoolingTimeConstant = 10 };
            standIn.Modules.Add(multisampler);
            var coolerDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(coolerDriver.Connection.Connect());
            // The test's settings beside the plug-in: 10 s of cool-down (times 1.5 for this cooler), too
            // short for the cooler to settle in its target window, which the test wants for 90 s.
            string settings = Path.Combine(Path.GetDirectoryName(typeof(Agilent.LabDeviceToolkit.LC.Samplers.TrayHandler).Assembly.Location), "ChillerSimpleCooldownTest.settings.xml");
            File.WriteAllText(settings, "<Settings><Setting Name=\"MaximumTestDuration\" Value=\"10\" /></Settings>");
            string folder = PlugInBuilder.NewFolder();
            RESULT result;
            try
            {
                result = Run(coolerDriver, SamplerTest("ChillerSimpleCooldownTest", "G7167B:DEAAC00007", folder), folder, null);
            }
            finally
            {
                File.Delete(settings);
                coolerDriver.Connection.Disconnect();
            }

            Assert.Equal("Target temperature is not reached", result.COMMENT);
            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal("G7167-60005", result.NAMEDVALUES.Single(v => v.NAME == "Cooler part number").NAMEDVALUE_VALUE);
            // equilibrated at the ambient 22 °C, then cooled below the first mark (16.3 °C) in the 15 s
            SIGNAL pt1000 = result.SIGNALS.Single(s => s.NAME == "PT1000 temperature");
            Assert.Equal(new[] { "Mark 1 reached." }, pt1000.SIGNAL_MARKER_X.Select(m => m.NAME).Where(n => n.StartsWith("Mark")).ToArray());
            Assert.InRange(multisampler.EvaporatorTemperature, 4, 16.3);
            // switched on once, to 4 °C, and off again at the end
            Assert.Equal("THRM:TEMP 4.00", multisampler.Received.Last(c => c.StartsWith("THRM:TEMP")));
            Assert.Single(multisampler.Received.Where(c => c == "THRM:PWR 1"));
            Assert.False(multisampler.CoolerOn);
            Assert.False(multisampler.SignalMonitorOn);
        }

        [Fact]
        public void DelayVolumeCalibrationAsksForItsSettingsAndEndsWhenTheOperatorClosesThem()
        {
            string folder = PlugInBuilder.NewFolder();
            TESTSET testSet = SamplerTest("DelayVolumeCalibration", Sampler, folder);
            // listed for the fraction collectors; the stand-in has none, its autosampler takes the place
            Assert.Matches(testSet.Tests[0].TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES, "G1364F");
            testSet.Tests[0].TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES = ".*";
            // a pump and a detector in the instrument: the calibration asks for its settings
            RESULT result = Run(driver, testSet, folder, null, Tuple.Create<string, Action>("purge the sampler with a manual flow",
                () => Application.OpenForms.OfType<UICustomMessageBox>().Single().Close()));

            Assert.Equal(TESTSTATUS.AbortedbyUser, result.TESTSTATUS);
            // nothing was started; on its end the test switches the collector's light off again
            Assert.DoesNotContain(sampler.Received, c => c.StartsWith("INJ") || c.StartsWith("STPT"));
            Assert.Equal("LGHT 0", sampler.Received.Last());
        }

        /// <summary>
        /// Runs the delay volume calibration on a fraction collector (its needle reported OK, a well-plate
        /// tray in) behind a binary pump, the sampler and the detector, whose cell and delay sensor see the
        /// plug the sampler injects; the operator takes the settings (pump, detector and sampler of the
        /// instrument) with the given stop time and accepts the peaks found.
        /// </summary>
        private RESULT RunDelayVolumeCalibration(FractionCollectorModule collector, double stopTime)
        {
            string folder = PlugInBuilder.NewFolder();
            TESTSET testSet = SamplerTest("DelayVolumeCalibration", collector.Identifier, folder);
            var collectorDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(collectorDriver.Connection.Connect());
            try
            {
                // the modules are initialized
                foreach (LC1100Module module in collectorDriver.Modules.ToArray())
                    collectorDriver.Send(module, "INIT");
                TestSetRunTests.WaitFor(() => standIn.Modules.All(m => (m.NotReadyBits & 1) == 0), 10);
                return Run(collectorDriver, testSet, folder, null, Tuple.Create<string, Action>("purge the sampler with a manual flow", () =>
                {
                    var box = Application.OpenForms.OfType<UICustomMessageBox>().Single();
                    var settings = All(box).OfType<Agilent.LabDeviceToolkit.LC.Samplers.DelayVolCalibConfigUI>().Single();
                    settings.Stoptime = stopTime;
                    settings.OkButton.PerformClick();
                }), Tuple.Create<string, Action>("DelayVolumeCalibrationConfirmationDialog", () =>
                {
                    var dialog = Application.OpenForms.OfType<Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationConfirmationDialog>().Single();
                    All(dialog).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
                    // and switches the detector's lamp off: the calibration's question at its end whether to switch a lit
                    // lamp off, asked from its finish handler, does not show while the run holds the window's thread
                    collectorDriver.Send(collectorDriver.Modules.Single(m => m.ModuleType == "G1315D"), "LAMP 0");
                }));
            }
            finally
            {
                collectorDriver.Connection.Disconnect();
            }
        }

        private FractionCollectorModule AddFractionCollector()
        {
            var pump = new BinaryPumpModule(standIn, "G1312B", "DEAAB00001");
            standIn.Modules[0] = pump;
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005") { Pump = pump, Sampler = sampler };
            standIn.Modules.Add(collector);
            DetectorModule detector = standIn.Module<DetectorModule>();
            detector.Options = "DAD";
            detector.SubtractStream = true;
            detector.Cell = time => collector.PlugAt(time, 0);
            return collector;
        }

        [Fact]
        public void DelayVolumeCalibrationMeasuresTheVolumeFromTheDetectorToTheDelaySensor()
        {
            FractionCollectorModule collector = AddFractionCollector();
            RESULT result = RunDelayVolumeCalibration(collector, 0.2);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // the plug passed the detector as the sampler injected it and the delay sensor once the pump had pushed
            // the collector's tubing (150 µl) through: that volume less the collector's internal volume (32 µl)
            string delayVolume = result.NAMEDVALUES.Single(v => v.NAME == "Delay volume").NAMEDVALUE_VALUE;
            Assert.InRange(int.Parse(delayVolume.Split(' ')[0]), 110, 125);
            // stored in the collector for the detector
            Assert.Contains("PDDL \"G1315D:DEAAD00003\", 0, " + delayVolume.Split(' ')[0], collector.Received);
            Assert.False(collector.Calibrating);
            Assert.Equal("LGHT 0", collector.Received.Last());
        }

        [Fact]
        public void DelayVolumeCalibrationFailsWhenTheDelaySensorReportsAnError()
        {
            FractionCollectorModule collector = AddFractionCollector();
            collector.SensorError = 4870;
            // the operator switches the detector's lamp off once the calibration mode ended (see above)
            bool calibrated = false;
            using (new System.Threading.Timer(_ =>
            {
                if (collector.Calibrating)
                    calibrated = true;
                else if (calibrated && standIn.Module<DetectorModule>().LampOn)
                    driver.Send(driver.Modules.Single(m => m.ModuleType == "G1315D"), "LAMP 0");
            }, null, 0, 100))
            {
                RESULT result = RunDelayVolumeCalibration(collector, 0.2);

                // the sensor's records after its error are left out: no peak, nothing stored
                Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
                Assert.DoesNotContain(collector.Received, c => c.StartsWith("PDDL \""));
                Assert.Equal("LGHT 0", collector.Received.Last());
            }
        }

        [Fact]
        public void SampleHandlerFunctionTestMeasuresTheTransportsBlocksAndChecksTheDriveEncoders()
        {
            // The sample handler needs firmware 07.23 or later; its signal monitor samples a millimetre of a move apart.
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Firmware = "D.07.38", TransportSpeed = 200, SamplePace = 20 };
            standIn.Modules.Add(multisampler);
            RESULT result = RunSampleHandlerFunctionTest(false);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.COMMENT + ": " + string.Join(", ", result.NAMEDVALUES.Where(v => !v.ISVALID).Select(v => v.NAME + " " + v.NAMEDVALUE_VALUE)));
            Func<string, string> value = name => result.NAMEDVALUES.Single(v => v.NAME == name).NAMEDVALUE_VALUE;
            // zero points: where X and Y stall beyond home; Y beside the reference vial space (x 0) and over it (x -100)
            Assert.Equal(1.15, double.Parse(value("X home pos"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(0.85, double.Parse(value("Y home pos"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(-220.85, double.Parse(value("Y x minus150"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(-195.5, double.Parse(value("Y x minus100"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal("RA00001234", value("Robot assy serial"));
            Assert.Equal(23.5, double.Parse(value("Temp sensor1"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Contains("SERVICE:TRANS:INIT", multisampler.Received);
            Assert.Equal(new double[4], multisampler.Axes);
            // auto referencing (with the wash port): the offsets it stored, read back from the sampler
            Assert.Contains("SAMPLER:AUTOREF 1", multisampler.Received);
            Assert.Equal("Passed", value("Evaluation state auto ref"));
            Assert.Equal(0.12, double.Parse(value("Ref pin x"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(0.15, double.Parse(value("Needle park offset y right"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(-150.88, double.Parse(value("Rphp x left"), System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal("1", value("Info hotel ar written"));
            // friction: each move over the whole travel, the motor's current signed as it turns (Z 180 mA, belts
            // 260 mA), one table row per 10 mm slice; each axis reached the end of its travel
            Assert.Contains("TRANS:~MOVE:ABS -300,0,0,0", multisampler.Received);
            Assert.Equal("Passed", value("Evaluation state friction"));
            Assert.Equal("Passed", value("Evaluation state drive range"));
            Func<string, double> number = name => double.Parse(value(name), System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(-180, number("Z1_DownBoth"), 1);
            Assert.Equal(180, number("Z2_UpSingle"), 1);
            Assert.Equal(-260, number("A_FrontSingle"), 1);
            Assert.Equal(260, number("B_RightSingle"), 1);
            Assert.Equal(-300, number("X move range"), 1);
            Assert.Equal(-90, number("Z2 move range"), 1);
            // from 5 mm below its top to 5 mm above its bottom (the keep-away from the limits)
            Assert.Equal(Enumerable.Range(0, 8).Select(i => string.Format("{0}.00 to {1}.00", -5 - 10 * i, -15 - 10 * i)).ToArray(),
                result.TABLES.Single(t => t.TABLETITLE == "Z1_DownBoth").ROWS.Select(r => r.CELL[0].CELLVAL).ToArray());
        }

        [Fact]
        public void SampleHandlerFunctionTestFailsOnAStiffSpindle()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Firmware = "D.07.38", TransportSpeed = 200, SamplePace = 20 };
            // the Z1 spindle takes 700 mA to move, beyond the friction limit of 600 mA
            multisampler.MotorFriction[2] = 700;
            standIn.Modules.Add(multisampler);
            // the operator skips the auto referencing and closes the list of the friction's known reasons
            RESULT result = RunSampleHandlerFunctionTest(true, Tuple.Create<string, Action>("HoudiniFrictionTestConfirmationForm",
                () => All(Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "HoudiniFrictionTestConfirmationForm")).OfType<Button>().Single(b => b.Name == "OKButton").PerformClick()));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal("The evaluation of the test failed.", result.COMMENT);
            Func<string, NAMEDVALUE> named = name => result.NAMEDVALUES.Single(v => v.NAME == name);
            Assert.Equal("Failed", named("Evaluation state friction").NAMEDVALUE_VALUE);
            Assert.False(named("Z1_DownSingle").ISVALID);
            Assert.True(named("Z2_DownSingle").ISVALID);
            Assert.Contains("The evaluation of the Z1 axis failed.", named("Evaluation result friction").NAMEDVALUE_VALUE);
            Assert.DoesNotContain("Z2", named("Evaluation result friction").NAMEDVALUE_VALUE);
            Assert.Contains("The spindle of the Z axis is stiff or dirty.", named("Well known error hint").NAMEDVALUE_VALUE);
            // the move ranges keep their limits
            Assert.Equal("Passed", named("Evaluation state drive range").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void SampleHandlerFunctionTestEndsOnADriveWhoseEncoderMissesSteps()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Firmware = "D.07.38", TransportSpeed = 200, SamplePace = 20 };
            multisampler.EncoderFaults[0] = true;
            standIn.Modules.Add(multisampler);
            // the operator skips the auto referencing
            RESULT result = RunSampleHandlerFunctionTest(true);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal("The evaluation of the test failed.", result.COMMENT);
            Assert.StartsWith("The encoders of these drives are faulty: ", result.NAMEDVALUES.Single(v => v.NAME == "Evaluation result drive encoders").NAMEDVALUE_VALUE);
            Assert.Contains("DRIVE:~ENCE:RSET 0", multisampler.Received);
        }

        private RESULT RunSampleHandlerFunctionTest(bool skipAutoReferencing, params Tuple<string, Action>[] answers)
        {
            var handlerDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(handlerDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            SamplerTestRunTests.skipAutoReferencing = skipAutoReferencing;
            try
            {
                // the operator confirms the prerequisites (see Operator)
                return Run(handlerDriver, SamplerTest("HoudiniSampleHandlerFunctionTest", "G7167B:DEAAC00007", folder), folder, null, answers);
            }
            finally
            {
                skipAutoReferencing = false;
                handlerDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void SeatBackflushPurgesThePumpAndBackflushesTheSeatInServiceMode()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            var pump = new BinaryPumpModule(standIn, "G4220A", "DEAAB00004");
            standIn.Modules.Add(multisampler);
            standIn.Modules.Add(pump);
            var flushDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(flushDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            RESULT result;
            bool? okBeforePump = null;
            bool? reequilibrationPurge = null;
            try
            {
                // The tool starts on its own once it shows. The operator answers each of its dialogs
                // from the first on: the pump for the flush (its purge and the backflush shortened to
                // no time; the re-equilibration keeps its minute, its purge shortened too), OK to the rest.
                var timer = new Timer { Interval = 100 };
                var done = new System.Collections.Generic.HashSet<Form>();
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !f.InvokeRequired && !done.Contains(f)).ToList())
                    {
                        done.Add(dialog);
                        var preparation = dialog as Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushPreparation;
                        if (preparation != null)
                        {
                            // two pumps (the stand-in's G1311C too): none is chosen as the dialog opens
                            okBeforePump = ((Button)preparation.AcceptButton).Enabled;
                            ComboBox pumps = All(preparation).OfType<ComboBox>().Single(c => c.Name == "pumpComboBox");
                            pumps.SelectedItem = pumps.Items.Cast<object>().Single(p => p.ToString().Contains("G4220A"));
                            foreach (var channel in preparation.PurgeChannelSelection.Channels)
                                channel.GetType().GetField("Time", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(channel, 0);
                            preparation.Settings.BackflushDurationMin = 0;
                        }
                        var reequilibration = dialog as Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushReequililibration;
                        if (reequilibration != null)
                        {
                            reequilibrationPurge = All(reequilibration).OfType<CheckBox>().Single(c => c.Name == "purgeStepCheckBox").Checked;
                            foreach (var channel in All(reequilibration).OfType<Agilent.LabDeviceToolkit.LC.Samplers.Pump.PrepareChannelSelectionControl>().Single().Channels)
                                channel.GetType().GetField("Time", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(channel, 0);
                        }
                        Button ok = dialog.AcceptButton as Button ?? All(dialog).OfType<Button>().First(b => b.Name == "okButton" || b.Text == "OK" || b.Text == "Ok");
                        ok.PerformClick();
                    }
                };
                result = Run(flushDriver, SamplerTest("MultiSamplerSeatBackflush", "G7167B:DEAAC00007", folder), folder, form =>
                {
                    // the timer is stopped on the thread that started it (Mono keeps it running otherwise)
                    using (timer)
                    {
                        var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushUI>(form);
                        // until its last step is done (the re-equilibration pumps for its minute)
                        var steps = (Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureSteps)typeof(Agilent.LabDeviceToolkit.LC.TaskList.TaskListUI).GetField("procedureSteps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
                        TestSetRunTests.WaitFor(() => steps.Count == 4 && steps[3].State.ToString() == "OK", 120);
                        // each step done, none skipped: the purge ran too
                        Assert.Equal(new[] { "OK", "OK", "OK", "OK" }, Enumerable.Range(0, 4).Select(i => steps[i].State.ToString()).ToArray());
                        // the operator closes the tool: the program first asks it whether it can stop
                        Assert.True(form.Controls.OfType<UIApplication>().Single().CanStopTestRun());
                    }
                }, Tuple.Create<string, Action>("MultiSamplerSeatBackflushWelcome", timer.Start));
            }
            finally
            {
                flushDriver.Connection.Disconnect();
            }

            // its Ok waits for the pump
            Assert.False(okBeforePump);
            // the pump taken over for the re-equilibration, the first one it gets, ticks its purge
            Assert.True(reequilibrationPurge);
            // the tool's steps as the program shows them: preparation, purge, backflush, return to normal operation
            Assert.Equal(4, result.TABLES[0].ROWS.Length);
            // in service mode with needle 2 out, the valve to bypass (the left needle in use: right), then out of it again
            Assert.Equal(new[] { "SAMPLER:SERVICE:ON 2", "VALVE:RIGHT", "SAMPLER:SERVICE:OFF 0" }, multisampler.Received.Where(c => c.StartsWith("SAMPLER:SERVICE") || c.StartsWith("VALVE:")).ToArray());
            Assert.Equal(0, multisampler.ServiceNeedle);
            Assert.Equal(2, multisampler.Valve);
            Assert.False(pump.PumpOn);
        }

        [Fact]
        public void SeatBackflushCancelledAtTheReequilibrationQuestionEndsThereAborted()
        {
            standIn.Modules.Add(new MultisamplerModule(standIn, "G7167B", "DEAAC00007"));
            standIn.Modules.Add(new BinaryPumpModule(standIn, "G4220A", "DEAAB00004"));
            var flushDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(flushDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            var shown = new System.Collections.Generic.List<Form>();
            string lastState = null;
            try
            {
                // the operator takes the pump without a purge or backflush time, and cancels the re-equilibration question
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !f.InvokeRequired && !shown.Contains(f)).ToList())
                    {
                        shown.Add(dialog);
                        var preparation = dialog as Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushPreparation;
                        if (preparation != null)
                        {
                            ComboBox pumps = All(preparation).OfType<ComboBox>().Single(c => c.Name == "pumpComboBox");
                            pumps.SelectedItem = pumps.Items.Cast<object>().Single(p => p.ToString().Contains("G4220A"));
                            All(preparation).OfType<CheckBox>().Single(c => c.Name == "purgeStepCheckBox").Checked = false;
                            preparation.Settings.BackflushDurationMin = 0;
                        }
                        string answer = dialog is Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushReequililibration ? "cancelButton" : "okButton";
                        (All(dialog).OfType<Button>().FirstOrDefault(b => b.Name == answer) ?? (Button)dialog.AcceptButton).PerformClick();
                    }
                };
                Run(flushDriver, SamplerTest("MultiSamplerSeatBackflush", "G7167B:DEAAC00007", folder), folder, form =>
                {
                    using (timer)
                    {
                        var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushUI>(form);
                        var steps = (Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureSteps)typeof(Agilent.LabDeviceToolkit.LC.TaskList.TaskListUI).GetField("procedureSteps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
                        TestSetRunTests.WaitFor(() => steps.Count == 4 && steps[3].State.ToString() == "AbortedByUser", 60);
                        // two seconds more for anything the step would still do
                        DateTime until = DateTime.Now.AddSeconds(2);
                        TestSetRunTests.WaitFor(() => DateTime.Now > until, 5);
                        lastState = steps[3].State.ToString();
                    }
                }, Tuple.Create<string, Action>("MultiSamplerSeatBackflushWelcome", timer.Start));
            }
            finally
            {
                flushDriver.Connection.Disconnect();
            }

            // the step stays aborted, and no instructions for the return follow the cancelled question
            Assert.Equal("AbortedByUser", lastState);
            Assert.IsType<Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushReequililibration>(shown.Last());
        }

        [Fact]
        public void SeatBackflushStopsAtADeviceErrorDuringTheFlushWithoutStartingTheNextStep()
        {
            // the pump leaks two seconds into a one-minute backflush
            string[] states = RunSeatBackflush(1, null, pump =>
            {
                TestSetRunTests.WaitFor(() => pump.PumpOn, 60);
                DateTime until = DateTime.Now.AddSeconds(2);
                TestSetRunTests.WaitFor(() => DateTime.Now > until, 5);
                pump.Leak();
            });

            Assert.Equal(new[] { "OK", "Skipped", "Error", "None" }, states);
        }

        [Fact]
        public void SeatBackflushFailsWhenThePumpRejectsItsComposition()
        {
            // a composition beyond 100 % B, which the pump rejects
            string[] states = RunSeatBackflush(0, "COMP 200", pump => { });

            Assert.Equal(new[] { "OK", "Skipped", "Error", "None" }, states);
        }

        /// <summary>
        /// Runs the seat backflush with the G4220A pump, no purge, the given backflush minutes and
        /// the preparation's composition commands plus the given one; OK to each dialog. The
        /// action acts meanwhile; the steps' states are returned two seconds after the backflush ends.
        /// </summary>
        private string[] RunSeatBackflush(int minutes, string command, Action<BinaryPumpModule> operate)
        {
            standIn.Modules.Add(new MultisamplerModule(standIn, "G7167B", "DEAAC00007"));
            var pump = new BinaryPumpModule(standIn, "G4220A", "DEAAB00004");
            standIn.Modules.Add(pump);
            var flushDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(flushDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            var shown = new System.Collections.Generic.HashSet<Form>();
            string[] states = null;
            try
            {
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !f.InvokeRequired && shown.Add(f)).ToList())
                    {
                        var preparation = dialog as Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushPreparation;
                        if (preparation != null)
                        {
                            ComboBox pumps = All(preparation).OfType<ComboBox>().Single(c => c.Name == "pumpComboBox");
                            pumps.SelectedItem = pumps.Items.Cast<object>().Single(p => p.ToString().Contains("G4220A"));
                            All(preparation).OfType<CheckBox>().Single(c => c.Name == "purgeStepCheckBox").Checked = false;
                            preparation.Settings.BackflushDurationMin = minutes;
                        }
                        (All(dialog).OfType<Button>().FirstOrDefault(b => b.Name == "okButton") ?? (Button)dialog.AcceptButton).PerformClick();
                        if (preparation != null && command != null)
                            preparation.Settings.BackflushCompositionCommands.Add(command);
                    }
                };
                Run(flushDriver, SamplerTest("MultiSamplerSeatBackflush", "G7167B:DEAAC00007", folder), folder, form =>
                {
                    using (timer)
                    {
                        var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.MultiSamplerSeatBackflushUI>(form);
                        var steps = (Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureSteps)typeof(Agilent.LabDeviceToolkit.LC.TaskList.TaskListUI).GetField("procedureSteps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
                        operate(pump);
                        TestSetRunTests.WaitFor(() => steps.Count == 4 && steps[2].State.ToString() != "None" && steps[2].State.ToString() != "Processing", 90);
                        DateTime until = DateTime.Now.AddSeconds(2);
                        TestSetRunTests.WaitFor(() => DateTime.Now > until, 5);
                        states = Enumerable.Range(0, 4).Select(i => steps[i].State.ToString()).ToArray();
                    }
                }, Tuple.Create<string, Action>("MultiSamplerSeatBackflushWelcome", timer.Start));
            }
            finally
            {
                flushDriver.Connection.Disconnect();
            }
            return states;
        }

        [Fact]
        public void InjectorStepsToolShowsTheSamplerScreenAndCarriesOutItsSteps()
        {
            string folder = PlugInBuilder.NewFolder();
            RESULT result = Run(driver, SamplerTest("InjectorSteps", Sampler, folder), folder, form =>
            {
                var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.ALSInjectorStepsUI>(form);
                Click(screen, "mBypassButton");
                Assert.True(sampler.Bypassed);
                Click(screen, "mNeedleUpButton");
                Click(screen, "mMainpassButton");
            });

            Assert.False(sampler.Bypassed);
            // the screen first puts the needle into the seat and the valve to mainpass; on release its
            // command list 9 does the same on the sampler after the screen is gone
            System.Threading.SpinWait.SpinUntil(() => sampler.Received.ToArray().Count(c => c != null && c.StartsWith("VLVE")) > 3, 10000);
            Assert.Equal(new[] { "NDLE 1,0,0", "VLVE 0,0,1", "VLVE 2,0,1", "NDLE 0,0,2,1", "VLVE 0,0,1", "NDLE 1,0,0", "VLVE 0,0,1" }, sampler.Received.Where(c => c.StartsWith("VLVE") || c.StartsWith("NDLE")).ToArray());
            TABLE log = result.TABLES.Single(t => t.TABLETITLE == "Log");
            Assert.Equal(3, log.ROWS.Length);
        }

        [Fact]
        public void InjectorStepsToolRefusesAVialBeyondTheSamplersTray()
        {
            string folder = PlugInBuilder.NewFolder();
            bool moveEnabled = true;
            Run(driver, SamplerTest("InjectorSteps", Sampler, folder), folder, form =>
            {
                var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.ALSInjectorStepsUI>(form);
                // the sampler holds one tray of 100 vials on its left
                All(screen).OfType<TextBox>().Single(t => t.Name == "mLocationTextBox").Text = "150";
                moveEnabled = All(screen).OfType<Button>().Single(b => b.Name == "mMoveButton").Enabled;
            });

            Assert.False(moveEnabled);
        }

        [Fact]
        public void InjectorStepsToolShowsTheOpenBedSamplersScreenAndCarriesOutItsSteps()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009") { ArmPosition = "2,1" };
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                Run(hathiDriver, SamplerTest("InjectorSteps", "G7169A:DEAAC00009", folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.HathiSingleAndInjectorStepsUI>(form);
                    // the injection valve to bypass, then the arm home
                    RadioButton bypass = All(screen).OfType<RadioButton>().Single(b => b.Name == "fcValveWasteBypassRadioButton");
                    TestSetRunTests.WaitFor(() => bypass.Enabled, 10);
                    bypass.PerformClick();
                    TestSetRunTests.WaitFor(() => hathi.FlowPath == 2, 10);
                    All(screen).OfType<Button>().Single(b => b.Name == "mHomeButton").PerformClick();
                    // the screen logs each success (posted, then invoked on this thread); the run ends once both are
                    // in, else a late one would wait for ever on this thread, and every post after it
                    ListView log = All(All(screen).OfType<Agilent.LabDeviceToolkit.LC.Samplers.DeviceLogViewer>().Single()).OfType<ListView>().Single();
                    TestSetRunTests.WaitFor(() => log.Items.Cast<ListViewItem>().Count(i => i.SubItems[2].Text == "Device Reply Accepted") == 2, 10);
                });
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }

            Assert.Equal("0,1", hathi.ArmPosition);
            Assert.Equal(new[] { "VALVE:BYPASS", "SERVICE:NEEDLE:TO:HOME" }, hathi.Received.Where(c => !c.EndsWith("?")).ToArray());
        }

        [Fact]
        public void InjectorStepsToolOfAnOpenBedSamplerShowsItsSampleButtonAgainWhenTheDrawFails()
        {
            // the arm over vial A1 of a rack of vials in drawer 1
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009") { ArmPosition = "1,1,1,1,1,1,1,0,0" };
            hathi.BedUnits.Clear();
            hathi.BedUnits.Add("1,1,1,1,1,1,6,9,2000,Vial");
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                Run(hathiDriver, SamplerTest("InjectorSteps", "G7169A:DEAAC00009", folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.HathiSingleAndInjectorStepsUI>(form);
                    Button sample = All(screen).OfType<Button>().Single(b => b.Name == "mSampleButton");
                    All(screen).OfType<NumericTextBox>().Single(c => c.Name == "volumeTextBox").Text = "5";
                    TestSetRunTests.WaitFor(() => sample.Enabled, 10);
                    // the arm's position then comes back empty, so the draw fails on reading it
                    hathi.ArmPosition = "";
                    sample.PerformClick();
                    ListView log = All(All(screen).OfType<Agilent.LabDeviceToolkit.LC.Samplers.DeviceLogViewer>().Single()).OfType<ListView>().Single();
                    TestSetRunTests.WaitFor(() => sample.Visible && log.Items.Cast<ListViewItem>().Any(i => i.SubItems[2].Text == "Device Error"), 10);
                });
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void OpenBedSamplersBedLocationKeepsTheChosenRackWhenTheBedIsReadAgain()
        {
            // drawer 1 holds vials in rack 1 and a well plate in rack 2, each rack one unit
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009");
            hathi.BedUnits.Clear();
            hathi.BedUnits.Add("1,1,1,1,1,1,6,9,2000,Vial");
            hathi.BedUnits.Add("1,2,1,1,1,1,8,12,500,Well");
            standIn.Modules.Add(hathi);
            var bedDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(bedDriver.Connection.Connect());
            int shown = 0, kept = 0;
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var selector = new Agilent.LabDeviceToolkit.LC.Samplers.HathiBedLocationSelector())
                    {
                        form.Controls.Add(selector);
                        form.Show();
                        // the first rack is chosen, then the bed is read again (as the injector steps screen does)
                        selector.Device = new Agilent.LabDeviceToolkit.LC.Samplers.HathiDevice(bedDriver, bedDriver.Modules.Single(m => m.ModuleType == hathi.Type));
                        shown = selector.SelectedUnit.Rack;
                        selector.UpdateUnitConfiguration();
                        kept = selector.SelectedUnit.Rack;
                    }
                });
            }
            finally
            {
                bedDriver.Connection.Disconnect();
            }

            Assert.Equal(1, shown);
            Assert.Equal(1, kept);
        }

        [Fact]
        public void OpenBedSamplerThatRefusesTheNewerBedListingStillGivesItsUnitConfiguration()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009") { ListsBedLocations2 = false };
            standIn.Modules.Add(hathi);
            var bedDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(bedDriver.Connection.Connect());
            try
            {
                using (var device = new Agilent.LabDeviceToolkit.LC.Samplers.HathiDevice(bedDriver, bedDriver.Modules.Single(m => m.ModuleType == hathi.Type)))
                    Assert.NotNull(device.GetUnitConfiguration2().ConfigurationData);
            }
            finally
            {
                bedDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void InjectorStepsToolOfAMultisamplerDrawsFromTheReferenceVialAndEndsDone()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            var houdiniDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(houdiniDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            TESTSET testSet = SamplerTest("InjectorSteps", "G7167B:DEAAC00007", folder);
            try
            {
                Run(houdiniDriver, testSet, folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.HoudiniInjectorStepsUI>(form);
                    // the size of the program's window (Mono's list view cannot scroll to an entry in a list too small to show one)
                    form.Size = new System.Drawing.Size(1280, 800);
                    Application.DoEvents();
                    // 5 µl from column 3 of the reference vial with the needle the sampler holds
                    All(screen).OfType<Agilent.LabDeviceToolkit.LC.Samplers.NumberComboBox>().Single(c => c.Name == "targetComboBox").SelectedIndex = 1;
                    All(screen).OfType<NumericTextBox>().Single(c => c.Name == "columnTextBox").Text = "3";
                    All(screen).OfType<NumericTextBox>().Single(c => c.Name == "volumeTextBox").Text = "5";
                    All(screen).OfType<Button>().Single(b => b.Name == "mDrawButton").PerformClick();
                    TestSetRunTests.WaitFor(() => multisampler.MeterPosition == 5, 10);
                    // the screen logs the draw's success (posted, then invoked on this thread); the run ends once it is
                    // in, else the post loop would wait for ever on this thread once it has ended, and every post after it
                    ListView log = All(All(screen).OfType<Agilent.LabDeviceToolkit.LC.Samplers.DeviceLogViewer>().Single()).OfType<ListView>().Single();
                    TestSetRunTests.WaitFor(() => log.Items.Cast<ListViewItem>().Any(i => i.SubItems[2].Text == "Device Reply Accepted"), 10);
                    // Back: the program asks the run whether it can stop, and the run is done
                    Assert.True(All(form).OfType<UIApplication>().Single().CanStopTestRun());
                    Assert.Equal(TESTSTATUS.Done, testSet.Tests[0].RESULTS.Last().TESTSTATUS);
                });
            }
            finally
            {
                houdiniDriver.Connection.Disconnect();
            }

            Assert.Equal(new[] { 0, 1, 1, 0, 3 }, multisampler.NeedlePosition);
        }

        [Fact]
        public void NeedleHeightMeasurementOfAMultisamplerThatCannotTellItsVerticalModeRestoresNone()
        {
            // the stand-in's multisampler refuses NEEDLE:VMODE?, so the mode saved before a
            // measurement is unknown and none is written back after it
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            var houdiniDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(houdiniDriver.Connection.Connect());
            try
            {
                using (var device = new Agilent.LabDeviceToolkit.LC.Samplers.HoudiniDevice(houdiniDriver, houdiniDriver.Modules.Single(m => m.ModuleType == multisampler.Type)))
                {
                    Agilent.LabDeviceToolkit.LC.LCDeviceBase.DeviceBoolean previousVMode;
                    LCReplyData reply = device.GetVMode(false, out previousVMode);
                    Assert.False(reply.IsAcceptedCommand);
                    Assert.Equal(Agilent.LabDeviceToolkit.LC.LCDeviceBase.DeviceBoolean.Undefined, previousVMode);
                }
            }
            finally
            {
                houdiniDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void NeedleHeightControlSwitchesTheSignalMonitorOffWhenItsDeviceGoes()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            var houdiniDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(houdiniDriver.Connection.Connect());
            try
            {
                UIThread.Run(() =>
                {
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.HoudiniMeasureNeedleHeightPositionControl())
                    using (var device = new Agilent.LabDeviceToolkit.LC.Samplers.HoudiniDevice(houdiniDriver, houdiniDriver.Modules.Single(m => m.ModuleType == multisampler.Type)))
                    {
                        // the z-axis signal streams, as during a measurement with the signal shown
                        Assert.True(houdiniDriver.OpenChannel(device.Module, "RDSIGMON"));
                        Assert.True(device.SendCommandSynchronously("RAWD:SIGMON 1").IsAcceptedCommand);
                        control.Device = device;
                        control.Device = null;
                    }
                });
            }
            finally
            {
                houdiniDriver.Connection.Disconnect();
            }

            Assert.False(multisampler.SignalMonitorOn);
        }

        [Fact]
        public void OpenBedSamplersNeedleHeightControlLetsGoOfASamplerWithoutAFractionCollector()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009");
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            try
            {
                UIThread.Run(() =>
                {
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.HathiMeasureNeedleHeightPositionControl())
                    {
                        control.Device = new Agilent.LabDeviceToolkit.LC.Samplers.HathiDevice(hathiDriver, hathiDriver.Modules.Single(m => m.ModuleType == hathi.Type));
                        control.Device = null;
                    }
                });
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void MaintenancePositionsToolChangesTheNeedleOfAnOpenBedSampler()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009");
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                Run(hathiDriver, SamplerTest("MaintenancePositions", "G7169A:DEAAC00009", folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.HathiMaintenancePositionsUI>(form);
                    All(screen).OfType<ComboBox>().Single(c => c.Name == "changeNeedleComboBox").SelectedIndex = 1;
                    Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                    CheckBox confirmation = All(screen).OfType<CheckBox>().Single(c => c.Name == "confirmationCheckBox");
                    // start: the arm to waste; next: to where the needle is changed (tubing closed); next: home (tubing open)
                    foreach (string position in new[] { "2,1", "10,1", "0,1" })
                    {
                        // the operator confirms what the hint asks for (the needle's tubing is empty)
                        TestSetRunTests.WaitFor(() => start.Enabled || (confirmation.Visible && !confirmation.Checked), 20);
                        if (!start.Enabled)
                            confirmation.Checked = true;
                        TestSetRunTests.WaitFor(() => start.Enabled, 20);
                        start.PerformClick();
                        TestSetRunTests.WaitFor(() => hathi.ArmPosition == position, 20);
                        Assert.Equal(position != "10,1", hathi.NeedleTubingOpen);
                    }
                    // the change of the needle, the only step, is done
                    var steps = (Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureSteps)typeof(Agilent.LabDeviceToolkit.LC.TaskList.TaskListUI)
                        .GetField("procedureSteps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
                    TestSetRunTests.WaitFor(() => steps[0].State == Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState.OK, 20);
                    Assert.False(steps.IsAnyStepPending);
                });
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }

            Assert.Equal(new[] { "SERVICE:NEEDLE:TO:WASTE", "SERVICE:TUBING 0", "SERVICE:NEEDLE:TO:SERVICE", "SERVICE:TUBING 1", "SERVICE:NEEDLE:TO:HOME" }, hathi.Received.Where(c => c.StartsWith("SERVICE:")).ToArray());
        }

        /// <summary>The modal dialog shown on this thread (the last one opened).</summary>
        private static Form Dialog()
        {
            return Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible && !f.InvokeRequired);
        }

        /// <summary>The steps of a task list screen.</summary>
        private static Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureSteps Steps(Control screen)
        {
            return (Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureSteps)typeof(Agilent.LabDeviceToolkit.LC.TaskList.TaskListUI)
                .GetField("procedureSteps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
        }

        [Fact]
        public void ArmAdjustmentMeasuresTheEndDrawersStoresTheArmsTiltAndShowsTheWashersForEachScrew()
        {
            // the arm leans 0.5 degrees about its axis and stands 3.02 mm off across; the sampler holds no calibration yet
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009") { ArmPhi = -0.5, ArmOffsetY = 3.02 };
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            Agilent.LabDeviceToolkit.LC.Samplers.HathiAutoReferencingConfigUI.CalibrationKindType kind = 0;
            string steps = null, washers = null;
            RESULT result;
            try
            {
                result = Run(hathiDriver, SamplerTest("HathiArmAdjustment", "G7169A:DEAAC00009", folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.HathiAutoReferencingUI>(form);
                    // Start, then Next wherever a step waits for the operator (drawer 1 and 3 prepared, values to store)
                    steps = RunSteps(screen);
                },
                    // the arm adjustment calibrates with tubes only
                    Tuple.Create<string, Action>("ConfigUIForm", () =>
                    {
                        kind = All(Dialog()).OfType<Agilent.LabDeviceToolkit.LC.Samplers.HathiAutoReferencingConfigUI>().Single().CalibrationKind;
                        ((Button)Dialog().AcceptButton).PerformClick();
                    }),
                    Tuple.Create<string, Action>("The arm adjustment runs an auto referencing", () => Dialog().DialogResult = DialogResult.OK),
                    // the existing washers are removed
                    Tuple.Create<string, Action>("HathiArmAdjustmentPreparationForm", () => Dialog().DialogResult = DialogResult.Yes),
                    Tuple.Create<string, Action>("HathiArmAdjustmenDialog", () =>
                    {
                        washers = string.Join(" ", All(Dialog()).OfType<Label>().Where(l => l.Visible).Select(l => l.Text));
                        Dialog().DialogResult = DialogResult.OK;
                    }),
                    Tuple.Create<string, Action>("Run a complete auto referencing after the arm adjustment", () => Dialog().DialogResult = DialogResult.OK));
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }

            Assert.Equal(Agilent.LabDeviceToolkit.LC.Samplers.HathiAutoReferencingConfigUI.CalibrationKindType.TubesOnly, kind);
            Assert.Equal("OK,OK,OK,OK,OK,OK,OK,OK,OK", steps);
            // the washers to put under each screw: the tilt found lifts the north-east and south-east screws
            // (44 mm * sin 0.5 degrees), the offset the north-east and north-west ones (140 mm * tan asin(3.02 / 302 mm))
            Assert.Equal(" 9 x Washer 0.2 mm 7 x Washer 0.2 mm 2 x Washer 0.2 mm  --- ", washers);
            Assert.Equal(1.784, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "Adjustment Value for NorthEast").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(0.384, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "Adjustment Value for SouthEast").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(-0.5, hathi.StoredPhi);
            Assert.Equal(3.02, hathi.StoredOffsetY);
            Assert.False(hathi.RobotServiceMode);
            Assert.Equal(new[] { "ROBOT:HOME", "ROBOT:SERVICE:ON", "ROBOT:SERVICE:CALIB:ZERO", "ROBOT:SERVICE:MEASURE 1", "ROBOT:SERVICE:MEASURE 3", "ROBOT:SERVICE:CALIB:STORE", "ROBOT:SERVICE:OFF" },
                hathi.Received.Where(c => c.StartsWith("ROBOT")).ToArray());
        }

        /// <summary>Clicks Start, then Next wherever a step of the task list screen waits for the operator, until no step is pending; returns the steps' states.</summary>
        private static string RunSteps(Control screen)
        {
            var procedure = Steps(screen);
            Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
            TestSetRunTests.WaitFor(() => start.Enabled, 20);
            start.PerformClick();
            while (procedure.IsAnyStepPending)
            {
                TestSetRunTests.WaitFor(() => !procedure.IsAnyStepPending || (start.Enabled && procedure.CurrentStep.State == Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView.ViewState.UserInteraction), 20);
                if (procedure.IsAnyStepPending)
                    start.PerformClick();
            }
            var states = new System.Collections.Generic.List<string>();
            for (int i = 0; procedure[i] != null; i++)
                states.Add(procedure[i].State.ToString());
            return string.Join(",", states);
        }

        [Fact]
        public void NeedleCalibrationOfAnOpenBedFractionCollectorMeasuresItsThreeDrawersWithTubesAndStoresTheCalibration()
        {
            // a fraction collector of the family, without a sampler: it calibrates with tubes only
            var collector = new HathiSamplerModule(standIn, "G7159B", "DEAAF00011") { ArmPhi = 0.2, ArmOffsetY = -1.5 };
            collector.Racks[Tuple.Create(2, 1)] = Tuple.Create("TUBES_16MM", "R2001");
            collector.Racks[Tuple.Create(2, 3)] = Tuple.Create("TUBES_16MM", "R2003");
            standIn.Modules.Add(collector);
            var collectorDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(collectorDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            string steps = null;
            RESULT result;
            try
            {
                result = Run(collectorDriver, SamplerTest("HathiNeedleCalibration", "G7159B:DEAAF00011", folder), folder,
                    form => steps = RunSteps(Screen<Agilent.LabDeviceToolkit.LC.Samplers.HathiAutoReferencingUI>(form)),
                    Tuple.Create<string, Action>("ConfigUIForm", () => ((Button)Dialog().AcceptButton).PerformClick()));
            }
            finally
            {
                collectorDriver.Connection.Disconnect();
            }

            // service mode, each drawer prepared and measured, the values stored, service mode left
            Assert.Equal("OK,OK,OK,OK,OK,OK,OK,OK,OK", steps);
            Assert.Equal(new[] { "ROBOT:HOME", "ROBOT:SERVICE:ON", "ROBOT:SERVICE:CALIB:ZERO", "ROBOT:SERVICE:MEASURE 1", "ROBOT:SERVICE:MEASURE 2", "ROBOT:SERVICE:MEASURE 3", "ROBOT:SERVICE:CALIB:STORE", "ROBOT:SERVICE:OFF" },
                collector.Received.Where(c => c.StartsWith("ROBOT")).ToArray());
            Assert.Equal(0.2, collector.StoredPhi);
            Assert.Equal(-1.5, collector.StoredOffsetY);
            Assert.False(collector.RobotServiceMode);
            // the result tells the calibration's state before (nothing measured) and after
            Assert.Equal("[DRAWER1,NOT MEASURED]\n[DRAWER2,NOT MEASURED]\n[DRAWER3,NOT MEASURED]", result.NAMEDVALUES.Single(v => v.NAME == "Calibration state before the calibration").NAMEDVALUE_VALUE);
            Assert.Equal("[DRAWER1,MEASURED]\n[DRAWER2,MEASURED]\n[DRAWER3,MEASURED]", result.NAMEDVALUES.Single(v => v.NAME == "Calibration state after the calibration").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void NeedleCalibrationOfAnOpenBedSamplerIsLeftToServiceEngineers()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009");
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            bool warned = false, shown = true;
            try
            {
                // the program runs at no product level: the screen warns and hides itself
                Run(hathiDriver, SamplerTest("HathiNeedleCalibration", "G7169A:DEAAC00009", folder), folder, form =>
                {
                    TestSetRunTests.WaitFor(() => warned, 30);
                    TestSetRunTests.WaitFor(() => !(shown = All(form).OfType<Agilent.LabDeviceToolkit.LC.Samplers.HathiAutoReferencingUI>().Single().Visible), 10);
                },
                    Tuple.Create<string, Action>("Only a service engineer may run this procedure on this module.", () =>
                    {
                        warned = true;
                        Dialog().DialogResult = DialogResult.OK;
                    }));
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }

            Assert.False(shown);
            Assert.DoesNotContain(hathi.Received, c => c.StartsWith("ROBOT"));
        }

        [Fact]
        public void MaintenancePositionsToolReplacesTheMeteringPumpOfAnOpenBedSamplerAndResetsItsCounter()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009");
            hathi.Counters["METERINGPUMP"] = 1234;
            standIn.Modules.Add(hathi);
            var hathiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hathiDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            string offered = null, steps = null;
            RESULT result;
            try
            {
                result = Run(hathiDriver, SamplerTest("MaintenancePositions", "G7169A:DEAAC00009", folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.HathiMaintenancePositionsUI>(form);
                    var procedure = Steps(screen);
                    All(screen).OfType<ComboBox>().Single(c => c.Name == "dienerPumpComboBox").SelectedIndex = 1;
                    Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                    // start: the hint to replace the pump; next: it is replaced, its counter is reset
                    TestSetRunTests.WaitFor(() => start.Enabled, 20);
                    start.PerformClick();
                    TestSetRunTests.WaitFor(() => start.Enabled, 20);
                    start.PerformClick();
                    TestSetRunTests.WaitFor(() => !procedure.IsAnyStepPending, 20);
                    steps = procedure[0].State + "," + procedure[1].State;
                },
                    // the counter of the replaced pump is offered for reset
                    Tuple.Create<string, Action>("EMFCounterDialog", () =>
                    {
                        offered = string.Join(",", All(Dialog()).OfType<CheckedListBox>().Single().CheckedItems.Cast<object>());
                        All(Dialog()).OfType<Button>().Single(b => b.Name == "resetButton").PerformClick();
                    }));
            }
            finally
            {
                hathiDriver.Connection.Disconnect();
            }

            Assert.Equal("OK,OK", steps);
            Assert.Equal("METERINGPUMP", offered);
            Assert.Equal(0, hathi.Counters["METERINGPUMP"]);
            // the result tells the counter's value before the reset
            Assert.Equal("Reset (old value 1234)", result.NAMEDVALUES.Single(v => v.NAME.StartsWith("Counter ")).NAMEDVALUE_VALUE);
        }

        [Fact]
        public void MaintenancePositionsToolShowsTheSamplersScreenAndResetsTheSampler()
        {
            string folder = PlugInBuilder.NewFolder();
            Run(driver, SamplerTest("MaintenancePositions", Sampler, folder), folder, form =>
            {
                var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.ALSMaintenancePositionsUI>(form);
                // the reset is sent on the screen's thread: the buttons are enabled again when the click returns
                Button reset = All(screen).OfType<Button>().Single(b => b.Name == "mResetButton");
                TestSetRunTests.WaitFor(() => reset.Enabled, 10);
                reset.PerformClick();
                Assert.Equal("Ready", All(screen).Single(t => t.Name == "mStatusTextBox").Text);
            });

            Assert.Contains("RSET", sampler.Received);
        }

        /// <summary>Park arm, Arm home, Change needle start and end on a maintenance positions screen; returns the status each ends with.</summary>
        private static string[] MaintenanceMoves(Control screen)
        {
            Func<string, Button> button = name => All(screen).OfType<Button>().Single(b => b.Name == name);
            Control status = All(screen).Single(t => t.Name == "mStatusTextBox");
            // the end of a needle change is offered only once it has started
            TestSetRunTests.WaitFor(() => button("mParkArmButton").Enabled, 10);
            Assert.False(button("mChangeNeedleEndButton").Enabled);
            return new[] { "mParkArmButton", "mArmHomeButton", "mChangeNeedleStartButton", "mChangeNeedleEndButton" }.Select(name =>
            {
                button(name).PerformClick();
                Assert.Equal(name == "mChangeNeedleStartButton", button("mChangeNeedleEndButton").Enabled && !button("mArmHomeButton").Enabled);
                return status.Text;
            }).ToArray();
        }

        [Fact]
        public void MaintenancePositionsToolParksAndHomesTheAutosamplersArmAndTakesItsNeedleOutForTheChange()
        {
            string folder = PlugInBuilder.NewFolder();
            string[] shown = null;
            RESULT result = Run(driver, SamplerTest("MaintenancePositions", Sampler, folder), folder, form =>
            {
                shown = MaintenanceMoves(Screen<Agilent.LabDeviceToolkit.LC.Samplers.ALSMaintenancePositionsUI>(form));
                // the operator closes the tool: the program first asks it whether it can stop
                Assert.True(form.Controls.OfType<UIApplication>().Single().CanStopTestRun());
            });

            Assert.Equal(new[] { "Ready", "Ready", "Ready", "Ready" }, shown);
            Assert.Equal(new[] { "TRAY:PARK", "TRAY:HOME", "NDLE 0,0,2,1", "NDLE 1,0,0" }, sampler.Received.Where(c => c.StartsWith("TRAY:") || c.StartsWith("NDLE")).ToArray());
            Assert.Equal(1, sampler.Needle);
            // each move and how it ended is in the tool's log
            Assert.Equal(string.Concat(new[] { "Park arm", "Arm home", "Change needle start", "Change needle end" }.Select(b => b + " - Ready" + Environment.NewLine)),
                result.NAMEDVALUES.Single(v => v.NAME == "Log").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void MaintenancePositionsToolMovesTheArmAndChangesTheNeedleOfAWellPlateSampler()
        {
            var wps = new AutosamplerModule(standIn, "G1367E", "DEAAC00031");
            standIn.Modules.Add(wps);
            var wpsDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(wpsDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            string[] shown = null;
            try
            {
                Run(wpsDriver, SamplerTest("MaintenancePositions", "G1367E:DEAAC00031", folder), folder,
                    form => shown = MaintenanceMoves(Screen<Agilent.LabDeviceToolkit.LC.Samplers.WPSMaintenancePositionsUI>(form)));
            }
            finally
            {
                wpsDriver.Connection.Disconnect();
            }

            Assert.Equal(new[] { "Ready", "Ready", "Ready", "Ready" }, shown);
            Assert.Equal(new[] { "TRAY:PARK", "TRAY:HOME", "CNON", "CNOF" }, wps.Received.Where(c => c.StartsWith("TRAY:") || c.StartsWith("CN")).ToArray());
            Assert.False(wps.NeedleChange);
        }

        [Fact]
        public void MaintenancePositionsToolMovesNothingWhileTheSamplersDoorIsOpen()
        {
            string folder = PlugInBuilder.NewFolder();
            string shown = null;
            RESULT result = Run(driver, SamplerTest("MaintenancePositions", Sampler, folder), folder, form =>
            {
                var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.ALSMaintenancePositionsUI>(form);
                // the operator opens the door, then asks for the park position
                sampler.OpenDoor();
                LC1100Module module = driver.Modules.Single(m => m.ModuleType == "G1329B");
                TestSetRunTests.WaitFor(() => driver.LookupStateMachine(module, "Door")?.CodeNumber == 4030, 10);
                All(screen).OfType<Button>().Single(b => b.Name == "mParkArmButton").PerformClick();
                shown = All(screen).Single(t => t.Name == "mStatusTextBox").Text;
                Assert.True(form.Controls.OfType<UIApplication>().Single().CanStopTestRun());
            });

            Assert.Equal("The door is open.", shown);
            Assert.DoesNotContain("TRAY:PARK", sampler.Received);
            Assert.Equal("Park arm - The door is open." + Environment.NewLine, result.NAMEDVALUES.Single(v => v.NAME == "Log").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void BarcodeReaderImageDownloadFetchesTheImageOverTelnetAndFtp()
        {
            // A multisampler with a barcode reader; the LAN card's telnet and FTP services on their own
            // (fixed) ports, on a loopback address of this run's own, as other runs may serve them at once.
            var random = new Random();
            var address = new IPAddress(new byte[] { 127, (byte)random.Next(1, 255), (byte)random.Next(0, 256), (byte)random.Next(2, 255) });
            using (var standIn = new StandInServer(address, 0, 23))
            using (var ftp = new FtpService(standIn, address, 21))
            {
                var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
                byte[] image = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();
                multisampler.Images["/tmp/diag/hotel/floor_1/room_2/bottom/scan_1.png"] = image;
                standIn.Modules[1] = multisampler;
                standIn.Start();
                ftp.Start();
                var bcrDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = address + ":" + standIn.Port } };
                Assert.True(bcrDriver.Connection.Connect());
                string folder = PlugInBuilder.NewFolder();
                string target = PlugInBuilder.NewFolder();
                try
                {
                    Run(bcrDriver, SamplerTest("BCRImageDownloadTool", "G7167B:DEAAC00007", folder), folder, form =>
                    {
                        var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.BCRImageDownloadToolUI>(form);
                        All(screen).OfType<TextBox>().Single(t => t.Name == "targetFolderTextBox").Text = target;
                        ListView locations = All(screen).OfType<ListView>().Single(l => l.Name == "locationsListView");
                        TestSetRunTests.WaitFor(() => locations.CheckedItems.Count == 1, 10);
                        Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                        start.PerformClick();
                        // The first chunk's wait runs on the UI thread while the reader's events log there: it ends by its timeout (60 s).
                        TestSetRunTests.WaitFor(() => start.Visible && Directory.GetFiles(target, "scan_1.png", SearchOption.AllDirectories).Length == 1, 90);
                    });
                }
                finally
                {
                    bcrDriver.Connection.Disconnect();
                }

                // saved under the run's folder as the reader's path below its hotel folder
                string saved = Directory.GetFiles(target, "scan_1.png", SearchOption.AllDirectories).Single();
                Assert.EndsWith(Path.Combine("floor_1", "room_2", "bottom", "scan_1.png"), saved);
                Assert.Equal(image, File.ReadAllBytes(saved));
                Assert.Equal(3, multisampler.Received.Count(c => c.StartsWith("~BCR:IMG:LOAD:FS \"")));
            }
        }
    
        [Fact]
        public void MultisamplerPrimeControlShowsAndSetsTheSamplersPrimeSolvents()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            var primeDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(primeDriver.Connection.Connect());
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniPrimeConfig())
                    {
                        form.Controls.Add(control);
                        form.Show();
                        // as a control screen hosts a custom control: driver, module, setpoints sent to the module
                        var custom = (Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.IControlScreenCustomControl)control;
                        LC1100Module module = primeDriver.Modules.Single(m => m.ModuleType == "G7167B");
                        custom.Instrument = primeDriver;
                        custom.Item = module;
                        custom.SendSetpoint += (s, e) => { e.ReplyData = primeDriver.Send(module, e.Instruction); };
                        custom.PerformQuerySetpoint();

                        var solvents = All(control).OfType<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniPrimeConfigSolvent>().OrderBy(c => c.Name).ToList();
                        Assert.Equal(new[] { 1, 30, 0, 0, 0, 0 }, solvents.SelectMany(c => new[] { c.Solvent, c.Time }).ToArray());
                        Button send = All(control).OfType<Button>().Single(b => b.Name == "sendButton");
                        Assert.False(send.Enabled);

                        solvents[2].Solvent = 2;
                        solvents[2].Time = 45;
                        Assert.True(send.Enabled);
                        send.PerformClick();
                        Assert.False(send.Enabled);
                    }
                });
            }
            finally
            {
                primeDriver.Connection.Disconnect();
            }
            Assert.Equal(new[] { 1, 30, 0, 0, 2, 45 }, multisampler.Prime);
            Assert.Equal("PRIME:SOLV 1,30,0,0,2,45", multisampler.Received.Single(c => c.StartsWith("PRIME:SOLV ")));
        }
    
        [Fact]
        public void MultisamplerPlateAndNeedleControlDetectsTheHotelAndAutoReferencesIt()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007") { Firmware = "D.07.38" };
            standIn.Modules.Add(multisampler);
            var hotelDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(hotelDriver.Connection.Connect());
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniPlateAndNeedleConfig())
                    {
                        form.Controls.Add(control);
                        form.Show();
                        var custom = (Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.IControlScreenCustomControl)control;
                        LC1100Module module = hotelDriver.Modules.Single(m => m.ModuleType == "G7167B");
                        custom.Instrument = hotelDriver;
                        custom.Item = module;
                        custom.SendSetpoint += (s, e) => { e.ReplyData = hotelDriver.Send(module, e.Instruction); };
                        custom.PerformQuerySetpoint();
                        // the dialog senses the hotel, auto references and closes itself
                        All(control).OfType<Button>().Single(b => b.Name == "detectHotelDrawerConfigurationButton").PerformClick();
                    }
                });
            }
            finally
            {
                hotelDriver.Connection.Disconnect();
            }
            Assert.True(multisampler.HotelSensed);
            Assert.Equal(new[] { "HOTEL:SENSE", "SAMPLER:AUTOREF 1" }, multisampler.Received.Where(c => c.StartsWith("HOTEL") || c.StartsWith("SAMPLER:AUTOREF")).ToArray());
            Assert.Equal(0.12, multisampler.StoredOffsets["LOBBY"][0], 3);
            Assert.Equal(0, multisampler.NotReadyBits & (1 << 21));
        }

        [Fact]
        public void VialSamplerLoopCheckShowsAndSetsItsCapillariesAndRestoresThemOnClose()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009");
            standIn.Modules.Add(vialSampler);
            var loopDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(loopDriver.Connection.Connect());
            string[] chosen = null;
            try
            {
                UIThread.Run(() =>
                {
                    LC1100Module module = loopDriver.Modules.Single(m => m.ModuleType == "G7129B");
                    // the maintenance screen's check of the loop: the dialog with the sampler's capillary configuration
                    using (var dialog = new Agilent.LabDeviceToolkit.LC.Samplers.MosquitoCheckLoopConfigDialog(loopDriver, module))
                    using (var okBox = new Timer { Interval = 100 })
                    {
                        dialog.Show();
                        Func<string, ComboBox> comboBox = name => All(dialog).OfType<ComboBox>().Single(c => c.Name == name);
                        Assert.StartsWith("Seat capillary 0.12 mm", comboBox("seatCapillaryComboBox").Text);
                        Assert.StartsWith("Sample loop 20 ul", comboBox("loopCapillaryComboBox").Text);
                        Button send = All(dialog).OfType<Button>().Single(b => b.Name == "sendButton");
                        Assert.False(send.Enabled);

                        comboBox("loopCapillaryComboBox").SelectedIndex = 1;
                        send.PerformClick();
                        chosen = vialSampler.Installed.ToArray();
                        Assert.False(dialog.IsErrorOccured);
                        Assert.Single(dialog.Messages);

                        // closing puts the capillaries found first back and says so
                        okBox.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Modal).ToList().ForEach(f => f.Close());
                        okBox.Start();
                        All(dialog).OfType<Button>().Single(b => b.Name == "closeButton").PerformClick();
                    }
                });
            }
            finally
            {
                loopDriver.Connection.Disconnect();
            }
            Assert.Equal(new[] { "G7129-87017", "G7129-60600" }, chosen);
            Assert.Equal(new[] { "G7129-87017", "G7129-60500" }, vialSampler.Installed);
            Assert.Equal(new[] { "METER:CAP \"G7129-87017\",\"G7129-60600\"", "METER:CAP \"G7129-87017\",\"G7129-60500\"" }, vialSampler.Received.Where(c => c.StartsWith("METER:CAP ")).ToArray());
        }

        [Fact]
        public void AutomationInterfaceToolMovesThePlateAndTheSideDoorOfItsSampler()
        {
            using (var aiStandIn = new StandInServer(IPAddress.Loopback, 0, 0))
            {
                var aiSampler = new AutosamplerModule(aiStandIn, "G1329B", "DEAAC00002") { Options = "AI", AutomationInterfaceSerial = "DEAAE00005" };
                aiStandIn.Modules[1] = aiSampler;
                aiStandIn.Modules.Add(new AutomationInterfaceModule(aiStandIn, "G2254A", "DEAAE00005"));
                aiStandIn.Start();
                var aiDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + aiStandIn.Port } };
                Assert.True(aiDriver.Connection.Connect());
                string folder = PlugInBuilder.NewFolder();
                try
                {
                    Run(aiDriver, SamplerTest("AutomationInterfaceTest", "G2254A:DEAAE00005", folder), folder, form =>
                    {
                        var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.AutomationInterfaceTestUI>(form);
                        Func<string, Button> button = name => All(screen).OfType<Button>().Single(b => b.Name == name);
                        // the plate is out and the side door closed: only moving in and opening are offered
                        Assert.True(button("MovePlateInButton").Enabled && button("OpenSidedoorButton").Enabled);
                        Assert.False(button("EjectPlateButton").Enabled || button("CloseSidedoorButton").Enabled);
                        button("MovePlateInButton").PerformClick();
                        Assert.True(aiSampler.PlateIn);
                        Assert.True(button("EjectPlateButton").Enabled);
                        button("OpenSidedoorButton").PerformClick();
                        Assert.True(aiSampler.SideDoorOpen);
                        Assert.True(button("CloseSidedoorButton").Enabled);
                        Assert.Equal("Ready", All(screen).OfType<TextBox>().Single(t => t.Name == "mStatusTextBox").Text);
                    });
                }
                finally
                {
                    aiDriver.Connection.Disconnect();
                }
                Assert.Equal(new[] { "MAMI:PLTE 1", "MAMI:DOOR 1" }, aiSampler.Received.Where(c => c.StartsWith("MAMI:") && !c.Contains("?")).ToArray());
            }
        }
    
        [Fact]
        public void MultisamplerMultiWashControlShowsAndSetsTheSamplersNeedleWash()
        {
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00007");
            standIn.Modules.Add(multisampler);
            var washDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(washDriver.Connection.Connect());
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniMultiWashConfig())
                    {
                        form.Controls.Add(control);
                        form.Show();
                        var custom = (Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.IControlScreenCustomControl)control;
                        LC1100Module module = washDriver.Modules.Single(m => m.ModuleType == "G7167B");
                        custom.Instrument = washDriver;
                        custom.Item = module;
                        custom.SendSetpoint += (s, e) => { e.ReplyData = washDriver.Send(module, e.Instruction); };
                        custom.PerformQuerySetpoint();

                        var solvent2 = All(control).OfType<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniMultiWashConfigSolvent>().Single(c => c.Name == "controlScreenHoudiniMultiWashConfigSolvent2");
                        Assert.Equal(new object[] { 2, 20, 0, 1, "ACN" }, new object[] { solvent2.Channel, solvent2.Time, solvent2.SeatBackFlush, solvent2.NeedleWashAtFlushPort, solvent2.SolventName });
                        solvent2.Time = 35;
                        solvent2.SolventName = "MeOH";
                        Button send = All(control).OfType<Button>().Single(b => b.Name == "sendButton");
                        Assert.True(send.Enabled);
                        send.PerformClick();
                    }
                });
            }
            finally
            {
                washDriver.Connection.Disconnect();
            }
            Assert.Equal("1,10,1,0,\"Water\",2,35,0,1,\"MeOH\",0,0,0,0,\"\",1,1,0", multisampler.MultiWash);
        }
    }
}
