using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.ResultExplorer
{
    partial class ResultDirectoriesEditor : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnRemoveDirectory;
        private System.Windows.Forms.Button startAsyncButton;
        private System.Windows.Forms.Button btnSelectResultDir;
        private System.Windows.Forms.CheckedListBox chkListBoxResultDirs;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRemoveDirectory = new System.Windows.Forms.Button();
            this.startAsyncButton = new System.Windows.Forms.Button();
            this.btnSelectResultDir = new System.Windows.Forms.Button();
            this.chkListBoxResultDirs = new System.Windows.Forms.CheckedListBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // btnRemoveDirectory
            // 
            this.btnRemoveDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveDirectory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnRemoveDirectory.Location = new System.Drawing.Point(351, 31);
            this.btnRemoveDirectory.Name = "btnRemoveDirectory";
            this.btnRemoveDirectory.Size = new System.Drawing.Size(122, 23);
            this.btnRemoveDirectory.TabIndex = 25;
            this.btnRemoveDirectory.Text = "Remove directory";
            this.btnRemoveDirectory.UseVisualStyleBackColor = true;
            this.btnRemoveDirectory.Click += new System.EventHandler(this.btnRemoveDirectory_Click);
            // 
            // startAsyncButton
            // 
            this.startAsyncButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.startAsyncButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.startAsyncButton.Location = new System.Drawing.Point(351, 60);
            this.startAsyncButton.Name = "startAsyncButton";
            this.startAsyncButton.Size = new System.Drawing.Size(122, 23);
            this.startAsyncButton.TabIndex = 22;
            this.startAsyncButton.Text = "Start search";
            this.startAsyncButton.UseVisualStyleBackColor = true;
            // 
            // btnSelectResultDir
            // 
            this.btnSelectResultDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectResultDir.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSelectResultDir.Location = new System.Drawing.Point(351, 2);
            this.btnSelectResultDir.Name = "btnSelectResultDir";
            this.btnSelectResultDir.Size = new System.Drawing.Size(122, 23);
            this.btnSelectResultDir.TabIndex = 23;
            this.btnSelectResultDir.Text = "Add directory";
            this.btnSelectResultDir.UseVisualStyleBackColor = true;
            this.btnSelectResultDir.Click += new System.EventHandler(this.btnSelectResultDir_Click);
            // 
            // chkListBoxResultDirs
            // 
            this.chkListBoxResultDirs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkListBoxResultDirs.ColumnWidth = 50;
            this.chkListBoxResultDirs.FormattingEnabled = true;
            this.chkListBoxResultDirs.Location = new System.Drawing.Point(3, 3);
            this.chkListBoxResultDirs.MinimumSize = new System.Drawing.Size(250, 34);
            this.chkListBoxResultDirs.Name = "chkListBoxResultDirs";
            this.chkListBoxResultDirs.Size = new System.Drawing.Size(342, 79);
            this.chkListBoxResultDirs.TabIndex = 24;
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "Select result containing directory";
            // 
            // ResultDirectoriesEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRemoveDirectory);
            this.Controls.Add(this.startAsyncButton);
            this.Controls.Add(this.btnSelectResultDir);
            this.Controls.Add(this.chkListBoxResultDirs);
            this.Name = "ResultDirectoriesEditor";
            this.Size = new System.Drawing.Size(476, 85);
            this.ResumeLayout(false);

        }

        #endregion
        public ResultDirectoriesEditor()
        {
            InitializeComponent();
        }

        // just exposing the checkedlistbox as a property hides the implementation.
        public System.Windows.Forms.CheckedListBox CheckedListBox
        {
            get
            {
                return this.chkListBoxResultDirs;
            }
        }

        public System.Windows.Forms.Button StartAsyncButton
        {
            get
            {
                return this.startAsyncButton;
            }
        }

        public System.Windows.Forms.Button AddDirectoryButton
        {
            get
            {
                return this.btnSelectResultDir;
            }
        }

        public System.Windows.Forms.Button RemoveDirectoryButton
        {
            get
            {
                return this.btnRemoveDirectory;
            }
        }

        #region event handlers
        private void btnSelectResultDir_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == this.folderBrowserDialog1.ShowDialog(this))
            {
                var nums = new List<int>();
                foreach (DirectoryItem item in this.chkListBoxResultDirs.Items)
                {
                    nums.Add(item.Number);
                }
                int uniqueNumber = GetUniqueNumberFromArray(nums);
                this.chkListBoxResultDirs.Items.Insert(uniqueNumber - 1, new DirectoryItem(this.folderBrowserDialog1.SelectedPath, Strings.CheckedListBoxLinkDirectory, uniqueNumber));
                this.chkListBoxResultDirs.SetItemChecked(uniqueNumber - 1, true);
            }
        }

        private int GetUniqueNumberFromArray(System.Collections.Generic.List<int> nums)
        {
            const int maxcount = 100000;
            int result = -1;
            for (int i = 1 ; i < maxcount ; i++)
            {
                if (!nums.Contains(i))
                {
                    return i;
                }
            }
            return result;
        }

        private void btnRemoveDirectory_Click(object sender, EventArgs e)
        {
            if ((this.chkListBoxResultDirs.Items.Count > 0) && (this.chkListBoxResultDirs.SelectedItem != null))
            {
                this.chkListBoxResultDirs.Items.Remove(this.chkListBoxResultDirs.SelectedItem);
            }
        }
        #endregion
    }
}
