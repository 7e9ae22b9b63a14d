/*
 * Checks that the clustering tool's tree lists, under a module, the server that module's service
 * is configured with. The test adds a multisampler to StandIn and sets one of its settings to the
 * pump's identifier. It then runs test _9 of the test set with the clustering screen shown, waits
 * for the tree to fill and reads the identifiers of the sampler node's children.
 */
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.DeviceRemoteService;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.UniversalTools
{
    /// <summary>The clustering tool (part 018) as the test-set engine runs it, on the stand-in's modules and a multisampler (G7167B).</summary>
    public class ClusteringToolTests : ModulePlugInKit
    {
        private const string Sampler = "G7167B:DEAAC00007";
        private const string Pump = "G1311C:DEAAB00001";

        [Fact]
        public void ClusteringToolShowsTheServerConfiguredForAModulesServiceBelowIt()
        {
            var sampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007");
            StandIn.Modules.Add(sampler);
            // The value is the pump's identifier, which is the only child the sampler's node is
            // expected to have.
            sampler.Configure("HighPressLimit", Pump);
            string[] below = null;

            Run(TestSetOf("UniversalTools.testset.xml", "_9", Pump), toolScreen: "LCClusteringToolUI", whileShown: form =>
            {
                TreeView tree = AllControls(FindByTypeName(form, "LCClusteringToolUI")).OfType<TreeView>().Single();
                // The tree fills after the screen appears, so this polls for up to 30 until there
                // is a node. Reading the tree at once could find it empty.
                TestSetRunTests.WaitFor(() => tree.Nodes.Count > 0, 30);
                // Single throws unless the sampler appears exactly once among the top-level nodes.
                below = tree.Nodes.Cast<RemoteServiceTreeNode>().Single(n => n.RemoteClientItem.UniqueIdentifier == Sampler)
                    .Nodes.Cast<RemoteServiceTreeNode>().Select(n => n.RemoteClientItem.UniqueIdentifier).ToArray();
            });

            Assert.Equal(new[] { Pump }, below);
        }
    }
}
