using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using System.Drawing.Printing;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	partial class MosquitoTorqueVerificationUI
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MosquitoTorqueVerificationUI));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.statusBox = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
			this.startButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.gridView = new System.Windows.Forms.DataGridView();
			this.hintPanel = new System.Windows.Forms.Panel();
			this.hintContentPanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.temperatureRangeLabel = new System.Windows.Forms.Label();
			this.recommendedTemperatureHeaderLabel = new System.Windows.Forms.Label();
			this.temperatureLabel = new System.Windows.Forms.Label();
			this.temperatureHeaderLabel = new System.Windows.Forms.Label();
			this.hintLabel = new System.Windows.Forms.Label();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			this.hintPanel.SuspendLayout();
			this.hintContentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.statusLabel);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Controls.Add(this.statusBox);
			this.groupBox3.Controls.Add(this.startButton);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// statusLabel
			// 
			resources.ApplyResources(this.statusLabel, "statusLabel");
			this.statusLabel.BackColor = System.Drawing.SystemColors.Control;
			this.statusLabel.Name = "statusLabel";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// statusBox
			// 
			resources.ApplyResources(this.statusBox, "statusBox");
			this.statusBox.BackColor = System.Drawing.Color.Gray;
			this.statusBox.Black = System.Drawing.Color.Black;
			this.statusBox.Blue = System.Drawing.Color.Blue;
			this.statusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.statusBox.DeviceDriver = null;
			this.statusBox.ForeColor = System.Drawing.Color.White;
			this.statusBox.Green = System.Drawing.Color.Lime;
			this.statusBox.Grey = System.Drawing.Color.Gray;
			this.statusBox.Magenta = System.Drawing.Color.Magenta;
			this.statusBox.Module = null;
			this.statusBox.Name = "statusBox";
			this.statusBox.Red = System.Drawing.Color.Red;
			this.statusBox.TextOverload = "";
			this.statusBox.White = System.Drawing.Color.White;
			this.statusBox.Yellow = System.Drawing.Color.Yellow;
			// 
			// startButton
			// 
			resources.ApplyResources(this.startButton, "startButton");
			this.startButton.Name = "startButton";
			this.startButton.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.gridView);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// gridView
			// 
			this.gridView.AllowUserToAddRows = false;
			this.gridView.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.gridView, "gridView");
			this.gridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.gridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			this.gridView.BackgroundColor = System.Drawing.Color.White;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridView.DefaultCellStyle = dataGridViewCellStyle2;
			this.gridView.Name = "gridView";
			this.gridView.ReadOnly = true;
			this.gridView.RowHeadersVisible = false;
			this.gridView.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
			this.gridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridView.ShowCellErrors = false;
			this.gridView.ShowRowErrors = false;
			// 
			// hintPanel
			// 
			this.hintPanel.BackColor = System.Drawing.Color.Transparent;
			this.hintPanel.Controls.Add(this.hintContentPanel);
			resources.ApplyResources(this.hintPanel, "hintPanel");
			this.hintPanel.Name = "hintPanel";
			// 
			// hintContentPanel
			// 
			resources.ApplyResources(this.hintContentPanel, "hintContentPanel");
			this.hintContentPanel.BackColor = System.Drawing.SystemColors.Info;
			this.hintContentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.hintContentPanel.Controls.Add(this.panel1);
			this.hintContentPanel.Controls.Add(this.pictureBox1);
			this.hintContentPanel.Controls.Add(this.temperatureRangeLabel);
			this.hintContentPanel.Controls.Add(this.recommendedTemperatureHeaderLabel);
			this.hintContentPanel.Controls.Add(this.temperatureLabel);
			this.hintContentPanel.Controls.Add(this.temperatureHeaderLabel);
			this.hintContentPanel.Controls.Add(this.hintLabel);
			this.hintContentPanel.Name = "hintContentPanel";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.InfoText;
			this.panel1.Name = "panel1";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.warning32;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// temperatureRangeLabel
			// 
			resources.ApplyResources(this.temperatureRangeLabel, "temperatureRangeLabel");
			this.temperatureRangeLabel.Name = "temperatureRangeLabel";
			// 
			// recommendedTemperatureHeaderLabel
			// 
			resources.ApplyResources(this.recommendedTemperatureHeaderLabel, "recommendedTemperatureHeaderLabel");
			this.recommendedTemperatureHeaderLabel.Name = "recommendedTemperatureHeaderLabel";
			// 
			// temperatureLabel
			// 
			resources.ApplyResources(this.temperatureLabel, "temperatureLabel");
			this.temperatureLabel.ForeColor = System.Drawing.Color.Blue;
			this.temperatureLabel.Name = "temperatureLabel";
			// 
			// temperatureHeaderLabel
			// 
			resources.ApplyResources(this.temperatureHeaderLabel, "temperatureHeaderLabel");
			this.temperatureHeaderLabel.Name = "temperatureHeaderLabel";
			// 
			// hintLabel
			// 
			resources.ApplyResources(this.hintLabel, "hintLabel");
			this.hintLabel.Name = "hintLabel";
			// 
			// MosquitoTorqueVerificationUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.hintPanel);
			this.Name = "MosquitoTorqueVerificationUI";
			this.groupBox3.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			this.hintPanel.ResumeLayout(false);
			this.hintContentPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected GroupBox groupBox3;
		private Label statusLabel;
		protected Label label1;
		protected LCStatusBox statusBox;
		protected Button startButton;
		private GroupBox groupBox1;
		private DataGridView gridView;
		private Panel hintPanel;
		private Panel hintContentPanel;
		private Panel panel1;
		private PictureBox pictureBox1;
		private Label temperatureRangeLabel;
		protected Label recommendedTemperatureHeaderLabel;
		private Label temperatureLabel;
		protected Label temperatureHeaderLabel;
		private Label hintLabel;
	}
}
