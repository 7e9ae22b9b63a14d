/*
 * Queries ACT:UHPL? for a pressure value and an identifier. During the query the user limit is set
 * to the pump's full HighPressureLimit, and the saved user limit is written back afterwards.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{
    class PressureCluster
    {
        public static bool GetActualUsedHighPressureLimit(ICL_Pump pump, out double value, out string identifier)
        {
            var savedUHPL = pump.UserHighPressureLimit;
            bool ret = false;
            value = double.NaN;
            identifier = string.Empty;
            pump.UserHighPressureLimit = pump.HighPressureLimit;
            LCReplyData replyData = pump.SendCommand("ACT:UHPL?");
            if (replyData.IsAcceptedCommand)
            {
                string[] cluster = replyData.Reply.Split(',');
                // The reply needs at least two comma-separated fields. For example, 1300, "X"
                // gives value 1300 and identifier X. A first field that fails to parse leaves
                // value at 0 and the result false.
                if (cluster.Length > 1 && double.TryParse(cluster[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    identifier = cluster[1].Trim(new char[] { '"', ' ' });
                    ret = true;
                }
            }
            pump.UserHighPressureLimit = savedUHPL;
            return ret;
        }
    }
}
