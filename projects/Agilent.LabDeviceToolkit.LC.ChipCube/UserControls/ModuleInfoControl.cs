/*
 * Shows one LC1100Module in a ModuleGrid that fills the control. The Module setter wraps the given
 * module in a one-item list, hands it to the grid and selects it, and the getter reads back the
 * grid's selection. Whenever the chip cube is set, the grid gets the cube's device driver, or has
 * its modules and driver cleared when the cube is null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    public partial class ModuleInfoControl : ChipCubeUserControl
    {
        private ModuleGrid mModuleGrid;

        public LC1100Module Module
        {
            get
            {
                // Before the grid exists there is no module to report.
                if (null == mModuleGrid)
                    return null;
                return mModuleGrid.SelectedModule;
            }
            set
            {
                if (null != mModuleGrid)
                {
                    // A null module clears the grid's list as well as its selection.
                    if (null == value)
                    {
                        mModuleGrid.Modules = null;
                        mModuleGrid.SelectedModule = value;
                    }
                    else
                    {
                        // The grid takes a list, so the single module is wrapped in a list of
                        // capacity one.
                        List<LC1100Module> lModules = new List<LC1100Module>(1);
                        lModules.Add(value);
                        mModuleGrid.Modules = lModules;
                        mModuleGrid.SelectedModule = value;
                    }
                }
            }
        }

        public ModuleGrid.ColumnVisibility VisibleColumns
        {
            get
            {
                // Before the grid exists there are no columns to show or hide.
                if (null == mModuleGrid)
                    return null;
                return mModuleGrid.VisibleColumns;
            }
        }

        public ModuleInfoControl()
        {
            InitializeComponent();

            mModuleGrid = new ModuleGrid();
            mModuleGrid.Parent = this;
            mModuleGrid.BorderStyle = BorderStyle.None;
            mModuleGrid.Dock = DockStyle.Fill;
            // Only column index 2 is hidden.
            mModuleGrid.VisibleColumns[2] = false;            
            mModuleGrid.Grid.BorderStyle = BorderStyle.None;            
   
            // Keeps the grid's driver in step with whichever chip cube is assigned later.
            this.OnChipCubeSet += new EventHandler(ModuleInfoControl_OnChipCubeSet);        
        }

        void ModuleInfoControl_OnChipCubeSet(object sender, EventArgs e)
        {
            if (null != mChipCube)
            {
                mModuleGrid.DeviceDriver = mChipCube.DeviceDriver;
            }
            else
            {
                // With no cube, the grid keeps no stale modules or driver.
                mModuleGrid.Modules = null;

                mModuleGrid.DeviceDriver = null;
            }
        }

    }
}
