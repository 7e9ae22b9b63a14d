using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Samplers.Pump;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// MultiSampler Seat Backflush Settings
    /// </summary>
    public class MultiSamplerSeatBackflushSettings
    {
        /// <summary>
        /// Pump to use while performing Seat Backflush
        /// </summary>
        public ICL_Pump Pump { get; set; } = null;

        /// <summary>
        /// Pump to use while performing Seat Backflush user string
        /// </summary>
        public string PumpUserString { get; set; } = string.Empty;

        /// <summary>
        /// Pump Channels ID's with their reference wash time
        /// </summary>
        public List<Pump.ChannelStruct> PurgeChannels { get; } = new List<Pump.ChannelStruct>();

        /// <summary>
        /// Solvents with compressibility should be set prior to start of sequence to the respective SSV Positions
        /// </summary>
        public Dictionary<PumpChannel, ISolventSetting> SolventCompressibility { get; } = new Dictionary<PumpChannel, ISolventSetting>();

        /// <summary>
        /// Solvents with compressibility should be set user string prior to start of sequence to the respective SSV Positions
        /// </summary>
        public string SolventCompressibilityUserString
        {
            get
            {
                string solventComp = string.Empty;
                // Lines follow the dictionary's enumeration order, which Dictionary does not
                // specify, so line order is not tied to channel order. Keys are not printed; each
                // line uses the setting's own AffectingChannel.
                foreach (var item in SolventCompressibility.Values)
                {
                    // Format arguments are channel first, then solvent name;
                    // SettingsCompressibility must use placeholders {0} and {1} in that meaning.
                    solventComp += string.Format(Strings.SettingsCompressibility, item.AffectingChannel, item.Name) + " " + System.Environment.NewLine;
                }
                // Only the characters of NewLine are trimmed, so the last line keeps the space
                // added before its line break. Earlier lines keep theirs too. An empty dictionary
                // gives an empty string.
                return solventComp.TrimEnd(System.Environment.NewLine.ToArray());
            }
        }

        /// <summary>
        /// Defines whether pump purge is included with Backflush
        /// </summary>
        public bool IsPurgeIncluded { get; set; } = false;

        /// <summary>
        /// Pump seat Backflush compositions string
        /// </summary>
        public List<string> BackflushCompositionCommands { get; } = new List<string>();

        /// <summary>
        /// Pump seat Backflush compositions user string
        /// </summary>
        public string BackflushCompositionUserString { get; set; } = string.Empty;

        /// <summary>
        /// Pump Channels Configuration
        /// </summary>
        public string PurgeSettingsUserString
        {
            get
            {
                string settings = string.Empty;
                // Selected channels appear only when purge is included. Otherwise the summary is
                // empty whatever PurgeChannels holds.
                if (IsPurgeIncluded)
                {
                    foreach (Pump.ChannelStruct purgeCH in PurgeChannels)
                    {
                        if (purgeCH.Selected)
                        {
                            // SettingsPurgeConfigPerChannel receives ID, Flow and Time as {0}, {1}
                            // and {2}. Reordering these arguments changes the text without any
                            // error.
                            settings += string.Format(Strings.SettingsPurgeConfigPerChannel, purgeCH.ID, purgeCH.Flow, purgeCH.Time);
                            settings += System.Environment.NewLine;
                        }
                    }
                    // TrimEnd() with no arguments strips all trailing whitespace, including the
                    // final NewLine and any trailing spaces the format string leaves. With no
                    // selected channel the result stays empty.
                    settings = settings.TrimEnd();
                }
                return settings;
            }
        }

        /// <summary>
        /// Pump flow should be set prior to start of sequence to the respective SSV Positions
        /// </summary>
        public int BackflushFlowMLperMin { get; set; } = 1;

        /// <summary>
        /// Pump duration should be set prior to start of sequence to the respective SSV Positions
        /// </summary>
        public int BackflushDurationMin { get; set; } = 2;

        /// <summary>
        /// Pump to use while performing Seat Re-Equilibration
        /// </summary>
        public ICL_Pump ReequilibrationPump { get; set; } = null;

        /// <summary>
        /// Pump to use while performing Seat Re-Equilibration user string
        /// </summary>
        public string ReequilibrationPumpUserString { get; set; } = string.Empty;

        /// <summary>
        /// Solvents with compressibility need to be set as part of Seat ReEquilibration
        /// </summary>
        public Dictionary<PumpChannel, ISolventSetting> ReequilibrationCompressibility { get; } = new Dictionary<PumpChannel, ISolventSetting>();

        /// <summary>
        /// Solvents with compressibility user string to be set as part of Seat ReEquilibration
        /// </summary>
        public string ReequilibrationCompressibilityUserString
        {
            get
            {
                string solventComp = string.Empty;
                // Lines follow the dictionary's enumeration order, which is unspecified. Each line
                // uses the setting's own AffectingChannel, not the key.
                foreach (var item in ReequilibrationCompressibility.Values)
                {
                    solventComp += string.Format(Strings.SettingsCompressibility, item.AffectingChannel, item.Name) + " " + System.Environment.NewLine;
                }
                // Only the characters of NewLine are trimmed, so the last line keeps the space
                // added before its line break. An empty dictionary gives an empty string.
                return solventComp.TrimEnd(System.Environment.NewLine.ToArray());
            }
        }

        /// <summary>
        /// Defines whether pump purge is included as part of Re-Equilibration
        /// </summary>
        public bool IsReequilibrationIncluded { get; set; } = false;

        /// <summary>
        /// Defines whether pump purge is skipped as part of Re-Equilibration
        /// </summary>
        public bool IsReequilibrationPurgeSkipped { get; set; } = false;

        /// <summary>
        /// Pump Channels ID's with their reference wash time
        /// </summary>
        public List<Pump.ChannelStruct> ReequilibrationPurgeChannels { get; } = new List<Pump.ChannelStruct>();

        /// <summary>
        /// Pump Channels Configuration
        /// </summary>
        public string ReequilibrationPurgeSettingsUserString => GetPurgeSettingsUserString(ReequilibrationPurgeChannels);

        /// <summary>
        /// Builds the purge summary for any channel list, one line per selected channel. Unlike
        /// PurgeSettingsUserString, it does not check a flag, so the re-equilibration summary lists
        /// selected channels even when IsReequilibrationIncluded is false or
        /// IsReequilibrationPurgeSkipped is true.
        /// </summary>
        private string GetPurgeSettingsUserString(List<Pump.ChannelStruct> purgeChannels)
        {
            string settings = string.Empty;
            foreach (Pump.ChannelStruct purgeCH in purgeChannels)
            {
                if (purgeCH.Selected)
                {
                    // Same argument order as in PurgeSettingsUserString, so both summaries share
                    // one format string.
                    settings += string.Format(Strings.SettingsPurgeConfigPerChannel, purgeCH.ID, purgeCH.Flow, purgeCH.Time);
                    settings += System.Environment.NewLine;
                }
            }
            // Strips the final NewLine and any trailing whitespace. An empty list or a list with
            // no selected channels gives an empty string.
            return settings.TrimEnd();
        }

        /// <summary>
        /// Pump flow should be set prior to start of sequence to the respective SSV Positions
        /// </summary>
        public int ReequilibrationFlowMLperMin { get; set; } = 2;

        /// <summary>
        /// Pump duration should be set prior to start of sequence to the respective SSV Positions
        /// </summary>
        public int ReequilibrationDurationMin { get; set; } = 1;

        /// <summary>
        /// Pump compositions re-equilibration
        /// </summary>
        public List<string> ReequilibrationCompositionCommands { get; } = new List<string>();

        /// <summary>
        /// Pump compositions re-equilibration
        /// </summary>
        public string ReequilibrationCompositionUserString { get; set; } = string.Empty;
    }
}
