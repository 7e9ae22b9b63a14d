/*
 * Describes one selectable solvent compressibility choice whose command string is the integer
 * value of its private SolventType, written as text. PossibleSolvents supplies the fixed set of
 * choices, and ToString returns Name so entries can be listed directly.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump
{
    public class SolventCompressibilityLeopard : ISolventSetting
    {
        public string Name { get; internal set; }
        public PumpChannel AffectingChannel { get; internal set; }
        public bool CurrentlyConfigured { get; internal set; }
        /// <summary>
        /// The enum is cast to int first, so the command is the enum's number, not its name.
        /// </summary>
        public string SolventSettingCommand { get { return ((int)this.SolventType).ToString(); } }
        private SolventType SolventType { get; set; }

        internal static IEnumerable<SolventCompressibilityLeopard> PossibleSolvents
        {
            get
            {
                // A new array of seven entries is built on every read, so one caller's copies can
                // be changed through the internal setters without touching another's. Only Name
                // and SolventType are set, which leaves AffectingChannel at its default and
                // CurrentlyConfigured false.
                return new SolventCompressibilityLeopard[]
                {
                    new SolventCompressibilityLeopard { Name = "Carbon dioxide (CO2)", SolventType = SolventType.CO2 } ,
                    new SolventCompressibilityLeopard { Name = "Water (H20)", SolventType = SolventType.H2O},
                    new SolventCompressibilityLeopard { Name = "Acetonitrile (ACN)", SolventType = SolventType.ACN },
                    new SolventCompressibilityLeopard { Name = "Methanol (MeOH)", SolventType = SolventType.MeOH },
                    new SolventCompressibilityLeopard { Name = "Isopropanol (IPA)", SolventType = SolventType.IPA },
                    new SolventCompressibilityLeopard { Name = "95% Acetonitrile 5% Water", SolventType = SolventType.PREMIX_95ACN_5H2O },
                    new SolventCompressibilityLeopard { Name = "90% Acetonitrile 10% Water", SolventType = SolventType.PREMIX_90ACN_10H20 }
                };
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
