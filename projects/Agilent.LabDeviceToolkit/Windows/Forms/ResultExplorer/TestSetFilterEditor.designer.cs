namespace Agilent.LabDeviceToolkit.Windows.Forms.ResultExplorer
{
    partial class TestSetFilterEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cbxFilterTestStatus;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbxFilterTestName;
        private System.Windows.Forms.ComboBox cbxFilterModuleSerNo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbxFilterModuleType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker dtPickerTestStopped;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker dtPickerTestStarted;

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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.cbxFilterTestName = new System.Windows.Forms.ComboBox();
            this.cbxFilterTestStatus = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbxFilterModuleSerNo = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxFilterModuleType = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.dtPickerTestStopped = new System.Windows.Forms.DateTimePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.dtPickerTestStarted = new System.Windows.Forms.DateTimePicker();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(788, 65);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.cbxFilterTestName);
            this.panel1.Controls.Add(this.cbxFilterTestStatus);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(256, 60);
            this.panel1.TabIndex = 45;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(4, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(57, 13);
            this.label4.TabIndex = 47;
            this.label4.Text = "Test name";
            // 
            // cbxFilterTestName
            // 
            this.cbxFilterTestName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbxFilterTestName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxFilterTestName.FormattingEnabled = true;
            this.cbxFilterTestName.Location = new System.Drawing.Point(92, 6);
            this.cbxFilterTestName.Name = "cbxFilterTestName";
            this.cbxFilterTestName.Size = new System.Drawing.Size(161, 21);
            this.cbxFilterTestName.Sorted = true;
            this.cbxFilterTestName.TabIndex = 46;
            this.cbxFilterTestName.SelectedIndexChanged += new System.EventHandler(this.cbxFilterTestName_SelectedIndexChanged);
            this.cbxFilterTestName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbxFilterTestName_KeyPress);
            // 
            // cbxFilterTestStatus
            // 
            this.cbxFilterTestStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxFilterTestStatus.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbxFilterTestStatus.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxFilterTestStatus.FormattingEnabled = true;
            this.cbxFilterTestStatus.Location = new System.Drawing.Point(92, 32);
            this.cbxFilterTestStatus.Name = "cbxFilterTestStatus";
            this.cbxFilterTestStatus.Size = new System.Drawing.Size(161, 21);
            this.cbxFilterTestStatus.TabIndex = 45;
            this.cbxFilterTestStatus.SelectedIndexChanged += new System.EventHandler(this.cbxFilterTestStatus_SelectedIndexChanged);
            this.cbxFilterTestStatus.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbxFilterTestStatus_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(4, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 41;
            this.label3.Text = "Test status";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbxFilterModuleSerNo);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.cbxFilterModuleType);
            this.panel2.Location = new System.Drawing.Point(265, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(256, 60);
            this.panel2.TabIndex = 46;
            // 
            // cbxFilterModuleSerNo
            // 
            this.cbxFilterModuleSerNo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbxFilterModuleSerNo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxFilterModuleSerNo.FormattingEnabled = true;
            this.cbxFilterModuleSerNo.Location = new System.Drawing.Point(91, 32);
            this.cbxFilterModuleSerNo.Name = "cbxFilterModuleSerNo";
            this.cbxFilterModuleSerNo.Size = new System.Drawing.Size(161, 21);
            this.cbxFilterModuleSerNo.Sorted = true;
            this.cbxFilterModuleSerNo.TabIndex = 53;
            this.cbxFilterModuleSerNo.SelectedIndexChanged += new System.EventHandler(this.cbxFilterModuleSerNo_SelectedIndexChanged);
            this.cbxFilterModuleSerNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbxFilterModuleSerNo_KeyPress);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label8.Location = new System.Drawing.Point(3, 35);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(33, 13);
            this.label8.TabIndex = 52;
            this.label8.Text = "Serial";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(3, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 13);
            this.label6.TabIndex = 51;
            this.label6.Text = "Module type";
            // 
            // cbxFilterModuleType
            // 
            this.cbxFilterModuleType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cbxFilterModuleType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxFilterModuleType.FormattingEnabled = true;
            this.cbxFilterModuleType.Location = new System.Drawing.Point(91, 6);
            this.cbxFilterModuleType.Name = "cbxFilterModuleType";
            this.cbxFilterModuleType.Size = new System.Drawing.Size(161, 21);
            this.cbxFilterModuleType.Sorted = true;
            this.cbxFilterModuleType.TabIndex = 50;
            this.cbxFilterModuleType.SelectedIndexChanged += new System.EventHandler(this.cbxFilterModuleType_SelectedIndexChanged);
            this.cbxFilterModuleType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbxFilterModuleType_KeyPress);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.dtPickerTestStopped);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.dtPickerTestStarted);
            this.panel3.Location = new System.Drawing.Point(527, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(256, 60);
            this.panel3.TabIndex = 49;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(3, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 13);
            this.label7.TabIndex = 45;
            this.label7.Text = "Stop date";
            // 
            // dtPickerTestStopped
            // 
            this.dtPickerTestStopped.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtPickerTestStopped.Location = new System.Drawing.Point(91, 32);
            this.dtPickerTestStopped.MaxDate = new System.DateTime(9998, 5, 6, 0, 0, 0, 0);
            this.dtPickerTestStopped.Name = "dtPickerTestStopped";
            this.dtPickerTestStopped.Size = new System.Drawing.Size(161, 20);
            this.dtPickerTestStopped.TabIndex = 44;
            this.dtPickerTestStopped.Value = new System.DateTime(2012, 2, 13, 0, 0, 0, 0);
            this.dtPickerTestStopped.ValueChanged += new System.EventHandler(this.dtPickerTestStopped_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(3, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 41;
            this.label5.Text = "Start date";
            // 
            // dtPickerTestStarted
            // 
            this.dtPickerTestStarted.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtPickerTestStarted.Location = new System.Drawing.Point(91, 6);
            this.dtPickerTestStarted.Name = "dtPickerTestStarted";
            this.dtPickerTestStarted.Size = new System.Drawing.Size(161, 20);
            this.dtPickerTestStarted.TabIndex = 40;
            this.dtPickerTestStarted.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtPickerTestStarted.ValueChanged += new System.EventHandler(this.dtPickerTestStarted_ValueChanged);
            // 
            // TestSetFilterEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "TestSetFilterEditor";
            this.Size = new System.Drawing.Size(788, 65);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
