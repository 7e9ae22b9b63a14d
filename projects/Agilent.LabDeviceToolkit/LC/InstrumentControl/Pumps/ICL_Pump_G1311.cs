/*
 * Four-channel pump on the Aegir base that lists channels A to D and selects one with a single
 * COMP command.
 */
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]1311[ABC]|[GK]5611")]
  public class ICL_Pump_G1311 : ICL_Pump_Aegir
  {
    internal ICL_Pump_G1311(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    public override List<PumpChannel> Channels
    {
      get
      {
        return new List<PumpChannel>() { PumpChannel.A, PumpChannel.B, PumpChannel.C, PumpChannel.D };
      }
    }

    public override ICL_Reply SetChannel(PumpChannel channel)
    {
      var reply = new ICL_Reply();

      // A sends all -1. B, C and D put 100 in the first, second or third COMP slot, the slots the
      // Composition setter's error message calls %B, %C and %D. Other channels add an error and
      // send nothing.
      switch (channel)
      {
        case PumpChannel.A:
         reply.AddReply(SendCommand("COMP -1,-1,-1"));
          break;

        case PumpChannel.B:
         reply.AddReply(SendCommand("COMP 100,-1,-1"));
          break;

        case PumpChannel.C:
         reply.AddReply(SendCommand("COMP -1,100,-1"));
          break;

        case PumpChannel.D:
         reply.AddReply(SendCommand("COMP -1,-1,100"));
          break;

        default:
          reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
          break;
      }

      return reply;
    }

  }
}
