/*
 * Runs a guided maintenance wizard for a sampler. Three No/Yes task boxes choose which procedures
 * run. InitializeProcedureSteps turns that choice into an ordered step list, and each step method
 * leads the user through hint texts while it sends device commands. Inside a step, asynchronous
 * command replies and Next-button waits are chained as nested callbacks, so the nesting depth is
 * the order of the procedure; a failed reply finalizes the step as failed and reports the error.
 * The inherited canClose flag changes along the way and decides whether CanClose runs its closing
 * command sequence or offers to skip the remaining steps.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Windows.Forms;

  using Agilent.LabDeviceToolkit.IO;
  using Agilent.LabDeviceToolkit.LC.TaskList;
  using Agilent.LabDeviceToolkit.UIControls2;

  /// <summary>
  /// Relies on state inherited from TaskListUI: procedureSteps, startButton, canClose, helpContent,
  /// resultValues and emfCountersForReset are all used here but not declared in this class.
  /// </summary>
  public class MosquitoMaintenancePositionsUI : TaskListUI
  {
    /// <summary>
    /// Counter name that the needle steps pass to AddEmfCounterForReset. The seat and metering
    /// names below are queued the same way by their own steps, and the queue is cleared whenever
    /// the step list is rebuilt.
    /// </summary>
    private const string emfCounterNeedle = "NCNT";
    private const string emfCounterSeat = "SCNT";
    private const string emfCounterMeteringWearout = "METER";

    /// <summary>
    /// Chooses which texts and pictures GetHelpContent puts into the help panel. The CN entries
    /// follow the order in which PerformChangeNeedleLoopAndSeat shows them; the last two are used
    /// by the gripper step and the metering seal step.
    /// </summary>
    private enum HelpTopic
    {
      CN1RemoveSafetyFlap,
      CN2RemoveLoopAndNeedle,
      CN3ReplaceTheSeat,
      CN4InsertNewNeedle,
      CN5InstallLoop,
      CN6AlignNeedleTip,
      CN7MoveWashPortInNormalPosition,
      CN8CloseSafetyFlap,
      ChangeGripper,
      ChangeMeteringSealAndPiston
    }

    /// <summary>
    /// Wraps one step width so the step width combo box can display it with two decimals, while the
    /// needle buttons read the exact double back through Value.
    /// </summary>
    private class StepWidthItem
    {
      private double value;

      public double Value
      {
        get
        {
          return this.value;
        }
      }

      public StepWidthItem(double value)
      {
        this.value = value;
      }

      /// <summary>
      /// Uses the current culture because this text is only shown in the combo box. 0.5 appears as
      /// "0.50", or as "0,50" under a culture with a comma decimal separator. The device command
      /// strings format Value separately with the invariant culture.
      /// </summary>
      public override string ToString()
      {
        return String.Format(CultureInfo.CurrentCulture,
                             "{0:0.00}",
                             this.value);
      }
    }

    /// <summary>
    /// Maps a device event number to a one-shot callback. The DeviceEventReceived handler runs the
    /// callback for a matching event and then removes the entry, so each registration fires at most
    /// once.
    /// </summary>
    private Dictionary<int, Action<IntEventArgs>> eventNumbersToWaitFor;
    /// <summary>
    /// Set only by PerformShowHintAndResetEMFCounters. CanClose then shows the system pressure test
    /// hint, so the hint appears only after a run that reached the counter reset step.
    /// </summary>
    private bool showRunSystemPressureTest;

    /// <summary>
    /// Controls created by the designer. The three task combo boxes get their No/Yes items again
    /// from InitializeComboBoxes, which replaces the items loaded from resources in
    /// InitializeComponent.
    /// </summary>
    private ComboBox changeGripperComboBox;
    private Label label3;
    private ComboBox changeMeteringSealComboBox;
    private Label label2;
    private ComboBox changeNeedleComboBox;
    private Label label9;
    private BorderedPanel borderedPanel1;
    private Button needleDownButton;
    private Button needleUpButton;
    private Label label6;
    private Label label5;
    private ComboBox stepWidthComboBox;
    private Label needleWarningLabel;
    private ErrorProvider warningProvider;
    /// <summary>
    /// Container for designer components such as warningProvider. Dispose releases it together with
    /// the control.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public MosquitoMaintenancePositionsUI()
    {
      // The font is set before InitializeComponent so the child controls created there inherit the
      // message box font as their ambient font.
      this.Font = SystemFonts.MessageBoxFont;
      InitializeComponent();

      Utilities.SetCorrectAutoScaleMode(this);

      // Places the status label to the left of the status box using its current width, then
      // stretches it to span the gap between the start button and the status box. The resize
      // handler below keeps that layout up to date.
      this.StatusLabel.Left = this.statusBox.Left - this.StatusLabel.Width - 3;
      this.StatusLabel.Width = this.statusBox.Left - this.startButton.Right - 3;
      // Width is computed first, so Left comes from the new width. Example: startButton.Right 100
      // and statusBox.Left 400 give width 297 and Left 100, so the label runs from the start
      // button to 3 pixels short of the status box.
      this.Resize += delegate(object a, EventArgs b)
      {
        this.StatusLabel.Width = this.statusBox.Left - this.startButton.Right - 3;
        this.StatusLabel.Left = this.statusBox.Left - this.StatusLabel.Width - 3;
      };

      this.DoShowHelpAutomatically = true;

      // Cleared here so a new wizard never shows the pressure test hint until the reset step has
      // run.
      this.showRunSystemPressureTest = false;

      // Must run before InitializeProcedureSteps, which reads SelectedIndex of the task boxes. It
      // also attaches the shared rebuild handler before the gripper-specific handler further down.
      // On a gripper change the step list is therefore rebuilt first and the firmware check runs
      // second.
      this.InitializeComboBoxes(this.taskSelectionGroupBox);
      // With every task box at index 0 (No) this adds no steps, so the wizard opens with an empty
      // procedure.
      this.InitializeProcedureSteps();

      // Captions for the inherited result table, which lists the performed tasks.
      this.resultTableTitle = Strings.PerformedTasks;
      this.resultTableColumn1Caption = Strings.Task;

      // The dictionary is created before the handler is subscribed, so an incoming device event
      // never finds it null.
      this.eventNumbersToWaitFor = new Dictionary<int, Action<IntEventArgs>>();
      this.DeviceEventReceived += MosquitoMaintenancePositionsUI_DeviceEventReceived;

      // The warning text is shown both as the label text and, through the warning provider, as the
      // tooltip of the icon placed at the label's left edge.
      this.needleWarningLabel.Text = Strings.MosquitoMPosNeedleBentWarning;

      this.warningProvider.SetIconAlignment(this.needleWarningLabel, ErrorIconAlignment.MiddleLeft);
      this.warningProvider.SetError(this.needleWarningLabel, this.needleWarningLabel.Text);

      // Step widths offered for moving the needle. The float literals 0.1F and 0.2F are widened to
      // double and still display and format as 0.10 and 0.20 at two decimals.
      this.stepWidthComboBox.Items.Add(new StepWidthItem(0.1F));
      this.stepWidthComboBox.Items.Add(new StepWidthItem(0.2F));
      this.stepWidthComboBox.Items.Add(new StepWidthItem(0.5D));
      this.stepWidthComboBox.Items.Add(new StepWidthItem(1.0D));
      this.stepWidthComboBox.Items.Add(new StepWidthItem(2.0D));
      this.stepWidthComboBox.Items.Add(new StepWidthItem(5.0D));
      // Index 4 selects 2.0 as the starting step width. The DropDownList style keeps an item
      // selected from here on, which the casts in the button handlers rely on.
      this.stepWidthComboBox.SelectedIndex = 4;

      // The up button sends CNMR with a negative width. With 2.00 selected the command is "CNMR
      // -2.00". The invariant culture keeps a dot as decimal separator whatever the UI locale is.
      this.needleUpButton.Click += delegate(object a, EventArgs b)
      {
        string command = string.Format(CultureInfo.InvariantCulture,
                                       "CNMR -{0:0.00}",
                                       ((StepWidthItem)stepWidthComboBox.SelectedItem).Value);
        this.SendCommandAsynchronous(command, 3000);
      };

      // The down button sends the same command with a positive width, e.g. "CNMR 0.50" when 0.50
      // is selected.
      this.needleDownButton.Click += delegate(object a, EventArgs b)
      {
        string command = string.Format(CultureInfo.InvariantCulture,
                                       "CNMR {0:0.00}",
                                       ((StepWidthItem)stepWidthComboBox.SelectedItem).Value);
        this.SendCommandAsynchronous(command, 3000);
      };

      // Extra check when the gripper task is switched to Yes. It runs after the shared handler has
      // already added the gripper step.
      this.changeGripperComboBox.SelectedIndexChanged += delegate(object a, EventArgs b)
      {
        if (this.changeGripperComboBox.SelectedIndex > 0)
        {
          // Firmware at revision 7.30 or later skips the prompt. Older firmware needs an explicit
          // confirmation that names the installed revision.
          if (!this.ModuleUnderTest.IsFWRevisionAtLeast(7, 30))
          {
            // Button2 (No) is the default button, so pressing Enter declines the gripper task.
            if (MessageBox.Show(this,
                                string.Format(Strings.MosquitoChangeGripperSelectTaskConfirmation,
                                              this.ModuleUnderTest.ModuleFWRevision),
                                Application.ProductName,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
              // Setting index 0 raises SelectedIndexChanged again. This handler then does nothing
              // because the index is 0, and the shared handler rebuilds the steps without the
              // gripper task.
              this.changeGripperComboBox.SelectedIndex = 0;
            }
          }
        }
      };
    }

    /// <summary>
    /// Dispatches device events to callbacks registered in eventNumbersToWaitFor; events with no
    /// registered number are ignored.
    /// </summary>
    private void MosquitoMaintenancePositionsUI_DeviceEventReceived(object sender, IntEventArgs e)
    {
      if (this.eventNumbersToWaitFor.ContainsKey(e.EventNumber))
      {
        this.eventNumbersToWaitFor[e.EventNumber](e);
        // Removal comes after the call. A callback that registers the same event number again
        // therefore has its new entry removed at once.
        this.eventNumbersToWaitFor.Remove(e.EventNumber);
      }
    }

    /// <summary>
    /// Step handler for a needle-only change. The order is: CNON, a service-position flap
    /// confirmation, CNDWN, the needle counter is queued, CNUP, a normal-position flap
    /// confirmation, two more Next presses, then CNOF. Any failed reply ends the step at that
    /// point.
    /// </summary>
    private void PerformChangeNeedle(object sender,
                                     TaskListProcedureStepData.ProcedureEventArgs e)
    {
      // First hint, with a picture, shown while CNON runs.
      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep01,
                                MessageBoxIcon.Information,
                                Images.afc_valve_to_vessel);

      // The state is None while a command runs; each wait for the user sets it back to
      // UserInteraction.
      e.StepData.State = ProcedureView.ViewState.None;
      this.SendCommandAsynchronous("CNON", 70000, new[] {"34212"},
                              (replyEventArgs) =>
                              {
                                // replyData is declared here and captured by every nested callback
                                // below. Each later reply overwrites it instead of declaring its
                                // own variable, so the error delegates always read the latest
                                // reply.
                                LCReplyData replyData = replyEventArgs.ReplyData;

                                // A failure is a rejected command, or an accepted one without
                                // additional data. A reply with code 34448 still goes on to the
                                // success path.
                                if (!replyData.IsAcceptedCommand
                                    || (replyData.AdditionalLabDeviceData == null))
                                {
                                  if (replyData.CodeNumber != 34448)
                                  {
                                    // The step is finalized as failed before the UI update.
                                    // Control access then goes through DoInvokeMethod, as it does
                                    // throughout the reply callbacks in this class.
                                    this.FinalizeProcedureStep(e.StepData, false, false);

                                    this.DoInvokeMethod(delegate()
                                    {
                                      this.startButton.Enabled = false;
                                      // A timeout reply gets the generic timeout message; any
                                      // other failure shows the localized code description
                                      // together with the code.
                                      if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                      {
                                        this.HandleError(e.StepData,
                                                         String.Format(Strings.StatusErrorWithMessage,
                                                                       Strings.ErrorTimeout));
                                      }
                                      else
                                      {
                                        this.HandleError(e.StepData,
                                                         String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                       replyData.CodeDescriptionLocalized,
                                                                       replyData.Code));
                                      }
                                    });
                                    return;
                                  }
                                }

                                //Ok
                                this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep02,
                                                          Strings.MosquitoMaintenanceConfirmSafetyFlapInServicePosition,
                                                          MessageBoxIcon.Warning,
                                                          Images.afc_valve_to_waste);
                                // Closing is allowed while the user works at the flap. The
                                // confirmation handler attached next takes that back while the
                                // confirmation box is checked.
                                e.StepData.State = ProcedureView.ViewState.UserInteraction;
                                this.canClose = true;

                                this.IsConfirmationCheckedChanged += MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged;

                                // The confirmation handler is detached on Next; otherwise it would
                                // keep changing canClose during the later steps, which set the
                                // flag themselves.
                                this.WaitForNextButtonPressed((a, b) =>
                                {
                                  this.IsConfirmationCheckedChanged -= MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged;

                                  this.canClose = false;

                                  this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep03,
                                                            MessageBoxIcon.Warning);
                                  e.StepData.State = ProcedureView.ViewState.None;
                                  // CNDWN reuses the same failure rule as CNON, but there is no
                                  // 34448 exception here.
                                  this.SendCommandAsynchronous("CNDWN", 120000, new[] {"34212"},
                                    (replyEventArgs2) =>
                                    {
                                      replyData = replyEventArgs2.ReplyData;

                                      if (!replyData.IsAcceptedCommand
                                          || (replyData.AdditionalLabDeviceData == null))
                                      {
                                        this.FinalizeProcedureStep(e.StepData, false, false);
                                        this.DoInvokeMethod(delegate()
                                        {
                                          this.startButton.Enabled = false;
                                          if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessage,
                                                                           Strings.ErrorTimeout));
                                          }
                                          else
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                           replyData.CodeDescriptionLocalized,
                                                                           replyData.Code));
                                          }
                                        });
                                        // After a failed command, closing is allowed again so the
                                        // user can leave the wizard.
                                        this.canClose = true;
                                      }
                                      else
                                      {
                                        this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep05,
                                                                  MessageBoxIcon.Information);
                                        e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                        // The needle counter is queued only after Next is pressed
                                        // following a successful CNDWN, so a failure before that
                                        // leaves it unqueued.
                                        this.WaitForNextButtonPressed((a2, b2) =>
                                        {
                                          //Log EMF counter for needle wearout.
                                          this.AddEmfCounterForReset(this.ModuleUnderTest, emfCounterNeedle);

                                          this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep09,
                                                                    MessageBoxIcon.Warning);
                                          e.StepData.State = ProcedureView.ViewState.None;

                                          // CNUP runs only after the user has pressed Next, so the
                                          // needle is not moved while the user is still handling
                                          // parts.
                                          this.SendCommandAsynchronous("CNUP", 120000, new[] {"34212"},
                                            (replyEventArgs3) =>
                                            {
                                              replyData = replyEventArgs3.ReplyData;

                                              if (!replyData.IsAcceptedCommand
                                                  || (replyData.AdditionalLabDeviceData == null))
                                              {
                                                this.FinalizeProcedureStep(e.StepData, false, false);
                                                this.DoInvokeMethod(delegate()
                                                {
                                                  this.startButton.Enabled = false;
                                                  if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                                  {
                                                    this.HandleError(e.StepData,
                                                                     String.Format(Strings.StatusErrorWithMessage,
                                                                                   Strings.ErrorTimeout));
                                                  }
                                                  else
                                                  {
                                                    this.HandleError(e.StepData,
                                                                     String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                   replyData.CodeDescriptionLocalized,
                                                                                   replyData.Code));
                                                  }
                                                });
                                                this.canClose = true;
                                              }
                                              else
                                              {
                                                // Asks the user to confirm the flap is back in
                                                // normal position before the last command.
                                                this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep10,
                                                                          Strings.MosquitoMaintenanceConfirmSafetyFlapInNormalPosition,
                                                                          MessageBoxIcon.Warning);
                                                e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                this.WaitForNextButtonPressed((a3, b3) =>
                                                {
                                                  this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep11,
                                                                            MessageBoxIcon.Warning);
                                                  e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                  // A second Next press is needed before CNOF is sent;
                                                  // both waits keep the state at UserInteraction.
                                                  this.WaitForNextButtonPressed((a4, b4) =>
                                                  {
                                                    this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep12,
                                                                              MessageBoxIcon.Information);
                                                    e.StepData.State = ProcedureView.ViewState.None;

                                                    // CNOF passes a different code list than the earlier
                                                    // commands in this method.
                                                    this.SendCommandAsynchronous("CNOF", 70000, new[] {"10180"},
                                                      (replyEventArgs4) =>
                                                      {
                                                        replyData = replyEventArgs4.ReplyData;

                                                        if (!replyData.IsAcceptedCommand
                                                            || (replyData.AdditionalLabDeviceData == null))
                                                        {
                                                          this.FinalizeProcedureStep(e.StepData, false, false);
                                                          this.DoInvokeMethod(delegate()
                                                          {
                                                            this.startButton.Enabled = false;
                                                            if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                                            {
                                                              this.HandleError(e.StepData,
                                                                               String.Format(Strings.StatusErrorWithMessage,
                                                                                             Strings.ErrorTimeout));
                                                            }
                                                            else
                                                            {
                                                              this.HandleError(e.StepData,
                                                                               String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                             replyData.CodeDescriptionLocalized,
                                                                                             replyData.Code));
                                                            }
                                                          });
                                                          this.canClose = true;
                                                        }
                                                        else
                                                        {
                                                          // On success closing stays allowed and the step is
                                                          // finalized as passed with both flags true.
                                                          this.canClose = true;
                                                          this.FinalizeProcedureStep(e.StepData, true, true);
                                                        }
                                                      });
                                                  });
                                                });
                                              }
                                            });
                                        });
                                      }
                                    });
                                });
                              });
    }

    /// <summary>
    /// Step handler for a seat-only change. It sends CNON, asks for the flap confirmation, waits
    /// twice for Next with the seat counter queued in between, and then sends CNOF. This is a
    /// shorter chain than the needle procedure and has no needle movement commands.
    /// </summary>
    private void PerformChangeSeat(object sender,
                                   TaskListProcedureStepData.ProcedureEventArgs e)
    {
      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeSeatStep1,
                                MessageBoxIcon.Information);

      e.StepData.State = ProcedureView.ViewState.None;
      e.StepData.State = ProcedureView.ViewState.None;
      this.SendCommandAsynchronous("CNON", 60000, new[] {"34212"},
                                  (replyEventArgs) =>
                                  {
                                    LCReplyData replyData = replyEventArgs.ReplyData;

                                    if (!replyData.IsAcceptedCommand
                                        || (replyData.AdditionalLabDeviceData == null))
                                    {
                                      if (replyData.CodeNumber != 34448)
                                      {
                                        this.FinalizeProcedureStep(e.StepData, false, false);
                                        this.DoInvokeMethod(delegate()
                                        {
                                          this.startButton.Enabled = false;
                                          // Here an accepted reply without additional data is
                                          // reported with the timeout message, not with its code.
                                          if ((replyData.Type == LCReplyData.ReplyType.ReplyTimeout) ||
                                              (replyData.AdditionalLabDeviceData == null))
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessage,
                                                                           Strings.ErrorTimeout));
                                          }
                                          else
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                           replyData.CodeDescriptionLocalized,
                                                                           replyData.Code));
                                          }
                                        });
                                        return;
                                      }
                                    }

                                    //Ok
                                    this.canClose = true;

                                    // Closing is allowed on entry to this step and then follows
                                    // the confirmation box until Next is pressed.
                                    this.IsConfirmationCheckedChanged += MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged;

                                    this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeSeatStep2,
                                                              Strings.MosquitoMaintenanceConfirmSafetyFlapInServicePosition,
                                                              MessageBoxIcon.Warning);
                                    e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                    this.WaitForNextButtonPressed((a, b) =>
                                    {
                                      // Detached on Next, as in the needle procedure, so canClose
                                      // stays under this step's own control.
                                      this.IsConfirmationCheckedChanged -= MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged;

                                      this.canClose = false;

                                      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeSeatStep3,
                                                                MessageBoxIcon.Warning);
                                      e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                      this.WaitForNextButtonPressed((a2, b2) =>
                                      {
                                        // The seat counter is queued only once the user confirms
                                        // the seat step with Next.
                                        this.AddEmfCounterForReset(this.ModuleUnderTest, emfCounterSeat);

                                        this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeSeatStep4,
                                                                  Strings.MosquitoMaintenanceConfirmSafetyFlapInNormalPosition,
                                                                  MessageBoxIcon.Warning);
                                        e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                        this.WaitForNextButtonPressed((a3, b3) =>
                                        {
                                          this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeSeatStep5,
                                                                    MessageBoxIcon.Information);
                                          e.StepData.State = ProcedureView.ViewState.None;
                                          // CNOF finishes the procedure; the chain ends in this
                                          // callback either way.
                                          this.SendCommandAsynchronous("CNOF", 60000, new[] {"34212"},
                                                                  (replyEventArgs2) =>
                                                                  {
                                                                    replyData = replyEventArgs2.ReplyData;

                                                                    // canClose is cleared before the reply is checked,
                                                                    // so it stays false after both success and failure
                                                                    // of CNOF.
                                                                    this.canClose = false;

                                                                    if (!replyData.IsAcceptedCommand
                                                                        || (replyData.AdditionalLabDeviceData == null))
                                                                    {
                                                                      this.FinalizeProcedureStep(e.StepData, false, false);
                                                                      this.DoInvokeMethod(delegate()
                                                                      {
                                                                        this.startButton.Enabled = false;
                                                                        if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                                                        {
                                                                          this.HandleError(e.StepData,
                                                                                           String.Format(Strings.StatusErrorWithMessage,
                                                                                                         Strings.ErrorTimeout));
                                                                        }
                                                                        else
                                                                        {
                                                                          this.HandleError(e.StepData,
                                                                                           String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                                         replyData.CodeDescriptionLocalized,
                                                                                                         replyData.Code));
                                                                        }
                                                                      });
                                                                    }
                                                                    else
                                                                      this.FinalizeProcedureStep(e.StepData, true, true);
                                                                  });
                                        });
                                      });
                                    });
                                  });
    }

    /// <summary>
    /// Closing is allowed only while the confirmation box is unchecked: checking it sets canClose
    /// false, unchecking sets it true. It is attached only during the flap confirmation steps.
    /// </summary>
    void MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged(object sender, EventArgs e)
    {
      this.canClose = !this.IsConfirmationChecked;
    }

    /// <summary>
    /// Step handler registered for the needle task. A prerequisites dialog comes first. Then CNON,
    /// the flap confirmation, CNDWN, six user steps with help pictures (needle and seat counters
    /// are queued on the way, and the needle jog controls are shown for alignment), CNUP, two
    /// closing confirmations and CNOF.
    /// </summary>
    private void PerformChangeNeedleLoopAndSeat(object sender,
                                                TaskListProcedureStepData.ProcedureEventArgs e)
    {
      //Instruction show the parts that are required.
      {
        // The result starts as Cancel. Only an explicit result other than Cancel from the dialog
        // lets the procedure go on.
        DialogResult dialogResult = DialogResult.Cancel;
        this.DoInvokeMethod(delegate()
                            {
                              var form = new ChangeNeedleLoopSeatPrerequisitesForm();
                              dialogResult = form.ShowDialog(this);
                            });

        // Cancel ends the step before any command is sent. AbortedByUser is written after
        // FinalizeProcedureStep, so it is the last state this method sets.
        if (dialogResult == DialogResult.Cancel)
        {
          this.FinalizeProcedureStep(e.StepData, false, false);
          e.StepData.State = ProcedureView.ViewState.AbortedByUser;
          return;
        }
      }

      //send CNON
      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep01,
                                MessageBoxIcon.Information);

      e.StepData.State = ProcedureView.ViewState.None;
      // Unlike PerformChangeNeedle, no picture is attached to this first hint.
      this.SendCommandAsynchronous("CNON", 60000, new[] {"34212"},
                                  (replyEventArgs) =>
                                  {
                                    LCReplyData replyData = replyEventArgs.ReplyData;

                                    // Same failure rule as the other first commands. A reply with
                                    // code 34448 is treated as success.
                                    if (!replyData.IsAcceptedCommand
                                        || (replyData.AdditionalLabDeviceData == null))
                                    {
                                      if (replyData.CodeNumber != 34448)
                                      {
                                        this.FinalizeProcedureStep(e.StepData, false, false);
                                        this.DoInvokeMethod(delegate()
                                        {
                                          this.startButton.Enabled = false;
                                          if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessage,
                                                                           Strings.ErrorTimeout));
                                          }
                                          else
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                           replyData.CodeDescriptionLocalized,
                                                                           replyData.Code));
                                          }
                                        });
                                        return;
                                      }
                                    }

                                    //Ok
                                    this.canClose = true;

                                    // From here until Next, closing follows the confirmation box.
                                    this.IsConfirmationCheckedChanged += MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged;

                                    this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep02,
                                                              Strings.MosquitoMaintenanceConfirmSafetyFlapInServicePosition,
                                                              MessageBoxIcon.Warning,
                                                              this.GetHelpContent(HelpTopic.CN1RemoveSafetyFlap));
                                    // GetHelpContent builds a new help panel on each call, so
                                    // every hint gets its own set of pictures.
                                    e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                    this.WaitForNextButtonPressed((a, b) =>
                                    {
                                      this.IsConfirmationCheckedChanged -= MosquitoMaintenancePositionsUI_IsConfirmationCheckedChanged;

                                      this.canClose = false;

                                      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep03,
                                                                MessageBoxIcon.Warning);
                                      e.StepData.State = ProcedureView.ViewState.None;
                                      this.SendCommandAsynchronous("CNDWN", 120000, new[] {"34212"},
                                        (replyEventArgs2) =>
                                        {
                                          replyData = replyEventArgs2.ReplyData;

                                          // Only a rejected CNDWN fails. An accepted reply
                                          // continues even without additional data, unlike CNUP
                                          // and CNOF further down.
                                          if (!replyData.IsAcceptedCommand)
                                          {
                                            this.FinalizeProcedureStep(e.StepData, false, false);
                                            this.DoInvokeMethod(delegate()
                                            {
                                              this.startButton.Enabled = false;
                                              // Inside the rejection branch, missing additional
                                              // data still selects the timeout message instead of
                                              // the code message.
                                              if ((replyData.Type == LCReplyData.ReplyType.ReplyTimeout) ||
                                                  (replyData.AdditionalLabDeviceData == null))
                                              {
                                                this.HandleError(e.StepData,
                                                                 String.Format(Strings.StatusErrorWithMessage,
                                                                               Strings.ErrorTimeout));
                                              }
                                              else
                                              {
                                                this.HandleError(e.StepData,
                                                                 String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                               replyData.CodeDescriptionLocalized,
                                                                               replyData.Code));
                                              }
                                            });
                                            // Closing is allowed again after this failure.
                                            this.canClose = true;
                                          }
                                          else
                                          {
                                            this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep04,
                                                                      MessageBoxIcon.Information,
                                                                      this.GetHelpContent(HelpTopic.CN2RemoveLoopAndNeedle));
                                            e.StepData.State = ProcedureView.ViewState.UserInteraction;
                                            // The needle warning turns red, and the instrument
                                            // controls with the needle up/down buttons become
                                            // visible while the user replaces and aligns the
                                            // parts.
                                            this.needleWarningLabel.ForeColor = Color.Red;
                                            this.SetInstrumentControlVisible(true);

                                            // The needle counter is queued when the user leaves
                                            // the remove-loop-and-needle step.
                                            this.WaitForNextButtonPressed((a2, b2) =>
                                            {
                                              //Log EMF counter for needle wearout.
                                              this.AddEmfCounterForReset(this.ModuleUnderTest, emfCounterNeedle);

                                              this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep05,
                                                                        MessageBoxIcon.Information,
                                                                        this.GetHelpContent(HelpTopic.CN3ReplaceTheSeat));
                                              e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                              // The seat counter is queued when the user leaves
                                              // the replace-seat step, so stopping in between
                                              // leaves only the needle counter queued.
                                              this.WaitForNextButtonPressed((a3, b3) =>
                                              {
                                                //Log EMF counter for seat wearout.
                                                this.AddEmfCounterForReset(this.ModuleUnderTest, emfCounterSeat);

                                                this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep06,
                                                                          MessageBoxIcon.Information,
                                                                          this.GetHelpContent(HelpTopic.CN4InsertNewNeedle));
                                                e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                this.WaitForNextButtonPressed((a4, b4) =>
                                                {
                                                  this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep07,
                                                                            MessageBoxIcon.Information,
                                                                            this.GetHelpContent(HelpTopic.CN5InstallLoop));
                                                  e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                  this.WaitForNextButtonPressed((a5, b5) =>
                                                  {
                                                    this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep08,
                                                                              MessageBoxIcon.Information,
                                                                              this.GetHelpContent(HelpTopic.CN6AlignNeedleTip));
                                                    e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                    // The jog controls are hidden again before CNUP, so
                                                    // the needle cannot be moved by hand while the
                                                    // device moves it.
                                                    this.WaitForNextButtonPressed((a6, b6) =>
                                                    {
                                                      this.SetInstrumentControlVisible(false);
                                                      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep09,
                                                                                MessageBoxIcon.Warning);
                                                      e.StepData.State = ProcedureView.ViewState.None;

                                                      // CNUP must succeed before the wash port and flap
                                                      // steps are shown.
                                                      this.SendCommandAsynchronous("CNUP", 120000, new[] {"34212"},
                                                        (replyEventArgs3) =>
                                                        {
                                                          replyData = replyEventArgs3.ReplyData;

                                                          if (!replyData.IsAcceptedCommand
                                                              || (replyData.AdditionalLabDeviceData == null))
                                                          {
                                                            this.FinalizeProcedureStep(e.StepData, false, false);
                                                            this.DoInvokeMethod(delegate()
                                                            {
                                                              this.startButton.Enabled = false;
                                                              if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                                              {
                                                                this.HandleError(e.StepData,
                                                                                 String.Format(Strings.StatusErrorWithMessage,
                                                                                               Strings.ErrorTimeout));
                                                              }
                                                              else
                                                              {
                                                                this.HandleError(e.StepData,
                                                                                 String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                               replyData.CodeDescriptionLocalized,
                                                                                               replyData.Code));
                                                              }
                                                            });
                                                            this.canClose = true;
                                                          }
                                                          else
                                                          {
                                                            this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep10,
                                                                                      Strings.MosquitoMaintenanceConfirmSafetyFlapInNormalPosition,
                                                                                      MessageBoxIcon.Warning,
                                                                                      this.GetHelpContent(HelpTopic.CN7MoveWashPortInNormalPosition));
                                                            e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                            // Two more confirmations (wash port, then flap) come
                                                            // before the final command.
                                                            this.WaitForNextButtonPressed((a7, b7) =>
                                                            {
                                                              this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep11,
                                                                                        MessageBoxIcon.Warning,
                                                                                        this.GetHelpContent(HelpTopic.CN8CloseSafetyFlap));
                                                              e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                                              this.WaitForNextButtonPressed((a8, b8) =>
                                                              {
                                                                this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep12,
                                                                                          MessageBoxIcon.Information);
                                                                e.StepData.State = ProcedureView.ViewState.None;

                                                                // Unlike PerformChangeNeedle, CNOF here uses the
                                                                // same code list as CNON.
                                                                this.SendCommandAsynchronous("CNOF", 60000, new[] {"34212"},
                                                                  (replyEventArgs4) =>
                                                                  {
                                                                    replyData = replyEventArgs4.ReplyData;

                                                                    if (!replyData.IsAcceptedCommand
                                                                        || (replyData.AdditionalLabDeviceData == null))
                                                                    {
                                                                      this.FinalizeProcedureStep(e.StepData, false, false);
                                                                      this.DoInvokeMethod(delegate()
                                                                      {
                                                                        this.startButton.Enabled = false;
                                                                        if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                                                        {
                                                                          this.HandleError(e.StepData,
                                                                                           String.Format(Strings.StatusErrorWithMessage,
                                                                                                         Strings.ErrorTimeout));
                                                                        }
                                                                        else
                                                                        {
                                                                          this.HandleError(e.StepData,
                                                                                           String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                                         replyData.CodeDescriptionLocalized,
                                                                                                         replyData.Code));
                                                                        }
                                                                      });
                                                                      this.canClose = true;
                                                                    }
                                                                    else
                                                                    {
                                                                      // Success ends with closing allowed and the step
                                                                      // passed.
                                                                      this.canClose = true;
                                                                      this.FinalizeProcedureStep(e.StepData, true, true);
                                                                    }
                                                                  });
                                                              });
                                                            });
                                                          }
                                                        });
                                                    });
                                                  });
                                                });
                                              });
                                            });
                                          }
                                        });
                                    });
                                  });
    }

    /// <summary>
    /// Step handler for the metering task. It shows a prerequisites dialog, sends CPON, queues the
    /// metering counter, waits for one Next with an eleven-picture help panel, and then sends CPOF.
    /// The user does the whole part change in that single step.
    /// </summary>
    private void PerformChangePistonAndMeteringSeal(object sender,
                                                    TaskListProcedureStepData.ProcedureEventArgs e)
    {
      //Instruction show the parts that are required.
      {
        // Same abort rule as the needle procedure: only a non-Cancel result continues.
        DialogResult dialogResult = DialogResult.Cancel;
        this.DoInvokeMethod(delegate()
                            {
                              var form = new ChangeMeteringSealPrerequisitesForm();
                              dialogResult = form.ShowDialog(this);
                            });

        if (dialogResult == DialogResult.Cancel)
        {
          this.FinalizeProcedureStep(e.StepData, false, false);
          e.StepData.State = ProcedureView.ViewState.AbortedByUser;
          return;
        }
      }

      //Send CPON
      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangePistonAndMeteringSealStep1,
                                MessageBoxIcon.Information);
      e.StepData.State = ProcedureView.ViewState.None;
      // CPON passes two codes. The reply check below singles out 34316.
      this.SendCommandAsynchronous("CPON", 180000, new[] {"34200", "34316"},
                                    (replyEventArgs) =>
                                    {
                                      LCReplyData replyData = replyEventArgs.ReplyData;

                                      // Failure is a reply that is not both accepted and carrying
                                      // data, or any reply with code 34316 even when accepted.
                                      // Code 34448 is then let through to the success path.
                                      if (!(replyData.IsAcceptedCommand
                                            && (replyData.AdditionalLabDeviceData != null))
                                          || (replyData.CodeNumber == 34316))
                                      {
                                        if (replyData.CodeNumber != 34448)
                                        {
                                          this.FinalizeProcedureStep(e.StepData, false, false);

                                          this.DoInvokeMethod(delegate()
                                          {
                                            this.startButton.Enabled = false;
                                            // A missing data block selects the timeout message
                                            // even when the command was not a timeout.
                                            if ((replyData.Type == LCReplyData.ReplyType.ReplyTimeout) ||
                                                (replyData.AdditionalLabDeviceData == null))
                                            {
                                              this.HandleError(e.StepData,
                                                               String.Format(Strings.StatusErrorWithMessage,
                                                                             Strings.ErrorTimeout));
                                            }
                                            else
                                            {
                                              this.HandleError(e.StepData,
                                                               String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                             replyData.CodeDescriptionLocalized,
                                                                             replyData.Code));
                                            }
                                          });
                                          return;
                                        }
                                      }

                                      //ok
                                      this.canClose = false;

                                      //log EMF counter so Pistion/Seal wear count increases.
                                      this.AddEmfCounterForReset(this.ModuleUnderTest, emfCounterMeteringWearout);

                                      // The metering counter was queued just before this hint,
                                      // right after CPON succeeded and before any part is changed.
                                      // It stays queued even if CPOF fails later.
                                      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangePistonAndMeteringSealStep2,
                                                                MessageBoxIcon.Warning,
                                                                this.GetHelpContent(HelpTopic.ChangeMeteringSealAndPiston
                                                                  ));
                                      e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                      // Only one Next press separates CPON from CPOF.
                                      this.WaitForNextButtonPressed((a, b) =>
                                      {
                                        this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangePistonAndMeteringSealStep3,
                                                                  MessageBoxIcon.Warning);
                                        e.StepData.State = ProcedureView.ViewState.None;
                                        this.SendCommandAsynchronous("CPOF", 60000, new[] {"34378", "34316"},
                                                                     (replyEventArgs2) =>
                                                                     {
                                                                       replyData = replyEventArgs2.ReplyData;
                                                                       // Closing is allowed before the reply is checked, so
                                                                       // it is allowed after both outcomes.
                                                                       this.canClose = true;

                                                                       // Same rule as for CPON: code 34316 counts as
                                                                       // failure even on an accepted reply.
                                                                       if (!(replyData.IsAcceptedCommand
                                                                             && (replyData.AdditionalLabDeviceData != null))
                                                                           || (replyData.CodeNumber == 34316))
                                                                       {
                                                                         this.FinalizeProcedureStep(e.StepData, false,
                                                                                                    false);

                                                                         this.DoInvokeMethod(delegate()
                                                                         {
                                                                           this.startButton.Enabled = false;
                                                                           if ((replyData.Type == LCReplyData.ReplyType.ReplyTimeout) ||
                                                                               (replyData.AdditionalLabDeviceData == null))
                                                                           {
                                                                             this.HandleError(e.StepData,
                                                                                              String.Format(Strings.StatusErrorWithMessage,
                                                                                                            Strings.ErrorTimeout));
                                                                           }
                                                                           else
                                                                           {
                                                                             this.HandleError(e.StepData,
                                                                                              String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                                            replyData.CodeDescriptionLocalized,
                                                                                                            replyData.Code));
                                                                           }
                                                                         });
                                                                       }
                                                                       else
                                                                         this.FinalizeProcedureStep(e.StepData, true, true);
                                                                     });
                                      });
                                    });
    }

    /// <summary>
    /// Step handler for the gripper task. It shows a prerequisites dialog, sends CGON, waits for
    /// one Next with a seven-picture help panel, and then sends CGOF. No wear counter is queued for
    /// the gripper.
    /// </summary>
    private void PerformChangeGripper(object sender,
                                      TaskListProcedureStepData.ProcedureEventArgs e)
    {
      //Instruction show the parts that are required.
      {
        DialogResult dialogResult = DialogResult.Cancel;
        this.DoInvokeMethod(delegate()
                            {
                              var form = new ChangeGripperPrerequisitesForm();
                              dialogResult = form.ShowDialog(this);
                            });

        if (dialogResult == DialogResult.Cancel)
        {
          this.FinalizeProcedureStep(e.StepData, false, false);
          e.StepData.State = ProcedureView.ViewState.AbortedByUser;
          return;
        }
      }

      //Send CGON
      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeGripperStep1,
                                MessageBoxIcon.Information);
      e.StepData.State = ProcedureView.ViewState.None;
      // CGON passes two codes; 34317 is treated as failure below.
      this.SendCommandAsynchronous("CGON", 60000, new[] {"34377", "34317"},
                                    (replyEventArgs) =>
                                    {
                                      LCReplyData replyData = replyEventArgs.ReplyData;

                                      // Failure is a reply that is not both accepted and carrying
                                      // data, or code 34317. Code 34448 is let through to the
                                      // success path.
                                      if (!(replyData.IsAcceptedCommand
                                            && (replyData.AdditionalLabDeviceData != null))
                                          || (replyData.CodeNumber == 34317))
                                      {
                                        if (replyData.CodeNumber != 34448)
                                        {
                                          // In this branch HandleError is called directly, not
                                          // through DoInvokeMethod, and the start button is left
                                          // as it is.
                                          this.FinalizeProcedureStep(e.StepData, false, false);
                                          if ((replyData.Type == LCReplyData.ReplyType.ReplyTimeout) ||
                                              (replyData.AdditionalLabDeviceData == null))
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessage,
                                                                           Strings.ErrorTimeout));
                                          }
                                          else
                                          {
                                            this.HandleError(e.StepData,
                                                             String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                           replyData.CodeDescriptionLocalized,
                                                                           replyData.Code));
                                          }
                                          return;
                                        }
                                      }

                                      //ok
                                      this.canClose = false;

                                      // Closing is not allowed while the gripper is being
                                      // exchanged.
                                      this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeGripperStep2,
                                                                MessageBoxIcon.Warning,
                                                                this.GetHelpContent(HelpTopic.ChangeGripper));
                                      e.StepData.State = ProcedureView.ViewState.UserInteraction;

                                      this.WaitForNextButtonPressed((a, b) =>
                                      {
                                        this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeGripperStep3,
                                                                  MessageBoxIcon.Warning);
                                        e.StepData.State = ProcedureView.ViewState.None;
                                        // CGOF passes two codes and uses the same 34317 rule.
                                        this.SendCommandAsynchronous("CGOF", 60000, new[] {"34376", "34317"},
                                                                     (replyEventArgs2) =>
                                                                     {
                                                                       replyData = replyEventArgs2.ReplyData;
                                                                       // Closing is allowed before the reply is checked, so
                                                                       // it is allowed after both outcomes.
                                                                       this.canClose = true;

                                                                       if (!(replyData.IsAcceptedCommand
                                                                             && (replyData.AdditionalLabDeviceData != null))
                                                                           || (replyData.CodeNumber == 34317))
                                                                       {
                                                                         this.FinalizeProcedureStep(e.StepData, false,
                                                                                                    false);
                                                                         this.DoInvokeMethod(delegate()
                                                                         {
                                                                           // On a failed CGOF the start button is disabled on
                                                                           // the UI thread before the error is shown.
                                                                           this.startButton.Enabled = false;

                                                                           if (replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
                                                                           {
                                                                             this.HandleError(e.StepData,
                                                                                              String.Format(Strings.StatusErrorWithMessage,
                                                                                                            Strings.ErrorTimeout));
                                                                           }
                                                                           else
                                                                           {
                                                                             this.HandleError(e.StepData,
                                                                                              String.Format(Strings.StatusErrorWithMessageAndErrorCode,
                                                                                                            replyData.CodeDescriptionLocalized,
                                                                                                            replyData.Code));
                                                                           }
                                                                         });
                                                                       }
                                                                       else
                                                                         this.FinalizeProcedureStep(e.StepData, true, true);
                                                                     });
                                      });
                                    });
    }

    /// <summary>
    /// First step of the needle task. The user checks the loop configuration in a modal dialog; on
    /// success the wizard continues on its own.
    /// </summary>
    private void PerformCheckLoopConfiguration(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
    {
      // Returns without changing the step if the control is already being disposed.
      if (this.Disposing)
        return;

      // The whole step runs inside DoInvokeMethod because it shows a modal dialog owned by this
      // control.
      this.DoInvokeMethod(delegate()
                          {
                            e.StepData.State = ProcedureView.ViewState.UserInteraction;

                            var mosquitoLoopConfiguration =
                              new MosquitoCheckLoopConfigDialog(this.Instrument.DeviceDriver,
                                                                this.ModuleUnderTest);

                            // Cancel marks the step Skipped and disables start, and does not call
                            // FinalizeProcedureStep.
                            if (mosquitoLoopConfiguration.ShowDialog(this) == DialogResult.Cancel)
                            {
                              e.StepData.State = ProcedureView.ViewState.Skipped;
                              this.startButton.Enabled = false;
                            }
                            else
                            {
                              // A dialog that reports an error marks the step Skipped but leaves
                              // the start button unchanged, so the wizard stops there.
                              if (mosquitoLoopConfiguration.IsErrorOccured)
                                e.StepData.State = ProcedureView.ViewState.Skipped;
                              else
                                e.StepData.State = ProcedureView.ViewState.OK;

                              if (e.StepData.State == ProcedureView.ViewState.OK)
                              {
                                // The start button is enabled only if a step is still pending, and
                                // PerformClick then starts it without user input.
                                this.startButton.Enabled = this.procedureSteps.IsAnyStepPending;
                                this.startButton.PerformClick();
                              }
                            }
                          });
    }

    /// <summary>
    /// Decides whether the wizard may close. With canClose set, it sends the closing command
    /// sequence and returns true. Otherwise, if skippable steps remain from the current one, it
    /// shows them in an editor and refuses to close. In all other cases it defers to the base
    /// class.
    /// </summary>
    public override bool CanClose()
    {
      if (this.canClose)
      {
        // Shown only if the EMF reset step ran during this wizard.
        if (this.showRunSystemPressureTest)
        {
          MessageBox.Show(this,
                          Strings.MosquitoChangeNeedleRunSystemPressureTestHint,
                          Application.ProductName,
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
        }

        // STOP and CGOF are sent on every close path that gets here, whatever steps ran, and their
        // replies are ignored.
        this.SendCommand("STOP", 1000, null);
        this.SendCommand("CGOF", 3000, null);

        // The first readiness query decides whether CPOF is needed: CPOF is sent only if the reply
        // text contains "ServiceMode".
        LCReplyData reply = this.SendCommand("~RDY?", 1000, null);
        if ((reply != null) && reply.IsAcceptedCommand && reply.Reply.Contains("ServiceMode"))
        {
          this.SendCommand("CPOF", 60000, null);
        }

        // The query is repeated after CPOF. If the reply still contains "ServiceMode", CNOF is
        // sent as well.
        reply = this.SendCommand("~RDY?", 1000, null);
        if ((reply != null) && reply.IsAcceptedCommand && reply.Reply.Contains("ServiceMode"))
        {
          this.SetHintBoxProperties(Strings.MosquitoMaintenanceChangeNeedleStep12,
                                    MessageBoxIcon.Information);
          // CNOF is sent asynchronously, so CanClose returns true without waiting for its reply;
          // the callback clears the hint box when the reply arrives.
          this.SendCommandAsynchronous("CNOF", 60000, new[] {"10180"},
                                       (replyEventArgs) =>
                                       {
                                         this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                                       });
        }

        return true;
      }

      // Reached only while closing is not allowed. Without a current step the base class decides.
      if (this.procedureSteps.CurrentStep != null)
      {
        // Collects steps from the current index on that carry the "CanBeSkipped" label and have
        // the state Unspecified. The loop configuration and EMF reset steps have no label and are
        // never listed.
        List<TaskListProcedureStepData> skippableSteps =
          this.procedureSteps.GetStepsByCriteria(this.procedureSteps.CurrentStep.Index,
                                                 "CanBeSkipped",
                                                 ProcedureView.ViewState.Unspecified);
        if (skippableSteps.Count > 0)
        {
          var editorDialog = new ProcedureStepsEditorDialog(skippableSteps);
          editorDialog.Caption = Strings.MaintenancePositionsProcedureStepsCaption;
          editorDialog.Hint = Strings.MaintenancePositionsProcedureStepsHint;
          editorDialog.ShowDialog(this);
          // Returns false after the editor is closed, so the user can skip steps there and then
          // try to close again.
          return false;
        }
      }

      return base.CanClose();
    }

    /// <summary>
    /// Rebuilds the whole step list from the three task boxes. It runs at construction and on every
    /// task box change.
    /// </summary>
    protected override void InitializeProcedureSteps()
    {
      // Start stays disabled here; whether it is enabled again is left to the base implementation
      // called at the end.
      this.startButton.Enabled = false;

      this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
      // Clearing also drops results and queued wear counters, so changing a task box discards
      // counters queued by an earlier run.
      this.procedureSteps.Clear();
      this.resultValues.Clear();
      this.emfCountersForReset.Clear();

      // Bit 0x01 is the needle task, 0x04 the metering task and 0x08 the gripper task. Example:
      // needle Yes, metering No, gripper Yes gives 0x01 + 0x08 = 0x09.
      int checkedOption = 0;
      checkedOption += this.changeNeedleComboBox.SelectedIndex == 0 ? 0 : 1;
      checkedOption += this.changeMeteringSealComboBox.SelectedIndex == 0 ? 0 : 0x04;
      checkedOption += this.changeGripperComboBox.SelectedIndex == 0 ? 0 : 0x08;

      bool isAnyMajorMaintenanceIsPlanned = false;

      if ((checkedOption & 0x01) == 0x01)
      {
        // The needle task adds two steps: the loop configuration check first, then the change
        // procedure, which is the only one of the two labeled as skippable.
        this.procedureSteps.AddStep(Strings.MosquitoMaintenanceCheckCapillaries, string.Empty, this.PerformCheckLoopConfiguration);
        this.procedureSteps.AddStep(Strings.MosquitoMaintenanceChangeNeedleLoopAndSeat,
                                    Strings.MosquitoMaintenanceChangeNeedleStep01, this.PerformChangeNeedleLoopAndSeat).Labels.Add("CanBeSkipped"
                                      );
        isAnyMajorMaintenanceIsPlanned = true;
      }

      if ((checkedOption & 0x04) == 0x04)
      {
        this.procedureSteps.AddStep(Strings.MosquitoMaintenanceChangePistonAndMeteringSeal,
                                    Strings.MosquitoMaintenanceChangePistonAndMeteringSealStep1, this.PerformChangePistonAndMeteringSeal).Labels.Add
                                      (
                                                                                                                                                                    "CanBeSkipped"
                                                                                                                                                                    );

        isAnyMajorMaintenanceIsPlanned = true;
      }

      {
        // The reset step is added only when the needle or metering task is chosen. For 0x09 the
        // list is: loop check, needle change, EMF reset, gripper.
        if (this.procedureSteps.IsAnyStepPending && isAnyMajorMaintenanceIsPlanned)
        {
          this.procedureSteps.AddStep(Strings.HoudiniMaintenanceResetEMFCounters, string.Empty,
                                      this.PerformShowHintAndResetEMFCounters);
        }
      }

      // The gripper step is added after the reset step, so a gripper-only selection (0x08)
      // produces a single step and no counter reset.
      if ((checkedOption & 0x08) == 0x08)
      {
        this.procedureSteps.AddStep(Strings.MosquitoMaintenanceChangeGripper,
                                    Strings.MosquitoMaintenanceChangeGripperStep1, this.PerformChangeGripper).Labels.Add("CanBeSkipped"
                                      );
      }

      base.InitializeProcedureSteps();
    }

    /// <summary>
    /// Reset step. It sets the flag that makes CanClose show the system pressure test hint, then
    /// lets the base class reset the queued counters.
    /// </summary>
    private void PerformShowHintAndResetEMFCounters(object sender,
                                                    TaskListProcedureStepData.ProcedureEventArgs e)
    {
      this.showRunSystemPressureTest = true;
      base.PerformResetEMFCounters(sender, e);
    }

    /// <summary>
    /// Builds a help panel for one topic on the UI thread, stores it in the inherited helpContent
    /// field, and returns it to be passed to SetHintBoxProperties. A topic without a case gets an
    /// empty panel.
    /// </summary>
    private HelpItemsFlowPanel GetHelpContent(HelpTopic topic)
    {
      HelpItemsFlowPanel pnl = null;

      this.DoInvokeMethod(delegate()
      {
        pnl = new HelpItemsFlowPanel();
        pnl.BackColor = Color.White;
        // Pictures are laid out 540 wide, and the same width is used as the preferred initial
        // width below.
        pnl.PictureBoxWidth = 540;
        pnl.PictureBoxHeight = -1;

        pnl.ForeColor = Color.FromArgb(68, 114, 196);
        // Japanese and Chinese UIs get fixed fonts at 13 and 14 points; every other language uses
        // the control's own font family at 9.5 points bold.
        switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
          case "ja":
            pnl.Font = new Font("MS UI Gothic", 13.0F, FontStyle.Bold);
            break;
          case "zh":
            pnl.Font = new Font("SimSun", 14.0F, FontStyle.Bold);
            break;
          default:
            pnl.Font = new Font(this.Font.FontFamily, 9.5F, FontStyle.Bold);
            break;
        }

        switch (topic)
        {
          case HelpTopic.CN1RemoveSafetyFlap:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp1, HelpItems.CN_Step1_1024, string.Empty);
            pnl.AddItem(2, Strings.MosquitoChangeNeedleHelp2, HelpItems.CN_Step2_1024, string.Empty);
            // The preferred initial size is taken from the height reached after the items added so
            // far, so the panel first opens just large enough for them.
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;

          case HelpTopic.CN2RemoveLoopAndNeedle:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp3, HelpItems.CN_Step3_1024, string.Empty);
            pnl.AddItem(2, Strings.MosquitoChangeNeedleHelp4, HelpItems.CN_Step4_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;

          case HelpTopic.CN3ReplaceTheSeat:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp5, HelpItems.CN_Step5_1024, string.Empty);
            pnl.AddItem(2, Strings.MosquitoChangeNeedleHelp6, HelpItems.CN_Step6_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;
          case HelpTopic.CN4InsertNewNeedle:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp7, HelpItems.CN_Step7_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;
          case HelpTopic.CN5InstallLoop:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp8, HelpItems.CN_Step8_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;
          case HelpTopic.CN6AlignNeedleTip:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp9, HelpItems.CN_Step9_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;

          case HelpTopic.CN7MoveWashPortInNormalPosition:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp10, HelpItems.CN_Step10_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;

          case HelpTopic.CN8CloseSafetyFlap:
            pnl.AddItem(1, Strings.MosquitoChangeNeedleHelp11, HelpItems.CN_Step11_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            break;

          // The gripper and metering topics set the preferred size after the second item, so the
          // panel opens showing the first two pictures and the rest lies below them.
          case HelpTopic.ChangeGripper:
            pnl.AddItem(1, Strings.MosquitoChangeGripperHelp1, HelpItems.GE_Step1_1024, string.Empty);
            pnl.AddItem(2, Strings.MosquitoChangeGripperHelp2, HelpItems.GE_Step2_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            pnl.AddItem(3, Strings.MosquitoChangeGripperHelp3, HelpItems.GE_Step3_1024, string.Empty);
            pnl.AddItem(4, Strings.MosquitoChangeGripperHelp4, HelpItems.GE_Step4_1024, string.Empty);
            pnl.AddItem(5, Strings.MosquitoChangeGripperHelp5, HelpItems.GE_Step5_1024, string.Empty);
            pnl.AddItem(6, Strings.MosquitoChangeGripperHelp6, HelpItems.GE_Step6_1024, string.Empty);
            pnl.AddItem(7, Strings.MosquitoChangeGripperHelp7, HelpItems.GE_Step7_1024, string.Empty);
            break;

          case HelpTopic.ChangeMeteringSealAndPiston:
            // Header auto-arrangement is switched off only for the eleven-item metering help.
            pnl.AutoArrangeHeaders = false;

            pnl.AddItem(1, Strings.MosquitoChangeMeteringSealHelp1, HelpItems.CMS_Step1_1024, string.Empty);
            pnl.AddItem(2, Strings.MosquitoChangeMeteringSealHelp2, HelpItems.CMS_Step2_1024, string.Empty);
            pnl.PreferredInitialSize = new Size(pnl.PictureBoxWidth, pnl.ActualSize.Height);
            pnl.AddItem(3, Strings.MosquitoChangeMeteringSealHelp3, HelpItems.CMS_Step3_1024, string.Empty);
            pnl.AddItem(4, Strings.MosquitoChangeMeteringSealHelp4, HelpItems.CMS_Step4_1024, string.Empty);
            pnl.AddItem(5, Strings.MosquitoChangeMeteringSealHelp5, HelpItems.CMS_Step5_1024, string.Empty);
            pnl.AddItem(6, Strings.MosquitoChangeMeteringSealHelp6, HelpItems.CMS_Step6_1024, string.Empty);
            pnl.AddItem(7, Strings.MosquitoChangeMeteringSealHelp7, HelpItems.CMS_Step7_1024, string.Empty);
            pnl.AddItem(8, Strings.MosquitoChangeMeteringSealHelp8, HelpItems.CMS_Step8_1024, string.Empty);
            pnl.AddItem(9, Strings.MosquitoChangeMeteringSealHelp9, HelpItems.CMS_Step9_1024, string.Empty);
            pnl.AddItem(10, Strings.MosquitoChangeMeteringSealHelp10, HelpItems.CMS_Step10_1024, string.Empty);
            pnl.AddItem(11, Strings.MosquitoChangeMeteringSealHelp11, HelpItems.CMS_Step11_1024, string.Empty);
            break;
        }
      });

      // The panel is stored as well as returned, so the base class can reach the panel of the
      // latest hint.
      this.helpContent = pnl;
      return pnl;
    }

    /// <summary>
    /// Walks the control tree depth first and turns every ComboBox under the parent into a No/Yes
    /// box. Only the task selection group is passed in, so the step width box in the instrument
    /// control group keeps its own items.
    /// </summary>
    private void InitializeComboBoxes(Control parent)
    {
      foreach (Control child in parent.Controls)
      {
        if (child is ComboBox)
        {
          this.InitializeComboBox(child as ComboBox);
        }
        else
        {
          // Non-combo controls such as labels and the bordered panel are searched too; this is how
          // the gripper and metering boxes inside borderedPanel1 are found.
          this.InitializeComboBoxes(child);
        }
      }
    }

    private void InitializeComboBox(ComboBox comboBox)
    {
      // Replaces the designer items, so index 0 is always No and index 1 Yes, which
      // InitializeProcedureSteps relies on.
      comboBox.Items.Clear();
      comboBox.Items.Add(Strings.No);
      comboBox.Items.Add(Strings.Yes);
      // The index is set before the handler is attached, so setting up a box does not trigger a
      // rebuild.
      comboBox.SelectedIndex = 0;
      comboBox.SelectedIndexChanged += this.comboBox_SelectedIndexChanged;
    }

    /// <summary>
    /// Shared handler for all three task boxes. None of the name cases does anything, so every
    /// change ends in a full rebuild of the step list.
    /// </summary>
    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      string name = ((ComboBox)sender).Name;

      switch (name)
      {
        case "changeNeedleComboBox":
          break;

        case "changePistonComboBox":
          break;

        case "changeGripperComboBox":
          break;
      }

      this.InitializeProcedureSteps();
    }

    /// <summary>
    /// Releases the designer components, including warningProvider, before the base class disposes
    /// the control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup. It creates the task boxes, their labels and the bordered panel inside the
    /// task selection group, places the step width box, needle buttons and warning label in the
    /// instrument control group, and applies localized resources. Layout of the inherited panels is
    /// suspended during setup and resumed at the end.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MosquitoMaintenancePositionsUI));
      this.changeGripperComboBox = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.changeMeteringSealComboBox = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.changeNeedleComboBox = new System.Windows.Forms.ComboBox();
      this.label9 = new System.Windows.Forms.Label();
      this.borderedPanel1 = new BorderedPanel();
      this.needleUpButton = new System.Windows.Forms.Button();
      this.needleDownButton = new System.Windows.Forms.Button();
      this.stepWidthComboBox = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.needleWarningLabel = new System.Windows.Forms.Label();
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
      this.taskSelectionGroupBox.SuspendLayout();
      this.instrumentControlGroupBox.SuspendLayout();
      this.leftPanel.SuspendLayout();
      this.borderedPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).BeginInit();
      this.SuspendLayout();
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
      // hintPictureBox
      // 
      resources.ApplyResources(this.hintPictureBox, "hintPictureBox");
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
      // taskSelectionGroupBox
      // 
      this.taskSelectionGroupBox.Controls.Add(this.changeNeedleComboBox);
      this.taskSelectionGroupBox.Controls.Add(this.label9);
      this.taskSelectionGroupBox.Controls.Add(this.borderedPanel1);
      resources.ApplyResources(this.taskSelectionGroupBox, "taskSelectionGroupBox");
      // 
      // instrumentControlGroupBox
      // 
      this.instrumentControlGroupBox.Controls.Add(this.needleWarningLabel);
      this.instrumentControlGroupBox.Controls.Add(this.label6);
      this.instrumentControlGroupBox.Controls.Add(this.label5);
      this.instrumentControlGroupBox.Controls.Add(this.stepWidthComboBox);
      this.instrumentControlGroupBox.Controls.Add(this.needleDownButton);
      this.instrumentControlGroupBox.Controls.Add(this.needleUpButton);
      resources.ApplyResources(this.instrumentControlGroupBox, "instrumentControlGroupBox");
      // 
      // changeGripperComboBox
      // 
      this.changeGripperComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.changeGripperComboBox.FormattingEnabled = true;
      this.changeGripperComboBox.Items.AddRange(new object[] {
            resources.GetString("changeGripperComboBox.Items"),
            resources.GetString("changeGripperComboBox.Items1")});
      resources.ApplyResources(this.changeGripperComboBox, "changeGripperComboBox");
      this.changeGripperComboBox.Name = "changeGripperComboBox";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // changeMeteringSealComboBox
      // 
      this.changeMeteringSealComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.changeMeteringSealComboBox.FormattingEnabled = true;
      this.changeMeteringSealComboBox.Items.AddRange(new object[] {
            resources.GetString("changeMeteringSealComboBox.Items"),
            resources.GetString("changeMeteringSealComboBox.Items1")});
      resources.ApplyResources(this.changeMeteringSealComboBox, "changeMeteringSealComboBox");
      this.changeMeteringSealComboBox.Name = "changeMeteringSealComboBox";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // changeNeedleComboBox
      // 
      this.changeNeedleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.changeNeedleComboBox.FormattingEnabled = true;
      this.changeNeedleComboBox.Items.AddRange(new object[] {
            resources.GetString("changeNeedleComboBox.Items"),
            resources.GetString("changeNeedleComboBox.Items1")});
      resources.ApplyResources(this.changeNeedleComboBox, "changeNeedleComboBox");
      this.changeNeedleComboBox.Name = "changeNeedleComboBox";
      // 
      // label9
      // 
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      // 
      // borderedPanel1
      // 
      this.borderedPanel1.BackColor = System.Drawing.Color.Transparent;
      this.borderedPanel1.BorderPosition = BorderedPanel.BorderPositionType.All;
      this.borderedPanel1.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
      this.borderedPanel1.Controls.Add(this.changeGripperComboBox);
      this.borderedPanel1.Controls.Add(this.label3);
      this.borderedPanel1.Controls.Add(this.changeMeteringSealComboBox);
      this.borderedPanel1.Controls.Add(this.label2);
      resources.ApplyResources(this.borderedPanel1, "borderedPanel1");
      this.borderedPanel1.Name = "borderedPanel1";
      // 
      // needleUpButton
      // 
      resources.ApplyResources(this.needleUpButton, "needleUpButton");
      this.needleUpButton.Name = "needleUpButton";
      this.needleUpButton.UseVisualStyleBackColor = true;
      // 
      // needleDownButton
      // 
      resources.ApplyResources(this.needleDownButton, "needleDownButton");
      this.needleDownButton.Name = "needleDownButton";
      this.needleDownButton.UseVisualStyleBackColor = true;
      // 
      // stepWidthComboBox
      // 
      this.stepWidthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.stepWidthComboBox.FormattingEnabled = true;
      resources.ApplyResources(this.stepWidthComboBox, "stepWidthComboBox");
      this.stepWidthComboBox.Name = "stepWidthComboBox";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // warningProvider
      // 
      this.warningProvider.ContainerControl = this;
      resources.ApplyResources(this.warningProvider, "warningProvider");
      // 
      // needleWarningLabel
      // 
      resources.ApplyResources(this.needleWarningLabel, "needleWarningLabel");
      this.needleWarningLabel.ForeColor = System.Drawing.Color.Red;
      this.needleWarningLabel.Name = "needleWarningLabel";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "MosquitoMaintenancePositionsUI";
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
      this.taskSelectionGroupBox.ResumeLayout(false);
      this.taskSelectionGroupBox.PerformLayout();
      this.instrumentControlGroupBox.ResumeLayout(false);
      this.instrumentControlGroupBox.PerformLayout();
      this.leftPanel.ResumeLayout(false);
      this.borderedPanel1.ResumeLayout(false);
      this.borderedPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).EndInit();
      this.ResumeLayout(false);

    }
  }
}
