/*
 * Hosts an LCModuleStateGrid in a form and binds its ModuleGrid to the connected driver and its
 * modules. It then checks, in order, that there is one row per module labelled "label
 * (type:serial)", that setting SelectedModule raises SelectionChanged with that same module, and
 * that the selected row's state cell turns to Error after the pump is sent FLOW 9.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>The module-state grid (020) on the modules of the LC module stand-in, under Xvfb.</summary>
    public class ModuleGridTests : StandInTest
    {
        private readonly IxteVexDevDrv driver;

        public ModuleGridTests()
        {
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        [Fact]
        public void StateGridListsTheModulesAndFollowsTheirState()
        {
            using (var form = new Form())
            using (var stateGrid = new LCModuleStateGrid { Dock = DockStyle.Fill })
            {
                form.Controls.Add(stateGrid);
                form.Show();
                ModuleGrid grid = stateGrid.ModuleGrid;
                LC1100Module selected = null;
                grid.SelectionChanged += (s, e) => selected = e.SelectedModule;
                grid.Selectable = true;
                // Selection and column 2, whose cell is compared with an LC1100ModuleState below,
                // are switched on before the driver and modules are assigned.
                grid.VisibleColumns[2] = true;
                grid.DeviceDriver = driver;
                grid.Modules = driver.Modules;

                DataGridView rows = grid.Controls.OfType<DataGridView>().Single();
                Assert.Equal(driver.Modules.Select(m => m.ModuleLabelName + " (" + m.ModuleType + ":" + m.ModuleSerial + ")"),
                    rows.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value));

                LC1100Module pump = driver.Modules.First(m => m.ModuleType == "G1311C");
                grid.SelectedModule = pump;
                Assert.Same(pump, selected);
                Assert.Same(pump, grid.SelectedModule);

                driver.Send(pump, "FLOW 9");
                // The state cell is polled through WaitFor, with limit 10, rather than read once
                // right after the command.
                TestSetRunTests.WaitFor(() => (string)rows.Rows[grid.SelectedModuleIndex].Cells[2].Value == LC1100ModuleState.Error.ToString(), 10);
            }
        }
    }
}
