/*
 * Modal dialog that lists counters by name for the user to pick. Each name is looked up through
 * the device driver for a localized title and description, and every entry starts checked. The
 * reset button closes with DialogResult.OK and is enabled only while at least one entry is
 * checked. The skip button closes with Cancel. After the dialog closes, callers read the checked
 * entries through SelectedEmfCounters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class EMFCounterDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Pairs a counter's name with its title and description. ToString returns the title, so
        /// the list shows it. The title is empty when the driver has no such counter.
        /// </summary>
        public class SelectedEmfCounterItem
        {
            private string name;
            private string title;
            private string description;

            public SelectedEmfCounterItem(string name, string title, string description)
            {
                this.name = name;
                this.title = title;
                this.description = description;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public string Title
            {
                get
                {
                    return title;
                }
            }

            public string Description
            {
                get
                {
                    return description;
                }
            }

            public override string ToString()
            {
                return title;
            }
        }

        private IxteVexDevDrv deviceDriver;
        private LC1100Module module;

        public EMFCounterDialog(IxteVexDevDrv deviceDriver, LC1100Module module, List<string> emfCounters)
        {
            InitializeComponent();
            this.deviceDriver = deviceDriver;
            this.module = module;
            FillEmfCounterList(emfCounters);
            // The ItemCheck handler is attached only after filling, so the initial SetItemChecked
            // calls do not run it. The button state is set once here instead.
            resetButton.Enabled = (emfCounterCheckedListBox.CheckedItems.Count > 0);
            emfCounterCheckedListBox.ItemCheck += new ItemCheckEventHandler(emfCounterCheckedListBox_ItemCheck);
            emfCounterCheckedListBox.Focus();
        }

        /// <summary>
        /// Builds a new list on each read, in the order the checked entries appear.
        /// </summary>
        public List<SelectedEmfCounterItem> SelectedEmfCounters
        {
            get
            {
                List<SelectedEmfCounterItem> selectedEmfCounters = new List<SelectedEmfCounterItem>();
                foreach (Object checkedItem in emfCounterCheckedListBox.CheckedItems)
                {
                    selectedEmfCounters.Add(checkedItem as SelectedEmfCounterItem);
                }
                return selectedEmfCounters;
            }
        }

        /// <summary>
        /// If the driver or the module is null, the list stays empty and reset stays disabled.
        /// Otherwise emfCounters must not be null, since it is enumerated.
        /// </summary>
        private void FillEmfCounterList(List<string> emfCounters)
        {
            emfCounterCheckedListBox.Items.Clear();
            if (deviceDriver != null && module != null)
            {
                foreach (string counterName in emfCounters)
                {
                    LC1100Counter counter = deviceDriver.GetModuleCounter(module, counterName);
                    if (counter != null)
                    {
                        emfCounterCheckedListBox.Items.Add(new SelectedEmfCounterItem(counterName, counter.NameLocalized, counter.DescriptionLocalized));
                    }
                    else
                    {
                        emfCounterCheckedListBox.Items.Add(new SelectedEmfCounterItem(counterName, string.Empty, string.Empty));
                    }
                    // Checks the entry just added, which is always the last index.
                    emfCounterCheckedListBox.SetItemChecked(emfCounterCheckedListBox.Items.Count - 1, true);
                }
            }
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so CheckedItems still counts the entry being
        /// toggled. Unchecking when the count is 1 means the last checked entry is going, so reset
        /// is disabled.
        /// </summary>
        private void emfCounterCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Unchecked && emfCounterCheckedListBox.CheckedItems.Count == 1)
            {
                resetButton.Enabled = false;
            }
            else
            {
                resetButton.Enabled = true;
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMFCounterDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.skipButton = new System.Windows.Forms.Button();
            this.resetButton = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.emfCounterCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.EMF_navigation_tree_white;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.skipButton);
            this.panel3.Controls.Add(this.resetButton);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // skipButton
            // 
            resources.ApplyResources(this.skipButton, "skipButton");
            this.skipButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.skipButton.Name = "skipButton";
            this.skipButton.UseVisualStyleBackColor = true;
            // 
            // resetButton
            // 
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.resetButton.Name = "resetButton";
            this.resetButton.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.label2);
            this.panel4.Controls.Add(this.emfCounterCheckedListBox);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // emfCounterCheckedListBox
            // 
            resources.ApplyResources(this.emfCounterCheckedListBox, "emfCounterCheckedListBox");
            this.emfCounterCheckedListBox.CheckOnClick = true;
            this.emfCounterCheckedListBox.FormattingEnabled = true;
            this.emfCounterCheckedListBox.Name = "emfCounterCheckedListBox";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // EMFCounterDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "HoudiniMaintenancePositionsEMFDialog";
            this.ShowInTaskbar = false;
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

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
    }
}
