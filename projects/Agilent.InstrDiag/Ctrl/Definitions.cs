/*
 * Holds settings shared by the controller code, such as the trace name passed to FileLogger and
 * three RGB colors, plus a converter that hands enum types to its base with this assembly's
 * resource manager.
 */
using System;
using System.Drawing.Imaging;
using System.Collections.Concurrent;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;
using LocRM = Agilent.InstrDiag.Properties.Resources;
using System.Security.Cryptography;

namespace Agilent.InstrDiag.Ctrl
{
    public class Definitions
    {
        /// <summary>
        /// These fields are static but not readonly, so a write anywhere changes the value for
        /// every reader.
        /// </summary>
        public static int SYS_GROUP_MAX = 25;
        public static int MAX_EXPANDED_SYSTEMS = 2;
        public static string TRACE_NAME = "CTRL";
        public static System.Drawing.Color COLOR_SYSTEM_SELECT = System.Drawing.Color.FromArgb(0, 153, 255), COLOR_SYSTEM_BACKGROUND = System.Drawing.Color.FromArgb(209, 215, 225), COLOR_INSTRUMENT_BACKGROUND = System.Drawing.Color.FromArgb(232, 235, 241);
    }

    internal class LocalizedEnumConverter : ResourceEnumConverter
    {
        public LocalizedEnumConverter(Type type)
            : base(type, LocRM.ResourceManager)
        {
        }
    }
}
