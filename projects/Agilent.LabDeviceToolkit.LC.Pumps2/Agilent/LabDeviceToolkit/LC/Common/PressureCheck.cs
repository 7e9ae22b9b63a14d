using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Common
{
    /// <summary>
    /// What a pump leak measurement at constant pressure reads: the target pressure and the
    /// numbers of the pressure and flow signals on the raw data channel (with the factors that turn
    /// their raw points into bar and µl/min), how long the pressure must stay within the allowed
    /// deviation before the flow is recorded, how long the flow is recorded and when to give up.
    /// </summary>
    public class PressureCheckParameters
    {
        public PressureCheckParameters(double pressure, int pressureSignalNumber, int flowSignalNumber)
        {
            Pressure = pressure;
            PressureSignalNumber = pressureSignalNumber;
            FlowSignalNumber = flowSignalNumber;
            PressureScale = 1;
            FlowScale = 1;
        }

        public double Pressure { get; set; }
        public int PressureSignalNumber { get; set; }
        public int FlowSignalNumber { get; set; }
        /// <summary>Milliseconds of flow data to record.</summary>
        public int MeasurementTime { get; set; }
        /// <summary>Milliseconds the pressure must stay within MaxPressureDeviation before recording.</summary>
        public int MinTimeForConstPressure { get; set; }
        /// <summary>Bar the pressure may move while it counts as constant.</summary>
        public double MaxPressureDeviation { get; set; }
        /// <summary>The flow that builds up the pressure.</summary>
        public double WorkingFlow { get; set; }
        /// <summary>Milliseconds after which the measurement gives up.</summary>
        public int MeasurementTimeOut { get; set; }
        public double PressureScale { get; set; }
        public double FlowScale { get; set; }
        /// <summary>The raw data channel the signals come on (e.g. RDSIGMON).</summary>
        public string RawDataCU_Name { get; set; }
        /// <summary>The command that configures the raw data channel.</summary>
        public string RawDataConfiguration { get; set; }
        /// <summary>The keep-pressure command, {0} the pressure, {1} the flow.</summary>
        public string KeepPressureConfiguration { get; set; }
    }

    /// <summary>
    /// Records the flow a pump needs to keep its pressure (the leak flow) from the signals the
    /// pump sends on its raw data channel: it waits until the pressure has stayed constant for the
    /// time asked for, then records the flow for the measurement time.
    /// </summary>
    public class PressureCheck : IDisposable
    {
        public PressureCheckParameters _Parameters;

        private readonly LCBase mTest;
        private readonly LC1100Module mPump;
        private readonly object mLock = new object();
        private readonly List<KeyValuePair<DateTime, double>> mPressures = new List<KeyValuePair<DateTime, double>>();
        private readonly List<double> mFlows = new List<double>();
        private DateTime mRecordFrom = DateTime.MaxValue;
        private bool mDisposed;

        public PressureCheck(LCBase test, LC1100Module pump, PressureCheckParameters parameters)
        {
            mTest = test;
            mPump = pump;
            _Parameters = parameters;
            mTest.OnSignalData += OnSignalData;
        }

        /// <summary>
        /// Waits for constant pressure, records the flow for the measurement time and returns it;
        /// throws when the measurement times out or the test stops.
        /// </summary>
        public List<double> AcquireFlowDataBlockingMode()
        {
            DateTime timeout = DateTime.Now.AddMilliseconds(_Parameters.MeasurementTimeOut > 0 ? _Parameters.MeasurementTimeOut : int.MaxValue / 2);
            while (true)
            {
                lock (mLock)
                {
                    if (mRecordFrom == DateTime.MaxValue && IsPressureConstant())
                    {
                        mRecordFrom = DateTime.Now;
                        mFlows.Clear();
                    }
                    if (mRecordFrom != DateTime.MaxValue && (DateTime.Now - mRecordFrom).TotalMilliseconds >= _Parameters.MeasurementTime && mFlows.Count > 0)
                        return new List<double>(mFlows);
                }
                if (DateTime.Now > timeout)
                    throw new TimeoutException("No constant pressure and flow within the measurement time-out");
                if (mDisposed || !mTest.TestAutomation.IsRunning)
                    throw new OperationCanceledException();
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            mDisposed = true;
            mTest.OnSignalData -= OnSignalData;
        }

        private bool IsPressureConstant()
        {
            if (mPressures.Count == 0)
                return false;
            DateTime since = DateTime.Now.AddMilliseconds(-_Parameters.MinTimeForConstPressure);
            if (mPressures[0].Key > since)
                return false;
            double[] window = mPressures.Where(p => p.Key >= since).Select(p => p.Value).ToArray();
            return window.Length > 0 && window.Max() - window.Min() <= _Parameters.MaxPressureDeviation;
        }

        private void OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData data = e.Data as LCSignalData;
            if (data == null || data.ModuleUniqueIdentifier != mPump.ModuleUniqueIdentifier || data.DataPoints.Count == 0)
                return;
            lock (mLock)
            {
                if (data.SignalID == _Parameters.PressureSignalNumber)
                {
                    foreach (long point in data.DataPoints)
                        mPressures.Add(new KeyValuePair<DateTime, double>(DateTime.Now, point * _Parameters.PressureScale));
                }
                else if (data.SignalID == _Parameters.FlowSignalNumber && mRecordFrom != DateTime.MaxValue)
                {
                    foreach (long point in data.DataPoints)
                        mFlows.Add(point * _Parameters.FlowScale);
                }
            }
        }
    }
}
