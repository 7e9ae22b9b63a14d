/*
 * A dialog lets the user pick a sampler module and, when wanted, the left or right needle of it.
 * SetModules fills the module list, with an optional ignore entry at index 0, and preselects an
 * entry. The module selection handler then shows or hides the needle row depending on whether the
 * ignore entry is chosen, whether any module exists and ShowChannelSelection. SelectedModule and
 * SelectedNeedle read the choices back, with the ignore entry giving an empty string and a hidden
 * needle row giving Right. The two buttons close the form by setting its DialogResult to OK or
 * Cancel.
 */
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    public class DualNeedleSamplerSelection : Form
    {
        /// <summary>
        /// SelectedNeedle casts the needle index 0 or 1 straight to this enum, so Left must stay 0
        /// and Right 1.
        /// </summary>
        public enum NeedleSelection
        {
            Left,
            Right
        }

        /// <summary>
        /// True by default. When false, the needle row stays hidden and SelectedNeedle reports
        /// Right whatever the needle combo box shows.
        /// </summary>
        private bool showChannelSelection;
        /// <summary>
        /// Set by SetModules. When true, module index 0 is the ignore entry and not a real module.
        /// </summary>
        private bool hasIgnoreSamplerItem;

        public DualNeedleSamplerSelection() : base()
        {
            this.InitializeComponent();
            this.showChannelSelection = true;
            this.hasIgnoreSamplerItem = false;
            // Index 1 means Right. The needle row stays hidden until a module selection makes it
            // visible.
            this.cbNeedle.SelectedIndex = 1;
            this.label2.Visible = false;
            this.cbNeedle.Visible = false;
        }

        private void cbModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 hides the needle choice when it holds the ignore item.
            if (hasIgnoreSamplerItem && cbModule.SelectedIndex == 0)
            {
                label2.Visible = false;
                cbNeedle.Visible = false;
            }
            else
            {
                // With no modules the needle row stays hidden, even when channel selection is
                // wanted.
                var visible = (cbModule.Items.Count > 0 && ShowChannelSelection);
                label2.Visible = visible;
                cbNeedle.Visible = visible;
            }
        }

        public bool ShowChannelSelection
        {
            get
            {
                return showChannelSelection;
            }
            set
            {
                this.showChannelSelection = value;
                // Calls the handler directly so the needle row visibility is recomputed at once,
                // without waiting for the next module selection.
                this.cbModule_SelectedIndexChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Get selected sampler string,
        /// </summary>
        public string SelectedModule
        {
            get
            {
                // Gives an empty string both when nothing is selected (index -1) and when the
                // ignore entry at index 0 is selected.
                if (cbModule.SelectedIndex < 0 || (hasIgnoreSamplerItem && cbModule.SelectedIndex == 0))
                {
                    return String.Empty;
                }
                else
                    return cbModule.Items[cbModule.SelectedIndex].ToString();
            }
        }

        public NeedleSelection SelectedNeedle
        {
            get
            {
                if (!ShowChannelSelection)
                {
                    return NeedleSelection.Right;
                }

                // Any index other than 0, including -1, maps to Right.
                return (NeedleSelection)(cbNeedle.SelectedIndex == 0 ? 0 : 1);
            }
            set
            {
                cbNeedle.SelectedIndex = (value == NeedleSelection.Left ? 0 : 1);
            }
        }

        /// <summary>
        /// Set available modules. Note that using this method will rest the current selection i.e. selection will be empty.
        /// </summary>
        /// <param name="modules">list of available module names</param>
        /// <param name="addIgnoreSamplerItem">enable or disable ignore instrument item inside module drop-down list</param>
        public void SetModules(string[] modules, bool addIgnoreSamplerItem)
        {
            // The handler is detached so that clearing and refilling the list does not recompute
            // visibility on a half-built list. It is attached again before the initial selection,
            // so that selection does update the needle row.
            cbModule.SelectedIndexChanged -= cbModule_SelectedIndexChanged;

            // Clear all
            cbModule.SelectedIndex = -1;

            cbModule.Items.Clear();

            if (addIgnoreSamplerItem)
            {
                // The list was just cleared, so the ignore entry always sits at index 0.
                cbModule.Items.Add(Strings.IgnoreSampler);
                hasIgnoreSamplerItem = true;
            }
            else
            {
                hasIgnoreSamplerItem = false;
            }

            cbModule.Items.AddRange(modules);

            cbModule.SelectedIndexChanged += cbModule_SelectedIndexChanged;

            // With one item, index 0 is selected: this is the ignore entry if it was added and
            // modules is empty, otherwise the single module. With more items, index 1 is selected.
            // For example, ignore plus modules A and B gives [ignore, A, B], and A is selected.
            // Without the ignore entry, A and B give [A, B], and B is selected.
            if (cbModule.Items.Count > 0)
            {
                if (cbModule.Items.Count == 1)
                {
                    cbModule.SelectedIndex = 0;
                }
                else
                {
                    cbModule.SelectedIndex = 1;
                }
            }
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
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
        /// SelectedNeedle and its setter treat the first of the two needle entries loaded from
        /// resources as Left and the second as Right.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DualNeedleSamplerSelection));
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.cbNeedle = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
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
            this.panelRight.Controls.Add(this.label3);
            this.panelRight.Controls.Add(this.cbNeedle);
            this.panelRight.Controls.Add(this.label2);
            this.panelRight.Controls.Add(this.cbModule);
            this.panelRight.Controls.Add(this.label1);
            this.panelRight.Controls.Add(this.btnNegativ);
            this.panelRight.Controls.Add(this.btnPositiv);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbNeedle
            // 
            this.cbNeedle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNeedle.FormattingEnabled = true;
            this.cbNeedle.Items.AddRange(new object[] {
            resources.GetString("cbNeedle.Items"),
            resources.GetString("cbNeedle.Items1")});
            resources.ApplyResources(this.cbNeedle, "cbNeedle");
            this.cbNeedle.Name = "cbNeedle";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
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
            // DualNeedleSamplerSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelDialogIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DualNeedleSamplerSelection";
            this.TopMost = true;
            this.panelDialogIcon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.Panel panelDialogIcon;
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.Button btnNegativ;
        protected internal System.Windows.Forms.Button btnPositiv;
        private System.Windows.Forms.ComboBox cbModule;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbNeedle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
