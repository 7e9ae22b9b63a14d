/*
 * Wraps one LcRemoteServiceModule in a row bound to a RemoteServiceTreeItem. Setting DataSource
 * takes the item's LCRemoteService and fills the module from its Module or, failing that, from a
 * "type:serial" identifier. It also builds a tooltip listing not-ready device services.
 * RemoteServiceConfigurationChanged lets owners react to configuration changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    public class LcRemoteServiceModuleRow : UserControl, ILdtVisualStyleSupport
    {
        private RemoteServiceTreeItem mDataSource;
        private LcRemoteServiceModule lcModule1;
        private Panel panel1;
        private Panel panel2;
        private ToolTip toolTip1;

        public event EventHandler RemoteServiceConfigurationChanged;

        /// <summary>
        /// Cached when DataSource is set; the LCRemoteService property instead reads the current
        /// item each time.
        /// </summary>
        private LCRemoteService mLCRemoteService = null;

        private System.ComponentModel.IContainer components = null;

        public LcRemoteServiceModuleRow() {
            InitializeComponent();

            // Transparent so the parent's background shows through the row.
            this.BackColor = Color.Transparent;

        }

        public RemoteServiceTreeItem DataSource {
            get { return mDataSource; }
            set {
                mDataSource = value;
                if (mDataSource != null) {
                    mLCRemoteService = mDataSource.RemoteService as LCRemoteService;
                    if (mLCRemoteService != null) {
                        if (mLCRemoteService.Module != null) {
                            lcModule1.SetDataSource(mLCRemoteService.Module);
                        } else {
                            // Fallback when no module object exists: "A:B" gives type A and serial
                            // B, and extra parts after a second colon are ignored. Without a colon
                            // the module display is left unchanged.
                            if (mLCRemoteService.UniqueIdentifier.Contains(":")) {
                                string[] devIDStrs = mLCRemoteService.UniqueIdentifier.Split(':');
                                lcModule1.SetDataSource(new LC1100Module(devIDStrs[0], devIDStrs[1]));
                            }
                        }
                        // Keeps only entries containing ':', that is, device-style identifiers.
                        List<string> notReadyServices = (mLCRemoteService == null) ? new List<string>() : mLCRemoteService.NotReadyRemoteServices.FindAll(temp => temp.Contains(":"));
                        if (notReadyServices.Count > 0) {
                            string tooltip = Strings.RemoteServiceNotesMissingDevice;
                            string missingDevices = "";
                            foreach (var item in notReadyServices) {
                                // Duplicates are skipped by a substring test against the joined
                                // text, so an entry already contained in an earlier one is skipped
                                // as well.
                                if (!missingDevices.Contains(item)) {
                                    if (!item.Contains(":")) {
                                        tooltip = Strings.RemoteServiceNotesMissingDeviceOrService;
                                    }
                                    // Joins entries with ", ", so "A:1" and "B:2" give "A:1, B:2",
                                    // with the note text added in front on the next lines.
                                    if (string.IsNullOrEmpty(missingDevices)) {
                                        missingDevices = item;
                                    } else {
                                        missingDevices = missingDevices + ", " + item;
                                    }
                                }
                            }
                            missingDevices.Trim(',');
                            missingDevices = missingDevices.Insert(0, tooltip);
                            // Setting the text on the module as well spreads it to the module's
                            // child controls.
                            this.toolTip1.SetToolTip(this, missingDevices);
                            this.lcModule1.ToolTipText = missingDevices;
                        }

                        List<string> rs = new List<string>();
                        foreach (var item in mLCRemoteService.RemoteServices) {
                            rs.Add(mLCRemoteService.LookupServiceUserName(item));
                        }
                        foreach (var item in mLCRemoteService.ConfigurableRemoteServices) {
                            rs.Add(mLCRemoteService.LookupServiceUserName(item));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Null when no item is bound or its service is not an LCRemoteService.
        /// </summary>
        public LCRemoteService LCRemoteService
        {
            get {
                if (mDataSource != null) {
                    return mDataSource.RemoteService as LCRemoteService;
                }
                return null;
            }
        }

        public LcRemoteServiceModule LCModule {
            get { return lcModule1; } 
        }
        public void SetPicture(System.Drawing.Image picture) {
            lcModule1.SetPicture(picture);
        }
        /// <summary>
        /// Shows or hides the one-pixel line docked at the top, which starts hidden.
        /// </summary>
        public bool ShowBorderLine
        {
            get { return this.panel1.Visible; }
            set { this.panel1.Visible = value; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void button1_Click(object sender, EventArgs e) {
            LCRemoteServiceConfigurationDialog dlg = new LCRemoteServiceConfigurationDialog();
            dlg.DataSource = this.LCRemoteService;
            dlg.ShowDialog(this);
            dlg.Dispose();
            if (RemoteServiceConfigurationChanged != null) {
                RemoteServiceConfigurationChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Does nothing; the row keeps its own fixed colors.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle) {
            return;
        }

        /// <summary>
        /// The module is docked left with a transparent background and an empty tooltip, which
        /// clears any module tooltips. Both one-pixel border panels start hidden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.toolTip1 = new ToolTip(this.components);
            this.lcModule1 = new LcRemoteServiceModule();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.DarkGray;
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(1, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(333, 1);
            this.panel1.TabIndex = 3;
            this.panel1.Visible = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.DarkGray;
            this.panel2.Dock = DockStyle.Left;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(1, 69);
            this.panel2.TabIndex = 4;
            this.panel2.Visible = false;
            // 
            // lcModule1
            // 
            this.lcModule1.BackColor = Color.Transparent;
            this.lcModule1.DataSource = null;
            this.lcModule1.Dock = DockStyle.Left;
            this.lcModule1.Location = new Point(1, 1);
            this.lcModule1.Name = "lcModule1";
            this.lcModule1.Size = new Size(338, 68);
            this.lcModule1.SmallView = false;
            this.lcModule1.TabIndex = 0;
            this.lcModule1.ToolTipText = "";
            // 
            // LcRemoteServiceModuleRow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.lcModule1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "LcRemoteServiceModuleRow";
            this.Size = new Size(334, 69);
            this.ResumeLayout(false);
        }
    }
}
