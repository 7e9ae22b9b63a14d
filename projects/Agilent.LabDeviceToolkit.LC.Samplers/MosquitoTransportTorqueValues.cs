/*
 * Measures torque on a sampler's transport by moving it through device commands and then querying
 * a torque value, two readings each for X, Z, Theta and Gripper. StartReadValues runs a fixed
 * chain of eight reads. Each read starts on a new thread, and its callback starts the next read,
 * so readings happen strictly in order. Every read goes through ReadTorqueValue, which sends move
 * commands via SendCommand and then a torque query, and the results land in the X1 to Gripper2
 * properties. The chain raises ReadValuesFinished after the last read or at the first rejected
 * reply, while AbortReadValues only sets a flag that ReadTorqueValue checks between commands.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  /// <summary>
  /// Holds the eight readings, the status of the last run and a fixed table of limits keyed by
  /// reading name; the readings are written from worker threads, and nothing here compares them
  /// against Limits.
  /// </summary>
  public class MosquitoTransportTorqueValues
  {
    /// <summary>
    /// Number of passes over a move list before the torque query; the X, Z and Theta reads use
    /// this.
    /// </summary>
    private const int commandRepeatCount = 1;
    private const int commandRepeatCountTheta = 1;
    /// <summary>
    /// Gripper reads repeat their moves five times, e.g. Gripper1 has 4 commands per pass, so up to
    /// 20 sends before one torque query.
    /// </summary>
    private const int commandRepeatCountGripper = 5;

    private MosquitoDevice mosquitoDevice;
    /// <summary>
    /// Filled once by Initialize with keys that match the Title strings given to
    /// DeviceCommandEventArgs, e.g. "X1".
    /// </summary>
    private Dictionary<string, Limit> limits;

    /// <summary>
    /// Raised on a worker thread after a run, or on the caller's thread when StartReadValues finds
    /// an internal error, so handlers run on that thread.
    /// </summary>
    public event EventHandler ReadValuesFinished;
    public event EventHandler StateChanged;

    public Dictionary<string, Limit> Limits
    {
      get { return limits; }
    }

    /// <summary>
    /// Set by AbortReadValues, reset by StartReadValues and read between commands in
    /// ReadTorqueValue.
    /// </summary>
    public bool IsAborted { get; private set; }
    /// <summary>
    /// True only when all eight reads were accepted and no abort was flagged by the time the last
    /// one returned.
    /// </summary>
    public bool IsValid { get; private set; }
    /// <summary>
    /// -1 when the device reported an internal error before starting; otherwise the code of the
    /// first rejected reply, or 0.
    /// </summary>
    public int LastErrorCodeNumber { get; private set; }
    public string LastErrorMessage { get; private set; }
    public string State { get; private set; }

    /// <summary>
    /// Each reading keeps the previous run's value until overwritten, and a failed run leaves the
    /// later ones unchanged, so check IsValid before using them.
    /// </summary>
    public int X1 { get; private set; }
    public int X2 { get; private set; }
    public int Z1 { get; private set; }
    public int Z2 { get; private set; }
    public int Theta1 { get; private set; }
    public int Theta2 { get; private set; }
    public int Gripper1 { get; private set; }
    public int Gripper2 { get; private set; }

    /// <summary>
    /// Builds its own MosquitoDevice from the driver and module.
    /// </summary>
    public MosquitoTransportTorqueValues(IxteVexDevDrv deviceDriver, LC1100Module module)
    {
      this.mosquitoDevice = new MosquitoDevice(deviceDriver, module);
      Initialize();
    }

    public MosquitoTransportTorqueValues(MosquitoDevice mosquitoDevice)
    {
      this.mosquitoDevice = mosquitoDevice;
      Initialize();
    }

    /// <summary>
    /// Resets status, then either finishes at once on an internal device error or starts a
    /// background thread for the read chain; it returns without waiting, so results arrive only
    /// through ReadValuesFinished.
    /// </summary>
    public void StartReadValues()
    {
      IsAborted = false;
      IsValid = false;
      LastErrorCodeNumber = 0;
      LastErrorMessage = string.Empty;
      State = string.Empty;

      if (mosquitoDevice.HasInternalError())
      {
        LastErrorCodeNumber = -1;
        LastErrorMessage = Strings.MosquitoTorqueInternalError;
        // Raised synchronously here, before StartReadValues returns.
        RaiseReadAllValuesFinished();
      }
      else
      {
        // The outer thread only clears errors and starts X1; each later read is started from the
        // previous read's callback, which runs on that read's own thread.
        Thread thread = new Thread(new ThreadStart(() => {
          SendClearErrorCommand();

          SetState(Strings.AlsTorqueEnhancedProcedureStepDescMeasureXAxis);
          // Each callback stores its value only when the reply was accepted and then starts the
          // next read; a rejected reply records its code and message and ends the chain.
          ReadValueX1(new EventHandler<DeviceCommandEventArgs>((object sender, DeviceCommandEventArgs e1) => {
            if (e1.ReplyData.IsAcceptedCommand)
            {
              X1 = e1.Value;
              ReadValueX2(new EventHandler<DeviceCommandEventArgs>((object sender2, DeviceCommandEventArgs e2) => {
                if (e2.ReplyData.IsAcceptedCommand)
                {
                  X2 = e2.Value;
                  SetState(Strings.AlsTorqueEnhancedProcedureStepDescMeasureZAxis);
                  ReadValueZ1(new EventHandler<DeviceCommandEventArgs>((object sender3, DeviceCommandEventArgs e3) => {
                    if (e3.ReplyData.IsAcceptedCommand)
                    {
                      Z1 = e3.Value;
                      ReadValueZ2(new EventHandler<DeviceCommandEventArgs>((object sender4, DeviceCommandEventArgs e4) => {
                        if (e4.ReplyData.IsAcceptedCommand)
                        {
                          Z2 = e4.Value;
                          SetState(Strings.AlsTorqueEnhancedProcedureStepDescMeasureTheta);
                          ReadValueTheta1(new EventHandler<DeviceCommandEventArgs>((object sender5, DeviceCommandEventArgs e5) => {
                            if (e5.ReplyData.IsAcceptedCommand)
                            {
                              Theta1 = e5.Value;
                              ReadValueTheta2(new EventHandler<DeviceCommandEventArgs>((object sender6, DeviceCommandEventArgs e6) => {
                                if (e6.ReplyData.IsAcceptedCommand)
                                {
                                  Theta2 = e6.Value;
                                  SetState(Strings.AlsTorqueEnhancedProcedureStepDescMeasureGripper);
                                  ReadValueGripper1(new EventHandler<DeviceCommandEventArgs>((object sender7, DeviceCommandEventArgs e7) => {
                                    if (e7.ReplyData.IsAcceptedCommand)
                                    {
                                      Gripper1 = e7.Value;
                                      ReadValueGripper2(new EventHandler<DeviceCommandEventArgs>((object sender8, DeviceCommandEventArgs e8) => {
                                        if (e8.ReplyData.IsAcceptedCommand)
                                        {
                                          Gripper2 = e8.Value;
                                          // An abort flagged after the last read still counts
                                          // here, leaving IsValid false even though all eight
                                          // values were stored.
                                          IsValid = !IsAborted;
                                          // Home and clear-error replies are ignored; State is
                                          // emptied, raising StateChanged, before
                                          // ReadValuesFinished.
                                          SendHomeCommand();
                                          SendClearErrorCommand();
                                          SetState(string.Empty);
                                          RaiseReadAllValuesFinished();
                                        }
                                        else
                                        {
                                          // Failure paths leave State at the last step description
                                          // and send neither home nor clear-error.
                                          LastErrorCodeNumber = e8.ReplyData.CodeNumber;
                                          LastErrorMessage = e8.ReplyData.CodeDescriptionLocalized;
                                          RaiseReadAllValuesFinished();
                                        }
                                      }));
                                    }
                                    else
                                    {
                                      LastErrorCodeNumber = e7.ReplyData.CodeNumber;
                                      LastErrorMessage = e7.ReplyData.CodeDescriptionLocalized;
                                      RaiseReadAllValuesFinished();
                                    }
                                  }));
                                }
                                else
                                {
                                  LastErrorCodeNumber = e6.ReplyData.CodeNumber;
                                  LastErrorMessage = e6.ReplyData.CodeDescriptionLocalized;
                                  RaiseReadAllValuesFinished();
                                }
                              }));
                            }
                            else
                            {
                              LastErrorCodeNumber = e5.ReplyData.CodeNumber;
                              LastErrorMessage = e5.ReplyData.CodeDescriptionLocalized;
                              RaiseReadAllValuesFinished();
                            }
                          }));
                        }
                        else
                        {
                          LastErrorCodeNumber = e4.ReplyData.CodeNumber;
                          LastErrorMessage = e4.ReplyData.CodeDescriptionLocalized;
                          RaiseReadAllValuesFinished();
                        }
                      }));
                    }
                    else
                    {
                      LastErrorCodeNumber = e3.ReplyData.CodeNumber;
                      LastErrorMessage = e3.ReplyData.CodeDescriptionLocalized;
                      RaiseReadAllValuesFinished();
                    }
                  }));
                }
                else
                {
                  LastErrorCodeNumber = e2.ReplyData.CodeNumber;
                  LastErrorMessage = e2.ReplyData.CodeDescriptionLocalized;
                  RaiseReadAllValuesFinished();
                }
              }));
            }
            else
            {
              LastErrorCodeNumber = e1.ReplyData.CodeNumber;
              LastErrorMessage = e1.ReplyData.CodeDescriptionLocalized;
              RaiseReadAllValuesFinished();
            }
          }));
        }));
        thread.Start();
      }
    }

    /// <summary>
    /// Does not stop a command already in flight; the flag takes effect at the next check in
    /// ReadTorqueValue, and ReadValuesFinished is still raised later by whichever branch ends the
    /// chain.
    /// </summary>
    public void AbortReadValues()
    {
      IsAborted = true;
    }

    /// <summary>
    /// Raises StateChanged only when the text changes; the handler is copied first so an
    /// unsubscribe between the null check and the call cannot leave it null.
    /// </summary>
    private void SetState(string value)
    {
      if (State != value)
      {
        State = value;

        EventHandler handler = StateChanged;
        if (handler != null)
          handler(this, new EventArgs());
      }
    }

    private void RaiseReadAllValuesFinished()
    {
      EventHandler handler = ReadValuesFinished;
      if (handler != null)
        handler(this, new EventArgs());
    }

    /// <summary>
    /// Runs the move list on a new thread and hands the reading to the handler titled "X1";
    /// StartReadValues ignores the title and knows each step by its nesting.
    /// </summary>
    private void ReadValueX1(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      // Starts with a "home" entry that goes through the event-waiting send; X2's list then begins
      // with the same move this one ends with.
      List<string> commands = new List<string>()
      {
        "home",
        "~als:axis:move 0,0,70000,20000,500000,125", 
        "~als:axis:move 0,0,50000,20000,500000,125"
      };

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        // param 0 becomes the argument of the torque query "mona:trq? 0".
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCount, 0, out value);
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("X1", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueX2(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      List<string> commands = new List<string>()
      {
        "~als:axis:move 0,0,50000,20000,500000,125", 
        "~als:axis:move 0,0,70000,20000,500000,125"
      };

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCount, 0, out value);
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("X2", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueZ1(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      // Same pattern as X1, with param 1 for the torque query.
      List<string> commands = new List<string>()
      {
        "home",
        "~als:axis:move 1,0,0,40000,400000,255", 
        "~als:axis:move 1,0,20500,40000,400000,255"
      };

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCount, 1, out value);
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("Z1", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueZ2(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      // Reverses the last two moves of Z1.
      List<string> commands = new List<string>()
      {
        "~als:axis:move 1,0,20500,40000,400000,255", 
        "~als:axis:move 1,0,0,40000,400000,255"
      };

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCount, 1, out value);
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("Z2", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueTheta1(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      List<string> commands = new List<string>();

      // Split(';') turns each string into separate commands, giving five moves in order: three
      // from this line and two from the next.
      commands.AddRange("~als:axis:move 0,0,70000,20000,500000,125;~als:axis:move 2,0,0,2000,250000,255;~als:axis:move 3,1,00,10000,250000,00".Split(';'));
      commands.AddRange("~als:axis:move 0,0,55000,20000,500000,125;~als:axis:move 2,0,6000,2000,250000,255".Split(';'));

      Thread thread = new Thread(new ThreadStart(() => {
        // Only Theta1 homes before its moves; it also clears errors afterwards, and both replies
        // are ignored.
        SendHomeCommand();
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCount, 2, out value);
        SendClearErrorCommand();
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("Theta1", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueTheta2(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      List<string> commands = new List<string>();
      // Three moves in all, the last returning to the position Theta1 started its Theta moves
      // from.
      commands.AddRange("~als:axis:move 0,0,70000,20000,500000,125;~als:axis:move 2,0,6000,2000,250000,255".Split(';'));
      commands.AddRange("~als:axis:move 2,0,0,2000,250000,255".Split(';'));

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCount, 2, out value);
        // Errors are cleared before the callback, as in Theta1.
        SendClearErrorCommand();
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("Theta2", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueGripper1(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      List<string> commands = new List<string>();
      // Four moves per pass, repeated five times, with param 3 for the torque query.
      commands.AddRange("~als:axis:move 0,0,50000,20000,500000,125;~als:axis:move 2,0,0,2000,250000,255;~als:axis:move 3,0,200,10000,250000,70".Split(';'));
      commands.AddRange("~als:axis:move 3,0,2000,10000,250000,120".Split(';'));

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCountGripper, 3, out value);
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("Gripper1", reply, value));
      }));
      thread.Start();
    }

    private void ReadValueGripper2(EventHandler<DeviceCommandEventArgs> eventHandler)
    {
      List<string> commands = new List<string>();
      // Two moves repeated five times, so up to 10 sends.
      commands.AddRange("~als:axis:move 3,0,2000,10000,250000,120".Split(';'));
      commands.AddRange("~als:axis:move 3,0,200,10000,250000,70".Split(';'));

      Thread thread = new Thread(new ThreadStart(() => {
        int value;
        LCReplyData reply = ReadTorqueValue(commands, commandRepeatCountGripper, 3, out value);
        if (eventHandler != null)
          eventHandler(this, new DeviceCommandEventArgs("Gripper2", reply, value));
      }));
      thread.Start();
    }

    /// <summary>
    /// Sends the commands in order for commandRepeatCount passes. If the last reply was accepted,
    /// it then queries torque for param and parses the result into value. value is int.MinValue
    /// whenever no number was read.
    /// </summary>
    private LCReplyData ReadTorqueValue(List<string> commands, int commandRepeatCount, int param, out int value)
    {
      // Each move waits for any of these events; SendCommand relabels a reply without event data
      // as a timeout.
      string[] eventsToWaitFor = new string[] { "34215", "34216", "34217" };
      LCReplyData reply = null;

      // An abort before the first command returns ReplyImpossible without touching the device.
      if (IsAborted)
      {
        value = int.MinValue;
        reply = new LCReplyData() { Type = LCReplyData.ReplyType.ReplyImpossible };
        return reply;
      }

      bool errorOccured = false;
      // Zero passes or an empty list leave reply null, which becomes ReplyImpossible below.
      for (int i = 0; i < commandRepeatCount; i++)
      {
        if (IsAborted || errorOccured)
          break;

        foreach (string command in commands)
        {
          if (IsAborted)
            break;

          reply = SendCommand(command, eventsToWaitFor);
          // A reply with no event data means no awaited event arrived; it counts as an error and
          // stops all passes.
          if (reply.IsAcceptedCommand == false || reply.AdditionalLabDeviceData == null)
          {
            errorOccured = true;
            break;
          }
          LCEventData eventData = reply.AdditionalLabDeviceData as LCEventData;
          // Event 34216 marks the reply as an exception and ends both loops, and the torque
          // query below is skipped because the reply is no longer accepted.
          if ((eventData != null) && (eventData.Code == "34216"))
          {
            reply.Type = LCReplyData.ReplyType.ReplyError;
            reply.Code = eventData.Code;
            reply.CodeNumber = eventData.CodeNumber;
            reply.CodeDescription = eventData.CodeDescription;
            reply.CodeDescriptionLocalized = eventData.CodeDescriptionLocalized;
            errorOccured = true;
            break;
          }
        }
      }

      // After an abort inside the loop, reply still holds the last accepted move reply, so the
      // torque query is sent anyway.
      if (reply != null && reply.IsAcceptedCommand)
      {
        reply = SendCommand(string.Format("mona:trq? {0}", param));
      }

      if (reply == null)
      {
        value = int.MinValue;
        reply = new LCReplyData() { Type = LCReplyData.ReplyType.ReplyImpossible };
      }
      else if (reply.IsAcceptedCommand == false)
      {
        value = int.MinValue;
      }
      else
      {
        // The reply must split into exactly two comma fields, and the second is the reading, e.g.
        // "3, 45" gives 45 while "45" alone gives int.MinValue; the query reply itself is
        // returned.
        string[] values = reply.Reply.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (values.Length != 2)
        {
          value = int.MinValue;
        }
        else
        {
          value = Convert.ToInt32(values[1].Trim());
        }
      }

      return reply;
    }

    /// <summary>
    /// With event codes it waits up to 10000 for one of them; without any it is a plain send, and
    /// with no device it returns a default LCReplyData.
    /// </summary>
    private LCReplyData SendCommand(string command, params string[] eventsToWaitFor)
    {
      int timeout = 10000;
      if (mosquitoDevice != null)
      {
        if (eventsToWaitFor == null || eventsToWaitFor.Length == 0)
        {
          return mosquitoDevice.DeviceDriver.Send(mosquitoDevice.Module, command);
        }
        else
        {
          LCReplyData reply = mosquitoDevice.DeviceDriver.SendAndWaitForEvent(mosquitoDevice.Module, command, timeout, false, eventsToWaitFor);
          // A reply with no event attached is relabelled as a timeout.
          if (reply.AdditionalLabDeviceData == null)
            reply.Type = LCReplyData.ReplyType.ReplyTimeout;
          return reply;
        }
      } else
        return new LCReplyData();
    }

    private LCReplyData SendHomeCommand()
    {
      // Waits for the same three events as the moves; callers ignore the reply.
      return SendCommand("HOME", "34215", "34216", "34217");
    }

    /// <summary>
    /// Skipped while the device has an internal error; the CLER reply is ignored.
    /// </summary>
    private void SendClearErrorCommand()
    {
      if (mosquitoDevice.HasInternalError() == false)
        SendCommand("CLER");
    }

    /// <summary>
    /// Each pair is Lower then Upper, and the two readings of each axis have opposite signs, e.g.
    /// X1 33..52 and X2 -52..-33.
    /// </summary>
    private void Initialize()
    {
      limits = new Dictionary<string, Limit>();
      limits.Add("X1", new Limit(33, 52));
      limits.Add("X2", new Limit(-52, -33));
      limits.Add("Z1", new Limit(-60, -32));
      limits.Add("Z2", new Limit(45, 75));
      limits.Add("Theta1", new Limit(18, 37));
      limits.Add("Theta2", new Limit(-37, -18));
      limits.Add("Gripper1", new Limit(-80, -40));
      limits.Add("Gripper2", new Limit(3, 30));

      IsAborted = false;
    }

    /// <summary>
    /// Passed to each read's callback; Value is int.MinValue whenever ReplyData was not accepted or
    /// the torque reply could not be parsed.
    /// </summary>
    public class DeviceCommandEventArgs : EventArgs
    {
      public string Title { get; private set; }
      public LCReplyData ReplyData { get; private set; }
      public int Value { get; private set; }

      public DeviceCommandEventArgs(string title, LCReplyData replyData, int value)
      {
        Title = title;
        ReplyData = replyData;
        Value = value;
      }
    }

    /// <summary>
    /// A plain pair of bounds; the constructor does not check that Lower is at most Upper.
    /// </summary>
    public class Limit
    {
      public int Lower { get; private set; }
      public int Upper { get; private set; }

      public Limit(int lower, int upper)
      {
        Lower = lower;
        Upper = upper;
      }
    }
  }
}
