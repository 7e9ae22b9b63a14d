namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    partial class StatusMonitor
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

            // Make sure the timer is disposed of so that it isn't running in the background when a new colour theme
            // has been selected and a new IRPSystem created. Otherwise we can have multiple timers running,
            // dividing by zero etc. because many of the underlying objects have been disposed of and reset to null
            try
            {
                this.m_Timer.Tick -= new System.EventHandler(this.m_Timer_Tick);
                this.m_Timer.Stop();
                if (this.m_Instrument != null)
                {
                    this.m_Instrument.Dispose();
                    this.m_Instrument = null;
                }
            }
            catch
            {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusMonitor));
            InstrumentInfo instrumentInfo1 = new InstrumentInfo();
            InstrumentInfo instrumentInfo2 = new InstrumentInfo();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.pctOccupyStatus = new System.Windows.Forms.PictureBox();
            this.statusMonitorCE = new Agilent.LabDeviceToolkit.CE.Common.Instrument.StatusMonitorModule();
            this.statusMonitorDAD = new Agilent.LabDeviceToolkit.CE.Common.Instrument.StatusMonitorModule();
            this.statusMonitorProcessing = new Agilent.LabDeviceToolkit.CE.Common.Instrument.StatusMonitorAction();
            this.tableLayoutPanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctOccupyStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            // The columns: the occupation picture (fixed width, see OnOccupiedStateChanged), the CE, the detector and the action progress.
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanelMain.Controls.Add(this.pctOccupyStatus, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.statusMonitorCE, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.statusMonitorDAD, 2, 0);
            this.tableLayoutPanelMain.Controls.Add(this.statusMonitorProcessing, 3, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // pctOccupyStatus
            // 
            resources.ApplyResources(this.pctOccupyStatus, "pctOccupyStatus");
            this.pctOccupyStatus.Name = "pctOccupyStatus";
            this.pctOccupyStatus.TabStop = false;
            this.pctOccupyStatus.Click += new System.EventHandler(this.pctOccupyStatus_Click);
            // 
            // statusMonitorCE
            // 
            resources.ApplyResources(this.statusMonitorCE, "statusMonitorCE");
            this.statusMonitorCE.BackColor = System.Drawing.Color.Transparent;
            instrumentInfo1.CEModule = null;
            instrumentInfo1.DetectorModule = null;
            instrumentInfo1.Instrument = null;
            instrumentInfo1.RequiredModules = Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentModule.DAD | Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentModule.CE;
            instrumentInfo1.Test = null;
            this.statusMonitorCE.Instrument = instrumentInfo1;
            this.statusMonitorCE.Name = "statusMonitorCE";
            // 
            // statusMonitorDAD
            // 
            resources.ApplyResources(this.statusMonitorDAD, "statusMonitorDAD");
            this.statusMonitorDAD.BackColor = System.Drawing.Color.Transparent;
            instrumentInfo2.CEModule = null;
            instrumentInfo2.DetectorModule = null;
            instrumentInfo2.Instrument = null;
            instrumentInfo2.RequiredModules = Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentModule.DAD | Agilent.LabDeviceToolkit.CE.Common.Instrument.InstrumentModule.CE;
            instrumentInfo2.Test = null;
            this.statusMonitorDAD.Instrument = instrumentInfo2;
            this.statusMonitorDAD.Name = "statusMonitorDAD";
            // 
            // statusMonitorProcessing
            // 
            resources.ApplyResources(this.statusMonitorProcessing, "statusMonitorProcessing");
            this.statusMonitorProcessing.BackColor = System.Drawing.Color.Transparent;
            this.statusMonitorProcessing.Name = "statusMonitorProcessing";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "StatusMonitor";
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctOccupyStatus)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        public event Common.Actions.OnActionRunning AbortProcessing
        {
            add
            {
                lock (this)
                {
                    m_AbortProcessing += value;
                }
            }
            remove
            {
                lock (this)
                {
                    m_AbortProcessing -= value;
                }
            }
        }

        private Common.Actions.OnActionRunning m_AbortProcessing;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.PictureBox pctOccupyStatus;
        private StatusMonitorModule statusMonitorCE;
        private StatusMonitorModule statusMonitorDAD;

        bool m_AllowReleaseInstrument;
        private StatusMonitorAction statusMonitorProcessing;
    }
}
