/*
 * Returns localized unit texts as static read-only properties. Each property forwards to one
 * Strings member on every access, with no caching or state.
 */
namespace Agilent.LabDeviceToolkit.LC.LocalizedStrings
{
    public class Units
    {
        public static string AU
        {
            get { return Strings.Unit_AU; }
        }

        public static string Bar
        {
            get { return Strings.Unit_bar; }
        }

        public static string Bar_per_Minute
        {
            get { return Strings.Unit_bar_per_min; }
        }

        /// <summary>
        /// The property keeps the spelling Centrigrade, while the Strings key it reads is
        /// Unit_Centigrade; callers must use the property's spelling.
        /// </summary>
        public static string Centrigrade
        {
            get { return Strings.Unit_Centigrade; }
        }

        public static string Counts
        {
            get { return Strings.Unit_Counts; }
        }

        /// <summary>
        /// Names spell units out while the keys abbreviate them: Gram reads Unit_g and Hours reads
        /// Unit_h.
        /// </summary>
        public static string Gram
        {
            get { return Strings.Unit_g; }
        }

        public static string Hours
        {
            get { return Strings.Unit_h; }
        }

        public static string mAU
        {
            get { return Strings.Unit_mAU; }
        }

        public static string mAU_per_Hour
        {
            get { return Strings.Unit_mAU_per_h; }
        }
        
        public static string Microliter
        {
            get { return Strings.Unit_ul; }
        }

        public static string Microliter_per_Minute
        {
            get { return Strings.Unit_ul_per_min; }
        }

        public static string Millibar
        {
            get { return Strings.Unit_mbar; }
        }

        public static string Milliliter_per_Minute
        {
            get { return Strings.Unit_ml_per_min; }
        }

        public static string Minutes
        {
            get { return Strings.Unit_min; }
        }

        public static string Milliseconds
        {
            get { return Strings.Unit_ms; }
        }

        public static string Nanoliter
        {
            get { return Strings.Unit_nl; }
        }

        public static string Nanometer
        {
            get { return Strings.Unit_nm; }
        }

        /// <summary>
        /// Percent and Percentage read separate entries, Unit_Percent and Unit_Percentage, so
        /// editing one text leaves the other unchanged.
        /// </summary>
        public static string Percent
        {
            get { return Strings.Unit_Percent; }
        }

        public static string Percentage
        {
            get { return Strings.Unit_Percentage; }
        }
    }
}
