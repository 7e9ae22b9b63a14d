/*
 * Adapts an auto vial sampler to the injection valve interface, offering only mainpass and bypass
 * for every sampler. SwitchToPosition forwards an accepted request to the sampler's
 * ValveToMainpass or ValveToBypass and turns rejections and exceptions into reply errors.
 * ValveActualPosition reads the live state on each access. For Mosquito samplers it uses the
 * device driver's state machine, and for all others it queries two sensors through firmware
 * commands.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    class InjectionValveAutoVialSampler : IInjectionValve
    {
        ICL_AutoVialSampler Sampler { get; set; }

        /// <summary>
        /// Each read builds a new object. Matching in SwitchToPosition is by valve position, so
        /// any instance with an available position is accepted.
        /// </summary>
        public static IInjectionValvePosition Mainpass => new ValvePosition { Name = "Mainpass", NameLocalized = Strings.InjValve_Mainpass, Visibility = Visibility.Lite, Position = ValvePosition.Valve.Mainpass };
        public static IInjectionValvePosition Bypass => new ValvePosition { Name = "Bypass", NameLocalized = Strings.InjValve_Bypass, Visibility = Visibility.Lite, Position = ValvePosition.Valve.Bypass };

        /// <summary>
        /// Built once per instance. SwitchToPosition accepts any position whose valve value is
        /// one of these.
        /// </summary>
        private List<IInjectionValvePosition> ValveAvailablePositions { get; set; } = new List<IInjectionValvePosition>(new [] { Mainpass, Bypass });
        private static IInjectionValvePosition Unknown => new ValvePosition { Name = "Unknown", NameLocalized = Strings.Unknown, Visibility = Visibility.Lite, Position = ValvePosition.Valve.Unknown };

        public IInjectionValvePosition ValveActualPosition
        {
            get
            {
                if (Sampler is ICL_Mosquito mosquito)
                {
                    // The codes compared below are the ones ValveToBypass and ValveToMainpass in
                    // ICL_AutoVialSampler wait for; a missing state machine or any other code
                    // gives Unknown.
                    var valve = mosquito.DeviceDriver.LookupStateMachine(mosquito.LcModule, "ValvePos");
                    if (valve != null && valve.CodeNumber == 34397) //Bypass
                        return Bypass;
                    if (valve != null && valve.CodeNumber == 34396) //Mainpass
                        return Mainpass;
                    return Unknown;

                }
                else if (Sampler.SendCommand<int>("MONA:SENS? 8") == 0)
                    return Bypass;
                else if (Sampler.SendCommand<int>("MONA:SENS? 7") == 0)
                    return Mainpass;
                return Unknown;
            }
        }

        internal InjectionValveAutoVialSampler(ICL_AutoVialSampler sampler)
        {
            Sampler = sampler;
        }

        public ICL_Reply SwitchToPosition(IInjectionValvePosition position)
        {
            ICL_Reply reply = new ICL_Reply();
            // Positions are matched by their Valve value, not by reference.
            if(!(position is ValvePosition requested && ValveAvailablePositions.Exists(a => a is ValvePosition available && available.Position == requested.Position)))
                reply.AddError(string.Format(Strings.InjValve_CannotSwitchToPositionNotSupportedForThisOption, position), true);
            else if(position is ValvePosition vp)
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
                    }
                }
                catch(Exception e)
                {
                    // When the sampler call throws, reply is still the empty reply from above, so
                    // only this error and the exception text come back.
                    reply.AddError(string.Format(Strings.InjValve_ErrorWhileSwitchingTo, position) + "\r\n" + e.ToString(), true);
                }
            }
            else
                reply.AddError(string.Format(Strings.InjValve_CannotSwitchUnknownPosition, position), true);

            return reply;
        }

        /// <summary>
        /// Returns the stored list itself, so changing it changes what SwitchToPosition accepts.
        /// </summary>
        public List<IInjectionValvePosition> GetAvailablePositions() => ValveAvailablePositions;
        /// <summary>
        /// Ignores the pump.
        /// </summary>
        public List<IInjectionValvePosition> GetAvailablePositions(ICL_Pump pump) => GetAvailablePositions();

        /// <summary>
        /// This is a separate type from the Houdini valve's ValvePosition, so positions from that
        /// class are rejected here.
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
            }
        }
    }

}
