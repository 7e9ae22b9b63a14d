/*
 * Specializes the sampler for vial modules whose names match the pattern, gives it an injection
 * valve object, and puts its own firmware command before each valve move. Each move waits up to 30
 * seconds for one of the listed event codes.
 */
using Agilent.LabDeviceToolkit.IO;
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    [ReflectionModule2ClassMapping("([GK])(1329|1367|4226|5667|7129|7157)")]
    public class ICL_AutoVialSampler : ICL_Sampler, IHasInjectionValve
    {
        internal ICL_AutoVialSampler(IIxteVexDevDrv deviceDriver, LC1100Module module) : base(deviceDriver, module)
        {
            InjectionValve = new InjectionValveAutoVialSampler(this);
        }
        /// <summary>
        /// Allows to change the valve of the sampler
        /// </summary>
        public IInjectionValve InjectionValve { get; private set; }

        public override ICL_Reply ValveToBypass()
        {
            // A failed reply returns at once, so the base ValveToBypass runs only after this
            // command succeeds; ValveToMainpass below follows the same order.
            ICL_Reply reply = SendAndWaitForEvent("VLVE 2,0,1", false, new[] { "34397", "34218", "4621", "4260", "4016" }, new TimeSpan(0,0,30));
            
            if (!reply)
                return reply;

            return base.ValveToBypass();
        }
        public override ICL_Reply ValveToMainpass()
        {
            ICL_Reply reply = new ICL_Reply();

            reply = SendAndWaitForEvent("VLVE 0,0,1", false, new[] { "34396", "34218", "4620" , "4260", "4016"}, new TimeSpan(0, 0, 30));
            if (!reply)
                return reply;

            return base.ValveToMainpass();
        }
    }
}
