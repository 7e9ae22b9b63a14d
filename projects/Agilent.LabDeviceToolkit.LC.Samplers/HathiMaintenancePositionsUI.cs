/*
 * Builds the maintenance task-list screen for a sampler and its "Afraco" module. Each task is
 * picked with a No/Yes combo box, and any change rebuilds the procedure step queue in
 * InitializeProcedureSteps, which turns the choices into bit flags and adds step handlers in a
 * fixed order. Each Perform* handler drives the instrument through synchronous SendCommand calls
 * and asynchronous commands with reply callbacks, shows hint texts, and chains further work
 * through WaitForNextButtonPressed continuations until FinalizeProcedureStep ends the step. The
 * handlers share hathiDevice, which the UIInitialized handler creates, and the canClose flag,
 * which CanClose reads to decide whether the screen may close and whether to switch the Afraco
 * module out of service mode first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.TaskList;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  /// <summary>
  /// Maintenance/Positions controls for LC
  /// </summary>
  public class HathiMaintenancePositionsUI : TaskList.TaskListUI
  {
    //===================================================================
    #region - Class StepWidthItem
    /// <summary>
    /// Encapsulates a step width value shown in the step width combobox.
    /// </summary>
    private class StepWidthItem
    {
      /// <summary>
      /// Backing field for Value; only the constructor sets it.
      /// </summary>
      private double value;
      public double Value
      {
        get
        {
          return value;
        }
      }

      /// <summary>
      /// Wraps one step width so the combo box can show it through ToString while keeping the
      /// numeric value.
      /// </summary>
      public StepWidthItem( double value )
      {
        this.value = value;
      }
      /// Returns the value formatted with two decimals.
      public override string ToString()
      {
        // Always shows two decimals in the current culture, so 2.0 shows as "2.00", or "2,00" in
        // cultures that use a decimal comma.
        return string.Format( CultureInfo.CurrentCulture, "{0:0.00}", value );
      }

    }
    #endregion -
    //-------------------------------------------------------------------
    #region - Child Windows Control Initialisation
    /// <summary>
    /// Constructor.
    /// </summary>
    public HathiMaintenancePositionsUI()
    {
      // Must run first, because every later statement touches controls that it creates.
      InitializeComponent();

      Utilities.SetCorrectAutoScaleMode( this );
      DoShowHelpAutomatically = true;
      hathiDevice = null;
      // Walks taskSelectionGroupBox recursively and replaces each combo box's designer items with
      // No/Yes. stepWidthComboBox sits in instrumentControlGroupBox, so it is not touched here.
      InitializeComboBoxes( taskSelectionGroupBox );
      // With every combo at index 0 (No), no task bit is set, so this first build leaves the queue
      // empty before the base class runs.
      InitializeProcedureSteps();
      resultTableTitle = Strings.PerformedTasks;
      resultTableColumn1Caption = Strings.Task;
      // Maps a device event number to a one-shot callback;
      // HathiMaintenancePositionsUI_DeviceEventReceived invokes the callback and then drops the
      // entry.
      eventNumbersToWaitFor = new Dictionary<int, Action<IntEventArgs>>();
      DeviceEventReceived += HathiMaintenancePositionsUI_DeviceEventReceived;
      // The float literal widens to double, for example 0.1f becomes about 0.10000000149, but
      // ToString still shows it as "0.10".
      stepWidthComboBox.Items.Add( new StepWidthItem( 0.1f ) );
      stepWidthComboBox.Items.Add( new StepWidthItem( 0.2f ) );
      stepWidthComboBox.Items.Add( new StepWidthItem( 0.5 ) );
      stepWidthComboBox.Items.Add( new StepWidthItem( 1.0 ) );
      stepWidthComboBox.Items.Add( new StepWidthItem( 2.0 ) );
      stepWidthComboBox.Items.Add( new StepWidthItem( 5.0 ) );
      // Index 4 is the sixth item counted from zero after 0.1, 0.2, 0.5 and 1.0, so 2.0 is the
      // default step width.
      stepWidthComboBox.SelectedIndex = 4;
      // The device object is built in this handler, which reads Instrument.DeviceDriver and
      // ModuleUnderTest, rather than in the constructor.
      UIInitialized += HathiMaintenancePositionsUI_UIInitialized;
    }

    /// <summary>
    /// Runs once after the base UI is initialized: it creates hathiDevice, decides which panels are
    /// visible from the device's capabilities and the product level, and resizes samplerPanel to
    /// fit.
    /// </summary>
    private void HathiMaintenancePositionsUI_UIInitialized( object sender, EventArgs e )
    {
      // Unsubscribes immediately, so a repeated UIInitialized does not create a second device or
      // redo the layout.
      UIInitialized -= HathiMaintenancePositionsUI_UIInitialized;
      hathiDevice = new HathiDevice( Instrument.DeviceDriver, ModuleUnderTest );

      // afracoPanel is set visible unconditionally, so the following check is always true and
      // panel3 is shown as well.
      afracoPanel.Visible = true;
      if ( afracoPanel.Visible )
      {
        panel3.Visible = true;
      }

      // Both sampler-related panels follow HasSampler, so a device without a sampler shows only
      // the Afraco tubing choice.
      manualCleanNeedlePanel.Visible = hathiDevice.HasSampler;
      samplerPanel.Visible = hathiDevice.HasSampler;

      if ( samplerPanel.Visible )
      {
        // The diener pump choice appears only at product level 30 or higher. A hidden combo stays
        // disabled and keeps index 0, so its bit in InitializeProcedureSteps stays clear.
        dienerPumpLabel.Visible = Test.CurrentProductLevel >= 30;
        dienerPumpComboBox.Visible = dienerPumpLabel.Visible;
        dienerPumpComboBox.Enabled = dienerPumpComboBox.Visible;
      }
      // Counts ComboBox children of samplerPanel whose Visible is true, one per shown option row,
      // and uses the count to size the panel.
      int numberOfVisibleOptions = 0;
      foreach ( Control myControl in samplerPanel.Controls )
      {
        if ( myControl is ComboBox && myControl.Visible )
        {
          numberOfVisibleOptions++;
        }
      }

      // Each row after the first adds 34 pixels. For example, 4 visible combos give 46 + 3*34 + 21
      // = 169, and 3 give 46 + 2*34 + 21 = 135.
      this.samplerPanel.Height = ( 46 + ( numberOfVisibleOptions - 1 ) * 34 + 21 );
    }

    /// <summary>
    /// Dispatches a device event only if a callback is registered for its number. The callback runs
    /// before its entry is removed, so each registration fires at most once.
    /// </summary>
    private void HathiMaintenancePositionsUI_DeviceEventReceived( object sender, IntEventArgs e )
    {
      if ( eventNumbersToWaitFor.ContainsKey( e.EventNumber ) )
      {
        eventNumbersToWaitFor[e.EventNumber]( e );
        eventNumbersToWaitFor.Remove( e.EventNumber );
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      // Standard pattern: the designer's components container is disposed only on an explicit
      // Dispose, then the base class releases its own resources.
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private System.Windows.Forms.ComboBox changeTubingComboBox;
    private System.Windows.Forms.Label label2;
    /// <summary>
    /// Frame that holds the tubing change choice (changeTubingComboBox and label2).
    /// </summary>
    private BorderedPanel afracoPanel;
    private System.Windows.Forms.Button needleDownButton;
    private System.Windows.Forms.Button needleUpButton;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.ComboBox stepWidthComboBox;
    /// <summary>
    /// Frame that holds the needle and pump choices; its height is recomputed in the UIInitialized
    /// handler.
    /// </summary>
    private BorderedPanel samplerPanel;
    private System.Windows.Forms.Label changeNeedleLabel;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.ComboBox changeNeedleComboBox;
    private System.Windows.Forms.ComboBox washPumpComboBox;
    private System.Windows.Forms.Label replaceWashPumpLabel;
    private System.Windows.Forms.ComboBox drawPumpComboBox;
    private System.Windows.Forms.Label replaceDrawPumpLabel;
    private System.Windows.Forms.ComboBox dienerPumpComboBox;
    private System.Windows.Forms.Label dienerPumpLabel;
    /// <summary>
    /// Frame that holds the manual needle clean choice; shown only when the device has a sampler.
    /// </summary>
    private BorderedPanel manualCleanNeedlePanel;
    private System.Windows.Forms.ComboBox manualCleanNeedleComboBox;
    private System.Windows.Forms.Label manualCleanNeedleLabel;
    /// <summary>
    /// Designer container for non-control components; Dispose releases it.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Designer-generated layout. Controls get their text, size and position from the resource
    /// file, child controls are added to the inherited group boxes, and layout is suspended on all
    /// touched containers until the matching ResumeLayout calls at the end.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Agilent.LabDeviceToolkit.LC.Samplers.HathiMaintenancePositionsUI ) );
      changeTubingComboBox = new System.Windows.Forms.ComboBox();
      label2 = new System.Windows.Forms.Label();
      afracoPanel = new BorderedPanel();
      needleUpButton = new System.Windows.Forms.Button();
      needleDownButton = new System.Windows.Forms.Button();
      stepWidthComboBox = new System.Windows.Forms.ComboBox();
      label5 = new System.Windows.Forms.Label();
      label6 = new System.Windows.Forms.Label();
      panel3 = new System.Windows.Forms.Panel();
      samplerPanel = new BorderedPanel();
      dienerPumpComboBox = new System.Windows.Forms.ComboBox();
      dienerPumpLabel = new System.Windows.Forms.Label();
      washPumpComboBox = new System.Windows.Forms.ComboBox();
      replaceWashPumpLabel = new System.Windows.Forms.Label();
      drawPumpComboBox = new System.Windows.Forms.ComboBox();
      replaceDrawPumpLabel = new System.Windows.Forms.Label();
      changeNeedleComboBox = new System.Windows.Forms.ComboBox();
      changeNeedleLabel = new System.Windows.Forms.Label();
      manualCleanNeedlePanel = new BorderedPanel();
      manualCleanNeedleComboBox = new System.Windows.Forms.ComboBox();
      manualCleanNeedleLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).BeginInit();
      this.rightSidePanel.SuspendLayout();
      this.hintBox.SuspendLayout();
      this.hintBackgroundPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)( this.hintPictureBox ) ).BeginInit();
      this.groupBox3.SuspendLayout();
      this.procedureGroupBox.SuspendLayout();
      this.confirmationBox.SuspendLayout();
      this.confirmationPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)( this.confirmationPictureBox ) ).BeginInit();
      this.taskSelectionGroupBox.SuspendLayout();
      this.instrumentControlGroupBox.SuspendLayout();
      this.leftPanel.SuspendLayout();
      afracoPanel.SuspendLayout();
      samplerPanel.SuspendLayout();
      manualCleanNeedlePanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // hintBox
      // 
      resources.ApplyResources( this.hintBox, "hintBox" );
      // 
      // hintBackgroundPanel
      // 
      resources.ApplyResources( this.hintBackgroundPanel, "hintBackgroundPanel" );
      // 
      // hintLabel
      // 
      resources.ApplyResources( this.hintLabel, "hintLabel" );
      // 
      // hintPictureBox
      // 
      resources.ApplyResources( this.hintPictureBox, "hintPictureBox" );
      // 
      // statusBox
      // 
      resources.ApplyResources( this.statusBox, "statusBox" );
      this.statusBox.ShowCombinedModules = true;
      // 
      // StatusLabel
      // 
      resources.ApplyResources( this.StatusLabel, "StatusLabel" );
      // 
      // panel2
      // 
      resources.ApplyResources( this.panel2, "panel2" );
      // 
      // procedureGroupBox
      // 
      resources.ApplyResources( this.procedureGroupBox, "procedureGroupBox" );
      // 
      // procedureView
      // 
      resources.ApplyResources( this.procedureView, "procedureView" );
      // 
      // confirmationBox
      // 
      resources.ApplyResources( this.confirmationBox, "confirmationBox" );
      // 
      // taskSelectionGroupBox
      // 
      this.taskSelectionGroupBox.Controls.Add( manualCleanNeedlePanel );
      this.taskSelectionGroupBox.Controls.Add( samplerPanel );
      this.taskSelectionGroupBox.Controls.Add( this.panel3 );
      this.taskSelectionGroupBox.Controls.Add( afracoPanel );
      resources.ApplyResources( this.taskSelectionGroupBox, "taskSelectionGroupBox" );
      // 
      // instrumentControlGroupBox
      // 
      this.instrumentControlGroupBox.Controls.Add( this.label6 );
      this.instrumentControlGroupBox.Controls.Add( this.label5 );
      this.instrumentControlGroupBox.Controls.Add( this.stepWidthComboBox );
      this.instrumentControlGroupBox.Controls.Add( this.needleDownButton );
      this.instrumentControlGroupBox.Controls.Add( this.needleUpButton );
      resources.ApplyResources( this.instrumentControlGroupBox, "instrumentControlGroupBox" );
      // 
      // changeTubingComboBox
      // 
      this.changeTubingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.changeTubingComboBox.FormattingEnabled = true;
      this.changeTubingComboBox.Items.AddRange( new object[] {
            resources.GetString("changeTubingComboBox.Items"),
            resources.GetString("changeTubingComboBox.Items1")} );
      resources.ApplyResources( this.changeTubingComboBox, "changeTubingComboBox" );
      this.changeTubingComboBox.Name = "changeTubingComboBox";
      // 
      // label2
      // 
      resources.ApplyResources( this.label2, "label2" );
      this.label2.Name = "label2";
      // 
      // afracoPanel
      // 
      afracoPanel.BackColor = System.Drawing.Color.Transparent;
      afracoPanel.BorderPosition = BorderedPanel.BorderPositionType.All;
      afracoPanel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
      afracoPanel.Controls.Add( this.changeTubingComboBox );
      afracoPanel.Controls.Add( this.label2 );
      resources.ApplyResources( afracoPanel, "afracoPanel" );
      afracoPanel.Name = "afracoPanel";
      // 
      // needleUpButton
      // 
      resources.ApplyResources( this.needleUpButton, "needleUpButton" );
      this.needleUpButton.Name = "needleUpButton";
      this.needleUpButton.UseVisualStyleBackColor = true;
      // 
      // needleDownButton
      // 
      resources.ApplyResources( this.needleDownButton, "needleDownButton" );
      this.needleDownButton.Name = "needleDownButton";
      this.needleDownButton.UseVisualStyleBackColor = true;
      // 
      // stepWidthComboBox
      // 
      this.stepWidthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.stepWidthComboBox.FormattingEnabled = true;
      resources.ApplyResources( this.stepWidthComboBox, "stepWidthComboBox" );
      this.stepWidthComboBox.Name = "stepWidthComboBox";
      // 
      // label5
      // 
      resources.ApplyResources( this.label5, "label5" );
      this.label5.Name = "label5";
      // 
      // label6
      // 
      resources.ApplyResources( this.label6, "label6" );
      this.label6.Name = "label6";
      // 
      // panel3
      // 
      resources.ApplyResources( this.panel3, "panel3" );
      this.panel3.Name = "panel3";
      // 
      // samplerPanel
      // 
      samplerPanel.BackColor = System.Drawing.Color.Transparent;
      samplerPanel.BorderPosition = BorderedPanel.BorderPositionType.All;
      samplerPanel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
      samplerPanel.Controls.Add( this.dienerPumpComboBox );
      samplerPanel.Controls.Add( this.dienerPumpLabel );
      samplerPanel.Controls.Add( this.washPumpComboBox );
      samplerPanel.Controls.Add( this.replaceWashPumpLabel );
      samplerPanel.Controls.Add( this.drawPumpComboBox );
      samplerPanel.Controls.Add( this.replaceDrawPumpLabel );
      samplerPanel.Controls.Add( this.changeNeedleComboBox );
      samplerPanel.Controls.Add( this.changeNeedleLabel );
      resources.ApplyResources( samplerPanel, "samplerPanel" );
      samplerPanel.Name = "samplerPanel";
      // 
      // dienerPumpComboBox
      // 
      this.dienerPumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources( this.dienerPumpComboBox, "dienerPumpComboBox" );
      this.dienerPumpComboBox.FormattingEnabled = true;
      this.dienerPumpComboBox.Items.AddRange( new object[] {
            resources.GetString("dienerPumpComboBox.Items"),
            resources.GetString("dienerPumpComboBox.Items1")} );
      this.dienerPumpComboBox.Name = "dienerPumpComboBox";
      // 
      // dienerPumpLabel
      // 
      resources.ApplyResources( this.dienerPumpLabel, "dienerPumpLabel" );
      this.dienerPumpLabel.Name = "dienerPumpLabel";
      // 
      // washPumpComboBox
      // 
      this.washPumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.washPumpComboBox.FormattingEnabled = true;
      this.washPumpComboBox.Items.AddRange( new object[] {
            resources.GetString("washPumpComboBox.Items"),
            resources.GetString("washPumpComboBox.Items1")} );
      resources.ApplyResources( this.washPumpComboBox, "washPumpComboBox" );
      this.washPumpComboBox.Name = "washPumpComboBox";
      // 
      // replaceWashPumpLabel
      // 
      resources.ApplyResources( this.replaceWashPumpLabel, "replaceWashPumpLabel" );
      this.replaceWashPumpLabel.Name = "replaceWashPumpLabel";
      // 
      // drawPumpComboBox
      // 
      this.drawPumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.drawPumpComboBox.FormattingEnabled = true;
      this.drawPumpComboBox.Items.AddRange( new object[] {
            resources.GetString("drawPumpComboBox.Items"),
            resources.GetString("drawPumpComboBox.Items1")} );
      resources.ApplyResources( this.drawPumpComboBox, "drawPumpComboBox" );
      this.drawPumpComboBox.Name = "drawPumpComboBox";
      // 
      // replaceDrawPumpLabel
      // 
      resources.ApplyResources( this.replaceDrawPumpLabel, "replaceDrawPumpLabel" );
      this.replaceDrawPumpLabel.Name = "replaceDrawPumpLabel";
      // 
      // changeNeedleComboBox
      // 
      this.changeNeedleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.changeNeedleComboBox.FormattingEnabled = true;
      this.changeNeedleComboBox.Items.AddRange( new object[] {
            resources.GetString("changeNeedleComboBox.Items"),
            resources.GetString("changeNeedleComboBox.Items1")} );
      resources.ApplyResources( this.changeNeedleComboBox, "changeNeedleComboBox" );
      this.changeNeedleComboBox.Name = "changeNeedleComboBox";
      // 
      // changeNeedleLabel
      // 
      resources.ApplyResources( this.changeNeedleLabel, "changeNeedleLabel" );
      this.changeNeedleLabel.Name = "changeNeedleLabel";
      // 
      // manualCleanNeedlePanel
      // 
      manualCleanNeedlePanel.BackColor = System.Drawing.Color.Transparent;
      manualCleanNeedlePanel.BorderPosition = BorderedPanel.BorderPositionType.All;
      manualCleanNeedlePanel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
      manualCleanNeedlePanel.Controls.Add( this.manualCleanNeedleComboBox );
      manualCleanNeedlePanel.Controls.Add( this.manualCleanNeedleLabel );
      resources.ApplyResources( manualCleanNeedlePanel, "manualCleanNeedlePanel" );
      manualCleanNeedlePanel.Name = "manualCleanNeedlePanel";
      // 
      // manualCleanNeedleComboBox
      // 
      this.manualCleanNeedleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.manualCleanNeedleComboBox.FormattingEnabled = true;
      this.manualCleanNeedleComboBox.Items.AddRange( new object[] {
            resources.GetString("manualCleanNeedleComboBox.Items"),
            resources.GetString("manualCleanNeedleComboBox.Items1")} );
      resources.ApplyResources( this.manualCleanNeedleComboBox, "manualCleanNeedleComboBox" );
      this.manualCleanNeedleComboBox.Name = "manualCleanNeedleComboBox";
      // 
      // manualCleanNeedleLabel
      // 
      resources.ApplyResources( this.manualCleanNeedleLabel, "manualCleanNeedleLabel" );
      this.manualCleanNeedleLabel.Name = "manualCleanNeedleLabel";
      // 
      // HathiMaintenancePositionsUI
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Name = "HathiMaintenancePositionsUI";
      ((System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).EndInit();
      this.rightSidePanel.ResumeLayout( false );
      this.hintBox.ResumeLayout( false );
      this.hintBackgroundPanel.ResumeLayout( false );
      ((System.ComponentModel.ISupportInitialize)( this.hintPictureBox ) ).EndInit();
      this.groupBox3.ResumeLayout( false );
      this.procedureGroupBox.ResumeLayout( false );
      this.confirmationBox.ResumeLayout( false );
      this.confirmationPanel.ResumeLayout( false );
      this.confirmationPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)( this.confirmationPictureBox ) ).EndInit();
      this.taskSelectionGroupBox.ResumeLayout( false );
      this.instrumentControlGroupBox.ResumeLayout( false );
      this.instrumentControlGroupBox.PerformLayout();
      this.leftPanel.ResumeLayout( false );
      afracoPanel.ResumeLayout( false );
      afracoPanel.PerformLayout();
      samplerPanel.ResumeLayout( false );
      samplerPanel.PerformLayout();
      manualCleanNeedlePanel.ResumeLayout( false );
      manualCleanNeedlePanel.PerformLayout();
      this.ResumeLayout( false );

    }
    #endregion
    //-------------------------------------------------------------------
    #region - Procedure Steps
    private const string emfCounterNeedle = "NCNT";
    /// <summary>
    /// Counter names handed to AddEmfCounterForReset by the step handlers; InitializeProcedureSteps
    /// clears that queue on every rebuild.
    /// </summary>
    private const string emfCounterMetheringPump = "METERINGPUMP";
    private const string emfCounterDrawPumpVolume = "PEPUDP";
    private const string emfCounterWashPumpVolume = "PEPUNO";
    private const string emfCounterSeat = "SCNT";
    private const string emfCounterFCValve = "HTF_VALVE";


    /// <summary>
    /// Pending one-shot event callbacks keyed by device event number.
    /// </summary>
    private Dictionary<int, Action<IntEventArgs>> eventNumbersToWaitFor;
    /// <summary>
    /// Null until UIInitialized, or until IsDrawerAtChangeNeedlePosPresent creates it if it is
    /// still missing; the step handlers and CanClose dereference it without a check.
    /// </summary>
    HathiDevice hathiDevice;

    /// <summary>
    /// Tubing change on the Afraco module. It records the old tubing, switches to service mode,
    /// waits for the user, records the new tubing, and leaves service mode. The step fails at
    /// whichever device command is rejected.
    /// </summary>
    private void PerformChangeTubing( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      SetHintBoxProperties( Strings.HathiMaintenanceChangeTubing01, MessageBoxIcon.Information );
      e.StepData.State = ProcedureView.ViewState.Processing;
      // Synchronous query. The reply is stored as the old tubing value only when it is accepted; a
      // rejection here does not stop the step.
      LCReplyData replyData = SendCommand( hathiDevice.AfracoModule, "OBFC:TUBING?" );
      if ( replyData.IsAcceptedCommand )
      {
        AddOrSetResultValue( Strings.HathiResultValueOldTubing, replyData.Reply, string.Empty, true );
      }
      // 60000 ms is a 60 s timeout. The callback's failure branch changes UI state only inside
      // DoInvokeMethod, because UI controls must be touched on the UI thread.
      SendCommandAsynchronous( hathiDevice.AfracoModule, "OBFC:SERVICE:ON", 60000, new string[] { "38097" }, delegate ( ReplyEventArgs replyEventArgs )
       {
         replyData = replyEventArgs.ReplyData;
         // A reply without AdditionalLabDeviceData counts as a failure even when the command
         // itself was accepted.
         if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null )
         {
           FinalizeProcedureStep( e.StepData, false, false );
           DoInvokeMethod( new MethodInvoker( () =>
           {
             startButton.Enabled = true;
             // A timeout produces a generic timeout message; any other failure shows the device's
             // localized description and code.
             if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
             {
               HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
             }
             else
             {
               HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
             }
           } ) );
         }
         else
         {
           SetHintBoxProperties( Strings.HathiMaintenanceChangeTubing02, MessageBoxIcon.Information );
           e.StepData.State = ProcedureView.ViewState.None;
           // While the user works, closing is allowed. CanClose then sees "ServiceMode" in the
           // ~RDY? reply and sends OBFC:SERVICE:OFF, so closing mid-step does not leave the module
           // in service mode.
           canClose = true;
           WaitForNextButtonPressed( delegate ( object a, EventArgs b )
              {
                SetHintBoxProperties( Strings.HathiMaintenanceChangeTubing03, MessageBoxIcon.Warning );
                e.StepData.State = ProcedureView.ViewState.Processing;
                // replyData is the same captured local used by the outer callback, so each
                // callback overwrites it with the latest reply.
                replyData = SendCommand( hathiDevice.AfracoModule, "OBFC:TUBING?" );
                if ( replyData.IsAcceptedCommand )
                {
                  AddOrSetResultValue( Strings.HathiResultValueNewTubing, replyData.Reply, string.Empty, true );
                }
                SendCommandAsynchronous( hathiDevice.AfracoModule, "OBFC:SERVICE:OFF", 60000, new string[] { "38097" }, delegate ( ReplyEventArgs replyEventArgs3 )
                 {
                   replyData = replyEventArgs3.ReplyData;
                   // Leaving service mode needs only an accepted reply; unlike the service-on
                   // step, AdditionalLabDeviceData is not checked.
                   if ( !replyData.IsAcceptedCommand )
                   {
                     FinalizeProcedureStep( e.StepData, false, false );
                     DoInvokeMethod( new MethodInvoker( ()=> {
                      
                       startButton.Enabled = true;
                       if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
                       {
                         HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                       }
                       else
                       {
                         HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                       }
                     }));
                     canClose = true;
                   }
                   else
                   {
                     // canClose is set before finalizing, so the screen is closable on both
                     // outcomes of the service-off command.
                     canClose = true;
                     FinalizeProcedureStep( e.StepData, true, true );
                   }
                 } );
              } );
         }
       } );
    }

    /// <summary>
    /// Seat change on the sampler: CNON, three user steps separated by Next presses, then CNOF. The
    /// seat EMF counter is queued for reset after the second Next.
    /// </summary>
    private void PerformChangeSeat( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      SetHintBoxProperties( Strings.MosquitoMaintenanceChangeSeatStep1, MessageBoxIcon.Information );
      e.StepData.State = ProcedureView.ViewState.Processing;
      e.StepData.State = ProcedureView.ViewState.Processing;
      LCReplyData replyData;
      SendCommandAsynchronous( hathiDevice.SamplerModule, "CNON", 60000, new string[] { "34212" }, delegate ( ReplyEventArgs replyEventArgs )
      {
        replyData = replyEventArgs.ReplyData;
        // A rejected reply or missing event data fails the step unless the reply's CodeNumber is
        // 34448, which is treated like success and continues to the user steps.
        if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null )
        {
          if ( !( replyData.CodeNumber == 34448 ) )
          {
            FinalizeProcedureStep( e.StepData, false, false );
            DoInvokeMethod( new MethodInvoker( delegate
            {
              startButton.Enabled = true;
              if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
              {
                HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
              }
              else
              {
                HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
              }
            } ) );
            return;
          }
        }
        canClose = true;
        // While this hint waits, ticking the confirmation box blocks closing, through the handler
        // that sets canClose to the inverse of IsConfirmationChecked.
        IsConfirmationCheckedChanged += HathiMaintenancePositionsUI_IsConfirmationCheckedChanged;
        SetHintBoxProperties( Strings.MosquitoMaintenanceChangeSeatStep2, Strings.MosquitoMaintenanceConfirmSafetyFlapInServicePosition, MessageBoxIcon.Warning );
        e.StepData.State = ProcedureView.ViewState.None;
        WaitForNextButtonPressed( delegate
        {
          // The confirmation link is removed as soon as Next is pressed, and closing stays blocked
          // until CNOF answers.
          IsConfirmationCheckedChanged -= HathiMaintenancePositionsUI_IsConfirmationCheckedChanged;
          canClose = false;
          SetHintBoxProperties( Strings.MosquitoMaintenanceChangeSeatStep3, MessageBoxIcon.Warning );
          e.StepData.State = ProcedureView.ViewState.None;
          WaitForNextButtonPressed( delegate
           {
             // Queued here, after the user has confirmed the seat step, so the counter is reset
             // only once the step has passed this point.
             AddEmfCounterForReset( hathiDevice.SamplerModule, emfCounterSeat );
             SetHintBoxProperties( Strings.MosquitoMaintenanceChangeSeatStep4, Strings.MosquitoMaintenanceConfirmSafetyFlapInNormalPosition, MessageBoxIcon.Warning );
             e.StepData.State = ProcedureView.ViewState.None;
             WaitForNextButtonPressed( delegate
              {
                SetHintBoxProperties( Strings.MosquitoMaintenanceChangeSeatStep5, MessageBoxIcon.Information );
                e.StepData.State = ProcedureView.ViewState.Processing;
                SendCommandAsynchronous( hathiDevice.SamplerModule, "CNOF", 60000, new string[] { "34212" }, delegate ( ReplyEventArgs replyEventArgs2 )
                {
                  replyData = replyEventArgs2.ReplyData;
                  // canClose stays false on both outcomes of CNOF.
                  canClose = false;
                  if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null )
                  {
                    FinalizeProcedureStep( e.StepData, false, false );
                    DoInvokeMethod( new MethodInvoker( delegate
                    {
                      startButton.Enabled = true;
                      if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
                      {
                        HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                      }
                      else
                      {
                        HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                      }
                    } ) );
                  }
                  else
                  {
                    FinalizeProcedureStep( e.StepData, true, true );
                  }
                } );
              } );
           } );
        } );

      } );

    }


    /// <summary>
    /// Creates hathiDevice lazily if needed, then reports whether a drawer is present at the
    /// right-hand position, which the manual cleaning loop must see empty.
    /// </summary>
    private bool IsDrawerAtChangeNeedlePosPresent()
    {
      if ( hathiDevice == null )
      {
        hathiDevice = new HathiDevice( Instrument.DeviceDriver, ModuleUnderTest );
      }
      return hathiDevice.IsDrawerPresent( HathiDevice.DrawerPosition.Right );
    }
    /// <summary>
    /// Closing is allowed only while the confirmation box is unticked.
    /// </summary>
    private void HathiMaintenancePositionsUI_IsConfirmationCheckedChanged( object sender, EventArgs e )
    {
      canClose = !IsConfirmationChecked;
    }

    /// <summary>
    /// Needle change. It moves the needle arm to waste synchronously, asks the user to purge the
    /// needle tubing, sets SERVICE:TUBING 0 and drives the needle to service, waits for removal,
    /// then restores SERVICE:TUBING 1 and homes the needle.
    /// </summary>
    private void PerformChangeNeedle( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      SetHintBoxProperties( Strings.HathiMaintenancePleaseWaitMoveNeedleToWastePos, MessageBoxIcon.Information );
      e.StepData.State = ProcedureView.ViewState.Processing;
      // A synchronous call, so the UI waits here for the arm move before any hint changes.
      LCReplyData replyData = hathiDevice.MoveArmToWastePosition( HathiDevice.Tool.Needle, HathiDevice.ModuleKind.Sampler );
      if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null )
      {
        FinalizeProcedureStep( e.StepData, false, false );
        DoInvokeMethod( new MethodInvoker( () =>
        {
          startButton.Enabled = true;
          if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
          {
            HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
          }
          else
          {
            HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
          }
        } ) );
      }
      else
      {
        SetHintBoxProperties( Strings.HathiMPosChangeNeedlePurgeNeedleTubing, Strings.HathiMPosTheNeedleTubingIsEmpty, MessageBoxIcon.Warning, HelpItems.HathiEjectLiquidFromNeedleTubing );
        e.StepData.State = ProcedureView.ViewState.None;
        // The user may close the screen while purging the tubing, before the needle moves to
        // service.
        canClose = true;
        WaitForNextButtonPressed( delegate
         {
           SendCommand( hathiDevice.SamplerModule, "SERVICE:TUBING 0" );
           SendCommandAsynchronous( hathiDevice.SamplerModule, "SERVICE:NEEDLE:TO:SERVICE", 60000, new string[] { "33197" }, delegate ( ReplyEventArgs replyEventArgs )
            {
              replyData = replyEventArgs.ReplyData;
              if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null )
              {
                // Restores SERVICE:TUBING 1 before failing, so a failed move does not leave the
                // setting sent just before it in place.
                SendCommand( hathiDevice.SamplerModule, "SERVICE:TUBING 1" );
                FinalizeProcedureStep( e.StepData, false, false );
                DoInvokeMethod( new MethodInvoker( () =>
                  {
                    startButton.Enabled = true;
                    if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
                    {
                      HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                    }
                    else
                    {
                      HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                    }
                  } ) );
              }
              else
              {
                SetHintBoxProperties( Strings.HathiMaintenanceChangeNeedleStep02, MessageBoxIcon.Information, HelpItems.HathiRemoveNeedle );
                e.StepData.State = ProcedureView.ViewState.None;
                // Closing is blocked while the needle sits in the service position.
                canClose = false;
                WaitForNextButtonPressed( delegate
                 {
                   SetHintBoxProperties( Strings.HathiMaintenanceChangeNeedleStep03, MessageBoxIcon.Warning , null);
                   e.StepData.State = ProcedureView.ViewState.Processing;
                   SendCommand( hathiDevice.SamplerModule, "SERVICE:TUBING 1" );
                   // Homing gets 120000 ms (120 s), twice the other moves; only acceptance of the
                   // reply is checked.
                   SendCommandAsynchronous( hathiDevice.SamplerModule, "SERVICE:NEEDLE:TO:HOME", 120000, new string[] { "33197" }, delegate ( ReplyEventArgs replyEventArgs3 )
                    {
                      replyData = replyEventArgs3.ReplyData;
                      if ( !replyData.IsAcceptedCommand )
                      {
                        FinalizeProcedureStep( e.StepData, false, false );
                        DoInvokeMethod( new MethodInvoker( () =>
                          {
                            startButton.Enabled = true;
                            if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
                            {
                              HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                            }
                            else
                            {
                              HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                            }
                          } ) );
                        canClose = true;
                      }
                      else
                      {
                        canClose = true;
                        FinalizeProcedureStep( e.StepData, true, true );
                      }
                    } );
                 } );
              }
            } );
         } );
      }
    }

    /// <summary>
    /// Shows the auto-clean dialog modally on the UI thread, wired to the instrument driver and the
    /// sampler module. It then clears the hint and disposes the dialog after detaching its device
    /// reference.
    /// </summary>
    private void PerformPrepareSampler( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      SetHintBoxProperties( Strings.HathiManualNeedleCleanPrepareSamplerHint, MessageBoxIcon.Information, null );
      e.StepData.State = ProcedureView.ViewState.None;

      DoInvokeMethod( new MethodInvoker( () =>
      {
        HathiAutoCleanDialog dialog = new HathiAutoCleanDialog();
        dialog.AutoCleanControl.Instrument = Instrument.DeviceDriver;
        dialog.AutoCleanControl.Item = hathiDevice.SamplerModule;
        dialog.ShowDialog( this );
        SetHintBoxProperties( string.Empty, MessageBoxIcon.Information, null );
        dialog.AutoCleanControl.HathiDevice = null;
        dialog.Dispose();
      } ) );

      // The step is always finalized as successful; nothing from the dialog is evaluated.
      FinalizeProcedureStep( e.StepData, true, true );
    }

    /// <summary>
    /// Manual needle cleaning: consent prompt, synchronous homing, the right drawer must be
    /// removed, then the needle moves through service positions 0, 2 and 3 with user prompts
    /// between them, and finally homes. Cancel at any prompt marks the step Skipped; any device
    /// failure finalizes it as failed.
    /// </summary>
    private void PerformManualCleanNeedle( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      DialogResult dialogResult;
      // Cancel here only marks the step Skipped; no device command has been sent yet.
      dialogResult = MessageBox.Show( this, Strings.HathiManualNeedleCleaningRequirements, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OKCancel, MessageBoxIcon.Information );
      if ( dialogResult == DialogResult.Cancel )
      {
        e.StepData.State = ProcedureView.ViewState.Skipped;
      }
      else
      {
        SetHintBoxProperties( Strings.HathiMaintenancePleaseWaitMoveNeedleToHomePos, MessageBoxIcon.Information );
        e.StepData.State = ProcedureView.ViewState.Processing;
        // Closing is blocked just for the synchronous homing call.
        canClose = false;
        LCReplyData replyData = hathiDevice.MoveArmToHomePosition();
        canClose = true;
        if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null )
        {
          FinalizeProcedureStep( e.StepData, false, false );
          DoInvokeMethod( new MethodInvoker( () =>
          {
            startButton.Enabled = true;
            // Unlike the other handlers, missing event data here also gets the timeout message.
            if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout || replyData.AdditionalLabDeviceData == null )
            {
              HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
            }
            else
            {
              HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
            }
          } ) );
        }
        else
        {
          SetHintBoxProperties( Strings.HathiMaintenanceEnsureNeedleAreaIsEmpty, MessageBoxIcon.Information );
          dialogResult = MessageBox.Show( this, Strings.HathiMaintenanceManualNeedleCleaningHints, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OKCancel, MessageBoxIcon.Information );
          // Repeats while the right drawer is still detected and the user has not cancelled,
          // re-querying the drawer each time. If no drawer is present, the loop never runs and the
          // answer from the hints dialog alone decides.
          while ( IsDrawerAtChangeNeedlePosPresent() && !( dialogResult == DialogResult.Cancel ) )
          {
            DoInvokeMethod( new MethodInvoker( () =>
            {
              dialogResult = MessageBox.Show( this, Strings.HathiMaintenanceRemoveRightDrawer, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning );
            } ) );
          }
          if ( dialogResult == DialogResult.Cancel )
          {
            canClose = true;
            e.StepData.State = ProcedureView.ViewState.Skipped;
          }
          else
          {
            e.StepData.State = ProcedureView.ViewState.None;
            SetHintBoxProperties( Strings.HathiMaintenancePleaseWaitMoveNeedleToManualCleanPos, string.Empty, MessageBoxIcon.Warning, null );
            canClose = false;
            // All three event codes are passed for this move, and the reply's event code then
            // decides between success and failure.
            SendCommandAsynchronous( hathiDevice.SamplerModule, "SERVICE:NEEDLE:TO:SERVICE 0", 60000, new string[] { "33197", "33198", "33199" }, replyEventArgs =>
            {
              replyData = replyEventArgs.ReplyData;
              // The as-cast gives null when the additional data is not LCEventData, and that null
              // is treated as a failure below.
              LCEventData eventData = replyData.AdditionalLabDeviceData == null ? null : replyData.AdditionalLabDeviceData as LCEventData;
              // Only an accepted reply carrying an LCEventData whose code is neither 33199 nor
              // 33198 continues. For example, an event code of 33197 goes on to the next stage,
              // while 33198 fails the step.
              if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null || eventData == null || eventData.CodeNumber == 33199 || eventData.CodeNumber == 33198 )
              {
                FinalizeProcedureStep( e.StepData, false, false );
                DoInvokeMethod( new MethodInvoker( () =>
                  {
                    if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout )
                    {
                      HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                    }
                    else
                    {
                      // Picks which code to report: the reply's own code if the command was
                      // rejected, otherwise the code of the event that signalled failure.
                      if ( !replyData.IsAcceptedCommand )
                      {
                        HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                      }
                      else
                      {
                        HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, eventData.CodeDescriptionLocalized, eventData.Code ) );
                      }
                    }
                    canClose = true;
                  } ) );
              }
              else
              {
                SetHintBoxProperties( string.Empty, string.Empty, MessageBoxIcon.Information, null );
                DoInvokeMethod( new MethodInvoker( delegate
                {
                  // The rest of this stage runs inside DoInvokeMethod, so the synchronous
                  // position-2 command below is issued from the UI thread.
                  dialogResult = MessageBox.Show( this, Strings.HathiMaintenanceNeedleInjuryWarning, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                  if ( dialogResult == DialogResult.Cancel )
                  {
                    canClose = true;
                    e.StepData.State = ProcedureView.ViewState.Skipped;
                  }
                  else
                  {
                    // Synchronous move to service position 2 with a 60 s timeout and the same
                    // success rule as position 0.
                    LCReplyData replyData2 = SendCommand( hathiDevice.SamplerModule, "SERVICE:NEEDLE:TO:SERVICE 2", 60000, new string[] { "33197", "33198", "33199" } );
                    LCEventData eventData2 = ( replyData2.AdditionalLabDeviceData == null ) ? null : ( replyData2.AdditionalLabDeviceData as LCEventData );
                    if ( !replyData2.IsAcceptedCommand || replyData2.AdditionalLabDeviceData == null || eventData2 == null || eventData2.CodeNumber == 33199 || eventData2.CodeNumber == 33198 )
                    {
                      FinalizeProcedureStep( e.StepData, false, false );
                      DoInvokeMethod( new MethodInvoker( () =>
                      {
                        if ( replyData2.Type == LCReplyData.ReplyType.ReplyTimeout || eventData2 == null )
                        {
                          HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                        }
                        else
                        {
                          if ( !replyData2.IsAcceptedCommand )
                          {
                            HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData2.CodeDescriptionLocalized, replyData2.Code ) );
                          }
                          else
                          {
                            HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, eventData2.CodeDescriptionLocalized, eventData2.Code ) );
                          }
                        }
                        canClose = true;
                      } ) );
                    }
                    else
                    {
                      // The user must confirm the beaker is in place; Cancel marks the step
                      // Skipped while the needle stays in the service position.
                      dialogResult = MessageBox.Show( this, Strings.HathiManualNeedleCleanPlaceBeakerBelowNeedle, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OKCancel, MessageBoxIcon.Information );
                      if ( dialogResult == DialogResult.Cancel )
                      {
                        canClose = true;
                        e.StepData.State = ProcedureView.ViewState.Skipped;
                      }
                      else
                      {
                        SetHintBoxProperties( Strings.HathiMaintenanceManualCleanNeedleLowerPartHint, MessageBoxIcon.Information, null );
                        e.StepData.State = ProcedureView.ViewState.None;
                        WaitForNextButtonPressed( delegate ( object a, EventArgs b )
                        {
                          // The warning is informational: the position-3 move follows once it is
                          // closed, whatever its result.
                          dialogResult = MessageBox.Show( this, Strings.HathiMaintenanceNeedleInjuryWarning, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                          SendCommandAsynchronous( hathiDevice.SamplerModule, "SERVICE:NEEDLE:TO:SERVICE 3", 60000, new string[] { "33197", "33198", "33199" }, delegate ( ReplyEventArgs replyEventArgs2 )
                          {
                            replyData = replyEventArgs2.ReplyData;
                            eventData = replyData.AdditionalLabDeviceData == null ? null : replyData.AdditionalLabDeviceData as LCEventData;
                            if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null || eventData == null || eventData.CodeNumber == 33199 || eventData.CodeNumber == 33198 )
                            {
                              FinalizeProcedureStep( e.StepData, false, false );
                              DoInvokeMethod( new MethodInvoker( () =>
                              {
                                if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout || eventData == null )
                                {
                                  HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                                }
                                else
                                {
                                  if ( !replyData.IsAcceptedCommand )
                                  {
                                    HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                                  }
                                  else
                                  {
                                    HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, eventData.CodeDescriptionLocalized, eventData.Code ) );
                                  }
                                }
                                canClose = true;
                              } ) );
                            }
                            else
                            {
                              SetHintBoxProperties( Strings.HathiMaintenanceManualCleanNeedleUpperPartHint, MessageBoxIcon.Information, null );
                              e.StepData.State = ProcedureView.ViewState.None;
                              WaitForNextButtonPressed( delegate ( object d, EventArgs i )
                              {
                                SetHintBoxProperties( Strings.HathiMaintenanceCleanNeedleFinalStep, MessageBoxIcon.Warning );
                                e.StepData.State = ProcedureView.ViewState.Processing;
                                // Final homing with a 120 s timeout, judged by the same event-code
                                // rule as the service moves.
                                SendCommandAsynchronous( hathiDevice.SamplerModule, "SERVICE:NEEDLE:TO:HOME", 120000, new string[] { "33197", "33198", "33199" }, delegate ( ReplyEventArgs replyEventArgs3 )
                                 {
                                   replyData = replyEventArgs3.ReplyData;
                                   eventData = replyData.AdditionalLabDeviceData == null ? null : replyData.AdditionalLabDeviceData as LCEventData;
                                   if ( !replyData.IsAcceptedCommand || replyData.AdditionalLabDeviceData == null || eventData == null || eventData.CodeNumber == 33199 || eventData.CodeNumber == 33198 )
                                   {
                                     FinalizeProcedureStep( e.StepData, false, false );
                                     DoInvokeMethod( new MethodInvoker( () =>
                                     {
                                       startButton.Enabled = true;
                                       if ( replyData.Type == LCReplyData.ReplyType.ReplyTimeout || eventData == null )
                                       {
                                         HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessage, Strings.ErrorTimeout ) );
                                       }
                                       else
                                       {
                                         if ( !replyData.IsAcceptedCommand )
                                         {
                                           HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code ) );
                                         }
                                         else
                                         {
                                           HandleError( e.StepData, string.Format( Strings.StatusErrorWithMessageAndErrorCode, eventData.CodeDescriptionLocalized, eventData.Code ) );
                                         }
                                       }
                                     } ) );
                                     canClose = true;
                                   }
                                   else
                                   {
                                     // Closing is re-enabled only when homing succeeds or fails;
                                     // the Skipped branches above also set it.
                                     canClose = true;
                                     FinalizeProcedureStep( e.StepData, true, true );
                                   }
                                 } );
                              } );
                            }
                          } );
                        } );
                      }
                    }
                  }
                } ) );
              }
            } );
          }
        }
      }
    }

    /// <summary>
    /// Metering pump replacement is a single manual step. The hint shows on the UI thread and
    /// closing is blocked until Next; the press queues the metering pump counter for reset and
    /// finalizes the step.
    /// </summary>
    private void PerformReplaceMeteringPump( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      // Returns without scheduling UI work once the control is being disposed.
      if ( Disposing )
        return;
      DoInvokeMethod( new MethodInvoker( () =>
      {
        SetHintBoxProperties( Strings.HathiMaintenanceReplaceDienerPumpHint, MessageBoxIcon.Information );
        e.StepData.State = ProcedureView.ViewState.None;
        canClose = false;
        WaitForNextButtonPressed( ( object a, EventArgs b ) =>
         {
           AddEmfCounterForReset( hathiDevice.SamplerModule, emfCounterMetheringPump );
           FinalizeProcedureStep( e.StepData, true, true );
           canClose = true;
         } );
      } ) );
    }

    /// <summary>
    /// Same flow as the metering pump step, but queues the draw pump volume counter for reset.
    /// </summary>
    private void PerformReplaceDrawPump( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      if ( Disposing )
        return;
      DoInvokeMethod( new MethodInvoker( () =>
      {
        SetHintBoxProperties( Strings.HathiMaintenanceReplaceDrawPumpHint, MessageBoxIcon.Information );
        e.StepData.State = ProcedureView.ViewState.None;
        canClose = false;
        WaitForNextButtonPressed( ( object a, EventArgs b ) =>
        {
          AddEmfCounterForReset( hathiDevice.SamplerModule, emfCounterDrawPumpVolume );
          FinalizeProcedureStep( e.StepData, true, true );
          canClose = true;
        } );
      } ) );
    }

    /// <summary>
    /// Same flow as the metering pump step, but queues the wash pump volume counter for reset.
    /// </summary>
    private void PerformReplaceWashPump( object sender, TaskListProcedureStepData.ProcedureEventArgs e )
    {
      if ( Disposing )
        return;
      DoInvokeMethod( new MethodInvoker( () =>
      {
        SetHintBoxProperties( Strings.HathiMaintenanceReplaceWashPumpHint, MessageBoxIcon.Information );
        e.StepData.State = ProcedureView.ViewState.None;
        canClose = false;
        WaitForNextButtonPressed( ( object a, EventArgs b ) =>
        {
          AddEmfCounterForReset( hathiDevice.SamplerModule, emfCounterWashPumpVolume );
          FinalizeProcedureStep( e.StepData, true, true );
          canClose = true;
        } );
      } ) );
    }

    /// <summary>
    /// Initializes all comboboxes in the control tree below the given parent.
    /// </summary>
    /// <param name="parent">The parent control of the control tree.</param>
    private void InitializeComboBoxes( Control parent )
    {
      // Recurses only into controls that are not combo boxes. For example, taskSelectionGroupBox
      // leads to afracoPanel, which leads to changeTubingComboBox.
      foreach ( Control childControl in parent.Controls )
      {
        if ( childControl is ComboBox )
        {
          InitializeComboBox( childControl as ComboBox );
        }
        else
        {
          InitializeComboBoxes( childControl );
        }
      }
    }

    /// <summary>
    /// Initializes one combobox by pre-filling it with the default values, setting the selected index to zero and hooking up the selected index change event.
    /// </summary>
    /// <param name="comboBox">The combobox to initialize.</param>
    private void InitializeComboBox( ComboBox comboBox )
    {
      // Replaces the designer items so that index 0 always means No and 1 means Yes, which
      // InitializeProcedureSteps relies on.
      comboBox.Items.Clear();
      comboBox.Items.Add( Strings.No );
      comboBox.Items.Add( Strings.Yes );
      // The index is set before the handler is attached, so initialization itself does not trigger
      // a rebuild of the queue.
      comboBox.SelectedIndex = 0;
      comboBox.SelectedIndexChanged += new EventHandler( comboBox_SelectedIndexChanged );
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event of all comboboxes, which are initialized by calling <see cref="InitializeComboBox" />.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The data of the event.</param>
    private void comboBox_SelectedIndexChanged( object sender, EventArgs e )
    {
      // None of the cases does any work, so every selection change ends in the full rebuild below.
      switch ( ( sender as ComboBox ).Name )
      {
        case "changeNeedleComboBox":
          break;
        case "changePistonComboBox":

          break;
        case "changeGripperComboBox":

          break;
      }
      // Updates the visible state of all controls and the procedure step queue.
      InitializeProcedureSteps();
    }
    #endregion
    //-------------------------------------------------------------------
    #region - Public methods

    /// <summary>
    /// Indicates whether the control can be closed or not.
    /// </summary>
    /// <returns>True if the control can be closed. Otherwise False.</returns>
    public override bool CanClose()
    {
      // With canClose set, it asks the Afraco module for its ready state with a 1000 ms timeout.
      // If the reply contains "ServiceMode", it switches service off before allowing the close.
      if ( canClose )
      {
        LCReplyData replyServiceMode = SendCommand( hathiDevice.AfracoModule, "~RDY?", 1000 );
        if ( replyServiceMode != null && replyServiceMode.IsAcceptedCommand && replyServiceMode.Reply.Contains( "ServiceMode" ) )
        {
          SendCommand( hathiDevice.AfracoModule, "OBFC:SERVICE:OFF" );
        }
        return true;
      }
      // Otherwise, if GetStepsByCriteria finds steps labelled CanBeSkipped from the current step's
      // index (only the tubing step gets this label), it shows them in an editor dialog and
      // refuses this close attempt.
      if ( procedureSteps.CurrentStep != null &&
        procedureSteps.GetStepsByCriteria( procedureSteps.CurrentStep.Index, "CanBeSkipped", ProcedureView.ViewState.Unspecified ).Count > 0 )
      {
        List<TaskListProcedureStepData> stepsToShow = procedureSteps.GetStepsByCriteria( procedureSteps.CurrentStep.Index, "CanBeSkipped", ProcedureView.ViewState.Unspecified );
        ProcedureStepsEditorDialog stepEditor = new ProcedureStepsEditorDialog( stepsToShow );
        stepEditor.Caption = Strings.MaintenancePositionsProcedureStepsCaption;
        stepEditor.Hint = Strings.MaintenancePositionsProcedureStepsHint;
        stepEditor.ShowDialog( this );
        stepEditor.Dispose();
        return false;
      }
      // With no skippable steps, the base class decides.
      return base.CanClose();
    }


    /// <summary>
    /// Method used to create the procedure steps of the current configuration.
    /// </summary>
    protected override void InitializeProcedureSteps()
    {
      // Rebuilds the queue from scratch: it disables Start, clears the hint, the steps, the result
      // values and the queued EMF counters, then encodes each Yes as a bit: needle 1, diener pump
      // 2, tubing 4, draw pump 8, wash pump 16, manual clean 32.
      int selection;
      startButton.Enabled = false;
      SetHintBoxProperties( String.Empty, MessageBoxIcon.None );
      procedureSteps.Clear();
      resultValues.Clear();
      emfCountersForReset.Clear();

      // Only index 0 counts as No. For example, needle Yes and wash pump Yes give 1 + 16 = 17.
      selection = ( changeNeedleComboBox.SelectedIndex == 0 ? 0 : 1 );
      selection += dienerPumpComboBox.SelectedIndex == 0 ? 0 : 2;
      selection += changeTubingComboBox.SelectedIndex == 0 ? 0 : 4;
      selection += drawPumpComboBox.SelectedIndex == 0 ? 0 : 8;
      selection += washPumpComboBox.SelectedIndex == 0 ? 0 : 16;
      selection += manualCleanNeedleComboBox.SelectedIndex == 0 ? 0 : 32;

      bool anyPumpIsMarkedForReplace = false;
      bool samplerAssemblyMarkedForReplace = false;

      // Steps are added in the order needle, diener, draw, wash, then tubing, even though tubing
      // has bit 4. Selection 17 gives ChangeNeedle, ReplaceWashPump and then the EMF reset step.
      if ( ( selection & 0x1 ) == 0x1 )
      {
        procedureSteps.AddStep( Strings.HathiMaintenanceChangeNeedle, Strings.HathiMaintenanceChangeNeedleStep01, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformChangeNeedle ) );
        samplerAssemblyMarkedForReplace = true;
      }
      if ( ( selection & 0x2 ) == 0x2 )
      {
        procedureSteps.AddStep( Strings.HathiMaintenanceReplaceDienerPump, Strings.HathiMaintenanceReplaceDienerPumpHint, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformReplaceMeteringPump ) );
        anyPumpIsMarkedForReplace = true;
        samplerAssemblyMarkedForReplace = true;
      }
      if ( ( selection & 0x8 ) == 0x8 )
      {
        procedureSteps.AddStep( Strings.HathiMaintenanceReplaceDrawPump, Strings.HathiMaintenanceReplaceDrawPumpHint, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformReplaceDrawPump ) );
        anyPumpIsMarkedForReplace = true;
        samplerAssemblyMarkedForReplace = true;
      }
      if ( ( selection & 0x10 ) == 0x10 )
      {
        procedureSteps.AddStep( Strings.HathiMaintenanceReplaceWashPump, Strings.HathiMaintenanceReplaceWashPumpHint, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformReplaceWashPump ) );
        anyPumpIsMarkedForReplace = true;
        samplerAssemblyMarkedForReplace = true;
      }
      if ( ( selection & 0x4 ) == 0x4 )
      {
        TaskListProcedureStepData step1 = procedureSteps.AddStep( Strings.HathiMaintenanceChangeTubing, Strings.HathiMaintenanceChangeTubing01, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformChangeTubing ) );
        // The label lets CanClose offer this step in the skip editor while the procedure is
        // running.
        step1.Labels.Add( "CanBeSkipped" );
      }

      // The EMF reset step is added once, after all replacements, and only when at least one pump
      // was chosen.
      if ( procedureSteps.IsAnyStepPending && anyPumpIsMarkedForReplace )
      {
        procedureSteps.AddStep( Strings.HoudiniMaintenanceResetEMFCounters, string.Empty, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformResetEMFCounters ) );
      }
      // Clearing the flag means only the manual clean choice decides whether PrepareSampler is
      // added. For example, selection 36 (tubing + manual clean) gives ChangeTubing,
      // ManualCleanNeedle and PrepareSampler, with no reset step.
      samplerAssemblyMarkedForReplace = false;
      if ( ( selection & 0x20 ) == 0x20 )
      {
        procedureSteps.AddStep( Strings.HathiMaintenanceManualCleanNeedle, string.Empty, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformManualCleanNeedle ) );
        samplerAssemblyMarkedForReplace = true;
      }

      if ( samplerAssemblyMarkedForReplace )
      {
        procedureSteps.AddStep( Strings.HathiMaintenancePrepareSampler, string.Empty, new EventHandler<TaskListProcedureStepData.ProcedureEventArgs>( PerformPrepareSampler ) );
      }

      // Runs after the queue is complete, so the base class sees the final step list.
      base.InitializeProcedureSteps();
    }
  }
  #endregion
}
