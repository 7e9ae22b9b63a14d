/*
 * Controls a binary pump family, covering pressure limits by model, leak measurements and timed
 * purging. SystemLeak first checks IsSystemLeakSupported, then uploads and starts a command script
 * on the pump and records piston actual values while it runs. From the recorded signal it decides
 * whether to send an extra event before releasing the script and reading the result. The piston
 * leak tests delegate to SquareHeadLeakMeasurement and call its CleanUp in every case.
 */
using System;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  [ReflectionModule2ClassMapping("[GK]1312[ABC]|4302")]
  public class ICL_Pump_G1312B : ICL_Pump_Binary, IBinaryChannelLeakTests, IBinaryChannelLeakTestsWithDamper
  {
    internal ICL_Pump_G1312B(IIxteVexDevDrv devDrv, LC1100Module module)
      : base(devDrv, module)
    {
    }

    public override int HighPressureLimit
    {
      get
      {
        // G1312A and G1312C, with G or K prefix, get 400; every other type mapped here, such as
        // G1312B or 4302, gets 600.
        if (MatchesType("[GK]1312[AC]"))
        {
          return 400;
        }

        return 600;
      }
    }

    public override ICL_Reply IsSystemLeakSupported
    {
      get
      {
        ICL_Reply reply = new ICL_Reply();
        // Errors accumulate, so an unsupported model and old firmware can both appear in one
        // reply; an empty reply means supported.
        if (this.MatchesTypeOriginal("[GK]1312A"))
        {
          reply.AddError(string.Format(Strings.ErrSystemLeakTypeOtypeMismatch, LcModule.ModuleType, "G1312B/G1312C"), true);
        }
        else if (this.MatchesTypeOriginal("4302"))
        {
          reply.AddError("System leak measurement not supported for G4302 pump", true);
        }

        // customers firmware doesn't support the necessary commands
        if (this.FWRevision < "06.51")
        {
          reply.AddError(string.Format(Strings.ErrSystemLeakFWTooOld, LcModule.ModuleType, "A.06.50"), true);
        }

        return reply;
      }
    }

    public override bool Stop()
    {
      // KPRS:STOP is sent first with its reply ignored; the single & then sends both FLOW 0 and
      // COSY:RSET even if one fails.
      this.SendCommand("KPRS:STOP");
      return base.Stop() & this.SendCommand("COSY:RSET").IsAcceptedCommand;
    }

    [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
    public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
    {
      return PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);
    }

    public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
    {
      // Flow is set only if the channel selection reply tests true; otherwise that reply is
      // returned as it is.
      var reply = SetChannel(channel);
      if (reply)
      {
        reply.AddReply(this.SendCommand("FLOW " + this.SendCommandPrepare(flow)));
        // The wait runs in one-second sleeps, so a cancel is noticed up to a second late; a
        // non-whole TotalSeconds such as 2.5 gives three iterations.
        for (var i = 0; i < purgeTime.TotalSeconds; i++)
        {
          Thread.Sleep(1000);
          var doCancel = token.IsCancellationRequested; // pump can't cancel while sleeping!
          if (doCancel)
          {
            break;
          }
        }
        reply.AddReply(this.SendCommand("FLOW 0"));
      }

      return reply;
    }

    public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
    {
      var reply = new ICL_ReplyLoad<double>();
      var supportedReply = IsSystemLeakSupported;
      if (!supportedReply)
      {
        reply.AddError(supportedReply.ErrorMessage, true);
        return reply;
      }

      var signal = new SignalContainer();

      int comp;
      // The first COMP? value picks the channel: -1 or 0 gives prefix A at index 0, 100 gives B at
      // index 1, and any other value leaves an empty prefix with index -1.
      comp = this.SendCommand<int>("COMP?", 0);
      var valveprefix = string.Empty;
      var valveindex = -1; // -1 means no valve
      switch (comp)
      {
        case -1:
        case 0:
          valveprefix = "A";
          valveindex = 0;
          break;
        case 100:
          valveprefix = "B";
          valveindex = 1;
          break;
        default:
          valveprefix = string.Empty;
          break;
      }

      // Piston actuals for valveindex are recorded into signal until Recording is set false after
      // the 300,5001 event.
      this.RecordActual(ACTUAL_PISTON, valveindex, signal);
      // Example with maxPressure 400 and channel B: the WPRS step gets 300 (maxPressure minus
      // 100), WSUC gets "1,1" and the leak step becomes "LKMB 27". The IF block on 5099 follows
      // the SYNC on 5001.
      var script = new string[]
      {
        "COSY:RSET",
        "COSY:NEW 7",
        "COSY:ISEQ 7,'STRK 40'",
        "COSY:ISEQ 7,'CSTR 40'",
        "COSY:ISEQ 7,'FLOW 0.2'",
        "COSY:ISEQ 7,'WPRS " + SendCommandPrepare(maxPressure - 100) + ",3'",
        "COSY:ISEQ 7,'FLOW 0.001'",
        "COSY:EVNT 7,5001",
        "COSY:SYNC 7,5001",
        "COSY:IF 7,5099",
        "COSY:ISEQ 7,'FLOW 0.05'",
        "COSY:ISEQ 7,'WSUC " + valveindex + ",1'",
        "COSY:ISEQ 7,'FLOW 0.001'",
        "COSY:FI 7",
        "COSY:ISEQ 7,'LKM" + valveprefix + " 27'",
        "COSY:ISEQ 7,'COSY:DEL 7'"
      };

      this.SendCommand(script);
      // The uploaded script only starts with STRS 7; a rejection returns its localized description
      // as the error.
      var replyData = this.SendCommand("STRS 7");
      if (!replyData.IsAcceptedCommand)
      {
        reply.AddError(replyData.CodeDescriptionLocalized, true);
        return reply;
      }

      // A null result means the wait ended without the 300,5001 event.
      var ev = this.WaitForEvent(false, new[] { "300,5001" }, 300000);
      if (ev == null)
      {
        reply.AddError(Strings.ErrPrimLeakTimeout, true);
        return reply;
      }

      signal.Recording = false;
      double[] points = signal.PointsY;

      // Counts positions where consecutive samples differ; for example [1,1,2,3,3] gives 2.
      int noOfChanges = 0;

      for (int i = 0; i < points.Length - 1; i++)
        if (points[i] != points[i + 1])
          noOfChanges++;

      // If the signal contains more changes than one for each 100 bar (typically 27 times) + 1, 
      // it's most likely a signal with more movements than typical. (for example bleed needle)
      // In this case, we should NOT tell the pump to massage the results (usually needed for a "normal" signal)
      if (noOfChanges > maxPressure / 100 + 1)
        this.SendCommand("COSY:SND 5099");

      // With maxPressure 400 the limit is 400/100+1 = 5, so 6 or more changes send 5099 first;
      // 5001 is sent in either case.
      this.SendCommand("COSY:SND 5001");

      // On 2245 the result is read. On 2246 or 2247 the reply gets a major-leak error carrying the
      // event's description. A null result is reported as a timeout.
      var evList = WaitForEvent(false, new[] { "2245", "2246", "2247" }, 300000);
      if (evList == null)
      {
        reply.AddError(Strings.ErrMeasureLeakTimedOut, true);
      }
      else if (evList.CodeNumber == 2246 || evList.CodeNumber == 2247)
      {
        reply.AddError(string.Format("{0}. {1}", evList.CodeDescriptionLocalized, Strings.ErrMajorLeak), true);
      }
      else if (evList.CodeNumber == 2245)
      {
        // LKML? index 0 divided by 1000; for example 2500 gives 2.5.
        reply.SetReturnValue(this.SendCommand<double>("LKML?", 0) / 1000.0);
      }
      return reply;
    }

    /// <summary>
    /// Passes true for damperInstalled.
    /// </summary>
    public ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure)
    {
      return this.LeakSecondaryPiston(channel, maxPressure, true);
    }

    public ICL_ReplyLoad<double> LeakSecondaryPiston(string channel, double maxPressure, bool damperInstalled)
    {
      // Any exception from Measure is logged to ICL_History with the module ID and turned into an
      // error reply naming the channel; CleanUp runs whether Measure returns or throws.
      var measureLeak = new SquareHeadLeakMeasurement(this);
      var reply = new ICL_ReplyLoad<double>();
      try
      {
        reply = measureLeak.Measure(channel, SquareHeadLeakMeasurement.Piston.Secondary, maxPressure, damperInstalled);
      }
      catch (Exception e)
      {
        ICL_History.Instance.AddMessage(ModuleID, "Exception in LeakSecondaryPiston:\r\n" + e.ToString());
        reply.AddError(string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel), true);
      }
      finally
      {
        measureLeak.CleanUp();
      }

      return reply;
    }

    public ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure)
    {
      return this.LeakPrimaryPiston(channel, maxPressure, true);
    }

    public ICL_ReplyLoad<double> LeakPrimaryPiston(string channel, double maxPressure, bool damperInstalled)
    {
      // Same pattern as LeakSecondaryPiston, measuring the primary piston instead.
      var measureLeak = new SquareHeadLeakMeasurement(this);
      var reply = new ICL_ReplyLoad<double>();
      try
      {
        reply = measureLeak.Measure(channel, SquareHeadLeakMeasurement.Piston.Primary, maxPressure, damperInstalled);
      }
      catch (Exception e)
      {
        ICL_History.Instance.AddMessage(ModuleID, "Exception in LeakPrimaryPiston:\r\n" + e.ToString());
        reply.AddError(string.Format(Strings.ErrMeasureLeakFailedWithChannel, channel), true);
      }
      finally
      {
        measureLeak.CleanUp();
      }

      return reply;
    }
  }
}
