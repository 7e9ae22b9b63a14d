/*
 * A modal dialog that collects re-equilibration options (pump, duration, flow, solvent composition
 * and purge channels) into a MultiSamplerSeatBackflushSettings object. The constructor wires all
 * event handlers, and Initialize then supplies the settings object, the instrument and the valve
 * styles. On the first time the form becomes visible, FillPumpBox lists the instrument's pumps;
 * selecting a pump runs SetPump, which rebuilds the flow list, the composition control and the
 * purge channels. OK copies the control values into the settings object, while Cancel clears its
 * lists and marks re-equilibration as excluded. Initialize should run before the form is shown,
 * because the pump list stays empty while no instrument is set.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Samplers.Pump;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class MultiSamplerSeatBackflushReequililibration : System.Windows.Forms.Form
    {
        private Panel panel2;
        private Button cancelButton;
        private Button okButton;
        private Panel panel1;
        private Panel panel3;
        public System.Windows.Forms.Label headerLabel;
        public Label lowerPort4Label;
        public Label lowerPort6Label;
        public Label lowerPort1Label;
        public System.Windows.Forms.PictureBox lowerPictureBox;
        public System.Windows.Forms.PictureBox statusPictureBox;
        public System.Windows.Forms.Label statusLabel;
        private Label instructionsLabel;
        public PictureBox arrowPictureBox;
        public Label upperPort4Label;
        public Label upperPort6Label;
        public Label upperPort1Label;
        public System.Windows.Forms.PictureBox upperPictureBox;
        private GroupBox groupBox2;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage purgeTabPage;
        private System.Windows.Forms.TabPage compositionTabPage;
        private Button compressibilityButton;
        private ComboBox flowComboBox;
        private Label label5;
        private Label label6;
        private Label label4;
        private PumpSolventComposition solventComposition;
        private Label label3;
        private LabDeviceToolkit.Windows.Forms.NumericTextBox timeTextBox;
        private Label label1;
        private CheckBox reequilibrationCheckBox;
        /// <summary>
        /// Stays null unless Initialize receives a device with a driver; while null, FillPumpBox
        /// lists no pumps.
        /// </summary>
        private ICL_Instrument iclInstrument = null;
        private ComboBox pumpComboBox;
        private Label label2;
        /// <summary>
        /// The pump currently selected in pumpComboBox; GetIsValid requires it to be non-null
        /// whenever re-equilibration is checked.
        /// </summary>
        private ICL_Pump iclPump = null;
        private PrepareChannelSelectionControl purgeChannelSelection;
        private GroupBox purgeGroupBox;
        private CheckBox purgeStepCheckBox;
        public PictureBox pictureBox1;
        public Label label7;
        /// <summary>
        /// Set only when FillPumpBox lists at least one pump, so the pump list is rebuilt on each
        /// show until that happens.
        /// </summary>
        private bool isFullyInitialized = false;

        /// <summary>
        /// Initialize replaces this object, and the OK, Cancel and checkbox handlers write into
        /// whichever object it then holds, so the caller reads its results from the object it
        /// passed in.
        /// </summary>
        private MultiSamplerSeatBackflushSettings settings = new MultiSamplerSeatBackflushSettings();

        public MultiSamplerSeatBackflushReequililibration()
        {
            InitializeComponent();

            // Default valve styles, so the images and labels are filled even if Initialize is
            // never called; Initialize applies the caller's styles over them.
            SetProperties(MultiSamplerValveProperties.Style.Port4PumpPort6Waste, MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Column);

            // Initialize event handlers
            okButton.Click += new EventHandler((sender, e) =>
            {
                // The list is emptied first, so an unchecked purge step leaves it empty rather
                // than keeping channels from an earlier OK.
                settings.ReequilibrationPurgeChannels.Clear();
                if (purgeStepCheckBox.Checked)
                {
                    settings.ReequilibrationPurgeChannels.AddRange(purgeChannelSelection.Channels.ToArray());
                }

                // This form only ever clears the compressibility list.
                settings.ReequilibrationCompressibility.Clear();
                // An empty or invalid time gives 0, and a valid number is truncated, e.g. 7.9
                // becomes 7.
                settings.ReequilibrationDurationMin = timeTextBox.IsValidNumber ? (int)timeTextBox.Number : 0;

                int iFlow;
                // The flow items are built from integers in SetPump, so a selected pump flow
                // parses; any other text stores 0.
                if (int.TryParse(flowComboBox.Text, out iFlow))
                {
                    settings.ReequilibrationFlowMLperMin = iFlow;
                }
                else
                {
                    settings.ReequilibrationFlowMLperMin = 0;
                }

                // Commands are added in this fixed order (SSVA, SSVB, composition), and empty ones
                // are skipped; the user string is set only when a composition command exists.
                settings.ReequilibrationCompositionCommands.Clear();
                settings.ReequilibrationCompositionUserString = string.Empty;
                string sCommand = solventComposition.GetSSVACommand();
                if (!string.IsNullOrEmpty(sCommand))
                {
                    settings.ReequilibrationCompositionCommands.Add(sCommand);
                }

                sCommand = solventComposition.GetSSVBCommand();
                if (!string.IsNullOrEmpty(sCommand))
                {
                    settings.ReequilibrationCompositionCommands.Add(sCommand);
                }

                sCommand = solventComposition.GetCompositionCommand();
                if (!string.IsNullOrEmpty(sCommand))
                {
                    settings.ReequilibrationCompositionCommands.Add(sCommand);
                    settings.ReequilibrationCompositionUserString = solventComposition.GetCompositionUserString();
                }

                DialogResult = DialogResult.OK;
                this.Close();
            });

            // Cancel excludes re-equilibration whatever the checkbox shows, but leaves duration,
            // flow and composition values as they were.
            cancelButton.Click += new EventHandler((sender, e) =>
            {
                settings.ReequilibrationPurgeChannels.Clear();
                settings.ReequilibrationCompressibility.Clear();
                settings.IsReequilibrationIncluded = false;
                DialogResult = DialogResult.Cancel;
                this.Close();
            });

            // These three handlers re-evaluate the OK button after each input change, so OK is
            // available only while GetIsValid holds.
            solventComposition.IsValidChanged += new EventHandler((sender, e) => okButton.Enabled = GetIsValid());

            flowComboBox.SelectedIndexChanged += new EventHandler((sender, e) => okButton.Enabled = GetIsValid());

            timeTextBox.TextChanged += new EventHandler((sender, e) => okButton.Enabled = GetIsValid());

            this.VisibleChanged += new EventHandler((sender, e) =>
            {
                // Fill pump box on first show to ensure it is done after InstrumentControlScreen.Initialize and
                // within MultiSamplerSeatBackflushPanel.Initialize, so that the solvent preselection can also be
                // applied.
                if (this.Visible && !isFullyInitialized)
                {
                    // If no pump was found, the flag stays false and the pump list is filled again
                    // the next time the form becomes visible.
                    isFullyInitialized = FillPumpBox(settings.Pump);
                }
            });

            // Changes IsReequilibrationIncluded at once rather than only on OK, and OK becomes
            // valid immediately when the box is unchecked.
            reequilibrationCheckBox.CheckedChanged += new EventHandler((sender, e) =>
            {
                pumpComboBox.Enabled = reequilibrationCheckBox.Checked;
                timeTextBox.Enabled = reequilibrationCheckBox.Checked;
                flowComboBox.Enabled = reequilibrationCheckBox.Checked;
                solventComposition.Enabled = reequilibrationCheckBox.Checked;
                settings.IsReequilibrationIncluded = reequilibrationCheckBox.Checked;
                purgeChannelSelection.PurgeConfigEnabled = reequilibrationCheckBox.Checked;
                okButton.Enabled = GetIsValid();
            });

            purgeStepCheckBox.CheckedChanged += new EventHandler((sender, e) =>
            {
                SetPurgeChannelSelectionEnabledState();
            });
        }
        
        /// <summary>
        /// Call before showing the form. A null settings argument is replaced by a new object, so
        /// the form always has a target to write into.
        /// </summary>
        public void Initialize(MultiSamplerSeatBackflushSettings settings, HoudiniDevice houdiniDevice,
            MultiSamplerValveProperties.Style upperStyle, MultiSamplerValveProperties.Style lowerStyle)
        {
            SetProperties(upperStyle, lowerStyle);

            if (houdiniDevice == null || houdiniDevice.DeviceDriver == null)
            {
                this.iclInstrument = null;
            }
            else
            {
                this.iclInstrument = new ICL_Instrument(houdiniDevice.DeviceDriver);
            }
            
            if (settings == null)
            {
                settings = new MultiSamplerSeatBackflushSettings();
            }

            // Restricts the duration to the range 0 to 15; a time outside it makes IsValidNumber
            // false and disables OK.
            timeTextBox.NumberRanges.Add(new LabDeviceToolkit.Windows.Forms.NumericValue.Range(0, 15, LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList));
            this.settings = settings;
            timeTextBox.Text = this.settings.ReequilibrationDurationMin.ToString();
            // Copies the checkbox state directly, because CheckedChanged fires only when the state
            // changes and the checkbox starts out checked.
            this.settings.IsReequilibrationIncluded = this.reequilibrationCheckBox.Checked;
        }

        /// <summary>
        /// Always valid when re-equilibration is off; otherwise a pump, a valid composition, a
        /// selected flow and a valid time are all required.
        /// </summary>
        private bool GetIsValid()
        {
            return !reequilibrationCheckBox.Checked ||
                (iclPump != null && solventComposition.IsValid && flowComboBox.SelectedIndex != -1 && timeTextBox.IsValidNumber);
        }

        private bool FillPumpBox(ICL_Pump preselectedPump)
        {
            // Unsubscribing first keeps Items.Clear from calling SetPump; removing a new delegate
            // works because delegates compare by target and method.
            pumpComboBox.SelectedIndexChanged -= new EventHandler(PumpComboBox_SelectedIndexChanged);
            pumpComboBox.Items.Clear();
            if (iclInstrument == null)
            {
                return false;
            }

            // Automatically select the pump if there is only one, else select -1
            int iSelectedPump = (iclInstrument.GetModules<ICL_Pump>().Count == 1) ? 0 : -1;
            foreach (var pump in this.iclInstrument.GetModules<ICL_Pump>())
            {
                pumpComboBox.Items.Add(new PumpComboBoxItem(pump));
                if (preselectedPump != null && pump.ModuleID == preselectedPump.ModuleID)
                {
                    iSelectedPump = pumpComboBox.Items.Count - 1;
                }
            }
            pumpComboBox.SelectedIndexChanged += new EventHandler(PumpComboBox_SelectedIndexChanged);
            // The handler is attached again before the index is set, so a real selection here runs
            // SetPump.
            pumpComboBox.SelectedIndex = iSelectedPump;

            return pumpComboBox.Items.Count > 0;
        }

        private void PumpComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBoxItem = pumpComboBox.SelectedItem as PumpComboBoxItem;
            if (comboBoxItem != null)
            {
                SetPump(comboBoxItem.Pump);
            }
            else
            {
                SetPump(null);
            }
        }

        /// <summary>
        /// Wraps a pump so the combo box shows its ModuleID followed by the module label in
        /// brackets, while the pump itself stays reachable.
        /// </summary>
        private class PumpComboBoxItem
        {
            public ICL_Pump Pump
            {
                get;
                private set;
            }

            public PumpComboBoxItem(ICL_Pump pump)
            {
                this.Pump = pump;
            }

            public override string ToString()
            {
                return (Pump != null) ? Pump.ModuleID + "   [" + Pump.LcModule.ModuleLabelName + "]" : string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds every pump-dependent control. The previous pump is kept only to decide whether
        /// the purge step is switched on.
        /// </summary>
        private void SetPump(ICL_Pump pump)
        {
            tabControl.SelectedTab = compositionTabPage;
            ICL_Pump previousPump = iclPump;
            iclPump = pump;

            // Channel Control
            compressibilityButton.Visible = false;
            solventComposition.Enabled = true;
            solventComposition.SetPump(iclPump);
            solventComposition.Enabled = (iclPump != null);

            if (settings != null)
            {
                settings.ReequilibrationPump = pump;
                // Takes the displayed text of the selected PumpComboBoxItem, or whatever the box
                // shows when no pump is selected.
                settings.ReequilibrationPumpUserString = pumpComboBox.Text;
            }

            flowComboBox.Items.Clear();
            if (pump != null)
            {
                foreach (int flow in pump.PurgeFlows)
                {
                    flowComboBox.Items.Add(flow.ToString());
                }

                // Reselects the stored flow by string prefix; when nothing matches, FindString
                // returns -1, no flow is selected and OK stays disabled.
                flowComboBox.SelectedIndex = flowComboBox.FindString(settings.ReequilibrationFlowMLperMin.ToString());
                compressibilityButton.Visible = false;
            }
            okButton.Enabled = GetIsValid();

            // Initialize Purge channels
            purgeStepCheckBox.Checked = (previousPump == null && pump != null) ||
                ((pump != null) && (purgeStepCheckBox.Checked));
            // The purge checkbox was just set: it turns on when going from no pump to a pump,
            // keeps its state when switching between pumps, and turns off when the pump is null.
            purgeStepCheckBox.Enabled = (iclPump != null);
            purgeChannelSelection.Enabled = (iclPump != null);
            purgeChannelSelection.PurgeConfigEnabled = true;
            purgeChannelSelection.SetChannels(iclPump);
            purgeChannelSelection.SetSelectionRule(SelectionRule.ALL);
            purgeChannelSelection.Init();
            // Needed because the line above enables the channel selection whenever a pump exists,
            // even if the purge step is unchecked.
            SetPurgeChannelSelectionEnabledState();
        }

        /// <summary>
        /// The channel list is enabled only with both a pump and a checked purge step;
        /// PurgeConfigEnabled is set to true on every call.
        /// </summary>
        private void SetPurgeChannelSelectionEnabledState()
        {
            purgeChannelSelection.Enabled = (iclPump != null && purgeStepCheckBox.Checked);
            purgeChannelSelection.PurgeConfigEnabled = true;
        }

        /// <summary>
        /// Used by both the constructor and Initialize; it fills the status warning and instruction
        /// texts and applies each valve style to its picture box and port labels.
        /// </summary>
        private void SetProperties(MultiSamplerValveProperties.Style upperStyle, MultiSamplerValveProperties.Style lowerStyle)
        {
            purgeChannelSelection.lblChannels.Text = string.Empty;
            
            // Set up status section
            statusPictureBox.Image = Images.warning32;
            statusPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            statusPictureBox.Visible = true;
            statusLabel.Text = Strings.SBSafetyWarning;

            // Set up instruction section
            headerLabel.Text = Strings.SBInstructionBackToNormalHeader;
            instructionsLabel.Text = Strings.SBInstructionReequilibration;

            // Set up valve images and labels
            MultiSamplerValveProperties.ApplyStyle(upperStyle, upperPictureBox, upperPort1Label, upperPort4Label, upperPort6Label);
            MultiSamplerValveProperties.ApplyStyle(lowerStyle, lowerPictureBox, lowerPort1Label, lowerPort4Label, lowerPort6Label);            
        }
        
        /// <summary>
        /// Disposes the designer container when it exists, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Designer layout. OK and Cancel carry DialogResult values, the re-equilibration box
        /// starts checked, the time box starts at NaN with a de-DE culture (decimal comma), and the
        /// composition starts invalid.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSamplerSeatBackflushReequililibration));
            this.headerLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lowerPictureBox = new System.Windows.Forms.PictureBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.statusPictureBox = new System.Windows.Forms.PictureBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label7 = new System.Windows.Forms.Label();
            this.arrowPictureBox = new System.Windows.Forms.PictureBox();
            this.upperPort4Label = new System.Windows.Forms.Label();
            this.upperPort6Label = new System.Windows.Forms.Label();
            this.upperPort1Label = new System.Windows.Forms.Label();
            this.upperPictureBox = new System.Windows.Forms.PictureBox();
            this.instructionsLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.reequilibrationCheckBox = new System.Windows.Forms.CheckBox();
            this.pumpComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.compositionTabPage = new System.Windows.Forms.TabPage();
            this.compressibilityButton = new System.Windows.Forms.Button();
            this.flowComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.solventComposition = new Agilent.LabDeviceToolkit.LC.Samplers.PumpSolventComposition();
            this.label3 = new System.Windows.Forms.Label();
            this.timeTextBox = new LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.purgeTabPage = new System.Windows.Forms.TabPage();
            this.purgeChannelSelection = new Agilent.LabDeviceToolkit.LC.Samplers.Pump.PrepareChannelSelectionControl();
            this.purgeGroupBox = new System.Windows.Forms.GroupBox();
            this.purgeStepCheckBox = new System.Windows.Forms.CheckBox();
            this.lowerPort4Label = new System.Windows.Forms.Label();
            this.lowerPort6Label = new System.Windows.Forms.Label();
            this.lowerPort1Label = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.lowerPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.arrowPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upperPictureBox)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.compositionTabPage.SuspendLayout();
            this.purgeTabPage.SuspendLayout();
            this.purgeGroupBox.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.Name = "headerLabel";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.DimGray;
            this.panel2.Name = "panel2";
            // 
            // lowerPictureBox
            // 
            resources.ApplyResources(this.lowerPictureBox, "lowerPictureBox");
            this.lowerPictureBox.Name = "lowerPictureBox";
            this.lowerPictureBox.TabStop = false;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // statusPictureBox
            // 
            this.statusPictureBox.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.infoBubble;
            resources.ApplyResources(this.statusPictureBox, "statusPictureBox");
            this.statusPictureBox.Name = "statusPictureBox";
            this.statusPictureBox.TabStop = false;
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "statusLabel");
            this.statusLabel.Name = "statusLabel";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.arrowPictureBox);
            this.panel1.Controls.Add(this.upperPort4Label);
            this.panel1.Controls.Add(this.upperPort6Label);
            this.panel1.Controls.Add(this.upperPort1Label);
            this.panel1.Controls.Add(this.upperPictureBox);
            this.panel1.Controls.Add(this.instructionsLabel);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.lowerPort4Label);
            this.panel1.Controls.Add(this.lowerPort6Label);
            this.panel1.Controls.Add(this.lowerPort1Label);
            this.panel1.Controls.Add(this.headerLabel);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.lowerPictureBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.warning32;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // arrowPictureBox
            // 
            resources.ApplyResources(this.arrowPictureBox, "arrowPictureBox");
            this.arrowPictureBox.Name = "arrowPictureBox";
            this.arrowPictureBox.TabStop = false;
            // 
            // upperPort4Label
            // 
            resources.ApplyResources(this.upperPort4Label, "upperPort4Label");
            this.upperPort4Label.Name = "upperPort4Label";
            // 
            // upperPort6Label
            // 
            resources.ApplyResources(this.upperPort6Label, "upperPort6Label");
            this.upperPort6Label.Name = "upperPort6Label";
            // 
            // upperPort1Label
            // 
            resources.ApplyResources(this.upperPort1Label, "upperPort1Label");
            this.upperPort1Label.Name = "upperPort1Label";
            // 
            // upperPictureBox
            // 
            resources.ApplyResources(this.upperPictureBox, "upperPictureBox");
            this.upperPictureBox.Name = "upperPictureBox";
            this.upperPictureBox.TabStop = false;
            // 
            // instructionsLabel
            // 
            resources.ApplyResources(this.instructionsLabel, "instructionsLabel");
            this.instructionsLabel.Name = "instructionsLabel";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.reequilibrationCheckBox);
            this.groupBox2.Controls.Add(this.pumpComboBox);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.tabControl);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // reequilibrationCheckBox
            // 
            resources.ApplyResources(this.reequilibrationCheckBox, "reequilibrationCheckBox");
            this.reequilibrationCheckBox.Checked = true;
            this.reequilibrationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.reequilibrationCheckBox.Name = "reequilibrationCheckBox";
            this.reequilibrationCheckBox.UseVisualStyleBackColor = true;
            // 
            // pumpComboBox
            // 
            this.pumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pumpComboBox.FormattingEnabled = true;
            this.pumpComboBox.Items.AddRange(new object[] {
            resources.GetString("pumpComboBox.Items")});

            resources.ApplyResources(this.pumpComboBox, "pumpComboBox");
            this.pumpComboBox.Name = "pumpComboBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.compositionTabPage);
            this.tabControl.Controls.Add(this.purgeTabPage);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // compositionTabPage
            // 
            this.compositionTabPage.Controls.Add(this.compressibilityButton);
            this.compositionTabPage.Controls.Add(this.flowComboBox);
            this.compositionTabPage.Controls.Add(this.label5);
            this.compositionTabPage.Controls.Add(this.label6);
            this.compositionTabPage.Controls.Add(this.label4);
            this.compositionTabPage.Controls.Add(this.solventComposition);
            this.compositionTabPage.Controls.Add(this.label3);
            this.compositionTabPage.Controls.Add(this.timeTextBox);
            this.compositionTabPage.Controls.Add(this.label1);
            resources.ApplyResources(this.compositionTabPage, "compositionTabPage");
            this.compositionTabPage.Name = "compositionTabPage";
            this.compositionTabPage.UseVisualStyleBackColor = true;
            // 
            // compressibilityButton
            // 
            resources.ApplyResources(this.compressibilityButton, "compressibilityButton");
            this.compressibilityButton.Name = "compressibilityButton";
            this.compressibilityButton.UseVisualStyleBackColor = true;
            // 
            // flowComboBox
            // 
            this.flowComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.flowComboBox.FormattingEnabled = true;
            this.flowComboBox.Items.AddRange(new object[] {
            resources.GetString("flowComboBox.Items")});
            resources.ApplyResources(this.flowComboBox, "flowComboBox");
            this.flowComboBox.Name = "flowComboBox";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // solventComposition
            // 
            resources.ApplyResources(this.solventComposition, "solventComposition");
            this.solventComposition.IsValid = false;
            this.solventComposition.Name = "solventComposition";
            this.solventComposition.ShowInactiveChannels = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // timeTextBox
            // 
            this.timeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.timeTextBox.Culture = new System.Globalization.CultureInfo("de-DE");
            this.timeTextBox.ErrorCaptureFocus = false;
            this.timeTextBox.ErrorColor = System.Drawing.Color.Red;
            this.timeTextBox.ErrorHint = null;
            this.timeTextBox.ErrorIconPosition = LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.timeTextBox, "timeTextBox");
            this.timeTextBox.MouseWheelDelta = 3D;
            this.timeTextBox.MouseWheelNumberAlternation = false;
            this.timeTextBox.Name = "timeTextBox";
            this.timeTextBox.Number = double.NaN;
            this.timeTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.timeTextBox.TextReplacementKeptWhileFocused = true;
            this.timeTextBox.ValidateOnTextChange = true;
            this.timeTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // purgeTabPage
            // 
            this.purgeTabPage.Controls.Add(this.purgeChannelSelection);
            this.purgeTabPage.Controls.Add(this.purgeGroupBox);
            resources.ApplyResources(this.purgeTabPage, "purgeTabPage");
            this.purgeTabPage.Name = "purgeTabPage";
            this.purgeTabPage.UseVisualStyleBackColor = true;
            // 
            // purgeChannelSelection
            // 
            resources.ApplyResources(this.purgeChannelSelection, "purgeChannelSelection");
            this.purgeChannelSelection.Name = "purgeChannelSelection";
            this.purgeChannelSelection.PurgeConfigEnabled = false;
            // 
            // purgeGroupBox
            // 
            this.purgeGroupBox.Controls.Add(this.purgeStepCheckBox);
            resources.ApplyResources(this.purgeGroupBox, "purgeGroupBox");
            this.purgeGroupBox.Name = "purgeGroupBox";
            this.purgeGroupBox.TabStop = false;
            // 
            // purgeStepCheckBox
            // 
            resources.ApplyResources(this.purgeStepCheckBox, "purgeStepCheckBox");
            this.purgeStepCheckBox.BackColor = System.Drawing.Color.White;
            this.purgeStepCheckBox.Name = "purgeStepCheckBox";
            this.purgeStepCheckBox.UseVisualStyleBackColor = false;
            // 
            // lowerPort4Label
            // 
            resources.ApplyResources(this.lowerPort4Label, "lowerPort4Label");
            this.lowerPort4Label.Name = "lowerPort4Label";
            // 
            // lowerPort6Label
            // 
            resources.ApplyResources(this.lowerPort6Label, "lowerPort6Label");
            this.lowerPort6Label.Name = "lowerPort6Label";
            // 
            // lowerPort1Label
            // 
            resources.ApplyResources(this.lowerPort1Label, "lowerPort1Label");
            this.lowerPort1Label.Name = "lowerPort1Label";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cancelButton);
            this.panel3.Controls.Add(this.statusPictureBox);
            this.panel3.Controls.Add(this.statusLabel);
            this.panel3.Controls.Add(this.okButton);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // MultiSamplerSeatBackflushReequililibration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultiSamplerSeatBackflushReequililibration";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.lowerPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.arrowPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upperPictureBox)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.compositionTabPage.ResumeLayout(false);
            this.compositionTabPage.PerformLayout();
            this.purgeTabPage.ResumeLayout(false);
            this.purgeGroupBox.ResumeLayout(false);
            this.purgeGroupBox.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer component container; Dispose checks it for null before disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
