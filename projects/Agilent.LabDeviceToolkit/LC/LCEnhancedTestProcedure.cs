using System;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;

using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC
{
	#region class LCEnhancedTestProcedure

	/// <summary>
	/// Drives a step-based test: hooks the procedure events, runs each step's script before or
	/// after the operator acts, stores operator answers as result values and maps the final step
	/// status to a test status.
	/// </summary>
	public class LCEnhancedTestProcedure : LCEnhancedTest
	{
		private List<Thread> m_procedureThreadPool;

		public event EventHandler<EventArgs> BeforeScriptItemRun;

		public LCEnhancedTestProcedure() : base()
		{
		}

		// The procedure's handlers are attached before LdtBase's, so that at AllStepsDone the
		// test's own status ends the test (with its steps stored) before LdtBase finishes it as Done.
		protected override void OnPropertyChanged(string propertyName)
		{
			LCEnhancedTestProcedure_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			base.OnPropertyChanged(propertyName);
		}

		/// <summary>
		/// Script of the current procedure step, or null when there is no definition, no steps, or
		/// the index is negative or past the last step.
		/// </summary>
		public StepScript CurrentScript
		{
			get 
			{
				if (   ((PluginDef != null) && (PluginDef.Steps != null)) 
					&& ((CurrentProcStepIndex > -1) && (PluginDef.Steps.Length > CurrentProcStepIndex))
					 )
					return PluginDef.Steps[CurrentProcStepIndex].Script;
				else
					return null;
			}
		}

		/// <summary>
		/// The two timing properties below are complementary for the listed interaction kinds, so a
		/// step's script runs exactly once: NEW_TEST_START runs before, NEW_TEST after, and
		/// user-input steps follow the script's Timing.
		/// </summary>
		private bool ExecuteScriptBeforeUserInteraction
		{
			get
			{
				// Without a procedure or current step the script runs up front; the
				// after-interaction property below has no such guard and expects a current step.
				if ((Procedure == null) || (Procedure.CurrentStep == null))
					return true;

				switch (Procedure.CurrentStep.STEPINTERACTION)
				{
					case STEPINTERACTION.NoInteraction: return true;
					case STEPINTERACTION.UserConfirmation:       return false;
					case STEPINTERACTION.UserInput:
					case STEPINTERACTION.AllowSkip:
						StepScript script = this.CurrentScript;
						if ((script != null) && (script.Timing == ScriptTiming.BeforeUserInteraction))
							return true;
						else
							return false;
				}
				// Any other interaction kind runs its script before interaction and never after.
				return true;
			}
		}

		private bool ExecuteScriptAfterUserInteraction
		{
			get
			{
				switch (Procedure.CurrentStep.STEPINTERACTION)
				{
					case STEPINTERACTION.NoInteraction: return false;
					case STEPINTERACTION.UserConfirmation:       return true;
					case STEPINTERACTION.UserInput:
					case STEPINTERACTION.AllowSkip:
						StepScript script = this.CurrentScript;
						if ((script != null) && (script.Timing == ScriptTiming.BeforeUserInteraction))
							return false;
						else
							return true;
				}
				return false;
			}  // get
		}  // property ExecuteScriptAfterUserInteraction

		protected void LCEnhancedTestProcedure_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
			EPTrace.EventHandler();

			// Procedure handlers are attached only when the Procedure property changes and
			// IsProcedure holds; a second assignment of the same procedure adds the handlers
			// again.
			if (e != null)
				if (e.PropertyName == "Procedure")
					if (IsProcedure)
					{
						Procedure.Procedure_AllStepsDone +=new TestProcedure.Procedure_AllStepsDoneEventHandler(Procedure_Procedure_AllStepsDone);
						Procedure.Procedure_ApproveStep  +=new TestProcedure.Procedure_ApproveStepEventHandler(Procedure_Procedure_ApproveStep);
						Procedure.Procedure_NextStep     +=new TestProcedure.Procedure_NextStepEventHandler(Procedure_Procedure_NextStep);
						Procedure.Procedure_StepSkipped  +=new TestProcedure.Procedure_StepSkippedEventHandler(Procedure_Procedure_StepSkipped);
						Procedure.Procedure_Stopped      +=new TestProcedure.Procedure_StoppedEventHandler(Procedure_Procedure_Stopped);
					}
        }

		protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
		{
			EPTrace.Info("%%%%%%%%%% S T A R T I N G   E P C   T E S T   " + Name + " %%%%%%%%%%");
			EPTrace.EventHandler(EPEvent.Automation);
			
            // Base start runs first; the steps are initialised and timed afterwards.
            base.TestAutomation_StartingInternal(sender, e);

			#region calculate the approx. procedure time (which may vary by Ini-File settings)
			double workTime = 0;
			if (PluginDef != null)
			{
				// Init must come before UpdateApproxTime, because the approximate time can depend
				// on ini-file settings.
				PluginDef.Init(this);

				foreach (Step step in PluginDef.Steps)
				{
					// The sum of the step times becomes the progress bar maximum; it stays 0 when
					// there is no plugin definition.
					workTime += step.UpdateApproxTime();
				}

				// show all values on default UI, if they are configured and
                // - no ShowToUserWhen defined for TestStart (which is set as default by XMLEditor)
                // - or ShowToUserWhen defined as WhenAny but no setter-script (e.g. defined by ASTM/CAG)
				foreach (DataResultValue resVal in PluginData.ResultValues.Values)
				{
					if (   (resVal.ItemDef.Value != null) && (resVal.ItemDef.Value.Val != null)
						&& (IsReadyToShow(resVal))
						)
					{
						resVal.ValueStr = resVal.ItemDef.Value.Val;
					}
				}

				// overwrite result and test values, defined in xml-testdef file with values, defined in testcfg-file
				if ((TestXML.VALUES != null) && (PluginData != null))
				{
					// This runs after the defaults above, so a value from the test configuration
					// file wins over the definition's value for the same name, in both result and
					// test values.
					foreach (VALUE val in TestXML.VALUES)
					{
						if (PluginData.ResultValues.ContainsKey(val.NAME))
							PluginData.ResultValues[val.NAME].ValueStr = val.VALUEVAL;

						if (PluginData.TestValues.ContainsKey(val.NAME))
							PluginData.TestValues[val.NAME].ValueStr = val.VALUEVAL;
					}
				}
			}

			ProgressBar.Max   = workTime;
			ProgressBar.Value = 0;
			ProgressBar.Visible = true;
			#endregion

            // Add all dat errors to be ignored in automation from 
            // xml snippet to internal event manager
			if ((this.Instrument != null) && (PluginDef != null) 
				&& (PluginDef.Start != null) && (PluginDef.Start.AutoErrorHandling != null))
			{
				AddAutoErrorHandlerEventsToIgnore(PluginDef.Start.AutoErrorHandling.EventsToIgnore);
			}
		} // TestAutomation_StartingInternal()

		protected override void TestAutomation_FinishedInternal(object sender, TestFinishEventArgs e)
		{
 			base.TestAutomation_FinishedInternal (sender, e);

			// A normal finish goes through the same stop path as an operator stop; an aborted
			// finish skips it.
			if (!e.Aborted)
				Procedure_Procedure_Stopped(false);
		}

		private bool IsReadyToShow(DataResultValue val)
		{
			switch (val.ItemDef.ShowToUserWhen)
			{
				case ShowToUserWhen.TestStarts:
				case ShowToUserWhen.Always:
					return true;
			}
			return false;
		}  // IsReadyToShow()

		protected void Procedure_Procedure_AllStepsDone()
		{
			EPTrace.EventHandler(EPEvent.Procedure);
			ProgressBar.Finish();
			TestXML.RESULTS[TestXML.RESULTS.Length - 1].PROCEDURE = Procedure.Steps;
			// The steps are over: their data acquisition ends here, also when a failed verdict
			// finishes the test as aborted (which skips the stop of a normal finish).
			if (PluginDef != null)
				PluginDef.AbortScript();
			StopTestAutomationIfRunning();
		}

		protected void Procedure_Procedure_ApproveStep(bool needInputVerify, string userInput)
		{
			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Enter);
			EPTrace.UserInteraction("Step approved by user, Input=\"" + userInput + "\"" + (needInputVerify ? ", needInputVerify" : "") + ")");

			#region update interaction result value in PluginData.ResultValues
			// The answer is stored only when the step names a result value: AllowSkip records 1.0
			// for approved (skip records 0.0), UserInput stores the parsed text.
			if (   (PluginDef.Steps[CurrentProcStepIndex].Interaction != null)
				&& !string.IsNullOrEmpty(PluginDef.Steps[CurrentProcStepIndex].Interaction.ResultValueID))
			{
				switch (PluginDef.Steps[CurrentProcStepIndex].Interaction.Value)
				{
					case StepInteraction.AllowSkip:
						PluginData.ResultValues[PluginDef.Steps[CurrentProcStepIndex].Interaction.ResultValueID].Value = 1.0;
						break;
					case StepInteraction.UserInput:
						try
						{
							PluginData.ResultValues[PluginDef.Steps[CurrentProcStepIndex].Interaction.ResultValueID].ValueStrLocalized = userInput;
						}
						catch (FormatException ex)
						{
							// A localized input that does not parse becomes a plugin exception, so
							// the step is not advanced.
							throw EnhancedLCPluginException.New(ex); 
						}
						break;
				}
			}
			#endregion

			// The script runs before moving on, so it sees the result value just stored.
			if (ExecuteScriptAfterUserInteraction)
			{
				ExecuteScript();
			}

			ProceedWithNextProcStep();

			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Leave);
		}  // Procedure_Procedure_ApproveStep ()

		protected void Procedure_Procedure_NextStep()
		{
			// Index captured before the script runs, so enter and leave traces name the same step
			// even if the script advances the procedure.
			int stepIndex = CurrentProcStepIndex; //to have CurrentProcStep as end.missing
			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Enter);
			EPTrace.ProcedureStep(stepIndex, EPCallState.Enter);
			if (ExecuteScriptBeforeUserInteraction)
			{
				ExecuteScript();
			}

			if (Procedure.CurrentStepIndex >= 0)
			{
				// A test-start step needs no operator answer, so the procedure moves on at once
				// after its script.
				if (Procedure.CurrentStep.STEPINTERACTION == STEPINTERACTION.NoInteraction)
					ProceedWithNextProcStep();
			}
			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Leave);
			EPTrace.ProcedureStep(stepIndex, EPCallState.Leave);
		}  // Procedure_Procedure_NextStep ()

		protected void Procedure_Procedure_StepSkipped()
		{
			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Enter);
			EPTrace.UserInteraction("Step skipped by user");

			#region update interaction result value in PluginData.ResultValues
			if (   (PluginDef.Steps[CurrentProcStepIndex].Interaction != null)
				&& !string.IsNullOrEmpty(PluginDef.Steps[CurrentProcStepIndex].Interaction.ResultValueID))
			{
				// A skipped step records 0.0 in its interaction result value; this marks it as
				// skipped, not approved.
				PluginData.ResultValues[PluginDef.Steps[CurrentProcStepIndex].Interaction.ResultValueID].Value = 0.0;
			}
			#endregion

			ProceedWithNextProcStep();

			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Leave);
		}  // Procedure_Procedure_StepSkipped ()

		protected void Procedure_Procedure_Stopped(bool byUser)
		{
			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Enter);
			if (byUser)
			{
				EPTrace.UserInteraction("Procedure stopped by user");
			}
			ProgressBar.Abort();
			if (PluginDef != null)
			{
				PluginDef.AbortScript();
			}
			StopTestAutomationIfRunning();
			EPTrace.EventHandler(EPEvent.Procedure, EPCallState.Leave);
		}

		private void StopTestAutomationIfRunning()
		{
			// Status is changed only while the test is running; a status already set, for example
			// by an exception, is kept, and only an undefined one is derived from the current
			// step.
			if (TestResult.TESTSTATUS == TESTSTATUS.Running)
			{
				TestStatus = (TestStatus != TESTSTATUS.NotSet)
								? TestStatus
								: GetTestStatusForStepStatus(Procedure.CurrentStep.STEPSTATUS);
			}
		}

		private TESTSTATUS GetTestStatusForStepStatus(STEPSTATUS stepStatus)
		{
			EPTrace.Method();

			switch (stepStatus)
			{
				case STEPSTATUS.Skipped:  return TESTSTATUS.Passed;
				case STEPSTATUS.Done:     return TESTSTATUS.Passed;
				// A stopped step maps to TEST_RUNNING, so stopping leaves the test status
				// unchanged.
				case STEPSTATUS.Aborted:  return TESTSTATUS.Running;
				case STEPSTATUS.Failed:     return TESTSTATUS.Failed;
			}
			return TESTSTATUS.NotSet;
		}

		private void ExecuteScript()
		{
			EPTrace.Method();

			try
			{
				if ((PluginDef != null) && (PluginDef.Steps != null))
					if ((Procedure.CurrentStepIndex < PluginDef.Steps.Length) && !(Procedure.CurrentStepIndex < 0))
					{
						StepScript script = CurrentScript;
						if (script != null) 
						{
							// The handler is attached only around Run and is removed even if Run
							// throws.
							script.BeforeScriptItemRun += new EventHandler<EventArgs>(CurrentScript_BeforeScriptItemRun);
							try
							{
								script.Run();
							}
							finally
							{
								script.BeforeScriptItemRun -= new EventHandler<EventArgs>(CurrentScript_BeforeScriptItemRun);
							}
						}
					}
			}
			catch (AlreadyStoppedException)
			{
				// do nothing, exception is already traced at StepScriptItemSetter.Execute and ExecuteProc
			}
			catch (EnhancedLCPluginException ex)
			{
				// Plugin exceptions carry their own comment and status and are applied to the test
				// instead of being rethrown.
				ex.UpdateTestStatus(this);
			}
			catch (ThreadAbortException)
			{
				// catch ThreadAbortExceptions (which should no more happen)
				// and do nothing, the Thread will be aborted by harware object (m_LC) if
				// pressing STOP or ANSWER soft keys
			}
			catch (ArgumentOutOfRangeException)
			{
				// an exception may occur when modules are set in local CHAN without assigned
				// instrument, e.g. after opening an II-file which was edited after loading
			}
			catch (IndexOutOfRangeException)
			{
				// index-out-of-range may occur if invalid parameters are configured, e.g. in SetChannelTable
				return;
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				Exception inner = ex.InnerException;
				// Wrapped exceptions get the same handling as direct ones: a stop is only traced,
				// a plugin exception sets its own status.
				if ((inner != null) && (inner is AlreadyStoppedException))
				{
					EPTrace.Warning(inner.Message);
				}
				else if ((inner != null) && (inner is EnhancedLCPluginException))
				{
					((EnhancedLCPluginException)inner).UpdateTestStatus(this);
				}
				else
				{
					// in other cases, an unexpected exception is caught
					// build the message string for output to UI, including inner exceptions
					while (inner != null)
					{
						// Example: outer "A" with inner "B" and "C" gives "A <- B <- C".
						message += " <- " + inner.Message;
						inner = inner.InnerException;
					};
					TestResult.SET_COMMENT = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrUnhandledException, Name)
                                            + Environment.NewLine + message;
					EPTrace.Error(TestResult.COMMENT + Environment.NewLine + ex.ToString());
					TestStatus = TESTSTATUS.Failed;
				}
			}
		}

		/// <summary>Makes the limit the one the result value is checked against and shows it with the value.</summary>
		protected void SetResultValueLimit(DataResultValue resultValue, DataLimit limit)
		{
			resultValue.LimitId = limit.DefId;
			if (limit.TestXmlItem != null)
				resultValue.TestXmlItem.Replace_Limit(limit.TestXmlItem);
		}

		/// <summary>Waits up to the given time for the module under test to be ready; false when it is not.</summary>
		protected bool WaitForReadyStateByTimeSpan(TimeSpan timeout)
		{
			Agilent.LabDeviceToolkit.IO.LCReplyData notReady = Instrument.SendCommand(ModuleUnderTest, "ACT:NRDY?");
			if (notReady != null && notReady.IsAcceptedCommand && notReady.GetIntParam(0) == 0)
				return true;
			return Instrument.WaitForEvent(ModuleUnderTest, (int)timeout.TotalMilliseconds, false, new string[] { "00109" }) != null;
		}

		void CurrentScript_BeforeScriptItemRun(object sender, EventArgs e)
		{
			// Script item events are forwarded only while the debug UI is active.
			if ((BeforeScriptItemRun != null) && (m_DebugUI != null) && m_DebugUI.Active)
			{
				BeforeScriptItemRun(sender, e);
			}
		}
	}
	#endregion
}
