/*
 * Turns an LC instrument's pump-head reply into read-only properties and formats them as text. The
 * constructor rejects null, unaccepted or "UNKNOWN" replies and maps parameter 0 to a head type.
 * Only for a recognised type does it read the part number, pressure, flow, piston diameter and
 * dead volume from parameters 1 to 5.
 */
using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.IO;
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{

    public class PrepPumpHeadInfo:IPrepPumpHeadInfo 
    {
       public ICL_Pump_Cetus.HeadTypes HeadType { get; private set; }
        public string PartNumber { get; private set; }

        public int MaximumPressure { get; private set; }

        public int MaximumFlow { get; private set; }
        /// <summary>
        /// NaN marks these as unread when the head is unrecognised, while the integer limits stay
        /// 0.
        /// </summary>
        public double PistonDiameter { get; private set; } = double.NaN;

        public double DeadVolume { get; private set; } = double.NaN;


         internal PrepPumpHeadInfo(LCReplyData reply)
        {
            // This early return leaves PartNumber null and the numeric fields at their defaults.
            if (reply == null || !reply.IsAcceptedCommand || reply.Reply.Contains("UNKNOWN"))
            {
                HeadType = ICL_Pump_Cetus.HeadTypes.Unknown;
                return;
            }

            // ToUpper makes the match case-insensitive, so "atop" maps to AtP.
            switch (reply.GetStringParam(0).ToUpper())
            {
                case "PREP":
                    HeadType = ICL_Pump_Cetus.HeadTypes.Prep;
                    break;
                case "ATOP":
                    HeadType = ICL_Pump_Cetus.HeadTypes.AtP;
                    break;
                 default:
                    HeadType = ICL_Pump_Cetus.HeadTypes.Unknown;
                    break;
            }
            if (HeadType != ICL_Pump_Cetus.HeadTypes.Unknown)
            {
                PartNumber = reply.GetStringParam(1);
                // The cast truncates, so 400.9 becomes 400.
                MaximumPressure = (int)reply.GetDoubleParam(2);
                MaximumFlow = (int)reply.GetDoubleParam(3);
                PistonDiameter = reply.GetDoubleParam(4);
                DeadVolume = reply.GetDoubleParam(5);
            }
        }

        public override string ToString()
        {
            string text;

            if(HeadType != ICL_Pump_Cetus.HeadTypes.Unknown)
            {
                text = $"HeadType: {HeadType} P/N:{PartNumber} MaxPressure: {MaximumPressure} MaxFlow: {MaximumFlow} PistonDiameter: {PistonDiameter} DeadVolume:{DeadVolume}";
            }
            else
                text = HeadType.ToString();

            return text;
        }

        
    }



}
