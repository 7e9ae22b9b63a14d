/*
 * Lists an instrument's modules in a read-only, single-selection grid with three columns (marker,
 * module text, state), one row per module, with each row's Tag holding its module. Assigning
 * Instrument sets DeviceDriver before Modules, so the first state texts come from the new driver.
 * The DeviceDriver setter moves the DataReceived subscription from the old driver to the new one.
 * When the driver reports LCEventData, every row's state text is recomputed on the UI thread.
 * Selection changes are passed on as SelectionChanged only while Selectable is true, and disposal
 * detaches from the driver.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Lists the modules of an instrument, one row each: a marker, the module (label name, type
    /// and serial) and its state, which follows the driver's events. A row can be selected.
    /// </summary>
    public class ModuleGrid : UserControl
    {
        /// <summary>
        /// Carries the module of the selected row, read when the grid's selection changes;
        /// SelectedModule is null when no row is selected.
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            public SelectionChangedEventArgs(LC1100Module selectedModule)
            {
                SelectedModule = selectedModule;
            }

            public LC1100Module SelectedModule { get; }
        }

        /// <summary>Shows or hides a column (0 marker, 1 module, 2 state).</summary>
        public class ColumnVisibility
        {
            private readonly DataGridView grid;

            internal ColumnVisibility(DataGridView grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// Column numbers index grid.Columns directly, so a number outside 0 to 2 throws from
            /// the column collection.
            /// </summary>
            public bool this[int column]
            {
                get { return grid.Columns[column].Visible; }
                set { grid.Columns[column].Visible = value; }
            }
        }

        private readonly DataGridView grid;
        private IxteVexDevDrv deviceDriver;
        private LCBase.InstrumentControl instrument;
        private List<LC1100Module> modules;
        /// <summary>
        /// Only controls whether SelectionChanged is raised; rows can still be selected in the grid
        /// while this is false.
        /// </summary>
        private bool selectable = true;

        public event EventHandler ModuleListUpdated;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public ModuleGrid()
        {
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                ColumnHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BorderStyle = BorderStyle.None,
                BackgroundColor = SystemColors.Control,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            // Marker and State start hidden, so only the module text shows until VisibleColumns
            // changes that; the fill weights 10, 60 and 30 share the width among the visible
            // columns.
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Marker", FillWeight = 10, Visible = false });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Module", FillWeight = 60 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "State", FillWeight = 30, Visible = false });
            grid.SelectionChanged += (s, e) =>
            {
                if (selectable)
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(SelectedModule));
            };
            VisibleColumns = new ColumnVisibility(grid);
            Controls.Add(grid);
        }

        public ColumnVisibility VisibleColumns { get; }

        public DataGridView Grid => grid;

        public bool HeaderVisible
        {
            get { return grid.ColumnHeadersVisible; }
            set { grid.ColumnHeadersVisible = value; }
        }

        public bool Selectable
        {
            get { return selectable; }
            set { selectable = value; }
        }

        public SelectionStyle SelectionStyle { get; set; }

        public Color SelectionBackColor
        {
            get { return grid.DefaultCellStyle.SelectionBackColor; }
            set { grid.DefaultCellStyle.SelectionBackColor = value; }
        }

        public Color SelectionForeColor
        {
            get { return grid.DefaultCellStyle.SelectionForeColor; }
            set { grid.DefaultCellStyle.SelectionForeColor = value; }
        }

        public ImageList EMFStateImages { get; set; }

        public bool IgnoreEMFEvents { get; set; }

        public bool ShowDeviceOccupiedIcon { get; set; }

        /// <summary>Setting the instrument takes its driver and modules.</summary>
        public LCBase.InstrumentControl Instrument
        {
            get { return instrument; }
            set
            {
                instrument = value;
                // A null instrument only clears this field; the previous driver subscription and
                // rows stay as they were.
                if (value != null)
                {
                    // The driver must come first, because the Modules setter reads each row's
                    // state text from the current driver.
                    DeviceDriver = value.DeviceDriver;
                    Modules = value.DeviceDriver.Modules;
                }
            }
        }

        public IxteVexDevDrv DeviceDriver
        {
            get { return deviceDriver; }
            set
            {
                // The handler is detached from the old driver so this grid stops refreshing on its
                // events; assigning the same driver again removes and re-adds the handler, leaving
                // one subscription.
                if (deviceDriver != null)
                    deviceDriver.DataReceived -= DeviceDriver_DataReceived;
                deviceDriver = value;
                if (deviceDriver != null)
                    deviceDriver.DataReceived += DeviceDriver_DataReceived;
            }
        }

        public List<LC1100Module> Modules
        {
            get { return modules; }
            set
            {
                modules = value;
                // The rows are rebuilt from scratch and the list is kept by reference, so later
                // changes to that list only show once Modules is assigned again.
                grid.Rows.Clear();
                if (modules != null)
                {
                    foreach (LC1100Module module in modules)
                    {
                        // For label L, type T and serial S the module cell reads "L (T:S)"; the
                        // marker cell stays empty.
                        int row = grid.Rows.Add(string.Empty, module.ModuleLabelName + " (" + module.ModuleType + ":" + module.ModuleSerial + ")", StateText(module));
                        grid.Rows[row].Tag = module;
                    }
                }
                // Runs after the rows are added, so no row is selected after a load.
                grid.ClearSelection();
                ModuleListUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public LC1100Module SelectedModule
        {
            get { return grid.SelectedRows.Count > 0 ? grid.SelectedRows[0].Tag as LC1100Module : null; }
            // Looks the module up by its position in the modules list, which matches the row order
            // built by Modules; null, no list, or a module not in the list gives -1, which clears
            // the selection.
            set { SelectedModuleIndex = value == null || modules == null ? -1 : modules.IndexOf(value); }
        }

        public int SelectedModuleIndex
        {
            get { return grid.SelectedRows.Count > 0 ? grid.SelectedRows[0].Index : -1; }
            set
            {
                // Clearing first means an index out of range, such as -1, leaves no row selected.
                grid.ClearSelection();
                if (value >= 0 && value < grid.Rows.Count)
                    grid.Rows[value].Selected = true;
            }
        }

        /// <summary>Width of a cell in pixels, -1 when there is no such cell.</summary>
        public int GetColumnWidth(int row, int column)
        {
            // The row is only range-checked, because every row shares the column width; a hidden
            // column also gives -1.
            if (row < 0 || row >= grid.Rows.Count || column < 0 || column >= grid.Columns.Count || !grid.Columns[column].Visible)
                return -1;
            return grid.Columns[column].Width;
        }

        /// <summary>
        /// Empty when no driver is set; otherwise it is the driver's state for the module as text.
        /// </summary>
        private string StateText(LC1100Module module) => deviceDriver == null ? string.Empty : deviceDriver.GetModuleState(module).ToString();

        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Other event data is ignored, and without a window handle BeginInvoke cannot post, so
            // events before the handle exists are dropped.
            if (!(e.Data is LCEventData) || !IsHandleCreated)
                return;
            // BeginInvoke posts the refresh to the control's UI thread without blocking the
            // caller, and every row is refreshed whichever module the event concerns.
            BeginInvoke(new MethodInvoker(() =>
            {
                foreach (DataGridViewRow row in grid.Rows)
                    row.Cells[2].Value = StateText((LC1100Module)row.Tag);
            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DeviceDriver = null;
            base.Dispose(disposing);
        }
    }
}
