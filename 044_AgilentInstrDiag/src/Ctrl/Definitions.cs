using System;
using System.Drawing.Imaging;
using System.Collections.Concurrent;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;
using LocRM = Agilent.InstrDiag.Properties.Resources;
using System.Security.Cryptography;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// These are mutable static fields, so any code can change them at run time.
    /// </summary>
    public class Definitions
    {
        public static int SYS_GROUP_MAX = 25;
        public static int MAX_EXPANDED_SYSTEMS = 2;
        /// <summary>
        /// Trace name passed to FileLogger by this layer.
        /// </summary>
        public static string TRACE_NAME = "CTRL";
    }

    /// <summary>
    /// Resolves enum display texts from this assembly's resources.
    /// </summary>
    internal class LocalizedEnumConverter : ResourceEnumConverter
    {
        public LocalizedEnumConverter(Type type)
            : base(type, LocRM.ResourceManager)
        {
        }
    }
}
