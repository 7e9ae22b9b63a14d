using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Linq;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LabEquipmentStandIn;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.CE
{
    /// <summary>
    /// The CE final-test steps (part 032) run by the test-set engine from the shipped test set
    /// G7101A.testset.xml, each after the test set's first test (which finds the CE module and its
    /// detector), against a CE module and detector of the LC module stand-in and the lab equipment
    /// stand-ins; dialogs are answered OK.
    /// </summary>
    public class G7101AFinalTestTests : IDisposable
    {
        private const string CEId = "G7150A:DEAAH00007";
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly CEModule ce;
        private readonly CEDetectorModule detector;
        private readonly IxteVexDevDrv driver;
        private readonly List<string> dialogs = new List<string>();
        private readonly List<IDisposable> equipment = new List<IDisposable>();

        public G7101AFinalTestTests()
        {
            ce = new CEModule(standIn, "G7150A", "DEAAH00007");
            detector = new CEDetectorModule(standIn, "G7151A", "DEAAH00008");
            standIn.Modules.Add(ce);
            standIn.Modules.Add(detector);
            standIn.Start();
            driver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(driver.Connection.Connect());
        }

        public void Dispose()
        {
            driver.Connection.Disconnect();
            standIn.Dispose();
            equipment.ForEach(e => e.Dispose());
        }

        /// <summary>The shipped test set with its first test and the test of this ID (as _1 and _2), values changed as given.</summary>
        private static TESTSET TestSetOf(string testId, params string[] values)
        {
            string folder = PlugInBuilder.NewFolder();
            XElement[] tests = XDocument.Load(Path.Combine(Bin, "G7101A.testset.xml")).Descendants("TEST")
                .Where(t => (string)t.Attribute("ID") == "_InitializeTestset" || (string)t.Attribute("ID") == testId).ToArray();
            for (int i = 0; i < tests.Length; i++)
            {
                tests[i].SetAttributeValue("ID", "_" + (i + 1));
                XElement lib = tests[i].Element("LIB").Element("LIBNAME");
                lib.Value = Path.Combine(Bin, lib.Value);
                tests[i].Element("TEST_SPECIFIC").Element("GENERAL").AddFirst(new XElement("MODULE_UID", CEId));
                for (int v = 0; v + 1 < values.Length; v += 2)
                    foreach (XElement value in tests[i].Descendants("VALUE").Where(e => (string)e.Element("NAME") == values[v]))
                        value.Element("VALUEVAL").Value = values[v + 1];
            }
            XElement testSet = new XElement("TESTSET", new XAttribute("NAME", "G7101A"),
                new XElement("RESULT_LOG_CONFIGURATION",
                    new XElement("RESULT_LOG_PATH", folder),
                    new XElement("RESULT_LOG_FILENAME", new XElement("FIXEDSTRING", "Run")),
                    new XElement("RESULT_LOG_EXTENSION", "lrs"),
                    new XElement("RESULT_LOG_SAVEMODE", "RESULT_SAVEMODE_RUN")),
                tests);
            string xmlFile = Path.Combine(folder, "TestSet.xml");
            testSet.Save(xmlFile);
            return TESTSET.DeSerializeTestsetXML(xmlFile);
        }

        /// <summary>Runs every test of the test set in order with the stand-in as the instrument; returns the last result of each.</summary>
        private RESULT[] Run(TESTSET testSet, int seconds = 60, Action<Form> whileRunning = null)
        {
            string folder = testSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_PATH;
            Globals.gAppConf = new AppConfiguration();
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            using (var form = new Form())
            using (var app = new UIApplication { Dock = DockStyle.Fill })
            {
                bool answering = true;
                var answer = new System.Threading.Thread(() => { while (answering) { AnswerDialogs(form); System.Threading.Thread.Sleep(100); } }) { IsBackground = true };
                answer.Start();
                form.Controls.Add(app);
                form.Show();
                bool initDone = false, runDone = false;
                app.InitDone += (s, e) => initDone = true;
                app.TestRunDone += (s, e) => runDone = true;
                try
                {
                    app.InitApplication(testSet, new[] { lc }, new object[] { devices });
                    TestSetRunTests.WaitFor(() => initDone, 30);
                    app.StartTestRun(Enumerable.Range(1, testSet.Tests.Length).ToList());
                    whileRunning?.Invoke(form);
                    TestSetRunTests.WaitFor(() => runDone, seconds);
                }
                finally
                {
                    // A run that did not end is stopped, so that no test of it runs on into the next one.
                    if (initDone && !runDone)
                    {
                        app.StopTestRun();
                        try { TestSetRunTests.WaitFor(() => runDone, 30); } catch (TimeoutException) { }
                    }
                    answering = false;
                    app.ExitApplication();
                }
            }
            return testSet.Tests.Select(t => t.RESULTS?.Last()).ToArray();
        }

        private readonly HashSet<Form> answered = new HashSet<Form>();

        private void AnswerDialogs(Form main)
        {
            Form[] open;
            try { open = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { return; }
            foreach (Form dialog in open.Where(f => f != main && f.Visible && f.IsHandleCreated && !answered.Contains(f)))
            {
                answered.Add(dialog);
                string text = dialog.GetType().Name + "|" + dialog.Text + "|" + string.Join("|", AllControls(dialog).Select(c => c.Text));
                lock (dialogs)
                    dialogs.Add(text);
                // The operator does what the dialog asks, then confirms it (unless the program closed it first).
                operatorAction?.Invoke(text);
                string input = typed;
                try
                {
                    dialog.BeginInvoke(new MethodInvoker(() =>
                    {
                        if (dialog.IsDisposed)
                            return;
                        if (input != null)
                            foreach (TextBox box in AllControls(dialog).OfType<TextBox>())
                                box.Text = input;
                        dialog.DialogResult = DialogResult.OK;
                        dialog.Close();
                    }));
                }
                catch (InvalidOperationException) { }
            }
        }

        /// <summary>What the operator types into a dialog's text boxes before confirming it.</summary>
        private string typed;

        /// <summary>What the operator does when a dialog with this text shows.</summary>
        private Action<string> operatorAction;

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        private static string Text(string key)
        {
            return new System.Resources.ResourceManager("G7101A.Resources.Strings", typeof(G7101A.InitializeTestset).Assembly).GetString(key);
        }

        private static string NamedValue(RESULT result, string name)
        {
            return result.NAMEDVALUES.Single(v => v.NAME == name).NAMEDVALUE_VALUE;
        }

        [Fact]
        public void FirstTestFailsWhenTheDetectorIsNotFound()
        {
            RESULT missing = Run(TestSetOf("_None", "RequiredDetectorModule", "G7117A"))[0];

            Assert.True(missing.TESTSTATUS == TESTSTATUS.Failed, missing.TESTSTATUS + ": " + missing.COMMENT);
            Assert.Equal(Text("ErrorFindingDevices"), missing.COMMENT);
        }

        [Fact]
        public void AmbientTemperatureIsReadFromTheNetworkSensorAndComparedWithTheInternalOne()
        {
            AmbientSensor sensor = new AmbientSensor(22.5);
            equipment.Add(sensor);
            ce.Ambient = 24;

            RESULT result = Run(TestSetOf("_CheckAmbientTemp", "ExtTempSensorPort", sensor.Port.ToString()))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal("22.50", NamedValue(result, Text("MeasuredAmbientTemperature")));
            Assert.Equal("-1.50", NamedValue(result, "ExternalInternaltTempSensorDifference"));
        }

        [Fact]
        public void AmbientTemperatureStepAbortsWhenTheSensorDoesNotAnswer()
        {
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int noSensor = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            RESULT silent = Run(TestSetOf("_CheckAmbientTemp", "ExtTempSensorPort", noSensor.ToString()))[1];

            Assert.True(silent.TESTSTATUS == TESTSTATUS.AbortedbySystem, silent.TESTSTATUS + ": " + silent.COMMENT);
            Assert.Equal(Text("FailedGetAmbientFromExternalSensor"), silent.COMMENT);
        }

        [Fact]
        public void VialSensorCheckMeasuresTheReferencePin()
        {
            RESULT passed = Run(TestSetOf("_VialSensorCheck"))[1];

            Assert.True(passed.TESTSTATUS == TESTSTATUS.Passed, passed.TESTSTATUS + ": " + passed.COMMENT);
            Assert.Equal("42.00", NamedValue(passed, Text("MeasuredRefPinWidth")));
        }

        [Fact]
        public void TrayVialPositioningMovesTheTrayToEveryPosition()
        {
            RESULT result = Run(TestSetOf("_TrayVialPositioning"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(50, ce.TrayPosition);
        }

        [Fact]
        public void ShipmentPreparationRunsItsCommandSequenceToItsFinishEvent()
        {
            RESULT result = Run(TestSetOf("_ShipmentPrepare"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal("The instrument is ready for shipment", result.COMMENT);
            Assert.Equal(0, ce.PressureControl);
            Assert.False(ce.Running);
        }

        [Fact]
        public void ReproducibilityPreparationAsksForTheCassetteAndBuildsTheSystemPressure()
        {
            RESULT result = Run(TestSetOf("_ReproPrepare"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Contains(dialogs, d => d.StartsWith("UIMessageDialog"));
            Assert.Equal(1, ce.PressureControl);
            Assert.True(ce.Pressure > 0.98 * CEModule.OperatingPressure);
            Assert.Equal(1, detector.Lamp);
        }

        [Fact]
        public void DetectorLampWarmsUpUntilItsOnTimeReachesTheLimit()
        {
            RESULT result = Run(TestSetOf("_DetectorWarmUpLamp"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(1, detector.Lamp);
            Assert.True(double.Parse(NamedValue(result, Text("ElapsedD2WarmupTime")), System.Globalization.CultureInfo.InvariantCulture) >= 2);
        }

        [Fact]
        public void SensorCalibrationZeroesThePressureSensorsWithTheBottlesOpen()
        {
            RESULT result = Run(TestSetOf("_IRPSensorCalibration"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.True(ce.SensorsCalibrated);
            Assert.Contains(dialogs, d => d.Contains(Text("PleaseOpenTheWasteAndElectrolyteBottle")));
        }

        [Fact]
        public void DoorSensorsSeeTheOperatorOpenAndCloseTheTopCoverAndTheTrayDoor()
        {
            List<string> seen = new List<string>();
            operatorAction = text =>
            {
                foreach (string key in new[] { "PleaseOpenTopCover", "PleaseCloseTopCover", "PleaseOpenTrayDoor", "PleaseCloseTrayDoor" })
                    if (text.Contains(Text(key)))
                    {
                        seen.Add(key);
                        if (key.EndsWith("TopCover"))
                            ce.TopCoverOpen = key.StartsWith("PleaseOpen");
                        else
                            ce.TrayDoorOpen = key.StartsWith("PleaseOpen");
                    }
            };

            RESULT result = Run(TestSetOf("_DoorSensors"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(new[] { "PleaseOpenTopCover", "PleaseCloseTopCover", "PleaseOpenTrayDoor", "PleaseCloseTrayDoor" }, seen);
            Assert.False(ce.TopCoverOpen || ce.TrayDoorOpen);
        }

        [Fact]
        public void CleanUpResetsBothModulesAndLeavesThePressureOn()
        {
            ce.Valves[3] = 1;

            RESULT result = Run(TestSetOf("_CleanUpSystem"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(0, ce.Valves[3]);
            Assert.Equal(1, ce.PressureControl);
        }
   
        [Fact]
        public void NeedleAlignmentMovesTheLifterWithTheTrayDoorOpenAndEndsOnceTheDoorIsClosedAgain()
        {
            operatorAction = text =>
            {
                if (text.Contains(Text("MakeSureTheTrayDoorIsClosed")))
                    ce.TrayDoorOpen = false;
            };
            int lifted = -1;

            RESULT result = Run(TestSetOf("_ElectrodeReplNeedleAlignment"), whileRunning: form =>
            {
                Control ui = null;
                TestSetRunTests.WaitFor(() => (ui = AllControls(form).FirstOrDefault(c => c.GetType().Name == "ElectrodeReplNeedleAlignmentUI")) != null, 30);
                Button align = AllControls(ui).OfType<Button>().Single(b => b.Name == "btnAlignPos");
                // The buttons wait for the operator to open the tray door.
                ce.TrayDoorOpen = true;
                TestSetRunTests.WaitFor(() => align.Enabled, 30);
                align.PerformClick();
                TestSetRunTests.WaitFor(() => ce.Lifters[1] != 0, 30);
                lifted = ce.Lifters[1];
                AllControls(ui).OfType<Button>().Single(b => b.Name == "btnDone").PerformClick();
            })[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(48, lifted);
            Assert.Equal(0, ce.Lifters[1]);
            Assert.False(ce.TrayDoorOpen);
        }
   
        [Fact]
        public void VacuumSystemIsReleasedBuiltHeldAndDroppedThroughTheEmptyValveAsItsMonitoredSignalShows()
        {
            RESULT result = Run(TestSetOf("_IRPVacuumSystem", "TimeForTightnessTest", "3"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The vacuum leaks 0.1 mbar/s while the system is sealed; the empty valve lets it rise by 2.5 % of it each 100 ms.
            Assert.InRange(double.Parse(NamedValue(result, Text("VacuumLeakRate")), System.Globalization.CultureInfo.InvariantCulture), 0.05, 0.2);
            Assert.InRange(double.Parse(NamedValue(result, Text("VacuumDropRate")), System.Globalization.CultureInfo.InvariantCulture), 50, 110);
            // The end stops the monitor.
            Assert.False(ce.SignalMonitorOn);
        }
   
        [Fact]
        public void CapillaryIsFlushedForTheTimeTheOperatorEntersAndAMissingVialAbortsTheFlush()
        {
            typed = "5";
            RESULT flushed = Run(TestSetOf("_ReproFlushCapillary"))[1];
            ce.Tray[2] = 0;
            RESULT noVial = Run(TestSetOf("_ReproFlushCapillary"))[1];

            Assert.True(flushed.TESTSTATUS == TESTSTATUS.Passed, flushed.TESTSTATUS + ": " + flushed.COMMENT);
            Assert.Equal(5, ce.FlushedSeconds);
            Assert.True(noVial.TESTSTATUS == TESTSTATUS.AbortedbySystem, noVial.TESTSTATUS + ": " + noVial.COMMENT);
        }
   
        [Fact]
        public void LifterInstallationAccuracyReadsEachLiftFingersDeviationAndStopsAtOneOutOfItsLimit()
        {
            RESULT passed = Run(TestSetOf("_LifterInstallationAccuracy"))[1];
            ce.LiftFingerDeviation[2] = 140;
            RESULT outlet = Run(TestSetOf("_LifterInstallationAccuracy"))[1];

            // The procedure's end finishes the test.
            Assert.True(passed.TESTSTATUS == TESTSTATUS.Done, passed.TESTSTATUS + ": " + passed.COMMENT);
            Assert.Equal(new[] { "12.00", "20.00", "8.00" }, passed.NAMEDVALUES.Where(v => v.NAME == Text("LiftFingerDeviation")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.True(outlet.TESTSTATUS == TESTSTATUS.AbortedbySystem, outlet.TESTSTATUS + ": " + outlet.COMMENT);
            Assert.Equal(new[] { "12.00", "140.00" }, outlet.NAMEDVALUES.Where(v => v.NAME == Text("LiftFingerDeviation")).Select(v => v.NAMEDVALUE_VALUE));
        }
   
        [Fact]
        public void LabAdvisorCleanUpPutsTheVialsOnTheLiftersBackFirst()
        {
            ce.Lifters[1] = 5;
            ce.Tray[5] = 2;
            ce.Lifters[3] = 7;
            ce.Tray[7] = 4;

            RESULT result = Run(TestSetOf("_CleanUpSystemLabAdvisor"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(new[] { 0, 0, 0 }, ce.Lifters.Skip(1));
            Assert.Equal(1, ce.Tray[5]);
            Assert.Equal(1, ce.Tray[7]);
            Assert.Equal(1, ce.PressureControl);
        }
   
        [Fact]
        public void TrayBeltTensionIsJudgedByTheLiftFingersMeanClearanceToTheTray()
        {
            RESULT tight = Run(TestSetOf("_TrayBeltTension"))[1];
            ce.LiftFingerClearance[1] = 240;
            RESULT slack = Run(TestSetOf("_TrayBeltTension"))[1];

            Assert.True(tight.TESTSTATUS == TESTSTATUS.Done, tight.TESTSTATUS + ": " + tight.COMMENT);
            Assert.Equal("33.00", NamedValue(tight, Text("LiftFingerClearance")));
            Assert.True(slack.TESTSTATUS == TESTSTATUS.AbortedbySystem, slack.TESTSTATUS + ": " + slack.COMMENT);
            Assert.Equal("103.00", NamedValue(slack, Text("LiftFingerClearance")));
        }
   
        [Fact]
        public void FillTrayAsksUntilEveryNeededVialStandsInTheTray()
        {
            ce.Tray[47] = 0;
            int asked = 0;
            operatorAction = text =>
            {
                if (text.Contains(Text("FillTrayAccToTable")))
                {
                    asked++;
                    ce.Tray[47] = 1;
                }
            };

            RESULT result = Run(TestSetOf("_FillTray"))[1];

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(1, asked);
        }
    }
}
