/*
 * Adapts the auto-vial sampler base to a cooled model. The constructor attaches a cooler bound to
 * this sampler, and MaxPressure prefers the device's reported limit. Switching the needle into the
 * seat reduces to a mainpass valve switch. Switching into the wash first moves the needle and
 * waits up to 30 seconds for one event, then sends the mainpass valve command only if that move
 * succeeded.
 */
using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    [ReflectionModule2ClassMapping(@"([GK])(7129[ABC]|7157)")]
    public class ICL_Mosquito : ICL_AutoVialSampler, ICL_ICooledSampler
    {
        internal ICL_Mosquito(IIxteVexDevDrv deviceDriver, LC1100Module module)
          : base(deviceDriver, module)
        {
            Cooler = new ICL_SamplerCooler(this);
        }

        public ICL_SamplerCooler Cooler { get; set; }
        public override int MaxPressure
        {
            get
            {
                // Unlike ICL_Houdini, an accepted reply is returned even when it is zero or
                // negative. Otherwise the 1290 family gets 1300 and every other family gets 600.
                LCReplyData lcreplyData = SendCommand("PRESS:MAX?");
                if (lcreplyData.IsAcceptedCommand)
                {
                    return (int)lcreplyData.GetDoubleParam(0);
                }
                if (LcModule.ModuleFamily == "1290")
                {
                    return 1300;
                }
                return 600;
            }
        }
        public override ICL_Reply SwitchMainpassNeedleInSeat() => ValveToMainpass();

        public override ICL_Reply SwitchMainpassNeedleInWash()
        {
            ICL_Reply icLReply = SendAndWaitForEvent("NDLE 3,0,0", false, new[] { "34212" }, new TimeSpan(0, 0, 30));
            if (!icLReply)
            {
                return icLReply;
            }
            icLReply.AddReply(SendCommand("SERVICE:VALVE:MAINPASS"));
            return icLReply;
        }
    }
}
