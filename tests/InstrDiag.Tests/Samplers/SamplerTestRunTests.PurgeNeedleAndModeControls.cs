using System;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>
    /// The fraction collector's purge needle control and the open-bed sampler's mode control,
    /// against collectors and samplers of the stand-in.
    /// </summary>
    public partial class SamplerTestRunTests
    {
        /// <summary>
        /// The purge needle control as a control screen hosts it, on a collector of the stand-in:
        /// the operator sets the cycles and sends; returns the status text once the run has ended.
        /// </summary>
        private string PurgeNeedle(FractionCollectorModule collector, int cycles)
        {
            var purgeDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(purgeDriver.Connection.Connect());
            string status = null;
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.CustomControls.AfracoPurgeNeedle())
                    {
                        form.Controls.Add(control);
                        form.Show();
                        var custom = (Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.IControlScreenCustomControl)control;
                        custom.Instrument = purgeDriver;
                        custom.Item = purgeDriver.Modules.Single(m => m.ModuleType == collector.Type);
                        custom.PerformQuerySetpoint();
                        bool sent = false;
                        control.CommandSent += (s, e) => sent = true;

                        All(control).OfType<NumericTextBox>().Single(t => t.Name == "cycleCountTextBox").Number = cycles;
                        Button send = All(control).OfType<Button>().Single(b => b.Name == "sendButton");
                        Assert.True(send.Enabled);
                        send.PerformClick();
                        // the purge runs on its own thread; it ends by telling the control screen
                        TestSetRunTests.WaitFor(() => sent, 60);
                        Assert.True(send.Enabled);
                        status = All(control).OfType<Label>().Single(l => l.Name == "statusLabel").Text;
                    }
                });
            }
            finally
            {
                purgeDriver.Connection.Disconnect();
            }
            return status;
        }

        [Fact]
        public void FractionCollectorPurgeNeedleControlPurgesTheNeedleForItsCyclesAndMovesItBack()
        {
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005");
            standIn.Modules.Add(collector);

            Assert.Equal(string.Empty, PurgeNeedle(collector, 2));
            Assert.Equal(new[] { "MOVE 1", "FSV 1", "FSV 0", "FSV 1", "FSV 0", "MOVE 4" }, collector.Received.Where(c => c.StartsWith("MOVE") || c.StartsWith("FSV")).ToArray());
            Assert.Equal(2, collector.ValveOpenings);
            Assert.False(collector.ValveOpen);
            Assert.Equal(4, collector.NeedlePosition);
        }

        [Fact]
        public void FractionCollectorPurgeNeedleControlShowsTheErrorWhenTheNeedleCannotMove()
        {
            var collector = new FractionCollectorModule(standIn, "G1364C", "DEAAF00005") { NeedleBlocked = true };
            standIn.Modules.Add(collector);

            Assert.NotEmpty(PurgeNeedle(collector, 2));
            Assert.Equal(0, collector.ValveOpenings);
            Assert.Equal(0, collector.NeedlePosition);
        }

        /// <summary>
        /// The open-bed sampler's mode control as the delay-volume calibration's settings show it (the
        /// sampler's device set once the dialog shows), on a sampler of the stand-in: once it shows the
        /// mode (a button checked, or none), the operator clicks the given mode's button and waits until
        /// the control has set the mode and read it back. The control reads the mode on tasks of its own:
        /// each step waits for the queries it makes.
        /// </summary>
        private void SamplerMode(HathiSamplerModule hathi, string shownChecked, int queriesToShow, string click)
        {
            var modeDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(modeDriver.Connection.Connect());
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var control = new Agilent.LabDeviceToolkit.LC.Samplers.HathiSamplerModeControlUI())
                    {
                        form.Controls.Add(control);
                        form.Show();
                        Func<string[]> checkedButtons = () => All(control).OfType<RadioButton>().Where(r => r.Checked).Select(r => r.Name).ToArray();
                        Action<int, string[]> waitFor = (queries, shown) =>
                        {
                            TestSetRunTests.WaitFor(() => hathi.ModeQueries >= queries && checkedButtons().SequenceEqual(shown), 20);
                            System.Threading.Thread.Sleep(200);
                            Assert.Equal(queries, hathi.ModeQueries);
                        };
                        control.Device = new Agilent.LabDeviceToolkit.LC.Samplers.HathiDevice(modeDriver, modeDriver.Modules.Single(m => m.ModuleType == hathi.Type));
                        waitFor(queriesToShow, shownChecked == null ? new string[0] : new[] { shownChecked });

                        All(control).OfType<RadioButton>().Single(r => r.Name == click).PerformClick();
                        // the mode is read, set, then read back
                        waitFor(queriesToShow + 2, new[] { click });
                    }
                });
            }
            finally
            {
                modeDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void OpenBedSamplerModeControlShowsAndSetsTheSamplersMode()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009");
            standIn.Modules.Add(hathi);
            // read, then read again as the shown button tells the sampler its mode, and read back
            SamplerMode(hathi, "analyticalRadioButton", 3, "preparativeRadioButton");
            Assert.Equal(2, hathi.Mode);
            Assert.Equal(new[] { "SAMPLER:MODE 2" }, hathi.Received.Where(c => c.StartsWith("SAMPLER:MODE ")).ToArray());
        }

        [Fact]
        public void OpenBedSamplerModeControlShowsNoModeUntilOneIsSet()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00009") { Mode = 0 };
            standIn.Modules.Add(hathi);
            SamplerMode(hathi, null, 1, "analyticalRadioButton");
            Assert.Equal(1, hathi.Mode);
            Assert.Equal(new[] { "SAMPLER:MODE 1" }, hathi.Received.Where(c => c.StartsWith("SAMPLER:MODE ")).ToArray());
        }
    }
}
