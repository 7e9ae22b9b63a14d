/*
 * Drives an LC pump module by sending text commands through the inherited SendCommand helpers.
 * Reads append "?" to a command name. Writes send the name followed by a value formatted with two
 * decimals in the invariant culture. Switching on consults the module's "Pump" state machine and
 * waits for the on state, and making ready adds a degasser or not-ready-bit wait on top of that.
 * Most capability members here are single-channel defaults that pump-family subclasses override:
 * fixed limits, one channel A, empty replies, error replies or NotImplementedException.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
  /// <summary>
  /// The regular expression matches a G or K prefix followed by one of the listed model numbers;
  /// several subclasses carry narrower patterns over the same numbers.
  /// </summary>
  [ReflectionModule2ClassMapping("([GK])(131[012]|4302|1361|1376|2226|5611|428[01]|4220|4204|7120|713[12]|7104|711[012]|4782|5654|7161)")]
  public class ICL_Pump : ICL_BaseDevice
  {
    /// <summary>
    /// Actual-value query names; callers append "?" and, for multi-valued ones, pass an index.
    /// </summary>
    public const string ACTUAL_PRES = "ACT:PRES";
    public const string ACTUAL_FLOW = "ACT:FLOW";
    public const string ACTUAL_COMP = "ACT:COMP";
    public const string ACTUAL_PISTON = "ACT:PIST";
    /// <summary>
    /// State codes compared against the "Pump" state machine's CodeNumber and passed to
    /// WaitForDefinedState.
    /// </summary>
    public const int STATE_PUMP_OFF = 2100;
    public const int STATE_PUMP_INIT = 2101;
    public const int STATE_PUMP_STANDBY = 2102;
    public const int STATE_PUMP_ON = 2104;
    public const int STATE_COMP_OFF = 2110;
    public const int STATE_COMP_ON = 2111;
    public const int STATE_COMP_HOLD = 2112;

    internal ICL_Pump(IIxteVexDevDrv devDriver, LC1100Module module)
      : base(devDriver, module)
    {

      this.Initialize();
    }

    /// <summary>
    /// Returns false without calling base.SwitchOn when no "Pump" state machine is found. PUMP 1 is
    /// sent only when the base call succeeded and the pump is not already in STATE_PUMP_ON. A
    /// rejected PUMP 1 returns false at once; otherwise the result also requires
    /// WaitForDefinedState, with 60 as its limit, to reach that state.
    /// </summary>
    public override bool SwitchOn()
    {
      var varState = this.DevDrv.LookupStateMachine(this.LcModule, "Pump");
      if (varState == null)
      {
        return false;
      }

      var varResult = base.SwitchOn();
      if (varResult && varState.CodeNumber != STATE_PUMP_ON)
      {
        if (!this.SendCommand("PUMP 1").IsAcceptedCommand)
        {
          return false;
        }
        varResult &= this.WaitForDefinedState(STATE_PUMP_ON, 60);
      }
      return varResult;
    }

    public override bool SwitchOff()
    {
      // The non-short-circuit & makes PUMP 0 go out even when base.SwitchOff returns false.
      return base.SwitchOff() & this.SendCommand("PUMP 0").IsAcceptedCommand;
    }

    public virtual bool Stop()
    {
      // Only sets the flow to zero; no PUMP 0 is sent.
      return this.SendCommand("FLOW 0").IsAcceptedCommand;
    }

    public override bool DoMakeReady()
    {
      // The single & runs SwitchOn even when base.DoMakeReady fails. A pump implementing
      // IHaveADegasser waits up to two minutes for vacuum and is checked before the Aegir case, so
      // a pump that is both uses only the vacuum wait; the chosen wait's Succeeded becomes the
      // result.
      var isSuccess = base.DoMakeReady() & this.SwitchOn();
      if (isSuccess)
      {
        if (this is IHaveADegasser)
        {
          return ((IHaveADegasser)this).WaitForVacuumReady(TimeSpan.FromMinutes(2.0), CancellationToken.None).Succeeded;
        }

        if (this is ICL_Pump_Aegir)
        {
          return this.WaitForNotReadyBitCleared(30, TimeSpan.FromMinutes(2.0), CancellationToken.None).Succeeded;
        }
      }
      return isSuccess;
    }

    public virtual double Flow
    {
      get { return this.SendCommand<double>("FLOW?"); }
      // The reply is discarded; for example 1.5 is sent as "FLOW 1.50" whatever the current
      // locale.
      set { this.SendCommand("FLOW " + value.ToString("F2", CultureInfo.InvariantCulture)); }
    }

    public virtual double FlowActual
    {
      get { return this.SendCommand<double>(ACTUAL_FLOW + "?"); }
    }

    public virtual double PressureActual
    {
      get { return this.SendCommand<double>(ACTUAL_PRES + "?"); }
    }

    public virtual ValueTuple<double, double, double> Composition
    {
      // Val_B, Val_C, Val_D NOT guaranteed to be in the correct order for all pumps.
      // Check by overriding this property in inheriting classes.
      get
      {
        var valA = this.SendCommand<double>("COMP?", 0);
        var valB = this.SendCommand<double>("COMP?", 1);
        var valC = this.SendCommand<double>("COMP?", 2);
        return new ValueTuple<double, double, double>(valA, valB, valC);
      }
      set
      {
        // Example: (20, 30, 0) goes out as "COMP 20.00, 30.00, 0.00". Only a rejection with code
        // 502 throws; any other rejection is ignored.
        var reply = this.SendCommand("COMP " + value.Item1.ToString("F2", CultureInfo.InvariantCulture) + ", "
          + value.Item2.ToString("F2", CultureInfo.InvariantCulture) + ", " + value.Item3.ToString("F2", CultureInfo.InvariantCulture));

        if (!reply.IsAcceptedCommand && reply.CodeNumber == 502)
        {
          throw new ArgumentException("Sum of %B, %C and %D must be less or equal 100!");
        }
      }
    }

    public virtual ValueTuple<double, double, double, double> CompositionActual
    {
      get
      {
        // Four separate ACT:COMP? queries, indices 0 to 3, unlike the three-value Composition.
        var valA = this.SendCommand<double>(ACTUAL_COMP + "?", 0);
        var valB = this.SendCommand<double>(ACTUAL_COMP + "?", 1);
        var valC = this.SendCommand<double>(ACTUAL_COMP + "?", 2);
        var valD = this.SendCommand<double>(ACTUAL_COMP + "?", 3);
        return new ValueTuple<double, double, double, double>(valA, valB, valC, valD);
      }
    }

    public virtual Dictionary<PumpChannel, int> CompressibilityActual
    {
      get { throw new NotImplementedException (); }
    }

    public virtual int HighPressureLimit
    {
      // Fixed default of 400; SetHighPressureLimit writes this value, not UserHighPressureLimit.
      get { return 400; }
    }
    
    public virtual double UserHighPressureLimit
    {
      get { return this.SendCommand<double>("HIPR?"); }
      set { this.SendCommand("HIPR " + value.ToString("F2", CultureInfo.InvariantCulture)); }
    }

    public virtual List<PumpChannel> Channels
    {
      get { return new List<PumpChannel> {PumpChannel.A}; }
    }

    public virtual List<int> PurgeFlows
    {
      // Each read sends HIPR? and derives the list from the user pressure limit, so the result
      // depends on a device query.
      get { return GetPossiblePurgeFlows(this.UserHighPressureLimit); }
    }

    public virtual ICL_Reply IsSystemLeakSupported
    {
      get
      {
        // Always carries an error naming the module type; SystemLeak copies its ErrorMessage,
        // while subclasses that support leak tests return a reply without errors.
        ICL_Reply reply = new ICL_Reply();
        reply.AddError(string.Format(Strings.ErrSystemLeakNotImplemented, LcModule.ModuleType), true);
        return reply;
      }
    }

    //For pumps which natively does not support automated valve control
    public virtual bool AutomatedPurgeValve
    {
      get { return false; }
    }

    public virtual ICL_Reply SetCompressibility(int value, CompressibilityOptions option = CompressibilityOptions.ALL, bool throwIfInvalidChannel = false)
    {
      throw new NotImplementedException();
    }

    public virtual ICL_Reply SetCompressibility(double value, CompressibilityOptions option = CompressibilityOptions.ALL, bool throwIfInvalidChannel = false)
    {
      throw new NotImplementedException();
    }

    public virtual ICL_Reply SetChannel(PumpChannel channel)
    {
      // By default do nothing (send no commands). Override for binary pumps.
      return new ICL_Reply();
    }

    [Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
    public virtual ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin)
    {
      // By defulat do nothing (send no commands). Override for binary and iso/quat pumps.
      return new ICL_Reply();
    }

    public virtual ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
    {
      // By defulat do nothing (send no commands). Override for binary and iso/quat pumps.
      return new ICL_Reply();
    }

    /// <summary>
    /// Never measures at this level: returns a load reply holding the IsSystemLeakSupported error
    /// and no value.
    /// </summary>
    public virtual ICL_ReplyLoad<double> SystemLeak(double maxPressure)
    {
      var reply = new ICL_ReplyLoad<double>();
      reply.AddError(this.IsSystemLeakSupported.ErrorMessage, true);
      return reply;
    }

    /// <summary>
    /// Default for pumps that cannot report it: NaN, an empty identifier and false.
    /// </summary>
    public virtual bool GetActualUsedHighPressureLimit(out double value, out string identifier)
    {
      value = double.NaN;
      identifier = string.Empty;
      return false;
    }

    public virtual List<int> GetPossiblePurgeFlows(double pressure)
    {
      // A new list on each call, highest flow first, so overrides such as the iso/quat one can
      // insert into it.
      return new List<int> { 5, 4, 3, 2, 1 };
    }

    [Obsolete("Please use UserHighPressureLimit")]
    public bool SetHighPressureLimit()
    {
      // Sends the integer HighPressureLimit, e.g. "HIPR 400", and reports only whether the command
      // was accepted.
      return this.SendCommand("HIPR " + HighPressureLimit).IsAcceptedCommand;
    }

    private void Initialize()
    {
    }

    protected bool TryParseEnum(string value, out ActualUsedHighPressureLimitIdentifier result)
    {
      // Strips surrounding double quotes and spaces before a case-sensitive match, so
      // "\"TimeTable\"" yields TimeTable and true; anything unmatched yields DevicePower with
      // false.
      switch (value.Trim('\"', ' '))
      {
        case "DevicePower":
          result = ActualUsedHighPressureLimitIdentifier.DevicePower;
          return true;
        case "TimeTable":
          result = ActualUsedHighPressureLimitIdentifier.TimeTable;
          return true;
        case "MethodHome":
          result = ActualUsedHighPressureLimitIdentifier.MethodHome;
          return true;
        case "External":
          result = ActualUsedHighPressureLimitIdentifier.External;
          return true;
        case "NotApplicable":
          result = ActualUsedHighPressureLimitIdentifier.NotApplicable;
          return true;
        default:
          result = ActualUsedHighPressureLimitIdentifier.DevicePower;
          return false;
      }
    }

  }
}
