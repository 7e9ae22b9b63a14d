using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ClusteringTool
{
	partial class LCClusteringToolUI
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LCClusteringToolUI));
			this.lcRemoteServiceTreeControl = new Agilent.LabDeviceToolkit.LC.DeviceRemoteService.LCRemoteServiceTreeControl();
			this.topPanel = new System.Windows.Forms.Panel();
			this.HintPanel = new System.Windows.Forms.Panel();
			this.hintLabel = new System.Windows.Forms.Label();
			this.hintLinePanel = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.topPanel.SuspendLayout();
			this.HintPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// lcRemoteServiceTreeControl
			//
			this.lcRemoteServiceTreeControl.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lcRemoteServiceTreeControl, "lcRemoteServiceTreeControl");
			this.lcRemoteServiceTreeControl.Instrument = null;
			this.lcRemoteServiceTreeControl.Name = "lcRemoteServiceTreeControl";
			this.lcRemoteServiceTreeControl.SelectedUniqueIdentifier = "";
			this.lcRemoteServiceTreeControl.SelectionColor = System.Drawing.Color.LightSteelBlue;
			this.lcRemoteServiceTreeControl.ShowDeviceSpecificClusteringTasks = false;
			this.lcRemoteServiceTreeControl.ShowTitleBar = false;
			this.lcRemoteServiceTreeControl.SuppressClusterFractions = true;
			this.lcRemoteServiceTreeControl.Title = "Devices";
			//
			// topPanel
			//
			this.topPanel.Controls.Add(this.HintPanel);
			resources.ApplyResources(this.topPanel, "topPanel");
			this.topPanel.Name = "topPanel";
			//
			// HintPanel
			//
			this.HintPanel.BackColor = System.Drawing.Color.White;
			this.HintPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.HintPanel.Controls.Add(this.hintLabel);
			this.HintPanel.Controls.Add(this.hintLinePanel);
			this.HintPanel.Controls.Add(this.pictureBox1);
			resources.ApplyResources(this.HintPanel, "HintPanel");
			this.HintPanel.Name = "HintPanel";
			//
			// hintLabel
			//
			resources.ApplyResources(this.hintLabel, "hintLabel");
			this.hintLabel.Name = "hintLabel";
			//
			// hintLinePanel
			//
			this.hintLinePanel.BackColor = System.Drawing.Color.DarkGray;
			resources.ApplyResources(this.hintLinePanel, "hintLinePanel");
			this.hintLinePanel.Name = "hintLinePanel";
			//
			// pictureBox1
			//
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			//
			// $this
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lcRemoteServiceTreeControl);
			this.Controls.Add(this.topPanel);
			this.Name = "LCClusteringToolUI";
			this.topPanel.ResumeLayout(false);
			this.HintPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private Agilent.LabDeviceToolkit.LC.DeviceRemoteService.LCRemoteServiceTreeControl lcRemoteServiceTreeControl;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel HintPanel;
		private System.Windows.Forms.Label hintLabel;
		private System.Windows.Forms.Panel hintLinePanel;
		private System.Windows.Forms.PictureBox pictureBox1;
	}
}
