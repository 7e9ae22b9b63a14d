/*
 * Lists the solvent compressibility choices for one pump channel, where the solvent state spans
 * three pump queries: a per-channel percentage, a solvent-definition flag and a compressibility
 * value. GetSolventSettings reads all three and builds the active setting from them. A preset
 * counts as configured when its full combined command string equals the active one. The returned
 * list holds the active entry plus every preset that did not match.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class SolventCompressibilityWildcat : ISolventSetting
    {
        #region Implementation of ISolventSetting

        public string Name { get; internal set; }
        public PumpChannel AffectingChannel { get; internal set; }

        public bool CurrentlyConfigured { get; internal set; }

        /// <summary>
        /// Joins three semicolon-separated commands with invariant formatting. For example,
        /// percentage 100, flag 1 and compressibility 12.5 on a channel starting with A give "ASLV
        /// 100.00;USOD 1;CBLT 12.5". Matching compares these strings, so the format strings also
        /// set the comparison precision.
        /// </summary>
        public string SolventSettingCommand => $"{AffectingChannel.ToString().Substring(0, 1)}SLV {SolventPercentageParam.ToString(@"0.00", CultureInfo.InvariantCulture)};USOD {UseSolventDefinitions};CBLT {ConstantCompressibilityValue.ToString(@"0.0", CultureInfo.InvariantCulture)}";

        #endregion Implementation of ISolventSetting

        #region Internal

        internal double SolventPercentageParam { get; set; }
        /// <summary>
        /// Defaults to 1, the value both presets use, so a preset matches only when the pump
        /// reports 1 for USOD.
        /// </summary>
        internal int UseSolventDefinitions { get; set; } = 1;
        internal double ConstantCompressibilityValue { get; set; }

        private static SolventCompressibilityWildcat Aqueous => new SolventCompressibilityWildcat()
        {
            Name = Strings.PumpSolventSettingAqueous,
            SolventPercentageParam = 0.0,
            UseSolventDefinitions = 1,
            CurrentlyConfigured = false
        };

        private static SolventCompressibilityWildcat Organic => new SolventCompressibilityWildcat()
        {
            Name = Strings.PumpSolventSettingOrganic,
            SolventPercentageParam = 100.0,
            UseSolventDefinitions = 1,
            CurrentlyConfigured = false
        };

        #endregion Internal

        #region UtilityMethods

        public override string ToString()
        {
            return this.Name;
        }

        #endregion UtilityMethods

        internal static List<ISolventSetting> GetSolventSettings(ICL_BaseDevice pump, PumpChannel channel)
        {
            var ret = new List<ISolventSetting>();

            // All three queries are sent before any result is checked; if any one is rejected, the
            // method returns an empty list.
            var compressibility = pump.SendCommand("CBLT?");
            var useSolventDefinitions = pump.SendCommand("USOD?");
            var currentParams = pump.SendCommand(channel.ToString().Substring(0, 1) + "SLV?");
            if (useSolventDefinitions.IsAcceptedCommand && currentParams.IsAcceptedCommand && compressibility.IsAcceptedCommand)
            {
                // check if the current setting is among the known settings. If not include it in the list.
                // Adds additional info as currently configured setting is obsolete

                var currentCBLT = double.Parse(compressibility.Reply, CultureInfo.InvariantCulture);
                // Replies are parsed with double.Parse and int.Parse, so an accepted but
                // non-numeric reply throws out of this method instead of being skipped.
                var currentSetting = new SolventCompressibilityWildcat()
                {
                    Name = Strings.PumpSolventSettingCurrentlyActive,
                    AffectingChannel = channel,
                    SolventPercentageParam = double.Parse(currentParams.Reply, CultureInfo.InvariantCulture),
                    UseSolventDefinitions = int.Parse(useSolventDefinitions.Reply, CultureInfo.InvariantCulture),
                    ConstantCompressibilityValue = currentCBLT,
                    CurrentlyConfigured = true
                };
                var currentString = currentSetting.Name;

                var aqueousSetting = Aqueous;
                aqueousSetting.AffectingChannel = channel;
                aqueousSetting.ConstantCompressibilityValue = currentCBLT; // Doesn't matter for A/O decision
                // Copying the pump's compressibility makes the CBLT parts of both strings
                // identical, which leaves SLV and USOD to decide. Percentages are compared after
                // two-decimal rounding: a reply of 99.999 formats as 100.00 and matches Organic,
                // while 0.004 formats as 0.00 and matches Aqueous.
                aqueousSetting.CurrentlyConfigured = aqueousSetting.SolventSettingCommand.Equals(currentSetting.SolventSettingCommand);
                if (aqueousSetting.CurrentlyConfigured) currentString = aqueousSetting.Name;

                var organicSetting = Organic;
                organicSetting.AffectingChannel = channel;
                organicSetting.ConstantCompressibilityValue = currentCBLT; // Doesn't matter for A/O decision
                organicSetting.CurrentlyConfigured = organicSetting.SolventSettingCommand.Equals(currentSetting.SolventSettingCommand);
                if (organicSetting.CurrentlyConfigured) currentString = organicSetting.Name;

                // A copy of the active setting whose name is replaced by the matched preset's
                // name, if any. The presets' percentages of 0 and 100 mean at most one can match.
                ISolventSetting CurrentlyActive = new SolventCompressibilityWildcat()
                {
                    Name = currentString,
                    AffectingChannel = currentSetting.AffectingChannel,
                    SolventPercentageParam = currentSetting.SolventPercentageParam,
                    UseSolventDefinitions = currentSetting.UseSolventDefinitions,
                    ConstantCompressibilityValue = currentSetting.ConstantCompressibilityValue,
                    CurrentlyConfigured = true
                };

                ret.Add(CurrentlyActive);
                if (!aqueousSetting.CurrentlyConfigured) ret.Add(aqueousSetting);
                if (!organicSetting.CurrentlyConfigured) ret.Add(organicSetting);
                // Sorted by name only when a preset matched; otherwise the generic active entry
                // stays first.
                if (aqueousSetting.CurrentlyConfigured || organicSetting.CurrentlyConfigured)
                {
                    ret = ret.OrderBy(i => i.Name).ToList();
                }
            }
            return ret;
        }
    }
}
