/*
 * Binary-pump specialization that reports two compressibility values and offers either channels A
 * and B or four sub-channels, depending on module options. It selects a channel through COMP plus
 * SSVA or SSVB commands and writes compressibility as a left/right pair.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("([GK])(1312|4302|1376|2226|4220|7120|7132|7112|4782)")]
  public class ICL_Pump_Binary : ICL_Pump
  {
    internal ICL_Pump_Binary(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    /// <summary>
    /// Reads indices 0 and 1 of ACT:CCBL? into channels A and B.
    /// </summary>
    public override Dictionary<PumpChannel, int> CompressibilityActual
    {
      get
      {
        var returnValue = new Dictionary<PumpChannel, int>();
        var valA = this.SendCommand<int>("ACT:CCBL?", 0);
        returnValue.Add(PumpChannel.A, valA);
        var valB = this.SendCommand<int>("ACT:CCBL?", 1);
        returnValue.Add(PumpChannel.B, valB);
        return returnValue;
      }
    }

    public override List<PumpChannel> Channels
    {
      get
      {
        var returnValue = new List<PumpChannel>();
        // Either option string switches to the four sub-channels A1, A2, B1 and B2; otherwise only
        // A and B are listed.
        if (LcModule.ModuleOptions.Contains("HPBIN") || LcModule.ModuleOptions.Contains("SSV"))
        {
          returnValue.Add(PumpChannel.A1);
          returnValue.Add(PumpChannel.A2);
          returnValue.Add(PumpChannel.B1);
          returnValue.Add(PumpChannel.B2);
        }
        else
        {
          returnValue.Add(PumpChannel.A);
          returnValue.Add(PumpChannel.B);
        }
        return returnValue;
      }
    }

    public override ICL_Reply SetChannel(PumpChannel channel)
    {
      // Channel A sends COMP -1,-1,-1 and channel B sends COMP 100,-1,-1. The numbered channels
      // send the same COMP, then SSVA or SSVB with 0 for channel 1 and 1 for channel 2. Any other
      // channel only adds an error and sends nothing. Every reply is merged into the result.
      var reply = new ICL_Reply();

      switch (channel)
      {
        case PumpChannel.A:
          reply.AddReply(SendCommand("COMP -1,-1,-1"));
          break;
        case PumpChannel.A1:
          reply.AddReply(SendCommand("COMP -1,-1,-1"));
          reply.AddReply(SendCommand("SSVA 0"));
          break;
        case PumpChannel.A2:
          reply.AddReply(SendCommand("COMP -1,-1,-1"));
          reply.AddReply(SendCommand("SSVA 1"));
          break;
        case PumpChannel.B:
          reply.AddReply(SendCommand("COMP 100,-1,-1"));
          break;
        case PumpChannel.B1:
          reply.AddReply(SendCommand("COMP 100,-1,-1"));
          reply.AddReply(SendCommand("SSVB 0"));
          break;
        case PumpChannel.B2:
          reply.AddReply(SendCommand("COMP 100,-1,-1"));
          reply.AddReply(SendCommand("SSVB 1"));
          break;
        default:
          reply.AddError(string.Format(Strings.ChannelNotValid, channel), true);
          break;
      }

      return reply;
    }

    public override ICL_Reply SetCompressibility(double value, CompressibilityOptions option = CompressibilityOptions.ALL, bool throwIfInvalidChannel = false)
    {
      var reply = new ICL_Reply();
      // Convert.ToInt32 rounds to nearest with ties to even, so 45.5 becomes 46 and 44.5 becomes
      // 44.
      var valueInt = Convert.ToInt32(value);
      // Read CCBL-settings
      var cBL = this.SendCommand<int>("CCBL?", 0);
      var cBR = this.SendCommand<int>("CCBL?", 1);

      // Example with the pump at 50,70: LEFT 60 sends "CCBL 60,70"; RIGHT 70 sends nothing and
      // returns an empty reply; ALL 50 sends "CCBL 50,50".
      switch (option)
      {
        case CompressibilityOptions.LEFT:
          if (valueInt != cBL)
            reply.AddReply(this.SendCommand(string.Format("CCBL {0},{1}", valueInt, cBR)));
          break;

        case CompressibilityOptions.RIGHT:
          if (valueInt != cBR)
            reply.AddReply(this.SendCommand(string.Format("CCBL {0},{1}", cBL, valueInt)));
          break;

        case CompressibilityOptions.ALL:
          if (valueInt != cBL || valueInt != cBR)
            reply.AddReply(this.SendCommand(string.Format("CCBL {0},{1}", valueInt, valueInt)));
          break;

        default:
          throw new NotImplementedException(string.Format("Invalid compressibility option '{0}'", option));
      }

      return reply;
    }
  }
}
