/*
 * CompactLC pump whose channel list and selection depend on the SSV module option: A1 and A2 when
 * it is present, otherwise only A.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]4280[AB]")]
  public class ICL_Pump_G4280 : ICL_Pump_CompactLC
  {
    internal ICL_Pump_G4280(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    public override List<PumpChannel> Channels
    {
      get
      {
        var returnValue = new List<PumpChannel>();
        if (LcModule.ModuleOptions.Contains("SSV"))
        {
          returnValue.Add(PumpChannel.A1);
          returnValue.Add(PumpChannel.A2);
        }
        else
        {
          returnValue.Add(PumpChannel.A);
        }

        return returnValue;
      }
    }

    public override ICL_Reply SetChannel(PumpChannel channel)
    {
      var reply = new ICL_Reply();
      // COMP -1,-1,-1 goes out on every call, even when the channel then proves invalid. A1 and A2
      // add SSVA 0 or SSVA 1, and A adds nothing.
      reply.AddReply(SendCommand("COMP -1,-1,-1"));
      switch (channel)
      {
        case PumpChannel.A1:
          reply.AddReply(SendCommand("SSVA 0"));
          break;

        case PumpChannel.A2:
          reply.AddReply(SendCommand("SSVA 1"));
          break;

        case PumpChannel.A:
          break;

        default:
          reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
          break;
      }

      return reply;
    }
  }
}
