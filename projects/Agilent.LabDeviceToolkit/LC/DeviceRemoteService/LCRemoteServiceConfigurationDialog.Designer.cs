namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    partial class LCRemoteServiceConfigurationDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LCRemoteServiceConfigurationDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this.clusteringControl1 = new LCClusteringControl();
            this.ReplyLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.clusteringControl1);
            this.panel1.Controls.Add(this.ReplyLabel);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Name = "panel1";
            // 
            // clusteringControl1
            // 
            this.clusteringControl1.BorderColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.clusteringControl1, "clusteringControl1");
            this.clusteringControl1.Modified = false;
            this.clusteringControl1.Name = "clusteringControl1";
            this.clusteringControl1.ShowClearButton = false;
            this.clusteringControl1.ShowSaveButton = false;
            this.clusteringControl1.ShowTitles = false;
            this.clusteringControl1.ShowTopBorderLine = false;
            this.clusteringControl1.SubTitle = global::Agilent.LabDeviceToolkit.LC.Strings.EmptyString;
            this.clusteringControl1.Title = "Cluster 1";
            this.clusteringControl1.SaveButtonPressed += new System.EventHandler(this.clusteringControl1_SaveButtonPressed);
            this.clusteringControl1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.clusteringControl1_PropertyChanged);
            this.clusteringControl1.DeviceAddedToCluster += new System.EventHandler<LCClusteringControl.ClusterItemEventArgs>(this.clusteringControl1_DeviceAddedToCluster);
            this.clusteringControl1.DeviceRemovedFromCluster += new System.EventHandler<LCClusteringControl.ClusterItemEventArgs>(this.clusteringControl1_DeviceRemovedFromCluster);
            // 
            // ReplyLabel
            // 
            resources.ApplyResources(this.ReplyLabel, "ReplyLabel");
            this.ReplyLabel.Name = "ReplyLabel";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // LCRemoteServiceConfigurationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "LCRemoteServiceConfigurationDialog";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LCRemoteServiceConfigurationDialog_FormClosing);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox comboBox1;
        private LCClusteringControl clusteringControl1;
        private System.Windows.Forms.Label ReplyLabel;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        private class ComboBoxItem
        {
            string _serviceName;
            public string ServiceName
            {
                get { return _serviceName; }
                set { _serviceName = value; }
            }

            string _serviceUserName;
            public string ServiceUserName
            {
                get { return _serviceUserName; }
                set { _serviceUserName = value; }
            }

            public ComboBoxItem(string serviceName, string serviceUserName)
            {
                _serviceName = serviceName;
                _serviceUserName = serviceUserName;
            }

            public override string ToString()
            {
                return _serviceUserName;
            }
        }


    }
}
