/*
 * Monitors a compact LC system's pump, autosampler, oven and variable-wavelength detector during a
 * test, and fills a StateInfoData result set and its signals from their replies. When a test
 * starts, modules are found by type pattern and result rows are seeded with "*". The pump monitor
 * channel is then opened with a query list that depends on the pump type, and one-time values and
 * the raw-data decision are read. Each actual-data event refreshes pump values from the monitored
 * data and polls the other modules with direct commands. When the test finishes, the pump monitor
 * is stopped and its channel closed.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Convert = System.Convert;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.CompactLC.StateInfo
{
    public class StateInfo : CompactLCBase
    {
        /// <summary>
        /// -1 marks the oven state as unknown, and Started resets it to that value.
        /// SwitchOnThermostat casts the integer ACT:THRM? reply straight into this type, so a reply
        /// of 1 reads as OvenOn and any other value leads to a switch-on request.
        /// </summary>
        enum OvenState
        {
            OvenStateNotSet = -1,
            OvenOff = 0,
            OvenOn = 1
        }

        /// <summary>
        /// Set by TestAutomation_Started from type patterns. The ALS and heater may be absent, so
        /// code that touches them tests them for null.
        /// </summary>
        private LC1100Module mPump;
        private LC1100Module mALS;
        private LC1100Module mHeater;
        private LC1100Module mVWD;

        private StateInfoData mTestData;
        private OvenState mOvenState;
        /// <summary>
        /// Maps the integer tray codes from TRAY:TYPE? to localized names; the constructor fills
        /// codes 0 to 3.
        /// </summary>
        private Dictionary<int, string> mALSTrayTypes;
        /// <summary>
        /// True only when Started found the AOCP reply to be 0 and the module under test to be a
        /// 4280 or 4281. While true, OnActual adds no pressure or piston points to their signals.
        /// </summary>
        private bool mUseRawData;

        public StateInfo()
        {
            // Started must run before any actual-data event, because StateInfo_OnActual reads
            // mPump and mTestData, which are set there.
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            OnActual += new EventHandler<ComponentDataEventArgs>(StateInfo_OnActual);

            mALSTrayTypes = new Dictionary<int, string>();
            mALSTrayTypes.Add(0,Strings.TrayTypeNoTray);
            mALSTrayTypes.Add(1,Strings.TrayType100Vials);
            mALSTrayTypes.Add(2, Strings.TrayType40Vials);
            mALSTrayTypes.Add(3, Strings.TrayType15Vials);
        }

        /// <summary>
        /// Undoes the monitor opened in Started: the stop command goes first, then the MO channel
        /// is closed.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // make sure to stop LC monitor
            Instrument.SendManagedCommand(mPump, "MONI:STOP");
            Instrument.CloseChannel(mPump, "MO");
        }

        /// <summary>
        /// The order of steps matters. InitResultValues checks mALS and mHeater, so modules must be
        /// found first, and the placeholders are written before the monitor can deliver actuals.
        /// </summary>
        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            mOvenState = OvenState.OvenStateNotSet;

            // The two query lists differ only in the trailing ACT:VACM?, which is sent only to a
            // pump that is not a 4280.
            string MonitorStartCmdPreBA = "MONI:STRT 1,\"ACT:FLOW?;ACT:PRES?;ACT:RIPL?;ACT:STRK?;ACT:PUMP?;ACT:PIST?\"";
            string MonitorStartCmdPostBA = "MONI:STRT 1,\"ACT:FLOW?;ACT:PRES?;ACT:RIPL?;ACT:STRK?;ACT:PUMP?;ACT:PIST?;ACT:VACM?\"";

            mTestData = new StateInfoData(PluginData);            
            
            // discover modules under test - the pump module must be 42x1 or 42x0.
			mPump = CommonProcs.FindModule(Instrument, @"4281[AB]|4280[AB]");
			mALS = CommonProcs.FindModule(Instrument, @"4282[AB]");
			mHeater = CommonProcs.FindModule(Instrument, @"4283A");
            mVWD = CommonProcs.FindModule(Instrument, @"4284[AB]");

            InitResultValues();

            if (mPump.ModuleType.Contains("4280"))
            {
                // open monitor on 42x0 pump module without degasser actual
                OpenMonitor(mPump, MonitorStartCmdPreBA, true);

                // do not show controls not present on 42x0 modules
                mTestData.ResultValues.DegasserPressure.TestXmlItem.SET_DISPLAYLEVEL = DISPLAYLEVEL.None;
            }
            else
            {
                // open monitor on 42x1 pump module including degasser actual
                OpenMonitor(mPump, MonitorStartCmdPostBA, true);
            }

            // Wavelength and compressibility are read once per test as integers. A rejected
            // command leaves the "*" placeholder in place.
            LCReplyData Reply = Instrument.SendCommand(mVWD, "ACT:SIG1?");
            if (Reply.IsAcceptedCommand)
            {
                mTestData.ResultValues.VWDWaveLength.Value = Convert.ToInt32(Reply.Reply, CultureInfo.InvariantCulture);
            }

            Reply = Instrument.SendCommand(mPump, "CBLT?");
            if (Reply.IsAcceptedCommand)
            {
                mTestData.ResultValues.Compresibility.Value = Convert.ToInt32(Reply.Reply, CultureInfo.InvariantCulture);
            }

            // Raw data is allowed only if every check passes: the AOCP? reply is accepted, parses
            // as an unsigned integer, equals 0, and the module under test's type contains 4280 or
            // 4281. For example, a reply of "1" or a 4282 module under test turns raw data off.
            Reply = Instrument.SendCommand(mPump, "AOCP?");
            uint AocpValue;
            if (!Reply.IsAcceptedCommand || !UInt32.TryParse(Reply.Reply, NumberStyles.Integer, CultureInfo.InvariantCulture, out AocpValue) || AocpValue != 0 || !(ModuleUnderTest.ModuleType.Contains("4280") || ModuleUnderTest.ModuleType.Contains("4281")))
            {
                mTestData.ResultValues.RawDataAllowed.IsValid = false;
                mUseRawData = false;
            }
            else
            {
                mTestData.ResultValues.RawDataAllowed.IsValid = true;
                mUseRawData = true;
            }
        }

        /// <summary>
        /// Runs on every actual-data event. Pump values change only when the data comes from the
        /// pump, but the heater, detector and autosampler are queried on each event, whatever its
        /// source.
        /// </summary>
        private void StateInfo_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData Actuals = e.Data as LCActualsData;
            LCReplyData Reply;

            if (Actuals.ModuleUniqueIdentifier == mPump.ModuleUniqueIdentifier)
            {
                // The pump state counts as valid only when the Pump state machine reports code
                // 2104.
                SetModuleStateInfo(mPump, mTestData.ResultValues.PumpState, "Pump", 2104);

                mTestData.ResultValues.Pressure.Value = Actuals.GetActualDoubleParam("ACT:PRES", 0);
                double Stroke = Actuals.GetActualDoubleParam("ACT:STRK", 0);
                mTestData.ResultValues.Stroke.Value = Stroke;
                mTestData.ResultValues.Ripple.Value = Actuals.GetActualDoubleParam("ACT:RIPL", 0);
                // The ripple signal gets a point on every pump event, in raw-data mode too.
                mTestData.Signals.RippleSignal.AddYValue(Actuals.GetActualDoubleParam("ACT:RIPL", 0));
                mTestData.ResultValues.Flow.Value = Actuals.GetActualDoubleParam("ACT:FLOW", 0);

                // degasser actual only on 42x1.
                mTestData.ResultValues.DegasserPressure.Value = Actuals.GetActualDoubleParam("ACT:VACM", 0);
                // In raw-data mode these two signals are not filled here.
                if (!mUseRawData)
                {
                    mTestData.Signals.PressureSignal.AddYValue(mTestData.ResultValues.Pressure.Value);

                    // scale piston actual by 200 so it is visible next to the pressure graph
                    mTestData.Signals.PistonSignal.AddYValue(Actuals.GetActualDoubleParam("ACT:PIST", 0) * 200);
                }
            }

            if (mHeater != null)
            {
                Reply = Instrument.SendCommand(mHeater, "ACT:THRM?");
                if (Reply.IsAcceptedCommand)
                {
                    // The reply is read as a double and passed to SetOvenState, which treats
                    // anything above 0 as on.
                    double OvenOnOff = Convert.ToDouble(Reply.Reply, CultureInfo.InvariantCulture);
                    SetOvenState(mTestData.ResultValues.OvenState, OvenOnOff);
                }

                Reply = Instrument.SendCommand(mHeater, "ACT:TEMP?");
                if (Reply.IsAcceptedCommand)
                {
                    mTestData.ResultValues.OvenTemp.Value = Convert.ToDouble(Reply.Reply, CultureInfo.InvariantCulture);
                }
            }

            SetModuleStateInfo(mVWD, mTestData.ResultValues.VWDLampState, "UVLamp", 7404);
            // ACT:OUT? may return several comma-separated values; only the first one is plotted as
            // SigA.
            Reply = Instrument.SendCommand(mVWD, "ACT:OUT?");
            if (Reply.IsAcceptedCommand)
            {
                string [] Result = Reply.Reply.Split(',');
                mTestData.Signals.SigA.AddYValue(Convert.ToDouble(Result[0], CultureInfo.InvariantCulture));
            }

            if (mALS != null)
            {
                SetModuleStateInfo(mALS, mTestData.ResultValues.ALSState, "SamplerInit", 4023);
                mTestData.ResultValues.ALSValve.ValueStr = ALSValveState();
                mTestData.ResultValues.ALSTray.ValueStr = ALSTrayType();
            }
        }

        /// <summary>
        /// Brings each found module into its operating state, in the order pump, oven, detector;
        /// the autosampler has no switch-on step. Started must have run first, since the helpers
        /// use the found modules and mTestData.
        /// </summary>
        public void SwitchOnInstrument()
        {
            if (mPump != null)
                SwitchOnPump();

            if (mHeater != null)
                SwitchOnThermostat();

            if (mVWD != null)
                SwitchOnVWD();
        }

        /// <summary>
        /// Strings.TrayValue is the format, with the left tray name as argument 0 and the right
        /// text as argument 1. For reply "1,2" the left name is the code-1 entry, and the right is
        /// the code-2 entry wrapped in TrayValueRight. For "1,0" the right part stays empty. A
        /// rejected command returns an empty string.
        /// </summary>
        private string ALSTrayType()
        {
            string ALSTrayType = "";
            LCReplyData Reply = Instrument.SendCommand(mALS, "TRAY:TYPE?");
            if (Reply.IsAcceptedCommand)
            {
                string[] Trays = Reply.Reply.Split(',');
                ALSTrayType = Strings.TrayValue;
                string trayLeft = "";
                string trayRight = "";
                int iTrayLeft = Convert.ToInt32(Trays[0], CultureInfo.InvariantCulture);
                int iTrayRight = Convert.ToInt32(Trays[1], CultureInfo.InvariantCulture);
                // An unknown left code leaves trayLeft null, which string.Format prints as empty.
                mALSTrayTypes.TryGetValue(iTrayLeft, out trayLeft);
                if (iTrayRight != 0)
                {
                    if (mALSTrayTypes.TryGetValue(iTrayRight, out trayRight))
                    {
                        trayRight = string.Format(Strings.TrayValueRight, trayRight);
                    }
                    else
                    {
                        trayRight = "";
                    }
                }
                ALSTrayType = string.Format(ALSTrayType, trayLeft, trayRight);
            }
            return ALSTrayType;
        }

        /// <summary>
        /// Reads sensor 7 with MONA:SENS?. A second comma-separated field above 0 is reported as
        /// bypass and anything else as mainpass; a rejected command gives an empty string.
        /// </summary>
        private string ALSValveState()
        {
            LCReplyData Reply = Instrument.SendCommand(mALS, "MONA:SENS? 7");
            string ALSValveState = "";
            if (Reply.IsAcceptedCommand)
            {
                string[] Vals = Reply.Reply.Split(',');
                if ( Convert.ToDouble(Vals[1],CultureInfo.InvariantCulture) > 0 )
                {
                    ALSValveState = Strings.SigCollectionNameBypass;
                }
                else
                {
                    ALSValveState = Strings.SigCollectionNameMainpass;
                }
            }
            return ALSValveState;
        }

        /// <summary>
        /// A missing module, a failed channel open or a failed start command each count as a
        /// channel error.
        /// </summary>
        private void OpenMonitor(LC1100Module mod, string cmd, bool required)
        {
            bool ChannelError = false;
            if (mod != null)
            {
                if (Instrument.OpenChannel(mod, "MO"))
                {
                    if (!Instrument.SendManagedCommand(mod, cmd))
                    {
                    	ChannelError = true;
                    }
                }
                else
                {
                	ChannelError = true;
                }
            }
            else
            {
            	ChannelError = true;
            }

            if (required && ChannelError)	// Since ALS is not required, no point in generating a log message
            {
                // Only a required monitor aborts the test, with system-aborted status.
                CommonProcs.ErrorAction(this,Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem,
                                     string.Format(Strings.ErrorNoMonitor, mod.ModuleClassNameLocalized));
            }
        }

        /// <summary>
        /// Adds test result section headers to the test result.
        /// </summary>
        private void InitResultValues()
        {
            // Each section gets a header row, and its values show "*" until real readings replace
            // them.
            TestResult.NAMEDVALUES.Add(Strings.ResValHeaderTitlePump, "", "");
            mTestData.ResultValues.PumpState.ValueStr = "*";
            mTestData.ResultValues.Pressure.ValueStr = "*";
            mTestData.ResultValues.Flow.ValueStr = "*";
            mTestData.ResultValues.Ripple.ValueStr = "*";
            mTestData.ResultValues.Stroke.ValueStr = "*";
            mTestData.ResultValues.DegasserPressure.ValueStr = "*";
            mTestData.ResultValues.Compresibility.ValueStr = "*";

            if (mALS != null)
            {
                TestResult.NAMEDVALUES.Add(Strings.ResValHeaderTitleALS, "", "");
                mTestData.ResultValues.ALSState.ValueStr = "*";
                mTestData.ResultValues.ALSValve.ValueStr = "*";
                mTestData.ResultValues.ALSTray.ValueStr = "*";
            }

            if (mHeater != null)
            {
                TestResult.NAMEDVALUES.Add(Strings.ResValHeaderTitleHeater, "", "");
                mTestData.ResultValues.OvenState.ValueStr = "*";
                mTestData.ResultValues.OvenTemp.ValueStr = "*";
            }

            TestResult.NAMEDVALUES.Add(Strings.ResValHeaderTitleVWD, "", "");
            mTestData.ResultValues.VWDLampState.ValueStr = "*";
            mTestData.ResultValues.VWDWaveLength.ValueStr = "*";
        }

        /// <summary>
        /// A value above 0 shows the on text and marks the item valid. A value of 0 or less shows
        /// off and marks it invalid.
        /// </summary>
        private void SetOvenState(DataResultValue valRef, double val)
        {
            valRef.ValueStr = val > 0 ? Strings.ResVaOvenOn : Strings.ResValOvenOff;
            valRef.TestXmlItem.ISVALID = val > 0 ? true : false;
            valRef.TestXmlItem.ISVALIDSpecified = true;
        }

		/// <summary>
		/// Shows the named state machine's localized description and marks the item valid only if
		/// its code equals validEvent. The switch-on helpers use the return value to decide whether
		/// a switch-on command is needed.
		/// </summary>
		private bool SetModuleStateInfo(LC1100Module module, DataResultValue valRef, string stateMachine, int validEvent)
		{
			bool blnModuleStateOK = false;
			LCEventData LCEvent = Instrument.LookupStateMachine(module, stateMachine);
			valRef.ValueStr = LCEvent.CodeDescriptionLocalized;
			if (LCEvent.CodeNumber == validEvent)
			{
				valRef.TestXmlItem.SET_ISVALID = true;
				blnModuleStateOK = true;
			}
			else
			{
				valRef.TestXmlItem.SET_ISVALID = false;
			}

			valRef.TestXmlItem.ISVALIDSpecified = true;
			return blnModuleStateOK;
		}

        /// <summary>
        /// Switches on component and performs error handling
        /// </summary>
        private void SwitchOnPump()
        {
            LC1100CommonStateMachines SMs = Instrument.GetCommonStateMachines(mPump); // must be up to date

            // Any error state is cleared with CLER before the pump state is checked.
            if (SMs.ErrorSTM != LC1100ErrorSTM.NoError)
            {
                Instrument.SendManagedCommand(mPump, "CLER");
            }

            // If the pump is not already at code 2104, PUMP 1 is sent and the call waits up to
            // 120000 ms for event 2104. A null AdditionalLabDeviceData in the reply is treated as
            // a timeout and fails the test.
            if (!SetModuleStateInfo(mPump, mTestData.ResultValues.PumpState, "Pump",2104))
            {
                LCReplyData Reply = Instrument.SendAndWaitForEvent(mPump, "PUMP 1", 120000, true, new string[] { "2104" });
                if (Reply.AdditionalLabDeviceData == null)
                {
                    CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed, Strings.MsgTimeoutPump);
                }
            }
        }

        private void SwitchOnThermostat()
        {
            LC1100CommonStateMachines SMs = Instrument.GetCommonStateMachines(mHeater); // must be up to date

            if (SMs.ErrorSTM != LC1100ErrorSTM.NoError)
            {
                Instrument.SendManagedCommand(mHeater, "CLER");
            }

            // The oven is switched on only when ACT:THRM? is accepted and its value is not 1. A
            // rejected query skips switching.
            LCReplyData Reply = Instrument.SendCommand(mHeater, "ACT:THRM?");
            if (Reply.IsAcceptedCommand)
            {
                mOvenState = (OvenState)Convert.ToInt32(Reply.Reply, CultureInfo.InvariantCulture);
                if (mOvenState != OvenState.OvenOn)
                {
                    Reply = Instrument.SendAndWaitForEvent(mHeater, "THRM 1", 120000, true, new string[] { "2800" });
                    if (Reply.AdditionalLabDeviceData == null)
                    {
                        CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed,Strings.MsgTimeoutOven);
                    }
                }
            }

            // The 30 setpoint is sent whether or not the switch-on succeeded.
            Instrument.SendCommand(mHeater, "TEMP 30");
        }

        private void SwitchOnVWD()
        {
            LC1100CommonStateMachines SMs = Instrument.GetCommonStateMachines(mVWD); // must be up to date

            if (SMs.ErrorSTM != LC1100ErrorSTM.NoError)
            {
                Instrument.SendManagedCommand(mVWD, "CLER");
            }

			// Follows the pump's pattern, using the UVLamp state machine, LAMP 1 and code 7404.
			if (!SetModuleStateInfo(mVWD, mTestData.ResultValues.VWDLampState, "UVLamp", 7404))
			{
				LCReplyData Reply = Instrument.SendAndWaitForEvent(mVWD, "LAMP 1", 120000, true, new string[] { "7404" });
				if (Reply.AdditionalLabDeviceData == null)
				{
					CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed,
											Strings.MsgTimeoutVWD);
				}
			}
        }
    }
}
