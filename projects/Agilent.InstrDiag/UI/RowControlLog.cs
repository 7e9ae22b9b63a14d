/*
 * Shows log results in a read-only grid, one row per result, and reports user actions on those
 * rows through two events. SetData fills the rows, keeps each ILogResult in its row's Tag, sizes
 * the control to fit and sorts by time. Selection changes, left clicks, double clicks on
 * host-command rows and the right-click export menu all hand on the ILogResult stored in the row's
 * Tag. Host-command rows are recognised by comparing the source column text with the converted
 * HostCommand name. The mSelected flag lets a selection made by SetSelection before the control
 * loads be announced again in OnLoad.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Row Control used to display Logs and Host commands.
    /// </summary>
    public partial class RowControlLog : UserControl
    {
        /// <summary>
        /// Set by SetSelection and read in OnLoad to choose between clearing the grid's selection
        /// and raising LogSelected for the first row.
        /// </summary>
        private bool mSelected = false;
        private bool mTimeCol = false;

        //Event holders
        private IResultHandler mLogSelected = null;
        /// <summary>
        /// The events below store their handlers in these fields, so the control can check them for
        /// null and invoke them directly.
        /// </summary>
        private IResultHandler mLogDoubleClick = null;

        /// <summary>
        /// Event for row selection
        /// </summary>
        public event IResultHandler LogSelected
        {
            add { mLogSelected += value; }
            remove { mLogSelected -= value; }
        }

        /// <summary>
        /// Event for host commands which need to be triggered again.
        /// </summary>
        public event IResultHandler LogDoubleClick
        {
            add { mLogDoubleClick += value; }
            remove { mLogDoubleClick -= value; }
        }

        public RowControlLog()
        {
            InitializeComponent();
            // Selection changes that happen while the grid lacks focus are ignored by
            // Grid_SelectionChanged, so filling rows or selecting them in code raises no
            // LogSelected from there.
            dgvLogs.SelectionChanged += new EventHandler(Grid_SelectionChanged);
            dgvLogs.CellDoubleClick += Grid_CellDoubleClick;
            dgvLogs.SortCompare += Grid_SortCompare;
        }

        /// <summary>
        /// Sets the log data.
        /// </summary>        
        public void SetData(List<Common.ILogResult> data, bool timeCol, string instrName)
        {
            mTimeCol = timeCol;
            int height = 1;
            foreach (ILogResult log in data)
            {
                // Instrument-level results show the given instrument name; the others show an id
                // built from the device type and serial.
                string dev = log.InstrumentResult ? instrName : DeviceHelper.GetDevId(log.DeviceType, log.DeviceSerial);
                string msg = log.Title;
                string s = log.LogType;

                if (timeCol)
                {
                    // In time-column mode the device column is hidden, which also changes the
                    // column offsets summed for the context menu position.
                    colDev.Visible = false;
                }

                if (!string.IsNullOrEmpty(log.Result))
                {
                    msg = msg + " - " + log.Result;
                }

                if (!string.IsNullOrEmpty(log.User))
                {
                    msg = msg + " - " + log.User;
                }

                int index = dgvLogs.Rows.Add(new object[] { dev, s, msg, log.TimeStamp.ToString() });

                // Rows whose file path is set but no file exists at that path under
                // AppSet.Settings.LrsPath are drawn in the inactive caption text colour.
                if (!string.IsNullOrEmpty(log.FilePath) && !System.IO.File.Exists(System.IO.Path.Combine(AppSet.Settings.LrsPath, log.FilePath)))
                {
                    dgvLogs.Rows[index].DefaultCellStyle.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.InactiveCaptionText);
                }
                
                dgvLogs.Rows[index].Tag = log;

                // For example, three results with 22-pixel rows give a height of 1 + 3 × 22 = 67.
                height += dgvLogs.Rows[0].Height;
            }

            this.Height = height;

            // The sort is requested on the device column, but Grid_SortCompare compares the time
            // cells, so rows end up newest first; if a time fails to parse, the grid's default
            // comparison of the device column is used for that pair.
            dgvLogs.Sort(colDev, System.ComponentModel.ListSortDirection.Descending);
        }

        /// <summary>
        /// Clear the selection
        /// </summary>
        public void ClearSelection()
        {
            dgvLogs.ClearSelection();
        }

        /// <summary>
        /// Sets the selection.
        /// </summary>
        public void SetSelection()
        {
            // Selects the top row after sorting, which is the newest result.
            dgvLogs.Rows[0].Selected = true;
            mSelected = true;
            if (mLogSelected != null)
                mLogSelected(this, dgvLogs.Rows[0].Tag as ILogResult);
        }

        /// <summary>
        /// On load event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            dgvLogs.RowsDefaultCellStyle.SelectionBackColor = VisualStyle.Navigation.ColSelection;
            dgvLogs.RowsDefaultCellStyle.SelectionForeColor = VisualStyle.Navigation.ColSelectionText;

            // If SetSelection ran before loading, its selection is announced once more now that
            // the control is shown.
            if (!mSelected)
            {
                dgvLogs.ClearSelection();
            }
            else
            {
                if (mLogSelected != null)
                    mLogSelected(this, dgvLogs.Rows[0].Tag as ILogResult);
            }
        }

        #region Private Methods

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            if (dgvLogs.SelectedRows.Count == 0 || !dgvLogs.Focused)
            {
                return;
            }
            if (mLogSelected != null)
                mLogSelected(this, dgvLogs.SelectedRows[0].Tag as ILogResult);
        }

        private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow selectedRow = dgvLogs.Rows[e.RowIndex];
            
            // Only host-command rows raise LogDoubleClick; other rows ignore double clicks.
            if (selectedRow.Cells[colSource.Index].Value.ToString() == ResourceEnumConverter.ConvertToString(ResultType.HostCommand))
            {
                if (mLogDoubleClick != null)
                    mLogDoubleClick(this, selectedRow.Tag as ILogResult);
            }
        }

        private void Grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            try
            {
               DateTime t1 = DateTime.Parse(dgvLogs.Rows[e.RowIndex1].Cells[this.colTime.Name].Value.ToString());
               DateTime t2 = DateTime.Parse(dgvLogs.Rows[e.RowIndex2].Cells[this.colTime.Name].Value.ToString());
               e.SortResult = t1.CompareTo(t2);
               e.Handled = true;
            }
            catch(Exception) { }

        }

        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Focusing the grid first means the selection change below passes the focus check
                // in Grid_SelectionChanged and raises LogSelected.
                dgvLogs.Focus();
                DataGridViewRow row = dgvLogs.Rows[e.RowIndex];                
                dgvLogs.CurrentCell = row.Cells[1];
                dgvLogs.Rows[e.RowIndex].Selected = true;
                
                if (row.Cells[colSource.Index].Value.ToString() == ResourceEnumConverter.ConvertToString(ResultType.HostCommand))
                {
                    // Adds up the widths of the visible columns left of the clicked one; for
                    // example, with the device column hidden and the source column 80 wide, a
                    // click in the message column gives 80.
                    int width = 0;
                    for (int i = 0; i < e.ColumnIndex; i++)
                    {
                        if (dgvLogs.Columns[i].Visible)
                            width += dgvLogs.Columns[i].Width;
                    }

                    // e.X and e.Y are relative to the clicked cell, so the column widths and row
                    // offset turn them into control coordinates before converting to screen
                    // coordinates.
                    cmExport.Show(this.PointToScreen(new System.Drawing.Point(e.X + width, e.Y + e.RowIndex * dgvLogs.RowTemplate.Height)));
                }
            }
            else if (e.RowIndex >= 0 && mLogSelected != null)
            {
                // A click on a row that the grid shows selected already (Mono's grid selects the
                // first row once it is shown) changes no selection, so it is passed on here.
                mLogSelected(this, dgvLogs.Rows[e.RowIndex].Tag as ILogResult);
            }
        }

        private void ExportLog_Click(object sender, EventArgs e)
        {
            // Exports just the one selected row, wrapped in a single-item list.
            if (dgvLogs.SelectedRows.Count == 1)
            {
                DataGridViewRow selectedRow = dgvLogs.SelectedRows[0];

                if (selectedRow.Tag is ILogResult)
                {

                    List<ILogResult> loggers = new List<ILogResult>();
                    loggers.Add(selectedRow.Tag as ILogResult);
                    AppController.Instance.ExportResults(loggers);
                }
            }
        }
        #endregion       

    }
}
