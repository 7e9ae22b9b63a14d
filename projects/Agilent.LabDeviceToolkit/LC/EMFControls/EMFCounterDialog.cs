/*
 * Shows a fixed dialog that lists EMF counters for one or more modules as check boxes, all checked
 * at first, and returns which ones the user kept. Both constructors go through Initialize, which
 * builds the controls and fills the list. Filling asks the device driver for each counter to get
 * its localized name and description. Initialize then hooks ItemCheck so the reset button is
 * enabled only while at least one box is checked. The caller reads DialogResult (OK from reset,
 * Cancel from skip) and then SelectedEmfCounters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.TaskList;

namespace Agilent.LabDeviceToolkit.LC.EMFControls
{
    public class EMFCounterDialog : Form
    {
        private IxteVexDevDrv deviceDriver;
        private List<LC1100Module> modules;
        private Dictionary<LC1100Module, List<string>> emfCounters;

        private Panel panel1;
        private Panel panel2;
        private Label label1;
        private PictureBox pictureBox1;
        private Panel panel3;
        private Button skipButton;
        private Button resetButton;
        private Panel panel4;
        private Label label2;
        private CheckedListBox emfCounterCheckedListBox;
        private Panel panel5;
        private IContainer components = null;

        /// <summary>
        /// Wraps the single module and its counter names in a one-entry map, so both constructors
        /// share the same Initialize path.
        /// </summary>
        public EMFCounterDialog(IxteVexDevDrv deviceDriver, LC1100Module module, List<string> emfCounters)
        {
            var emfCountersByModule = new Dictionary<LC1100Module, List<string>>();
            emfCountersByModule.Add(module, emfCounters);
            Initialize(deviceDriver, emfCountersByModule);
        }

        public EMFCounterDialog(IxteVexDevDrv deviceDriver, Dictionary<LC1100Module, List<string>> emfCountersByModule)
        {
            Initialize(deviceDriver, emfCountersByModule);
        }

        /// <summary>
        /// One list entry, keeping the module and raw counter name next to the localized title and
        /// description so callers can act on what was checked.
        /// </summary>
        public class SelectedEmfCounterItem
        {
            private LC1100Module module;
            private string name;
            private string title;
            private string description;

            public SelectedEmfCounterItem(LC1100Module module, string name, string title, string description)
            {
                this.module = module;
                this.name = name;
                this.title = title;
                this.description = description;
            }

            public LC1100Module Module
            {
                get { return module; }
            }

            public string Name
            {
                get { return name; }
            }

            public string Title
            {
                get { return title; }
            }

            public string Description
            {
                get { return description; }
            }

            /// <summary>
            /// The checked list box displays ToString, so an entry whose counter lookup failed has
            /// an empty title and shows its raw name instead.
            /// </summary>
            public override string ToString()
            {
                return string.IsNullOrEmpty(title) ? name : title;
            }
        }

        /// <summary>
        /// Builds a new list from the checked items on each read; every item comes from
        /// FillEmfCounterList, so the as cast does not yield nulls.
        /// </summary>
        public List<SelectedEmfCounterItem> SelectedEmfCounters
        {
            get
            {
                var selectedItems = new List<SelectedEmfCounterItem>();
                foreach (var item in emfCounterCheckedListBox.CheckedItems)
                {
                    selectedItems.Add(item as SelectedEmfCounterItem);
                }
                return selectedItems;
            }
        }

        private void Initialize(IxteVexDevDrv deviceDriver, Dictionary<LC1100Module, List<string>> emfCountersByModule)
        {
            InitializeComponent();
            this.deviceDriver = deviceDriver;
            modules = modules;
            FillEmfCounterList(emfCountersByModule);
            // Set directly because the ItemCheck handler is attached only afterwards, so the
            // SetItemChecked calls made while filling never reach it; an empty list leaves reset
            // disabled.
            resetButton.Enabled = (this.emfCounterCheckedListBox.CheckedItems.Count > 0);

            emfCounterCheckedListBox.ItemCheck += new ItemCheckEventHandler(emfCounterCheckedListBox_ItemCheck);

            emfCounterCheckedListBox.Focus();
        }

        private void FillEmfCounterList(Dictionary<LC1100Module, List<string>> emfCountersByModule)
        {
            emfCounterCheckedListBox.Items.Clear();
            // With no driver or no modules the list stays empty, nothing can be checked, and reset
            // stays disabled.
            if (deviceDriver != null && emfCountersByModule.Count > 0)
            {
                foreach (var module in emfCountersByModule.Keys)
                {
                    foreach (string emfCounterName in emfCountersByModule[module])
                    {
                        //look for the special EMF counters
                        var counter = deviceDriver.GetModuleCounter(module, emfCounterName);
                        if (counter != null)
                        {
                            emfCounterCheckedListBox.Items.Add(new SelectedEmfCounterItem(module, emfCounterName, counter.NameLocalized, counter.DescriptionLocalized));
                        }
                        else
                        {
                            //we should never get here but just in case
                            emfCounterCheckedListBox.Items.Add(new SelectedEmfCounterItem(module, emfCounterName, string.Empty, string.Empty));
                        }
                        // Every entry starts checked; Count - 1 is the index of the item just
                        // added.
                        emfCounterCheckedListBox.SetItemChecked(emfCounterCheckedListBox.Items.Count - 1, true);
                    }
                }
            }
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so CheckedItems.Count still holds the old
        /// count. Example: one box is checked and the user unchecks it, so Count is 1 and NewValue
        /// is Unchecked, and reset is disabled; checking any box, or unchecking one of two, enables
        /// it.
        /// </summary>
        void emfCounterCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if ((e.NewValue == CheckState.Unchecked) && (emfCounterCheckedListBox.CheckedItems.Count == 1))
            {
                //User's unchecked last item; set buttons state accordingly
                resetButton.Enabled = false;
            }
            else
            {
                resetButton.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text come from the form's resources through ApplyResources; reset closes with
        /// OK and skip with Cancel, and with no control box these buttons are the visible ways to
        /// close.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EMFCounterDialog));
            panel1 = new Panel();
            panel2 = new Panel();
            label1 = new Label();
            pictureBox1 = new PictureBox();
            panel3 = new Panel();
            skipButton = new Button();
            resetButton = new Button();
            panel4 = new Panel();
            label2 = new Label();
            emfCounterCheckedListBox = new CheckedListBox();
            panel5 = new Panel();
            panel2.SuspendLayout();
            ((ISupportInitialize)(pictureBox1)).BeginInit();
            panel3.SuspendLayout();
            panel4.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = SystemColors.ControlDark;
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // panel2
            // 
            panel2.Controls.Add(label1);
            panel2.Controls.Add(pictureBox1);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Images.EMF_navigation_tree_white;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // panel3
            // 
            panel3.Controls.Add(skipButton);
            panel3.Controls.Add(resetButton);
            resources.ApplyResources(panel3, "panel3");
            panel3.Name = "panel3";
            // 
            // skipButton
            // 
            resources.ApplyResources(skipButton, "skipButton");
            skipButton.DialogResult = DialogResult.Cancel;
            skipButton.Name = "skipButton";
            skipButton.UseVisualStyleBackColor = true;
            // 
            // resetButton
            // 
            resources.ApplyResources(resetButton, "resetButton");
            resetButton.DialogResult = DialogResult.OK;
            resetButton.Name = "resetButton";
            resetButton.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            panel4.Controls.Add(label2);
            panel4.Controls.Add(emfCounterCheckedListBox);
            resources.ApplyResources(panel4, "panel4");
            panel4.Name = "panel4";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // emfCounterCheckedListBox
            // 
            resources.ApplyResources(emfCounterCheckedListBox, "emfCounterCheckedListBox");
            emfCounterCheckedListBox.CheckOnClick = true;
            emfCounterCheckedListBox.FormattingEnabled = true;
            emfCounterCheckedListBox.Name = "emfCounterCheckedListBox";
            // 
            // panel5
            // 
            panel5.BackColor = SystemColors.ControlDark;
            resources.ApplyResources(panel5, "panel5");
            panel5.Name = "panel5";
            // 
            // EMFCounterDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(panel4);
            Controls.Add(panel5);
            Controls.Add(panel3);
            Controls.Add(panel1);
            Controls.Add(panel2);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "EMFCounterDialog";
            ShowInTaskbar = false;
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ((ISupportInitialize)(pictureBox1)).EndInit();
            panel3.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            ResumeLayout(false);
        }
    }
}
