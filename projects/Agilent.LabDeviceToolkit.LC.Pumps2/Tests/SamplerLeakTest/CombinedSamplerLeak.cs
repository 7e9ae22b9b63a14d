/*
 * Measures a pump's system leak and then the leak through four sampler valve paths: analytical
 * bypass, analytical mainpass, preparative bypass and preparative mainpass. Each path result is
 * stored with the pump's own leak subtracted. The public Sampler_* steps share state and must run
 * in order. Sampler_Prepare picks the pump, registers the pressure and flow handlers and binds the
 * result values. Sampler_PumpLeak stores the pump leak that Sampler_SamplerLeak later subtracts.
 * The ShowOpenPurgeValveDialog flag tracks whether the purge valve was left closed, so that
 * Restore reopens it when the run ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.SamplerLeakTest
{
    public class CombinedSamplerLeak: PumpTestBase 
    {
		#region Members

		/// <summary>
		/// Pump-only leak, clamped to be at least 0; each sampler path value is reduced by it.
		/// </summary>
		private double PumpLeak
		{
			set;
			get;
		}

		private DataResultValue PumpLeakResult
		{
			set;
			get;
		}

		private DataResultValue AnalyticalBypass
		{
			set;
			get;
		}

		private DataResultValue AnalyticalMainpass
		{
			set;
			get;
		}

		private DataResultValue PrepBypass
		{
			set;
			get;
		}

		private DataResultValue PrepMainpass
		{
			set;
			get;
		}

        /// <summary>
        /// Assigned in Sampler_Prepare from the module under test, then used to switch the valve
        /// paths and to cap the pressure.
        /// </summary>
        protected ICL_HathiSampler mICLSampler
        {
            get;
            set;
        }

        /// <summary>
        /// True while the purge valve may be closed; Restore reopens the valve only when this is
        /// set.
        /// </summary>
        private bool ShowOpenPurgeValveDialog { get; set; } = false;

        /// <summary>
        /// The text for opening the purge valve message
        /// </summary>
        private string OpenPurgeValveMessage { get; set; } = string.Empty;

        /// <summary>
        /// The text for closing the purge valve message
        /// </summary>
        private string ClosePurgeValveMessage { get; set; } = string.Empty;

		#endregion

        public CombinedSamplerLeak()
		{
            // Restricts the test to a single pump channel and sets a minimum pressure of 200
            // together with the prepare prompt.
            ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            MinPressure = 200;
            PreparePrompt = Strings.DlgPreparePromptCombinedSamplerLeak;
		}

        #region Base overrides

        /// <summary>
        /// Acts only in unattended runs that are not final runs and not in
        /// DontCareForBlockPositionMode. In that case it replaces the pump chosen earlier with one
        /// of the first two Cetus pumps at random. Random.Next(1, 3) yields 1 or 2. Any failure,
        /// such as fewer than two pumps, is rethrown as a plain Exception. A position command is
        /// then sent to a fixed module: pos 1 when the pump matches G7161A, otherwise pos 2.
        /// </summary>
        protected override void AutoPrepareRun()
        {
            if (mUnattendedFlag == true)
            {
                if (FinalTestRun == true)
                {}
                else if (!DontCareForBlockPositionMode)
                {
                    Random _random = new Random();
                    int randomPump = _random.Next(1, 3);
                    try
                    {
                        switch (randomPump)
                        {
                            case 1:
                                mICLPump = mICLInstr.GetModules<ICL_Pump_Cetus>()[0];
                                break;
                            case 2:
                                mICLPump = mICLInstr.GetModules<ICL_Pump_Cetus>()[1];
                                break;
                        }
                    }
                    catch
                    {
                        throw new Exception("Exception while getting random pump!");
                    }
                    var autosampler = mICLInstr.GetModule<ICL_BaseDevice>("G1170A:DEBAD00683");
                    if (mICLPump.MatchesType("G7161A"))
                    {
                        autosampler.SendCommand("pos 1");
                    }
                    else
                    {
                        autosampler.SendCommand("pos 2");
                    }
                }
            }

            base.AutoPrepareRun();
        }

        /// <summary>
        /// After the base blocking, the valve is moved to the sampler position; AutoSwitchToSampler
        /// has the same unattended guards as AutoPrepareRun.
        /// </summary>
        protected override void AutoBlockSystem(bool swtichToCalibCapillary = false)
        {
            base.AutoBlockSystem(swtichToCalibCapillary);
            AutoSwitchToSampler();
        }

        protected override void AutoUnblockSystem()
        {
            base.AutoUnblockSystem();
        }

        /// <summary>
        /// Switch Valve from block position to sampler position
        /// </summary>
        private void AutoSwitchToSampler()
        {
            if (mUnattendedFlag == true)
            {
                if (FinalTestRun == true)
                {  }
                else if (!DontCareForBlockPositionMode)
                {
                    // The module is fetched by a fixed identifier and sent pos 6.
                    ICL_BaseDevice _valvePositionG1170A = mICLInstr.GetModule<ICL_BaseDevice>("G1170A:PP00000016");
                    _valvePositionG1170A.SendCommand("pos 6");
                }
            }
        }

        /// <summary>
        /// Pressure down system after valve block position is switched to sampler position
        /// </summary>
        private void ClosePumpPurgeValve()
        {
            // Acts only for pumps with a manual purge valve or in unattended runs. The flag is set
            // before closing, so an abort during measurement still makes Restore reopen the valve.
            if (mICLPumpManualPurgeValve || mUnattendedFlag)
            {
                ShowOpenPurgeValveDialog = true;
                ClosePurgeValve(ClosePurgeValveMessage);
            };
        }

        /// <summary>
        /// Release system pressure when valve in block position is not connected to system
        /// </summary>
        private void ReleasePressure()
        {
            // Reopens the valve between measurements and clears the flag so that Restore does not
            // open it a second time.
            if (mICLPumpManualPurgeValve || mUnattendedFlag)
            {
                OpenPurgeValve(OpenPurgeValveMessage);
                ShowOpenPurgeValveDialog = false;
            }
        }

        #endregion

        /// <summary>
        /// For Cetus pumps the head is parked first, and a failed reply throws PumpTestException.
        /// In Sampler_SamplerLeak this exception ends up in the catch block and aborts the test.
        /// Markers are placed before and after MeasureSysLeak so that the plot brackets the
        /// measured interval.
        /// </summary>
        private double MeasureLeak(string markerName, Color color)
		{
            if(mICLPump is ICL_Pump_Cetus cetus)
            {
                var result = cetus.ParkHeadForSystemLeak();
                if (!result)
                {
                    throw new PumpTestException(result.ErrorMessage);
                }
            }
            //call leak pass method to close purge valve
            ClosePumpPurgeValve();
			AddXMarker(markerName, color);

			double leak = MeasureSysLeak();

			AddXMarker(markerName, color);

			return leak;
		}

        protected override void AddXMarker(string label, Color color)
        {
            // Places the marker at the current end of the data with no offset.
            AddXMarker(label, color, 0);
        }

        /// <summary>
        /// The x position is the number of pressure samples times X_STEP, which OnSignal_Pres sets
        /// in minutes per sample. For example, 600 samples × 0.005 min gives 3.0 min; the offset is
        /// then subtracted and the result clamped at 0. With no pressure data yet, 0.01 is used.
        /// Both signals get the marker at the position computed from pressure.
        /// </summary>
        private void AddXMarker(string text, Color color, double xOffset)
        {
            DataSignal arSignalPressure = PluginData.Signals["Pressure"];
            DataSignal arSignalFlow = PluginData.Signals["Flow"];

            double xMarker = 0.01;  // very near at beginning, but not at exactly 0.0min

            if (arSignalPressure.YValues != null)
            {
                xMarker = arSignalPressure.YValues.Length * arSignalPressure.TestXmlItem.X_STEP;
                xMarker -= xOffset;
                if (xMarker < 0)
                    xMarker = 0;
            }

            arSignalPressure.TestXmlItem.AddSignalMarkerX(text, xMarker, color);
            arSignalFlow.TestXmlItem.AddSignalMarkerX(text, xMarker, color);
        }

        /// <summary>
        /// Chooses the signal indices. Pumps of the 1290 family use 2 for pressure and 4 for flow,
        /// or 3 for flow on a Wildcat pump. All other pumps use 0 and 1.
        /// </summary>
        private void ActivateSignals()
        {
            int idxPressure = 0;
            int idxFlow = 1;

            if (mICLPump.LcModule.ModuleFamily == "1290")
            {
                idxPressure = 2;
                idxFlow = 4;
                
                if (mICLPump as ICL_Pump_Wildcat != null)
                {
                    idxFlow = 3;
                }
            }

            // Each handler is registered for one index; Restore removes both.
            mICLPump.RegisterRecvHandler<RecvSignal>(new RecvSignal(new int[] { idxPressure }, OnSignal_Pres));
            mICLPump.RegisterRecvHandler<RecvSignal>(new RecvSignal(new int[] { idxFlow }, OnSignal_Flow));
        }

		/// <summary>
		/// Each cleanup step is isolated so that a failure in one does not skip the others. Stop
		/// errors are ignored and deregistration errors are logged. The purge valve is reopened if
		/// the flag is still set, and RestoreInstrument runs last.
		/// </summary>
		public void Restore()
		{
			try
			{
                mICLPump.Stop();

            }
            catch
			{ }

			try
            {
                // De-register signal handlers
                mICLPump.RemoveRecvHandler(OnSignal_Pres);
                mICLPump.RemoveRecvHandler(OnSignal_Flow);
            }
			catch (Exception ex)
				{
                    EPTrace.Error("Cleanup - deregister event handler: " + ex.Message);
				}

            // open channel purge valve is closed if process terminated before step end
            if (ShowOpenPurgeValveDialog)
            {
                OpenPurgeValve(OpenPurgeValveMessage);
                ShowOpenPurgeValveDialog = false;
            }

			RestoreInstrument();
		}

        /// <summary>
        /// Narrows the pumps of the first required module type to those whose IsSystemLeakSupported
        /// reply is true, collecting the error messages of the rest. If none remain, the test
        /// aborts with those reasons joined by newlines. This step must run before the others
        /// because it sets mICLPump, the signal handlers and the result value properties.
        /// </summary>
        public void Sampler_Prepare()
        {
            mICLSampler = mICLInstr.GetModule<ICL_HathiSampler>(ModuleUnderTest.ModuleUniqueIdentifier);

            var pumps = mICLInstr.GetModules<ICL_Pump>(TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES[0]);
            List<string> removeReasons = new List<string>();
            pumps.RemoveAll(delPump =>
            {
                ICL_Reply reply = delPump.IsSystemLeakSupported;
                if (reply == false)
                {
                    removeReasons.Add(reply.ErrorMessage);
                    return true;
                }
                return false;
            });
            if (pumps.Count == 0)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrNoValidPump + (removeReasons.Count > 0 ? "\n" + string.Join("\n", removeReasons):""));
                return;
            }
            // A single pump is used directly, and several pumps in an attended run are chosen in a
            // dialog. Unattended runs with several pumps take the first here.
            if (pumps.Count == 1)
                mICLPump = pumps[0];
            else if (!mUnattendedFlag)
            {
                List<string> pumpSlotNames = new List<string>();
                foreach (ICL_Pump pump in pumps)
                    pumpSlotNames.Add(pump.ModuleID);

                var pumpSelection = new ModuleSelection();
                pumpSelection.SetModules(pumpSlotNames.ToArray());
                if (ShowDlgModal(pumpSelection) == DialogResult.Cancel)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, "");
                    return;
                }
                mICLPump = mICLInstr.GetModule<ICL_Pump>(pumpSelection.SelectedModule);
            }
            else
                mICLPump = pumps[0];

            //Config the Purge Valve dialog messages
            if (mICLPump.LcModule.ModuleOptionsList.Contains("HFDUAL") && mChannels != null)
            {
                // Only pumps with the HFDUAL option get channel-specific purge valve texts;
                // otherwise both messages stay empty.
                var channel = ChannelStruct.IsChannelAXSelected(mChannels) ? Strings.MessageChannelA : Strings.MessageChannelB;
                OpenPurgeValveMessage = string.Format(Strings.OpenTheChannelPurgeValve, channel);
                ClosePurgeValveMessage = string.Format(Strings.CloseTheChannelPurgeValve, channel);
            }

            // The pressure is capped at the lower of the pump and sampler limits; for example,
            // 1300 and 600 give 600.
            SetMaxPressure(Math.Min(mICLPump.HighPressureLimit, mICLSampler.MaxPressure));
            mICLPump.Flow = 0;
			mICLPump.SendCommand("LOPR 0");		// no test against low pressure limit

            // Registers the pump module so that RestoreInstrument can reset it later.
            AddRestoreModule(mICLPump.LcModule);

            // In unattended runs this can replace the pump chosen above.
            AutoPrepareRun();

			// A failed configuration or readiness check ends the step before the handlers are
			// registered or the results are bound.
			if (ConfigurePumpTest(new PrepareDialogConfig()) == false)
				return;

			if (CheckPumpReady() == false)
				return;

            ActivateSignals();

			// Result values are looked up by fixed keys; the later steps write to these objects.
			PumpLeakResult = PluginData.ResultValues["RVPumpLeak"];

			AnalyticalBypass = PluginData.ResultValues["RVAnalyticalBypass"];
            AnalyticalMainpass = PluginData.ResultValues["RVAnalyticalMainpass"];
            PrepBypass = PluginData.ResultValues["RVPrepBypass"];
            PrepMainpass = PluginData.ResultValues["RVPrepMainpass"];
        }

		/// <summary>
		/// Each selected channel is purged for half its time through the analytical mainpass and
		/// half through the preparative mainpass; for example, Time 10 gives 5 minutes each. The
		/// automation state is checked between the halves. Without purge parameters, the current
		/// step is marked Skipped.
		/// </summary>
		public void Sampler_Purge()
		{
            if (mPurgeParams != null)
            {
                foreach (ChannelStruct channel in mPurgeParams)
                {
                    if (channel.Selected == true)
                    {
                        mICLPump.SetChannel(channel.ID);

                        TestResult.SET_COMMENT = string.Format("Purging analytical path for {0} minutes...", channel.Time / 2);
                        HandleReply(mICLSampler.ValveToMainpass(ICL_HathiSampler.SamplerMode.G1170A));
                        Purge(channel.Flow, channel.Time / 2);

                        if (!IsTestAutomationRunning()) return;

                        TestResult.SET_COMMENT = string.Format("Purging preparative path for {0} minutes...", channel.Time / 2);
                        HandleReply(mICLSampler.ValveToMainpass(ICL_HathiSampler.SamplerMode.MCGV));
                        Purge(channel.Flow, channel.Time / 2);
                    }
                }
            }
            else
            {
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Skipped;
            }
        }

        /// <summary>
        /// Builds sequence 42: set the flow, wait, set flow 0, then wait briefly. The Nucleus
        /// branch multiplies the minutes by 60, and its short wait is 5 where the other branch uses
        /// 0.1 minutes. Invariant culture keeps a dot as the decimal separator. The sequence is
        /// started with STRS 42, and the code waits for event 111 with a timeout of 1.5 times the
        /// purge length; for example, 5 minutes gives 450000 ms.
        /// </summary>
        private void Purge(double flow, double timeInMinutes)
        {
            List<string> commands = new List<string>
            {
                "COSY:NEW 42",
                string.Format(CultureInfo.InvariantCulture, "COSY:ISEQ 42, 'FLOW {0}'", flow),
                string.Format(CultureInfo.InvariantCulture, "COSY:WAIT 42, {0}", mICLPump.IsNucleus ? timeInMinutes * 60 : timeInMinutes),
                "COSY:ISEQ 42, 'FLOW 0'",
                string.Format(CultureInfo.InvariantCulture, "COSY:WAIT 42, {0}", mICLPump.IsNucleus ? 5 : 0.1)
            };
                
            HandleReply(mICLPump.SendCommand(commands.ToArray()));
            HandleReply(mICLPump.SendAndWaitForEvent("STRS 42", 
                resetTimeout: true,
                endEvents: new[] { "111" },
                timeoutInMs: (int)(timeInMinutes * 60 * 1000 * 1.5)
            ));
        }

        public void Sampler_PumpLeak()
        {
            // The flag is set before measuring so that an abort still reopens the purge valve.
            ShowOpenPurgeValveDialog = true;
			string msg;
			bool ok = MeasurePumpLeak(out double leak, out msg);

			if (!ok)
			{
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, msg);
				return;
			}

            ReleasePressure();

            PumpLeak = leak;
			// Negative readings are stored as 0, so subtracting the pump leak never raises the
			// path values.
			if (PumpLeak < 0)
				PumpLeak = 0;

			PumpLeakResult.Value = PumpLeak;

			// Values below 0.1 are shown with the minimum-leak text instead of the number.
			if (PumpLeakResult.Value < 0.1)
                PumpLeakResult.TestXmlItem.SET_VALUE=Strings.ResultLeakMinimum;

			AddXMarker(Strings.Marker_EndPumpCheck, Color.Red);

            // Moves the valve to the sampler position for the following path measurements.
            AutoSwitchToSampler();
        }

		/// <summary>
		/// Measures the four paths in a fixed order, prompting for the blank nut before the
		/// analytical pair and again before the preparative pair. Each stored value is the measured
		/// leak minus PumpLeak; for example, 0.8 − 0.3 gives 0.5. Pressure is released after every
		/// measurement. Any exception aborts the test, and the remaining paths are not measured.
		/// </summary>
		public void Sampler_SamplerLeak()
		{
            string msg = string.Empty;

            try
            {
                ShowDialogBlanknutConditional(Strings.DialogPromptBlanknutToAnalyticalOut);

                HandleReply(mICLSampler.ValveToBypass(ICL_HathiSampler.SamplerMode.G1170A));

                double leak = MeasureLeak(Strings.AnalyticalBypass, Color.Blue);
                EPTrace.Info(string.Format("AnalyticalBypass leak: {0} ul/min", leak));
                AnalyticalBypass.Value = leak - PumpLeak;

                ReleasePressure();

                HandleReply(mICLSampler.ValveToMainpass(ICL_HathiSampler.SamplerMode.G1170A));

                leak = MeasureLeak(Strings.AnalyticalMainpass, Color.Red);
                EPTrace.Info(string.Format("AnalyticalMainpass leak: {0} ul/min", leak));
                AnalyticalMainpass.Value = leak - PumpLeak;

                ReleasePressure();


                ShowDialogBlanknutConditional(Strings.DialogPromptBlanknutToPrepOut);

                HandleReply(mICLSampler.ValveToBypass(ICL_HathiSampler.SamplerMode.MCGV));

                leak = MeasureLeak(Strings.PrepBypass, Color.LightBlue);
                EPTrace.Info(string.Format("PrepBypass leak: {0} ul/min", leak));
                PrepBypass.Value = leak - PumpLeak;

                ReleasePressure();

                HandleReply(mICLSampler.ValveToMainpass(ICL_HathiSampler.SamplerMode.MCGV));

                leak = MeasureLeak(Strings.PrepMainpass, Color.Orange);
                EPTrace.Info(string.Format("PrepMainpass leak: {0} ul/min", leak));
                PrepMainpass.Value = leak - PumpLeak;

                ReleasePressure();
            }
            catch (Exception ex)
            {
                string errorMsg = string.IsNullOrEmpty(msg) ? ex.Message : msg + " - " + ex.Message;
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, errorMsg);
            }
        }

		public void Sampler_Evaluate()
		{
			// If both paths of a pair give false against the ValvePositionLeak limit, a blank-nut
			// comment is set. When both pairs fail, the preparative comment overwrites the
			// analytical one.
			DataLimit dataLimit = PluginData.Limits["ValvePositionLeak"];
            if (!dataLimit.CompareTo(AnalyticalMainpass.ValueStr) &&
                !dataLimit.CompareTo(AnalyticalBypass.ValueStr))
            {
                TestResult.SET_COMMENT = Strings.ErrorNotTightenedBlanknutAnaylticalPath;
            }
            if (!dataLimit.CompareTo(PrepMainpass.ValueStr) &&
                !dataLimit.CompareTo(PrepBypass.ValueStr))
            {
                TestResult.SET_COMMENT = Strings.ErrorNotTightenedBlanknutPrepPath;
            }

			// Values below 0.1 are shown with the minimum-leak text before CheckLimits runs.
			if (AnalyticalBypass.Value < 0.1)
                AnalyticalBypass.TestXmlItem.SET_VALUE =Strings.ResultLeakMinimum;

            if (AnalyticalMainpass.Value < 0.1)
                AnalyticalMainpass.TestXmlItem.SET_VALUE =Strings.ResultLeakMinimum;

			if (PrepBypass.Value < 0.1)
                PrepBypass.TestXmlItem.SET_VALUE =Strings.ResultLeakMinimum;

            if (PrepMainpass.Value < 0.1)
                PrepMainpass.TestXmlItem.SET_VALUE =Strings.ResultLeakMinimum;

            CheckLimits();
        }

		public void Sampler_Restore()
		{
		}

		/// <summary>
		/// After stopping, waits 2 seconds so that the last signal message is received before
		/// continuing.
		/// </summary>
		public void StopFlow()
		{
            if (mICLPump != null)
            {
                mICLPump.Stop();

				// wait a little bit to be sure that the last signal message is received
				Task.Run(() => Thread.Sleep(2000)).Wait();
            }
		}

		/// <summary>
		/// Empty batches are ignored. Raw DataPoints are multiplied by the factor: Scale for
		/// Nucleus pumps and 0.01 otherwise. The interval is divided by 60000 to give minutes per
		/// sample; for example, 500 gives about 0.00833. Each batch is appended to the Pressure
		/// signal.
		/// </summary>
		private void OnSignal_Pres(object sender, ComponentDataEventArgs e)
		{
			if (e.Data is LCSignalData signalPressure)
			{
                if (signalPressure.ScaledDataPoints.Length == 0)
                    return;

                double factor = signalPressure.Scale;

                if (!mICLPump.IsNucleus)
                {  // signal is in [V] instead of [psi * 100.0]
                    factor = 0.01;
                }

				DataSignal arSignal = PluginData.Signals["Pressure"];
				arSignal.TestXmlItem.SET_XSTEP(0, (double)signalPressure.Interval / 60000);

				arSignal.AddYValues(
					signalPressure.DataPoints.Select(val => val * factor).ToArray()
					);
			}
		}

		/// <summary>
		/// Works like OnSignal_Pres, but for Nucleus pumps Scale is multiplied by 1000; other pumps
		/// use Scale unchanged.
		/// </summary>
		private void OnSignal_Flow(object sender, ComponentDataEventArgs e)
		{
			if (e.Data is LCSignalData signalFlow)
			{
                if (signalFlow.ScaledDataPoints.Length == 0)
                    return;

                double factor = signalFlow.Scale;

                if (mICLPump.IsNucleus)
                {  // signal is in [mL/min] instead of [µL/min]
                    factor *= 1000;
                }

				DataSignal arSignal = PluginData.Signals["Flow"];
				arSignal.TestXmlItem.SET_XSTEP(0, (double)signalFlow.Interval / 60000);

				arSignal.AddYValues(
					signalFlow.DataPoints.Select(val => val * factor).ToArray()
					);
			}
		}
		protected override void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
		{
			// Cleanup runs before the base handler finishes the test.
			Restore();

			base.TestAutomation_GenericFinished(sender, e);
		}
	}
}
