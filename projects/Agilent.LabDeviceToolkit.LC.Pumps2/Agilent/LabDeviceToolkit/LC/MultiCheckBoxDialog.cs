/*
 * A dialog shows one MultiCheckBoxControl for each key of a caller-supplied dictionary of checkbox
 * item lists, laid out in a flow panel. Configure stores the dictionary, sets the title and
 * message, and rebuilds the panel. Each control's SelectionChanged writes that control's current
 * Values back into the dictionary under its key. Because the dictionary is stored by reference,
 * those writes also show up in the caller's instance. The only button sets DialogResult to OK.
 */
using Agilent.LabDeviceToolkit.LC.Pumps2.Dialog;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Checkbox dialog where each group of checkboxes is shown inside its own control container.
    /// </summary>
    public class MultiCheckBoxDialog : Form
    {
        /// <summary>
        /// List of/Dictionary of list of check box items i.e. the state 
        /// each control instance with its items.
        /// </summary>
        internal Dictionary<string, List<CheckBoxDialogItem>> Selection;

        public MultiCheckBoxDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Configure dialog with its content
        /// </summary>
        /// <param name="title">dialog title</param>
        /// <param name="message">dialog message filed text</param>
        /// <param name="items">dictionary holding (items separated by control key) to be shown</param>
        public void Configure(string title, string message, Dictionary<string, List<CheckBoxDialogItem>> items)
        {
            // Kept by reference. Later selection changes replace the lists inside this same
            // dictionary object.
            this.Selection = items;
            this.Text = title;
            this.lblMessage.Text = message;
            CreateSelectionItems();
        }

        private void CreateSelectionItems()
        {
            // Clearing removes the four placeholder controls added by the designer, as well as
            // groups from any earlier Configure call, so only the configured groups remain.
            panel.Controls.Clear();
            foreach (var kvp in Selection)
            {
                // One group per dictionary entry, added in the dictionary's enumeration order.
                // Each group receives its key and that key's item list.
                var multiCheckBoxControl = new MultiCheckBoxControl(kvp.Key, kvp.Value);
                multiCheckBoxControl.SelectionChanged += Check_SelectionChanged;
                panel.Controls.Add(multiCheckBoxControl);
            }
        }

        private void Check_SelectionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var control = sender as MultiCheckBoxControl;
            // The key always exists here, because controls are built only from Selection's keys.
            // Assigning replaces that key's list with the control's current values.
            Selection[control.Key] = control.Values;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer code

        /// <summary>
        /// The four MultiCheckBoxControl instances created here are placeholders.
        /// CreateSelectionItems clears them from the panel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiCheckBoxDialog));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panel = new System.Windows.Forms.FlowLayoutPanel();
            this.multiCheckBoxControl1 = new Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl();
            this.multiCheckBoxControl2 = new Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl();
            this.multiCheckBoxControl3 = new Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl();
            this.multiCheckBoxControl4 = new Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnPositiv = new System.Windows.Forms.Button();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelRight.SuspendLayout();
            this.panel.SuspendLayout();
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
            this.panelRight.Controls.Add(this.panel);
            this.panelRight.Controls.Add(this.lblMessage);
            this.panelRight.Controls.Add(this.btnPositiv);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.multiCheckBoxControl1);
            this.panel.Controls.Add(this.multiCheckBoxControl2);
            this.panel.Controls.Add(this.multiCheckBoxControl3);
            this.panel.Controls.Add(this.multiCheckBoxControl4);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // multiCheckBoxControl1
            // 
            resources.ApplyResources(this.multiCheckBoxControl1, "multiCheckBoxControl1");
            this.multiCheckBoxControl1.Name = "multiCheckBoxControl1";
            // 
            // multiCheckBoxControl2
            // 
            resources.ApplyResources(this.multiCheckBoxControl2, "multiCheckBoxControl2");
            this.multiCheckBoxControl2.Name = "multiCheckBoxControl2";
            // 
            // multiCheckBoxControl3
            // 
            resources.ApplyResources(this.multiCheckBoxControl3, "multiCheckBoxControl3");
            this.multiCheckBoxControl3.Name = "multiCheckBoxControl3";
            // 
            // multiCheckBoxControl4
            // 
            resources.ApplyResources(this.multiCheckBoxControl4, "multiCheckBoxControl4");
            this.multiCheckBoxControl4.Name = "multiCheckBoxControl4";
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // btnPositiv
            // 
            resources.ApplyResources(this.btnPositiv, "btnPositiv");
            this.btnPositiv.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPositiv.Name = "btnPositiv";
            this.btnPositiv.UseVisualStyleBackColor = true;
            // 
            // MultiCheckBoxDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelDialogIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MultiCheckBoxDialog";
            this.TopMost = true;
            this.panelDialogIcon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.Panel panelDialogIcon;
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.Button btnPositiv;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.FlowLayoutPanel panel;
        private Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl multiCheckBoxControl1;
        private Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl multiCheckBoxControl2;
        private Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl multiCheckBoxControl3;
        private Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.MultiCheckBoxControl multiCheckBoxControl4;
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
