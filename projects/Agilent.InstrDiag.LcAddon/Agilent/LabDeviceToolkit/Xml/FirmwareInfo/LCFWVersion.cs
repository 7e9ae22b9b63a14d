using System;

namespace Agilent.LabDeviceToolkit.Xml.FirmwareInfo
{
    /// <summary>
    /// A firmware version of an LC module as the firmware report lists it ("B.06.42 [0042]"):
    /// letter, major, minor, build, and when it was first seen on the module.
    /// </summary>
    public interface ILCFWVersion
    {
        string Letter { get; }
        int Major { get; }
        int Minor { get; }
        int Build { get; }
        DateTime FirstSeen { get; }

        bool HasThreeDigitBuildNumber();
    }

    public class LCFWVersion : ILCFWVersion
    {
        public string Letter { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public DateTime FirstSeen { get; set; }

        /// <summary>
        /// Builds below 1000 are written with three digits ("[042]"), later ones with four.
        /// </summary>
        public bool HasThreeDigitBuildNumber()
        {
            return Build < 1000;
        }
    }
}
