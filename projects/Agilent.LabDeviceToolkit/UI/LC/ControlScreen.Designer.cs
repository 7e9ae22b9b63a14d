namespace Agilent.LabDeviceToolkit.UI.LC
{
	partial class ControlScreen
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ReplyPanel mReplyPanel;
		private ButtonPanel mButtonPanel;
		private SignalPanel mSignalPanel;
		private Agilent.LabDeviceToolkit.LC.ModuleGrid mModuleGrid;
		private StateMachineListView mStatePanel;
		private DeviceStatePanel mStateLabel;
		private ActualsListView mActualPanel;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private Agilent.LabDeviceToolkit.Windows.Forms.EMFCounterListView mCounterPanel;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.GroupBox gbDeviceInfo;
		private Agilent.LabDeviceToolkit.Windows.Forms.AutoHideControl splitContainer1;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.SplitContainer splitContainer3;
		private System.Windows.Forms.ImageList imageList1;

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
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreen));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.mStatePanel = new StateMachineListView();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.mCounterPanel = new Agilent.LabDeviceToolkit.Windows.Forms.EMFCounterListView();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.mActualPanel = new ActualsListView();
			this.gbDeviceInfo = new System.Windows.Forms.GroupBox();
			this.mStateLabel = new DeviceStatePanel();
			this.mReplyPanel = new ReplyPanel();
			this.splitContainer1 = new Agilent.LabDeviceToolkit.Windows.Forms.AutoHideControl();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this.mButtonPanel = new ButtonPanel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.mSignalPanel = new SignalPanel();
			this.mModuleGrid = new Agilent.LabDeviceToolkit.LC.ModuleGrid();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.gbDeviceInfo.SuspendLayout();
			this.splitContainer1.Auto_ContentPanel.SuspendLayout();
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.SuspendLayout();
			this.splitContainer1.Auto_HidePanel.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Location = new System.Drawing.Point(6, 49);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(478, 154);
			this.tabControl1.TabIndex = 7;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.mStatePanel);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(470, 128);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "State Machines";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// mStatePanel
			// 
			this.mStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mStatePanel.Location = new System.Drawing.Point(3, 3);
			this.mStatePanel.Name = "mStatePanel";
			this.mStatePanel.Size = new System.Drawing.Size(464, 122);
			this.mStatePanel.TabIndex = 4;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.mCounterPanel);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(470, 128);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Feedback events";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// mCounterPanel
			// 
			this.mCounterPanel.ColumnHeaders = new string[] {
        "Description",
        "Value",
        "Limit",
        "Key"};
			this.mCounterPanel.Culture = new System.Globalization.CultureInfo("en-US");
			this.mCounterPanel.DefaultContextMenuEnabled = false;
			this.mCounterPanel.DeviceDriver = null;
			this.mCounterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mCounterPanel.EMFKeyFilter = new string[0];
			this.mCounterPanel.Location = new System.Drawing.Point(3, 3);
			this.mCounterPanel.Module = null;
			this.mCounterPanel.Name = "mCounterPanel";
			this.mCounterPanel.ShowActiveCountersOnly = true;
			this.mCounterPanel.Size = new System.Drawing.Size(464, 122);
			this.mCounterPanel.TabIndex = 0;
			this.mCounterPanel.VisibleSubItems = new Agilent.LabDeviceToolkit.Windows.Forms.EMFCounterListView.VisibleSubItem[] {
        Agilent.LabDeviceToolkit.Windows.Forms.EMFCounterListView.VisibleSubItem.Value,
        Agilent.LabDeviceToolkit.Windows.Forms.EMFCounterListView.VisibleSubItem.Limit,
        Agilent.LabDeviceToolkit.Windows.Forms.EMFCounterListView.VisibleSubItem.Key};
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.mActualPanel);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(470, 128);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Actuals (instrument wide)";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// mActualPanel
			// 
			this.mActualPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mActualPanel.Location = new System.Drawing.Point(3, 3);
			this.mActualPanel.Name = "mActualPanel";
			this.mActualPanel.Size = new System.Drawing.Size(464, 122);
			this.mActualPanel.TabIndex = 6;
			// 
			// gbDeviceInfo
			// 
			this.gbDeviceInfo.Controls.Add(this.tabControl1);
			this.gbDeviceInfo.Controls.Add(this.mStateLabel);
			this.gbDeviceInfo.Controls.Add(this.mReplyPanel);
			this.gbDeviceInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbDeviceInfo.Location = new System.Drawing.Point(0, 0);
			this.gbDeviceInfo.Name = "gbDeviceInfo";
			this.gbDeviceInfo.Size = new System.Drawing.Size(492, 303);
			this.gbDeviceInfo.TabIndex = 8;
			this.gbDeviceInfo.TabStop = false;
			this.gbDeviceInfo.Text = "Device: G0815A";
			// 
			// mStateLabel
			// 
			this.mStateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mStateLabel.Location = new System.Drawing.Point(6, 19);
			this.mStateLabel.Name = "mStateLabel";
			this.mStateLabel.Size = new System.Drawing.Size(478, 24);
			this.mStateLabel.TabIndex = 5;
			// 
			// mReplyPanel
			// 
			this.mReplyPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mReplyPanel.Location = new System.Drawing.Point(6, 209);
			this.mReplyPanel.Name = "mReplyPanel";
			this.mReplyPanel.Size = new System.Drawing.Size(478, 85);
			this.mReplyPanel.TabIndex = 0;
			// 
			// splitContainer1
			// 
			// 
			// splitContainer1.ContentPanel
			// 
			this.splitContainer1.Auto_ContentPanel.Controls.Add(this.splitContainer2);
			this.splitContainer1.Auto_ContentPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitContainer1.Auto_ContentPanel.Location = new System.Drawing.Point(30, 0);
			this.splitContainer1.Auto_ContentPanel.Name = "ContentPanel";
			this.splitContainer1.Auto_ContentPanel.Size = new System.Drawing.Size(1006, 634);
			this.splitContainer1.Auto_ContentPanel.TabIndex = 1;
			this.splitContainer1.Auto_Direction = Agilent.LabDeviceToolkit.Windows.Forms.Direction.Left;
			// 
			// splitContainer1.HidePanel
			// 
			this.splitContainer1.Auto_HidePanel.Auto_Animating = false;
			this.splitContainer1.Auto_HidePanel.Auto_AutoHide = true;
			this.splitContainer1.Auto_HidePanel.Auto_AutoHideImage = ((System.Drawing.Bitmap)(resources.GetObject("splitContainer1.HidePanel.Auto_AutoHideImage")));
			this.splitContainer1.Auto_HidePanel.Auto_AutoHideImageDock = ((System.Drawing.Bitmap)(resources.GetObject("splitContainer1.HidePanel.Auto_AutoHideImageDock")));
			// 
			// splitContainer1.HidePanel.ContentPanel
			// 
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.BackColor = System.Drawing.Color.Magenta;
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.Controls.Add(this.mModuleGrid);
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.Location = new System.Drawing.Point(30, 0);
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.Name = "ContentPanel";
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.Size = new System.Drawing.Size(0, 634);
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.TabIndex = 0;
			this.splitContainer1.Auto_HidePanel.Auto_DockedColor = System.Drawing.Color.WhiteSmoke;
			this.splitContainer1.Auto_HidePanel.Auto_DockedIcon = null;
			this.splitContainer1.Auto_HidePanel.Auto_DockedText = "Module selection";
			this.splitContainer1.Auto_HidePanel.Auto_FullWidth = 350;
			this.splitContainer1.Auto_HidePanel.Auto_HeaderColor = System.Drawing.Color.Gray;
			this.splitContainer1.Auto_HidePanel.Auto_MinWidth = 30;
			this.splitContainer1.Auto_HidePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
			this.splitContainer1.Auto_HidePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.splitContainer1.Auto_HidePanel.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Auto_HidePanel.MovementSpeed = 10;
			this.splitContainer1.Auto_HidePanel.Name = "HidePanel";
			this.splitContainer1.Auto_HidePanel.Size = new System.Drawing.Size(30, 634);
			this.splitContainer1.Auto_HidePanel.TabIndex = 0;
			this.splitContainer1.Auto_HidePanel.Tag = "SomeTag";
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Size = new System.Drawing.Size(1036, 634);
			this.splitContainer1.TabIndex = 9;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.mSignalPanel);
			this.splitContainer2.Size = new System.Drawing.Size(1006, 634);
			this.splitContainer2.SplitterDistance = 303;
			this.splitContainer2.TabIndex = 0;
			// 
			// splitContainer3
			// 
			this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer3.Location = new System.Drawing.Point(0, 0);
			this.splitContainer3.Name = "splitContainer3";
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.mButtonPanel);
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.gbDeviceInfo);
			this.splitContainer3.Size = new System.Drawing.Size(1006, 303);
			this.splitContainer3.SplitterDistance = 510;
			this.splitContainer3.TabIndex = 0;
			// 
			// mButtonPanel
			// 
			this.mButtonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mButtonPanel.AutoScroll = true;
			this.mButtonPanel.CurrentProductLevel = "";
			this.mButtonPanel.Location = new System.Drawing.Point(0, 0);
			this.mButtonPanel.Name = "mButtonPanel";
			this.mButtonPanel.ShowQuerySetpointErrors = false;
			this.mButtonPanel.Size = new System.Drawing.Size(510, 303);
			this.mButtonPanel.SuppressSetpointQueries = false;
			this.mButtonPanel.TabIndex = 1;
			this.mButtonPanel.TreeImages = this.imageList1;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "System Collapsed.png");
			this.imageList1.Images.SetKeyName(1, "System Expanded.png");
			this.imageList1.Images.SetKeyName(2, "System Collapsed.png");
			this.imageList1.Images.SetKeyName(3, "System Expanded.png");
			// 
			// mSignalPanel
			// 
			this.mSignalPanel.CleanUp = false;
			this.mSignalPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mSignalPanel.Location = new System.Drawing.Point(0, 0);
			this.mSignalPanel.MaxPoints = 300000;
			this.mSignalPanel.Name = "mSignalPanel";
			this.mSignalPanel.SavePercentage = 25;
			this.mSignalPanel.ShowTitle = true;
			this.mSignalPanel.SignalConfigVisible = true;
			this.mSignalPanel.Size = new System.Drawing.Size(1006, 327);
			this.mSignalPanel.TabIndex = 2;
			// 
			// mModuleGrid
			// 
			this.mModuleGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.mModuleGrid.BackColor = System.Drawing.SystemColors.Control;
			this.mModuleGrid.DeviceDriver = null;
			this.mModuleGrid.EMFStateImages = null;
			this.mModuleGrid.HeaderVisible = false;
			this.mModuleGrid.IgnoreEMFEvents = false;
			this.mModuleGrid.Instrument = null;
			this.mModuleGrid.Location = new System.Drawing.Point(0, 19);
			this.mModuleGrid.Modules = null;
			this.mModuleGrid.Name = "mModuleGrid";
			this.mModuleGrid.Selectable = true;
			this.mModuleGrid.SelectedModule = null;
			this.mModuleGrid.SelectedModuleIndex = -1;
			this.mModuleGrid.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.mModuleGrid.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this.mModuleGrid.SelectionStyle = Agilent.LabDeviceToolkit.LC.SelectionStyle.Filled;
			this.mModuleGrid.ShowDeviceOccupiedIcon = false;
			this.mModuleGrid.Size = new System.Drawing.Size(0, 615);
			this.mModuleGrid.TabIndex = 3;
			// 
			// ControlScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "ControlScreen";
			this.Size = new System.Drawing.Size(1036, 634);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.gbDeviceInfo.ResumeLayout(false);
			this.splitContainer1.Auto_ContentPanel.ResumeLayout(false);
			this.splitContainer1.Auto_HidePanel.Auto_ContentPanelHide.ResumeLayout(false);
			this.splitContainer1.Auto_HidePanel.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			this.splitContainer3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
