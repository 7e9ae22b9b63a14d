/*
 * Blocks the calling thread while polling a SignalContainer's pressure points every 100 ms.
 * WaitForPressure returns once any point that arrived after the call reaches a threshold, and
 * throws after the timeout. WaitForConstantPressure returns true once the recent window of points
 * lies within a deviation band around a baseline. It throws early when a new point leaves the
 * wider spike band first, and throws on timeout. Baseline, spike and deviation are kept in fields,
 * so each call overwrites MaxPressure.
 */
using System;
using System.Threading;
using System.Diagnostics;
using Console = System.Console;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
  public class WaitPressure
  {
    private double _MaxPressure;
    private double _MaxPressureSpike;
    private double _MaxPresDeviation;
    private SignalContainer _PressureSignal;

    public WaitPressure(SignalContainer pressureSignal, double maxPressure)
    {
      this._PressureSignal = pressureSignal;
      this._MaxPressure = maxPressure;
    }

    public double MaxPressure
    {
      get => this._MaxPressure;
      internal set => this._MaxPressure = value;
    }

    /// <summary>
    /// Tests the slotLength points just before the newest one, which is excluded, against aim ±
    /// rangeCheck. With 10 points and slotLength 3, indices 6 to 8 are tested. Too few points
    /// returns false, and slotLength 0 returns true for any non-empty array.
    /// </summary>
    private bool CheckPressure(double[] anyValues, int slotLength, double aim, double rangeCheck)
    {
      if (anyValues == null || anyValues.Length < 1 || slotLength > anyValues.Length - 1)
        return false;
      for (int index = anyValues.Length - 1 - slotLength; index < anyValues.Length - 1; ++index)
      {
        if (anyValues[index] > aim + rangeCheck || anyValues[index] < aim - rangeCheck)
          return false;
      }
      return true;
    }

    /// <summary>
    /// An empty array yields double.MinValue here and double.MaxValue in MinArray, but callers pass
    /// only non-empty arrays.
    /// </summary>
    private double MaxArray(double[] values)
    {
      double max = double.MinValue;
      foreach (double testMe in values)
        max = testMe > max ? testMe : max;
      return max;
    }

    private double MinArray(double[] values)
    {
      double min = double.MaxValue;
      foreach (double testMe in values)
        min = testMe < min ? testMe : min;
      return min;
    }

    public void WaitForPressure(int timeoutInSec) => this.WaitForPressure(this._MaxPressure, timeoutInSec);

    public void WaitForPressure(double maxPres, int timeoutInSec)
    {
      int length = this._PressureSignal.PointsY.Length;
      // Each pass sleeps 100 ms, so a timeout of 10 allows 150 passes, about 15 s plus polling
      // time.
      int loopCount = (timeoutInSec + 5) * 10;
      for (int loop = 0; loop < loopCount; ++loop)
      {
        // Only points added since the call began are examined, and all of them are rechecked on
        // every pass.
        int newPointCount = this._PressureSignal.PointsY.Length - length;
        foreach (double point in this._PressureSignal.GetLastPoints(newPointCount))
        {
          if (point >= maxPres)
            return;
        }
        Thread.Sleep(100);
      }
      throw new Exception(Strings.ErrPressureNotReached);
    }

    public bool WaitForConstantPressure(double maxPresSpike, double maxPresDeviation, int checkTime, int timeoutInSec)
    {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();
      bool result = this.WaitForConstantPressure(this._MaxPressure, maxPresSpike, maxPresDeviation, checkTime, timeoutInSec);
      stopwatch.Stop();
      Console.WriteLine(string.Format("WaitForConstantPressure: Eval Time: {0}s ended after {1}s with result {2}", checkTime, stopwatch.ElapsedMilliseconds / 1000.0, result));
      return result;
    }

    public bool WaitForConstantPressure(
      double presBaseline,
      double maxPresSpike,
      double maxPresDeviation,
      int checkTime,
      int timeoutInSec)
    {
      // Overwrites MaxPressure, so a later WaitForPressure(int) call uses this baseline.
      this._MaxPressure = presBaseline;
      this._MaxPressureSpike = maxPresSpike;
      this._MaxPresDeviation = maxPresDeviation;
      int length = this._PressureSignal.PointsY.Length;
      int loopCount = timeoutInSec * 10;
      for (int index = 0; index < loopCount; ++index)
      {
        // Window size in points: checkTime 5 with Interval 200 gives 5 × (1000 / 200) = 25.
        int slotLength = (int) (checkTime * (1000.0 / this._PressureSignal.Interval));
        bool constantPressure = this.CheckPressure(this._PressureSignal.PointsY, slotLength, this._MaxPressure, this._MaxPresDeviation);
        int newPointCount = this._PressureSignal.PointsY.Length - length;
        double[] lastPoints = this._PressureSignal.GetLastPoints(newPointCount);
        if (lastPoints.Length != 0)
        {
          double maxValue = this.MaxArray(lastPoints);
          double minValue = this.MinArray(lastPoints);
          bool spike = maxValue > this._MaxPressure + this._MaxPressureSpike || minValue < this._MaxPressure - this._MaxPressureSpike;
          // This equals spike && !constantPressure. Spikes are measured over all points since the
          // call began, so one past spike throws on every later pass that is not yet constant.
          if ((spike | constantPressure) && !constantPressure)
            throw new Exception(Strings.ErrPressureSpike);
        }
        if (constantPressure)
          return true;
        Thread.Sleep(100);
      }
      // The method therefore only returns true or throws.
      throw new Exception(Strings.ErrPressureRipple);
    }
  }
}
