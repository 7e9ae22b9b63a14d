
namespace Agilent.LabDeviceToolkit.LC
{
	partial class LCModuleStateGrid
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LCModuleStateGrid));
			this.moduleGrid1 = new ModuleGrid();
			this.HeaderPanel = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.HeaderPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// moduleGrid1
			// 
			this.moduleGrid1.BackColor = System.Drawing.Color.GhostWhite;
			this.moduleGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.moduleGrid1.DeviceDriver = null;
			resources.ApplyResources(this.moduleGrid1, "moduleGrid1");
			this.moduleGrid1.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.moduleGrid1.HeaderVisible = false;
			this.moduleGrid1.Instrument = null;
			this.moduleGrid1.Modules = null;
			this.moduleGrid1.Name = "moduleGrid1";
			this.moduleGrid1.Selectable = false;
			this.moduleGrid1.SelectedModule = null;
			this.moduleGrid1.SelectedModuleIndex = -1;
			this.moduleGrid1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.moduleGrid1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this.moduleGrid1.SelectionStyle = SelectionStyle.Default;
			this.moduleGrid1.ModuleListUpdated += new System.EventHandler(this.moduleGrid1_ModuleListUpdated);
			// 
			// HeaderPanel
			// 
			this.HeaderPanel.BackColor = System.Drawing.Color.GhostWhite;
			this.HeaderPanel.Controls.Add(this.label2);
			this.HeaderPanel.Controls.Add(this.label1);
			resources.ApplyResources(this.HeaderPanel, "HeaderPanel");
			this.HeaderPanel.Name = "HeaderPanel";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.DarkSlateGray;
			this.label1.Name = "label1";
			// 
			// LCModuleStateGrid
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.moduleGrid1);
			this.Controls.Add(this.HeaderPanel);
			this.Name = "LCModuleStateGrid";
			this.Resize += new System.EventHandler(this.LCModuleStateGrid_Resize);
			this.UIReleasing += new System.EventHandler(this.LCModuleStateGrid_UIReleasing);
			this.UIInitialized += new System.EventHandler(this.LCModuleStateGrid_UIInitialized);
			this.Load += new System.EventHandler(this.LCModuleStateGrid_Load);
			this.HeaderPanel.ResumeLayout(false);
			this.HeaderPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private ModuleGrid moduleGrid1;
		private System.Windows.Forms.Panel HeaderPanel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
	}
}
