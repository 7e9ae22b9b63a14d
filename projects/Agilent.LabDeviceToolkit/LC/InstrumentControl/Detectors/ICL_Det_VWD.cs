/*
 * Drives variable-wavelength detectors. Make-ready falls back to polling for state 7404, and every
 * spectrum scan goes through the private PerformScan. That method starts SCAN:TAKE as a module
 * test, reads the SPE buffer named by the scan type, and reads the scan range back with SCAN:TAKE?
 * so the spectrum carries its own axis. The holmium test starts WHOL, checks the event that ended
 * the wait, reads the WHOL? peak deviations, and then adds a holmium absorbance scan to the same
 * result.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
	[ReflectionModule2ClassMapping(@"[GK]1314|[GK]4284|[GK]7114")]
	public class ICL_Det_VWD : ICL_Detector, IHolmiumOxideFilter
	{
        internal ICL_Det_VWD(IIxteVexDevDrv devDrv, LC1100Module mod) : base(devDrv, mod) {}

		public override bool DoMakeReady()
		{
            var retval = base.DoMakeReady();
            // A successful base make-ready returns at once; the polling below runs only after the
            // base failed.
            if (retval)
            {
                ICL_History.Instance.AddMessage(ModuleID, "VWD base make ready succeed");
                return retval;
            }

            // There are up to 9 waits of 20 seconds for state 7404, so at most about 180 seconds.
            // The loop stops early with false as soon as the module reports an error state.
            for (int i = 0; i < 9; i++)
            {
                ICL_History.Instance.AddMessage(ModuleID, "VWD waiting for EV 7404 (20sec)");
                if (WaitForDefinedState(7404, TimeSpan.FromSeconds(20)))
                {
                    return true;
                }
                if (DevDrv.GetModuleState(LcModule) == LC1100ModuleState.Error)
                {
                    ICL_History.Instance.AddMessage(ModuleID, "DoMakeReady failed - device in error state");
                    return false;
                }
            }
            return false;
		}

        /// <summary>
        /// The numeric values are sent in SCAN:TAKE and form the SPE buffer name; only Holmium
        /// produces absorbance spectra.
        /// </summary>
        public enum ScanType
        {
            Normal = 0,
            Background = 1,
            Holmium = 2,
            LampSampleDiode = 3,
            LampRefDiode = 4
        }

        public override ICL_ReplyLoad<SpectrumData> PerformLampIntensityTest()
        {
            // The lamp intensity test fixes the range to 190–800 with step 1, while PerformScan()
            // sends no range.
            ScanType scan = ScanType.LampSampleDiode;
            return PerformScan($"SCAN:TAKE {(int)scan}, 190,800,1", scan);
        }

        public override ICL_ReplyLoad<SpectrumData> PerformScan()
        {
            return PerformSpectrumScan(ScanType.LampSampleDiode);
        }

        public ICL_ReplyLoad<SpectrumData> PerformSpectrumScan(ScanType scan)
        {
            // No range is sent, so the range used is whatever SCAN:TAKE? reports afterwards in
            // GetSpectrumData.
            return PerformScan($"SCAN:TAKE {(int)scan}", scan);
        }

        public ICL_ReplyLoad<SpectrumData> PerformSpectrumScan(ScanType scan, int startWavelength, int stopWavelength, int step)
        {
            return PerformScan($"SCAN:TAKE {(int)scan},{startWavelength},{stopWavelength},{step}", scan);
        }

        public ICL_ReplyLoad<HolmiumOxideData> PerformHolmiumOxideTest(System.Threading.CancellationToken token)
		{
            const int EVENT_HOLMIUM_CALBRATION_STARTED = 7318;
            const int EVENT_HOLMIUM_CALIBRATION_FINISHED = 7319;
            const int EVENT_HOLMIUM_CALIBRATION_READY = 7391;

            var retval = new ICL_ReplyLoad<HolmiumOxideData>();
            // As in the other holmium test, there is a 3-second pause and a ready wait of up to 30
            // seconds whose result is not checked.
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(3));
            WaitForReadyState(TimeSpan.FromSeconds(30));

			// The wait ends on whichever of the three events comes first, with a 5-minute limit;
			// which event that was is checked in the Succeeded branch.
			ICL_Reply result = SendAndWaitForEvent("WHOL", false, 
				new string[] { $"{EVENT_HOLMIUM_CALBRATION_STARTED}", $"{EVENT_HOLMIUM_CALIBRATION_READY}", $"{EVENT_HOLMIUM_CALIBRATION_FINISHED}" },
				TimeSpan.FromMinutes(5));
            if (token.IsCancellationRequested)
            {
                retval.AddError("Aborted by user", false);
                return retval;
            }

            switch (result.Result)
			{
				case ICL_Reply.MethodResult.Error:
					// Three firmware error codes get their own messages; every other code falls to
					// the generic message.
					switch (result.ErrorCode)
					{
						case 6063:
                            retval.AddError("Holmium Filter Test already active", true);
							break;
						case 6071:
                            retval.AddError("Holmium Filter test not allowed while leak active", true);
							break;
						case 6072:
                            retval.AddError("Holmium Filter test not allowed while shutdown active", true);
							break;

						default:
                            // This message formats result, so it carries the firmware reply text.
                            retval.AddError("Holmium Filter test start failed: " + result.ErrorMessage, true);
							break;
					}

                    return retval;

				case ICL_Reply.MethodResult.Timeout:
                    retval.AddError("Holmium Filter test in FW timed out!", true);
                    return retval;

				case ICL_Reply.MethodResult.Succeeded:
					// Success counts only when the event that ended the wait is 7319. An ending on
					// 7318 or 7391, or missing event data, is reported as a firmware failure.
					LCEventData finishedEv = result.LCReply.AdditionalLabDeviceData as LCEventData;
					if(finishedEv?.CodeNumber != EVENT_HOLMIUM_CALIBRATION_FINISHED) {
                        retval.AddError($"Holmium filter test failed in Firmware! (EV {finishedEv?.CodeNumber} - {finishedEv?.CodeDescription}", true);
						return retval;
					}

					break;
			}

			// This waits up to 5 seconds for 7090 or 129, and the result is ignored before WHOL?
			// is queried.
			WaitForEvent(false, new string[] { "7090", "129" }, TimeSpan.FromSeconds(5));

            LCReplyData wholResult = SendCommand("WHOL?");
            if (!wholResult.IsAcceptedCommand)
            {
                retval.AddReply(wholResult);
                return retval;
            }

            // Parameter 0 below 1 is treated as a failed measurement; for example, 0 fails and 1
            // passes.
            if (wholResult.GetDoubleParam(0) < 1)
            {
                retval.AddError("Holmium filter test result indicates failed measurement!?", true);
                return retval;
            }

			// Parameters 1 to 3 give the deviations for the peaks at 360.8, 418.5 and 536.4.
			HolmiumOxideData data = new HolmiumOxideData {
                Peaks = new List<Peak> {
                    Peak.PeakByDeviation(360.8, wholResult.GetDoubleParam(1)),
                    Peak.PeakByDeviation(418.5, wholResult.GetDoubleParam(2)),
                    Peak.PeakByDeviation(536.4, wholResult.GetDoubleParam(3))
                }
            };

            // The peaks are stored before the follow-up scan, so a failed scan returns the peaks
            // together with an error.
            retval.SetReturnValue(data);
            
            WaitForReadyState(TimeSpan.FromSeconds(30));

            // A holmium-type scan over 190–800 with step 1 produces an absorbance spectrum in
            // PerformScan.
            var spectrumResult = PerformScan($"SCAN:TAKE {(int)ScanType.Holmium}, 190,800,1", ScanType.Holmium);
            if (!spectrumResult)
            {
                retval.AddError("Error while taking spectrum scan after calibration: " + spectrumResult.ErrorMessage, true);
                return retval;
            }
            data.Spectrum = spectrumResult.ReturnValue;

            return retval;
		}

        private ICL_ReplyLoad<SpectrumData> PerformScan(string command, ScanType scan)
        {
            const int EVENT_SCAN_STARTED = 7050;
            const int EVENT_SCAN_STOPPED = 7051;
            const int EVENT_SCAN_FINISHED = 7351;

            // The buffer name is SPE followed by the scan type number; for example, Holmium reads
            // SPE2 and LampSampleDiode reads SPE3.
            ICL_Reply result = StartModuleTestAndReadOutDiagBuffer(command, TimeSpan.FromMinutes(5),
                new string[] { "0108", $"{EVENT_SCAN_STARTED}", $"{EVENT_SCAN_STOPPED}", $"{EVENT_SCAN_FINISHED}", "0109", "7090" }, $"SPE{(int)scan}", out double[] data);

            var retval = new ICL_ReplyLoad<SpectrumData>();
            // The ICL_Reply is tested directly as a boolean; on failure its error message, and its
            // LC reply when one exists, are copied into the result.
            if (!result)
            {
                retval.AddError(result.ErrorMessage, true);
                if (result.LCReply != null)
                    retval.AddReply(result.LCReply);
            }
            else
            {
                // The range comes from a fresh SCAN:TAKE? query, not from the command that was
                // sent.
                var spectrumData = GetSpectrumData(data, SendCommand("SCAN:TAKE?"));
                spectrumData.Type = scan == ScanType.Holmium
                    ? SpectrumData.SpectrumType.Absorbance
                    : SpectrumData.SpectrumType.Intensity;
                retval.SetReturnValue(spectrumData);
            }

            return retval;
        }

        private SpectrumData GetSpectrumData(double[] data, LCReplyData scanParams)
        {
            // Reply parameters 1, 2 and 3 become Start, Stop and Step, with any fraction dropped
            // by the int casts; for example, 190, 800 and 1 give a 190–800 axis with step 1.
            return new SpectrumData {
                Data = data,
                Start = (int)scanParams.GetDoubleParam(1),
                Stop = (int)scanParams.GetDoubleParam(2),
                Step = (int)scanParams.GetDoubleParam(3),
            };
        }
	}
}
