/*
 * Prep pump variant with its own on-state code 2551, which hides the base STATE_PUMP_ON. Its
 * switch-on skips base.SwitchOn, and its purge is built from PVLV and FLOW commands.
 */
using System;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]1361")]
  public class ICL_Pump_G1361 : ICL_Pump_Prep
  {
    public const int STATE_PUMP_ON = 2551;

    internal ICL_Pump_G1361(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    /// <summary>
    /// Same state check as the base pump but without base.SwitchOn, and STATE_PUMP_ON here resolves
    /// to 2551, not 2104.
    /// </summary>
    public override bool SwitchOn()
    {
      var varState = DevDrv.LookupStateMachine(LcModule, "Pump");
      if (varState == null)
      {
        return false;
      }

      var varResult = true;
      if (varState.CodeNumber != STATE_PUMP_ON)
      {
        if (!this.SendCommand("PUMP 1").IsAcceptedCommand)
        {
          return false;
        }
        varResult &= WaitForDefinedState(STATE_PUMP_ON, 60);
      }
      return varResult;
    }

    public override bool DoMakeReady()
    {
      // Skips base.DoMakeReady and the degasser and not-ready waits; readiness is only the
      // switch-on.
      return this.SwitchOn();
    }

    [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
    public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
    {
      return this.PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
    }

    public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
    {
      // Sends PVLV 1, then 0, then 1, with a two-second pause after each of the first two, before
      // setting the flow. A cancel seen after either pause returns at once with no further
      // commands.
      var reply = new ICL_Reply();

      reply.AddReply(this.SendCommand("PVLV 1"));
      Thread.Sleep(2000);

      if (token.IsCancellationRequested)
        return reply;

      reply.AddReply(this.SendCommand("PVLV 0"));
      Thread.Sleep(2000);

      if (token.IsCancellationRequested)
        return reply;

      reply.AddReply(this.SendCommand("PVLV 1"));

      reply.AddReply(this.SendCommand("FLOW " + this.SendCommandPrepare(flow)));

      // Waits in whole seconds; a 90-second purge checks for cancellation 90 times.
      for (var i = 0; i < purgeTime.TotalSeconds; i++)
      {
        Thread.Sleep(1000);
        if (token.IsCancellationRequested)
        {
          break;
        }
      }
      // FLOW 0 precedes closing the valve; a purge cancelled while flowing still sends both.
      reply.AddReply(this.SendCommand("FLOW 0"));
      reply.AddReply(this.SendCommand("PVLV 0"));
      return reply;
    }
  }
}
