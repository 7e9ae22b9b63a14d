/*
 * Supporting types for the pump tests: an exception type, a set of run flags, per-channel valve
 * test result entries, three IIgnorePath matchers and a holder that ties a sampler to an injection
 * valve position. The matchers differ in what they compare: IgnoreModuleUID checks the module id,
 * IgnoreModuleType checks the module type and options, and IgnoreModulePath checks the module id
 * together with a path id. ValveChannelResultValues writes into a TESTRESULT, while the other
 * types only hold or compare values.
 */
using System;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.Pumps2.Dialog;
using Agilent.LabDeviceToolkit.Xml;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public class PumpTestException : Exception
    {
        public PumpTestException() { }
        public PumpTestException(string message) : base(message) { }
        public PumpTestException(string message, Exception inner) : base(message, inner) { }
    }

    internal class TestRes
    {
        public bool Purge;
        public bool Run;
        public bool PressureObservation;
        public bool DoRestore;
        public bool ShowOpenPurgeValveDialog;
        public bool[] ConfiguredPurgeChannels;

        public TestRes()
        {
            Clear();
        }

        /// <summary>
        /// Defaults: run, purge and pressure observation off; the open-purge-valve dialog and
        /// restore on; no configured purge channels.
        /// </summary>
        public void Clear()
        {
            this.Run = false;
            this.Purge = false;
            this.PressureObservation = false;
            this.ShowOpenPurgeValveDialog = true;
            this.DoRestore = true;
            this.ConfiguredPurgeChannels = null;
        }
    }

    internal class ValveChannelResultValues
    {
        public NAMEDVALUE AIVAsymptote { get; set; }
        public NAMEDVALUE OBVAsymptote { get; set; }
        public NAMEDVALUE Result { get; set; }
        public NAMEDVALUE InitFlowRate { get; set; }
        public NAMEDVALUE InitRipple { get; set; }

        /// <summary>
        /// The private constructors leave Create as the only way to build an instance.
        /// </summary>
        private ValveChannelResultValues() { }

        private ValveChannelResultValues(TESTRESULT result)
        {
            AIVAsymptote = result.NAMEDVALUES.Add();
            OBVAsymptote = result.NAMEDVALUES.Add();
            Result = result.NAMEDVALUES.Add();
            InitFlowRate = result.NAMEDVALUES.Add();
            InitRipple = result.NAMEDVALUES.Add();
        }

        /// <summary>
        /// Adds five named values to the result in a fixed order: AIV asymptote, OBV asymptote,
        /// overall result, initial flow rate and initial ripple. Each is marked Invalid, given the
        /// not-evaluated text and shown, so it appears before any value is measured. ChannelA picks
        /// the channel A labels, and every other channel value picks the channel B labels.
        /// </summary>
        public static ValveChannelResultValues Create(ValveTest.Channels channel, TESTRESULT result)
        {
            ValveChannelResultValues cs = new ValveChannelResultValues(result);

            // AIV Asymptote
            cs.AIVAsymptote.SET_NAME = channel == ValveTest.Channels.ChannelA ? Strings.ChannelA_AIV : Strings.ChannelB_AIV;
            cs.AIVAsymptote.SET_UNIT = LocalizedStrings.Units.Bar;
            cs.AIVAsymptote.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            cs.AIVAsymptote.SET_VALUE = Strings.PumpNotEvaluated;
            cs.AIVAsymptote.Show();

            // OBV Asymptote
            cs.OBVAsymptote.SET_NAME = channel == ValveTest.Channels.ChannelA ? Strings.ChannelA_OBV : Strings.ChannelB_OBV;
            cs.OBVAsymptote.SET_UNIT = LocalizedStrings.Units.Bar;
            cs.OBVAsymptote.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            cs.OBVAsymptote.SET_VALUE = Strings.PumpNotEvaluated;
            cs.OBVAsymptote.Show();

            // Overall Result
            cs.Result.SET_NAME = channel == ValveTest.Channels.ChannelA ? Strings.ChannelAResult : Strings.ChannelBResult;
            cs.Result.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            cs.Result.SET_VALUE = Strings.PumpNotEvaluated;
            cs.Result.Show();

            // Init flow rate
            cs.InitFlowRate.SET_NAME = string.Format("{0} {1}", channel == ValveTest.Channels.ChannelA ? Strings.MessageChannelA : Strings.MessageChannelB, Strings.FlowRate_ResultValueName);
            cs.InitFlowRate.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            cs.InitFlowRate.SET_VALUE = Strings.PumpNotEvaluated;
            cs.InitFlowRate.SET_UNIT = LocalizedStrings.Units.Milliliter_per_Minute;
            cs.InitFlowRate.Show();

            // Init ripple
            cs.InitRipple.SET_NAME = string.Format("{0} {1}", channel == ValveTest.Channels.ChannelA ? Strings.MessageChannelA : Strings.MessageChannelB, Strings.Ripple);
            cs.InitRipple.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            cs.InitRipple.SET_VALUE = Strings.PumpNotEvaluated;
            cs.InitRipple.SET_UNIT = LocalizedStrings.Units.Percent;
            cs.InitRipple.Show();

            return cs;
        }
    }

    public class IgnoreModuleUID : IIgnorePath
    {
        public string ModuleUid { get; }

        public IgnoreModuleUID(string uid)
        {
            this.ModuleUid = uid;
        }

        public bool IsMatch(ICL_BaseDevice device)
        {
            // Matches on the module id alone, so every path of that module is ignored.
            return device.ModuleID.Equals(ModuleUid);
        }

        public bool IsMatch(ICL_BaseDevice device, string pathId)
        {
            return IsMatch(device);
        }
    }

    public class IgnoreModuleType : IIgnorePath
    {
        public System.Text.RegularExpressions.Regex ModuleType { get; }
        public List<string> Options { get; }

        public IgnoreModuleType(System.Text.RegularExpressions.Regex moduleTypes, List<string> options)
        {
            this.ModuleType = moduleTypes;
            this.Options = options;
        }

        public IgnoreModuleType(System.Text.RegularExpressions.Regex regex) : this(regex, null)
        {
        }

        public bool IsMatch(ICL_BaseDevice device)
        {
            // With a non-empty option list, the module type must match and at least one listed
            // option must be in the module's option list. With a null or empty list, the type
            // match alone decides. Example: options [X, Y] and module options [Y] match when the
            // type matches.
            if (Options != null && Options.Any())
            {
                return ModuleType.IsMatch(device.LcModule.ModuleType)
                    && Options.Find(tmp => device.LcModule.ModuleOptionsList.Contains(tmp)) != null;
            }
            else
            {
                return ModuleType.IsMatch(device.LcModule.ModuleType);
            }
        }

        public bool IsMatch(ICL_BaseDevice device, string pathId)
        {
            return IsMatch(device);
        }
    }

    public class IgnoreModulePath : IIgnorePath
    {
        public string ModuleUid { get; }
        public string PathId { get; }

        public IgnoreModulePath(string moduleUid, string pathId)
        {
            ModuleUid = moduleUid;
            PathId = pathId;
        }

        /// <summary>
        /// Always false, so this matcher only takes effect when a path id is passed to the
        /// two-argument IsMatch.
        /// </summary>
        public bool IsMatch(ICL_BaseDevice device)
        {
            return false;
        }

        public bool IsMatch(ICL_BaseDevice device, string pathId)
        {
            // Both the module id and the path id must be equal, using ordinal, case-sensitive
            // string comparison.
            return device.ModuleID.Equals(ModuleUid) && pathId.Equals(PathId);
        }
    }

    public class SamplerFlowPath
    {
        public ICL_Sampler Sampler { get; set; }

        public IInjectionValve InjectionValve
        {
            get
            {
                // Returns null when no sampler is set or the sampler does not implement
                // IHasInjectionValve.
                if (Sampler != null && Sampler is IHasInjectionValve samplerWithIjv)
                {
                    return samplerWithIjv.InjectionValve;
                }
                return null;
            }
        }

        /// <summary>
        /// Set separately from Sampler. Nothing here ties it to the valve returned above.
        /// </summary>
        public IInjectionValvePosition ValvePosition { get; set; }

        public SamplerFlowPath()
        {
        }
    }
}
