namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs
{
    partial class AlignmentCenter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignmentCenter));
            this.btnOK = new System.Windows.Forms.Button();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.rdbLifterInlet = new System.Windows.Forms.RadioButton();
            this.rdbLifterOutlet = new System.Windows.Forms.RadioButton();
            this.rdbLifterReplenish = new System.Windows.Forms.RadioButton();
            this.chkShortElectrode = new System.Windows.Forms.CheckBox();
            this.btnPrepare = new System.Windows.Forms.Button();
            this.btnCheck = new System.Windows.Forms.Button();
            this.lblEmptyVial = new System.Windows.Forms.Label();
            this.numVial = new System.Windows.Forms.NumericUpDown();
            this.lblSafetyWarning = new System.Windows.Forms.Label();
            this.m_ErrorIndicator = new System.Windows.Forms.ErrorProvider(this.components);
            this.lblAlignmentOperationMode = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.m_StatusMonitor = new Agilent.LabDeviceToolkit.CE.Common.Instrument.StatusMonitorAction();
            ((System.ComponentModel.ISupportInitialize)(this.numVial)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblInstructions
            // 
            resources.ApplyResources(this.lblInstructions, "lblInstructions");
            this.lblInstructions.Name = "lblInstructions";
            // 
            // rdbLifterInlet
            // 
            resources.ApplyResources(this.rdbLifterInlet, "rdbLifterInlet");
            this.rdbLifterInlet.Name = "rdbLifterInlet";
            this.rdbLifterInlet.UseVisualStyleBackColor = true;
            this.rdbLifterInlet.CheckedChanged += new System.EventHandler(this.rdbLifter_CheckedChanged);
            // 
            // rdbLifterOutlet
            // 
            resources.ApplyResources(this.rdbLifterOutlet, "rdbLifterOutlet");
            this.rdbLifterOutlet.Name = "rdbLifterOutlet";
            this.rdbLifterOutlet.UseVisualStyleBackColor = true;
            this.rdbLifterOutlet.CheckedChanged += new System.EventHandler(this.rdbLifter_CheckedChanged);
            // 
            // rdbLifterReplenish
            // 
            resources.ApplyResources(this.rdbLifterReplenish, "rdbLifterReplenish");
            this.rdbLifterReplenish.Checked = true;
            this.rdbLifterReplenish.Name = "rdbLifterReplenish";
            this.rdbLifterReplenish.TabStop = true;
            this.rdbLifterReplenish.UseVisualStyleBackColor = true;
            this.rdbLifterReplenish.CheckedChanged += new System.EventHandler(this.rdbLifter_CheckedChanged);
            // 
            // chkShortElectrode
            // 
            resources.ApplyResources(this.chkShortElectrode, "chkShortElectrode");
            this.chkShortElectrode.Name = "chkShortElectrode";
            this.chkShortElectrode.UseVisualStyleBackColor = true;
            this.chkShortElectrode.CheckedChanged += new System.EventHandler(this.chkShortElectrode_CheckedChanged);
            // 
            // btnPrepare
            // 
            resources.ApplyResources(this.btnPrepare, "btnPrepare");
            this.btnPrepare.Name = "btnPrepare";
            this.btnPrepare.UseVisualStyleBackColor = true;
            this.btnPrepare.Click += new System.EventHandler(this.btnPrepare_Click);
            // 
            // btnCheck
            // 
            resources.ApplyResources(this.btnCheck, "btnCheck");
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // lblEmptyVial
            // 
            resources.ApplyResources(this.lblEmptyVial, "lblEmptyVial");
            this.lblEmptyVial.Name = "lblEmptyVial";
            // 
            // numVial
            // 
            resources.ApplyResources(this.numVial, "numVial");
            this.numVial.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numVial.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numVial.Name = "numVial";
            this.numVial.Value = new decimal(new int[] {
            48,
            0,
            0,
            0});
            this.numVial.ValueChanged += new System.EventHandler(this.numVial_ValueChanged);
            // 
            // lblSafetyWarning
            // 
            resources.ApplyResources(this.lblSafetyWarning, "lblSafetyWarning");
            this.lblSafetyWarning.ForeColor = System.Drawing.Color.Red;
            this.lblSafetyWarning.Name = "lblSafetyWarning";
            // 
            // m_ErrorIndicator
            // 
            this.m_ErrorIndicator.ContainerControl = this;
            // 
            // lblAlignmentOperationMode
            // 
            resources.ApplyResources(this.lblAlignmentOperationMode, "lblAlignmentOperationMode");
            this.lblAlignmentOperationMode.Name = "lblAlignmentOperationMode";
            // 
            // lblWarning
            // 
            resources.ApplyResources(this.lblWarning, "lblWarning");
            this.lblWarning.ForeColor = System.Drawing.Color.Red;
            this.lblWarning.Name = "lblWarning";
            // 
            // m_StatusMonitor
            // 
            resources.ApplyResources(this.m_StatusMonitor, "m_StatusMonitor");
            this.m_StatusMonitor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_StatusMonitor.Name = "m_StatusMonitor";
            // 
            // AlignmentCenter
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.lblAlignmentOperationMode);
            this.Controls.Add(this.lblSafetyWarning);
            this.Controls.Add(this.m_StatusMonitor);
            this.Controls.Add(this.numVial);
            this.Controls.Add(this.lblEmptyVial);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.btnPrepare);
            this.Controls.Add(this.chkShortElectrode);
            this.Controls.Add(this.rdbLifterReplenish);
            this.Controls.Add(this.rdbLifterOutlet);
            this.Controls.Add(this.rdbLifterInlet);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlignmentCenter";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numVial)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorIndicator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.RadioButton rdbLifterInlet;
        private System.Windows.Forms.RadioButton rdbLifterOutlet;
        private System.Windows.Forms.RadioButton rdbLifterReplenish;
        private System.Windows.Forms.CheckBox chkShortElectrode;
        private System.Windows.Forms.Button btnPrepare;
        private System.Windows.Forms.Button btnCheck;
        private System.Windows.Forms.Label lblEmptyVial;
        private System.Windows.Forms.NumericUpDown numVial;
        private Agilent.LabDeviceToolkit.CE.Common.Instrument.StatusMonitorAction m_StatusMonitor;
        private System.Windows.Forms.Label lblSafetyWarning;
        private System.Windows.Forms.ErrorProvider m_ErrorIndicator;
        private System.Windows.Forms.Label lblAlignmentOperationMode;
        private System.Windows.Forms.Label lblWarning;
    }
}
