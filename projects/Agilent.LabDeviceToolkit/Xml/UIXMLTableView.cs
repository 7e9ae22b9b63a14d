/*
 * Shows the shown tables of a result as read-only grids, each under a title label, in a top-down
 * scrolling panel. Initialize clears the view, registers it as an observer on the running test in
 * run mode, and adds a grid for each table that passes the display and visibility checks. Observer
 * callbacks can arrive on other threads, so they are moved to the UI thread. There they find a
 * table's grid by its Tag and update the DataTable bound to it. Reset unregisters the observer and
 * removes every grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// Shows the TABLES of a result, one grid per table under its title. In run mode it follows the
    /// running test: rows and cells added later appear as they come.
    /// </summary>
    public class UIXMLTableView : UserControl, IResultObserver, INotifyPropertyChanged, ILdtVisualStyleSupport, IVisibilityAware
    {
        /// <summary>
        /// Holds label and grid pairs in the order the tables were added. GridOf scans it, and the
        /// labels never match because their Tag is not set.
        /// </summary>
        private readonly FlowLayoutPanel panelTables = new FlowLayoutPanel();
        /// <summary>
        /// Kept so that Reset can unregister this view. Otherwise a later Initialize would leave it
        /// observing two runs.
        /// </summary>
        private TESTRESULT mTestResults;
        private bool mHasDataToShow;

        public UIXMLTableView()
        {
            panelTables.Dock = DockStyle.Fill;
            panelTables.FlowDirection = FlowDirection.TopDown;
            panelTables.WrapContents = false;
            panelTables.AutoScroll = true;
            Controls.Add(panelTables);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tables with a DISPLAYLEVEL above Standard are shown in Advanced or All mode only.
        /// </summary>
        public DISPLAYLEVEL DisplayMode { get; set; } = DISPLAYLEVEL.Standard;

        /// <summary>
        /// Tables whose MIN_VISIBILITY_LEVEL is above this are not shown.
        /// </summary>
        public int VisibilityLevel { get; set; }

        public bool HasDataToShow
        {
            get { return mHasDataToShow; }
            private set
            {
                // Raises PropertyChanged only on a real change, so setting true for each added
                // table fires once.
                if (mHasDataToShow != value)
                {
                    mHasDataToShow = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasDataToShow"));
                }
            }
        }

        internal void Initialize(TEST testXML, RESULT result, bool runMode, TESTRESULT testResults)
        {
            Reset();
            // In view mode no observer is registered, so the grids stay as first built.
            if (runMode && testResults != null)
            {
                mTestResults = testResults;
                mTestResults.RegisterResultObserver(this);
            }
            if (result != null && result.TABLES != null)
            {
                foreach (TABLE table in result.TABLES)
                    AddTable(table);
            }
        }

        public void Reset()
        {
            if (mTestResults != null)
            {
                mTestResults.UnregisterResultObserver(this);
                mTestResults = null;
            }
            foreach (Control control in panelTables.Controls)
                control.Dispose();
            panelTables.Controls.Clear();
            // Sets the field directly, so clearing the view raises no PropertyChanged.
            mHasDataToShow = false;
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle != null)
                BackColor = visualStyle.TestResult.BackColor;
        }

        private bool IsShown(TABLE table)
        {
            // Relies on enum order. For example, a table at Advanced is hidden in Standard mode
            // but shown in Advanced or higher. A table with MIN_VISIBILITY_LEVEL 2 is also hidden
            // while VisibilityLevel is 1.
            bool levelShown = table.DISPLAYLEVEL <= DISPLAYLEVEL.Standard || DisplayMode >= DISPLAYLEVEL.Advanced;
            return levelShown && table.MIN_VISIBILITY_LEVEL <= VisibilityLevel;
        }

        private DataGridView GridOf(TABLE table)
        {
            foreach (Control control in panelTables.Controls)
            {
                // Tag is compared by reference with the TABLE object.
                if (control.Tag == table)
                    return (DataGridView)control;
            }
            return null;
        }

        private void AddTable(TABLE table)
        {
            // A hidden table returns here on every row event. A table without a grid is built
            // whole from its current ROWS.
            if (!IsShown(table) || GridOf(table) != null)
                return;

            DataTable data = new DataTable(table.TABLETITLE);
            if (table.COLUMNHEADERS != null)
            {
                foreach (string header in table.COLUMNHEADERS)
                    data.Columns.Add(new DataColumn { Caption = header });
            }
            if (table.ROWS != null)
            {
                foreach (ROW row in table.ROWS)
                    AddRow(data, row);
            }

            panelTables.Controls.Add(new Label { Text = table.TABLETITLE, AutoSize = true });
            DataGridView grid = new DataGridView
            {
                Tag = table,
                DataSource = data,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                Width = panelTables.ClientSize.Width - 20,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            // The grid names its generated columns after the DataTable column names, not their
            // captions. After binding, the captions are copied across by index, which assumes the
            // same order and count.
            grid.DataBindingComplete += (s, e) =>
            {
                for (int i = 0; i < grid.Columns.Count; i++)
                    grid.Columns[i].HeaderText = data.Columns[i].Caption;
            };
            panelTables.Controls.Add(grid);
            HasDataToShow = true;
        }

        private static void AddRow(DataTable data, ROW row)
        {
            object[] values = new object[data.Columns.Count];
            // Extra cells are dropped and missing cells stay null. With 3 columns, a 5-cell row
            // keeps its first 3 cells, and a 2-cell row leaves the third value null. A row whose
            // CELL is null gets all nulls.
            for (int i = 0; row.CELL != null && i < Math.Min(values.Length, row.CELL.Length); i++)
                values[i] = row.CELL[i].CELLVAL;
            data.Rows.Add(values);
        }

        /// <summary>
        /// Invoke waits until the action has run. If the control is disposed or has no handle yet,
        /// the exception is swallowed and the update is lost.
        /// </summary>
        private void OnUIThread(Action action)
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
            {
                action();
            }
        }

        #region IResultObserver Members

        public void TablesRowAdded(TABLE table, ROW row)
        {
            OnUIThread(() =>
            {
                DataGridView grid = GridOf(table);
                if (grid == null)
                    AddTable(table);
                else
                    AddRow((DataTable)grid.DataSource, row);
            });
        }

        public void TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
            OnUIThread(() =>
            {
                DataGridView grid = GridOf(table);
                // The cell's position in table.ROWS and row.CELL is used as its index in the
                // DataTable. A row or cell that is unknown or out of range is ignored.
                int rowIndex = table.ROWS == null ? -1 : Array.IndexOf(table.ROWS, row);
                int cellIndex = row.CELL == null ? -1 : Array.IndexOf(row.CELL, cell);
                DataTable data = grid == null ? null : (DataTable)grid.DataSource;
                if (data != null && rowIndex >= 0 && rowIndex < data.Rows.Count && cellIndex >= 0 && cellIndex < data.Columns.Count)
                    data.Rows[rowIndex][cellIndex] = cell.CELLVAL;
            });
        }

        /// <summary>
        /// The remaining observer members do nothing, because this view follows only table rows and
        /// cells.
        /// </summary>
        public void LimitAdded(object limit) { }

        public void NamedValueAdded(NAMEDVALUE namedValue) { }

        public void NamedValueChanged(NAMEDVALUE namedValue) { }

        public void SignalChanged(SIGNAL signal) { }

        public void SignalGraphScaleChanged(SIGNAL signal) { }

        public void SignalCollectionAdded(SIGNALCOLLECTION signalColl) { }

        public void SignalCollectionSignalAdded(SIGNALCOLLECTION signalColl, SIGNAL signal) { }

        public void SignalCollectionSignalChanged(SIGNALCOLLECTION signalColl, SIGNAL signal) { }

        public void SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION signalColl) { }

        public void TestApproximateTimeChanged(string newTime) { }

        public void TestStatusChanged(TESTSTATUS newStatus, TESTSTATUS oldStatus) { }

        public void TestStartTimeChanged(DateTime newTime, DateTime oldTime) { }

        public void TestStopTimeChanged(DateTime newTime, DateTime oldTime) { }

        public void TestEnvironmentIDChanged(string newID, string oldID) { }

        public void TestCommentChanged(string newComment, string oldComment) { }

        public void TestProgressChanged(PROGRESS progress) { }

        public void TestConfigurationChanged(string configuration) { }

        #endregion
    }
}
