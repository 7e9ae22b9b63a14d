using System;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Samplers;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>The arm length and position accuracy calibrations of a fraction collector with a tray of four well plates.</summary>
    public partial class SamplerTestRunTests
    {
        private FractionCollectorModule AddWellPlateCollector(string type, string serial)
        {
            var collector = new FractionCollectorModule(standIn, type, serial) { Trays = "5,0" };
            standIn.Modules.Add(collector);
            return collector;
        }

        /// <summary>Runs the tool on the collector through its own connection; the operator confirms the 384 well plates.</summary>
        private RESULT RunCollectorTool(FractionCollectorModule collector, string objectName, Action<Form> operate, params Tuple<string, Action>[] answers)
        {
            var collectorDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(collectorDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                return Run(collectorDriver, SamplerTest(objectName, collector.Identifier, folder), folder, operate,
                    answers.Concat(new[] { Tuple.Create<string, Action>("Insert the required 384 well plate tray", () => Dialog().DialogResult = DialogResult.OK) }).ToArray());
            }
            finally
            {
                collectorDriver.Connection.Disconnect();
            }
        }

        private static T Named<T>(Control screen, string name) where T : Control
        {
            return All(screen).OfType<T>().Single(c => c.Name == name);
        }

        [Fact]
        public void ArmLengthCalibrationShowsTheFrontWellsAndStoresTheArmLengthTheOperatorKeeps()
        {
            FractionCollectorModule collector = AddWellPlateCollector("G1364C", "DEAAF00012");
            collector.Corrections["1,1,16,1"] = new[] { 0.3, -0.2, 0.1 };
            string shown = null;
            RESULT result = RunCollectorTool(collector, "ArmLengthCalibration", form =>
            {
                var screen = Screen<AfracoArmLengthControl>(form);
                // the needle goes over plate 1's left front well, against the well's correction
                TestSetRunTests.WaitFor(() => collector.NeedleAt == "1,1,16,1,-0.300,0.200,-0.100", 20);
                Button left = Named<Button>(screen, "LeftButton");
                TestSetRunTests.WaitFor(() => left.Enabled, 20);
                // two steps of 0.1 mm, the needle over the well again after each
                left.PerformClick();
                left.PerformClick();
                TestSetRunTests.WaitFor(() => Math.Abs(collector.ArmLength - 250.2) < 1e-6, 20);
                shown = Named<Label>(screen, "ArmLengthLabel").Text;
                // then over plate 3's right front well (the tray's second half)
                Named<ComboBox>(screen, "PositionComboBox").SelectedIndex = 2;
                TestSetRunTests.WaitFor(() => collector.NeedleAt.StartsWith("1,3,16,24,"), 20);
            }, Tuple.Create<string, Action>("keep the changed values", () => Dialog().DialogResult = DialogResult.Yes));

            Assert.Equal("250.2 mm", shown);
            Assert.Equal(3, collector.Received.Count(c => c.StartsWith("NDLE:CORR 1,1,16,1,")));
            Assert.Equal(new[] { "ALEN 250.100", "ALEN 250.200" }, collector.Received.Where(c => c.StartsWith("ALEN ")).ToArray());
            // kept: the calibration passed with the new length; the arm went home, the light off
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(250.2, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "Arm length").NAMEDVALUE_VALUE), 3);
            Assert.Equal("HOME", collector.NeedleAt);
            // the light goes off as the screen is released, the command may still be on its way
            TestSetRunTests.WaitFor(() => !collector.LightOn, 10);
        }

        [Fact]
        public void ArmLengthCalibrationFailsWhenThePlatesAreNoPlatesOf384Wells()
        {
            FractionCollectorModule collector = AddWellPlateCollector("G1364C", "DEAAF00012");
            collector.Plates[3] = "WP96";
            bool told = false;
            RESULT result = RunCollectorTool(collector, "ArmLengthCalibration", form =>
            {
                var screen = Screen<AfracoArmLengthControl>(form);
                TestSetRunTests.WaitFor(() => told && screen.TestStatus == TESTSTATUS.Failed, 30);
            }, Tuple.Create<string, Action>("No Mosquito well plate configuration for 384 well plate", () =>
            {
                told = true;
                Dialog().DialogResult = DialogResult.OK;
            }));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal("The tray configuration is invalid.", result.COMMENT);
            Assert.DoesNotContain(collector.Received, c => c.StartsWith("NDLE:CORR") || c.StartsWith("ALEN "));
        }

        [Fact]
        public void PositionAccuracyCalibrationMovesOverTheCornerWellsOfAPlateAndStoresTheCorrectionsTheOperatorSets()
        {
            FractionCollectorModule collector = AddWellPlateCollector("G1364D", "DEAAF00013");
            collector.Corrections["1,1,1,1"] = new[] { 0.1, 0.0, 0.0 };
            collector.Corrections["1,1,16,24"] = new[] { 0.0, 0.2, 0.0 };
            string shown = null;
            RESULT result = RunCollectorTool(collector, "PositionAccuracyCalibration", form =>
            {
                var screen = Screen<AfracoPositionAccuracyControl>(form);
                // plate 1's well A1, with its correction
                TestSetRunTests.WaitFor(() => collector.NeedleAt == "1,1,1,1,0.100,0.000,0.000", 20);
                Button next = Named<Button>(screen, "NextPosButton");
                TestSetRunTests.WaitFor(() => next.Enabled && Named<Button>(screen, "Left005Button").Enabled, 20);
                // 0.05 mm to the left at A1, then on over A24, P1 and P24
                Named<Button>(screen, "Left005Button").PerformClick();
                TestSetRunTests.WaitFor(() => collector.NeedleAt == "1,1,1,1,0.050,0.000,0.000", 20);
                shown = Named<Label>(screen, "AxisCorrValXLabel").Text;
                foreach (string well in new[] { "1,1,1,24,", "1,1,16,1,", "1,1,16,24," })
                {
                    next.PerformClick();
                    TestSetRunTests.WaitFor(() => collector.NeedleAt.StartsWith(well), 20);
                }
                Button save = Named<Button>(screen, "SaveButton");
                TestSetRunTests.WaitFor(() => save.Enabled, 20);
                save.PerformClick();
                TestSetRunTests.WaitFor(() => collector.StoredCorrections.Count > 0, 20);
            },
                // well plates, not MALDI targets
                Tuple.Create<string, Action>("PositionAccuracyCalibrationLayoutChooser", () => ((Button)Dialog().AcceptButton).PerformClick()),
                Tuple.Create<string, Action>("make the current tool inactive", () => Dialog().DialogResult = DialogResult.Yes));

            Assert.Equal((0.05).ToString("0.00"), shown);
            // the pusher was checked with its connection off again; while the operator works, the collector works
            // without corrections (the needle goes where the screen says); the changed well's correction is stored,
            // the others are set back as they were
            Assert.Contains("CNOF", collector.Received);
            Assert.Equal(new[] { "TRAY:CORR 1,1,1,1,2,0.000,0.000,0.000", "TRAY:CORR 1,1,1,24,2,0.000,0.000,0.000", "TRAY:CORR 1,1,16,1,2,0.000,0.000,0.000", "TRAY:CORR 1,1,16,24,2,0.000,0.000,0.000" },
                collector.Received.Where(c => c.StartsWith("TRAY:CORR ") || c.StartsWith("TRAY:COAC ")).Take(4).ToArray());
            Assert.Equal("1,1,16,24,0.000,0.200,0.000", collector.Received.Where(c => c.StartsWith("NDLE:CORR ")).Last().Substring(10));
            Assert.Equal(new[] { 0.05, 0.0, 0.0 }, collector.StoredCorrections["1,1,1,1"]);
            Assert.Equal(new[] { 0.0, 0.2, 0.0 }, collector.StoredCorrections["1,1,16,24"]);
            Assert.Equal(new[] { 0.0, 0.2, 0.0 }, collector.Corrections["1,1,16,24"]);
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // the plate's four corrections as the screen left them (the changed one moved 0.05 mm)
            ROW[] rows = result.TABLES.Last().ROWS;
            Assert.Equal(new[] { "1,1,1,1", "1,1,1,24", "1,1,16,1", "1,1,16,24" }, rows.Select(r => string.Join(",", r.CELL.Skip(1).Take(4).Select(c => c.CELLVAL))).ToArray());
            Assert.Equal(new[] { shown, "0.00", "0.00" }, rows[0].CELL.Skip(5).Select(c => c.CELLVAL).ToArray());
            Assert.Equal("HOME", collector.NeedleAt);
            Assert.False(collector.DoorSensorOff);
            Assert.False(collector.LightOn);
        }

        [Fact]
        public void PositionAccuracyCalibrationFailsWhenTheCollectorRefusesToMoveTheNeedle()
        {
            FractionCollectorModule collector = AddWellPlateCollector("G1364D", "DEAAF00013");
            collector.Corrections["1,1,1,1"] = new[] { 0.1, 0.0, 0.0 };
            collector.RefusedMoves.Add("1,1,1,1");
            bool told = false;
            RESULT result = RunCollectorTool(collector, "PositionAccuracyCalibration", form =>
            {
                var screen = Screen<AfracoPositionAccuracyControl>(form);
                TestSetRunTests.WaitFor(() => told && screen.TestStatus == TESTSTATUS.Failed, 30);
            },
                Tuple.Create<string, Action>("PositionAccuracyCalibrationLayoutChooser", () => ((Button)Dialog().AcceptButton).PerformClick()),
                Tuple.Create<string, Action>("An error occurred while moving the needle", () =>
                {
                    told = true;
                    Dialog().DialogResult = DialogResult.OK;
                }));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal("An error occurred while moving the needle.", result.COMMENT);
            // the well's correction, set to none for the move, is set back and stored as it was
            Assert.Equal(new[] { 0.1, 0.0, 0.0 }, collector.StoredCorrections["1,1,1,1"]);
            Assert.Equal("HOME", collector.NeedleAt);
        }
    }
}
