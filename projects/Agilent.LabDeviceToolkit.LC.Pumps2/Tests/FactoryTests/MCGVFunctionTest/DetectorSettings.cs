/*
 * Maps a module type string to one of four preset detector configurations. Each preset holds a
 * regex over module type codes, a signal index, a wavelength setting string and a peak width
 * setting string. GetDetectorSettings tests the presets in a fixed order and returns the first
 * whose regex matches, or null. The presets are shared static instances, so every caller gets the
 * same object.
 */
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    internal class DetectorSettings
    {
        /// <summary>
        /// Shared by the Starlight and Orca presets.
        /// </summary>
        private const string DADWavelength = "SIG1 265.000,4.000,360.000,40.000;";
        private const string VWDWavelengthSettings = "SIG1 265";

        public Regex Regex { get; private set; }
        public int Signal { get; private set; }
        public string WavelengthSettings { get; private set; } = string.Empty;
        public string PeakWidthSettings { get; private set; } = string.Empty;

        /// <summary>
        /// Private setters mean the presets keep their initializer values for the program's
        /// lifetime.
        /// </summary>
        static private DetectorSettings Starlight = new DetectorSettings()
        {
            Regex = new Regex($@"7115|7165|1315[CD]|1365[CD]"),
            Signal = 0,
            WavelengthSettings = DADWavelength,
            PeakWidthSettings = "PKWD 4"
        };

        static private DetectorSettings Orca = new DetectorSettings()
        {
            Regex = new Regex(@"4212|7117"),
            Signal = 0,
            WavelengthSettings = DADWavelength,
            PeakWidthSettings = "PKWD 4"
        };

        static private DetectorSettings VWDLeonardo = new DetectorSettings()
        {
            Regex = new Regex(@"1314[ABC]"),
            Signal = 0,
            WavelengthSettings = VWDWavelengthSettings,
            PeakWidthSettings = "PKWD 6"
        };

        static private DetectorSettings VWD = new DetectorSettings()
        {
            Regex = new Regex($@"1314[DEF]|7114"),
            Signal = 0,
            WavelengthSettings = VWDWavelengthSettings,
            PeakWidthSettings = "PKWD 6"
        };

        internal static DetectorSettings GetDetectorSettings(string moduleType)
        {
            // IsMatch finds a code anywhere in the string, so "G1314D" returns VWD, while "G1314B"
            // fails the first three tests and returns VWDLeonardo.
            if(VWD.Regex.IsMatch(moduleType))
                return VWD;
            else if(Orca.Regex.IsMatch(moduleType))
                return Orca;
            else if(Starlight.Regex.IsMatch(moduleType))
                return Starlight;
            else if(VWDLeonardo.Regex.IsMatch(moduleType))
                return VWDLeonardo;

            // Also reached for an empty string; a null moduleType makes IsMatch throw instead.
            return null;
        }
    }
}
