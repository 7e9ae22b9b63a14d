namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	partial class MosquitoAutoReferencingUI
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MosquitoAutoReferencingUI));
			this.prerequisitesBox = new System.Windows.Forms.GroupBox();
			this.prerequisitesPanel = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.prerequisitesLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.rightSidePanel.SuspendLayout();
			this.hintBox.SuspendLayout();
			this.hintBackgroundPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.procedureGroupBox.SuspendLayout();
			this.confirmationBox.SuspendLayout();
			this.confirmationPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).BeginInit();
			this.leftPanel.SuspendLayout();
			this.prerequisitesBox.SuspendLayout();
			this.prerequisitesPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			// 
			// rightSidePanel
			// 
			this.rightSidePanel.Controls.Add(this.prerequisitesBox);
			resources.ApplyResources(this.rightSidePanel, "rightSidePanel");
			this.rightSidePanel.Controls.SetChildIndex(this.groupBox3, 0);
			this.rightSidePanel.Controls.SetChildIndex(this.hintBox, 0);
			this.rightSidePanel.Controls.SetChildIndex(this.prerequisitesBox, 0);
			this.rightSidePanel.Controls.SetChildIndex(this.confirmationBox, 0);
			this.rightSidePanel.Controls.SetChildIndex(this.panel2, 0);
			this.rightSidePanel.Controls.SetChildIndex(this.instrumentControlGroupBox, 0);
			this.rightSidePanel.Controls.SetChildIndex(this.procedureGroupBox, 0);
			// 
			// hintBox
			// 
			resources.ApplyResources(this.hintBox, "hintBox");
			// 
			// hintBackgroundPanel
			// 
			resources.ApplyResources(this.hintBackgroundPanel, "hintBackgroundPanel");
			// 
			// hintLabel
			// 
			resources.ApplyResources(this.hintLabel, "hintLabel");
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			// 
			// statusBox
			// 
			resources.ApplyResources(this.statusBox, "statusBox");
			// 
			// StatusLabel
			// 
			resources.ApplyResources(this.StatusLabel, "StatusLabel");
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			// 
			// procedureGroupBox
			// 
			resources.ApplyResources(this.procedureGroupBox, "procedureGroupBox");
			// 
			// procedureView
			// 
			resources.ApplyResources(this.procedureView, "procedureView");
			// 
			// confirmationBox
			// 
			resources.ApplyResources(this.confirmationBox, "confirmationBox");
			// 
			// confirmationPanel
			// 
			resources.ApplyResources(this.confirmationPanel, "confirmationPanel");
			// 
			// taskSelectionGroupBox
			// 
			resources.ApplyResources(this.taskSelectionGroupBox, "taskSelectionGroupBox");
			// 
			// instrumentControlGroupBox
			// 
			resources.ApplyResources(this.instrumentControlGroupBox, "instrumentControlGroupBox");
			// 
			// leftPanel
			// 
			resources.ApplyResources(this.leftPanel, "leftPanel");
			// 
			// prerequisitesBox
			// 
			this.prerequisitesBox.Controls.Add(this.prerequisitesPanel);
			resources.ApplyResources(this.prerequisitesBox, "prerequisitesBox");
			this.prerequisitesBox.Name = "prerequisitesBox";
			this.prerequisitesBox.TabStop = false;
			// 
			// prerequisitesPanel
			// 
			this.prerequisitesPanel.BackColor = System.Drawing.Color.White;
			this.prerequisitesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.prerequisitesPanel.Controls.Add(this.pictureBox1);
			this.prerequisitesPanel.Controls.Add(this.prerequisitesLabel);
			resources.ApplyResources(this.prerequisitesPanel, "prerequisitesPanel");
			this.prerequisitesPanel.Name = "prerequisitesPanel";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.confirm;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// prerequisitesLabel
			// 
			resources.ApplyResources(this.prerequisitesLabel, "prerequisitesLabel");
			this.prerequisitesLabel.BackColor = System.Drawing.Color.Transparent;
			this.prerequisitesLabel.Name = "prerequisitesLabel";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MosquitoAutoReferencingUI";
			this.ShowTaskSelectionArea = false;
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.rightSidePanel.ResumeLayout(false);
			this.hintBox.ResumeLayout(false);
			this.hintBackgroundPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.procedureGroupBox.ResumeLayout(false);
			this.confirmationBox.ResumeLayout(false);
			this.confirmationPanel.ResumeLayout(false);
			this.confirmationPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).EndInit();
			this.leftPanel.ResumeLayout(false);
			this.prerequisitesBox.ResumeLayout(false);
			this.prerequisitesPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.GroupBox prerequisitesBox;
		private System.Windows.Forms.Panel prerequisitesPanel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label prerequisitesLabel;
	}
}
