/*
 * Modal form that collects self-test options. These are six test checkboxes, all checked by
 * default, and a choice between a blank nut and a sampler picked from a drop-down list. A caller
 * fills it first with SetSampler and SetMixer, shows it, and then reads the Do… properties,
 * SamplerID and MixerInstalled. A data binding ties the list's visibility to the sampler radio
 * button, so the list appears only while that option is chosen.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class SelfTestDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Item stored in the sampler list. The list shows ToString, and SamplerID reads
        /// ModuleUniqueIdentifier back from the selected item.
        /// </summary>
        public class ComboBoxItem
        {
            string text;
            string extraInfo;
            string moduleUniqueIdentifier;

            public string ExtraInfo
            {
                get { return extraInfo; }
                set { extraInfo = value; }
            }
            public string Text
            {
                get { return text; }
                set { text = value; }
            }
            public string ModuleUniqueIdentifier
            {
                get { return moduleUniqueIdentifier; }
                set { moduleUniqueIdentifier = value; }
            }
            public ComboBoxItem(string moduleUniqueIdentifier, string text, string extraInfo)
            {
                this.moduleUniqueIdentifier = moduleUniqueIdentifier;
                this.text = text;
                this.extraInfo = extraInfo;
            }
            public ComboBoxItem(string moduleUniqueIdentifier, string text)
            {
                this.moduleUniqueIdentifier = moduleUniqueIdentifier;
                this.text = text;
                this.extraInfo = string.Empty;
            }

            public override string ToString()
            {
                // Falls back to the identifier when text is null or empty. For example, an item
                // built from ("M1", "") is shown as M1.
                return string.IsNullOrEmpty(text) ? moduleUniqueIdentifier : text;
            }
        }

        /// <summary>
        /// Set only through SetMixer and false until it is called.
        /// </summary>
        private bool _MixerInstalled;

        internal Panel panelRight;
        protected internal Button btnCancel;
        protected internal Button btnOk;
        internal Panel panelDialogIcon;
        protected internal PictureBox pictureDialog;
        private CheckBox cbFilterRest;
        private CheckBox cbMixerRest;
        private CheckBox cbTotalPumpLeak;
        private CheckBox cbFilterLeak;
        private CheckBox cbMixerLeak;
        private CheckBox cbPumpLeak;
        private Label label1;
        private RadioButton radioBlanknut;
        private RadioButton radioSampler;
        private Label label2;
        private ComboBox comboSampler;

        private System.ComponentModel.IContainer components = null;

        public SelfTestDlg()
        {
            InitializeComponent();
            // Binds comboSampler.Visible to radioSampler.Checked, so the list hides and shows as
            // the user switches between the sampler and blank nut options.
            comboSampler.DataBindings.Add(new Binding("Visible", radioSampler, "Checked"));
        }

        public string SamplerID
        {
            get
            {
                // Returns empty for the blank nut option. Otherwise it casts the selected item,
                // which needs an item to be selected; SetSampler selects index 0 for a nonempty
                // list.
                return radioBlanknut.Checked ? string.Empty : 
                    ((ComboBoxItem)comboSampler.SelectedItem).ModuleUniqueIdentifier;
            }
        }

        public bool MixerInstalled
        {
            get { return _MixerInstalled; }
        }

        public bool DoPumpLeakTest
        {
            get { return cbPumpLeak.Checked; }
        }

        public bool DoMixerLeakTest
        {
            get { return cbMixerLeak.Checked; }
        }

        public bool DoFilterLeakTest
        {
            get { return cbFilterLeak.Checked; }
        }

        public bool DoTotalPumpLeakTest
        {
            get { return cbTotalPumpLeak.Checked; }
        }

        public bool DoMixerRestrictionTest
        {
            get { return cbMixerRest.Checked; }
        }

        public bool DoFilterRestrictionTest
        {
            get { return cbFilterRest.Checked; }
        }

        public void SetSampler(List<ComboBoxItem> sampler)
        {
            // With no samplers, the dialog forces the blank nut choice and disables the sampler
            // option, so SamplerID returns empty.
            if (sampler.Count == 0)
            {
                radioBlanknut.Checked = true;
                radioSampler.Enabled = false;
                comboSampler.Visible = false;
            }
            else
            {
                // Inside this branch Count is at least 1, so both expressions are true.
                radioSampler.Checked = sampler.Count > 0;
                radioSampler.Enabled = sampler.Count > 0;
                // AddRange appends to the existing items, so calling SetSampler a second time adds
                // to the list rather than replacing it.
                comboSampler.Items.AddRange(sampler.ToArray());
                // Selects the first sampler by default so that SamplerID has an item to read.
                comboSampler.SelectedIndex = 0;
                // Only present the selection list if there are more than one sampler.
                comboSampler.Enabled = (comboSampler.Items.Count > 1);
            }
        }

        public void SetMixer(bool installed)
        {
            _MixerInstalled = installed;
            // When no mixer is installed, both mixer tests are unchecked and their labels get the
            // not-found text appended. The boxes stay enabled.
            if (!installed)
            {
                cbMixerLeak.Checked = false;
                cbMixerRest.Checked = false;
                cbMixerLeak.Text += " " + Strings.SelfTest_MixerNotFound;
                cbMixerRest.Text += " " + Strings.SelfTest_MixerNotFound;
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the controls and loads their text and layout from the form's resources. OK and
        /// Cancel set DialogResult, so clicking either one closes the modal dialog with that
        /// result.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelfTestDlg));
            this.panelRight = new System.Windows.Forms.Panel();
            this.comboSampler = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioBlanknut = new System.Windows.Forms.RadioButton();
            this.radioSampler = new System.Windows.Forms.RadioButton();
            this.cbFilterRest = new System.Windows.Forms.CheckBox();
            this.cbMixerRest = new System.Windows.Forms.CheckBox();
            this.cbTotalPumpLeak = new System.Windows.Forms.CheckBox();
            this.cbFilterLeak = new System.Windows.Forms.CheckBox();
            this.cbMixerLeak = new System.Windows.Forms.CheckBox();
            this.cbPumpLeak = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelRight.SuspendLayout();
            this.panelDialogIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.SuspendLayout();
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.comboSampler);
            this.panelRight.Controls.Add(this.label2);
            this.panelRight.Controls.Add(this.radioBlanknut);
            this.panelRight.Controls.Add(this.radioSampler);
            this.panelRight.Controls.Add(this.cbFilterRest);
            this.panelRight.Controls.Add(this.cbMixerRest);
            this.panelRight.Controls.Add(this.cbTotalPumpLeak);
            this.panelRight.Controls.Add(this.cbFilterLeak);
            this.panelRight.Controls.Add(this.cbMixerLeak);
            this.panelRight.Controls.Add(this.cbPumpLeak);
            this.panelRight.Controls.Add(this.label1);
            this.panelRight.Controls.Add(this.btnCancel);
            this.panelRight.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // comboSampler
            // 
            this.comboSampler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSampler.FormattingEnabled = true;
            resources.ApplyResources(this.comboSampler, "comboSampler");
            this.comboSampler.Name = "comboSampler";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // radioBlanknut
            // 
            resources.ApplyResources(this.radioBlanknut, "radioBlanknut");
            this.radioBlanknut.Name = "radioBlanknut";
            this.radioBlanknut.TabStop = true;
            this.radioBlanknut.UseVisualStyleBackColor = true;
            // 
            // radioSampler
            // 
            resources.ApplyResources(this.radioSampler, "radioSampler");
            this.radioSampler.Name = "radioSampler";
            this.radioSampler.TabStop = true;
            this.radioSampler.UseVisualStyleBackColor = true;
            // 
            // cbFilterRest
            // 
            resources.ApplyResources(this.cbFilterRest, "cbFilterRest");
            this.cbFilterRest.Checked = true;
            this.cbFilterRest.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFilterRest.Name = "cbFilterRest";
            this.cbFilterRest.UseVisualStyleBackColor = true;
            // 
            // cbMixerRest
            // 
            resources.ApplyResources(this.cbMixerRest, "cbMixerRest");
            this.cbMixerRest.Checked = true;
            this.cbMixerRest.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMixerRest.Name = "cbMixerRest";
            this.cbMixerRest.UseVisualStyleBackColor = true;
            // 
            // cbTotalPumpLeak
            // 
            resources.ApplyResources(this.cbTotalPumpLeak, "cbTotalPumpLeak");
            this.cbTotalPumpLeak.Checked = true;
            this.cbTotalPumpLeak.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTotalPumpLeak.Name = "cbTotalPumpLeak";
            this.cbTotalPumpLeak.UseVisualStyleBackColor = true;
            // 
            // cbFilterLeak
            // 
            resources.ApplyResources(this.cbFilterLeak, "cbFilterLeak");
            this.cbFilterLeak.Checked = true;
            this.cbFilterLeak.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFilterLeak.Name = "cbFilterLeak";
            this.cbFilterLeak.UseVisualStyleBackColor = true;
            // 
            // cbMixerLeak
            // 
            resources.ApplyResources(this.cbMixerLeak, "cbMixerLeak");
            this.cbMixerLeak.Checked = true;
            this.cbMixerLeak.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMixerLeak.Name = "cbMixerLeak";
            this.cbMixerLeak.UseVisualStyleBackColor = true;
            // 
            // cbPumpLeak
            // 
            resources.ApplyResources(this.cbPumpLeak, "cbPumpLeak");
            this.cbPumpLeak.Checked = true;
            this.cbPumpLeak.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPumpLeak.Name = "cbPumpLeak";
            this.cbPumpLeak.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // panelDialogIcon
            // 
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
            // SelfTestDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelDialogIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelfTestDlg";
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
