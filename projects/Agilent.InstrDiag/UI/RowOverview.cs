/*
 * Shows one device's status, its option list and its EMF warning state as icons, small grids and
 * tooltips, kept in step with the device. Setting DataSource fills all three areas through
 * SetStatus, SetOptions and SetEMF, then binds Device_PropertyChanged so that later property
 * changes re-run only the matching setter. SetStatus stores the status in mStat, which SetEMF
 * reads, so status must be applied before EMF. SetStatus also reads StatusInformation from
 * mDataSource, so DataSource has to be set before any change notification arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.InstrDiag.Common;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.InstrDiag.UI
{
    /// <summary>UserControl for overview of a single instrument link, module, or device within a system context (Overview or Configuration modes)</summary>
#pragma warning restore 1591
    public class RowOverview : UserControl
    {
        /// <summary>
        /// Starts at Offline, so any EMF decision made before SetStatus runs falls into the
        /// not-connected branch, outside review mode.
        /// </summary>
        Status mStat = Status.Offline;
        ILabDevice mDataSource;
        /// <summary>
        /// Holds the property-change subscription made in the DataSource setter; Dispose releases
        /// it through ClearBindings.
        /// </summary>
        DataBinder mDataBinder = new DataBinder();

        /// <summary>Constructor</summary>
        public RowOverview()
        {
            InitializeComponent();
            using (Graphics g = CreateGraphics())
            {
                // Scales the 16-pixel design row height by screen DPI, for example 16 * 144 / 96 =
                // 24 pixels at 144 DPI; OnResize relies on this height to fit whole rows.
                dgvOptions.RowTemplate.Height = (int)Math.Round(16 * g.DpiY / 96);
                dgvStat.RowTemplate.Height = (int)Math.Round(16 * g.DpiY / 96);
            }
            // In review mode the status panel is hidden entirely.
            if (Globals.ReviewMode) { panel3.Visible = false; }
        }

        /// <summary>Datasource for the instance of this control</summary>
#pragma warning restore 1591
        public ILabDevice DataSource
        {
            get { return mDataSource; }
            set
            {
                // The value must not be null, because its members are read on the next lines
                // without a check.
                mDataSource = value;
                // Status goes first because SetEMF picks its icon from the mStat that SetStatus
                // stores.
                SetStatus(mDataSource.Status);
                SetOptions(mDataSource.Details);
                SetEMF(mDataSource.EmfWarnings);
                mDataBinder.AddBinding(Device_PropertyChanged, mDataSource);
            }
        }

        /// <summary>set the context menu for this row</summary>
#pragma warning restore 1591
        public void SetDataSource(ILabInstrument instr, ILabDevice dev)
        {
            if (dev != null)
            {
                // The menu comes from the instrument's control, not from dev; dev only decides
                // whether a menu is set at all.
                this.ContextMenuStrip = instr.Control.GetContextMenu(String.Empty, String.Empty);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
#pragma warning restore 1591
        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared first so that device notifications stop updating controls that
            // are about to be disposed.
            mDataBinder.ClearBindings();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The context menu is not part of components, so it is disposed separately here.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Dispose();
            }
            base.Dispose(disposing);
        }

#pragma warning restore 1591
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            //by design the number of options showed in the Overview should be a multiple of 16 to leave 
            //the numbers end exactly where the previous row ends
            int height = this.dgvOptions.RowTemplate.Height;
            // Rounds the grid height down to whole rows after a 10-pixel margin: with Height 60
            // and rows of 16, (50 / 16) * 16 = 48, which shows three full rows and no partial one.
            this.dgvOptions.Height = ((this.Height - 10) / height) * height;
        }

        private void SetStatus(Status stat)
        {
            mStat = stat;

            dgvStat.Rows.Clear();
            tipStat.RemoveAll();
            // Keeps each tooltip visible for 30 seconds.
            tipStat.AutoPopDelay = 30000;
            switch (mStat)
            {
                case Status.Done:
                    pbStat.Image = global::Agilent.InstrDiag.Properties.Resources.InstStatGray14;
                    break;
                case Status.Normal:
                    pbStat.Image = global::Agilent.InstrDiag.Properties.Resources.InstStatGreen14;
                    break;
                case Status.Warning:
                    pbStat.Image = global::Agilent.InstrDiag.Properties.Resources.InstStatYellow14;
                    break;
                case Status.Error:
                    pbStat.Image = global::Agilent.InstrDiag.Properties.Resources.InstStatRed14;
                    break;
                case Status.FatalError:
                    pbStat.Image = global::Agilent.InstrDiag.Properties.Resources.InstStatRed14;
                    break;
                // For any status other than the five listed, the EMF icon is also reset to
                // not-connected; a later SetEMF call may replace it.
                default: // both NotConnected and NotDefined
                    pbStat.Image = global::Agilent.InstrDiag.Properties.Resources.InstStatWhite14;
                    pbEMF.Image = global::Agilent.InstrDiag.Properties.Resources.EMF_NotConnected; 
                    break;
            }

            String statStr = String.Empty;
            // Each status line goes both into the grid and into one combined tooltip; the final
            // line break is trimmed, and no tooltip is set when there are no lines, since
            // RemoveAll already cleared the old one.
            foreach (string str in mDataSource.StatusInformation)
            {
                dgvStat.Rows.Add("- " + str);
                statStr = statStr + "- " + str + "\r\n";
            }
            if (!String.IsNullOrEmpty(statStr)) { tipStat.SetToolTip(dgvStat, statStr.TrimEnd(new char[] { '\r', '\n' })); }

            // The ellipsis label signals that there are more lines than the four that fit.
            lblStatEllipse.Visible = (dgvStat.Rows.Count > 4);
            // Fewer lines sit lower so that the block stays vertically centred: 0 or 1 line at 27,
            // 2 at 19, 3 at 11, four or more at 0, moving up 8 pixels, half a design row, for each
            // extra line.
            switch (dgvStat.Rows.Count)
            {
                case 0:
                case 1:
                    dgvStat.Location = new Point(dgvStat.Left, 27);
                    break;
                case 2:
                    dgvStat.Location = new Point(dgvStat.Left, 19);
                    break;
                case 3:
                    dgvStat.Location = new Point(dgvStat.Left, 11);
                    break;
                default:
                    dgvStat.Location = new Point(dgvStat.Left, 0);
                    break;
            }
        }

        private void SetEMF(List<String> warnings)
        {
            tipEMF.RemoveAll();
            tipEMF.AutoPopDelay = 30000;

            // Checks run in priority order: a status at or after Offline in enum order outside
            // review mode, then the Basic product level, then null warnings meaning nothing
            // observed, and only then the warning count.
            if ((mStat >= Status.Offline) && !Globals.ReviewMode)
            {
                pbEMF.Image = global::Agilent.InstrDiag.Properties.Resources.EMF_NotConnected;
            }
            else if (AppSet.Settings.ProductLevel == ProductLevel.Basic)
            {
                pbEMF.Image = global::Agilent.InstrDiag.Properties.Resources.EMF_unknownCM;
                tipEMF.SetToolTip(pbEMF, Resources.Strings.noBasicEMF);
            }
            else if (warnings == null)
            {
                pbEMF.Image = global::Agilent.InstrDiag.Properties.Resources.EMF_unknownCM;
                tipEMF.SetToolTip(pbEMF, Resources.Strings.noObservedEMF);
            }
            else
            {
                string emfStr = "";
                // The text is built before the count check but is used only when there is at least
                // one warning.
                foreach (string warning in warnings) { emfStr = emfStr + "- " + warning + "\r\n"; }

                if (warnings.Count > 0)
                {
                    pbEMF.Image = global::Agilent.InstrDiag.Properties.Resources.EMF_warningCM;
                    tipEMF.SetToolTip(pbEMF, emfStr.TrimEnd(new char[] { '\r', '\n' }));
                }
                else
                {
                    pbEMF.Image = global::Agilent.InstrDiag.Properties.Resources.EMF_okCM;
                    tipEMF.SetToolTip(pbEMF, Resources.Strings.tipNoWarnings);
                }
            }
        }

        private void SetOptions(List<String> value)
        {
            // A null list is treated as empty, so the grid and tooltip are still cleared.
            if (value == null) { value = new List<string>(); }

            lblEllipse.Visible = (value.Count > 4);

            dgvOptions.Rows.Clear();
            tipOptions.RemoveAll();
            tipOptions.AutoPopDelay = 30000;
            // With no options the method returns after clearing, leaving the grid and tooltip
            // empty.
            if (value.Count == 0)
            {
                return;
            }
            else
            {
                // The line break is placed before each later option, so there is no trailing break
                // to trim, unlike the status text.
                string optString = " - " + value[0];
                dgvOptions.Rows.Add(" - " + value[0]);
                for (int i = 1; i < value.Count; i++)
                {
                    optString = optString + "\r\n - " + value[i];
                    dgvOptions.Rows.Add(" - " + value[i]);
                }
                tipOptions.SetToolTip(dgvOptions, optString);
            }
        }

        /// <summary>
        /// Dispatches on the property name string; any name not listed is ignored. Status and
        /// StatusInformation both re-run SetStatus because it redraws the icon and the lines
        /// together.
        /// </summary>
        private void Device_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Details":
                    SetOptions((sender as ILabDevice).Details);
                    break;
                case "Status":
                case "StatusInformation":
                    SetStatus((sender as ILabDevice).Status);
                    break;
                case "EmfWarnings":
                    SetEMF((sender as ILabDevice).EmfWarnings);
                    break;
            }
        }

        /// <summary>
        /// Turning Active off and back on hides any tooltip already shown and enables it again, so
        /// it can reappear after a click on the options grid.
        /// </summary>
        private void lbOptions_Click(object sender, EventArgs e)
        {
            tipOptions.Active = false;
            tipOptions.Active = true;
        }

        private void lbEMF_Click(object sender, EventArgs e)
        {
            tipEMF.Active = false;
            tipEMF.Active = true;
        }

        private void lbStat_Click(object sender, EventArgs e)
        {
            tipStat.Active = false;
            tipStat.Active = true;
        }

        #region Component Designer generated code

#pragma warning disable 419
        /// <summary>Required method for Designer support</summary>
        [SuppressMessage("Microsoft.Design", "CA1101:PrefixLocalCallsWithThis", Justification = "Implementation of interface returns this.")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RowOverview));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel3 = new System.Windows.Forms.Panel();
            this.dgvStat = new System.Windows.Forms.DataGridView();
            this.colStat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pbStat = new System.Windows.Forms.PictureBox();
            this.lblStatEllipse = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pbEMF = new System.Windows.Forms.PictureBox();
            this.tipOptions = new System.Windows.Forms.ToolTip(this.components);
            this.tipEMF = new System.Windows.Forms.ToolTip(this.components);
            this.tipStat = new System.Windows.Forms.ToolTip(this.components);
            this.dgvOptions = new System.Windows.Forms.DataGridView();
            this.colOpt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblEllipse = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStat)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbEMF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.dgvStat);
            this.panel3.Controls.Add(this.pbStat);
            this.panel3.Controls.Add(this.lblStatEllipse);
            this.panel3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel3.Name = "panel3";
            // 
            // dgvStat
            // 
            this.dgvStat.AllowUserToAddRows = false;
            this.dgvStat.AllowUserToDeleteRows = false;
            this.dgvStat.AllowUserToResizeColumns = false;
            this.dgvStat.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgvStat, "dgvStat");
            this.dgvStat.BackgroundColor = System.Drawing.Color.White;
            this.dgvStat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvStat.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvStat.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvStat.ColumnHeadersVisible = false;
            this.dgvStat.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colStat});
            this.dgvStat.MultiSelect = false;
            this.dgvStat.Name = "dgvStat";
            this.dgvStat.ReadOnly = true;
            this.dgvStat.RowHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.dgvStat.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvStat.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.dgvStat.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.dgvStat.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvStat.RowTemplate.Height = 16;
            this.dgvStat.RowTemplate.ReadOnly = true;
            this.dgvStat.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvStat.ShowCellToolTips = false;
            // 
            // colStat
            // 
            this.colStat.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colStat, "colStat");
            this.colStat.Name = "colStat";
            this.colStat.ReadOnly = true;
            // 
            // pbStat
            // 
            resources.ApplyResources(this.pbStat, "pbStat");
            this.pbStat.Name = "pbStat";
            this.pbStat.TabStop = false;
            // 
            // lblStatEllipse
            // 
            resources.ApplyResources(this.lblStatEllipse, "lblStatEllipse");
            this.lblStatEllipse.Name = "lblStatEllipse";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.pbEMF);
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel2.Name = "panel2";
            // 
            // pbEMF
            // 
            resources.ApplyResources(this.pbEMF, "pbEMF");
            this.pbEMF.Name = "pbEMF";
            this.pbEMF.TabStop = false;
            // 
            // tipOptions
            // 
            this.tipOptions.AutomaticDelay = 0;
            this.tipOptions.ShowAlways = true;
            // 
            // tipEMF
            // 
            this.tipEMF.AutomaticDelay = 0;
            this.tipEMF.ShowAlways = true;
            // 
            // tipStat
            // 
            this.tipStat.AutomaticDelay = 0;
            this.tipStat.ShowAlways = true;
            // 
            // dgvOptions
            // 
            this.dgvOptions.AllowUserToAddRows = false;
            this.dgvOptions.AllowUserToDeleteRows = false;
            this.dgvOptions.AllowUserToResizeColumns = false;
            this.dgvOptions.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgvOptions, "dgvOptions");
            this.dgvOptions.BackgroundColor = System.Drawing.Color.White;
            this.dgvOptions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvOptions.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvOptions.ColumnHeadersVisible = false;
            this.dgvOptions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colOpt});
            this.dgvOptions.MultiSelect = false;
            this.dgvOptions.Name = "dgvOptions";
            this.dgvOptions.ReadOnly = true;
            this.dgvOptions.RowHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.dgvOptions.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvOptions.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.dgvOptions.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.dgvOptions.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvOptions.RowTemplate.Height = 16;
            this.dgvOptions.RowTemplate.ReadOnly = true;
            this.dgvOptions.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvOptions.ShowCellToolTips = false;
            this.dgvOptions.Click += new System.EventHandler(this.lbOptions_Click);
            // 
            // colOpt
            // 
            this.colOpt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colOpt, "colOpt");
            this.colOpt.Name = "colOpt";
            this.colOpt.ReadOnly = true;
            // 
            // lblEllipse
            // 
            resources.ApplyResources(this.lblEllipse, "lblEllipse");
            this.lblEllipse.Name = "lblEllipse";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // RowOverview
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.dgvOptions);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lblEllipse);
            this.Name = "RowOverview";
            resources.ApplyResources(this, "$this");
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvStat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbStat)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbEMF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvOptions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
#pragma warning restore 419

        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox pbStat;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pbEMF;
        /// <summary>
        /// All three tooltips are created with components as their container, so the Dispose
        /// override releases them along with it.
        /// </summary>
        private System.Windows.Forms.ToolTip tipOptions;
        private System.Windows.Forms.ToolTip tipEMF;
        private System.Windows.Forms.ToolTip tipStat;
        private System.Windows.Forms.DataGridView dgvOptions;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOpt;
        private System.Windows.Forms.Label lblEllipse;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridView dgvStat;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStat;
        private System.Windows.Forms.Label lblStatEllipse;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

        /// <summary>Required designer variable</summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

    }
}
