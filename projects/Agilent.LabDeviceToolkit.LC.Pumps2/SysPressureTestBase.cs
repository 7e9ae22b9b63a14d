/*
 * Runs a system pressure (leak) test that can include a selected autosampler flow path in the
 * pumped line. ConfigureSamplerAndPumpTest first screens Hathi samplers by link state and loop
 * volume. That fills InjectionValvePathsToIgnore and PreparePrompt, which ShowPrepareDialog uses
 * to offer samplers. The chosen flow path is stored in SamplerFlowPath, which also registers the
 * sampler's module for restore. PrepareSampler checks the front door and readies the sampler, and
 * SetSystemBlock leads the user through the valve and blank-nut steps. RunPressureTest seats the
 * needle, switches the injection valve and stores the measured leak under a needle-specific result
 * name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.HathiSampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;
using System.Windows.Forms;


namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	public class SysPressureTestBase : PumpTestBase
	{
		/// <summary>
		/// When true, the dual-needle blank-nut prompt is shown in RunPressureTest after the needle
		/// is seated, instead of in SetSystemBlock.
		/// </summary>
		private bool purgingIncludesSampler;

		private SamplerFlowPath mSamplerFlowPath;

		protected SamplerFlowPath SamplerFlowPath
		{
			get { return mSamplerFlowPath; }
			// Assigning a non-null path that has a sampler adds that sampler's module as a restore
			// module. Assigning null registers nothing and does not remove an earlier registration
			// here.
			set
			{
				mSamplerFlowPath = value;

				if (mSamplerFlowPath != null && mSamplerFlowPath.Sampler != null)
				{
					// Use module of selected sampler module as restore module
					AddRestoreModule(mSamplerFlowPath.Sampler.LcModule);
				}
			}
		}

		/// <summary>
		/// Null whenever no flow path is selected, so a non-null Sampler also guarantees that
		/// SamplerFlowPath is set; the needle methods rely on this.
		/// </summary>
		protected ICL_Sampler Sampler
		{
			get
			{
				if (SamplerFlowPath == null || (SamplerFlowPath.Sampler == null)) return null;
				return SamplerFlowPath.Sampler;
			}
		}

		/// <summary>
		/// Sampler modules or paths hidden from the prepare dialog; the Hathi checks fill it, and
		/// it is cleared at the start of each configuration.
		/// </summary>
		private List<IIgnorePath> InjectionValvePathsToIgnore { get; } = new List<IIgnorePath>();

		protected string OpenPurgeValveForPurgingDescription { get; set; } = Strings.OpenPurgeValveForPurging_StepDesc;

		protected string InsertBlanknutDescription { get; set; } = Strings.PressureTestStepDescInsertBlankNut;

		public SysPressureTestBase() : base()
		{
			SamplerFlowPath = null;
			ChannelConfig = SelectionRule.CHANNEL_SINGLE;
			ShowOpenClosePurgeValveMarker = false;
		}

		/// <summary>
		/// Returns false when the pump configuration is not confirmed. On success it records purge
		/// skipping, caps the test pressure at the sampler's limit and prepares the sampler. The
		/// Hathi check runs before ConfigurePumpTest so the ignore list and prompt are ready when
		/// the prepare dialog is built.
		/// </summary>
		protected bool ConfigureSamplerAndPumpTest(bool showPumpCompressibilitySettings = false)
		{
			// Cleared so that a repeated configuration does not keep paths from an earlier run.
			InjectionValvePathsToIgnore.Clear();

			if (PluginData.TestValues.ContainsKey("IsPurgingEnforced"))
			{
				// bool.Parse throws if the stored text is not a case-insensitive "True" or
				// "False".
				IsPurgingEnforced = bool.Parse(PluginData.TestValues["IsPurgingEnforced"].ValueStr);
			}

			
			if (!CheckForHathiSamplerRemoteServiceConfiguration())
				return false;

			if (ConfigurePumpTest(new PrepareDialogConfig() { ShowReducedPressureHint = true, ShowCompressibilitySettings = showPumpCompressibilitySettings }))
			{
				string label;
				if (mChannels != null)
				{
					// Only one purge-skip entry is written, for the first selected channel, and
					// only when no purge parameters exist.
					foreach (ChannelStruct c in mChannels)
					{
						if (c.Selected && mPurgeParams == null)
						{
							label = string.Format(Strings.ResultValue_Purge, c.Name);
							TestResult.NAMEDVALUES.Add(label, Strings.PurgeSkip, "");
							break;
						}
					}
				}

				// With no sampler, the lifted comparison with null yields false, so the pump limit
				// stays. Example: a sampler limit of 600 and a pump limit of 1300 lower the test
				// maximum to 600 and record the reason.
				if (Sampler?.MaxPressure < MaxPressure)
				{
					SetMaxPressure(Sampler.MaxPressure);
					SetMaxPressureAsHIPR();

				    TestResult.NAMEDVALUES.Replace(Strings.RVPressureLimitationReason, Strings.RVPressureLimitationReason, "SelectedSamplerMaxPressure", Strings.RVSamplerInFlowPathReducesPressure, string.Empty, string.Empty, NAMEDVALUES.NAMEDVALUE_VALIDSTATE.NORMAL, DISPLAYLEVEL.Standard, true);
				}

				PrepareSampler();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds the sampler-aware prepare dialog, with or without compressibility options, and
		/// copies the user's choices into the output. A selected flow path replaces SamplerFlowPath
		/// and is written to the test results.
		/// </summary>
		protected override PrepareDialogOutput ShowPrepareDialog(PrepareDialogConfig config)
		{
			var result = new PrepareDialogOutput();
			// A prompt set by the Hathi checks takes precedence over the default sampler prompt.
			string message = string.IsNullOrEmpty(PreparePrompt) ? Strings.DlgPrepare_PromptWithSampler : PreparePrompt;
			
			IPumpSamplerPrepareDialog dlg;
			if (config.ShowCompressibilitySettings)
			{
				dlg = new PrepareDialogWithSamplerConfig()
				{
					Title = Strings.DlgPrepare_Title,
					Message = message,
					IsPurgingEnforced = IsPurgingEnforced,
					AllowCompressibilitySelectionForPump = true
				};
			}
			else
			{
				dlg = new PrepareDialogWithSamplerConfigNoCompress()
				{
					Title = Strings.DlgPrepare_Title,
					Message = message,
					IsPurgingEnforced = IsPurgingEnforced };
			}

			var ignoreList = new List<IIgnorePath>()
			{
				new IgnoreModuleType(new System.Text.RegularExpressions.Regex("4767")) // Ignore LC-Chip Cube
			};
			ignoreList.AddRange(InjectionValvePathsToIgnore);

			if (mICLPump is ICL_Pump_CougarB && ((ICL_Pump_CougarB)mICLPump).Pump2DLcEnabled)
			{
				// The pattern matches any module type, so with 2D-LC enabled on this pump no
				// sampler is offered.
				ignoreList.Add(new IgnoreModuleType(new System.Text.RegularExpressions.Regex(".*")));
			}

			dlg.SetChannels(mICLPump);

			dlg.SetSamplers(mICLInstr, mICLPump, ignoreList, VisibilityLevel);
			dlg.SetSelectionRule(ChannelConfig);
			// The pressure range is passed only in the user-defined mode; in other modes no range
			// is set here.
			if (config.WorkingPressureSelectionMode == PrepareDialogConfig.WorkingPressure.UserCanDefinePressureInRange)
			{
				dlg.SetPressureRange(MinPressure, MaxPressure);
			}

			// On cancel the output carries only Result = false, and SamplerFlowPath keeps its
			// earlier value.
			if (DialogResult.Cancel == ShowDlgModal(dlg.UIForm))
			{
				result.Result = false;
				return result;
			}

			result.Result = true;
			result.TestPressure = dlg.TestPressure;
			result.Purge = dlg.Purge;
			result.Channels = dlg.Channels;
			result.BlankNutLocation = dlg.BlankNutLocation;

			// Clearing to null when no path is chosen lets later steps skip all sampler handling.
			if (dlg.SelectedSamplerFlowPath == null)
			{
				SamplerFlowPath = null;
			}
			else
			{
				SamplerFlowPath = dlg.SelectedSamplerFlowPath;

				TestResult.NAMEDVALUES.Replace(new NAMEDVALUE()
				{
					NAME = Strings.SysPressure_SelectedSampler,
					SET_VALUE = Sampler.ToString()
				});

				// Records the internal position name with a minimum visibility level of 40, next
				// to the localized name below.
				TestResult.NAMEDVALUES.Replace(new NAMEDVALUE()
				{
					NAME = "Selected sampler flow path (ID)",
					SET_VALUE = SamplerFlowPath.ValvePosition.Name,
					SET_MIN_VISIBILITY_LEVEL = 40
				});

				TestResult.NAMEDVALUES.Replace(new NAMEDVALUE()
				{
					NAME = Strings.SysPressure_SelectedFlowPath,
					SET_VALUE = SamplerFlowPath.ValvePosition.NameLocalized
				});
			}

			return result;
		}

        /// <summary>
        /// Returns false when the user cancels a step. In unattended runs the system is blocked or
        /// unblocked automatically with no dialogs. Otherwise the purge-valve prompt appears only
        /// when opening was requested and either purge parameters exist or
        /// showOpenOnlyWithPurgeConfig is false; the blank-nut prompt follows.
        /// </summary>
        protected bool SetSystemBlock(bool openPurgeValve, bool showOpenOnlyWithPurgeConfig = true)
        {
            if (mUnattendedFlag)
            {
                if (openPurgeValve)
                {
                    AutoUnblockSystem();
                }
                else
                {
                    AutoBlockSystem();
                }
            }
            else
            {
                if (openPurgeValve && (mPurgeParams != null || !showOpenOnlyWithPurgeConfig))
                {
                    if (! OpenPurgeValveWithReturnValue(OpenPurgeValveForPurgingDescription))
                        return false;
                }

                if (!CheckSamplerIsDualNeedle(true, true))
                {
                    // Cancelling aborts the whole test, not just this step.
                    if (DialogResult.Cancel == MessageDlg.ShowDialog(Strings.MessagePreparePressureTest, InsertBlanknutDescription))
                    {
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                        return false;
                    }
                }
                else
                {
                    // Insert blank nut only if no purge is configured, because in purge-case the nut has been inserted before 'PrepareSampler'
                    if(!purgingIncludesSampler)
                    {
                        if (DialogResult.Cancel == MessageDlg.ShowDialog(Strings.MessagePreparePressureTest, Strings.PressureTestStepDescInsertBlankNutDualNeedle))
                        {
                            TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses which result value receives the measured flow: Standard for a single-needle
        /// sampler or no sampler, Left or Right for dual-needle samplers.
        /// </summary>
        protected enum NeedleResultValue
        {
        	Standard = 0,
            Left = 1,
            Right = 2
        }

		/// <summary>
		/// Order matters: the needle is seated before the injection valve is switched, and only
		/// then is the leak measured. Any exception is traced and reported through
		/// PumpTests.ErrorAction as aborted by user, so it does not propagate.
		/// </summary>
		public void RunPressureTest()
		{
			try
			{
			    SendBeforeApplyingPressure();

				if (CheckSamplerIsDualNeedle(true, true))
				{
					MoveHoudiniNeedleInSeat(true);

					if (purgingIncludesSampler)
					{
						var dialogResult = MessageDlg.ShowDialog(Strings.MessagePreparePressureTest, Strings.PressureTestStepDescInsertBlankNutDualNeedle);
						if (dialogResult == DialogResult.Cancel)
						{
							TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
							return;
						}
					}
				}

				SwitchToSelectedSamplerFlowPath();

			    var mode = NeedleResultValue.Standard;

			    if (CheckSamplerIsDualNeedle(true, true))
			    {
			        if (SamplerFlowPath != null)
			        {
                        // Any position name other than "LeftNeedle" counts as the right needle.
                        if (SamplerFlowPath.ValvePosition.Name.Equals("LeftNeedle"))
                            mode = NeedleResultValue.Left;
                        else
                            mode = NeedleResultValue.Right;
                    }
                }
				
				SetResultingFlowValue(MeasureSysLeak(), mode);
			}
			catch (Exception ex)
			{
				EPTrace.Info("Measure Leak: " + ex.Message);
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, ex.Message);
			}
			
		}

		/// <summary>
		/// Does nothing without a selected path; a failed switch goes to HandleReply with a message
		/// that names the localized position.
		/// </summary>
		private void SwitchToSelectedSamplerFlowPath()
		{
			if (SamplerFlowPath != null)
			{
				HandleReply(SamplerFlowPath.InjectionValve.SwitchToPosition(SamplerFlowPath.ValvePosition),
					string.Format(Strings.SysPressure_ErrorSwitchingFlowPath, SamplerFlowPath.ValvePosition.NameLocalized));
			}
		}

		protected virtual void SendBeforeApplyingPressure()
        {
        }

		/// <summary>
		/// Combines two conditions: with isAvailable true a sampler must exist, and with
		/// isDualNeedle true its module options must contain "DUAL_NEEDLE". Passing isDualNeedle
		/// false always yields false. Example: (true, true) with a single-needle sampler gives true
		/// &amp;&amp; false = false.
		/// </summary>
		protected bool CheckSamplerIsDualNeedle(bool isAvailable, bool isDualNeedle)
		{
			bool retval = true;
			retval &= !isAvailable || Sampler != null;
			retval &= isDualNeedle && Sampler != null && Sampler.LcModule.ModuleOptions.Contains("DUAL_NEEDLE");
			return retval;
		}

		/// <summary>
		/// Requires the front door to report one of two accepted state codes before touching the
		/// sampler; the user is asked again until it does or until they cancel. A null door state
		/// skips the check.
		/// </summary>
		private void PrepareSampler()
		{
			// return if no sampler was selected     
			if (Sampler == null) return;

			var state = Sampler.LookupStateMachine("FrontDoor");

			while (state != null && !(state.CodeNumber == 4351 || state.CodeNumber == 25048) )
			{
				var result = MessageDlg.ShowDialog(string.Empty, Strings.LeakTestALSCloseFrontDoor);
				if (result == System.Windows.Forms.DialogResult.Cancel)
				{
					PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.SamplerDoorOpen);
					return;
				}
				state = Sampler.LookupStateMachine("FrontDoor");
			}

            
			var houdini = Sampler as ICL_Houdini;
			if (houdini != null)
			{
				// Samplers of these original types are put into PurgeSeatBackOpen mode only if
				// they are not already in it.
				if (houdini.MatchesTypeOriginal("3167|7167C|7137B") &&
                                                !(houdini.SamplerMode == SamplerMode.PurgeSeatBackOpen))
                {
					HandleReply(houdini.SetSamplerMode(SamplerMode.PurgeSeatBackOpen));
				}

				houdini.CheckPurgeRoutineActive();
				HandleReply(houdini.Cleanup());
			}

			// Dual-needle samplers purge through waste here instead of switching the flow path;
			// the valve is switched later in RunPressureTest.
			if (CheckSamplerIsDualNeedle(true, true))
			{
				// Move needle into waste and purge
				MoveHoudiniNeedleInWaste();
				// Waits up to 10000 ms for the end of the purge.
				Sampler.SendAndWaitForEvent("SERVICE:PERIVALVE:PURGE", "25485", TimeSpan.FromMilliseconds(10000));
			}
			else
			{
				SwitchToSelectedSamplerFlowPath();
			}
		}

		/// <summary>
		/// Always returns true; its effect is on InjectionValvePathsToIgnore and PreparePrompt. A
		/// Hathi sampler is hidden when its pump link cannot be read, is Unknown or is negative,
		/// and negative states also add a warning. AnalyticalOnly or PrepOnly add a note, and a
		/// later Hathi's note replaces an earlier one.
		/// </summary>
		private bool CheckForHathiSamplerRemoteServiceConfiguration()
		{
			List<ICL_HathiSampler> hathis = mICLInstr.GetModules<ICL_HathiSampler>();

			StringBuilder warnMsg = new StringBuilder();
			foreach (var hathi in hathis)
			{
				ICL_ReplyLoad<HathiSampler.PumpLinkState> linkState = hathi.Clustering.IsClusteredWithPump(mICLPump);

				// Check for errors
				if (!linkState || linkState.ReturnValue == HathiSampler.PumpLinkState.Unknown)
				{
					InjectionValvePathsToIgnore.Add(new IgnoreModuleUID(hathi.ModuleID));
				}
				else if (linkState.ReturnValue < 0)
				{
					// The separator goes only between warnings, not before the first.
					if (warnMsg.Length > 0)
					{
						warnMsg.AppendLine("------------");
					}
					warnMsg.Append(string.Format(Strings.DialogPrepare_SamplerPumpLinkWarning, hathi.ModuleID));
					InjectionValvePathsToIgnore.Add(new IgnoreModuleUID(hathi.ModuleID));
				}
				else if (linkState.ReturnValue == HathiSampler.PumpLinkState.AnalyticalOnly)
				{
					PreparePrompt = Strings.DlgPrepare_PromptWithSampler + "\r\n" + 
						string.Format(Strings.DlgPrepare_PromptWithSamplerNoteAnalytical, hathi.ModuleID);
				}
				else if (linkState.ReturnValue == HathiSampler.PumpLinkState.PrepOnly)
				{
					PreparePrompt = Strings.DlgPrepare_PromptWithSampler + "\r\n" + 
						string.Format(Strings.DlgPrepare_PromptWithSamplerNotePrep, hathi.ModuleID);
				}


				// If Hathi is controlled by pump, check limitation of flow path
				if ((int)linkState.ReturnValue >= 1)
				{
					CheckHathiPrepLoops(hathi);
				}
			}

			// Collected warnings replace any note set by the AnalyticalOnly or PrepOnly branches.
			if (warnMsg.Length > 0)
			{
				PreparePrompt = Strings.DlgPrepare_PromptWithSampler + "\r\n" +  warnMsg.ToString();
			}

			return true;
		}

		/// <summary>
		/// Queries both loop capillary volumes and hides the prep or analytical mainpass path when
		/// its volume exceeds 5000; exactly 5000 is still allowed. Example: 10000 prep and 2000
		/// analytical hides only MainpassPrep. One result entry is written if either path was
		/// hidden.
		/// </summary>
		private void CheckHathiPrepLoops(ICL_HathiSampler hathi)
		{
			HathiDevice hathiClr = new HathiDevice(Instrument.DeviceDriver, hathi.LcModule);
			int prepFlowPathVolume = hathiClr.QueryCapillaryVolume(hathiClr.GetPreparativeLoopCapillary());
			int analFlowPathVolume = hathiClr.QueryCapillaryVolume(hathiClr.GetAnalyticalLoopCapillary());

			bool changed = false;
			if (5000 < prepFlowPathVolume)
			{
				InjectionValvePathsToIgnore.Add(new IgnoreModulePath(hathi.ModuleID, "MainpassPrep"));
				changed = true;
			}
			if (5000 < analFlowPathVolume)
			{
				InjectionValvePathsToIgnore.Add(new IgnoreModulePath(hathi.ModuleID, "MainpassAnalytical"));
				changed = true;
			}

			if (changed)
			{
				TestResult.NAMEDVALUES.Replace("SamplerSelection_ValvePositionRestrictions", Strings.RVSamplerValveSelectionLimitiation,
					"Sample loop > 5ml", string.Format(Strings.RVSamplerValveSelectionLimitiationDescription, hathi.ModuleID), string.Empty,
                    string.Empty, NAMEDVALUES.NAMEDVALUE_VALIDSTATE.NORMAL, DISPLAYLEVEL.Standard, true);
			}
		}

		/// <summary>
		/// With doHandleEvent false a failed seat move is ignored; otherwise it is reported through
		/// ErrorAction. A non-null Sampler implies SamplerFlowPath is set, so reading its position
		/// is covered by the null check.
		/// </summary>
		protected virtual void MoveHoudiniNeedleInSeat(bool doHandleEvent)
		{
			// return if no sampler was selected     
			if (Sampler == null) return;

			if (Sampler is ICL_Houdini)
			{
				ICL_Houdini houdini = Sampler as ICL_Houdini;
				NeedlePosition oldActiveNeedle = houdini.Needles.ActiveNeedle;
			    // The active needle is switched only for the seat move and then set back; position
			    // name "LeftNeedle" is compared as in the result mapping.
			    houdini.Needles.ActiveNeedle =
			        SamplerFlowPath.ValvePosition.Name == "LeftNeedle"
			            ? NeedlePosition.Left
			            : NeedlePosition.Right;
				ICL_Reply reply = houdini.SwitchMainpassNeedleInSeat();
			    houdini.Needles.ActiveNeedle = oldActiveNeedle;
                if (!reply && doHandleEvent)
				{
					PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, reply.ErrorMessage);
				}
			}
		}

		/// <summary>
		/// Works like MoveHoudiniNeedleInSeat but always reports a failed move; the previous active
		/// needle is restored before the reply is checked.
		/// </summary>
		protected virtual void MoveHoudiniNeedleInWaste()
		{
			// return if no sampler was selected     
			if (Sampler == null) return;

			if (Sampler is ICL_Houdini)
			{
				ICL_Houdini houdini = Sampler as ICL_Houdini;
                NeedlePosition oldActiveNeedle = houdini.Needles.ActiveNeedle;
                houdini.Needles.ActiveNeedle =
                    SamplerFlowPath.ValvePosition.Name == "LeftNeedle"
                        ? NeedlePosition.Left
                        : NeedlePosition.Right;
                var reply = houdini.SwitchMainpassNeedleInWaste();
                houdini.Needles.ActiveNeedle = oldActiveNeedle;
                if (!reply)
				{
					PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, reply.ErrorMessage);
				}
			}
		}

		protected override void AddXMarker(string label, Color color)
		{
			this.AddXMarker(label, color, 0.0);
		}

		/// <summary>
		/// Places the marker at the end of the recorded signal: point count times X_STEP minus
		/// xOffset, clamped at 0. Example: 200 points at step 0.5 with offset 0 give 100. With no
		/// data yet the position defaults to 0.01. The same x is marked on both signals.
		/// </summary>
		private void AddXMarker(string text, Color color, double xOffset)
		{
			DataSignal flowSignal = this.PluginData.Signals["Pressure"];
			DataSignal pressureSignal = this.PluginData.Signals["Flow"];
			double valueAtX = 0.01;

			if (flowSignal.YValues != null)
			{
				valueAtX = flowSignal.YValues.Length * flowSignal.TestXmlItem.X_STEP;
				valueAtX -= xOffset;

				if (valueAtX < 0.0)
				{
					valueAtX = 0.0;
				}
			}

			// Add new marker
			flowSignal.TestXmlItem.AddSignalMarkerX(text, valueAtX, color);
			pressureSignal.TestXmlItem.AddSignalMarkerX(text, valueAtX, color);
		}

		/// <summary>
		/// Stores the value under the name picked by the needle mode. Values below 0.00001 also get
		/// a minimum-leak text as the displayed value, with a separate text for Cetus pumps.
		/// </summary>
		protected virtual void SetResultingFlowValue(double value, NeedleResultValue samplerNeedlePosition)
		{
			string valueName;

			switch(samplerNeedlePosition)
			{
				case NeedleResultValue.Left:
				    valueName = "ResultingFlowValueLeft";
					break;
				case NeedleResultValue.Right:
				    valueName = "ResultingFlowValueRight";
					break;
				default:
				    valueName = "ResultingFlowValue";
					break;
			}

			PluginData.ResultValues[valueName].Value = value;
			if (value < 0.00001)
			{
				if ( this.mICLPump is ICL_Pump_Cetus )
				{
					PluginData.ResultValues[valueName].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum_5;
				}
				else
				{
					PluginData.ResultValues[valueName].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
				}
			}
		}
	}
}
