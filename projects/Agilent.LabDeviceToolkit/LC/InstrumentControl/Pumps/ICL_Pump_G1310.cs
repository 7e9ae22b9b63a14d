/*
 * Single-channel pump on the Aegir base: SetChannel accepts only channel A, sending COMP -1,-1,-1,
 * and returns an error reply without sending anything for any other channel.
 */
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]1310[ABC]")]
  public class ICL_Pump_G1310 : ICL_Pump_Aegir
  {
    internal ICL_Pump_G1310(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    public override ICL_Reply SetChannel(PumpChannel channel)
    {
      var reply = new ICL_Reply();

      if (channel == PumpChannel.A)
        reply.AddReply(SendCommand("COMP -1,-1,-1"));
      else
        reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);

      return reply;
    }

  }
}
