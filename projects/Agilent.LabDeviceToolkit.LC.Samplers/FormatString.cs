/*
 * Turns escape sequences left as literal text in resource strings into real control characters.
 */
using System;
using System.Resources;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    static public class FormatString
    {
        public static string Repair(string deliveredByResourceManager)
        {
            string repaired = deliveredByResourceManager.Replace("\\\\", "\u0007");
            repaired = repaired.Replace("\\r", "\r");
            repaired = repaired.Replace("\\n", "\n");
            repaired = repaired.Replace("\\t", "\t");
            repaired = repaired.Replace("\\\"", "\"");
            repaired = repaired.Replace("\u0007", "\\");
            return repaired;
        }
    }
}
