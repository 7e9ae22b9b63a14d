/*
 * Blocks until a recorded device signal meets a caller-supplied test over its most recent window
 * of points, or until about TimeoutInSec + 5 seconds of polling have passed. Wait starts recording
 * the signal into a SignalContainer and sizes the window from the container's sample interval once
 * data appears. Every 100 ms it then hands the fixed X axis and the latest points to the
 * evaluation delegate. On success, the last or the average window value goes into the reply load.
 * A timeout or an exception becomes an error instead, and recording is stopped in every case.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Linq;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Threading
{
    /// <summary>
    /// This class waits until the signal data fulfils the given criterion given in the constructor. The criterion should be specified in terms
    /// of the last points. The return value configuration is optional: it can be the last value of the window or the achieved window average. 
    /// </summary>
    public class WaitSignalCharacteristic
    {
        public ICL_BaseDevice mModule { get; private set; }
        public int SignalID { get; private set; }
        public int WindowSizeInSeconds { get; private set; }
        public int TimeoutInSec { get; private set; }
        private CharacteristicEvaluationDelegate EvaluationMethod { get; set; }
        public ReturnValue ReturnValueConfig { get; private set; }

        public WaitSignalCharacteristic(ICL_BaseDevice module, int signalID, int windowSizeInSeconds, int timoutInSec,
            CharacteristicEvaluationDelegate eval)
            : this(module, signalID, windowSizeInSeconds, timoutInSec, ReturnValue.Last, eval)
        {
        }

        public WaitSignalCharacteristic(ICL_BaseDevice module, int signalID, int windowSizeInSeconds, int timeoutInSec,
            ReturnValue retValConfig, CharacteristicEvaluationDelegate eval)
        {
            mModule = module;
            SignalID = signalID;
            WindowSizeInSeconds = windowSizeInSeconds;
            TimeoutInSec = timeoutInSec;
            EvaluationMethod = eval;
            ReturnValueConfig = retValConfig;
        }

        public ICL_ReplyLoad<double> Wait()
        {
            var rsl = new ICL_ReplyLoad<double>();
            var signale = new SignalContainer();
            mModule.RecordSignal(SignalID, signale);
            double[] windowXData = null;
            double[] windowYData = null;
            int wSize = -1;
            // Ten 100 ms polls per second plus five spare seconds. Example: TimeoutInSec 60 gives
            // 650 polls, about 65 s of sleeping plus evaluation time.
            int maxcounter = (TimeoutInSec + 5) * 10;
            try
            {
                for (int i = 0; i < maxcounter; i++)
                {
                    if (signale.PointsY != null && signale.PointsY.Count() > 0)
                    {
                        if (wSize < 0)
                        {
                            // Computed once from the first data's interval in milliseconds and
                            // truncated. Example: 60 s at 500 ms gives 120 points, and 10 s at 300
                            // ms gives 33.
                            wSize = (int)(WindowSizeInSeconds / (signale.Interval / 1000.0d));//in points
                            windowXData = new double[wSize];
                            for (int j = 0; j < windowXData.Length; j++)
                            {
                                // X values are minutes from the window start. At 500 ms they run
                                // 0, 0.00833… up to 119 × 500 / 60000 ≈ 0.9917.
                                windowXData[j] = j * signale.Interval / 60000.0d;
                            }
                        }
                        // The newest points are fetched again on each poll; the delegate sees them
                        // only when at least one is present.
                        windowYData = signale.GetLastPoints(wSize);
                        if (windowYData.Count() > 0)
                        {
                            // An exception thrown by the delegate reaches the catch below and
                            // becomes error text.
                            if (EvaluationMethod(windowXData, windowYData))
                            {
                                if (ReturnValueConfig == ReturnValue.Last)
                                {
                                    rsl.SetReturnValue(windowYData.Last());
                                }
                                else//ReturnValue.Average
                                {
                                    rsl.SetReturnValue(windowYData.Average());
                                }
                                return rsl;
                            }
                        }
                    }
                    Thread.Sleep(100);
                }
                signale.PointsY?.Count();
                // Reached only when no poll satisfied the criterion.
                rsl.AddError(Strings.ErrTimeoutWaitingSignalCharacteristic);
            }
            catch (Exception ex)
            {
                rsl.AddError(ex.ToString());
            }
            finally
            {
                // Recording stops whether the wait succeeded, timed out or threw.
                signale.Recording = false;
                signale = null;
            }
            return rsl;
        }

        #region nested enums/delegates

        public enum ReturnValue
        {
            Last, Average
        }

        public delegate bool CharacteristicEvaluationDelegate(double[] windowXdata, double[] windowYData);

        #endregion
    }
}
