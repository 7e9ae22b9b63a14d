using System;
using System.Linq;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.Data;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors
{
    /// <summary>
    /// Represents an LC DAD device.
    /// </summary>
    [ReflectionModule2ClassMapping("[GK]1315|[GK]1365|[GK]4212|G1103[AB]|[GK]7115|[GK]7117|[GK]7165")]
    public class ICL_Det_DAD : ICL_Detector
    {
        internal ICL_Det_DAD(IIxteVexDevDrv devDrv, LC1100Module mod)
            : base(devDrv, mod)
        { }

        public override ICL_ReplyLoad<SpectrumData> PerformLampIntensityTest()
        {
            // Any of these event codes ends the test wait; the result is judged by the returned
            // reply.
            string[] testSuccessfulCodes = { "00112", "01160", "07200", "00113", "07090" };
            ICL_Reply returnValue;
            double[] data;

            returnValue = this.StartModuleTestAndReadOutDiagBuffer("TEST:INT", TimeSpan.FromMinutes(5), testSuccessfulCodes, "INT", out data);
            ICL_ReplyLoad<SpectrumData> retVal = new ICL_ReplyLoad<SpectrumData>();
            if (!returnValue)
            {
                // On failure the device reply, if present, is attached as well so callers can see
                // the raw cause.
                retVal.AddError(returnValue.ErrorMessage, true);
                
                if (returnValue.LCReply != null)
                {
                    retVal.AddReply(returnValue.LCReply);
                }
            }
            else
            {
                // Example: 411 entries give a spectrum from 190 to 600 nm, one entry per nm.
                SpectrumData resData = new SpectrumData
                {
                    Data = data,

                    /* According to DAD manual 'INT' data starts at 190.0, increments 1nm per diag list entry*/
                    Start = 190,
                    Stop = 190 + data.Length - 1,
                    Step = 1,
                    Type = SpectrumData.SpectrumType.Intensity,
                };
                retVal.SetReturnValue(resData);
            }
            return retVal;
        }


        /// <summary>
        /// Initiates a scan.
        /// </summary>
        /// <returns></returns>
        public override ICL_ReplyLoad<SpectrumData> PerformScan()
        {
            string[] testSuccessfulCodes = { "01170", "01171" };
            ICL_Reply returnValue;
            double[] data;
            
            returnValue = this.StartModuleTestAndReadOutDiagBuffer("SCAN", TimeSpan.FromMinutes(1), testSuccessfulCodes, "SCN", out data);
            ICL_ReplyLoad<SpectrumData> retVal = new ICL_ReplyLoad<SpectrumData>();
            if (!returnValue)
            {
                retVal.AddError(returnValue.ErrorMessage, true);

                if (returnValue.LCReply != null)
                {
                    retVal.AddReply(returnValue.LCReply);
                }
            }
            else
            {
                // The wavelength range is read after the scan, and the WLRG? reply is used without
                // checking that it was accepted.
                LCReplyData wlrange = SendCommand("WLRG?");

                SpectrumData resData = new SpectrumData
                {
                    Data = data,
                    Start = wlrange.GetDoubleParam(0),
                    Stop = wlrange.GetDoubleParam(1),
                    Step = wlrange.GetDoubleParam(2),
                    Type = SpectrumData.SpectrumType.Unknown,
                };
                retVal.SetReturnValue(resData);
            }
            return retVal;
        }

        /// <summary>
        /// Changes the slit width. The change is effective after the SET-UP operation is performed.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// true on success, false on failure
        /// </returns>
        public bool SetSlit(int value)
        {
            // Follows the same query-compare-set pattern as SetPkwd, so an unchanged slit causes
            // no event wait.
            int currSlit = SendCommand<int>("slit?", 0);
            if (currSlit == int.MinValue)
            {
                return false;
            }

            if (currSlit != value)
            {
                LCReplyData reply = SendCommand("slit " + value);

                if (!reply.IsAcceptedCommand)
                {
                    return false;
                }

                string[] codes = { "07200", "01177", "07090" };
                LCEventData ev = WaitForEvent(true, codes, TimeSpan.FromMilliseconds(60000));

                if (ev == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Performs a Wavelength Calibration to re-align the wavelength axis to the abosute reference
        /// </summary>
        /// <param name="setNewCalibration">After calibration is done use new calibration values</param>
        /// <param name="absAlpa">The alpa value of the absolute calibration</param>
        /// <param name="absBeta">The beta value of the absolute calibration</param>
        /// <param name="relAlpa">The alpa value of the relative calibration (intensity)</param>
        /// <param name="relBeta">The beta value of the relative calibration (intensity)</param>
        /// <returns>
        /// Reply with status information
        /// </returns>
        public ICL_Reply Recalibrate(bool setNewCalibration, out double absAlpa, out double absBeta, out double relAlpa, out double relBeta)
        {
            ICL_Reply ret = new ICL_Reply();
            absAlpa = absBeta = relAlpa = relBeta = 0;

            string[] codes = { "00112", "01162", "00113" , "07090" };
            LCDiagData diagData;
            // The whole test may take up to 120000 ms.
            ret = this.StartModuleTestAndReadOutDiagBuffer("TEST:WCAL", 120000, codes, "WCAL", out diagData);
            if (!ret.Succeeded)
            {
                return ret;
            }

            if (diagData != null && diagData.Data.Count > 0 && diagData.Data[0].Values.Count > 0)
            {
                // Only the first value of the first diag entry is used. Field 0 is skipped, and
                // fields 1 to 4 hold the relative then absolute alpha and beta; a short line
                // throws instead of being caught.
                string[] content = diagData.Data[0].Values[0].Split(',');
                relAlpa = Convert.ToDouble(content[1], CultureInfo.InvariantCulture);
                relBeta = Convert.ToDouble(content[2], CultureInfo.InvariantCulture);
                absAlpa = Convert.ToDouble(content[3], CultureInfo.InvariantCulture);
                absBeta = Convert.ToDouble(content[4], CultureInfo.InvariantCulture);
                if (setNewCalibration)
                {
                    // Only the absolute pair is written back, formatted with the invariant culture
                    // so the device always gets '.' as the decimal point.
                    LCReplyData reply = SendCommand(String.Format(CultureInfo.InvariantCulture, "wcal {0},{1}", absAlpa, absBeta));
                    if (!reply.IsAcceptedCommand)
                    {
                        // The out values stay filled even when writing them fails.
                        ret.AddError(reply.Reply, true);
                    }
                }
            }
            else
            {
                ret.AddError("No diag data found", true);
            }

            return ret;
        }

        /// <summary>
        /// Gets a value indicating whether the DAD is visible - it is only visible when a cell is attached,
        /// so the method getPexOnState() may only be called when a cell is attached, otherwise
        /// the DAD will stay in the "Not ready" state for encp (cell) problems.
        /// </summary>
        /// <returns>ICL_ReplyLoad{bool} with the boolean value indicating the visible state</returns>
        public ICL_ReplyLoad<bool> IsCellVisible()
        {
            ICL_ReplyLoad<bool> ret = new ICL_ReplyLoad<bool>();

            LCReplyData reply = SendCommand("act:nrdy?");

            ret.AddReply(reply);

            if (ret)
            {
                // Bit 0x1000 set in the not-ready mask means the cell is not available, so a clear
                // bit reports it as visible.
                int numVal = 0x1000 & Convert.ToInt32(reply.GetDoubleParam(0)); // CellAvailability enum is 0x1000
                ret.SetReturnValue(numVal == 0);
            }

            return ret;
        }

        /// <summary>
        /// Overrides the base because the DAD's PKWD time constants differ from the base class mapping.
        /// </summary>
        /// <param name="response">The time in seconds for the filter response with respect to a Gaussian chromatographic peak.
        /// </param>
        /// <returns>An int with the equivalent PKWD time constant.</returns>
        protected override int GetPKWDIntegerCodeForResponseTime(PeakwidthResponseTimes response)
        {
            // Shifted one step from the base mapping (here Eight is 6, not 7), and Sixteen is
            // supported as code 7.
            switch (response)
            {
                case PeakwidthResponseTimes.Sixteen:
                    return 7;
                case PeakwidthResponseTimes.Eight:
                    return 6;
                case PeakwidthResponseTimes.Four:
                    return 5;
                case PeakwidthResponseTimes.Two:
                    return 4;
                case PeakwidthResponseTimes.One:
                    return 3;
                case PeakwidthResponseTimes.OneHalf:
                    return 2;
                case PeakwidthResponseTimes.OneQuarter:
                    return 1;
                case PeakwidthResponseTimes.OneEighth:
                    return 0;
                case PeakwidthResponseTimes.OneSixteenth:
                    return -1;
                case PeakwidthResponseTimes.OneThirtySecond:
                    return -2;
                case PeakwidthResponseTimes.OneSixtyFourth:
                    return -3;
                case PeakwidthResponseTimes.OneHundredTwentyEighth:
                    return -4;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
