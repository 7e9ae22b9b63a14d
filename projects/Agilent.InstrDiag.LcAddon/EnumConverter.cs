using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// Turns the LC driver's module series and module states into what the program shows.
    /// </summary>
    internal static class EnumConverter
    {
        /// <summary>
        /// The series name, for example "1260" for Series1260; empty when unknown.
        /// </summary>
        public static string ConvertLcSeries(LC1100Module.SeriesTypes series)
        {
            if (series == LC1100Module.SeriesTypes.Unknown)
            {
                return string.Empty;
            }

            return series.ToString().Replace("Series", string.Empty);
        }

        public static Status ConvertLc1100Status(LC1100ModuleState state)
        {
            switch (state)
            {
                case LC1100ModuleState.Resident:
                    return Status.Resident;
                case LC1100ModuleState.Error:
                    return Status.Error;
                case LC1100ModuleState.NotReady:
                    return Status.NotReady;
                case LC1100ModuleState.Measurement:
                case LC1100ModuleState.Test:
                    return Status.Analysis;
                case LC1100ModuleState.Idle:
                    return Status.Idle;
                default:
                    return Status.UNKNOWN;
            }
        }
    }
}
