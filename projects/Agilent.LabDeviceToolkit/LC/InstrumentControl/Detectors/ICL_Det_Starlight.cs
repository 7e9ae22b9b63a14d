/*
 * Extends the diode-array detector so that switching on and off also sends the VIS 1 and VIS 0
 * commands, and so that make-ready waits for state code 1023. It adds a holmium filter test that
 * runs the TEST:FILT module test, reads the FSCN diagnostic buffer and wraps the result as an
 * intensity spectrum. Each switch result is true only when both the base call and the extra
 * command succeed.
 */
using System;
using System.Dynamic;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;
using Agilent.LabDeviceToolkit.IO;
using System.Timers;
using System.Threading;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
	[ReflectionModule2ClassMapping(@"[GK]1315|[GK]G1365|[GK]4285|[GK]7115|[GK]7165")]
	public class ICL_Det_Starlight : ICL_Det_DAD, IHolmiumOxideFilter
	{
        public const int SIGNAL_B = 2;

        internal ICL_Det_Starlight(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod) {}
		
		public override bool SwitchOn()
		{
            bool result = base.SwitchOn();

			// VIS 1 is sent even when base.SwitchOn failed; the two outcomes are combined only
			// afterwards.
			LCReplyData rep = this.SendCommand("VIS 1");
			return result && rep.IsAcceptedCommand;
		}
		
        public override bool SwitchOff()
        {
            bool result = base.SwitchOff();

            LCReplyData rep = this.SendCommand("VIS 0");
            return result && rep.IsAcceptedCommand;
        }
		
		public override bool DoMakeReady()
		{
            // This class's SwitchOn runs before the base make-ready, and both are always called,
            // because &= does not short-circuit.
            bool result = this.SwitchOn();
			
			result &= base.DoMakeReady();
			
			if (result) {
				// This is reached only when switch-on and base make-ready both succeeded; the
				// result then depends only on reaching state 1023 within the limit of 30.
				return this.WaitForDefinedState(1023, 30);
			}

			return result;
		}

        public ICL_ReplyLoad<HolmiumOxideData> PerformHolmiumOxideTest(CancellationToken token)
        {
            var retval = new ICL_ReplyLoad<HolmiumOxideData>();
            // There is a fixed 3-second pause, then a wait of up to 30 seconds for ready; the test
            // below starts whatever that wait returns.
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(3));
            WaitForReadyState(TimeSpan.FromSeconds(30));

			// The arguments are the test command, a 2-minute limit, the event codes that end the
			// wait, and FSCN as the buffer whose contents become spectrum.
			ICL_Reply result = StartModuleTestAndReadOutDiagBuffer("TEST:FILT", TimeSpan.FromMinutes(2), new string[] { "0112", "1164", "7200", "7090", "0113" }, $"FSCN", out double[] spectrum);
            // Cancellation is checked only after the blocking test call returns, so an abort still
            // waits for the test to end or time out.
            if (token.IsCancellationRequested)
            {
                retval.AddError("Aborted by user", false);
                return retval;
            }

            // Only Error and Timeout are handled here; any other result goes on to build the
            // spectrum.
            switch (result.Result)
			{
				case ICL_Reply.MethodResult.Error:
                    retval.AddError("Holmium Filter test start failed: " + result.LCReply?.CodeDescriptionLocalized, true);
                    return retval;

				case ICL_Reply.MethodResult.Timeout:
                    retval.AddError("Holmium Filter test in FW timed out!", true);
                    return retval;
			}

            // The spectrum is assumed to start at 190 nm with 1 nm steps, so Stop is derived from
            // its length: for example, 611 points give a Stop of 800.
            var data = new HolmiumOxideData {
                Spectrum = new SpectrumData
                {
                    Data = spectrum,
                    Start = 190,
                    Step = 1,
                    Stop = 190+spectrum.Length-1,
                    Type = SpectrumData.SpectrumType.Intensity
                }
            };

            retval.SetReturnValue(data);
            return retval;
        }
    }
}
