/*
 * Runs a three-step sampler maintenance procedure with the operator, built on the task-list base
 * UI. Each step first sets the step's state to processing. The steps are: preparation, with the
 * arm parked and a setup dialog; the rewet run on a background task, with repeated prompts and
 * retries; and a final eject to waste, which parks the valve and homes the arm. The steps share
 * the errorMessage field, which the error and abort handlers set. The FinalizeProcedureStep
 * overloads marshal step results to the UI thread. They can also click the start button, which
 * moves the list to the next step.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.TaskList;
using static Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	#region Class HathiReWetPumpToolUI

	public class HathiReWetPumpToolUI : TaskListUI, ILdtVisualStyleSupport
	{
		#region Private variables

		/// <summary>
		/// Outcome codes passed to the callback of DoExecuteReWetMeteringPump; Undefined is the
		/// starting value and remains when the event code matches none of the three known codes.
		/// </summary>
		private enum ProcedureResult
		{
			Succeeded,
			Failed,
			Error,
			Aborted,
			Undefined,
		}

		/// <summary>
		/// Created once, on the first UIInitialized event, from the base instrument's driver and
		/// module under test.
		/// </summary>
		private HathiDevice hathiDevice;
		private IContainer components = null;
		/// <summary>
		/// Set by HandleError and HandleAbortedByUser and shown as an error hint at the start of
		/// the eject step, so a failure in an earlier step stays visible during cleanup.
		/// </summary>
		private string errorMessage;

		#endregion

		#region Constructor

		public HathiReWetPumpToolUI()
		{
			this.InitializeComponent();
			this.errorMessage = string.Empty;

			// The device is created only while the field is null, so later UIInitialized events
			// reuse it, but the step list is rebuilt on every one.
			this.UIInitialized += (a, b) =>
			{
				if (this.hathiDevice == null)
				{
					this.hathiDevice = new HathiDevice(base.Instrument.DeviceDriver, base.ModuleUnderTest);
					this.hathiDevice.PropertyChanged += (sender, e) =>
					{
						switch (e.PropertyName)
						{
							case nameof(HathiDevice.Drawer):
								break;

							case nameof(HathiDevice.BedConfiguration):
								break;
						}
					};
				}

				this.InitializeProcedureSteps();
			};
		}

		#endregion

		#region Procedure Step methods

		private void PerformStepPreparation(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			base.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, this.helpContent);
			e.StepData.State = ViewState.Processing;

			// show warning
			this.DoInvokeMethod(() =>
			{
				MessageBox.Show(this, Strings.MaintenanceArmInjuryWarning, this.Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			});

			// Move Arm to Park position
			this.hathiDevice.MoveArmToParkPosition();

			// show user how to prepare the sampler for the rewet procedure
			HathiReWetPumpStartDialog rewetStartDialog = new HathiReWetPumpStartDialog();
			rewetStartDialog.Description = Strings.HathiReWetPreparationInstructions;
			rewetStartDialog.Picture = Images.HathiReWetStepPreparation;
			rewetStartDialog.Text = Strings.HathiReWetPreparationStep;
			rewetStartDialog.WarningMessage = Strings.MaintenanceArmInjuryWarning;

			// Any result other than OK, such as closing the dialog, marks the test aborted instead
			// of finalizing the step, so the start button is not clicked automatically.
			if (rewetStartDialog.ShowDialog(this) != DialogResult.OK)
			{
				this.HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.HathiReWetAbortedByUserMessage);
			}
			else
			{
				// Success with an automatic start-button click moves the list straight on to the
				// rewet step.
				base.FinalizeProcedureStep(e.StepData, true, true);
			}

			// The dialog is disposed explicitly because it is created anew for each run of the
			// step.
			rewetStartDialog.Dispose();
		}

		private void PerformStepExecuteReWetProcedure(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			base.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information);
			e.StepData.State = ViewState.Processing;

			// NotInitialized is what makes the loop below run its first pass; a later reset to
			// this state starts another attempt.
			HathiDevice.ProcedureReply procedureReply = new HathiDevice.ProcedureReply(HathiDevice.ProcedureState.NotInitialized, new LCReplyData());

			bool isEjectRequired = true;
			// Holds Error only for the first prompt: cancelling before any rewet has run reports
			// Error, while cancelling on a retry prompt reports AbortedByUser, because the value
			// changes after the first pass.
			ViewState abortedByUserViewState = ViewState.Error;

			// THREAD START
			Task.Run(() =>
			{
				// ejecting fluids to waste
				// Eject - (Fluid to eject 1 -> YES, Volume of fluid to eject 0 µL, Sed mode 1 -> WASH, 4000 µL)
				LCReplyData replyData = base.SendCommand("EJECT:WASTE 1,0,1,4000");

				// Move valve to Path 1
				// (Path 1 -> WASH PORT)
				replyData = base.SendCommand("SERVICE:SV:PUTONE:PATH 1");

				// Each pass prompts, runs the rewet and handles the result; the loop repeats only
				// when a Failed result is followed by "Yes", which resets the state to
				// NotInitialized. Every other outcome leaves a different state and ends the task.
				while (procedureReply.State == HathiDevice.ProcedureState.NotInitialized)
				{
					this.DoInvokeMethod(() =>
					{
						// user is asked to fill the needles
						DialogResult result = MessageBox.Show(this, Strings.HathiStartReWetMessage, Strings.HathiStartReWetCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

						if (result == DialogResult.Cancel)
						{
							procedureReply = new HathiDevice.ProcedureReply(HathiDevice.ProcedureState.Aborted, new LCReplyData());
							this.HandleAbortedByUser(true, e.StepData, abortedByUserViewState, Strings.HathiReWetAbortedByUserMessage);
							this.FinalizeProcedureStep(e.StepData, abortedByUserViewState, false, isEjectRequired, this.errorMessage);
						}
						else
						{
							e.StepData.State = ViewState.None;
						}
					});

					// Checks the state written inside the invoked block, so a cancel returns from
					// the task before any rewet command is sent.
					if (procedureReply.State == HathiDevice.ProcedureState.Aborted)
					{
						// if user canceled the procedure, exit the procedure step execution code
						return;
					}

					isEjectRequired = true;
					abortedByUserViewState = ViewState.AbortedByUser;

					// execute REWET routine
					procedureReply = this.hathiDevice.DoExecuteReWetMeteringPump();

					this.DoInvokeMethod(() =>
					{
						e.StepData.State = ViewState.Processing;

						// The device call runs off the UI thread, and its result is evaluated here
						// on the UI thread, where dialogs and step state can be touched.
						switch (procedureReply.State)
						{
							case HathiDevice.ProcedureState.Finished:
								this.FinalizeProcedureStep(e.StepData, true, true, this.errorMessage);
								break;

							case HathiDevice.ProcedureState.Aborted:
								this.FinalizeProcedureStep(e.StepData, false, isEjectRequired, this.errorMessage);
								break;

							case HathiDevice.ProcedureState.ProcedureError:
							case HathiDevice.ProcedureState.ReplyError:
							case HathiDevice.ProcedureState.Undefined:
								{
									string errorMessage;
									// Only ReplyError includes the device's localized code
									// description in the message; ProcedureError and Undefined
									// share the generic aborted-with-error text.
									if (procedureReply.State == HathiDevice.ProcedureState.ReplyError)
									{
										errorMessage = string.Format(Strings.HathiReWetReplyError, procedureReply.ReplyData.CodeDescriptionLocalized);
									}
									else
									{
										errorMessage = Strings.HathiReWetAbortedWithError;
									}

									this.HandleError(true, e.StepData, errorMessage);
									MessageBox.Show(this, errorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
									this.FinalizeProcedureStep(e.StepData, false, isEjectRequired, this.errorMessage);
								}
								break;

							case HathiDevice.ProcedureState.Failed:
								// "Yes" resets the state so the loop prompts again and reruns the
								// rewet; "No" records the failure and still advances to the eject
								// step, because the start button is clicked.
								if (System.Windows.Forms.MessageBox.Show(this, Strings.HathiReWetTryAgain, Application.ProductName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
								{
									procedureReply = new HathiDevice.ProcedureReply(HathiDevice.ProcedureState.NotInitialized, new LCReplyData());
								}
								else
								{
									// if user wants to cancel, finalize procedure step
									this.HandleError(true, e.StepData, Strings.HathiReWetProcedureFailed);
									this.FinalizeProcedureStep(e.StepData, false, true, this.errorMessage);
								}
								break;
						}
					});
				}
			});
			// THREAD END
		}

		private void PerformStepEjectToWaste(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			// if an error occurred in a previous step show its text
			if (!string.IsNullOrEmpty(this.errorMessage))
			{
				base.SetHintBoxProperties(this.errorMessage, MessageBoxIcon.Error, this.helpContent);
			}

			e.StepData.State = ViewState.Processing;

			// prompt operator
			HathiReWetPumpStartDialog ejectStartDialog = new HathiReWetPumpStartDialog();
			ejectStartDialog.Description = Strings.HathiReWetCleanUpInstructions;
			ejectStartDialog.Picture = Images.HathiReWetStepCleanup;
			ejectStartDialog.Text = Strings.HathiReWetEjectStep;

			LCReplyData rawData;

			if (ejectStartDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Eject - Ejects all fluids in the Hathi sampler to waste
				// fluid to eject = 1 (yes)
				// volume in µl = 10000
				// wash cycles = 1
				// airgap = 4000 µl
				rawData = base.SendCommand("EJECT:WASTE 1,10000,1,4000", 0, "33191", "33192", "33193");

				// The step succeeds only if the device accepted the eject command; either way the
				// start button is clicked.
				this.FinalizeProcedureStep(e.StepData, rawData.IsAcceptedCommand, true, this.errorMessage);
			}
			else
			{
				// Declining the cleanup dialog marks the step as an error but still auto-advances,
				// and no eject is sent.
				this.FinalizeProcedureStep(e.StepData, ViewState.Error, false, true, this.errorMessage);
			}

			ejectStartDialog.Dispose();

			// Move valve to Park Position
			base.SendCommand("SERVICE:SV:PUTONE:PATH 0");

			// Move the Arm to Home position
			this.hathiDevice.MoveArmToHomePosition();
		}

		#endregion

		#region Command Related Methods

		/// <summary>
		/// Sends the command without waiting and reports through the callback. A reply that was not
		/// accepted, or one without LCEventData, yields Error, and an unlisted event code yields
		/// Undefined. A null callback means the result is dropped.
		/// </summary>
		private void DoExecuteReWetMeteringPump(Action<ProcedureResult> callback)
		{
			// command Execute ReWet Routine (SQT) - Jython, MANUAL
			// Args:
			// 1 service tip (0, positive integer)
			// 2 number of reweting cycles (0, positive integer)
			// 3 reweting cycle waiting time between in s (0, positive integer)
			// 4 perform a reweting cycle using high flow rate (fluid path 1) or low flow rate (fluid path 2) (1 (fluid path 2), 0 (fluid path 1))
			// 33194 ProcedureSuceeded: Test completed successfully.
			// 33195 ProcedureAborted: The active test process was interrupted.
			// 33196 ProcedureFailed: Test failed.

			base.SendCommandAsynchronous("DRAW:DPORT 1, 10, 0, 0", 0, new string[] { "33194", "33195", "33196" },
				(ReplyEventArgs e) =>
			{
				LCReplyData rawData = e.ReplyData;
				LCEventData eventData = rawData.AdditionalLabDeviceData as LCEventData;

				ProcedureResult procedureResult = ProcedureResult.Undefined;

				if (!rawData.IsAcceptedCommand || eventData == null)
				{
					procedureResult = ProcedureResult.Error;
				}
				else
				{
					switch (eventData.CodeNumber)
					{
						case 33194:
							// Test completed successfully
							procedureResult = ProcedureResult.Succeeded;
							break;

						case 33195:
							// The active test process was interrupted.
							procedureResult = ProcedureResult.Aborted;
							break;

						case 33196:
							// Test failed.
							procedureResult = ProcedureResult.Failed;
							break;
					}
				}

				if (callback != null)
				{
					callback(procedureResult);
				}
			});
		}

		#endregion

		#region Methods for handling 'Step Visualization' and 'Error handling'

		private void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, bool isSucceeded, bool doPerformStartButtonClick, string errorMessage)
		{
			// Maps the flag to a view state: true gives OK, false gives Error.
			this.FinalizeProcedureStep(procedureStepData, isSucceeded ? ViewState.OK : ViewState.Error, isSucceeded, doPerformStartButtonClick, errorMessage);
		}

		private void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, ViewState viewState, bool isSucceeded, bool doPerformStartButtonClick, string errorMessage)
		{
			// All changes run through DoInvokeMethod, so background callers such as the rewet task
			// can finalize steps.
			this.DoInvokeMethod(() =>
			{
				procedureStepData.State = viewState;

				if (!string.IsNullOrEmpty(errorMessage))
				{
					base.SetHintBoxProperties(errorMessage, MessageBoxIcon.Error);
				}
				else
				{
					base.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
				}

				// Step is finished
				this.startButton.Enabled = this.procedureSteps.IsAnyStepPending && (doPerformStartButtonClick || isSucceeded) && this.CanEnableStartButton();

				if (doPerformStartButtonClick)
				{
					// The click is queued with DoBeginInvokeMethod instead of run inline, so the
					// next step starts only after this state update has finished.
					this.DoBeginInvokeMethod(() => { this.startButton.PerformClick(); });
				}
			});
		}

		private void HandleError(bool canClose, TaskListProcedureStepData procedureStepData, string errorMessage)
		{
			// canClose is set at once, but the message and the disabled start button are queued to
			// the UI thread with BeginInvoke before the base handler runs.
			this.canClose = canClose;

			this.BeginInvoke(new MethodInvoker(() =>
			{
				this.errorMessage = errorMessage;
				this.startButton.Enabled = false;
			}));

			base.HandleError(procedureStepData, errorMessage);
		}

		/// <summary>
		/// Besides showing the message as a warning, this stores it as the shared error text, so
		/// the eject step shows it too. It writes result values with an AbortedbyUser status and
		/// updates the LRS file. An empty message clears the hint box instead.
		/// </summary>
		protected void HandleAbortedByUser(bool canClose, TaskListProcedureStepData procedureStepData, ViewState viewState, string message)
		{
			this.DoInvokeMethod(() =>
			{
				this.errorMessage = message;

				if (string.IsNullOrEmpty(message))
				{
					base.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
				}
				else
				{
					base.SetHintBoxProperties(message, MessageBoxIcon.Warning);
				}

				procedureStepData.State = viewState;

				this.CreateTestResultValues(true);
				this.Test.TestResult.SET_TESTSTATUS = Xml.TESTSTATUS.AbortedbyUser;

				this.UpdateLRSFile();
			});
		}

		#endregion

		#region base methods overrides

		protected override void InitializeProcedureSteps()
		{
			this.startButton.Enabled = false;
			base.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

			// The collections are cleared first so repeated initialization does not duplicate
			// steps or results; the steps then run in the order they are added here.
			this.procedureSteps.Clear();
			this.resultValues.Clear();
			this.hiddenResultValues.Clear();
			this.emfCountersForReset.Clear();

			this.procedureSteps.AddStep(Strings.HathiReWetPreparationStep, string.Empty, this.PerformStepPreparation);
			this.procedureSteps.AddStep(Strings.HathiReWetExecuteProcedureStep, string.Empty, this.PerformStepExecuteReWetProcedure);
			this.procedureSteps.AddStep(Strings.HathiReWetEjectStep, string.Empty, this.PerformStepEjectToWaste);

			base.InitializeProcedureSteps();
		}

		#endregion

		#region Default UserControl methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(4, 3);
			// 
			// rightSidePanel
			// 
			this.rightSidePanel.Location = new System.Drawing.Point(7, 3);
			this.rightSidePanel.Size = new System.Drawing.Size(771, 547);
			// 
			// hintBox
			// 
			this.hintBox.Size = new System.Drawing.Size(771, 66);
			// 
			// hintBackgroundPanel
			// 
			this.hintBackgroundPanel.Size = new System.Drawing.Size(753, 40);
			// 
			// hintLabel
			// 
			this.hintLabel.Size = new System.Drawing.Size(666, 38);
			// 
			// groupBox3
			// 
			this.groupBox3.Size = new System.Drawing.Size(771, 83);
			// 
			// statusBox
			// 
			this.statusBox.Location = new System.Drawing.Point(662, 37);
			// 
			// StatusLabel
			// 
			this.StatusLabel.Location = new System.Drawing.Point(487, 38);
			// 
			// panel2
			// 
			this.panel2.Location = new System.Drawing.Point(0, 215);
			this.panel2.Size = new System.Drawing.Size(771, 11);
			// 
			// procedureGroupBox
			// 
			this.procedureGroupBox.Location = new System.Drawing.Point(0, 354);
			this.procedureGroupBox.Size = new System.Drawing.Size(771, 193);
			// 
			// procedureView
			// 
			this.procedureView.Size = new System.Drawing.Size(753, 162);
			// 
			// confirmationBox
			// 
			this.confirmationBox.Size = new System.Drawing.Size(771, 66);
			// 
			// confirmationPanel
			// 
			this.confirmationPanel.Size = new System.Drawing.Size(753, 40);
			// 
			// taskSelectionGroupBox
			// 
			this.taskSelectionGroupBox.Size = new System.Drawing.Size(1, 547);
			// 
			// instrumentControlGroupBox
			// 
			this.instrumentControlGroupBox.Size = new System.Drawing.Size(771, 128);
			// 
			// leftPanel
			// 
			this.leftPanel.Size = new System.Drawing.Size(1, 547);
			this.leftPanel.Visible = false;
			// 
			// HathiReWetPumpToolUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "HathiReWetPumpToolUI";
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
			this.ResumeLayout(false);

		}

		#endregion

		#endregion
	}

	#endregion
}
