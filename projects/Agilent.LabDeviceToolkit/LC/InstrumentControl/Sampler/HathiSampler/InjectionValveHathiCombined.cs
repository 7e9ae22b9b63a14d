/*
 * Maps a combined analytical/preparative injection valve onto four named positions and drives it
 * through the sampler. Each position pairs a flow path, mainpass or bypass, with a sampler mode.
 * Reading the actual position combines the sampler's reported flow-path state with its current
 * mode. Switching calls the sampler's mainpass or bypass method for the position's mode. Available
 * positions can be narrowed by how a given pump is clustered with the sampler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.HathiSampler
{
    internal class InjectionValveHathiCombined : IInjectionValve
    {
        #region Private

        /// <summary>
        /// Defines 4 different positions valve can hold. Valve has 3 ports with flow path marked with nubers.
        ///  MainpassPrep    ===     BypassPrep      MainpassAnalytical  ===     BypassAnalytical
        /// Flow:
        ///  3 --> 1    ===   3 --> 2                1 --> 2         ===     3 --> 2
        /// </summary>
        private sealed class ValvePosition : IInjectionValvePosition
        {
            /// <summary>
            /// GetAvailablePositions compares these integer values directly with PumpLinkState, so
            /// they must equal the link state values for analytical and preparative clustering.
            /// </summary>
            internal enum AvailableInMode
            {
                Analytical = 1,
                Preparative = 2
            }

            /// <summary>
            /// Switching handles only the four non-Unknown values; Unknown is what reads return
            /// when no mapping applies.
            /// </summary>
            internal enum Valve
            {
                Unknown = 0,
                MainpassPrep = 1,
                BypassPrep = 2,
                MainpassAnalytical = 3,
                BypassAnalytical = 4
            }

            #region Properties

            public string Name { get; set; }
            public string NameLocalized { get; set; }
            public Visibility Visibility { get; set; }

            // only for standard
            internal Valve Position { get; set; }
            internal AvailableInMode Mode { get; set; }

            public override string ToString()
            {
                return NameLocalized;
            }

            #endregion
        }

        private ICL_HathiSampler Sampler { get; set; }

        #endregion

        internal InjectionValveHathiCombined(ICL_HathiSampler hathi)
        {
            this.Sampler = hathi;
        }

        #region Implementation of standard ValvePositions

        /// <summary> Position of a DrawNeedleFromVial Valve in Prep mode, to prep pump (0.15mm ID tubing) </summary>
        public static IInjectionValvePosition MainpassPrep =>
            new ValvePosition
            {
                Name = "MainpassPrep",
                NameLocalized = Strings.InjValve_MainpassPrep,
                Visibility = Visibility.Lite,
                Position = ValvePosition.Valve.MainpassPrep,
                Mode = ValvePosition.AvailableInMode.Preparative
            };

        /// <summary> Position of a BypassNoAutoloader Valve in Prep mode, to waste </summary>
        public static IInjectionValvePosition BypassPrep =>
            new ValvePosition
            {
                Name = "BypassPrep",
                NameLocalized = Strings.InjValve_BypassPrep,
                Visibility = Visibility.Lite,
                Position = ValvePosition.Valve.BypassPrep,
                Mode = ValvePosition.AvailableInMode.Preparative
            };

        /// <summary> Position of a DrawNeedleFromVial Valve in Analytical mode, (0.075mm ID tubing) </summary>
        public static IInjectionValvePosition MainpassAnalytical =>
            new ValvePosition
            {
                Name = "MainpassAnalytical",
                NameLocalized = Strings.InjValve_MainpassAnalytical,
                Visibility = Visibility.Lite,
                Position = ValvePosition.Valve.MainpassAnalytical,
                Mode = ValvePosition.AvailableInMode.Analytical
            };

        /// <summary> Position of a BypassNoAutoloader Valve in Analytical mode, to waste </summary>
        public static IInjectionValvePosition BypassAnalytical =>
            new ValvePosition
            {
                Name = "BypassAnalytical",
                NameLocalized = Strings.InjValve_BypassAnalytical,
                Visibility = Visibility.Lite,
                Position = ValvePosition.Valve.BypassAnalytical,
                Mode = ValvePosition.AvailableInMode.Analytical
            };

        /// <summary>
        /// Not in the available positions, so it can be reported but never switched to; its Mode is
        /// left at the default zero.
        /// </summary>
        private static IInjectionValvePosition Unknown =>
            new ValvePosition
            {
                Name = "Unknown",
                NameLocalized = Strings.Unknown,
                Visibility = Visibility.Lite,
                Position = ValvePosition.Valve.Unknown
            };

        #endregion

        /// <summary>
        /// Each read sends a flow-path query to the instrument.
        /// </summary>
        public IInjectionValvePosition ValveActualPosition
        {
            get
            {
                var framNum =
                    this.Sampler.SendCommand<int>("ACT:FLOWPATH:STATE?", 1);

                //    0 - UNKNOWN
                //    1 - MAINPASS
                //    2 - BYPASS
                ICL_HathiSampler.SamplerMode smplrMod = this.Sampler.Mode;
                // A reported state of 0 or an uninitialized sampler gives Unknown, whatever the
                // other value is.
                if (smplrMod == ICL_HathiSampler.SamplerMode.NotInitialized || framNum == 0)
                {
                    return Unknown;
                }

                if (smplrMod == ICL_HathiSampler.SamplerMode.Analytical)
                {
                    // Any nonzero state other than 1 counts as bypass, so 2 maps to
                    // BypassAnalytical here.
                    return framNum == 1 ? MainpassAnalytical : BypassAnalytical;
                }

                if (smplrMod == ICL_HathiSampler.SamplerMode.Prep)
                {
                    return framNum == 1 ? MainpassPrep : BypassPrep;
                }

                // Sampler modes other than analytical and prep also end here as Unknown.
                return Unknown;
            }
        }

        /// <summary>
        /// Analytical positions come first, then prep; filtered results in GetAvailablePositions
        /// keep this order.
        /// </summary>
        private List<IInjectionValvePosition> ValveAvailablePositions { get; set; } = new List<IInjectionValvePosition>() { MainpassAnalytical, BypassAnalytical, MainpassPrep, BypassPrep };

        public ICL_Reply SwitchToPosition(IInjectionValvePosition position)
        {
            var reply = new ICL_Reply();
            // Every access to the static positions creates a new instance, so positions are
            // matched by their valve value rather than by reference.
            if (!ValveAvailablePositions.Any(p => (p as ValvePosition)?.Position == (position as ValvePosition)?.Position))
            {
                // Reached for positions whose valve value is not in the list. This includes
                // Unknown and any object that is not a ValvePosition, because its null value
                // matches no listed entry.
                reply.AddError(string.Format(Strings.InjValve_CannotSwitchToPositionNotSupportedForThisOption, position), true);
                return reply;
            }
            if (position as ValvePosition != null)
            {
                try
                {
                    // Each case replaces the reply with the sampler's reply for that switch, so
                    // the result reflects the instrument command rather than the earlier empty
                    // reply.
                    switch ((position as ValvePosition).Position)
                    {
                        case ValvePosition.Valve.MainpassPrep:
                            reply = this.Sampler.ValveToMainpass(ICL_HathiSampler.SamplerMode.Prep);
                            break;

                        case ValvePosition.Valve.BypassPrep:
                            reply = this.Sampler.ValveToBypass(ICL_HathiSampler.SamplerMode.Prep);
                            break;

                        case ValvePosition.Valve.MainpassAnalytical:
                            reply = this.Sampler.ValveToMainpass(ICL_HathiSampler.SamplerMode.Analytical);
                            break;

                        case ValvePosition.Valve.BypassAnalytical:
                            reply = this.Sampler.ValveToBypass(ICL_HathiSampler.SamplerMode.Analytical);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the sampler become an error on the reply instead of
                    // propagating.
                    reply.AddError(string.Format(Strings.InjValve_ErrorWhileSwitchingTo, position) + "\r\n" + ex.ToString(), true);
                }
            }
            else
            {
                reply.AddError(string.Format(Strings.InjValve_CannotSwitchUnknownPosition, position), true);
            }
            return reply;
        }

        /// <summary>
        /// Returns the instance's own list, not a copy, so a caller that changes it also changes
        /// what SwitchToPosition accepts.
        /// </summary>
        public List<IInjectionValvePosition> GetAvailablePositions()
        {
            return ValveAvailablePositions;
        }

        public List<IInjectionValvePosition> GetAvailablePositions(ICL_Pump pump)
        {
            List<IInjectionValvePosition> ret = new List<IInjectionValvePosition>();
            // Runs the clustering check on every call; a failed check yields an empty list.
            var clustered = this.Sampler.Clustering.IsClusteredWithPump(pump);
            if (clustered)
            {
                // A pump clustered for both modes gets all four positions, again as the instance's
                // own list.
                if (clustered.ReturnValue == PumpLinkState.Both)
                {
                    // a/p pump
                    return ValveAvailablePositions;
                }
                else
                {
                    // Keeps the positions whose mode number equals the link state's number; a link
                    // state whose number matches neither mode gives an empty list.
                    ret.AddRange(ValveAvailablePositions
                        .Where(i => (int)((ValvePosition)i).Mode == (int)clustered.ReturnValue).ToList());
                }
            }
            return ret;
        }
    }
}
