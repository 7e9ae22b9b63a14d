using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Pumps
{
    /// <summary>
    /// The pump plug-in's control-screen controls as a control screen hosts a custom control
    /// (Driver, module, setpoints and queries sent to the module), against pumps of the stand-in.
    /// </summary>
    public class PumpControlScreenTests : ModulePlugInKit
    {
        private readonly BinaryPumpModule binaryPump, capillaryPump;

        public PumpControlScreenTests()
        {
            binaryPump = new BinaryPumpModule(StandIn, "G1312B", "DEAAF00005");
            capillaryPump = new BinaryPumpModule(StandIn, "G1376A", "DEAAF00008");
            StandIn.Modules.Add(binaryPump);
            StandIn.Modules.Add(capillaryPump);
        }

        private LC1100Module Module(string type)
        {
            return Driver.Modules.Single(m => m.ModuleType == type);
        }

        /// <summary>Hosts the control in a shown form with the module's Driver, as the control screen does.</summary>
        private void Host(CmdSimpleCtrl control, LC1100Module module, Action<NumberBox, Button> body)
        {
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (control)
                {
                    form.Controls.Add(control);
                    form.Show();
                    var custom = (IControlScreenCustomControl)control;
                    EventHandler<SetpointEventArgs> send = (s, e) =>
                    {
                        LCReplyData reply = Driver.Send(module, e.Instruction);
                        e.ReplyData = reply;
                        e.Reply = reply.Reply;
                    };
                    custom.SendSetpoint += send;
                    control.QuerySetpoint += send;
                    custom.Instrument = Driver;
                    custom.Item = module;
                    custom.PerformQuerySetpoint();
                    var box = (NumberBox)typeof(CmdSimpleCtrl).GetField("numberBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                    var button = (Button)typeof(CmdSimpleCtrl).GetField("btnSend", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                    body(box, button);
                }
            });
        }

        /// <summary>Types the text into the box and leaves it, as the operator does before sending.</summary>
        private static void Enter(NumberBox box, string text)
        {
            Control input = box.InputControl;
            box.Text = text;
            // leaving the box validates it (Mono raises no focus events without a message loop here)
            typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(input, new object[] { new System.ComponentModel.CancelEventArgs() });
        }

        [Fact]
        public void FlowControlShowsThePumpsFlowAndSetsAFlowUpToThePumpsLargestPurgeFlow()
        {
            Driver.Send(Module("G1312B"), "FLOW 1.2");
            Host(new CSConfigDependentFlowControl(), Module("G1312B"), (box, send) =>
            {
                Assert.Equal("1.20", box.Text);
                // the binary pump purges at 5 ml/min at most: a larger flow is refused by the box
                box.Text = "6";
                Assert.False(box.IsValidNumber);
                box.Text = "2.5";
                Assert.True(box.IsValidNumber && send.Enabled);
                send.PerformClick();
                Assert.Equal(2.5, binaryPump.Flow);
                Assert.Equal("2.50", box.Text);
            });
        }

        [Fact]
        public void ConstantPressureControlSetsAndSwitchesOffThePressureOnlyInMicroMode()
        {
            LC1100Module module = Module("G1376A");
            Driver.Send(module, "MODE 1");
            Host(new ControlScreenIRPCControl(), module, (box, send) =>
            {
                Assert.True(box.Enabled);
                Enter(box, "250");
                Assert.True(send.Enabled);
                send.PerformClick();
                Assert.Equal(250.0, capillaryPump.ConstantPressure);
                Enter(box, "Off");
                send.PerformClick();
                Assert.Null(capillaryPump.ConstantPressure);

                // back in normal mode the pump takes no constant pressure: the box is disabled
                Driver.Send(module, "MODE 0");
                ((IControlScreenCustomControl)box.Parent).PerformQuerySetpoint();
                Assert.False(box.Enabled);
            });
        }

        [Fact]
        public void ConstantPressureControlOfAPumpInMicroModeThatIsNotReadyTakesNoPressure()
        {
            LC1100Module module = Module("G1376A");
            Driver.Send(module, "MODE 1");
            capillaryPump.Initialized = false;
            TestSetRunTests.WaitFor(() => Driver.LookupStateMachine(module, "Ready").CodeNumber == 108, 10);
            Host(new ControlScreenIRPCControl(), module, (box, send) =>
            {
                // the pump takes no setpoint before it is ready: the box is disabled
                Assert.False(box.Enabled);
            });
        }

        [Fact]
        public void GenericCapillaryControlShowsTheModulesCapillariesAndWritesThemBack()
        {
            binaryPump.AddOdfObject("user", "{\".KEYS\":{\"NAMEKEY\":\"Generic Sample Loop\",\"TYPENAME\":\"topo_capillary\",\"dbvolume\":\"user\",\"objectid\":3,\"usercookie\":\"\"},"
                + "\"ID\":0.12,\"LENGTH\":340,\"PHYVOLUME\":3.85,\"POSSIBLEFUNCTION\":\"\",\"TYPE\":\"capillary\",\"USERSTRING\":\"0.12x340 (3.85 uL)\"}");
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var control = new ControlScreenGenericCapillaryControl())
                {
                    form.Controls.Add(control);
                    form.Show();
                    var custom = (IControlScreenCustomControl)control;
                    custom.Instrument = Driver;
                    custom.Item = Module("G1312B");
                    // Diameter and length of the sample loop, the transfer and the ASM capillary.
                    NumericUpDown[] boxes = AllControls(control).OfType<NumericUpDown>().ToArray();
                    Button send = AllControls(control).OfType<Button>().Single();
                    Assert.Equal(new[] { 0.12M, 340M, 0M, 0M, 0M, 0M }, boxes.Select(b => b.Value));
                    // the module holds no transfer and ASM capillary yet: nothing to send
                    Assert.False(send.Enabled);

                    boxes[1].Value = 500;
                    boxes[2].Value = 0.17M;
                    boxes[3].Value = 200;
                    boxes[4].Value = 0.12M;
                    boxes[5].Value = 100;
                    Assert.True(send.Enabled);
                    send.PerformClick();
                }
            });
            Assert.Contains("\"LENGTH\":500,", binaryPump.OdfObject("user", "Generic Sample Loop"));
            Assert.Contains("\"ID\":0.17,\"LENGTH\":200,", binaryPump.OdfObject("user", "Generic Transfer Capillary"));
            Assert.Contains("\"USERSTRING\":\"0.12x100 (", binaryPump.OdfObject("user", "Generic ASM Capillary"));
        }
    }
}
