using System;
using System.IO;
using System.Linq;
using System.Resources;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Pumps
{
    /// <summary>The pump procedures that wait for the operator at the module, run from the pumps' test set against pumps of the stand-in.</summary>
    public class PumpProcedureTests : ModulePlugInKit
    {
        private const string HighPressurePumpId = "G4220A:DEAAM00013";
        private readonly BinaryPumpModule highPressurePump;

        public PumpProcedureTests()
        {
            highPressurePump = new BinaryPumpModule(StandIn, "G4220A", "DEAAM00013");
            StandIn.Modules.Add(highPressurePump);
        }

        private static TESTSET PumpTest(string testId, string moduleUid)
        {
            TESTSET testSet = TestSetOf("Pumps.testset.xml", testId, moduleUid);
            foreach (ENHANCED_PROCEDURE procedure in testSet.Tests[0].TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE ?? new ENHANCED_PROCEDURE[0])
                procedure.Items = procedure.Items.Select(name => Path.Combine(Bin, name)).ToArray();
            return testSet;
        }

        private static string Text(string resources, string name)
        {
            return new ResourceManager(resources, typeof(PrepareDialogStandard).Assembly).GetString(name);
        }

        [Fact]
        public void HeadExchangeAsksToRemoveTheHeadOnceTheOperatorParkedItAndStartsThePumpAfterItsInstallation()
        {
            RESULT result = Run(PumpTest("_PumpHeadExchange", HighPressurePumpId), 60, whileShown: form =>
                TestSetRunTests.WaitFor(() => highPressurePump.ParkHead(), 10));

            string remove = Text("Agilent.LabDeviceToolkit.LC.Pumps.Strings", "PumpHeadRemoveDialogPrompt");
            string install = Text("Agilent.LabDeviceToolkit.LC.Pumps.Strings", "PumpHeadInstallDialogPrompt");
            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(new[] { remove, install }, Dialogs.Select(d => d.Contains(remove) ? remove : d.Contains(install) ? install : null).Where(d => d != null));
            Assert.True(highPressurePump.PumpOn);
        }
    }
}
