/*
 * A WinForms control that plots live instrument signals from a CE module and a diode-array
 * detector. Each signal's points are kept in one of two dictionaries, keyed by the signal ids that
 * InternalStartMonitoring sends in the RAWD:CSIGMON:SET commands. Callers run StartMonitoring,
 * then call UpdateGraph for each incoming sample, then run StopMonitoring to close the RDSIGMON
 * channels. timer_Signals advances the shared x value mXVal once a second, and timer_UpdateGraph
 * redraws only when m_GraphUpdatePending is set. Which signals are plotted is chosen in a tree
 * view whose checkboxes are drawn as images, and the button_Signals click rebuilds the curves from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.CE.Common.Controls;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using ZedGraph;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.CE.Common
{

public class SignalMonitor : UserControl
{

    #region constructor
    public SignalMonitor()
    {
        InitializeComponent();

        // InitializeGraph fills both signal dictionaries, so it must run before InitializeTree,
        // whose CreateTreeNodeCE and CreateTreeNodeDAD index those dictionaries. Running it twice
        // would throw, because Dictionary.Add rejects the duplicate keys.
        InitializeGraph();

        // The CE and DAD flags are combined, so the instrument info is told that both modules are
        // needed.
        m_Instrument.RequiredModules = InstrumentModule.CE | InstrumentModule.DAD;
        InitializeTree();

        agilentGraphControl1.GraphPane.Legend.Border.Color = Color.DimGray;
        agilentGraphControl1.GraphPane.Legend.Border.InflateFactor = 4;
        // Chinese or Japanese UI cultures get a 13 point legend font and every other culture gets
        // 11 point; ToUpper makes the match on the two-letter ISO code case-insensitive.
        if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper().Contains("ZH") ||
          CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper().Contains("JA"))
        {
            this.agilentGraphControl1.LegendFontSpec.Size = 13;
            this.agilentGraphControl1.LegendFontSpecActiveCurve.Size = 13;
        }
        else
        {
            this.agilentGraphControl1.LegendFontSpec.Size = 11;
            this.agilentGraphControl1.LegendFontSpecActiveCurve.Size = 11;
        }
        agilentGraphControl1.LegendFontSpecActiveCurve.IsUnderline = false;
        agilentGraphControl1.LegendFontSpecActiveCurve.IsDropShadow = false;
        // A negative inflate factor draws the active curve's legend border slightly inside the
        // text box.
        agilentGraphControl1.LegendFontSpecActiveCurve.Border.InflateFactor = -0.5f;
        agilentGraphControl1.LegendFontSpecActiveCurve.Border.Color = Color.LightGray;
        agilentGraphControl1.LegendFontSpecActiveCurve.Border.IsVisible = true;
        agilentGraphControl1.LegendFontSpecActiveCurve.IsBold = true;
        agilentGraphControl1.LegendFontSpecActiveCurve.Fill.IsVisible = true;
        agilentGraphControl1.LegendFontSpecActiveCurve.Fill.Color = SystemColors.ButtonFace;

        // With font scaling off, ZedGraph keeps the fonts at their set point sizes when the pane
        // is resized.
        agilentGraphControl1.GraphPane.IsFontsScaled = false;
    }
    #endregion constructor definition

    #region Fields (19) 

    /// <summary>
    /// Cast to int, giving 70, and passed to TrimTo after every point UpdateGraph adds. Because
    /// mXVal grows by one per second, this matches the seconds stated here.
    /// </summary>
    const double X_END_VALUE = 70.0d;  // limit of x scale in seconds

    /// <summary>
    /// Node names for the tree. ReadDetectorSignalsWavelengths looks up the detector group and its
    /// channel nodes by these strings, so they must match the names passed to SignalTreeNode in
    /// InitializeTree.
    /// </summary>
    static public readonly string TreeNodeName_Pressure = "TreeNode_Pressure";
    static public readonly string TreeNodeName_PressureInternal = "TreeNodeName_PressureInternal";
    static public readonly string TreeNodeName_PressureVacuum = "TreeNodeName_PressureVacuum";
    static public readonly string TreeNodeName_PressureInjection = "TreeNodeName_PressureInjection";
    static public readonly string TreeNodeName_PressureReplenish = "TreeNodeName_PressureReplenish";
    static public readonly string TreeNodeName_PressureExternal = "TreeNodeName_PressureExternal";

	static public readonly string TreeNodeName_Temperature = "TreeNodeName_Temperature";
	static public readonly string TreeNodeName_TemperatureCassette = "TreeNodeName_TemperatureCassette";
	static public readonly string TreeNodeName_TemperaturePeltierHot = "TreeNodeName_TemperaturePeltierHot";
	static public readonly string TreeNodeName_TemperaturePeltierCold = "TreeNodeName_TemperaturePeltierCold";

	static public readonly string TreeNodeName_HighVoltage = "TreeNodeName_HighVoltage";
	static public readonly string TreeNodeName_HighVoltageVoltage = "TreeNodeName_HighVoltageVoltage";
	static public readonly string TreeNodeName_HighVoltageCurrent = "TreeNodeName_HighVoltageCurrent";
	static public readonly string TreeNodeName_HighVoltagePower = "TreeNodeName_HighVoltagePower";
	static public readonly string TreeNodeName_HighVoltageLeakCurrent = "TreeNodeName_HighVoltageLeakCurrent";

	static public readonly string TreeNodeName_Detector = "TreeNodeName_Detector";
    /// <summary>
    /// Eight names, indexed by detector channel 0 to 7 in both CreateTreeNodeDAD and
    /// ReadDetectorSignalsWavelengths.
    /// </summary>
    static public readonly string[] TreeNodeName_DetectorChannel = new string[] {"TreeNodeName_DAD_A","TreeNodeName_DAD_B","TreeNodeName_DAD_C","TreeNodeName_DAD_D","TreeNodeName_DAD_E",
                                                "TreeNodeName_DAD_F","TreeNodeName_DAD_G","TreeNodeName_DAD_H" };

	static public readonly string TreeNodeName_Auxilliary = "TreeNodeName_Auxilliary";
	static public readonly string TreeNodeName_AuxilliaryAnalogIn = "TreeNodeName_AuxilliaryAnalogIn";
	static public readonly string TreeNodeName_AuxilliaryPeltierPWND = "TreeNodeName_AuxilliaryPeltierPWND";

    /// <summary>
    /// X position for new points, advanced by 1 on each timer_Signals tick (1000 ms). It starts at
    /// -1 and the reset button sets it back to -1. The first tick brings it to 0 and the second
    /// tick trims the curves.
    /// </summary>
    private double mXVal = -1;
    /// <summary>
    /// Keys are the CE signal ids 0, 1, 2, 6, 11 to 15, 25 to 28 and 100, the same list sent in
    /// RAWD:CSIGMON:SET. m_DetectorSignals uses keys 0 to 7 for the detector channels.
    /// </summary>
    private Dictionary<int, Signals.Container> m_IRPSignals = new Dictionary<int, Signals.Container>();
    private Dictionary<int, Signals.Container> m_DetectorSignals = new Dictionary<int, Signals.Container>();
    private InstrumentInfo m_Instrument = new InstrumentInfo();
    /// <summary>
    /// Set whenever the graph needs a redraw and cleared by timer_UpdateGraph_Tick, so bursts of
    /// samples cause at most one redraw per timer interval.
    /// </summary>
    private bool m_GraphUpdatePending = false;
    /// <summary>
    /// Reentrancy guard for UpdateTreeCheckedState, which sets Checked on several nodes while it
    /// handles one click.
    /// </summary>
    private bool m_UpdatingTree = false;

    private System.ComponentModel.IContainer components = null;
    private Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl agilentGraphControl1;
    private System.Windows.Forms.Panel panelSignalsTree;
    private System.Windows.Forms.TreeView treeView_signals;
    private System.Windows.Forms.Panel panelSignalsActions;
    private System.Windows.Forms.Button button_ResetSignals;
    private System.Windows.Forms.CheckBox checkBox_DoAutoscroll;
    private System.Windows.Forms.Button button_Signals;
    private System.Windows.Forms.Timer timer_Signals;
    private System.Windows.Forms.Timer timer_UpdateGraph;
    #endregion Fields 

    #region Delegates and Events (1) 

    // Events (1) 

        /// <summary>
    /// The Zed graph control was zoomed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="oldState">Old state.</param>
        /// <param name="newState">The new state.</param>
        private void agilentGraphControl1_ZoomEventAgilent(object sender, ZoomState oldState, ZoomState newState)
        {
            // breaks autoscroll mode
            if (newState.Type == ZoomState.StateType.Zoom)
            {
              // A zoom unchecks autoscroll. Otherwise the next UpdateGraph call would reset the x
              // range and undo the zoom.
              checkBox_DoAutoscroll.Checked = false;
            }
        }

    #endregion Delegates and Events 

    #region Properties (8) 

    public InstrumentInfo Instrument
    {
      get
      {
        return m_Instrument;
      }

      set
      {
        m_Instrument = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag which determines whether the signals are immediatley
    /// written to the graph or the graph is updated every second. This setting
        /// is required during service mode to reduce CPU load.
        /// </summary>
    public bool SuppressGraphUpdates
    {
      get
      {
        // The value is the inverse of the redraw timer's Enabled state. The designer creates that
        // timer disabled, so the property reads true, and no periodic redraw happens, until
        // something sets it to false.
        return !this.timer_UpdateGraph.Enabled;          
      }
      set
      {
        timer_UpdateGraph.Enabled = !value;
      }
    }
    #endregion Properties 

    #region Methods (42) 

        // Public Methods (10) 

    /// <summary>
        /// Updates the graph with the current signal values.
    /// </summary>
    /// <param name="moduleType">Instrument module from which the signals
    /// are sent.</param>
    /// <param name="yVal">Value of the signal</param>
    /// <param name="signalId">ID of the signal</param>
    public void UpdateGraph(InstrumentModule moduleType, double yVal, int signalId)
    {
        // Any module other than CE is looked up in the detector table. An id missing from the
        // matching dictionary makes the indexer throw KeyNotFoundException.
        Signals.Container signal = GetSignal(moduleType, signalId);
        EnhFilteredPointList curve = signal.Points;

        // Every sample that arrives within the same second gets the same x value, because mXVal
        // only changes on the timer tick.
        curve.Add(mXVal, yVal);
        curve.TrimTo((int)X_END_VALUE);



        if (checkBox_DoAutoscroll.Checked)
        {
            Scale xScale = agilentGraphControl1.GraphPane.XAxis.Scale;
            // The current window width is kept and its right edge is moved to mXVal. With a scale
            // of -60 to 0 and mXVal = 10, range is 60 and the new window is -50 to 10.
            double range = xScale.Max - xScale.Min;

            // scroll graph display
            agilentGraphControl1.SetXScaleRange(mXVal - range, mXVal);

            // A redraw is requested only in autoscroll mode. Without autoscroll, new points appear
            // at the next redraw triggered by something else.
            m_GraphUpdatePending = true;
        }
    }

    /// <summary>
    /// Enables or disables the buttons on the control.
    /// </summary>
    /// <param name="enable">True: Buttons are enabled. False: Buttons are disabled.</param>
    public void EnableButtons(bool enable)
    {
      button_ResetSignals.Enabled = enable;
      button_Signals.Enabled = enable;
    }

    /// <summary>
    /// Starts the monitoring thread in the Background.
        /// </summary>
    public void StartMonitoring()
    {
        // The new thread only marshals InternalStartMonitoring back to the UI thread through
        // Invoke. IsBackground keeps it from holding the process open, and any exception from
        // Start is swallowed.
        Thread thX = new Thread(new ThreadStart(InternalStartMonitoring));
        thX.IsBackground = true;
      try
      {
            thX.Start();
        }
        catch
        {
        }
    }


    /// <summary>
    /// Start monitoring of signals
    /// </summary>
    private void InternalStartMonitoring()
    {
      // When called from the worker thread, the method re-enters itself on the UI thread, and
      // Invoke blocks the worker until it returns. All channel commands therefore run on the UI
      // thread.
      if (InvokeRequired == true)
      {
        this.Invoke(new MethodInvoker(InternalStartMonitoring));
      }
      else
      {
              if (null != m_Instrument)
              {
                  if (null != m_Instrument.CEModule)
                  {
                      // A dedicated RDSIGMON channel is opened before any RAWD command is sent.
                      // Application.DoEvents between steps lets queued UI messages run during this
                      // blocking sequence.
                      bool success = m_Instrument.Instrument.OpenChannel(m_Instrument.CEModule, "RDSIGMON");
                      Application.DoEvents();
                      if (true == success)
                      {
                          // These ids are exactly the keys of m_IRPSignals. Adding an id here
                          // without a matching CreateIRPSignalsTable entry would make UpdateGraph
                          // throw when that signal arrives.
                          m_Instrument.SendCommand(m_Instrument.CEModule, "RAWD:CSIGMON:SET 0,1,2,6,11,12,13,14,15,25,26,27,28,100", false);
                          Application.DoEvents();

                          // RAWD:SIGMON 1 is sent only after the signal list has been set;
                          // StopMonitoring sends RAWD:SIGMON 0 and then RAWD:CSIGMON:REM.
                          m_Instrument.SendCommand(m_Instrument.CEModule, "RAWD:SIGMON 1", false);
                          Application.DoEvents();
                      }
                      else
                      {
                          ReportOpenChannelError(Resources.Module_CE);
                      }
                  }

                  if (null != m_Instrument.DetectorModule)
                  {
                      bool success = m_Instrument.Instrument.OpenChannel(m_Instrument.DetectorModule, "RDSIGMON");

                      if (true == success)
                      {
                          // Detector channels 0 to 7 match the keys of m_DetectorSignals.
                          m_Instrument.SendCommand(m_Instrument.DetectorModule, "RAWD:CSIGMON:SET 0,1,2,3,4,5,6,7", false);
                          Application.DoEvents();

                          m_Instrument.SendCommand(m_Instrument.DetectorModule, "RAWD:SIGMON 1", false);
                          Application.DoEvents();
                      }
                      else
                      {
                          ReportOpenChannelError(Resources.Module_Detector);
                      }
                      // The wavelength query runs whether or not the channel opened, as long as a
                      // detector module exists.
                      ReadDetectorSignalsWavelengths();
                  }

                  // The x-advancing timer starts whenever m_Instrument is not null, even if
                  // neither module exists or both channel opens failed.
                  timer_Signals.Start();

              }
      }
    }

        /// <summary>
        /// Logs an error and shows a message dialog box.
        /// </summary>
        /// <param name="module">Instrument module.</param>
        private void ReportOpenChannelError(string module)
        {
            // The failure is logged first, then shown in a modal message box that blocks the UI
            // thread until it is closed.
            string message = string.Format(Resources.MonitorSignals_OpenChannelFailed, module);
            m_Instrument.Test.AddLogLine(message, LOG_CATEGORY.LogError);

            m_Instrument.ShowLDTMessageBox(
                        message + System.Environment.NewLine + System.Environment.NewLine
                        + Resources.Error_PotentialReason + System.Environment.NewLine
                        + Resources.Error_TooManyInstrumentConnections,
                        UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
        }

  /// <summary>
        /// Stop monitoring of signals
        /// </summary>
  public void StopMonitoring()
  {
        // The timer is stopped first, so mXVal stops advancing. For each module, streaming is
        // switched off before the signal list is removed and the channel closed. Close failures
        // are logged, not shown, and mXVal is not reset.
        if (null != m_Instrument)
        {
            timer_Signals.Stop();

            // Stop receiving IRP Signals
            if (null != m_Instrument.CEModule)
            {
                m_Instrument.SendCommand(m_Instrument.CEModule, "RAWD:SIGMON 0", false);
                m_Instrument.SendCommand(m_Instrument.CEModule, "RAWD:CSIGMON:REM", false);

                bool success = m_Instrument.Instrument.CloseChannel(m_Instrument.CEModule, "RDSIGMON");

                if (false == success)
                {
                  m_Instrument.Test.AddLogLine(String.Format(Resources.MonitorSignals_CloseChannelFailed, Resources.Module_CE), LOG_CATEGORY.LogError);
                }
            }

            // Stop receiving detector signals
            if (null != m_Instrument.DetectorModule)
            {
                m_Instrument.SendCommand(m_Instrument.DetectorModule, "RAWD:SIGMON 0", false);
                m_Instrument.SendCommand(m_Instrument.DetectorModule, "RAWD:CSIGMON:REM", false);

                bool success =  m_Instrument.Instrument.CloseChannel(m_Instrument.DetectorModule, "RDSIGMON");

                if (false == success)
                {
                    m_Instrument.Test.AddLogLine(String.Format(Resources.MonitorSignals_CloseChannelFailed, Resources.Module_Detector), LOG_CATEGORY.LogError);
                }
            }
        }
  }


        /// <summary>
        /// Reads the name of the detector signals and updates the tree view.
        /// </summary>
        public void ReadDetectorSignalsWavelengths()
        {
            // The lock on this serializes concurrent calls to the method. Each channel n (0 to 7)
            // is queried with SIG(n+1)?, so channel 0 sends SIG1?.
            lock (this)
            {
                if (null != m_Instrument.DetectorModule)
                {
                    for (byte i = 0; i < 8; ++i)
                    {
                        string reply = m_Instrument.SendCommandWithReplyParam(m_Instrument.DetectorModule, string.Format("SIG{0}?", i + 1), 0, false);

                        double wvlRet = 0;
                        string wavelenghtText = String.Empty;
                        // TryParse uses the current culture. When the reply does not parse as a
                        // number, the raw reply text is put into the label instead.
                        if (double.TryParse(reply, out wvlRet))
                        {
                            wavelenghtText = string.Format(Resources.Measure_DAD_Channel_Wavelength, Signals.DetectorChannel[i], wvlRet);
                        }
                        else
                        {
                            wavelenghtText = string.Format(Resources.Measure_DAD_Channel_Wavelength, Signals.DetectorChannel[i], reply);
                        }

						// The container is read, changed and stored back, so the new name reaches
						// the dictionary even if Container is a value type.
						var temp = m_DetectorSignals[i];
						temp.SignalName = wavelenghtText;
						m_DetectorSignals[i] = temp;
                        // The tree text is set here directly, combining the wavelength label with
                        // the milli-absorbance unit; the curve legend picks up SignalName the next
                        // time button_Signals rebuilds the curves.
                        treeView_signals.Nodes[TreeNodeName_Detector].Nodes[TreeNodeName_DetectorChannel[i]].Text = string.Format(Resources.MonitorSignals_SignalNameAndUnit, wavelenghtText, Resources.Unit_MilliAbsorbanceUnits);
                    }
                }
            }
        }


        // Private Methods (30) 

    /// <summary>
    /// Gets the Signal with the given module ID and signal Id.
        /// </summary>
    /// <param name="moduleType">Instrument module</param>
    /// <param name="signalId">Signal Id</param>
    /// <returns>Signal of the instrument</returns>
    private Signals.Container GetSignal(InstrumentModule moduleType, int signalId)
    {
        // Only CE is checked explicitly, so DAD and every other module value go to the detector
        // dictionary.
        if (moduleType == InstrumentModule.CE)
        {
            return m_IRPSignals[signalId];
        }
        else
        {
            return m_DetectorSignals[signalId];
        }
    }

    /// <summary>
    /// Creates all the signals from the CE Board.
    /// </summary>
    private void CreateIRPSignalsTable()
    {
        // The ids must match the RAWD:CSIGMON:SET list and the Signals.ChannelId values used by
        // CreateTreeNodeCE. Colours 1 to 14 are taken in insertion order, so id 27 (Peltier hot)
        // gets colour 11 and id 26 gets colour 12.
        m_IRPSignals.Add(0, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_Voltage, Resources.Unit_KiloVolts, Signals.GetColor(1)));
        m_IRPSignals.Add(1, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_Current, Resources.Unit_MicroAmpere, Signals.GetColor(2)));
        m_IRPSignals.Add(2, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_Power, Resources.Unit_Watts, Signals.GetColor(3)));
        m_IRPSignals.Add(6, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_LeakCurrent, Resources.Unit_MicroAmpere, Signals.GetColor(4)));
        m_IRPSignals.Add(11, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_InternalPressure, Resources.Unit_Bar, Signals.GetColor(5)));
        m_IRPSignals.Add(12, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_VacuumPressure, Resources.Unit_Bar, Signals.GetColor(6)));
        m_IRPSignals.Add(13, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_ReplenishmentPressure, Resources.Unit_Bar, Signals.GetColor(7)));
        m_IRPSignals.Add(14, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_InjectionPressure, Resources.Unit_Bar, Signals.GetColor(8)));
        m_IRPSignals.Add(15, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_ExternalPressure, Resources.Unit_Bar, Signals.GetColor(9)));
        m_IRPSignals.Add(25, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_CassetteTemperature, Resources.Unit_DegreesCentigrade, Signals.GetColor(10)));
        m_IRPSignals.Add(27, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_PeltierHot, Resources.Unit_DegreesCentigrade, Signals.GetColor(11)));
        m_IRPSignals.Add(26, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_PeltierCold, Resources.Unit_DegreesCentigrade, Signals.GetColor(12)));
        m_IRPSignals.Add(28, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_PeltierPower, Resources.Unit_PercentPWM, Signals.GetColor(13)));
        m_IRPSignals.Add(100, new Signals.Container(new EnhFilteredPointList(), Resources.Measure_AnalogIn, Resources.Unit_Counts, Signals.GetColor(14)));
    }

    /// <summary>
    /// Creates all the signals from the Detector.
    /// </summary>
    private void CreateDetectorSignalsTable()
    {
        // Colours 1 to 8 are reused here, so detector channel 0 has the same colour as CE signal
        // 0, channel 1 the same as signal 1, and so on.
        for (byte i = 0; i < 8; ++i)
        {
            m_DetectorSignals.Add(i, new Signals.Container(new EnhFilteredPointList(), string.Format(Resources.Measure_DAD_Channel, Signals.DetectorChannel[i]), Resources.Unit_MilliAbsorbanceUnits, Signals.GetColor(i + 1)));
        }
    }

    /// <summary>
    /// Initializes the graph.
        /// </summary>
    private void InitializeGraph()
    {
        CreateIRPSignalsTable();
        CreateDetectorSignalsTable();

        // One fixed borderless 10 point font is shared by the x-axis title and the tick labels.
        FontSpec fs = new FontSpec("System", 10, Color.Black, false, false, false);
        fs.Border.IsVisible = false;

        GraphPane myGraph = agilentGraphControl1.GraphPane;

        myGraph.Legend.IsVisible = false;              // hide legend
        myGraph.YAxis.IsVisible = false;               // hides values on y-axis
        myGraph.Y2Axis.IsVisible = false;              // hides values on y2-axis
        myGraph.Title.Text = "";                       // remove title from the graph

        myGraph.XAxis.MajorGrid.IsVisible = true;      // vertical time value range line

        myGraph.XAxis.Title.Text = Resources.Unit_TimeSeconds;
        myGraph.XAxis.Title.FontSpec = fs;

        myGraph.XAxis.Scale.FontSpec = fs;             // label font for x-axis
        myGraph.XAxis.Scale.MinAuto = true;
        myGraph.XAxis.Scale.MaxAuto = true;
        // The initial window is 60 seconds wide and ends at 0; UpdateGraph and the reset button
        // keep this width when they scroll.
        myGraph.XAxis.Scale.Min = -60;
        myGraph.XAxis.Scale.Max = 0;

        myGraph.Legend.IsVisible = true;
        agilentGraphControl1.SetYAutoScaleMode(AgilentGraphControl.YAxisScaleMode.AutoScaleUnified);

        // Flags an initial redraw for the first timer_UpdateGraph tick.
        m_GraphUpdatePending = true;
    }


    /// <summary>
        /// Event handler. Called by button_Signals for Click events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Event arguments (not used).</param>
    private void button_Signals_Click(object sender, EventArgs e)
    {
        // first update detector channel wavelength in the tree in case it has changed
        ReadDetectorSignalsWavelengths();

        // All curves and y-axes are removed and rebuilt from the checked nodes, so curves whose
        // nodes were unchecked disappear.
        agilentGraphControl1.GraphPane.YAxisList.Clear();
        agilentGraphControl1.GraphPane.CurveList.Clear();

        // Autoscroll stays off while the curves are rebuilt and is re-enabled below only if at
        // least one curve was added.
        checkBox_DoAutoscroll.Checked = false;

        // Only second-level nodes are examined, so the group nodes themselves never become curves
        // even when their Checked flag is set.
        foreach (TreeNode groupNode in this.treeView_signals.Nodes)
        {
          foreach (TreeNode signalNode in groupNode.Nodes)
          {
            if (signalNode.Checked && signalNode is SignalTreeNode)
            {
              SignalTreeNode node = signalNode as SignalTreeNode;

              Signals.Container signal = GetSignal(node.SignalModule, node.SignalChannel);
              try
              {
                  // The legend text is name plus unit. For detector channels the name includes the
                  // wavelength just read above. Any exception from AddCurve is swallowed and that
                  // signal is skipped.
                  agilentGraphControl1.AddCurve(signal.Points, string.Format(Resources.MonitorSignals_SignalNameAndUnit, signal.SignalName, signal.SignalUnit), signal.SignalColor);
              }
                  catch (System.Exception)
              {
              }
            }
          }
        }

        // With no curves, the autoscroll box is unchecked and disabled so it cannot be turned on
        // for an empty graph.
        if (agilentGraphControl1.GraphPane.CurveList.Count > 0)
        {
          checkBox_DoAutoscroll.Enabled = true;
          checkBox_DoAutoscroll.Checked = true;
        }
        else
        {
          checkBox_DoAutoscroll.Checked = false;
          checkBox_DoAutoscroll.Enabled = false;
        }
        agilentGraphControl1.AxisChange();
        agilentGraphControl1.Update();
    }

    /// <summary>
        /// Event handler. Called by button_ResetSignals for Click events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Event arguments (not used).</param>
    private void button_ResetSignals_Click(object sender, EventArgs e)
    {
      // mXVal returns to -1, so the next timer tick brings it to 0 and the tick after that trims
      // every curve.
      mXVal = -1;
      // Only without autoscroll is the window moved here. With autoscroll, the next UpdateGraph
      // call scrolls it instead. Example: a 60 second window becomes -61 to -1.
      if (!checkBox_DoAutoscroll.Checked)
      {
        // scroll graph display
        Scale xScale = agilentGraphControl1.GraphPane.XAxis.Scale;
        double range = xScale.Max - xScale.Min;

        // scroll graph display
        agilentGraphControl1.SetXScaleRange(mXVal - range, mXVal);

        m_GraphUpdatePending = true;
      }      
    }

    /// <summary>
        /// Event handler. Called by timer_Signals for Tick events.
        /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Event arguments (not used).</param>
    private void timer_Signals_Tick(object sender, EventArgs e)
    {
      // The trim runs only on the tick that finds mXVal at 0, which is the second tick after start
      // or reset. Each list is trimmed with TrimTo(1), and mXVal then becomes 1.
      if (mXVal == 0)
      {
        foreach (Signals.Container pressureSignal in m_IRPSignals.Values)
        {
          EnhFilteredPointList curve = pressureSignal.Points;
          curve.TrimTo(1);
        }

        foreach (Signals.Container detectorSignal in m_DetectorSignals.Values)
        {
          EnhFilteredPointList curve = detectorSignal.Points;
          curve.TrimTo(1);
        }

      }
      // Whole-number steps from -1 keep the double exact, so the equality test above is reliable.
      mXVal++;
    }

    /// <summary>
    /// Called after every graph update interval
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Event arguments (not used).</param>
    private void timer_UpdateGraph_Tick(object sender, EventArgs e)
    {
      if (m_GraphUpdatePending)
      {
        // The flag is cleared before the redraw, so a new request made during it is picked up on
        // the next tick.
        m_GraphUpdatePending = false;
        agilentGraphControl1.AxisChange();
        agilentGraphControl1.Update();
      }
    }

        /// <summary>
        /// Initializes the SignalTree.
        /// </summary>
    private void InitializeTree()
    {
      // Image 0 is unchecked, image 1 is checked and image 2 is the grey partial state;
      // SetNodeCheckedState and UpdateTreeCheckedState depend on this order.
      ImageList imglTrue = new ImageList();
      imglTrue.Images.Add(Resources.CheckboxUnchecked);
      imglTrue.Images.Add(Resources.CheckboxChecked);
      imglTrue.Images.Add(Resources.CheckboxGrayChecked);

      this.treeView_signals.ImageList = imglTrue;
      this.treeView_signals.ImageIndex = 0;
      this.treeView_signals.SelectedImageIndex = 0;
      // The native checkboxes the designer enabled are turned off, and the state images above act
      // as checkboxes instead.
      this.treeView_signals.CheckBoxes = false;
      this.treeView_signals.Nodes.Clear();

      // create pressure group
          SignalTreeNode nodePressure = new SignalTreeNode(
                  InstrumentModule.None,
                  -1,
          TreeNodeName_Pressure,
          Resources.SignalGroup_Pressure);
        
      // Each ChannelId value cast to int must be a key in m_IRPSignals, which
      // CreateIRPSignalsTable must already have filled.
      nodePressure.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.PressureInternal, TreeNodeName_PressureInternal));
      nodePressure.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.PressureVacuum, TreeNodeName_PressureVacuum));
      nodePressure.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.PressureInjection, TreeNodeName_PressureInjection));
      nodePressure.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.PressureReplenish, TreeNodeName_PressureReplenish));
      nodePressure.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.PressureExternal, TreeNodeName_PressureExternal));

      this.treeView_signals.Nodes.Add(nodePressure);

      // create temperature group
      SignalTreeNode nodeTemperature = new SignalTreeNode(
          InstrumentModule.None,
          -1,
          TreeNodeName_Temperature,
          Resources.SignalGroup_Temperature);
      nodeTemperature.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.TemperatureCassette, TreeNodeName_TemperatureCassette));
      // The display order is cassette, cold, hot, which differs from the field declaration order.
      nodeTemperature.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.TemperaturePeltierCold, TreeNodeName_TemperaturePeltierCold));          
      nodeTemperature.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.TemperaturePeltierHot, TreeNodeName_TemperaturePeltierHot));

      this.treeView_signals.Nodes.Add(nodeTemperature);

      // create high voltage group
      SignalTreeNode nodeHighVoltage = new SignalTreeNode(
          InstrumentModule.None,
          -1,
         TreeNodeName_HighVoltage,
          Resources.SignalGroup_HighVoltage);
        
      nodeHighVoltage.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.HighVoltageVoltage, TreeNodeName_HighVoltageVoltage));
      nodeHighVoltage.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.HighVoltageCurrent, TreeNodeName_HighVoltageCurrent));
      nodeHighVoltage.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.HighVoltagePower, TreeNodeName_HighVoltagePower));
      nodeHighVoltage.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.HighVoltageLeakCurrent, TreeNodeName_HighVoltageLeakCurrent));

      this.treeView_signals.Nodes.Add(nodeHighVoltage);
      
      // create detector channel group
      SignalTreeNode nodeDetectorChannel = new SignalTreeNode(
          InstrumentModule.None,
          -1,
          TreeNodeName_Detector,
          Resources.SignalGroup_DetectorSignals);
      // One node per detector channel 0 to 7, matching the detector dictionary keys and the name
      // array.
      for(byte count = 0; count < 8; ++ count)
      {
        nodeDetectorChannel.Nodes.Add(CreateTreeNodeDAD(count));
      }

      this.treeView_signals.Nodes.Add(nodeDetectorChannel);

      // create auxilliary group
      SignalTreeNode nodeAuxilliary = new SignalTreeNode(
          InstrumentModule.None,
          -1,
          TreeNodeName_Auxilliary,
          Resources.SignalGroup_Auxilliary);      
      nodeAuxilliary.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.AuxilliaryAnalogIn, TreeNodeName_AuxilliaryAnalogIn));
      nodeAuxilliary.Nodes.Add(CreateTreeNodeCE(Signals.ChannelId.AuxilliaryPeltierPWND, TreeNodeName_AuxilliaryPeltierPWND));

      this.treeView_signals.Nodes.Add(nodeAuxilliary);

      // Only the group nodes get index 0 set explicitly. Child nodes left at the default index
      // show the tree's ImageIndex of 0, the unchecked image.
      foreach (TreeNode node in this.treeView_signals.Nodes)
      {
        node.SelectedImageIndex = 0;
        node.ImageIndex = 0;
      }

      
    }

        /// <summary>
    /// Creates a new tree node for a node representig one channel of the CE module
        /// </summary>
    /// <param name="channel">Channel of the CE module</param>
    /// <param name="name">Name of the signal shown in the tree view</param>
    /// <returns>A SignalTreeNode node object.</returns>
    private SignalTreeNode CreateTreeNodeCE(Signals.ChannelId channel, string name)
    {
      // The node is given the dictionary entry for this channel as well as its module and id. A
      // ChannelId missing from m_IRPSignals throws KeyNotFoundException.
      return new SignalTreeNode(
        InstrumentModule.CE, 
        (int)channel, 
        name, 
        m_IRPSignals[(int)channel]);
    }

    /// <summary>
    /// Creates a new tree node for a node representig one channel of the DAD module
    /// </summary>
    /// <param name="channel">Channel of the DAD module</param>
    /// <returns>A SignalTreeNode node object.</returns> 
    private SignalTreeNode CreateTreeNodeDAD(int channel)
    {
      // The channel must be 0 to 7, because it indexes both the eight-entry name array and the
      // detector dictionary.
      return new SignalTreeNode(
        InstrumentModule.DAD, 
        channel, 
        TreeNodeName_DetectorChannel[channel],
        m_DetectorSignals[channel]);
    }


        /// <summary>
        /// Event handler. Called by treeView_signals for NodeMouseClick events.
        /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="TreeNodeMouseClickEventArgs" /> instance containing the event data.</param>
    private void treeView_signals_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      // only process clicks on checkboxes
      if (e.X > 20)
      {
        // Clicks at an X of 20 pixels or less from the tree's left edge leave the checked state
        // unchanged.
        UpdateTreeCheckedState(e.Node);
      }
    }

    /// <summary>
    /// Updates the tree states.
        /// </summary>
    /// <param name="node">The node.</param>
    private void UpdateTreeCheckedState(TreeNode node)
    {
      // The guard prevents nested handling while this method changes several nodes.
      if (!m_UpdatingTree)
      {
        m_UpdatingTree = true;
        // The clicked node is toggled first. For a group in the partial state (Checked true, grey
        // image), this unchecks the whole group.
        SetNodeCheckedState(node, !node.Checked);

        if (node is SignalTreeNode)
        {
          SignalTreeNode signalNode = (SignalTreeNode)node;
          TreeNode child;
          TreeNode parentNode;
          // A group click copies its new state to every child. A signal click instead recomputes
          // the parent from its siblings.
          if (signalNode.SignalModule == InstrumentModule.None)
          {
                      foreach (TreeNode child2 in node.Nodes)
            {
                          child = child2;
              SetNodeCheckedState(child, node.Checked);
            }
          }
          else
          {
            parentNode = node.Parent;
            int checkedCount = 0;
                      foreach (TreeNode child2 in parentNode.Nodes)
            {
                          child = child2;
              if (child.Checked)
              {
                checkedCount++;
              }
            }

            // Example: in the pressure group of five nodes, 0 checked unchecks the parent, 5
            // checked checks it, and 2 checked gives the grey image. In the grey case Checked
            // stays true, so the parent counts as checked.
            if (checkedCount == 0)
            {
              SetNodeCheckedState(parentNode, false);
            }
            else if (checkedCount == parentNode.Nodes.Count)
            {
              SetNodeCheckedState(parentNode, true);
            }
            else
            {
              parentNode.Checked = true;
              parentNode.ImageIndex = 2;
              parentNode.SelectedImageIndex = 2;
            }
          }
        }
        m_UpdatingTree = false;
      }
    }

        /// <summary>
        /// Sets the image of a node depending on whether it is checked or not.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="checkNode">if set to <c>true</c> [check node].</param>
        private void SetNodeCheckedState(TreeNode node, bool checkNode)
        {
            // Checked and the image index are always set together, so the drawn box matches the
            // Checked flag.
            if (checkNode)
            {
                node.Checked = true;
                node.ImageIndex = 1;
                node.SelectedImageIndex = 1;
            }
            else
            {
                node.Checked = false;
                node.ImageIndex = 0;
                node.SelectedImageIndex = 0;
            }
        }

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
            // Both timers are stopped and unhooked before the instrument is disposed, so no tick
            // runs against a disposed instrument. The instance disposed here may be one assigned
            // through the Instrument property. Exceptions in this block are swallowed so that
            // base.Dispose still runs.
            try
            {
                timer_UpdateGraph.Stop();
                timer_UpdateGraph.Tick -= timer_UpdateGraph_Tick;
                timer_Signals.Stop();
                timer_Signals.Tick -= timer_Signals_Tick;
                if (m_Instrument != null)
                {
                    m_Instrument.Dispose();
                    m_Instrument = null;
                }
            }
            // supress exceptions
            catch
            {
            }
            base.Dispose(disposing);
        }

    /// <summary>
    /// Designer layout. Both timers get a 1000 ms interval and start disabled; StartMonitoring
    /// starts timer_Signals, and setting SuppressGraphUpdates to false enables timer_UpdateGraph.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalMonitor));
            this.agilentGraphControl1 = new Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl();
            this.panelSignalsTree = new System.Windows.Forms.Panel();
            this.treeView_signals = new System.Windows.Forms.TreeView();
            this.panelSignalsActions = new System.Windows.Forms.Panel();
            this.button_ResetSignals = new System.Windows.Forms.Button();
            this.checkBox_DoAutoscroll = new System.Windows.Forms.CheckBox();
            this.button_Signals = new System.Windows.Forms.Button();
            this.timer_Signals = new System.Windows.Forms.Timer(this.components);
            this.timer_UpdateGraph = new System.Windows.Forms.Timer(this.components);
            this.panelSignalsTree.SuspendLayout();
            this.panelSignalsActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // agilentGraphControl1
            // 
            resources.ApplyResources(this.agilentGraphControl1, "agilentGraphControl1");
            this.agilentGraphControl1.InfoText = "";
            this.agilentGraphControl1.LegendFontSpec = ((ZedGraph.FontSpec)(resources.GetObject("agilentGraphControl1.LegendFontSpec")));
            this.agilentGraphControl1.LegendFontSpecActiveCurve = ((ZedGraph.FontSpec)(resources.GetObject("agilentGraphControl1.LegendFontSpecActiveCurve")));
            this.agilentGraphControl1.Name = "agilentGraphControl1";
            this.agilentGraphControl1.ScrollGrace = 0;
            this.agilentGraphControl1.ScrollMaxX = 0;
            this.agilentGraphControl1.ScrollMaxY = 0;
            this.agilentGraphControl1.ScrollMaxY2 = 0;
            this.agilentGraphControl1.ScrollMinX = 0;
            this.agilentGraphControl1.ScrollMinY = 0;
            this.agilentGraphControl1.ScrollMinY2 = 0;
            this.agilentGraphControl1.ShowYAxisReductionMenuItem = true;
            this.agilentGraphControl1.SingleYAxisMode = true;
            // 
            // panelSignalsTree
            // 
            resources.ApplyResources(this.panelSignalsTree, "panelSignalsTree");
            this.panelSignalsTree.Controls.Add(this.treeView_signals);
            this.panelSignalsTree.Name = "panelSignalsTree";
            // 
            // treeView_signals
            // 
            this.treeView_signals.CheckBoxes = true;
            this.treeView_signals.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.treeView_signals, "treeView_signals");
            this.treeView_signals.Name = "treeView_signals";
            this.treeView_signals.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_signals_NodeMouseClick);
            // 
            // panelSignalsActions
            // 
            resources.ApplyResources(this.panelSignalsActions, "panelSignalsActions");
            this.panelSignalsActions.Controls.Add(this.button_ResetSignals);
            this.panelSignalsActions.Controls.Add(this.checkBox_DoAutoscroll);
            this.panelSignalsActions.Controls.Add(this.button_Signals);
            this.panelSignalsActions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panelSignalsActions.Name = "panelSignalsActions";
            // 
            // button_ResetSignals
            // 
            resources.ApplyResources(this.button_ResetSignals, "button_ResetSignals");
            this.button_ResetSignals.Name = "button_ResetSignals";
            this.button_ResetSignals.UseVisualStyleBackColor = true;
            this.button_ResetSignals.Click += new System.EventHandler(this.button_ResetSignals_Click);
            // 
            // checkBox_DoAutoscroll
            // 
            resources.ApplyResources(this.checkBox_DoAutoscroll, "checkBox_DoAutoscroll");
            this.checkBox_DoAutoscroll.Name = "checkBox_DoAutoscroll";
            this.checkBox_DoAutoscroll.UseVisualStyleBackColor = true;
            // 
            // button_Signals
            // 
            resources.ApplyResources(this.button_Signals, "button_Signals");
            this.button_Signals.Name = "button_Signals";
            this.button_Signals.UseVisualStyleBackColor = true;
            this.button_Signals.Click += new System.EventHandler(this.button_Signals_Click);
            // 
            // timer_Signals
            // 
            this.timer_Signals.Interval = 1000;
            this.timer_Signals.Tick += new System.EventHandler(this.timer_Signals_Tick);
            // 
            // timer_UpdateGraph
            // 
            this.timer_UpdateGraph.Interval = 1000;
            this.timer_UpdateGraph.Tick += new System.EventHandler(this.timer_UpdateGraph_Tick);
            // 
            // SignalMonitor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelSignalsActions);
            this.Controls.Add(this.panelSignalsTree);
            this.Controls.Add(this.agilentGraphControl1);
            this.Name = "SignalMonitor";
            this.panelSignalsTree.ResumeLayout(false);
            this.panelSignalsActions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion Methods 
}
}
