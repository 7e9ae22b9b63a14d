using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// A dialog that shows instructions (text and an optional picture and warning) with OK and
    /// Cancel; the base of the sampler tools' small instruction dialogs.
    /// </summary>
    public class SamplerInstructionForm : Form
    {
        private readonly Label descriptionLabel;
        private readonly Label warningLabel;
        private readonly PictureBox pictureBox;
        protected readonly FlowLayoutPanel contentPanel;

        public SamplerInstructionForm()
            : this(string.Empty)
        {
        }

        public SamplerInstructionForm(string description)
        {
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 320);
            contentPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(8) };
            descriptionLabel = new Label { AutoSize = true, MaximumSize = new Size(430, 0), Text = description };
            warningLabel = new Label { AutoSize = true, MaximumSize = new Size(430, 0), ForeColor = Color.DarkRed, Visible = false };
            pictureBox = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(430, 160), Visible = false };
            contentPanel.Controls.Add(descriptionLabel);
            contentPanel.Controls.Add(pictureBox);
            contentPanel.Controls.Add(warningLabel);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(contentPanel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Description
        {
            get { return descriptionLabel.Text; }
            set { descriptionLabel.Text = value; }
        }

        public Image Picture
        {
            get { return pictureBox.Image; }
            set { pictureBox.Image = value; pictureBox.Visible = value != null; }
        }

        public string WarningMessage
        {
            get { return warningLabel.Text; }
            set { warningLabel.Text = value; warningLabel.Visible = !string.IsNullOrEmpty(value); }
        }
    }

    /// <summary>Asks the operator to prepare the re-wetting (or clean-up) of a sampler's pump.</summary>
    public class HathiReWetPumpStartDialog : SamplerInstructionForm
    {
    }

    /// <summary>Welcomes the operator to the seat backflush and tells what it needs.</summary>
    public class MultiSamplerSeatBackflushWelcome : SamplerInstructionForm
    {
        public MultiSamplerSeatBackflushWelcome()
            : base(Strings.SBInstructionPrepareBackflush)
        {
        }
    }

    /// <summary>Asks the operator to insert the calibration tray for the vial sampler's auto referencing.</summary>
    public class MosquitoInsertTrayMessageBox : SamplerInstructionForm
    {
        public MosquitoInsertTrayMessageBox()
            : base(Strings.MosquitoInsertCalibrationTray)
        {
            Text = Application.ProductName;
        }

        /// <summary>Kept for the callers that choose the page of a tabbed message; this one has a single page.</summary>
        public void SelectTab(int index)
        {
        }
    }

    /// <summary>Tells the operator that auto referencing failed and what to check before it runs again.</summary>
    public class MosquitoAutoRefErrorWithHintsMessageBox : SamplerInstructionForm
    {
        private readonly TabControl tabs;

        public MosquitoAutoRefErrorWithHintsMessageBox()
            : base(Strings.MosquitoAutoRefErrorHint)
        {
            Text = Application.ProductName;
            tabs = new TabControl { Size = new Size(430, 120) };
            tabs.TabPages.Add(new TabPage(Strings.MosquitoAutoRefErrorFixture) { Controls = { new Label { Dock = DockStyle.Fill, Text = Strings.MosquitoAutoReferencingConfirmFixture } } });
            tabs.TabPages.Add(new TabPage(Strings.MosquitoAutoRefErrorGripper) { Controls = { new Label { Dock = DockStyle.Fill, Text = Strings.MosquitoAutoReferencingConfirmGripperAdapter } } });
            contentPanel.Controls.Add(tabs);
        }

        /// <summary>Shows the hints of one cause (0: fixture, 1: gripper adapter).</summary>
        public void SelectTab(int index)
        {
            if (index >= 0 && index < tabs.TabPages.Count)
                tabs.SelectedIndex = index;
        }
    }

    /// <summary>Asks the operator to confirm that the calibration fixture is mounted.</summary>
    public class MosquitoAutoReferencingConfirmFixtureForm : SamplerInstructionForm
    {
        public MosquitoAutoReferencingConfirmFixtureForm()
            : base(Strings.MosquitoAutoReferencingConfirmFixture)
        {
            Text = Application.ProductName;
        }
    }

    /// <summary>Asks the operator to confirm that the gripper adapter is mounted.</summary>
    public class MosquitoAutoReferencingConfirmGripperAdapterForm : SamplerInstructionForm
    {
        public MosquitoAutoReferencingConfirmGripperAdapterForm()
            : base(Strings.MosquitoAutoReferencingConfirmGripperAdapter)
        {
            Text = Application.ProductName;
        }
    }

    /// <summary>
    /// What has to be done before a part of a sampler is changed: the operator confirms each
    /// prerequisite, and chooses whether auto referencing runs afterwards (and is stored, and
    /// includes the wash port).
    /// </summary>
    public class ChangePartPrerequisitesForm : SamplerInstructionForm
    {
        private readonly CheckedListBox prerequisites;
        private readonly CheckBox skipAutoReferencing;
        private readonly CheckBox storeAutoReferencingData;
        private readonly CheckBox includeWashport;
        private readonly Button okButton;

        public ChangePartPrerequisitesForm(string description, params string[] prerequisiteTexts)
            : base(description)
        {
            prerequisites = new CheckedListBox { CheckOnClick = true, Size = new Size(430, 90) };
            prerequisites.Items.AddRange(prerequisiteTexts);
            skipAutoReferencing = new CheckBox { AutoSize = true, Text = Strings.SkipAutoReferencing };
            storeAutoReferencingData = new CheckBox { AutoSize = true, Text = Strings.StoreAutoReferencingData, Checked = true };
            includeWashport = new CheckBox { AutoSize = true, Text = Strings.IncludeWashPortInAutoRef, Checked = true, Visible = false };
            contentPanel.Controls.AddRange(new Control[] { prerequisites, skipAutoReferencing, storeAutoReferencingData, includeWashport });
            okButton = (Button)AcceptButton;
            prerequisites.ItemCheck += (sender, e) => BeginInvoke(new MethodInvoker(UpdateOkButton));
        }

        /// <summary>Checks all prerequisites at once (development mode).</summary>
        public bool IsAutoCheckAll { get; set; }

        /// <summary>Whether the change needs auto referencing; then it cannot be skipped.</summary>
        public bool IsAutoreferencingRequired { get; set; }

        public bool IsSkipAutoReferencing { get { return skipAutoReferencing.Checked; } }

        public bool IsStoreAutoreferencingData { get { return storeAutoReferencingData.Checked; } }

        public bool IsIncludeWashportInAutoReferencing { get { return includeWashport.Checked; } }

        public bool ShowIncludeWashportInAutoReferencing
        {
            get { return includeWashport.Visible; }
            set { includeWashport.Visible = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (IsAutoCheckAll)
                for (int i = 0; i < prerequisites.Items.Count; i++)
                    prerequisites.SetItemChecked(i, true);
            skipAutoReferencing.Enabled = !IsAutoreferencingRequired;
            if (IsAutoreferencingRequired)
                skipAutoReferencing.Checked = false;
            UpdateOkButton();
        }

        private void UpdateOkButton()
        {
            okButton.Enabled = prerequisites.CheckedItems.Count == prerequisites.Items.Count;
        }
    }

    public class ChangeGripperPrerequisitesForm : ChangePartPrerequisitesForm
    {
        public ChangeGripperPrerequisitesForm()
            : base(Strings.PrerequisitesChangePart, Strings.PrerequisiteNoRunActive, Strings.PrerequisiteNewGripperAvailable)
        {
        }
    }

    public class ChangeMeteringSealPrerequisitesForm : ChangePartPrerequisitesForm
    {
        public ChangeMeteringSealPrerequisitesForm()
            : base(Strings.PrerequisitesChangePart, Strings.PrerequisiteNoRunActive, Strings.PrerequisiteNewMeteringSealAvailable)
        {
        }
    }

    public class ChangeNeedleLoopSeatPrerequisitesForm : ChangePartPrerequisitesForm
    {
        public ChangeNeedleLoopSeatPrerequisitesForm()
            : base(Strings.PrerequisitesChangePart, Strings.PrerequisiteNoRunActive, Strings.PrerequisiteNewNeedleLoopSeatAvailable)
        {
        }
    }

    public class HoudiniSampleHandlerFunctionTestPreparationForm : ChangePartPrerequisitesForm
    {
        public HoudiniSampleHandlerFunctionTestPreparationForm()
            : base(Strings.PrerequisitesSampleHandlerFunctionTest, Strings.PrerequisiteNoRunActive, Strings.PrerequisiteTraysRemoved)
        {
        }
    }

    /// <summary>Lets the operator choose whether the position accuracy calibration works on a well plate or a MALDI plate.</summary>
    public class PositionAccuracyCalibrationLayoutChooser : Form
    {
        private readonly RadioButton wellPlate;
        private readonly RadioButton maldi;

        public PositionAccuracyCalibrationLayoutChooser()
        {
            Text = Application.ProductName;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(260, 110);
            wellPlate = new RadioButton { Text = Strings.LayoutWellPlate, Location = new Point(12, 12), AutoSize = true, Checked = true };
            maldi = new RadioButton { Text = Strings.LayoutMALDI, Location = new Point(12, 38), AutoSize = true };
            Button ok = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK, Location = new Point(170, 72) };
            Controls.AddRange(new Control[] { wellPlate, maldi, ok });
            AcceptButton = ok;
        }

        public AfracoPositionAccuracyControl.LayoutTypeEnum SelectedLayout
        {
            get { return maldi.Checked ? AfracoPositionAccuracyControl.LayoutTypeEnum.MALDI : AfracoPositionAccuracyControl.LayoutTypeEnum.WellPlate; }
            set
            {
                maldi.Checked = value == AfracoPositionAccuracyControl.LayoutTypeEnum.MALDI;
                wellPlate.Checked = !maldi.Checked;
            }
        }
    }

    /// <summary>Shows the washers to put under each screw of the arm (HathiArmAdjustmentUI).</summary>
    public class HathiArmAdjustmenDialog : SamplerInstructionForm
    {
        public HathiArmAdjustmenDialog()
        {
            Text = Application.ProductName;
            ClientSize = new Size(640, 520);
            AdjustmentControl = new HathiArmAdjustmentUI { Size = new Size(600, 420) };
            contentPanel.Controls.Add(AdjustmentControl);
        }

        public HathiArmAdjustmentUI AdjustmentControl { get; private set; }

        /// <summary>Whether the operator may switch between washers and measured values.</summary>
        public bool ShowDisplayModeControl { get; set; }
    }

    /// <summary>
    /// Cleans the needle of an open-bed sampler: moves the needle to the wash position of the
    /// sampler (Item) reached through the instrument's driver.
    /// </summary>
    public class HathiAutoCleanControl : UserControl
    {
        private readonly Button cleanButton;
        private readonly Label resultLabel;
        private HathiDevice hathiDevice;

        public HathiAutoCleanControl()
        {
            Size = new Size(420, 70);
            cleanButton = new Button { Text = Strings.HathiPerformAutoClean, AutoSize = true, Location = new Point(8, 8) };
            resultLabel = new Label { AutoSize = true, Location = new Point(8, 44) };
            cleanButton.Click += (sender, e) => Clean();
            Controls.Add(cleanButton);
            Controls.Add(resultLabel);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IxteVexDevDrv Instrument { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LC1100Module Item { get; set; }

        /// <summary>The sampler; made from Instrument and Item when first needed.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HathiDevice HathiDevice
        {
            get
            {
                if (hathiDevice == null && Instrument != null && Item != null)
                    hathiDevice = new HathiDevice(Instrument, Item);
                return hathiDevice;
            }
            set { hathiDevice = value; }
        }

        /// <summary>Moves the needle to the wash position; the outcome is shown below the button.</summary>
        public LCReplyData Clean()
        {
            HathiDevice device = HathiDevice;
            if (device == null)
                return null;
            LCReplyData reply = device.MoveArmToWashPosition();
            resultLabel.Text = reply != null && reply.IsAcceptedCommand ? Strings.StatusDone : reply != null ? reply.CodeDescriptionLocalized : string.Empty;
            return reply;
        }
    }

    /// <summary>Lets the operator clean the needle of an open-bed sampler before he goes on.</summary>
    public class HathiAutoCleanDialog : SamplerInstructionForm
    {
        public HathiAutoCleanDialog()
            : base(Strings.HathiSetAutoCleanParameters)
        {
            Text = Application.ProductName;
            AutoCleanControl = new HathiAutoCleanControl();
            contentPanel.Controls.Add(AutoCleanControl);
        }

        public HathiAutoCleanControl AutoCleanControl { get; private set; }
    }
}
