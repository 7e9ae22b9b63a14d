using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.UI;
using Agilent.InstrDiag.UIControls;
using S = Agilent.InstrDiag.Resources.Strings;
using D = Agilent.InstrDiag.Ctrl.Definitions;
using Agilent.LabDeviceToolkit.UI.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
  /// <summary>
  /// Diagnostics screen: a tree of the selected system, its instruments and modules on the left,
  /// and a grid of procedures for the current tree selection, filtered by the Tools, Tests and
  /// Calibrations check boxes.
  /// </summary>
  public class UcDiagnostic : AppScreenBase
  {
    private Dictionary<string, ILDTPlugin> displayedPlugins;
    private DataBinder dataBinder = new DataBinder();
    private Timer runButtonTimer;
    private String moreHelpFile;
    private String moreHelpID;
    private ILabSystem selectedSystem;
    private ILabInstrument selectedInstrument;
    private ILabDevice selectedDevice;
    private string runningLDTTestName;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnStart;
    private TippedButton btnMoreHelp;
    private System.Windows.Forms.ImageList treeImages;
    private System.Windows.Forms.Panel pFilter;
    private System.Windows.Forms.CheckBox cbTools;
    private System.Windows.Forms.CheckBox cbTests;
    private System.Windows.Forms.CheckBox cbCalibs;
    private FilterPanel panelFilter;
    private System.Windows.Forms.Panel pLogs;
    private System.Windows.Forms.TextBox tbDesc;
    private CustomUCTree ctSystems;
    private System.Windows.Forms.TextBox tbNoPlugins;
    private System.Windows.Forms.DataGridView dgvPlugins;
    private System.Windows.Forms.DataGridViewTextBoxColumn nameLocalized;
    private System.Windows.Forms.DataGridViewTextBoxColumn colName;
    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.TextBox tbTime;
    private System.Windows.Forms.Label lblApproxTime;
    private System.Windows.Forms.TextBox tbName;
    private System.Windows.Forms.Label lblDescription;
    private System.Windows.Forms.Panel panelMain;

    public UcDiagnostic()
    {
      InitializeComponent();
      this.ctSystems.SelectionColor = D.COLOR_SYSTEM_SELECT;
      this.displayedPlugins = new Dictionary<string, ILDTPlugin>();
      this.dgvPlugins.CellDoubleClick += Start_Click;
      mHeadline = S.navServiceDiagnostics;
      mHelpName = "LabAdvisorLCInstrument";
      mHelpID = "LCTools_ServiceDiags_Descr.html";

      // Restore the saved filter state before hooking CheckedChanged, so these assignments do not
      // run FilterProcedures while no system is selected yet.
      this.cbCalibs.Checked = AppSet.Settings.GetCurrentContact().ShowCalibrations;
      this.cbTests.Checked = AppSet.Settings.GetCurrentContact().ShowTests;
      this.cbTools.Checked = AppSet.Settings.GetCurrentContact().ShowTools;
      this.cbCalibs.CheckedChanged += this.Filter_CheckedChanged;
      this.cbTests.CheckedChanged += this.Filter_CheckedChanged;
      this.cbTools.CheckedChanged += this.Filter_CheckedChanged;

      // Take the expanded height from the designed layout before applying the saved collapsed
      // state, so expanding later restores the full height.
      this.panelFilter.ExpandedHeight = this.panelFilter.Height;
      this.panelFilter.Collapsed = AppSet.Settings.GetCurrentContact().FilterExpDiag;
      this.panelFilter.ChangedState += this.Filter_CollapseChanged;
    }

    public override void Initialize(DaidalosMainForm App)
    {
      base.Initialize(App);
      this.dataBinder.AddBinding(this.Data_PropertyChanged, this.mApp.Data as INotifyPropertyChanged);
    }

    public override void UpdateScreen(ChangeType type)
    {
      if (type == ChangeType.ShowDevice || type == ChangeType.SourceDataChanged)
      {
        selectedSystem = AppController.Instance.Data.GetSelectedSystem();

        // Any status at or above LaaG, or no system (an empty group chosen on the overview),
        // leaves this screen for UcLaaG, and the tree is not rebuilt.
        if (selectedSystem == null || selectedSystem.SysStatus >= Status.Offline)
        {
          mApp.ShowScreen(typeof(UcLaaG));
          return;
        }

        // The tree is rebuilt and the system node added before FilterProcedures runs, so the
        // procedure list matches the new tree.
        this.ctSystems.SelectionChanged -= new EventHandler(this.DeviceTree_SelectionChanged);
        this.ctSystems.SelectionChanged += new EventHandler(this.DeviceTree_SelectionChanged);
        foreach (CustomUCTreeNode node in this.ctSystems.Nodes)
          node.Dispose();
        this.ctSystems.Clear();
        this.AddSystemNode(selectedSystem);
        dgvPlugins.SelectionChanged -= PluginGrid_SelectionChanged;
        dgvPlugins.SelectionChanged += PluginGrid_SelectionChanged;
        FilterProcedures();

        // Disable Start button for a short time to give UCO a chance to finish any asynch work
        btnStart.Enabled = false;
        // Start stays disabled until the first tick, 500 ms later; RunButtonTimer_Tick then
        // enables it once, unless the selected procedure is grayed out, and stops the timer.
        if (runButtonTimer != null)
          runButtonTimer.Dispose();
        runButtonTimer = new Timer(this.components);
        runButtonTimer.Interval = 500;
        runButtonTimer.Tick += RunButtonTimer_Tick;
        runButtonTimer.Start();
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Bindings are cleared on every Dispose call, whether or not disposing is true.
      this.dataBinder.ClearBindings();

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.dgvPlugins.DefaultCellStyle.SelectionBackColor = VisualStyle.Navigation.ColSelection;
      this.dgvPlugins.DefaultCellStyle.SelectionForeColor = VisualStyle.Navigation.ColSelectionText;
    }

    #region private
    private void FilterProcedures()
    {
      this.displayedPlugins.Clear();
      this.dgvPlugins.Rows.Clear();
      this.tbNoPlugins.Visible = false;

      // Build a flag set from the check boxes. With Tools and Tests checked it is Tool | Test.
      // With none checked it is zero.
      ProcedureTypes types = ProcedureTypes.None;
      if (cbTools.Checked) types |= ProcedureTypes.Tool;
      if (cbTests.Checked) types |= ProcedureTypes.Test;
      if (cbCalibs.Checked) types |= ProcedureTypes.Calibration;

      // if MIA instrument then show only Tools
      if (selectedDevice != null && selectedDevice.Status == Status.Missing)
      {
        if (cbTests.Checked) types &= ~ProcedureTypes.Test;
        if (cbCalibs.Checked) types &= ~ProcedureTypes.Calibration;
      }

      List<ILDTPlugin> plugins = null;

      try
      {
        // Three cases. Nothing selected queries every instrument for the whole system. An
        // instrument selected queries every instrument, scoped to that instrument. A device
        // selected queries only its own instrument.
        if (selectedInstrument == null && selectedDevice == null)
        {
          plugins = new List<ILDTPlugin>();  // start with an empty list
          foreach (var instr in selectedSystem.SysInstruments)
          {

            var instrPlugins = instr.Control.GetLDTPlugins(selectedSystem, null, null, types);
            if (instrPlugins != null)
              plugins.AddRange(instrPlugins);           // then add the plugins for the instrument
          }
        }
        else if (selectedInstrument != null && selectedDevice == null)
        {
          plugins = new List<ILDTPlugin>();  // start with an empty list
          foreach (var instr in selectedSystem.SysInstruments)
          {

            var instrPlugins = instr.Control.GetLDTPlugins(selectedSystem, selectedInstrument, null, types);
            if (instrPlugins != null)
              plugins.AddRange(instrPlugins);           // then add the plugins for the instrument
          }
        }
        else
        {
          // This branch relies on selectedInstrument being set whenever selectedDevice is.
          // DeviceTree_SelectionChanged sets both.
          plugins = selectedInstrument.Control.GetLDTPlugins(selectedSystem, selectedInstrument, selectedDevice, types);
        }
      }
      catch (Exception e)
      {
        // On failure plugins stays null, so the grid stays empty and the no-plugins text is shown.
        FileLogger.Write(LogCategory.Error, LogLevel.Verbose, "UI", "Failed to query LDT plugins", e);
      }

      if (plugins != null)
      {
        foreach (ILDTPlugin plugin in plugins)
        {
          // Plugin Ids must be unique across all queried instruments. Dictionary.Add throws on a
          // duplicate key.
          displayedPlugins.Add(plugin.Id, plugin);
          // The Id goes in the colName column. PluginGrid_SelectionChanged and Start_Click read it
          // back from there to look the plugin up.
          // The row gets its values before it is added: Mono's grid selects a row added with
          // Rows.Add(values) before it fills the cells.
          DataGridViewRow filled = new DataGridViewRow();
          filled.Cells.Add(new DataGridViewTextBoxCell { Value = plugin.Name });
          filled.Cells.Add(new DataGridViewTextBoxCell { Value = plugin.Id });
          dgvPlugins.Rows.Add(filled);

          // see if there is a reason to show this plug-in as greyed-out and unavailable to the user
          if (!string.IsNullOrEmpty(plugin.GrayOutReason))
          {
            // The row just added is always the last one.
            DataGridViewRow row = dgvPlugins.Rows[dgvPlugins.Rows.Count - 1];
            // The gray text color is the marker PluginGrid_SelectionChanged checks to block Start,
            // so it must stay in step with that check.
            row.DefaultCellStyle.ForeColor = SystemColors.GrayText;
            row.Cells[0].ToolTipText = plugin.GrayOutReason;
          }
        }
      }
      // Called directly after the rows are filled, so the detail fields, Help and Start reflect
      // the new selection even if the grid raises no event.
      PluginGrid_SelectionChanged(this, new EventArgs());   // refresh the screen based on the plugin selection

      // display a warning if there are no plugins for this device
      if (dgvPlugins.Rows.Count == 0)
      {
        this.tbNoPlugins.Text = S.UcDiagnosticsNoPlugin;
        this.tbNoPlugins.Visible = true;
        this.tbName.Text = string.Empty;
        this.tbTime.Text = string.Empty;
        this.tbDesc.Text = string.Empty;
      }
    }

    private void AddSystemNode(ILabSystem sys)
    {
      // check if this system already exists in list
      if (this.ctSystems.Find(sys.SysName) != null)
      {
        return;
      }
      else
      {
        dataBinder.AddBinding(this.System_PropertyChanged, sys);
      }
      CustomUCTreeNode parentNode = null;
      var header = new HeaderName();
      header.BackColor = D.COLOR_SYSTEM_BACKGROUND;
      header.DataSource = sys;
      parentNode = new CustomUCTreeNode();
      parentNode.Name = sys.SysName;
      parentNode.Tag = sys;
      parentNode.DisplayControl = header;
      parentNode.SeperatorColor = Color.Transparent;
      //Set system node at treeview
      this.ctSystems.AddNode(parentNode);

      foreach (ILabInstrument instr in sys.SysInstruments)
      {
        //Add node of instruments only if theere is more than one instrument (no need to add nodes for each instr in single instr system)
        if (sys.SysInstruments.Count > 1)
        {
          var instrHeader = new HeaderName();
          instrHeader.BackColor = D.COLOR_INSTRUMENT_BACKGROUND;
          instrHeader.DataSource = instr;
          CustomUCTreeNode InstrParentNode = new CustomUCTreeNode();
          InstrParentNode.Name = instr.InstrName;
          InstrParentNode.FullRowSelect = false;
          InstrParentNode.DisplayControl = instrHeader;
          InstrParentNode.SeperatorColor = Color.Transparent;
          InstrParentNode.Enabled = !(instr.InstrStatus == Status.Offline);
          InstrParentNode.Tag = instr;
          if (parentNode == null)
          {
            ctSystems.AddNode(InstrParentNode);
          }
          else
          {
            parentNode.AddNode(InstrParentNode);
          }
        }
        if (instr.InstrStatus != Status.Offline)
        {
          this.AddDeviceNodes(instr);
        }
        else
        {
          // A single LaaG instrument disables the whole system node and gets no module nodes.
          parentNode.Enabled = false;
        }
        dataBinder.AddBinding(this.Instr_PropertyChanged, instr);
      }
    }

    private void AddDeviceNodes(ILabInstrument instr)
    {
      // The owning system is found by reference. It is null if no listed system contains this
      // instrument.
      var sys = AppController.Instance.Data.GetSystemList().Find(retSys => retSys.SysInstruments.Any(ld => ld == instr));

      var instrNode = this.ctSystems.Find(instr.InstrName, 1);
      // no instrument parent node was found, and it is a distributed instrument
      // OR it is part of a larger system, but not a distributed instrument
      // if instrNode is null, and fail sys != null, then we know that it is a distrubted instrument
      if (instrNode == null && sys != null)
        instrNode = this.ctSystems.Find(sys.SysName);
      this.ctSystems.SuspendLayout();
      // find obsolete devices
      var nodes = new List<CustomUCTreeNode>(instrNode.Nodes.ToArray());

      foreach (ILabDevice device in instr.InstrDevList)
      {
        // The node key comes from type and serial and matches node.Name below, so a module keeps
        // its node across refreshes.
        var id = DeviceHelper.GetDevId(device.Type, device.Serial);
        var existingNode = instrNode.Find(id);
        if (existingNode == null)
        {
          var module = new LcModule();
          module.DataSource = device;
          module.SmallView = true;
          CustomUCTreeNode node = new CustomUCTreeNode();
          node.Name = DeviceHelper.GetDevId(device.Type, device.Serial);
          node.Tag = device;
          node.FullRowSelect = false;
          node.DisplayControl = module;
          node.SeperatorColor = Color.Transparent;
          instrNode.AddNode(node);
          existingNode = node;
        }
        else
        {
          nodes.Remove(existingNode);//remove node
        }

        // if the instr is selected
        // and if there is no system
        // or if there is a system then only be selected if it is selected
        if ((id == instr.SelectedDev) &&
            ((sys == null) || (sys.SelectedInstr == instr)))
          existingNode.SelectNode();
      }

      //remove nodes still in clone list in maincontrol from original list
      //What remains in clone list are obsolete modules
      foreach (CustomUCTreeNode node in nodes)
        instrNode.RemoveNode(node.Name);

      this.ctSystems.ResumeLayout();
    }

    #region control based events
    private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Only a change of the selected system rebuilds the screen.
        case "SelectedSystem":
          // A screen that is not shown (the main window holds only the current one) is rebuilt
          // when it is shown again.
          if (this.Parent != null && this.Visible)
            this.UpdateScreen(ChangeType.ShowDevice);
          break;
      }
    }

    private void System_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // if system status is changed, check if it's laag and we are still in UCScreen. Break connection if yes. 
        case "SysStatus":
          var sys = sender as ILabSystem;
          // The main window keeps this screen while another is shown (the firmware screen takes
          // the system offline itself): only this screen or the run it started reacts.
          if (sys.SysStatus == Status.Offline && (mApp.CurrentScreen == this || mApp.CurrentScreen is UcLDTExecution))
          {
            mApp.ShowScreen(typeof(UcLaaG));
            mApp.SetNavigation(true);
            // runningLDTTestName holds the last started procedure. It is null if none was started
            // on this screen.
            UIController.Instance.ShowStatusMsg(string.Format(S.DiagnosticAbortedDueConnectionLoss, runningLDTTestName, sys.SysName),
             NotificationSeverity.ERROR,
             0,
             "diagnosticAborted");
          }
          break;
      }
    }

    private void Instr_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var instr = sender as ILabInstrument;
      switch (e.PropertyName)
      {
        // Addition and removal both run the same reconcile, which adds new modules and drops
        // vanished ones.
        case "DeviceAdded":
          AddDeviceNodes(instr);
          break;
        case "DeviceRemoved":
          AddDeviceNodes(instr);
          break;
      }
    }

    private void DeviceTree_SelectionChanged(object sender, EventArgs e)
    {
      // The tree also reports a change when its nodes are cleared for a rebuild.
      if (this.ctSystems.SelectedNode == null)
        return;
      // The node's Tag type decides the scope: a system clears both selections, and an instrument
      // clears the device.
      if (this.ctSystems.SelectedNode.Tag is ILabSystem)
      {
        // system has been selected
        selectedInstrument = null;  // set the currently selected instrument to none
        selectedDevice = null;  // set the currently selected device to none
      }
      else if (this.ctSystems.SelectedNode.Tag is ILabInstrument)
      {
        // instrument has been selected
        selectedInstrument = this.ctSystems.SelectedNode.Tag as ILabInstrument;
        selectedDevice = null;  // set the currently selected device to none
        AppController.Instance.SelectInstr(selectedInstrument.InstrName);
      }
      else if (this.ctSystems.SelectedNode.Tag is ILabDevice)
      {
        // device has been selected
        selectedDevice = this.ctSystems.SelectedNode.Tag as ILabDevice;

        // find the instrument that is associated with this device.
        foreach (ILabInstrument i in selectedSystem.SysInstruments)
        {
          if (i.InstrDevList.Contains(selectedDevice))
          {
            selectedInstrument = i;
            break;
          }
        }
        AppController.Instance.SelectInstr(selectedInstrument.InstrName);
        AppController.Instance.SelectDevice(selectedDevice.Type, selectedDevice.Serial);
      }
      FilterProcedures();
    }

    private void PluginGrid_SelectionChanged(object sender, EventArgs e)
    {
      // Help stays disabled unless the selected plugin has a help file.
      btnMoreHelp.Enabled = false;    // disable by default
      if (dgvPlugins.SelectedRows.Count > 0)
      {
        if (dgvPlugins.CurrentCell == null)
        {
          // Set the current cell when it is missing, so keyboard navigation starts from the
          // selected row.
          dgvPlugins.CurrentCell = dgvPlugins.SelectedRows[0].Cells[0];
        }

        // check the style to see if it should be greyed out and disabled
        if (dgvPlugins.SelectedRows[0].DefaultCellStyle.ForeColor == SystemColors.GrayText)
        {
          UIController.Instance.ShowStatusMsg(string.Format(Properties.Resources.DiagnosticProcedureCantBeStarted, dgvPlugins.SelectedRows[0].Cells[0].ToolTipText)
              , NotificationSeverity.WARNING
              , 0, "testStartWarning");
          btnStart.Enabled = false;
        }
        else
        {
          UIController.Instance.RemoveStatusMsg("testStartWarning");
          btnStart.Enabled = true;
        }
        string id = dgvPlugins.SelectedRows[0].Cells[colName.Index].Value.ToString();
        ILDTPlugin plugin = displayedPlugins[id];
        tbName.Text = plugin.Name;
        tbTime.Text = plugin.ApproximateTime;
        tbDesc.Text = plugin.Description;

        moreHelpFile = plugin.HelpFilePath;
        moreHelpID = plugin.HelpId;

        btnMoreHelp.Enabled = !string.IsNullOrEmpty(moreHelpFile);
      }
    }

    private void Start_Click(object sender, EventArgs e)
    {
      if (dgvPlugins.SelectedRows.Count == 0)
        return;

      // Procedures start only on a module. With a system or instrument selected, Start and
      // double-click do nothing.
      if (selectedDevice == null)
      {
        return;
      }

      string id = dgvPlugins.SelectedRows[0].Cells[colName.Index].Value.ToString();
      ILDTPlugin plugin = displayedPlugins[id];
      runningLDTTestName = plugin.Name;
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      try
      {
        // A false result means the run was refused. The cursor is reset and no stats are counted.
        if (!selectedInstrument.Control.LDTRunTest(selectedSystem, selectedInstrument, selectedDevice, plugin))
        {
          this.Cursor = System.Windows.Forms.Cursors.Default;
          return;
        }

        // Help file and Id come from the last grid selection and are passed on to the execution
        // view.
        this.mApp.InitLDTExecution(selectedSystem, selectedInstrument, selectedDevice, plugin, moreHelpFile, moreHelpID);
      }
      catch (Exception ex)
      {
        FileLogger.Write(LogCategory.Error, LogLevel.Verbose, "UI", "LDT Execution failed", ex);
      }
      // Reached after success or after a logged exception. In both cases the counters below are
      // incremented.
      this.Cursor = System.Windows.Forms.Cursors.Default;

      // stats
      try
      {
        // For example, Id "X" on type "Y" increments "TestStarted.X" and "TestStartedDevice.X.Y".
        StatsController.Instance.IncrementCounter("TestStarted." + plugin.Id);
        StatsController.Instance.IncrementCounter("TestStartedDevice." + plugin.Id + "." + selectedDevice.Type);
      }
      catch (Exception)
      {
        //Fix application crash after clicking on system combobox in control module -stats storage file is locked, 
        //so updated not possible - once solved, no crash occurs.
        //ignore - no need for user before message
      }
    }

    private void MoreHelp_Click(object sender, EventArgs e)
    {
      OnlineHelp.ShowHelp(this, moreHelpFile, moreHelpID);
    }

    private void Filter_CollapseChanged(object sender, EventArgs e)
    {
      // The collapsed state is stored in FilterExpDiag, which the constructor reads back into
      // Collapsed.
      AppSet.Settings.GetCurrentContact().FilterExpDiag = this.panelFilter.Collapsed;
    }

    private void Filter_CheckedChanged(object sender, EventArgs e)
    {
      // re-query the list of procedures
      FilterProcedures();

      // The list is refreshed before the choices are saved. Each change stores all three flags.
      AppSet.Settings.GetCurrentContact().ShowCalibrations = this.cbCalibs.Checked;
      AppSet.Settings.GetCurrentContact().ShowTests = this.cbTests.Checked;
      AppSet.Settings.GetCurrentContact().ShowTools = this.cbTools.Checked;
    }

    private void RunButtonTimer_Tick(object sender, EventArgs e)
    {
      // When the system is first being initialized, sometimes the run button for diagnostics isn't available but it
      // can't be determined why.  Without this, the run button would be available after the devices have been discovered, 
      // but before the UCO command manager has finished running its queue, which would allow the user to run a diagnostic
      // before the UCO was ready for it.  This effectively means the user will see a short delay
      // before they can click Run.
      btnStart.Enabled = dgvPlugins.SelectedRows.Count == 0 || dgvPlugins.SelectedRows[0].DefaultCellStyle.ForeColor != SystemColors.GrayText;
      // One-shot: the handler is detached and the timer is stopped after the first tick.
      runButtonTimer.Tick -= RunButtonTimer_Tick;
      runButtonTimer.Stop();
    }

    protected override void OnLeave(System.EventArgs e)
    {
      //remove start warning if users switch screens without selecting another diag plugin
      UIController.Instance.RemoveStatusMsg("testStartWarning");
      base.OnLeave(e);
    }
    #endregion
    #endregion

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcDiagnostic));
      this.btnStart = new System.Windows.Forms.Button();
      this.treeImages = new System.Windows.Forms.ImageList(this.components);
      this.btnMoreHelp = new TippedButton(this.components);
      this.pFilter = new System.Windows.Forms.Panel();
      this.cbTools = new System.Windows.Forms.CheckBox();
      this.cbTests = new System.Windows.Forms.CheckBox();
      this.cbCalibs = new System.Windows.Forms.CheckBox();
      this.panelFilter = new FilterPanel();
      this.pLogs = new System.Windows.Forms.Panel();
      this.tbDesc = new System.Windows.Forms.TextBox();
      this.ctSystems = new CustomUCTree();
      this.tbNoPlugins = new System.Windows.Forms.TextBox();
      this.dgvPlugins = new System.Windows.Forms.DataGridView();
      this.nameLocalized = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lblName = new System.Windows.Forms.Label();
      this.tbTime = new System.Windows.Forms.TextBox();
      this.lblApproxTime = new System.Windows.Forms.Label();
      this.tbName = new System.Windows.Forms.TextBox();
      this.lblDescription = new System.Windows.Forms.Label();
      this.panelMain = new System.Windows.Forms.Panel();
      this.BottomPanel.SuspendLayout();
      this.pFilter.SuspendLayout();
      this.pLogs.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvPlugins)).BeginInit();
      this.panelMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // BottomPanel
      // 
      this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
      this.BottomPanel.Controls.Add(this.btnMoreHelp);
      this.BottomPanel.Controls.Add(this.btnStart);
      // 
      // btnStart
      // 
      resources.ApplyResources(this.btnStart, "btnStart");
      this.btnStart.Name = "btnStart";
      this.btnStart.UseVisualStyleBackColor = true;
      this.btnStart.Click += new System.EventHandler(this.Start_Click);
      // 
      // treeImages
      // 
      this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImages.ImageStream")));
      this.treeImages.TransparentColor = System.Drawing.Color.Transparent;
      this.treeImages.Images.SetKeyName(0, "System Collapsed.png");
      this.treeImages.Images.SetKeyName(1, "System Expanded.png");
      this.treeImages.Images.SetKeyName(2, "Selected System Collapsed.png");
      this.treeImages.Images.SetKeyName(3, "Selected System Expanded.png");
      // 
      // btnMoreHelp
      // 
      resources.ApplyResources(this.btnMoreHelp, "btnMoreHelp");
      this.btnMoreHelp.FlatAppearance.BorderSize = 0;
      this.btnMoreHelp.Name = "btnMoreHelp";
      this.btnMoreHelp.UseVisualStyleBackColor = true;
      this.btnMoreHelp.Click += new System.EventHandler(this.MoreHelp_Click);
      // 
      // pFilter
      // 
      this.pFilter.Controls.Add(this.cbTools);
      this.pFilter.Controls.Add(this.cbTests);
      this.pFilter.Controls.Add(this.cbCalibs);
      this.pFilter.Controls.Add(this.panelFilter);
      resources.ApplyResources(this.pFilter, "pFilter");
      this.pFilter.Name = "pFilter";
      // 
      // cbTools
      // 
      resources.ApplyResources(this.cbTools, "cbTools");
      this.cbTools.BackColor = System.Drawing.Color.WhiteSmoke;
      this.cbTools.Name = "cbTools";
      this.cbTools.UseVisualStyleBackColor = false;
      // 
      // cbTests
      // 
      resources.ApplyResources(this.cbTests, "cbTests");
      this.cbTests.BackColor = System.Drawing.Color.WhiteSmoke;
      this.cbTests.Name = "cbTests";
      this.cbTests.UseVisualStyleBackColor = false;
      // 
      // cbCalibs
      // 
      resources.ApplyResources(this.cbCalibs, "cbCalibs");
      this.cbCalibs.BackColor = System.Drawing.Color.WhiteSmoke;
      this.cbCalibs.Name = "cbCalibs";
      this.cbCalibs.UseVisualStyleBackColor = false;
      // 
      // panelFilter
      // 
      resources.ApplyResources(this.panelFilter, "panelFilter");
      this.panelFilter.BackColor = System.Drawing.Color.DimGray;
      this.panelFilter.Collapsed = false;
      this.panelFilter.ExpandedHeight = 100;
      this.panelFilter.Name = "panelFilter";
      // 
      // pLogs
      // 
      this.pLogs.BackColor = System.Drawing.Color.WhiteSmoke;
      this.pLogs.Controls.Add(this.tbDesc);
      this.pLogs.Controls.Add(this.ctSystems);
      this.pLogs.Controls.Add(this.tbNoPlugins);
      this.pLogs.Controls.Add(this.dgvPlugins);
      this.pLogs.Controls.Add(this.lblName);
      this.pLogs.Controls.Add(this.tbTime);
      this.pLogs.Controls.Add(this.lblApproxTime);
      this.pLogs.Controls.Add(this.tbName);
      this.pLogs.Controls.Add(this.lblDescription);
      resources.ApplyResources(this.pLogs, "pLogs");
      this.pLogs.Name = "pLogs";
      // 
      // tbDesc
      // 
      resources.ApplyResources(this.tbDesc, "tbDesc");
      this.tbDesc.BackColor = System.Drawing.Color.WhiteSmoke;
      this.tbDesc.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbDesc.Name = "tbDesc";
      this.tbDesc.ReadOnly = true;
      // 
      // ctSystems
      // 
      resources.ApplyResources(this.ctSystems, "ctSystems");
      this.ctSystems.BackColor = System.Drawing.Color.White;
      this.ctSystems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.ctSystems.DrawSubItemLine = true;
      this.ctSystems.ImageList = this.treeImages;
      this.ctSystems.Name = "ctSystems";
      this.ctSystems.SelectionColor = System.Drawing.Color.LightSteelBlue;
      this.ctSystems.YOffset = 5;
      // 
      // tbNoPlugins
      // 
      resources.ApplyResources(this.tbNoPlugins, "tbNoPlugins");
      this.tbNoPlugins.BackColor = System.Drawing.Color.White;
      this.tbNoPlugins.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbNoPlugins.ForeColor = System.Drawing.Color.LightSteelBlue;
      this.tbNoPlugins.Name = "tbNoPlugins";
      this.tbNoPlugins.ReadOnly = true;
      // 
      // dgvPlugins
      // 
      this.dgvPlugins.AllowUserToAddRows = false;
      this.dgvPlugins.AllowUserToDeleteRows = false;
      this.dgvPlugins.AllowUserToResizeColumns = false;
      this.dgvPlugins.AllowUserToResizeRows = false;
      resources.ApplyResources(this.dgvPlugins, "dgvPlugins");
      this.dgvPlugins.BackgroundColor = System.Drawing.Color.White;
      this.dgvPlugins.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvPlugins.ColumnHeadersVisible = false;
      this.dgvPlugins.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameLocalized,
            this.colName});
      this.dgvPlugins.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this.dgvPlugins.MultiSelect = false;
      this.dgvPlugins.Name = "dgvPlugins";
      this.dgvPlugins.ReadOnly = true;
      this.dgvPlugins.RowHeadersVisible = false;
      this.dgvPlugins.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.dgvPlugins.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      // 
      // nameLocalized
      // 
      this.nameLocalized.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.nameLocalized, "nameLocalized");
      this.nameLocalized.Name = "nameLocalized";
      this.nameLocalized.ReadOnly = true;
      // 
      // colName
      // 
      resources.ApplyResources(this.colName, "colName");
      this.colName.Name = "colName";
      this.colName.ReadOnly = true;
      // 
      // lblName
      // 
      resources.ApplyResources(this.lblName, "lblName");
      this.lblName.Name = "lblName";
      // 
      // tbTime
      // 
      resources.ApplyResources(this.tbTime, "tbTime");
      this.tbTime.BackColor = System.Drawing.Color.WhiteSmoke;
      this.tbTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbTime.Name = "tbTime";
      this.tbTime.ReadOnly = true;
      // 
      // lblApproxTime
      // 
      resources.ApplyResources(this.lblApproxTime, "lblApproxTime");
      this.lblApproxTime.Name = "lblApproxTime";
      // 
      // tbName
      // 
      resources.ApplyResources(this.tbName, "tbName");
      this.tbName.BackColor = System.Drawing.Color.WhiteSmoke;
      this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbName.Name = "tbName";
      this.tbName.ReadOnly = true;
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      this.lblDescription.Name = "lblDescription";
      // 
      // panelMain
      // 
      resources.ApplyResources(this.panelMain, "panelMain");
      this.panelMain.Controls.Add(this.pLogs);
      this.panelMain.Controls.Add(this.pFilter);
      this.panelMain.Name = "panelMain";
      // 
      // UcDiagnostic
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CausesValidation = false;
      this.Controls.Add(this.panelMain);
      this.Name = "UcDiagnostic";
      this.Controls.SetChildIndex(this.panelMain, 0);
      this.Controls.SetChildIndex(this.BottomPanel, 0);
      this.BottomPanel.ResumeLayout(false);
      this.pFilter.ResumeLayout(false);
      this.pFilter.PerformLayout();
      this.pLogs.ResumeLayout(false);
      this.pLogs.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvPlugins)).EndInit();
      this.panelMain.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
