namespace Agilent.LabDeviceToolkit.Xml
{
	public partial class UIXMLResultView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		internal System.Windows.Forms.TabPage TabSignals;
		internal UIXMLSignalView uiSignalView;
		internal System.Windows.Forms.Panel panelHeaderSignals;

		internal System.Windows.Forms.TabPage TabTables;
		internal UIXMLTableView uiTableView;
		internal System.Windows.Forms.Panel panelHeaderTables;

		internal System.Windows.Forms.TabPage TabLimits;
		internal System.Windows.Forms.Panel panelHeaderLimits;

		internal System.Windows.Forms.TabPage TabGeneral;
		internal System.Windows.Forms.Panel panelProcedureResult;
		internal System.Windows.Forms.Panel panelHeaderGeneral;
		internal UIXMLResultHeader uiResultHeader;
		internal System.Windows.Forms.TabControl tabControlDC;

		internal UIDiagnosticView uiDiagnosticView;
		internal UIXMLLimitView uiLimitView;

		internal System.Windows.Forms.TabPage TabSignals2;
		internal UIXMLSignalView2 uiSignal2View;
		internal System.Windows.Forms.Panel panelHeaderSignals2;

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIXMLResultView));
			this.TabSignals = new System.Windows.Forms.TabPage();
			this.panelHeaderSignals = new System.Windows.Forms.Panel();
			this.TabTables = new System.Windows.Forms.TabPage();
			this.panelHeaderTables = new System.Windows.Forms.Panel();
			this.TabLimits = new System.Windows.Forms.TabPage();
			this.panelHeaderLimits = new System.Windows.Forms.Panel();
			this.TabGeneral = new System.Windows.Forms.TabPage();
			this.panelProcedureResult = new System.Windows.Forms.Panel();
			this.panelHeaderGeneral = new System.Windows.Forms.Panel();
			this.tabControlDC = new System.Windows.Forms.TabControl();
			this.uiDiagnosticView = new Agilent.LabDeviceToolkit.Xml.UIDiagnosticView();
			this.uiResultHeader = new Agilent.LabDeviceToolkit.Xml.UIXMLResultHeader();
			this.uiLimitView = new Agilent.LabDeviceToolkit.Xml.UIXMLLimitView();
			this.uiTableView = new Agilent.LabDeviceToolkit.Xml.UIXMLTableView();
			this.uiSignalView = new Agilent.LabDeviceToolkit.Xml.UIXMLSignalView();
			this.TabSignals2 = new System.Windows.Forms.TabPage();
			this.uiSignal2View = new Agilent.LabDeviceToolkit.Xml.UIXMLSignalView2();
			this.panelHeaderSignals2 = new System.Windows.Forms.Panel();
			this.TabSignals.SuspendLayout();
			this.TabTables.SuspendLayout();
			this.TabLimits.SuspendLayout();
			this.TabGeneral.SuspendLayout();
			this.panelProcedureResult.SuspendLayout();
			this.panelHeaderGeneral.SuspendLayout();
			this.tabControlDC.SuspendLayout();
			this.TabSignals2.SuspendLayout();
			this.SuspendLayout();
			// 
			// TabSignals
			// 
			this.TabSignals.Controls.Add(this.uiSignalView);
			this.TabSignals.Controls.Add(this.panelHeaderSignals);
			resources.ApplyResources(this.TabSignals, "TabSignals");
			this.TabSignals.Name = "TabSignals";
			this.TabSignals.UseVisualStyleBackColor = true;
			// 
			// panelHeaderSignals
			// 
			resources.ApplyResources(this.panelHeaderSignals, "panelHeaderSignals");
			this.panelHeaderSignals.Name = "panelHeaderSignals";
			// 
			// TabTables
			// 
			this.TabTables.Controls.Add(this.uiTableView);
			this.TabTables.Controls.Add(this.panelHeaderTables);
			resources.ApplyResources(this.TabTables, "TabTables");
			this.TabTables.Name = "TabTables";
			this.TabTables.UseVisualStyleBackColor = true;
			// 
			// panelHeaderTables
			// 
			resources.ApplyResources(this.panelHeaderTables, "panelHeaderTables");
			this.panelHeaderTables.Name = "panelHeaderTables";
			// 
			// TabLimits
			// 
			this.TabLimits.Controls.Add(this.uiLimitView);
			this.TabLimits.Controls.Add(this.panelHeaderLimits);
			resources.ApplyResources(this.TabLimits, "TabLimits");
			this.TabLimits.Name = "TabLimits";
			this.TabLimits.UseVisualStyleBackColor = true;
			// 
			// panelHeaderLimits
			// 
			resources.ApplyResources(this.panelHeaderLimits, "panelHeaderLimits");
			this.panelHeaderLimits.Name = "panelHeaderLimits";
			// 
			// TabGeneral
			// 
			this.TabGeneral.Controls.Add(this.panelProcedureResult);
			this.TabGeneral.Controls.Add(this.panelHeaderGeneral);
			resources.ApplyResources(this.TabGeneral, "TabGeneral");
			this.TabGeneral.Name = "TabGeneral";
			this.TabGeneral.UseVisualStyleBackColor = true;
			// 
			// panelProcedureResult
			// 
			resources.ApplyResources(this.panelProcedureResult, "panelProcedureResult");
			this.panelProcedureResult.Controls.Add(this.uiDiagnosticView);
			this.panelProcedureResult.Name = "panelProcedureResult";
			// 
			// panelHeaderGeneral
			// 
			this.panelHeaderGeneral.Controls.Add(this.uiResultHeader);
			resources.ApplyResources(this.panelHeaderGeneral, "panelHeaderGeneral");
			this.panelHeaderGeneral.Name = "panelHeaderGeneral";
			// 
			// tabControlDC
			// 
			this.tabControlDC.Controls.Add(this.TabGeneral);
			this.tabControlDC.Controls.Add(this.TabLimits);
			this.tabControlDC.Controls.Add(this.TabTables);
			this.tabControlDC.Controls.Add(this.TabSignals);
			this.tabControlDC.Controls.Add(this.TabSignals2);
			resources.ApplyResources(this.tabControlDC, "tabControlDC");
			this.tabControlDC.Name = "tabControlDC";
			this.tabControlDC.SelectedIndex = 0;
			// 
			// uiDiagnosticView
			// 
			resources.ApplyResources(this.uiDiagnosticView, "uiDiagnosticView");
			this.uiDiagnosticView.Name = "uiDiagnosticView";
			// 
			// uiResultHeader
			// 
			this.uiResultHeader.DescriptionGridFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			resources.ApplyResources(this.uiResultHeader, "uiResultHeader");
			this.uiResultHeader.Name = "uiResultHeader";
			this.uiResultHeader.SpecificationGridFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.uiResultHeader.SpecificationGridForeColorAbort = System.Drawing.Color.Orange;
			this.uiResultHeader.SpecificationGridForeColorDefault = System.Drawing.Color.Black;
			this.uiResultHeader.SpecificationGridForeColorDone = System.Drawing.Color.Green;
			this.uiResultHeader.SpecificationGridForeColorFailed = System.Drawing.Color.Red;
			this.uiResultHeader.SpecificationGridForeColorPassed = System.Drawing.Color.Green;
			this.uiResultHeader.SpecificationGridForeColorRunning = System.Drawing.Color.Black;
			// 
			// uiLimitView
			// 
			resources.ApplyResources(this.uiLimitView, "uiLimitView");
			this.uiLimitView.Name = "uiLimitView";
			// 
			// uiTableView
			// 
			resources.ApplyResources(this.uiTableView, "uiTableView");
			this.uiTableView.Name = "uiTableView";
			// 
			// uiSignalView
			// 
			resources.ApplyResources(this.uiSignalView, "uiSignalView");
			this.uiSignalView.BackColor = System.Drawing.Color.Transparent;
			this.uiSignalView.Name = "uiSignalView";
			// 
			// TabSignals2
			// 
			this.TabSignals2.Controls.Add(this.uiSignal2View);
			this.TabSignals2.Controls.Add(this.panelHeaderSignals2);
			resources.ApplyResources(this.TabSignals2, "TabSignals2");
			this.TabSignals2.Name = "TabSignals2";
			this.TabSignals2.UseVisualStyleBackColor = true;
			// 
			// uiSignal2View
			// 
			this.uiSignal2View.AllowSignalPopup = true;
			this.uiSignal2View.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.uiSignal2View, "uiSignal2View");
			this.uiSignal2View.Name = "uiSignal2View";
			// 
			// panelHeaderSignals2
			// 
			resources.ApplyResources(this.panelHeaderSignals2, "panelHeaderSignals2");
			this.panelHeaderSignals2.Name = "panelHeaderSignals2";
			// 
			// UIXMLResultView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControlDC);
			this.Name = "UIXMLResultView";
			this.TabSignals.ResumeLayout(false);
			this.TabTables.ResumeLayout(false);
			this.TabLimits.ResumeLayout(false);
			this.TabGeneral.ResumeLayout(false);
			this.panelProcedureResult.ResumeLayout(false);
			this.panelHeaderGeneral.ResumeLayout(false);
			this.tabControlDC.ResumeLayout(false);
			this.TabSignals2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
