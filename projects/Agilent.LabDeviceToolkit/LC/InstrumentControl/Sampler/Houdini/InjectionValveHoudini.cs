/*
 * Adapts a Houdini sampler to the injection valve interface. The constructor reads the sampler's
 * option once to fix which positions may be requested: left and right needle for dual needle,
 * mainpass and bypass for standard or multiwash, and none otherwise. SwitchToPosition checks a
 * request against that list, forwards it to the matching sampler valve call, and turns rejections
 * and thrown exceptions into errors on the returned reply. ValveActualPosition reads the sampler's
 * mode, option and valve position on every access, independently of the list.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.Houdini
{
    class InjectionValveHoudini : IInjectionValve
    {
        ICL_Houdini Sampler { get; set; }

        /// <summary>
        /// Each getter returns a new object. Matching in SwitchToPosition is by valve position, so
        /// any instance with an available position is accepted.
        /// </summary>
        public static IInjectionValvePosition Mainpass => new ValvePosition { Name = "Mainpass", NameLocalized = Strings.InjValve_Mainpass, Visibility = Visibility.Lite, Position = ValvePosition.Valve.Mainpass };
        public static IInjectionValvePosition Bypass => new ValvePosition { Name = "Bypass", NameLocalized = Strings.InjValve_Bypass, Visibility = Visibility.Lite, Position = ValvePosition.Valve.Bypass };
        public static IInjectionValvePosition LeftNeedle => new ValvePosition { Name = "LeftNeedle", NameLocalized = Strings.InjValve_LeftNeedle, Visibility = Visibility.Lite, Position = ValvePosition.Valve.LeftNeedle };
        public static IInjectionValvePosition RightNeedle => new ValvePosition { Name = "RightNeedle", NameLocalized = Strings.InjValve_RightNeedle, Visibility = Visibility.Lite, Position = ValvePosition.Valve.RightNeedle };

        private List<IInjectionValvePosition> ValveAvailablePositions { get; set; } = new List<IInjectionValvePosition>();
        public static IInjectionValvePosition Unknown => new ValvePosition { Name = "Unknown", NameLocalized = Strings.Unknown, Visibility = Visibility.Lite, Position = ValvePosition.Valve.Unknown };

        public IInjectionValvePosition ValveActualPosition
        {
            get
            {
                // SFC in either the mode or the option makes the position Unknown, and this is
                // checked before the option branches below.
                if (Sampler.SamplerMode == SamplerMode.SFC || Sampler.OptionType == HoudiniOption.SFC)
                    return Unknown;

                // One valve reading serves both layouts: Left means the left needle on dual-needle
                // samplers and Bypass otherwise, and any other reading gives RightNeedle or
                // Mainpass.
                if (Sampler.OptionType == HoudiniOption.DualNeedle)
                    return Sampler.ValvePosition == HoudiniValvePosition.Left ? LeftNeedle : RightNeedle;
                return Sampler.ValvePosition == HoudiniValvePosition.Left ? Bypass : Mainpass;
            }
        }

        /// <summary>
        /// Samplers with any other option, such as SFC, get an empty list, so every
        /// SwitchToPosition call then fails with the not-supported error.
        /// </summary>
        internal InjectionValveHoudini(ICL_Houdini houdini)
        {
            Sampler = houdini;
            if(Sampler.OptionType == HoudiniOption.DualNeedle)
                ValveAvailablePositions = new List<IInjectionValvePosition>(new[] { LeftNeedle, RightNeedle });
            else if(Sampler.OptionType == HoudiniOption.Standard || Sampler.OptionType == HoudiniOption.Multiwash)
                ValveAvailablePositions = new List<IInjectionValvePosition>(new[] { Mainpass, Bypass });
            else
                ValveAvailablePositions = new List<IInjectionValvePosition>();
        }

        /// <summary>
        /// A null argument or a position object from another valve class fails the type test and
        /// gets the not-supported error; Unknown is never in the list, so it is rejected the same
        /// way.
        /// </summary>
        public ICL_Reply SwitchToPosition(IInjectionValvePosition position)
        {
            ICL_Reply reply = new ICL_Reply();
            // Positions are matched by their Valve value, not by reference.
            if (!(position is ValvePosition requested && ValveAvailablePositions.Exists(a => a is ValvePosition available && available.Position == requested.Position)))
                reply.AddError(string.Format(Strings.InjValve_CannotSwitchToPositionNotSupportedForThisOption, position), true);
            else if (position is ValvePosition vp)
            {
                try
                {
                    switch (vp.Position)
                    {
                        case ValvePosition.Valve.Mainpass:
                            reply = Sampler.ValveToMainpass();
                            break;
                        case ValvePosition.Valve.Bypass:
                            reply = Sampler.ValveToBypass();
                            break;
                        case ValvePosition.Valve.LeftNeedle:
                            reply = Sampler.ValveToLeft();
                            break;
                        case ValvePosition.Valve.RightNeedle:
                            reply = Sampler.ValveToRight();
                            break;
                    }
                }
                catch (Exception e)
                {
                    // When the sampler call throws, reply is still the empty reply created above,
                    // so the result holds only this error with the exception text appended.
                    reply.AddError(string.Format(Strings.InjValve_ErrorWhileSwitchingTo, position) + "\r\n" + e.ToString(), true);
                }
            }
            else
                reply.AddError(string.Format(Strings.InjValve_CannotSwitchUnknownPosition, position), true);

            return reply;
        }

        /// <summary>
        /// Returns the stored list itself, so a caller that changes it also changes what
        /// SwitchToPosition accepts.
        /// </summary>
        public List<IInjectionValvePosition> GetAvailablePositions() => ValveAvailablePositions;
        /// <summary>
        /// The pump is not consulted; the result is the same list.
        /// </summary>
        public List<IInjectionValvePosition> GetAvailablePositions(ICL_Pump pump) => GetAvailablePositions();


        /// <summary>
        /// Private to this class, so only positions from its static getters pass the type test in
        /// SwitchToPosition; ToString supplies the localized name used in the error messages.
        /// </summary>
        private sealed class ValvePosition : IInjectionValvePosition
        {
            public string Name { get; set; }
            public string NameLocalized { get; set; }
            public Visibility Visibility { get; set; }
            internal Valve Position { get; set; }
            public override string ToString() => NameLocalized;
            internal enum Valve
            {
                Unknown,
                Mainpass,
                Bypass,
                LeftNeedle,
                RightNeedle
            }
        }
    }
}
