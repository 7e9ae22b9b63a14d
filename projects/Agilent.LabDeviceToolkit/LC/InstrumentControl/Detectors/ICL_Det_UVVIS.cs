/*
 * Controls G1103A/B detectors on top of the diode-array base. A receive handler keeps the last
 * scan record in scanData, and PerformSingleMeasurement opens the RD channel, sets the raw format,
 * starts a scan, and reads that cached field once the scan events arrive. The other methods change
 * lamp, integration time, shutter and multi-cell transport, and send a command only when the
 * device state differs from the request or the option is present.
 */
using System;
using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;
using Agilent.LabDeviceToolkit.IO;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
	[ReflectionModule2ClassMapping(@"G1103[AB]")]
	public class ICL_Det_UVVIS : ICL_Det_DAD
	{
        internal ICL_Det_UVVIS(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod)
        {
            // The handler is registered at construction so scan records from the driver can reach
            // scanData before any measurement starts.
            this.RegisterRecvHandler<RecvData>(new RecvData(this.devDriver_DataReceived));
        }

        void devDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Only scan-data signal records are kept. Each new one replaces the previous array
            // rather than adding to it.
            if (e.Data is LCSignalData)
            {
                var lcEvData = e.Data as LCSignalData;
                if (lcEvData.RecordType == LCSignalData.RecordTypes.ScanData)
                {
                    scanData = lcEvData.ScaledDataPoints;
                }
            }
        }

		public override bool SwitchOn()
		{
			bool result = base.SwitchOn();
			// The VISLamp state is looked up after the base switch-on. If there is no state entry,
			// the method returns false even when the base call succeeded.
			LCEventData evt = this.DevDrv.LookupStateMachine(LcModule, "VISLamp");
			
			if (evt == null) {
				return false;
			}
			
			// Code 1023 is taken to mean the lamp state needs no command; VIS 1 is sent only when
			// the base succeeded and the state differs.
			if (result && evt.CodeNumber != 1023) {
				LCReplyData rep = this.SendCommand("VIS 1");
				return result && rep.IsAcceptedCommand;
			}
			
			return result;
		}
		
        public override bool SwitchOff()
        {
            bool result = base.SwitchOff();

            // LAMP 0 and VIS 0 are both sent whatever the base result, and all three results must
            // succeed.
            LCReplyData rep1 = this.SendCommand("LAMP 0");

            LCReplyData rep2 = this.SendCommand("VIS 0");
            return result && rep1.IsAcceptedCommand && rep2.IsAcceptedCommand;
        }
		
		public override bool DoMakeReady()
		{
		    bool result = SwitchOn();
			
			result &= base.DoMakeReady();
			
			if (result) {
				return this.WaitForDefinedState(1023, 30);
			}

			return result;
		}

        public bool SetIntegrationTime(double value)
        {
            // double.MinValue is taken to mean the current value could not be read, so nothing is
            // sent.
            double valueCurrent = SendCommand<double>("act:intt?", 0);
            if (valueCurrent == double.MinValue)
                return false;

	    // The comparison is exact, so INTT is sent only when the read-back value differs bit for
	    // bit; for example, 10 against 10.0001 sends it.
	    if (valueCurrent != value)
	    {
	        LCReplyData rep = SendCommand($"INTT {value}");
	        if (!rep.IsAcceptedCommand)
		    return false;
	    }

	    return true;
        }

        public ICL_Reply SetShutterPosition(int position)
        {
            var retval = new ICL_Reply();
            string eventCode;

            // The current position is queried before the requested position is checked, so an
            // invalid request still costs one query.
            int currentPos = SendCommand<int>("act:shut?", 0);
            // Positions 0, 1 and 2 each map to the event code that ends the wait below; any other
            // value is rejected before anything is sent.
            if (position == 0)
            {
                eventCode = "1013";
            }
            else if (position == 1)
            {
                eventCode = "1014";
            }
            else if (position == 2)
            {
                eventCode = "1035";
            }
            else
            {
                retval.AddError($"Shutter position to set <{position}> is not allowed", true);
                return retval;
            }

            // Int32.MinValue is taken to mean the query failed.
            if (currentPos == Int32.MinValue)
            {
                retval.AddError("Could not get current shutter position", true);
                return retval;
            }

            // When the shutter is already in place, the new, error-free reply is returned and
            // nothing is sent.
            if (currentPos != position)
            {
                return SendAndWaitForEvent($"SHUT {position}", true,
                    new string[] { eventCode }, 60000);
            }
            else
            {
                return retval;
            }
        }

        public ICL_Reply MoveMultiCellTransport(int cell)
        {
            var retval = new ICL_Reply();
            // The option list is tested by substring, so any reply containing MCT enables the
            // move.
            if (!SendCommand("opt?").Reply.Contains("MCT"))
            {
                retval.AddError("No Multi cell tansport available", true);
                return retval;
            }

            // The move completes when event 1001 or 1003 arrives, with a limit of 10000.
            return SendAndWaitForEvent($"MCT:CELL {cell}", true, new string[] { "1001", "1003" }, 10000);
        }

        public ICL_Reply MoveMultiCellTransportToHome()
        {
            var retval = new ICL_Reply();
            if (!SendCommand("opt?").Reply.Contains("MCT"))
            {
                retval.AddError("No Multi cell tansport available", true);
                return retval;
            }

            return SendAndWaitForEvent("MCT:HOME", true, new string[] { "1001", "1003" }, 10000); 
        }


        /// <summary>
        /// This field is shared between the receive handler and PerformSingleMeasurement, and is
        /// written from driver callbacks.
        /// </summary>
        double[] scanData;

        public ICL_Reply PerformSingleMeasurement(out double[] data)
        {
            var retval = new ICL_Reply();
            data = null;

            // The field is cleared first so that a scan left over from an earlier run cannot pass
            // as this measurement's result.
            scanData = null;
            if (!DevDrv.OpenChannel(LcModule, "RD"))
            {
                retval.AddError("Could not open channel RD", true);
                return retval;
            }

            if (!SendCommand("RAWF 0,240").IsAcceptedCommand)
            {
                retval.AddError("Could not set raw data format to binary", true);
                return retval;
            }

            // strs -10 starts the run, and the wait ends on event 0110 or 0111, with a limit of
            // 120000; scanData is expected to be filled by the handler during this wait.
            retval = SendAndWaitForEvent("strs -10", true,
                new string[] { "0110", "0111" }, 120000);
            if (!retval.Succeeded)
            {
                return retval;
            }
            if (scanData == null || scanData.Length == 0)
            {
                retval.AddError("Did not get scan data result", true);
            }
            else
            {
                data = new double[scanData.Length];
                for (int i = 0; i < scanData.Length; i++)
                {
                    // Each raw value is scaled by 2^-21; for example, 2097152 becomes 1.0 and
                    // 1048576 becomes 0.5.
                    data[i] = scanData[i] * Math.Pow(2, -21);
                }
            }
            return retval;
        }
	}
}
