/*
 * Iso/quat pump base with a single compressibility value for channel A and a pressure limit chosen
 * from the module type string. Purge flows are extended at low pressure. The timed purge selects
 * the channel, sets the flow, waits, then stops the flow.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("([GK])(131[01]|428[01]|5611|4204|7104|7131|711[01]|5654)")]
  public class ICL_Pump_IsoQuat : ICL_Pump
  {
    /// <summary>
    /// Values Mcgv can report; this class itself always returns Unknown.
    /// </summary>
    public enum McgvState
    {
      Defective = -2,
      NotConnected = -1,
      Unknown = 0,
      Default = 1,
      XWing = 2
    }

    internal ICL_Pump_IsoQuat(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    public virtual McgvState Mcgv
    {
      get
      {
        return McgvState.Unknown;
      }
    }

    public override Dictionary<PumpChannel, int> CompressibilityActual
    {
      get
      {
        var returnValue = new Dictionary<PumpChannel, int>();
        // Only index 0 of ACT:CBLT? is read, stored under channel A.
        var valA = this.SendCommand<int>("ACT:CBLT?", 0);
        returnValue.Add(PumpChannel.A, valA);
        return returnValue;
      }
    }

    public override int HighPressureLimit
    {
      get
      {
        // Suffix check on the module type: "G1311B" or "G5611A" give 600, while "G1311A" gives
        // 400.
        if (LcModule.ModuleType.EndsWith("B") || LcModule.ModuleType.EndsWith("5611A") || LcModule.ModuleType.EndsWith("5654A"))
        {
          return 600;
        }

        return 400;
      }
    }

    public override ICL_Reply IsSystemLeakSupported
    {
      get
      {
        // An empty reply, unlike the base pump's error reply.
        return new ICL_Reply();
      }
    }

    public override List<int> GetPossiblePurgeFlows(double pressure)
    {
      var extendedPurgeFlowList = base.GetPossiblePurgeFlows(pressure);
      // Example: at 200 or below on a matching type the list becomes 10,5,4,3,2,1, while at 250 it
      // stays 5,4,3,2,1. The Contains check keeps 10 from appearing twice.
      if (pressure <= 200 && this.MatchesType("131[01][ABC]|711[01]|5611|5654") && !extendedPurgeFlowList.Contains(10))
      {
        extendedPurgeFlowList.Insert(0, 10);
      }
      return extendedPurgeFlowList;

    }

    [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
    public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
    {
      return this.PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
    }

    public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
    {
      // Same flow as the binary pump purge: the flow is set only when the SetChannel reply tests
      // true, and the wait runs in one-second steps.
      var reply = SetChannel(channel);
      if (reply)
      {
        reply.AddReply(this.SendCommand("FLOW " + this.SendCommandPrepare(flow)));
        for (var i = 0; i < purgeTime.TotalSeconds; i++)
        {
          Thread.Sleep(1000);
          if (token.IsCancellationRequested)
          {
            // On cancel the loop ends early and FLOW 0 below still stops the flow.
            break;
          }
        }
        reply.AddReply(this.SendCommand("FLOW 0"));
      }
      return reply;
    }

    public override ICL_Reply SetCompressibility(double value, CompressibilityOptions option = CompressibilityOptions.ALL, bool throwIfInvalidChannel = false)
    {
      var reply = new ICL_Reply();
      // Rounded to the nearest integer with ties to even, then written only if it differs from the
      // current CBLT value.
      var valueInt = Convert.ToInt32(value);
      // Read CCBL-settings
      var cBT = this.SendCommand<int>("CBLT?", 0);

      switch (option)
      {
        // LEFT and ALL both target the single CBLT value; RIGHT adds an error flagged false and
        // throws only when throwIfInvalidChannel is set.
        case CompressibilityOptions.LEFT:
        case CompressibilityOptions.ALL:
          if (cBT != valueInt)
            reply.AddReply(this.SendCommand(string.Format("CBLT {0}", valueInt)));
          break;

        case CompressibilityOptions.RIGHT:
          reply.AddError("Cannot set compressibility for right channel.", false);
          if(throwIfInvalidChannel)
            throw new ArgumentException("Invalid channel (Cannot set compressibility for right channel of iso/quat pump)", nameof(option));
          break;

        default:
          throw new NotImplementedException(string.Format("Invalid compressibility option '{0}'", option));
      }

      return reply;
    }

  }
}
