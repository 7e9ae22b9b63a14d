namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;
	using Agilent.LabDeviceToolkit.IO;
	using Agilent.LabDeviceToolkit.LC.TaskList;
	using static Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView;
	using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
	using Agilent.LabDeviceToolkit.Xml;

	/// <summary>
	/// The Mosquito Auto Referencing UI.
	/// </summary>
    public partial class MosquitoAutoReferencingUI : TaskListUI, ILdtVisualStyleSupport
    {
		/// <summary>
		/// One row of the alignment report: a named value before and after calibration.
		/// </summary>
		private class AlignmentValue
		{
			public string Name { get; set; }

			public string Format { get; set; }

			public double OldValue { get; set; }

			public double NewValue { get; set; }

			public string OldValueFormatted
			{
				get
				{
					return GetFormattedValue(this.OldValue);
				}
			}

			public string NewValueFormatted
			{
				get
				{
					return GetFormattedValue(this.NewValue);
				}
			}

			/// <summary>
			/// With the default "{0}" format, the invariant culture always prints a point as
			/// decimal separator.
			/// </summary>
			public AlignmentValue(string name, double oldValue, double newValue)
			{
				this.Initialize(name, oldValue, newValue, "{0}");
			}

			public AlignmentValue(string name, double oldValue, double newValue, string format)
			{
				this.Initialize(name, oldValue, newValue, format);
			}

			private string GetFormattedValue(double value)
			{
				// Equals, unlike ==, treats NaN as equal to NaN. Values never read from the
				// instrument therefore print the localized not-applicable text instead of "NaN".
				if (value.Equals(double.NaN))
				{
					return Strings.ResourceManager.GetString("NotApplicable", CultureInfo.InvariantCulture);
				}

				return string.Format(CultureInfo.InvariantCulture, this.Format, value);
			}

			private void Initialize(string name, double oldValue, double newValue, string format)
			{
				this.Name = name;
				this.OldValue = oldValue;
				this.NewValue = newValue;
				this.Format = format;
			}
		}

		private List<AlignmentValue> alignmentValues;
		private TaskListProcedureStepData calibrationStep;
		private string calibrationValuesBeforeCalibrationStep;

		/// <summary>
		/// Initializes a new instance of the <see cref="MosquitoAutoReferencingUI"/> class.
		/// </summary>
		public MosquitoAutoReferencingUI()
		{
			// The alignment list is built before InitializeProcedureSteps, so the report always
			// has its four rows even before any value has been read.
			this.InitializeComponent();

			// The order of these four entries must match the order of the parts in the TRAY:TWST?
			// reply, because SetAlignmentValues addresses them by index 0 to 3. NaN marks a value
			// not yet read.
			this.alignmentValues = new List<AlignmentValue>();
			this.alignmentValues.Add(new AlignmentValue("X-Offset", double.NaN, double.NaN));
			this.alignmentValues.Add(new AlignmentValue("Y-Offset", double.NaN, double.NaN));
			this.alignmentValues.Add(new AlignmentValue("Tray Twist", double.NaN, double.NaN));
			this.alignmentValues.Add(new AlignmentValue("Theta Correction", double.NaN, double.NaN));

			this.calibrationStep = null;
			this.calibrationValuesBeforeCalibrationStep = string.Empty;

			this.DoShowHelpAutomatically = true;

			this.InitializeComboBoxes(this.taskSelectionGroupBox);
			this.InitializeProcedureSteps();
		}

		/// <summary>
		/// Overrides the <see cref="M:Agilent.LabDeviceToolkit.LC.TaskList.TaskListUI.CreateTestResultValues(System.Boolean)"/> method.
		/// </summary>
		/// <param name="createTable">True if a table should also be created, else false.</param>
		protected override void CreateTestResultValues(bool createTable)
		{
			base.CreateTestResultValues(createTable);

			// Add the alignment values.
			TABLE alignmentTable = this.AddOrGetResultTable(Strings.MosquitoAutoRefResValAlignmentSummary, new List<string> { Strings.MosquitoAutoRefResValAlignmentParameter, Strings.MosquitoAutoRefResValOldValue, Strings.MosquitoAutoRefResValNewValue }, DISPLAYLEVEL.Advanced);
			alignmentTable.SET_MIN_VISIBILITY_LEVEL = 40;
			alignmentTable.ROWS = new ROW[] { };

			foreach (AlignmentValue alignmentValue in this.alignmentValues)
			{
				this.AddResultTableRow(alignmentTable, alignmentValue.Name, alignmentValue.OldValueFormatted, alignmentValue.NewValueFormatted);
			}
		}

		protected override void InitializeProcedureSteps()
		{
			this.startButton.Enabled = false;
			this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

			this.procedureSteps.Clear();
			this.resultValues.Clear();
			this.hiddenResultValues.Clear();
			this.emfCountersForReset.Clear();

			this.prerequisitesBox.Visible = true;

			// Create the procedure steps.
			this.procedureSteps.AddStep(Strings.MosquitoAutoRefStep0, Strings.MosquitoAutoRefStepHint0, this.PerformCheckTrays);
			this.procedureSteps.AddStep(Strings.MosquitoAutoRefStep1, Strings.MosquitoAutoRefStepHint1, this.PerformMountFixture);
			this.procedureSteps.AddStep(Strings.MosquitoAutoRefStep2, Strings.MosquitoAutoRefStepHint2, this.PerformMountGripperAdapter);
			// The calibration step is kept so PerformRemoveGripperAdapter can check whether it
			// completed before recording the new alignment values.
			this.calibrationStep = this.procedureSteps.AddStep(Strings.MosquitoAutoRefStep3, Strings.MosquitoAutoRefStepHint3, this.PerformCalibration);
			this.procedureSteps.AddStep(Strings.MosquitoAutoRefValidationStep, Strings.MosquitoAutoRefValidationStepHint, this.PerformValidation);
			this.procedureSteps.AddStep(Strings.MosquitoAutoRefStep4, Strings.MosquitoAutoRefStepHint4, this.PerformRemoveGripperAdapter);
			this.procedureSteps.AddStep(Strings.MosquitoAutoRefStep5, Strings.MosquitoAutoRefStepHint5, this.PerformRemoveFixture);

			if (this.procedureSteps.IsAnyStepPending && this.emfCountersForReset.Count > 0)
			{
				this.procedureSteps.AddStep(Strings.HoudiniMaintenanceResetEMFCounters, string.Empty, this.PerformResetEMFCounters);
			}

			base.InitializeProcedureSteps();
		}

		/// <summary>
		/// Closing of the form is about to be done.
		/// </summary>
		/// <returns>True if all instrument flows have been stopped, else false.</returns>
		public override bool CanClose()
		{
			// Move the robot to the home position.
			if (base.CanClose())
			{
				this.SendCommand("HOME");

				return true;
			}

			return this.canClose;
		}

		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			// The base style is applied first so that the colors set below take precedence over
			// it.
			base.ApplyVisualStyle(visualStyle);

			// Overwrite the visual style defined colors.
			this.prerequisitesLabel.BackColor = Color.White;
			this.hintLabel.BackColor = Color.FromKnownColor(KnownColor.Info);
			this.confirmationPanel.BackColor = Color.White;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Private Methods

		private void RemoveEMFCounters(params string[] emfCounters)
		{
			if (emfCounters == null || emfCounters.Length == 0)
			{
				return;
			}

			foreach (string emfCounter in emfCounters)
			{
				this.RemoveEmfCounterForReset(this.ModuleUnderTest, emfCounter);
			}
		}

		/// <summary>
		/// Extracts the theta correction values from the command reply and stores the values into this.alignmentValues.
		/// </summary>
		/// <param name="reply">The command reply to process.</param>
		/// <param name="isOldValues">True if the values before a calibration should be set (old values), else false (new values).</param>
		private void SetAlignmentValues(LCReplyData reply, bool isOldValues)
		{
			if (reply == null || !reply.IsAcceptedCommand)
			{
				return;
			}

			// Reply should contain always 4 values: X-Offset, Y-Offset, Tray Twist, Theta Correction
			string[] replyParts = reply.Reply.Split(',');
			// Any other part count leaves all four values unchanged. They then stay NaN and print
			// as not applicable.
			if (replyParts.Length != 4)
			{
				// in simulator mode
				return;
			}

			double tryFetchValue;
			// Each part is parsed on its own. A part that fails to parse keeps its earlier value,
			// while the other parts are still set.
			if (isOldValues)
			{
				if (double.TryParse(replyParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[0].OldValue = tryFetchValue;
				}

				if (double.TryParse(replyParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[1].OldValue = tryFetchValue;
				}

				if (double.TryParse(replyParts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[2].OldValue = tryFetchValue;
				}

				if (double.TryParse(replyParts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[3].OldValue = tryFetchValue;
				}
			}
			else
			{
				if (double.TryParse(replyParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[0].NewValue = tryFetchValue;
				}

				if (double.TryParse(replyParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[1].NewValue = tryFetchValue;
				}

				if (double.TryParse(replyParts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[2].NewValue = tryFetchValue;
				}

				if (double.TryParse(replyParts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out tryFetchValue))
				{
					this.alignmentValues[3].NewValue = tryFetchValue;
				}
			}
		}

		/// <summary>
		/// 1. Checks if the tray type is the calibration tray. If not a dialog will show up to exchange the tray.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformCheckTrays(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.prerequisitesBox.Visible = false;
			// Start stays disabled until the calibration tray has been confirmed.
			this.startButton.Enabled = false;

			this.canClose = true;  // It's not possible to stop a command
			e.StepData.State = ViewState.Processing;

			LCReplyData reply = this.SendCommand("TRAY:TYPE?");
			if (!reply.IsAcceptedCommand)
			{
				this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code));
				return;
			}

			// "107,107" is the calibration tray.
			while (reply.Reply != "107,107")
			{
				// The tray type is queried again after each dialog. The loop ends only when the
				// calibration tray is reported or the user cancels.
				MosquitoInsertTrayMessageBox messageBox = new MosquitoInsertTrayMessageBox();

				DialogResult dialogResult = messageBox.ShowDialog(this);
				if (dialogResult == DialogResult.Cancel)
				{
					this.FinalizeProcedureStep(e.StepData, false, false);
					e.StepData.State = ViewState.AbortedByUser;

					return;
				}

				reply = this.SendCommand("TRAY:TYPE?");
			}

			this.startButton.Enabled = true;
			this.FinalizeProcedureStep(e.StepData, true, true);
		}

		/// <summary>
		/// 2. Moves the robot and shows a dialog to confirm the mounting of the calibration device. After a COLLIDE event due to the mounting of the calibration device
		/// the robot arm is moved to the home position again.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformMountFixture(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.SetHintBoxProperties(Strings.MosquitoAutoRefWaitForHomePos, MessageBoxIcon.Information);
			// helpContent is cleared so the hint shown at event 34215 carries no help content from
			// an earlier step.
			this.helpContent = null;
			e.StepData.State = ViewState.Processing;

			// SendHome blocks until the first reply, so the confirmation dialog opens only after
			// the robot has answered. Passing false leaves finalizing to this method, unless HOME
			// is rejected or times out.
			bool isStepFinalized = this.SendHome(e, false);

			MosquitoAutoReferencingConfirmFixtureForm confirmForm = new MosquitoAutoReferencingConfirmFixtureForm();

			DialogResult dialogResult = confirmForm.ShowDialog(this);
			if (isStepFinalized)
			{
				// The HOME callback has already ended this step as failed.
				return;
			}

			if (dialogResult == DialogResult.Cancel)
			{
				base.FinalizeProcedureStep(e.StepData, false, false);
				e.StepData.State = ViewState.AbortedByUser;
			}
			else
			{
				base.FinalizeProcedureStep(e.StepData, true, true);
			}
		}

		/// <summary>
		/// 3. Moves the robot and shows a dialog to confirm the mounting of the gripper adapter. In addition the theta correction values are read before a
		/// calibration is done.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformMountGripperAdapter(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.SetHintBoxProperties(Strings.MosquitoAutoRefWaitForChangeGripperPos, MessageBoxIcon.Information);
			this.helpContent = null;
			e.StepData.State = ViewState.Processing;

			LCReplyData reply = this.SendCommand("TRAY:TWST?");
			if (reply.IsAcceptedCommand)
			{
				// The reply is kept verbatim so PerformValidation can write it back with TRAY:TWST
				// if validation fails. It stays empty when this query is rejected, and then
				// nothing is restored.
				this.calibrationValuesBeforeCalibrationStep = reply.Reply;

				// I.e.: 0.220927,0.288709,0.402119,-0.019896
				this.hiddenResultValues.Add(Strings.MosquitoAutoRefResValCalibValBefore, reply.Reply);
				this.SetAlignmentValues(reply, true);
			}

			// As with the fixture, the dialog follows the first reply, and this method finalizes
			// the step.
			this.SendTrayCalibPrep(e, false);

			MosquitoAutoReferencingConfirmGripperAdapterForm confirmForm = new MosquitoAutoReferencingConfirmGripperAdapterForm();

			DialogResult dialogResult = confirmForm.ShowDialog(this);
			if (dialogResult == DialogResult.Cancel)
			{
				base.FinalizeProcedureStep(e.StepData, false, false);
				e.StepData.State = ViewState.AbortedByUser;
			}
			else
			{
				base.FinalizeProcedureStep(e.StepData, true, true);
			}
		}

		/// <summary>
		/// 4. Calls the "Tray:calib" command and handles the possible event "34225".
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformCalibration(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information);
			e.StepData.State = ViewState.Processing;

			this.helpContent = null;
			this.canClose = false;  // It's not possible to stop a command

			try
			{
				// The callback handles four outcomes: a rejected command, no event (reported as a
				// timeout), event 34370 (success) and event 34225 (retry dialog). Each outcome
				// sets canClose back to true.
				this.SendCommandAsynchronous("TRAY:CALIB", 80000, new[] { "34370", "34225" }, e2 =>
				{
					LCReplyData reply = e2.ReplyData;

					LCEventData potentialEvent = reply.AdditionalLabDeviceData as LCEventData;

					if (!reply.IsAcceptedCommand)
					{
						this.FinalizeProcedureStep(e.StepData, false, false);

						this.DoInvokeMethod(() =>
						{
							// Show the error text to the user.
							this.startButton.Enabled = true;
							this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code));
						});

						this.canClose = true;
					}
					else if (potentialEvent == null)
					{
						this.FinalizeProcedureStep(e.StepData, false, false);

						this.DoInvokeMethod(() =>
						{
							// Show the error text to the user.
							this.startButton.Enabled = true;
							this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessage, Strings.ErrorTimeout));
						});

						this.canClose = true;
					}
					else if (potentialEvent.CodeNumber == 34370)
					{
						// Tray:calib success.
						this.FinalizeProcedureStep(e.StepData, true, true);

						this.canClose = true;
					}
					else if (potentialEvent.CodeNumber == 34225)
					{
						// Tray:calib error. Maybe the end tray or frame is not correctly positioned. A dialog will show up
						// and ask the user to verify the end tray and frame.
						// The step will be performed again after this dialog is confirmed.
						this.FinalizeProcedureStep(e.StepData, false, false);
						
						this.DoInvokeMethod(() =>
						{
							this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, potentialEvent.CodeDescriptionLocalized, potentialEvent.Code));

							MosquitoAutoRefErrorWithHintsMessageBox messageBox = new MosquitoAutoRefErrorWithHintsMessageBox();
							messageBox.SelectTab(0);

							if (messageBox.ShowDialog(this) == DialogResult.OK)
							{
								// "Ok" button on the error message box. I.e.: Positioned the frame correctly, do it again.
								this.SendCommand("CLER");
								// OK clears the error with CLER and reruns this whole step with a
								// fresh TRAY:CALIB. Each further 34225 brings the dialog back.
								this.PerformCalibration(sender, e);
							}
							else
							{
								// Activating the "Skip" button on the error message box.
								this.startButton.Enabled = true;
								// Skip moves on by enabling Start and clicking it. The step has
								// already been finalized as failed above.
								this.startButton.PerformClick();
							}
						});

						this.canClose = true;
					}
				});
			}
			catch (Exception ex)
			{
				this.FinalizeProcedureStep(e.StepData, false, false);

				this.DoInvokeMethod(() =>
				{
					// Show the error text to the user.
					this.startButton.Enabled = true;
					this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessage, ex.Message));
				});

				this.canClose = true;
			}
		}

		/// <summary>
		/// 5. Moves the robot and shows a dialog to confirm the removing of the gripper adapter. In addition the theta correction values are read after a
		/// calibration is done.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformRemoveGripperAdapter(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.SetHintBoxProperties(Strings.MosquitoAutoRefWaitForChangeGripperPos, MessageBoxIcon.Information);
			e.StepData.State = ViewState.Processing;

			LCReplyData reply = this.SendCommand("TRAY:TWST?");
			if (reply.IsAcceptedCommand)
			{
				this.hiddenResultValues.Add(Strings.MosquitoAutoRefResValCalibValAfter, reply.Reply);

				// New values are recorded only after a completed calibration. A failed or skipped
				// calibration leaves the new column as not applicable, while the raw reply is
				// still stored as a hidden result.
				if (this.calibrationStep.State == TaskList.ProcedureView.ViewState.OK)
				{
					this.SetAlignmentValues(reply, false);
				}
			}

			// Passing true finishes this step when Next is pressed rather than here.
			this.SendTrayCalibPrep(e, true);
		}

		/// <summary>
		/// 6. Moves the robot and shows a dialog to confirm the removing of the calibration device. After a COLLIDE event due to the removing of the calibration device
		/// the robot arm is moved to the home position again.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformRemoveFixture(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.SetHintBoxProperties(Strings.MosquitoAutoRefWaitForHomePos, MessageBoxIcon.Information);
			e.StepData.State = ViewState.Processing;

			// Passing true finishes this step when Next is pressed rather than here.
			this.SendHome(e, true);
		}

		/// <summary>
		/// 7. Validates that the robot continues to work. In the case a simulator is in use the alignment values are modified to cause a trigger of an EMF.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ProcedureEventArgs"/> instance containing the event data.</param>
		private void PerformValidation(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
		{
			this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information);
			e.StepData.State = ViewState.Processing;

			this.helpContent = null;
			this.canClose = false;  // It's not possible to stop a command

			if (this.ModuleUnderTest.IsSimulator)
			{
				// Answering Yes writes alignment values meant to make the following position check
				// fail, so the restore path below can be run on a simulator. No is the default
				// button.
				if (MessageBox.Show(this, Strings.MosquitoAutoRefValidationSimulatorDetected, Strings.SimulatorDetected, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					// Modify the theta correction based on the former values so EMF triggers.
					this.SendCommand("TRAY:TWST 0.229458,0.423494,-0.537819,0.156959");
				}
			}

			try
			{
				LCReplyData reply = this.SendCommand("VIAL:POS? 102006011");
				if (!reply.IsAcceptedCommand)
				{
					if (reply.CodeNumber == 34402)
					{
						// Location aligned vial does not agree with home position.
						// This means the calibration was not successful.

						if (!string.IsNullOrEmpty(this.calibrationValuesBeforeCalibrationStep))
						{
							// Restore the theta correction before the auto referencing was done so the EMF is cleared.
							this.SendCommand("TRAY:TWST " + this.calibrationValuesBeforeCalibrationStep);
							this.SendCommand("CLER");
						}

						// The step returns to Pending so validation can run again after the
						// dialog.
						this.DoInvokeMethod(() =>
						{
							// Reset this step.
							e.StepData.State = ViewState.None;

							e.StepData.ErrorMessage = Strings.MosquitoAutoRefValidationStepErrorMessage;
							this.SetHintBoxProperties(e.StepData.ErrorMessage, MessageBoxIcon.Error);

							MosquitoAutoRefErrorWithHintsMessageBox messageBox = new MosquitoAutoRefErrorWithHintsMessageBox();
							messageBox.SelectTab(1);

							if (messageBox.ShowDialog(this) == DialogResult.OK)
							{
								// "Ok" button on the error message box.
								this.SendCommand("CLER");
							}
							else
							{
								// Activating the "Skip" button on the error message box.
								this.startButton.Enabled = this.procedureSteps.IsAnyStepPending && this.CanEnableStartButton();

								this.DoBeginInvokeMethod(() =>
								{
									this.startButton.PerformClick();
								});
							}
						});

						this.canClose = true;
					}
					else
					{
						this.DoInvokeMethod(() =>
						{
							// Show the error text to the user.
							this.startButton.Enabled = true;
							this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code));
						});

						this.canClose = true;
					}
				}
				else
				{
					this.FinalizeProcedureStep(e.StepData, true, true);

					this.canClose = true;
				}
			}
			catch (Exception ex)
			{
				this.DoInvokeMethod(() =>
				{
					// Show the error text to the user.
					this.startButton.Enabled = true;
					this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessage, ex.Message));
				});

				this.canClose = true;
			}
		}

		/// <summary>
		/// Sends HOME and handles its reply in a callback. With doWaitForNextButtonPressed false,
		/// the step is not finalized here; the caller finalizes it after its own confirmation
		/// dialog. With true, the step is finalized only when Next is pressed after event 34215.
		/// Event 34217 reports the error and leaves the step unfinalized. A rejected reply or a
		/// timeout finalizes the step as failed here; true is then returned.
		/// </summary>
		private bool SendHome(TaskListProcedureStepData.ProcedureEventArgs e, bool doWaitForNextButtonPressed)
		{
			ManualResetEvent manualResetEvent = new ManualResetEvent(false);
			bool isStepFinalized = false;

			this.SendCommandAsynchronous("HOME", 40000, new[] { "34215", "34217" }, e2 =>
			{
				LCReplyData reply = e2.ReplyData;

				LCEventData potentialEvent = reply.AdditionalLabDeviceData as LCEventData;

				isStepFinalized = !reply.IsAcceptedCommand || potentialEvent == null;

				// Accelerate the next procedure step.
				manualResetEvent.Set();

				if (!reply.IsAcceptedCommand)
				{
					this.FinalizeProcedureStep(e.StepData, false, false);

					this.DoInvokeMethod(() =>
					{
						// Show the error text to the user.
						this.startButton.Enabled = true;
						this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code));
					});

					this.canClose = true;
				}
				else if (potentialEvent == null)
				{
					this.FinalizeProcedureStep(e.StepData, false, false);

					this.DoInvokeMethod(() =>
					{
						// Show the error text to the user.
						this.startButton.Enabled = true;
						this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessage, Strings.ErrorTimeout));
					});

					this.canClose = true;
				}
				else if (potentialEvent.CodeNumber == 34215)
				{
					this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, this.helpContent);
					e.StepData.State = ViewState.Processing;

					if (doWaitForNextButtonPressed)
					{
						this.WaitForNextButtonPressed((a, b) =>
						{
							this.FinalizeProcedureStep(e.StepData, true, true);
						});
					}
				}
				else if (potentialEvent.CodeNumber == 34217)
				{
					// COLLIDE.
					this.DoInvokeMethod(() =>
					{
						this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, potentialEvent.CodeDescriptionLocalized, potentialEvent.Code));
					});

					this.canClose = true;
				}
			});

			manualResetEvent.WaitOne();  // Wait until the first callback was done thus the next procedure step can be executed.

			return isStepFinalized;
		}

		/// <summary>
		/// Same flow as SendHome, for TRAY:CALIB:PREP.
		/// </summary>
		private void SendTrayCalibPrep(TaskListProcedureStepData.ProcedureEventArgs e, bool doWaitForNextButtonPressed)
		{
			ManualResetEvent manualResetEvent = new ManualResetEvent(false);

			this.SendCommandAsynchronous("TRAY:CALIB:PREP", 40000, new[] { "34215", "34217" }, e2 =>
			{
				// Accelerate the next procedure step.
				manualResetEvent.Set();

				LCReplyData reply = e2.ReplyData;

				LCEventData potentialEvent = reply.AdditionalLabDeviceData as LCEventData;

				if (!reply.IsAcceptedCommand)
				{
					this.FinalizeProcedureStep(e.StepData, false, false);

					this.DoInvokeMethod(() =>
					{
						// Show the error text to the user.
						this.startButton.Enabled = true;
						this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code));
					});

					this.canClose = true;
				}
				else if (potentialEvent == null)
				{
					this.FinalizeProcedureStep(e.StepData, false, false);

					this.DoInvokeMethod(() =>
					{
						// Show the error text to the user.
						this.startButton.Enabled = true;
						this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessage, Strings.ErrorTimeout));
					});

					this.canClose = true;
				}
				else if (potentialEvent.CodeNumber == 34215)
				{
					this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, this.helpContent);
					e.StepData.State = ViewState.Processing;

					if (doWaitForNextButtonPressed)
					{
						this.WaitForNextButtonPressed((a, b) =>
						{
							this.FinalizeProcedureStep(e.StepData, true, true);
						});
					}
				}
				else if (potentialEvent.CodeNumber == 34217)
				{
					// COLLIDE.
					this.DoInvokeMethod(() =>
					{
						this.HandleError(e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, potentialEvent.CodeDescriptionLocalized, potentialEvent.Code));
					});

					this.canClose = true;
				}
			});

			manualResetEvent.WaitOne();  // Wait until the first callback was done thus the next procedure step can be executed.
		}

		private void FinishPerformChangePeripheralValveHead(TaskListProcedureStepData.ProcedureEventArgs e)
		{
			e.StepData.State = ViewState.Processing;
			this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangePeripheralValveHeadAfterwardsPressNext, MessageBoxIcon.Question);
			this.startButton.Enabled = this.procedureSteps.IsAnyStepPending;
		}

		private void InitializeComboBoxes(Control parent)
		{
			// Recurses through nested containers so combo boxes at any depth get their No/Yes
			// items. Controls inside a ComboBox itself are not searched.
			foreach (Control childControl in parent.Controls)
			{
				if (childControl is ComboBox)
				{
					this.InitializeComboBox(childControl as ComboBox);
				}
				else
				{
					this.InitializeComboBoxes(childControl);
				}
			}
		}

		private void InitializeComboBox(ComboBox comboBox)
		{
			comboBox.Items.Clear();
			comboBox.Items.Add(Strings.No);
			comboBox.Items.Add(Strings.Yes);
			comboBox.SelectedIndex = 0;

			// The handler is attached after SelectedIndex is set to 0, so the initial selection
			// does not rebuild the steps.
			comboBox.SelectedIndexChanged += this.comboBox_SelectedIndexChanged;
		}

		/// <summary>
		/// Any change of a No/Yes selection rebuilds the step list and clears the result values,
		/// discarding progress of steps already run.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.InitializeProcedureSteps();
		}

		#endregion
	}
}
