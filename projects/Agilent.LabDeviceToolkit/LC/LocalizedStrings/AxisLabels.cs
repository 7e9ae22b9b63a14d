/*
 * Exposes localized chart axis labels as static read-only properties. Each property reads its
 * Strings member on every access and caches nothing. Property names spell the unit out where the
 * Strings keys abbreviate it, so Time_in_Minutes reads AxisLabel_Time_min and
 * Wavelength_in_Nanometers reads AxisLabel_Wavelength_nm.
 */
namespace Agilent.LabDeviceToolkit.LC.LocalizedStrings
{
    public class AxisLabels
    {
        public static string Absorbance_in_AU
        {
            get { return Strings.AxisLabel_Absorbance_AU; }
        }
        public static string Absorbance_in_mAU
        {
            get { return Strings.AxisLabel_Absorbance_mAU; }
        }
        public static string Diodes
        {
            get { return Strings.AxisLabel_Diodes; }
        }
        public static string Intensity_in_Counts
        {
            get { return Strings.AxisLabel_Intensity_Counts; }
        }
        public static string Percent
        {
            get { return Strings.AxisLabel_Percent; }
        }
        /// <summary>
        /// Pressure carries no unit in its name and reads a different Strings entry from
        /// Pressure_in_bar.
        /// </summary>
        public static string Pressure
        {
            get { return Strings.AxisLabel_Pressure; }
        }
        public static string Pressure_in_bar
        {
            get { return Strings.AxisLabel_Pressure_bar; }
        }
        public static string Ratio
        {
            get { return Strings.AxisLabel_Ratio; }
        }
        public static string Time
        {
            get { return Strings.AxisLabel_Time; }
        }
        public static string Time_in_Minutes
        {
            get { return Strings.AxisLabel_Time_min; }
        }
        public static string Time_in_Seconds
        {
            get { return Strings.AxisLabel_Time_sec; }
        }
        public static string Wavelength_in_Nanometers
        {
            get { return Strings.AxisLabel_Wavelength_nm; }
        }
    }
}
