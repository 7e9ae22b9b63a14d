/*
 * Holds one fraction-collection data point. This covers the fraction number, its tray, rack, unit,
 * row and column position, the numeric reason it was cut, the begin and end run times and volumes,
 * and any external trigger sources with their delays. ToString builds a multi-line summary with
 * every number in invariant culture and three decimals, and maps the reason code to a short
 * keyword.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Agilent.LabDeviceToolkit.IO.VariantDataTypes
{
    public class VariantDataLCFractionDataPoint
    {
        public int RawDataSourceId { get; set; }
        public int RecordNumber { get; set; }
        public int EventNo { get; set; }
        public int FractionNumber { get; set; }
        public int Tray { get; set; }
        public int Rack { get; set; }
        public int Unit { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public int Reason { get; set; }
        public string TriggerSource { get; set; }
        public int TriggerSourceType { get; set; }
        public double Volume { get; set; }
        public double PosVolumeBoF { get; set; }
        public double TotalPosVolumeEoF { get; set; }
        public double BeginRealRunTime { get; set; }
        public double BeginVirtualRunTime { get; set; }
        public double BeginRunVolume { get; set; }
        public double EndRealRunTime { get; set; }
        public double EndVirtualRunTime { get; set; }
        public double EndRunVolume { get; set; }
        public double trueEndRealRunTime { get; set; }
        public double trueEndVirtualRunTime { get; set; }
        public double trueEndRunVolume { get; set; }
        public List<ExternalTriggerSource> TriggerSources { get; set; }

        public VariantDataLCFractionDataPoint()
        {
            // TriggerSources starts as an empty list so ToString can test Count directly. Setting
            // it to null makes ToString throw.
            TriggerSources = new List<ExternalTriggerSource>();
        }

        public override string ToString()
        {
            string str = string.Format("Fraction: {0}\n", FractionNumber);
            str += string.Format("Position: {0}, {1}, {2}, {3}, {4}\n", Tray, Rack, Unit, Row, Col);
            str += "Reason: " + FractionReasonToString() + "\n";
            // Only the real run times are printed; virtual times and run volumes are left out of
            // the text. The "N3" format adds group separators, so 1234.5 prints as "1,234.500sec".
            str += "Begin, End, TrueEnd: "
                   + BeginRealRunTime.ToString("N3", CultureInfo.InvariantCulture) + "sec, "
                   + EndRealRunTime.ToString("N3", CultureInfo.InvariantCulture) + "sec, "
                   + trueEndRealRunTime.ToString("N3", CultureInfo.InvariantCulture) + "sec\n";
            str += "FractionVolume, TotalVolBof, TotalVolEof: "
                   + Volume.ToString("N3", CultureInfo.InvariantCulture) + "ul, "
                   + PosVolumeBoF.ToString("N3", CultureInfo.InvariantCulture) + "ul, "
                   + TotalPosVolumeEoF.ToString("N3", CultureInfo.InvariantCulture) + "ul\n";
            if (TriggerSources.Count > 0)
            {
                str += "ExternalTriggerSources:";
                // Aggregate adds each trigger source to the running string as a new indented line.
                // For example, source "UV" with Delay 0.5 and DelayEoF 1 gives "    UV delayBoF
                // 0.500sec delayEof 1.000sec".
                str = TriggerSources.Aggregate(str,
                    (current, extTrigSrc) => current + "\n" + "    " + extTrigSrc.Source + " delayBoF "
                                             + extTrigSrc.Delay.ToString("N3", CultureInfo.InvariantCulture) + "sec "
                                             + "delayEof " + extTrigSrc.DelayEoF.ToString("N3", CultureInfo.InvariantCulture) + "sec");
            }
            return str;
        }

        private string FractionReasonToString()
        {
            // Codes without a case, including 0, 5, 7 and 9, fall through to "undefined".
            switch (Reason)
            {
                case 1: return "peakDet";
                case 2: return "time";
                case 3: return "numOfFracs";
                case 4: return "volume";
                case 6: return "gpio";
                case 8: return "recovery";
                case 10: return "manually";
                case 11: return "overfill";
                default: return "undefined";
            }
        }


        /// <summary>
        /// ToString prints Delay as the begin-of-fraction delay and DelayEoF as the end-of-fraction
        /// delay, both in seconds.
        /// </summary>
        public class ExternalTriggerSource
        {
            public string Source { get; set; }
            public int Type { get; set; }
            public double Delay { get; set; }
            public double DelayEoF { get; set; }
        }
    }
}
