#pragma warning disable   1591       // no xml comment warning

using System;
using Agilent.LabDeviceToolkit.Tests.LC.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector {
	/// <summary>
	/// Dark-current test that makes sure the module leaves dark-current mode when the test run
	/// ends.
	/// </summary>
	internal class DarkCurrentTest : DetectorTests {

    public DarkCurrentTest() 
      : base() {

        EPTrace.Method();
        // The handler is hooked up in the constructor so the reset runs on every finish of the
        // automation, including aborted runs.
        TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
    }

    private void TestAutomation_Finished(object sender, TestFinishEventArgs e) {
      EPTrace.Method();

      // Check if Module is still in Dark Current Test state
      LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "TEST:DARK?");
      // Only an accepted reply of "1" means the module is still in test mode. Any other reply
      // leaves the module as it is.
      if (reply.IsAcceptedCommand && ("1" == reply.Reply)) {
        // ... Module is still in Dark Current Test state; switch off Dark Current Test
        EPTrace.Info("Module still in Test State. Reset.");
        Instrument.SendCommand(ModuleUnderTest, "TEST:DARK 0");
      }
    }
	}
}
