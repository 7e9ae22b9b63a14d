namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    partial class ActionPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionPanel));
            this.btnForceReady = new System.Windows.Forms.Button();
            this.btnCleanLevelSensor = new System.Windows.Forms.Button();
            this.btnPerformPressureOffset = new System.Windows.Forms.Button();
            this.btnMaintainancePositions = new System.Windows.Forms.Button();
            this.btnChangeBottles = new System.Windows.Forms.Button();
            this.btnCleanTubes = new System.Windows.Forms.Button();
            this.btnCleanUp = new System.Windows.Forms.Button();
            this.actionButtonContainer = new System.Windows.Forms.FlowLayoutPanel();
            this.btnFlushTubes = new System.Windows.Forms.Button();
            this.btnAlignmentCenter = new System.Windows.Forms.Button();
            this.btnDoorOpenClose = new System.Windows.Forms.Button();
            this.tableLayoutPanelActions = new System.Windows.Forms.TableLayoutPanel();
            this.actionButtonContainer.SuspendLayout();
            this.tableLayoutPanelActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnForceReady
            // 
            resources.ApplyResources(this.btnForceReady, "btnForceReady");
            this.btnForceReady.Name = "btnForceReady";
            this.btnForceReady.UseVisualStyleBackColor = true;
            this.btnForceReady.Click += new System.EventHandler(this.btnForceReady_Click);
            // 
            // btnCleanLevelSensor
            // 
            resources.ApplyResources(this.btnCleanLevelSensor, "btnCleanLevelSensor");
            this.btnCleanLevelSensor.Name = "btnCleanLevelSensor";
            this.btnCleanLevelSensor.UseVisualStyleBackColor = true;
            this.btnCleanLevelSensor.Click += new System.EventHandler(this.btnCleanLevelSensor_Click);
            // 
            // btnPerformPressureOffset
            // 
            resources.ApplyResources(this.btnPerformPressureOffset, "btnPerformPressureOffset");
            this.btnPerformPressureOffset.Name = "btnPerformPressureOffset";
            this.btnPerformPressureOffset.UseVisualStyleBackColor = true;
            this.btnPerformPressureOffset.Click += new System.EventHandler(this.btnPerformPressureOffset_Click);
            // 
            // btnMaintainancePositions
            // 
            resources.ApplyResources(this.btnMaintainancePositions, "btnMaintainancePositions");
            this.btnMaintainancePositions.Name = "btnMaintainancePositions";
            this.btnMaintainancePositions.UseVisualStyleBackColor = true;
            this.btnMaintainancePositions.Click += new System.EventHandler(this.btnMaintainancePositions_Click);
            // 
            // btnChangeBottles
            // 
            resources.ApplyResources(this.btnChangeBottles, "btnChangeBottles");
            this.btnChangeBottles.Name = "btnChangeBottles";
            this.btnChangeBottles.UseVisualStyleBackColor = true;
            this.btnChangeBottles.Click += new System.EventHandler(this.btnChangeBottles_Click);
            // 
            // btnCleanTubes
            // 
            resources.ApplyResources(this.btnCleanTubes, "btnCleanTubes");
            this.btnCleanTubes.Name = "btnCleanTubes";
            this.btnCleanTubes.UseVisualStyleBackColor = true;
            this.btnCleanTubes.Click += new System.EventHandler(this.btnCleanTubes_Click);
            // 
            // btnCleanUp
            // 
            resources.ApplyResources(this.btnCleanUp, "btnCleanUp");
            this.btnCleanUp.BackColor = System.Drawing.SystemColors.Control;
            this.btnCleanUp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCleanUp.Name = "btnCleanUp";
            this.btnCleanUp.UseVisualStyleBackColor = false;
            this.btnCleanUp.Click += new System.EventHandler(this.btnCleanUp_Click);
            // 
            // actionButtonContainer
            // 
            resources.ApplyResources(this.actionButtonContainer, "actionButtonContainer");
            this.actionButtonContainer.BackColor = System.Drawing.SystemColors.Control;
            this.actionButtonContainer.Controls.Add(this.btnForceReady);
            this.actionButtonContainer.Controls.Add(this.btnCleanLevelSensor);
            this.actionButtonContainer.Controls.Add(this.btnCleanTubes);
            this.actionButtonContainer.Controls.Add(this.btnFlushTubes);
            this.actionButtonContainer.Controls.Add(this.btnPerformPressureOffset);
            this.actionButtonContainer.Controls.Add(this.btnChangeBottles);
            this.actionButtonContainer.Controls.Add(this.btnMaintainancePositions);
            this.actionButtonContainer.Controls.Add(this.btnAlignmentCenter);
            this.actionButtonContainer.Controls.Add(this.btnDoorOpenClose);
            this.actionButtonContainer.Name = "actionButtonContainer";
            // 
            // btnFlushTubes
            // 
            resources.ApplyResources(this.btnFlushTubes, "btnFlushTubes");
            this.btnFlushTubes.Name = "btnFlushTubes";
            this.btnFlushTubes.UseVisualStyleBackColor = true;
            this.btnFlushTubes.Click += new System.EventHandler(this.btnFlushTubes_Click);
            // 
            // btnAlignmentCenter
            // 
            resources.ApplyResources(this.btnAlignmentCenter, "btnAlignmentCenter");
            this.btnAlignmentCenter.Name = "btnAlignmentCenter";
            this.btnAlignmentCenter.UseVisualStyleBackColor = true;
            this.btnAlignmentCenter.Click += new System.EventHandler(this.btnAlignmentCenter_Click);
            // 
            // btnDoorOpenClose
            // 
            resources.ApplyResources(this.btnDoorOpenClose, "btnDoorOpenClose");
            this.btnDoorOpenClose.Name = "btnDoorOpenClose";
            this.btnDoorOpenClose.UseVisualStyleBackColor = true;
            this.btnDoorOpenClose.Click += new System.EventHandler(this.btnDoorOpenClose_Click);
            // 
            // tableLayoutPanelActions
            // 
            resources.ApplyResources(this.tableLayoutPanelActions, "tableLayoutPanelActions");
            this.tableLayoutPanelActions.Controls.Add(this.actionButtonContainer, 0, 1);
            this.tableLayoutPanelActions.Controls.Add(this.btnCleanUp, 0, 2);
            this.tableLayoutPanelActions.Name = "tableLayoutPanelActions";
            // 
            // ActionPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelActions);
            this.Name = "ActionPanel";
            this.actionButtonContainer.ResumeLayout(false);
            this.tableLayoutPanelActions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnForceReady;
        private System.Windows.Forms.Button btnCleanLevelSensor;
        private System.Windows.Forms.Button btnPerformPressureOffset;
        private System.Windows.Forms.Button btnMaintainancePositions;
        private System.Windows.Forms.Button btnChangeBottles;
        private System.Windows.Forms.Button btnCleanTubes;
        private System.Windows.Forms.Button btnCleanUp;
        private System.Windows.Forms.FlowLayoutPanel actionButtonContainer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelActions;
        private System.Windows.Forms.Button btnAlignmentCenter;
        private System.Windows.Forms.Button btnFlushTubes;
        private System.Windows.Forms.Button btnDoorOpenClose;
    }
}
