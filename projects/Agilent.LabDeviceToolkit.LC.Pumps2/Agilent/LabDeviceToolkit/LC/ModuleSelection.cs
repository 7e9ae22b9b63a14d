/*
 * A modal dialog that lets the user pick one module name from a drop-down list. The caller fills
 * the list with SetModules, shows the form, and on an OK result reads SelectedModule. The two
 * buttons close the form through their DialogResult settings, OK or Cancel, and TopMost keeps it
 * above other windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    public class ModuleSelection : Form
    {
        internal System.Windows.Forms.Panel panelDialogIcon;
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.Button btnNegativ;
        protected internal System.Windows.Forms.Button btnPositiv;
        private System.Windows.Forms.ComboBox cbModule;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;

        public ModuleSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the text of the item at the current index, so a selection must exist. SetModules
        /// provides one by selecting index 0.
        /// </summary>
        public String SelectedModule
        {
            get
            {
                return this.cbModule.Items[this.cbModule.SelectedIndex].ToString();
            }
        }

        /// <summary>
        /// Replaces all items and selects the first one, so modules must hold at least one entry. A
        /// drop-down list has no empty state once it is filled.
        /// </summary>
        public void SetModules(string[] modules)
        {
            this.cbModule.Items.Clear();
            this.cbModule.Items.AddRange(modules);
            this.cbModule.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleSelection));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.cbModule = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnNegativ = new System.Windows.Forms.Button();
            this.btnPositiv = new System.Windows.Forms.Button();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDialogIcon
            // 
            this.panelDialogIcon.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelDialogIcon.Controls.Add(this.pictureDialog);
            resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
            this.panelDialogIcon.Name = "panelDialogIcon";
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.pictureDialog.TabStop = false;
            // 
            // panelRight
            // 
            this.panelRight.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelRight.Controls.Add(this.cbModule);
            this.panelRight.Controls.Add(this.label1);
            this.panelRight.Controls.Add(this.btnNegativ);
            this.panelRight.Controls.Add(this.btnPositiv);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // cbModule
            // 
            this.cbModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbModule.FormattingEnabled = true;
            resources.ApplyResources(this.cbModule, "cbModule");
            this.cbModule.Name = "cbModule";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnNegativ
            // 
            resources.ApplyResources(this.btnNegativ, "btnNegativ");
            this.btnNegativ.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNegativ.Name = "btnNegativ";
            this.btnNegativ.UseVisualStyleBackColor = true;
            // 
            // btnPositiv
            // 
            resources.ApplyResources(this.btnPositiv, "btnPositiv");
            this.btnPositiv.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPositiv.Name = "btnPositiv";
            this.btnPositiv.UseVisualStyleBackColor = true;
            // 
            // ModuleSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelDialogIcon);
            this.Name = "ModuleSelection";
            this.TopMost = true;
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
