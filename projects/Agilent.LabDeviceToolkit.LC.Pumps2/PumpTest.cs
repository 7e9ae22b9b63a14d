using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;


namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	/// <summary>
	/// Holds parallel lists: index i of each list together forms one allowed module entry, so all
	/// four lists must always grow together.
	/// </summary>
	public class FirmwareCheck
	{

		#region Fields

		List<Regex> _RegexModType;
		List<Regex> _RegexModOType;
		List<ICL_FWRevision> _MinFW;
		List<ICL_FWRevision> _MaxFW;

		#endregion

		public FirmwareCheck()
		{
			_RegexModType = new List<Regex>();
			_RegexModOType = new List<Regex>();
			_MinFW = new List<ICL_FWRevision>();
			_MaxFW = new List<ICL_FWRevision>();
		}

		#region Methods

		// the ModuleType is a regular expression
		internal void AddModule(string regexType, string regexOType, ICL_FWRevision minFW, ICL_FWRevision maxFW)
		{
			_RegexModType.Add(new Regex(regexType));
			_RegexModOType.Add(new Regex(regexOType));
			_MinFW.Add(minFW);
			_MaxFW.Add(maxFW);
		}


		/// <summary>
		/// With no module entries added, the loop body never runs and the module is reported as not
		/// allowed.
		/// </summary>
		internal bool Check(LC1100Module module)
		{
			for (int i = 0; i < _RegexModType.Count; i++)
			{
				bool result = true;
				if (_RegexModType[i].IsMatch(module.ModuleType)) // ignore type here, consider only original type
					result &= true;
				result &= _RegexModOType[i].IsMatch(module.ModuleTypeOriginal); // ignore type here, consider only original type

				// The module's revision string is wrapped so it can be compared against the stored
				// bounds. Both bounds are inclusive.
				ICL_FWRevision CurFW = new ICL_FWRevision(module.ModuleFWRevision);
				result &= (_MinFW[i] <= CurFW) && (_MaxFW[i] >= CurFW);

				if (result) return true;
			}
			return false;
		}
		#endregion



	}

	/// <summary>
	/// Base class for simple chromatographic tests (accuracy, precision, ...).
	/// </summary>
	public class PumpTestBase : PumpTests
	{

		#region Fields
	
		protected FirmwareCheck _FwCheck;
		protected double _MaxPressure;
		protected double _MinPressure;
		protected bool _FinalTestRun;
		protected SelectionRule _ChannelConfig;
		protected SignalContainer _PressureSignal;
		ActiveObject _AyncObj;
		protected string _PreparePromt;
		#endregion


		/// <summary>
		/// A working pressure of 0 is left as the signal for ConfigurePumpTest to fall back to the
		/// pump's high-pressure limit.
		/// </summary>
		public PumpTestBase()
		{
			_FwCheck = new FirmwareCheck();
			IsTest = true;
			_MinPressure = 100;
		}

		#region Protected Methods

		/// <summary>
		/// Only acts in unattended mode. Test values are parsed on every call, so a missing or
		/// non-boolean "FinalTestRun" entry throws here.
		/// </summary>
		protected virtual void AutoPrepareRun()
		{
			_FinalTestRun = bool.Parse(PluginData.TestValues["FinalTestRun"].ValueStr);
			if (mUnattendedFlag)
			{
				if (_FinalTestRun)
				{
					this._MaxPressure = PluginData.ResultValues["MaxSystemPressure"].Value;
					string flexcubeReleasePosition = "FinalTestFlexcubeSSV"; // taking this name for all methods,

					bool standardFlowPathConfig = bool.Parse(PluginData.TestValues["FinalTestStandardFlowPathConfig"].ValueStr);
					if (standardFlowPathConfig)
					{
						// standard flowpath configuration
						// must switch flexcube and UVD solenoid externally existing modules,
						// this method is called for initial in-system pump

						var fc = mICLInstr.GetModules<ICL_Flexcube>("4227");
						// Switching is silently skipped unless exactly one module is found. The
						// branch for the last pump under test throws instead.
						if ((fc != null) && (fc.Count == 1))
						{
							fc[0].SwitchValves(1, -1);									// sets solennoid valve F to bypass position
							fc[0].SetChannel(PumpChannel.B);		// switches channel B to bypass
							fc[0].SetChannel(PumpChannel.E);		// switches channel E to bypass
						}

						var uvd = mICLInstr.GetModules<ICL_UinversalValveDrive>("1170");
						if ((uvd != null) && uvd.Count == 1)
						{
							uvd[0].SwitchValves(1);																		// sets solennoid valve A to release position
						}
					}
					else
					{
						// "in flowpath tester configuration"
						// must switch flexcube and UVD solenoid externally existing modules,
						// this method is called for last pump under test
						int pos = Int32.Parse(PluginData.TestValues[flexcubeReleasePosition].ValueStr.Split(';')[0]);
						int sspos = Int32.Parse(PluginData.TestValues[flexcubeReleasePosition].ValueStr.Split(';')[1]);

						if ((pos != -1) || (sspos != -1))
						{
							var fc = mICLInstr.GetModules<ICL_Flexcube>("4227");
							if ((fc == null) || (fc.Count != 1))
							{
								throw new Exception("No or multiple flexcubes found, but expected!");
							}

							if (pos != -1)
								fc[0].SetChannel((PumpChannel)(pos + 2)); // Flexcube set Channel
							if (sspos != -1)
								fc[0].SetChannel((PumpChannel)(sspos + 2)); // SSV Flexcube set Channel , -1 for parameter to keep the SSV valve as is currently and not change it
						}
						// The system is unblocked only after the flexcube channels are set.
						AutoUnblockSystem();
					}
				}
				else
				{
					// The system is unblocked before the valve is routed for the module type.
					// Unknown module types leave the valve where it is.
					AutoUnblockSystem();
					ICL_BaseDevice systemModule = mICLInstr.GetModule<ICL_BaseDevice>("G4227A:LP00000006");
					switch (this.mICLPump.LcModule.ModuleType)
					{
						case "G1312A":
							// goto AUX
							systemModule.SendCommand("VLV1:POS 1");
							break;
						case "G1312B":
							// goto AUX
							systemModule.SendCommand("VLV1:POS 1");

							break;
						case "G1311B":
							// goto DCU
							systemModule.SendCommand("VLV1:POS 2");
							break;
						case "G1311A":
							// goto DCU
							systemModule.SendCommand("VLV1:POS 2");
							break;
						case "G4220A":
							// goto PCU
							systemModule.SendCommand("VLV1:POS 3");
							break;
						case "G4281B":
							// goto EmDC
							systemModule.SendCommand("VLV1:POS 4");
							break;
						case "G4204A":
							// goto NCU
							systemModule.SendCommand("VLV1:POS 5");
							break;
						default:
							break;
					}

					Random rnd = new Random();

					// Random.Next excludes its upper bound and throws if the pump limit is below
					// 200, so the pump's high-pressure limit must be at least 200.
					_MaxPressure = rnd.Next(200, mICLPump.HighPressureLimit); // Leak rate test
				}
			}
		}

		/// <summary>
		/// Mirrors AutoBlockSystem with the release positions. Both methods re-read "FinalTestRun"
		/// themselves, so they can be called on their own.
		/// </summary>
		protected virtual void AutoUnblockSystem()
		{
			_FinalTestRun = bool.Parse(PluginData.TestValues["FinalTestRun"].ValueStr);
			if (mUnattendedFlag)
			{
				if (_FinalTestRun)
				{
					string uvdPosition = "FinalTestUVDRelease"; // taking this name for all methods,
					string flexcubePosition = "FinalTestFlexcubeRelease"; // taking this name for all methods,

					bool standardFlowPathConfig = bool.Parse(PluginData.TestValues["FinalTestStandardFlowPathConfig"].ValueStr);

					if (standardFlowPathConfig)
					{
						// standard flowpath configuration
						// must switch flexcube and UVD solenoid externally existing modules,
						// this method is called for initial in-system pump
						var fc = mICLInstr.GetModules<ICL_Flexcube>("4227");
						if ((fc != null) && (fc.Count == 1))
						{
							fc[0].SwitchValves(1, -1);
						}

						var uvd = mICLInstr.GetModules<ICL_UinversalValveDrive>("1170");
						if ((uvd != null) && uvd.Count == 1)
						{
							uvd[0].SwitchValves(1);
						}
					}
					else
					{
						AutoSwitchFlexcube(flexcubePosition);
						AutoSwitchUVD(uvdPosition);
					}
				}
				else
				{
					ICL_BaseDevice icl_ic = mICLInstr.GetModule<ICL_BaseDevice>("G1316C:DE00000009");
					icl_ic.SendCommand("VALV 2");
				}
			}
		}


		/// <summary>
		/// Counterpart of AutoUnblockSystem that uses the block positions. Switching is skipped
		/// unless unattended.
		/// </summary>
		protected virtual void AutoBlockSystem(bool swtichToCalibCapillary = false)
		{
			_FinalTestRun = bool.Parse(PluginData.TestValues["FinalTestRun"].ValueStr);
			if (mUnattendedFlag)
			{
				if (_FinalTestRun)
				{
					string uvdPosition = "FinalTestUVDBlock"; // taking this name for all methods,
					string flexcubePosition = "FinalTestFlexcubeBlock"; // taking this name for all methods,

					bool standardFlowPathConfig = bool.Parse(PluginData.TestValues["FinalTestStandardFlowPathConfig"].ValueStr);

					if (standardFlowPathConfig)
					{
						// standard flowpath configuration
						// must switch flexcube and UVD solenoid externally existing modules,
						// this method is called for initial in-system pump
						var fc = mICLInstr.GetModules<ICL_Flexcube>("4227");
						if ((fc != null) && (fc.Count == 1))
						{
							fc[0].SwitchValves(3, -1);
						}

						var uvd = mICLInstr.GetModules<ICL_UinversalValveDrive>("1170");
						if ((uvd != null) && uvd.Count == 1)
						{
							uvd[0].SwitchValves(2);
						}
					}
					else
					{
						AutoSwitchFlexcube(flexcubePosition);
						AutoSwitchUVD(uvdPosition);
					}
				}
				else
				{
					ICL_BaseDevice icl_ic = mICLInstr.GetModule<ICL_BaseDevice>("G1316C:DE00000009");
					icl_ic.SendCommand("VALV 1");
				}
			}
		}

		private void AutoSwitchUVD(string uvdPosition)
		{
			// Only the first ';'-separated field is used. A value of -1 skips the drive entirely,
			// so it is not required to exist.
			int pos = Int32.Parse(PluginData.TestValues[uvdPosition].ValueStr.Split(';')[0]);
			if (pos != -1)
			{
				var uvd = mICLInstr.GetModules<ICL_UinversalValveDrive>("1170");
				if ((uvd == null) || (uvd.Count != 1))
				{
					throw new Exception("No or multiple uvds found, but expected!");
				}

				uvd[0].SwitchValves(pos);  
			}
		}

		private void AutoSwitchFlexcube(string flexPositions)
		{
			int pos = Int32.Parse(PluginData.TestValues[flexPositions].ValueStr.Split(';')[0]);
			int sspos = Int32.Parse(PluginData.TestValues[flexPositions].ValueStr.Split(';')[1]);

			// The flexcube is only looked up when at least one position is not -1. A missing or
			// duplicated flexcube then throws.
			if ((pos != -1) || (sspos != -1))
			{
				var fc = mICLInstr.GetModules<ICL_Flexcube>("4227");
				if ((fc == null) || (fc.Count != 1))
				{
					throw new Exception("No or multiple flexcubes found, but expected!");
				}

				fc[0].SwitchValves(pos, sspos);  // Flexcube set Channel ; SSV Flexcube set Channel , -1 for parameter to keep the SSV valve as is currently and not change it 
			}
		}

		protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
		{
			base.TestAutomation_StartingInternal(sender, e);
			// checks whether the plugin version complies to instrument version
			if (ModuleUnderTest != null)
			{
				// On a firmware mismatch the operator is warned, the run is aborted, and the
				// result comment is set after the abort.
				if (_FwCheck.Check(ModuleUnderTest) == false)
				{
					ShowMessageBox(Strings.ErrFirmwareCheck, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
					TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
					TestResult.SET_COMMENT = Strings.ResultCommentInvalidFirmwareVersion;
				}
			}
			else
			{
				// Without a module under test the run is aborted with no message.
				TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
			}
		}


		protected override void TestAutomation_FinishedInternal(object sender, TestFinishEventArgs e)
		{
			// Any running async work is aborted first, so it does not keep driving the instrument
			// while the trace is dumped and the base finishing runs.
			if (_AyncObj != null)
				if (_AyncObj.Status == ActObjStatus.Running)
					ActiveObject.Abort(_AyncObj);

			// The instrument trace is only written for runs that ended in error.
			if (TestResult.TESTSTATUS == TESTSTATUS.AbortedbySystem)
				// dump some important ICL extended info - this does not output to ICLInfo Tab (at least) in GUI
				if (this.mICLInstr != null)
				{
					EPTrace.Info("========== ICL Trace ========== ");
					List<string> trace = mICLInstr.ListTrace();
					foreach (var txt in trace)
					{
						this.EPTrace.Info(txt);

					}
					EPTrace.Info("========= ICL Trace End ======== ");
				}
			base.TestAutomation_FinishedInternal(sender, e);
		}

		/// <summary>
		/// Shows a dialog in the application GUI thread and returns the result.
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		protected DialogResult ShowDlgModal(Form f)
		{
			try
			{
				// When called off the GUI thread, the call re-enters itself through Invoke on the
				// first open form, so the dialog is always shown on that thread.
				if (Application.OpenForms[0].InvokeRequired)
				{
					return (DialogResult)Application.OpenForms[0].Invoke(new ShowDlgInvoker(ShowDlgModal), new object[] { f });
				}

			}
			catch (NullReferenceException e)
			{
				EPTrace.Info("Show dialog error - " + e.Message);
				return DialogResult.Cancel;
			}
			catch (ArgumentOutOfRangeException e)
			{
				EPTrace.Info("Show dialog error - " + e.Message);
				return DialogResult.Cancel;
			}

			return f.ShowDialog(Application.OpenForms[0]);
		}

		/// <summary>
		/// Checks the reply and displays the result in case of an error.
		/// </summary>
		/// <param name="reply"></param>
		protected void HandleReply(LCReplyData reply)
		{
			if (!reply.IsAcceptedCommand)
			{
				string msg = reply.CodeDescriptionLocalized;
				// A "0504" reply gets an extra locked-instrument hint. The error is reported
				// before the exception is thrown, so callers only see the unlocalized text.
				if (reply.Code == "0504")	// 0504 locked...
					msg += " " + Strings.ErrInstrumentLocked;

				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, msg);
				throw new Exception(reply.CodeDescription);
			}
		}

		/// <summary>Checks an instrument-control reply; an error ends the test and throws.</summary>
		protected void HandleReply(ICL_Reply reply)
		{
			HandleReply(reply, null);
		}

		/// <summary>As HandleReply, with the message to record when the reply holds an error.</summary>
		protected void HandleReply(ICL_Reply reply, string errorMessage)
		{
			if (!reply)
			{
				string msg = string.IsNullOrEmpty(errorMessage) ? reply.ErrorMessage : errorMessage;
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, msg);
				throw new Exception(msg);
			}
		}

		/// <summary>As HandleReply, with the message to record when the command was rejected.</summary>
		protected void HandleReply(LCReplyData reply, string errorMessage)
		{
			if (!reply.IsAcceptedCommand && !string.IsNullOrEmpty(errorMessage))
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, errorMessage);
				throw new Exception(reply.CodeDescription);
			}
			HandleReply(reply);
		}

		/// <summary>
		/// A null event means the wait timed out. A run that is already aborted or in error throws
		/// with an empty message, because the status is already recorded.
		/// </summary>
		protected void HandleEvent(LCEventData evData, string errMsg)
		{
			if (evData == null)		// time-out has occurred --> abort
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, errMsg);
				throw new Exception(errMsg);
			}

			if ((TestResult.TESTSTATUS == TESTSTATUS.AbortedbyUser) || (TestResult.TESTSTATUS == TESTSTATUS.AbortedbySystem))
			{
				throw new Exception("");		//no dialog needed here
			}
		}

		/// <summary>
		/// Configures pump depending on the running test.
		/// </summary>
		/// <returns></returns>
		protected bool ConfigurePumpTest(bool letUserDefineWorkingPressure = true)
		{
			#region pressure

			// A working pressure of 0 means nothing was set yet, so the pump's own high-pressure
			// limit is used.
			if (_MaxPressure == 0)
			{
				_MaxPressure = mICLPump.HighPressureLimit;
			}

			// The pressure is stored before the dialog so unattended runs record it too. It is
			// overwritten if the operator picks another pressure.
			PluginData.ResultValues["MaxSystemPressure"].Value = _MaxPressure;
			#endregion


			#region final run params 

			_FinalTestRun = bool.Parse(PluginData.TestValues["FinalTestRun"].ValueStr);

			#endregion


			if (mUnattendedFlag == false)
			{
				List<string> channels = mICLPump.Channels.ConvertAll(delegate (PumpChannel channel) { return channel.ToString(); });

				// A prompt set by the derived test takes precedence over the default one.
				string message = (string.IsNullOrEmpty(_PreparePromt)) ? Strings.DlgPrepare_Prompt : _PreparePromt;

				PrepareDlg f = new PrepareDlg();
				f.Title = Strings.DlgPrepare_Title;
				f.Message = message;
				
				// avoid mess due fixed pump number  of LP00000001 despite there are serval G1312B with G1312 plugin
        f.SetChannels(channels.ToArray(), mICLPump.LcModule.ModuleType);
				f.SetSelectionRule(_ChannelConfig);

				if (letUserDefineWorkingPressure)
				{
					f.SetPressureRange(_MinPressure, _MaxPressure);
				}

				// Cancelling marks the run aborted and leaves the pump pressure limit unsent.
				if (DialogResult.Cancel == ShowDlgModal(f))
				{
					TestStatus = TESTSTATUS.AbortedbyUser;
					return false;
				}

				if (letUserDefineWorkingPressure)
				{
					_MaxPressure = f.TestPressure;
				}

				mChannels = f.Channels;
				// Purge parameters are a copy of the selected channels, or null when purging is
				// not requested.
				if (f.Purge)
					mPurgeParams = new List<ChannelStruct>(f.Channels);
				else
					mPurgeParams = null;

				if (letUserDefineWorkingPressure)
				{
					PluginData.ResultValues["MaxSystemPressure"].Value = f.TestPressure;
				}

				// Only the first selected channel is switched on the pump. Later selections are
				// kept in mChannels only.
				foreach (ChannelStruct channel in mChannels)
				{
					if (channel.Selected)
					{
						mICLPump.SetChannel((PumpChannel)Enum.Parse(typeof(PumpChannel), channel.ID.ToString()));
						break;
					}


				}

			}
			else  // unattended
			{
				if (_FinalTestRun)
				{
					// An empty stored channel keeps the pump's current channel.
					if (!string.IsNullOrEmpty(PluginData.ResultValues["Channel"].ValueStr))
					{
						mICLPump.SetChannel((PumpChannel)Enum.Parse(typeof(PumpChannel), PluginData.ResultValues["Channel"].ValueStr));
					}
				}
			}

			// The pressure limit is sent last, after channel selection, so it applies to the
			// configured run.
			LCReplyData reply = mICLPump.SendCommand("HIPR " + _MaxPressure);
			if (!reply.IsAcceptedCommand)
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, reply.CodeDescriptionLocalized);
				return false;
			}
			return true;
		}


		protected void ShowDeveloperDialog()
		{
			bool isShow = false;
			try
			{
				isShow = bool.Parse(PluginData.TestValues["ShowDeveloperDialog"].ValueStr);
			}
			catch
			{ ; }
		}


		/// <summary>
		/// Only in case of an error. Public for verification purposes.
		/// </summary>
		public void ShowDialogBlanknutConditional()
		{
			// In unattended mode the valves are switched instead of asking the operator to fit a
			// blank nut.
			if (mUnattendedFlag)
			{
				AutoBlockSystem();
				return;
			}
			else
				ShowDialogBlanknutConditionalCall(Strings.PressureTestStepDescInsertBlankNut);
		}

		/// <summary>
		/// Checks results and sets the state to "Failed" in case of a violation
		/// of limits.
		/// </summary>
		public void CheckLimits()
		{
			// Only items whose validity is specified can fail the run. This method never sets a
			// passing status.
			foreach (DataResultValue value in PluginData.ResultValues.Values)
			{
				if (!value.TestXmlItem.ISVALID && value.TestXmlItem.ISVALIDSpecified)
					TestStatus = TESTSTATUS.Failed;
			}
		}


		#endregion 

		#region Members the later tests use: properties over the fields above, the prepare dialog with its configuration, the leak measurement

		protected double MaxPressure { get { return _MaxPressure; } set { _MaxPressure = value; } }

		protected double MinPressure { get { return _MinPressure; } set { _MinPressure = value; } }

		protected SelectionRule ChannelConfig { get { return _ChannelConfig; } set { _ChannelConfig = value; } }

		protected string PreparePrompt { get { return _PreparePromt; } set { _PreparePromt = value; } }

		/// <summary>The prepare dialog offers no way around purging.</summary>
		protected bool IsPurgingEnforced { get; set; }

		/// <summary>Markers for opening and closing the purge valve are set on the signals.</summary>
		protected bool ShowOpenClosePurgeValveMarker { get; set; } = true;

		/// <summary>Sets the working pressure of the test (and its result value MaxSystemPressure).</summary>
		protected void SetMaxPressure(double pressure)
		{
			_MaxPressure = pressure;
			DataResultValue value;
			if (PluginData != null && PluginData.ResultValues.TryGetValue("MaxSystemPressure", out value))
				value.Value = pressure;
		}

		/// <summary>Sends the working pressure to the pump as its upper pressure limit.</summary>
		protected void SetMaxPressureAsHIPR()
		{
			HandleReply(mICLPump.SendCommand("HIPR " + _MaxPressure.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		}

		/// <summary>Takes the pump's own pressure limit as the working pressure.</summary>
		protected void SetInstrumentDependentMaxPressure()
		{
			SetMaxPressure(mICLPump.HighPressureLimit);
		}

		/// <summary>
		/// Shows the prepare dialog the configuration asks for (ShowPrepareDialog) and takes over
		/// its choices: working pressure, channels, purge settings; the first selected channel is
		/// switched on the pump and the working pressure is sent as its upper limit. False when the
		/// operator cancels or the limit is refused.
		/// </summary>
		protected bool ConfigurePumpTest(PrepareDialogConfig config)
		{
			if (_MaxPressure == 0)
				_MaxPressure = mICLPump.HighPressureLimit;
			PluginData.ResultValues["MaxSystemPressure"].Value = _MaxPressure;
			_FinalTestRun = FinalTestRun;

			if (!mUnattendedFlag)
			{
				PrepareDialogOutput output = ShowPrepareDialog(config);
				if (output == null || !output.Result)
				{
					TestStatus = TESTSTATUS.AbortedbyUser;
					return false;
				}
				if (config.WorkingPressureSelectionMode != PrepareDialogConfig.WorkingPressure.NotConfigurable)
				{
					_MaxPressure = output.TestPressure;
					PluginData.ResultValues["MaxSystemPressure"].Value = output.TestPressure;
				}
				mChannels = output.Channels;
				mPurgeParams = output.Purge ? new List<ChannelStruct>(output.Channels) : null;
				foreach (ChannelStruct channel in mChannels)
				{
					if (channel.Selected)
					{
						mICLPump.SetChannel(channel.ID);
						break;
					}
				}
			}

			LCReplyData reply = mICLPump.SendCommand("HIPR " + _MaxPressure.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (!reply.IsAcceptedCommand)
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, reply.CodeDescriptionLocalized);
				return false;
			}
			return true;
		}

		/// <summary>The prepare dialog for the pump (with its solvent compressibility settings if asked for).</summary>
		protected virtual PrepareDialogOutput ShowPrepareDialog(PrepareDialogConfig config)
		{
			IPumpPrepareDialog dlg;
			if (config.ShowCompressibilitySettings)
				dlg = new PrepareDialogStandardWithCompressibility();
			else
				dlg = new PrepareDialogStandard();
			dlg.Title = Strings.DlgPrepare_Title;
			dlg.Message = string.IsNullOrEmpty(_PreparePromt) ? Strings.DlgPrepare_Prompt : _PreparePromt;
			dlg.IsPurgingEnforced = IsPurgingEnforced;
			dlg.SetChannels(mICLPump);
			dlg.SetSelectionRule(_ChannelConfig);
			if (config.WorkingPressureSelectionMode == PrepareDialogConfig.WorkingPressure.UserCanDefinePressureInRange)
				dlg.SetPressureRange(_MinPressure, _MaxPressure);
			else if (config.WorkingPressureSelectionMode == PrepareDialogConfig.WorkingPressure.UserCanSelectPressureProfile)
				dlg.SetPressureProfiles(config.PressureProfiles);

			PrepareDialogOutput output = new PrepareDialogOutput();
			output.Result = ShowDlgModal(dlg.UIForm) != DialogResult.Cancel;
			if (output.Result)
			{
				output.TestPressure = dlg.TestPressure;
				output.Purge = dlg.Purge;
				output.Channels = dlg.Channels;
			}
			return output;
		}

		/// <summary>
		/// Measures the leak of the system the pump is closed against at the working pressure (the
		/// pump's system leak measurement); throws when the measurement fails.
		/// </summary>
		protected double MeasureSysLeak()
		{
			ICL_ReplyLoad<double> result = mICLPump.SystemLeak(_MaxPressure);
			if (!result)
				throw new PumpTestException(result.ErrorMessage);
			return result.ReturnValue;
		}

		/// <summary>As MeasureSysLeak, with the outcome returned instead of thrown.</summary>
		protected bool MeasurePumpLeak(out double leak, out string message)
		{
			ICL_ReplyLoad<double> result = mICLPump.SystemLeak(_MaxPressure);
			leak = result ? result.ReturnValue : double.NaN;
			message = result.ErrorMessage;
			return result;
		}

		#endregion

		#region Delegates

		delegate ICL_ReplyLoad<double> SystemLeakInvoker(double maxPressure);

		#endregion

		#region Delegates GUI
		private delegate DialogResult ShowDlgInvoker(Form f);
		#endregion

	}
}
