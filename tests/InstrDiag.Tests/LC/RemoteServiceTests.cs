/*
 * Tests the remote-service configuration of a column compartment. Each test's constructor adds the
 * compartment to StandIn before the driver connects. The dialog test picks the pump from the
 * cluster's available list, adds it, saves, and checks that the compartment stores the pump as its
 * PLP partner; it then reopens the dialog and checks that the partner is read back. The other
 * tests set partners by command and expect none to be reported not ready. They also check that a
 * root that is also another cluster's child is left out of ClusterRootNodes.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.DeviceRemoteService;
using InstrDiag.Tests.LicopIO;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>The remote-service (cluster) configuration dialog (020) on a column compartment of the LC module stand-in, under Xvfb.</summary>
    public class RemoteServiceTests : StandInTest
    {
        private const string Compartment = "G1316C:DEAAD00004";
        private const string Pump = "G1311C:DEAAB00001";

        private readonly ColumnCompartmentModule compartment;
        private readonly IxteVexDevDrv driver;

        public RemoteServiceTests()
        {
            // Created and added before Connect, so the driver connects while the compartment is
            // already among StandIn's modules.
            compartment = new ColumnCompartmentModule(StandIn, "G1316C", "DEAAD00004");
            StandIn.Modules.Add(compartment);
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        [Fact]
        public void DialogOffersTheOtherModulesAndStoresTheChosenPartnerInTheModule()
        {
            LC1100Module module = driver.Modules.Single(m => m.ModuleUniqueIdentifier == Compartment);
            using (var dialog = new LCRemoteServiceConfigurationDialog())
            {
                dialog.DataSource = new LCRemoteService(driver, module);
                dialog.Show();
                Application.DoEvents();

                // The compartment's services; the first one's cluster: the compartment, the other modules to choose from.
                ComboBox services = ControlScreenTests.Find<ComboBox>(dialog).Single();
                Assert.Equal(3, services.Items.Count);
                LCClusteringControl cluster = ControlScreenTests.Find<LCClusteringControl>(dialog).Single();
                Assert.Equal(Compartment, cluster.ClusterMaster.ModuleUniqueIdentifier);
                // Every other module the driver knows must be offered as a cluster item, and
                // before any choice the cluster holds none.
                foreach (LC1100Module other in driver.Modules.Where(m => m != module))
                    Assert.NotNull(cluster.FindClusterItem(other.ModuleUniqueIdentifier));
                Assert.Empty(cluster.ClusteredItems);

                // The pump joins the cluster and the configuration is saved in the module.
                ListView available = ControlScreenTests.Find<ListView>(cluster).Single();
                // The item's ClusterItem property is reached by reflection; the item for the pump
                // is selected, and the cluster control's button1 is then clicked to add it.
                available.Items.Cast<ListViewItem>().Single(i => ((LCClusteringControl.ClusterItem)i.GetType().GetProperty("ClusterItem").GetValue(i)).ModuleUniqueIdentifier == Pump).Selected = true;
                ControlScreenTests.Find<Button>(cluster).Single(b => b.Name == "button1").PerformClick();
                // Both the dialog and the cluster control have a button2; the save button is the
                // one that lies outside the cluster control.
                Button save = ControlScreenTests.Find<Button>(dialog).Single(b => b.Name == "button2" && b.Parent != cluster && !cluster.Contains(b));
                Assert.True(save.Enabled);
                save.PerformClick();
                // Partners reads what the compartment stored for the PLP kind, which is the kind
                // DPLP sets in the next test.
                Assert.Equal(new[] { Pump }, compartment.Partners("PLP"));
            }

            // Opened again, the dialog shows the stored partner in the cluster.
            using (var dialog = new LCRemoteServiceConfigurationDialog())
            {
                dialog.DataSource = new LCRemoteService(driver, module);
                // This dialog is never shown; assigning DataSource alone fills the cluster control
                // with the stored partner.
                Assert.Equal(Pump, ControlScreenTests.Find<LCClusteringControl>(dialog).Single().ClusteredItems.Single().ModuleUniqueIdentifier);
            }
        }

        [Fact]
        public void InstrumentControlServiceListsNoPartnerAsNotReadyThatIsActiveInItsOwnService()
        {
            // The pump is the compartment's pressure-limit partner, the sampler its valve partner; both are there.
            LC1100Module module = driver.Modules.Single(m => m.ModuleUniqueIdentifier == Compartment);
            Assert.True(driver.Send(module, "DPLP \"" + Pump + "\"").IsAcceptedCommand);
            Assert.True(driver.Send(module, "DVPM \"G1329B:DEAAC00002\"").IsAcceptedCommand);
            // This LCRemoteService is the InstrumentControl type, not the DeviceRemoteService one
            // imported above; with both partners present, its NotReadyRemoteServices must be
            // empty.
            Assert.Empty(new Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService.LCRemoteService(driver, module).NotReadyRemoteServices);
        }

        [Fact]
        public void RootThatIsAnotherClustersChildStaysSoAfterTheClusterRootsAreRead()
        {
            // The compartment's cluster holds the pump; the pump's own cluster holds the sampler.
            var compartmentRoot = new RemoteServiceTreeItem(null, new LCRemoteService(driver, Compartment));
            new RemoteServiceTreeItem(compartmentRoot, new LCRemoteService(driver, Pump));
            var pumpRoot = new RemoteServiceTreeItem(null, new LCRemoteService(driver, Pump));
            new RemoteServiceTreeItem(pumpRoot, new LCRemoteService(driver, "G1329B:DEAAC00002"));
            var roots = new RemoteServiceTreeItemList();
            roots.Add(compartmentRoot);
            roots.Add(pumpRoot);

            // Only the compartment counts as a cluster root. Reading ClusterRootNodes must leave
            // pumpRoot marked as a child of another cluster.
            Assert.Same(compartmentRoot, roots.ClusterRootNodes.Single());
            Assert.True(pumpRoot.IsChildNodeOfAnotherCluster);
        }
    }
}
