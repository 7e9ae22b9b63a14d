/*
 * Hosts sampler control-screen capillary controls on a form and checks what they show, send and
 * report. Host<T> connects its own driver to standIn's port and places a new control T on a shown
 * form. It routes the control's setpoints through that driver, queries the module's current
 * setpoints, and then runs the test's callback, which selects entries in the combo boxes and
 * clicks the send button. The CommandSent reports are collected and returned after the form is
 * gone. The tests then compare them with what the standIn module received and stored, and with
 * resource strings read through SamplerText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>The sampler control-screen controls of the capillaries, as a control screen hosts them.</summary>
    public partial class SamplerTestRunTests
    {
        /// <summary>
        /// Hosts the control as a control screen does (driver, module, setpoints sent to the module)
        /// for the module of the given type and works on it; returns the commands the control
        /// reported to the screen (their name and reply).
        /// </summary>
        private List<Tuple<string, LCReplyData>> Host<T>(string moduleType, Action<Func<string, ComboBox>, Button> operate) where T : LCCustomControlBase, new()
        {
            // Filled by the CommandSent handler while the control is hosted. The test reads it
            // only after Host returns.
            var reported = new List<Tuple<string, LCReplyData>>();
            // A driver of its own, connected to standIn on the loopback address, so only the
            // module each test adds is involved.
            var hostDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            // A failed connect ends the test here, before the try, so Disconnect is never called
            // for it.
            Assert.True(hostDriver.Connection.Connect());
            try
            {
                // The form, the control and the test's callback all run inside this one delegate.
                UIThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var control = new T())
                    {
                        // The control is put on a shown form, as a screen would do, before it gets
                        // its instrument and module.
                        form.Controls.Add(control);
                        form.Show();
                        var custom = (IControlScreenCustomControl)control;
                        // Single throws unless exactly one module has this type, so each test adds
                        // one module of its type.
                        LC1100Module module = hostDriver.Modules.Single(m => m.ModuleType == moduleType);
                        custom.Instrument = hostDriver;
                        custom.Item = module;
                        // Each setpoint instruction goes to the module through hostDriver, and the
                        // module's reply is written back into the event args.
                        custom.SendSetpoint += (s, e) => { e.ReplyData = hostDriver.Send(module, e.Instruction); };
                        // The cast throws if ReplyData is not an LCReplyData.
                        control.CommandSent += (s, e) => reported.Add(Tuple.Create(e.InstructionUserFriendlyName, (LCReplyData)e.ReplyData));
                        // The query comes before the callback, so the combo boxes already hold the
                        // module's current capillaries when the test checks them.
                        custom.PerformQuerySetpoint();
                        // Both lookups use Single, so a missing or repeated name fails the test.
                        operate(name => All(control).OfType<ComboBox>().Single(c => c.Name == name), All(control).OfType<Button>().Single(b => b.Name == "sendButton"));
                    }
                });
            }
            finally
            {
                // Runs even when an assertion inside the callback throws.
                hostDriver.Connection.Disconnect();
            }
            return reported;
        }

        private static string[] Texts(ComboBox comboBox)
        {
            // Keeps the item order, so the test compares the list exactly as it is offered.
            return comboBox.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        private static string SamplerText(string name)
        {
            // The expected command name is read from the sampler assembly's resources instead of
            // being written as a literal. GetString returns null for an unknown name.
            return new ResourceManager("Agilent.LabDeviceToolkit.LC.Samplers.Strings", typeof(Agilent.LabDeviceToolkit.LC.Samplers.TrayHandler).Assembly).GetString(name);
        }

        [Fact]
        public void MultisamplerLoopControlShowsAndSetsTheCapillariesOfEachNeedle()
        {
            // The option string gives the sampler two needles. Without it, as in the next test,
            // there is one needle.
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00017") { Options = "BARCODEREADER,DUAL_NEEDLE" };
            standIn.Modules.Add(multisampler);
            var reported = Host<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniLoopConfig>("G7167B", (comboBox, send) =>
            {
                // two needles: the left one's capillaries first
                Assert.Equal(2, comboBox("meteringNeedleComboBox").Items.Count);
                Assert.Equal(new[] { "Seat capillary 0.12 mm (G7167-87017)", "Seat capillary 0.17 mm (G7167-87012)" }, Texts(comboBox("seatCapillaryComboBox")));
                Assert.Equal("Seat capillary 0.12 mm (G7167-87017)", comboBox("seatCapillaryComboBox").Text);
                Assert.Equal("Left sample loop 20 ul (G7167-60500)", comboBox("loopCapillaryComboBox").Text);
                // Send stays disabled while the shown capillaries are those the module already
                // has.
                Assert.False(send.Enabled);

                // Switching to the right needle refills the loop list and shows that needle's
                // capillaries. Switching alone does not enable send.
                comboBox("meteringNeedleComboBox").SelectedIndex = 1;
                Assert.Equal(new[] { "Right sample loop 20 ul (G7167-60600)", "Right sample loop 40 ul (G7167-60610)" }, Texts(comboBox("loopCapillaryComboBox")));
                Assert.Equal("Seat capillary 0.17 mm (G7167-87012)", comboBox("seatCapillaryComboBox").Text);
                Assert.Equal("Right sample loop 20 ul (G7167-60600)", comboBox("loopCapillaryComboBox").Text);
                Assert.False(send.Enabled);

                // Choosing the 40 ul loop differs from the stored one, so send becomes enabled.
                // After the click the values match again and send is disabled.
                comboBox("loopCapillaryComboBox").SelectedIndex = 1;
                Assert.True(send.Enabled);
                send.PerformClick();
                Assert.False(send.Enabled);
            });
            // Only the right needle changed: its seat stays G7167-87012 and its loop becomes
            // G7167-60610. The left needle keeps its pair.
            Assert.Equal(new[] { "G7167-87012", "G7167-60610" }, multisampler.RightCapillaries);
            Assert.Equal(new[] { "G7167-87017", "G7167-60500" }, multisampler.LeftCapillaries);
            // Commands containing "?" are queries. Exactly one setting command went out, and it
            // carries both capillaries of the right needle.
            Assert.Equal("METER:CAP:RIGHT \"G7167-87012\",\"G7167-60610\"", multisampler.Received.Single(c => c.StartsWith("METER:CAP:") && !c.Contains("?")));
            Assert.Equal(SamplerText("ControlScreenSetRightNeedleCapillaries"), reported.Single().Item1);
            // Exactly one command was reported, and the module accepted it.
            Assert.True(reported.Single().Item2.IsAcceptedCommand);
        }

        [Fact]
        public void MultisamplerLoopControlKeepsItsSendButtonAndReportsTheRefusalWhenTheSamplerRefusesTheCapillaries()
        {
            // No options, so the sampler has one needle.
            var multisampler = new MultisamplerModule(standIn, "G7167B", "DEAAC00017");
            standIn.Modules.Add(multisampler);
            var reported = Host<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniLoopConfig>("G7167B", (comboBox, send) =>
            {
                // one needle: its (right) capillaries, no choice of needle
                Assert.False(comboBox("meteringNeedleComboBox").Visible);
                Assert.Equal("Right sample loop 20 ul (G7167-60600)", comboBox("loopCapillaryComboBox").Text);
                // the sampler no longer knows the other loop
                multisampler.Capillaries.RemoveAll(c => c[0] == "G7167-60610");
                // The list was filled before the removal, so index 1 still offers the loop the
                // sampler no longer knows.
                comboBox("loopCapillaryComboBox").SelectedIndex = 1;
                send.PerformClick();
                // After the refusal send stays enabled, so the operator can send again.
                Assert.True(send.Enabled);
            });
            // The refused command left the stored right capillaries unchanged.
            Assert.Equal(new[] { "G7167-87012", "G7167-60600" }, multisampler.RightCapillaries);
            Assert.Equal(SamplerText("ControlScreenSetRightNeedleCapillaries"), reported.Single().Item1);
            // The refusal is still reported, with a reply that was not accepted.
            Assert.False(reported.Single().Item2.IsAcceptedCommand);
        }

        [Fact]
        public void OpenBedSamplerCapillaryControlShowsAndSetsItsAnalyticalAndPreparativeLoops()
        {
            var hathi = new HathiSamplerModule(standIn, "G7169A", "DEAAC00019");
            standIn.Modules.Add(hathi);
            var reported = Host<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHathiSamplerCapillaryConfig>("G7169A", (comboBox, send) =>
            {
                // the designer names the analytical loop's box seatCapillaryComboBox, the preparative one's loopCapillaryComboBox
                ComboBox analytical = comboBox("seatCapillaryComboBox"), preparative = comboBox("loopCapillaryComboBox");
                Assert.Equal(new[] { "Sample loop 100 ul (G7169-60100)", "Sample loop 500 ul (G7169-60500)" }, Texts(analytical));
                Assert.Equal(new[] { "Sample loop 500 ul (G7169-60500)", "Sample loop 2000 ul (G7169-62000)" }, Texts(preparative));
                Assert.Equal("Sample loop 100 ul (G7169-60100)", analytical.Text);
                Assert.Equal("Sample loop 2000 ul (G7169-62000)", preparative.Text);
                Assert.False(send.Enabled);

                // Only the analytical loop changes.
                analytical.SelectedIndex = 1;
                Assert.True(send.Enabled);
                send.PerformClick();
                Assert.False(send.Enabled);
            });
            Assert.Equal("G7169-60500", hathi.AnalyticalLoop);
            // The preparative loop keeps its value.
            Assert.Equal("G7169-62000", hathi.PreparativeLoop);
            // A single command sets both loops, separated by "; ", even though only one of them
            // changed.
            Assert.Equal("LOOP:ANA \"G7169-60500\"; LOOP:PREP \"G7169-62000\"", hathi.Received.Single(c => c.StartsWith("LOOP:") && !c.Contains("?")));
            Assert.Equal(SamplerText("ControlScreenSetCapillaries"), reported.Single().Item1);
            Assert.True(reported.Single().Item2.IsAcceptedCommand);
        }
    }
}
