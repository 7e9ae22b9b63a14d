/*
 * Lists the solvent compressibility choices for one pump channel and builds the command that
 * applies a choice. GetSolventSettings reads the channel's current parameter string and compares
 * it with two fixed presets through SettingsMatch. It returns the active setting plus the presets
 * that did not match, and a caller sends the chosen item's SolventSettingCommand. Presets are
 * created fresh on each access, so setting their channel or flag never changes shared state.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SolventCompressibilityCougarB : ISolventSetting
    {
        #region Implementation of ISolventSetting

        public string Name { get; internal set; }
        public PumpChannel AffectingChannel { get; internal set; }

        public bool CurrentlyConfigured { get; internal set; }

        /// <summary>
        /// The prefix is the first character of the channel's enum name followed by SLV, so a
        /// channel whose name starts with B and the Organic preset give "BSLV 1,0,1,0".
        /// </summary>
        public string SolventSettingCommand => this.AffectingChannel.ToString().Substring(0, 1) + "SLV " + this.SolventDefinitionParams;

        #endregion Implementation of ISolventSetting

        #region Internal

        /// <summary>
        /// Raw comma-separated list sent after SLV; for the currently active entry it is the pump's
        /// reply copied verbatim.
        /// </summary>
        private string SolventDefinitionParams { get; set; }

        private static SolventCompressibilityCougarB Aqueous => new SolventCompressibilityCougarB()
        {
            Name = Strings.PumpSolventSettingAqueous,
            SolventDefinitionParams = @"1,0,0,0",
            CurrentlyConfigured = false
        };

        private static SolventCompressibilityCougarB Organic => new SolventCompressibilityCougarB()
        {
            Name = Strings.PumpSolventSettingOrganic,
            SolventDefinitionParams = @"1,0,1,0",
            CurrentlyConfigured = false
        };

        /// <summary>
        /// Only the first and third fields decide a match, and the second and fourth are ignored.
        /// The presets differ only in the third field, so at most one of them can match a given
        /// reply. If either string fails to parse, the result is false.
        /// </summary>
        private bool SettingsMatch(string settings)
        {
            int intrptn1, intrptn2, mod1, mod2;
            return this.SplitAndParseSettings(this.SolventDefinitionParams, out intrptn1, out mod1)
                && this.SplitAndParseSettings(settings, out intrptn2, out mod2)
                && intrptn1.Equals(intrptn2) && mod1.Equals(mod2);
        }

        private bool SplitAndParseSettings(string setting, out int interpretatoin, out int mode)
        {
            var ret = true;
            // Expects at least three comma-separated fields; with a shorter string the index
            // access throws instead of returning false.
            var splitParameters = setting.Split(new char[] { ',' });
            ret &= int.TryParse(splitParameters[0], out interpretatoin);
            ret &= int.TryParse(splitParameters[2], out mode);
            return ret;
        }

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

            var currentParams = pump.SendCommand(channel.ToString().Substring(0, 1) + "SLV?");
            // A rejected query leaves the returned list empty.
            if (currentParams.IsAcceptedCommand)
            {
                // check if the current setting is among the known settings. If not include it in the list.
                // Adds additional info as currently configured setting is obsolete

                var currentString = Strings.PumpSolventSettingCurrentlyActive;
                var aqueousSetting = Aqueous;
                aqueousSetting.AffectingChannel = channel;
                aqueousSetting.CurrentlyConfigured = aqueousSetting.SettingsMatch(currentParams.Reply);
                if (aqueousSetting.CurrentlyConfigured) currentString = aqueousSetting.Name;

                var organicSetting = Organic;
                organicSetting.AffectingChannel = channel;
                organicSetting.CurrentlyConfigured = organicSetting.SettingsMatch(currentParams.Reply);
                if (organicSetting.CurrentlyConfigured) currentString = organicSetting.Name;

                // The active entry keeps the pump's exact reply, so resending it reproduces the
                // current setting even when neither preset matched; in that case its name stays
                // the generic currently-active string.
                ISolventSetting CurrentlyActive = new SolventCompressibilityCougarB()
                {
                    Name = currentString,
                    AffectingChannel = channel,
                    SolventDefinitionParams = currentParams.Reply,
                    CurrentlyConfigured = true
                };

                ret.Add(CurrentlyActive);
                if (!aqueousSetting.CurrentlyConfigured) ret.Add(aqueousSetting);
                if (!organicSetting.CurrentlyConfigured) ret.Add(organicSetting);
                // Sorting happens only when a preset matched, which leaves two entries with preset
                // names. Otherwise the unsorted order keeps the unmatched current setting first,
                // ahead of both presets.
                if (aqueousSetting.CurrentlyConfigured || organicSetting.CurrentlyConfigured)
                {
                    ret = ret.OrderBy(i => i.Name).ToList();
                }
            }
            return ret;
        }
    }
}
