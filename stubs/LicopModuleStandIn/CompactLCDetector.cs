// Stand-in for an LC instrument (see Program.cs): the variable wavelength detector of a Compact LC
// (1220, G4284A/B) is the stand-in's DetectorModule of that type; here are the actual values the
// Compact LC plug-in reads from it: the wavelength of signal A (ACT:SIG1?) and the detector's
// output (ACT:OUT?, signal A in mAU; 0 while the lamp is off), and its lamp's state (UV lamp on 7404 or
// off 7403) for a controller that opens the EV channel. Its signal monitor (RDSIGMON, see
// StandInModule.SignalMonitor.cs) has signal 0, the absorbance of the flow in counts of 2^-24 AU: the
// Compact LC pump's channel B carries a marker that absorbs MarkerAbsorbance AU at 100 % B.
// Not a model of real hardware.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace LicopModuleStandIn
{
    public sealed partial class DetectorModule
    {
        /// <summary>The detector of a Compact LC (1220).</summary>
        public bool IsCompactLC => Regex.IsMatch(Type, "^[GK]4284");
        /// <summary>Absorbance of channel B's marker at 100 % B, AU.</summary>
        public double MarkerAbsorbance { get; set; } = 0.5;

        /// <summary>Signal 0: the absorbance (2^-24 AU) of what the Compact LC pump delivers; the monitor sends hundredths, so a hundredth of it.</summary>
        protected override double? SignalValue(int signal)
        {
            if (signal != 0 || !IsCompactLC)
                return null;
            CompactLCPumpModule pump = Server.Modules.OfType<CompactLCPumpModule>().FirstOrDefault();
            double absorbance = LampOn && pump != null ? MarkerAbsorbance * pump.CompositionB / 100 : 0;
            return absorbance * (1 << 24) / 100;
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return LampOn ? UvOn : UvOff;
        }

        /// <summary>The detector's actual-value queries; null if unknown.</summary>
        private string ActualValue(string header)
        {
            switch (header)
            {
                case "ACT:SIG1?": return Wavelength.ToString(Invariant);
                case "ACT:OUT?": return (LampOn ? int.Parse(Absorbance(mPoint), CultureInfo.InvariantCulture) / 1000.0 : 0).ToString("0.000", Invariant);
                default: return null;
            }
        }
    }
}
