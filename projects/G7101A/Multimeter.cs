/*
 * Abstract base for instrument readers: subclasses supply opening and closing the channel,
 * configuration, start and stop, and the timer handler, while the base holds the shared state and
 * passes results on. The constructor builds a 1000 ms System.Timers.Timer, not yet started, whose
 * Elapsed event goes to the subclass's _RaiseEventTimer_Elapsed. Subclasses hand readings to
 * DataReceived, which raises DataReceivedEvent with the points, the interval and an instrument ID.
 * Error texts collect in a list that holds no duplicates and are read back through QueryErrors.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using G7101A.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace G7101A
{
  internal abstract class Multimeter
  {
    // Frequency count output is not always 100% accurate.
    // For example, if a 10 ms gate is specified,
    // the actual gate time may be a little shorter or longer
    // than 10 ms. This means the accuracy of the result
    // shown in the Interval Count field is slightly compromised.
    protected const double _IntervalCorrectionFactor = 1.00247; // Experimentally found
    protected double _TimeCounter;
    protected int _NoOfValues;
    protected List<string> _ErrorMessage;
    protected string _IDString;
    protected List<double> _DataPoints;
    protected bool _MeasureInProgress = false;
    protected System.Timers.Timer _RaiseEventTimer;
    protected string _Address;

    public abstract bool StartMeasurement(int IntervalGetData);
    public abstract void StopMeasurement();
    public abstract bool OpenChannel(int Interval, string DeviceID);
    protected abstract void _RaiseEventTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e);
    public abstract bool ConfigInstrument(String[] Commands);
    public abstract void CloseChannel();

    public String IDString { get { return _IDString; } }

    public class DataReceivedEventArgs : EventArgs
    {
      private double[] _Points;
      private double _Interval;
      private String _InstrumentID;

      public DataReceivedEventArgs(double[] DataPoints, double ActInterval, String ActIDString)
      {
        _Points = DataPoints;
        _Interval = ActInterval;
        _InstrumentID = ActIDString;
      }

      public double[] Data => _Points;
      public double Interval => _Interval;
      public String InstrumentID => _InstrumentID;
    }

    public delegate void DateReceivedEventHandler(object sender, DataReceivedEventArgs e);
    public event DateReceivedEventHandler DataReceivedEvent;

    public Multimeter(string address)
    {
      _Address = address;
      // Period is 1000 ms, and Elapsed runs on a thread-pool thread because no SynchronizingObject
      // is set, so subclass handlers must not assume the UI thread.
      _RaiseEventTimer = new System.Timers.Timer(1000);
      _RaiseEventTimer.Elapsed += _RaiseEventTimer_Elapsed;
      _DataPoints = new List<double>();
      _ErrorMessage = new List<string>();

      _MeasureInProgress = false;
      _IDString = "";
      _TimeCounter = 0;
      _NoOfValues = 0;
    }

    /// <summary>
    /// Wraps the three values in DataReceivedEventArgs and invokes the event synchronously on the
    /// caller's thread, so subscribers run before this returns.
    /// </summary>
    protected void DataReceived(double[] DataPoints, double ActInterval, String ActIDString)
    {
      DataReceivedEvent(this, new DataReceivedEventArgs(DataPoints, ActInterval, ActIDString));
    }

    protected void LogError(string NewError)
    {
      // List.Contains compares strings ordinally and case-sensitively, so "Timeout" and "timeout"
      // are both kept.
      if (_ErrorMessage.Contains(NewError))
        return;

      _ErrorMessage.Add(NewError);
    }

    public List<string> QueryErrors()
    {
      // Returns the live list itself, so anything a caller removes or adds changes the errors this
      // object holds.
      return _ErrorMessage;
    }
  }
}
