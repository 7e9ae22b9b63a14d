using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.UIControls;
using System.Diagnostics.CodeAnalysis;
namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// RowModuleEditSys is a hosting class for the LcModule object used within the System Overview screen.</summary>
    /// <remarks>
    /// Replaces RowModuleEdit (used in LC Overview screen), because this type of hosting object requires renders a compact size than the LC Overview screen versions.
    /// without BorderStyle fixed 3D as those other RowModuleEdit-based controls cause undesirable double-borders in the 
    /// compact size these controls need within System Overview screen.</remarks>
#pragma warning restore 1591
    public class RowModuleEditSys : UserControl
    {
        Agilent.InstrDiag.UIControls.LcModule module;

        /// <summary>Constructor</summary>
        public RowModuleEditSys()
        {
            InitializeComponent();
            // The module is built in code, not by the designer, so it can only be added once
            // InitializeComponent has created pnlLcMod. Fill docking makes it follow the panel,
            // which is anchored on all four sides.
            module = new LcModule();
            module.Dock = DockStyle.Fill;
            // SmallView is set before the module joins the panel, so it is laid out from the start
            // in the compact 218 x 39 area this row provides.
            module.SmallView = true;
            pnlLcMod.Controls.Add(module);
        }

        /// <summary>Event to indicate that the "delete" button has been pressed by the user</summary>
        public event EventHandler Remove;

        /// <summary>allows GUI to set its specific device for the Datasource.
        /// Get - return the data source instance from the Module control</summary>
        /// <remarks>Devicess connected for GUI update through the Datasource property, but those instances are located
        /// within the Module classes. Therefore, this functionality is needed to gain access to its module object.</remarks>
#pragma warning restore 1591
        public ILabDevice DataSource
        {
            // This is a plain pass-through; the row keeps no device of its own, so the getter
            // returns whatever the module currently holds.
            get { return module.DataSource; }
            set { module.DataSource = value; }
        }

#pragma warning restore 1591
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // The sender is this row, so one handler shared by many rows can tell which row to
            // remove. With no subscriber the click does nothing.
            if (Remove != null) { Remove(this, new EventArgs()); }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
#pragma warning restore 1591
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this branch does not run. The panel,
            // button and module are disposed as child controls by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

#pragma warning disable 419
        /// <summary>Required method for Designer support</summary>
        [SuppressMessage("Microsoft.Design", "CA1101:PrefixLocalCallsWithThis", Justification="Implementation of interface returns this.")]
        private void InitializeComponent()
        {
            this.pnlLcMod = new System.Windows.Forms.Panel();
            this.btnRemove = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pnlLcMod
            // 
            this.pnlLcMod.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLcMod.Location = new System.Drawing.Point(0, 0);
            this.pnlLcMod.Name = "pnlLcMod";
            this.pnlLcMod.Size = new System.Drawing.Size(218, 39);
            this.pnlLcMod.TabIndex = 0;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.delete_32x32;
            this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Location = new System.Drawing.Point(230, 10);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(20, 20);
            this.btnRemove.TabIndex = 9;
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // RowModuleEditSys
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.pnlLcMod);
            this.Name = "RowModuleEditSys";
            this.Size = new System.Drawing.Size(263, 39);
            this.ResumeLayout(false);

        }
#pragma warning restore 419

        private System.Windows.Forms.Panel pnlLcMod;
        private System.Windows.Forms.Button btnRemove;

        /// <summary>Required designer variable</summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

    }
}
