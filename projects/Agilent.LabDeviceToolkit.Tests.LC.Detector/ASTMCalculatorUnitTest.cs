/*
 * Drives two ASTMCalculator instances with a synthetic detector signal and logs the noise and
 * drift results they report into two result tables. TestAutomation_StartingInternal must run
 * before StartDriftNoiseSignal. It creates or reuses the calculators, resets them, wires their
 * events, records their settings and computes the sample counts the generator needs. Each timer
 * tick then builds a batch of samples, a linear ramp plus uniform random noise, appends it to the
 * Signal trace and passes the same array to both calculators. Calculator A keeps its own settings
 * while B gets fixed windows, so the two tables compare settings on identical input.
 */
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Command;
using Agilent.LabDeviceToolkit.Tests.LC;
using Agilent.LabDeviceToolkit.Tests.LC.Common;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.Properties;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.Property;
using Agilent.LabDeviceToolkit.Tests.LC.Common.Properties;
using Agilent.LabDeviceToolkit.Tests.LC.Property;
using System.Threading;
using System.Timers;
using Agilent.LabDeviceToolkit.Analysis;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    class ASTMCalculatorUnitTest : DetectorTests
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ASTMCalculatorUnitTest()
            : base()
        {
            EPTrace.Method();
        }

        #region Test Control Variables
        /// <summary>
        /// Samples per second of signal; with tickFrequency it sets itemsPerTick, and over one hour
        /// it sets totalItems.
        /// </summary>
        private double dataFrequency = 1.0; // in Hz
        private double tickFrequency = 1.0; // could be between 0.2 and 10 in Hz
        /// <summary>
        /// Scale of the added noise: GetNextNoise returns values from -targetNoise up to just under
        /// +targetNoise, e.g. -0.001 to 0.00099999 at 0.001.
        /// </summary>
        private double targetNoise = 0.001; // true peak-to-peak noise
        /// <summary>
        /// Total rise of the ramp across totalItems samples; at the defaults sample 1800 of 3600
        /// sits at 30.
        /// </summary>
        private double targetDrift = 60.0; // full scale output in 1 hour
        #endregion
        #region Private Local Variables
        private List<ASTMCalculator> mASTMEvaluationList = new List<ASTMCalculator>();
        private Random random = new Random();
        private Xml.TABLE tableA = null;
        /// <summary>
        /// Last row written to tableA and when it was written, passed by ref so AddRow and
        /// AddUpdateRow keep separate state for each table; the B fields do the same for tableB.
        /// </summary>
        private Agilent.LabDeviceToolkit.Xml.ROW lastRowAddedA = null;
        private DateTime lastRowAddedTimeA = DateTime.MinValue;

        private Xml.TABLE tableB = null;
        private Agilent.LabDeviceToolkit.Xml.ROW lastRowAddedB = null;
        private DateTime lastRowAddedTimeB = DateTime.MinValue;

        /// <summary>
        /// Both counts are computed at test start. itemsPerTick is truncated, so 1 Hz data at a 0.2
        /// Hz tick gives 5 samples per tick, while a 10 Hz tick gives 0.
        /// </summary>
        private int itemsPerTick = 0;
        private int totalItems = 0;
        private DateTime signalStartTime = DateTime.MinValue;
        /// <summary>
        /// Running sample index across ticks and the x of the ramp; it is reset at each start so
        /// the ramp begins at zero.
        /// </summary>
        private int dataCount = 0;
        private int tickCount = 0;
        private System.Timers.Timer mTimer = null;
        #endregion
        #region Private Methods
        public void StartDriftNoiseSignal()
        {
            // Interval is in milliseconds: 1 Hz gives 1000 ms, 10 Hz gives 100 ms. Elapsed is
            // raised on a thread-pool thread, so calculator events and table writes happen off the
            // caller's thread.
            mTimer = new System.Timers.Timer(1000 / tickFrequency);
            mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
            signalStartTime = DateTime.Now;
            mTimer.Start();
        }

        public void StopDriftNoiseSignal()
        {
            // Needs StartDriftNoiseSignal to have created mTimer first.
            mTimer.Stop();
        }

        protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
        {
            base.TestAutomation_StartingInternal(sender, e);

            // The list is built only on the first start; later starts reuse the same two
            // calculators and reset them with InitRun.
            if (mASTMEvaluationList == null)
            {
                mASTMEvaluationList = new List<ASTMCalculator>();
            }
            if (mASTMEvaluationList.Count == 0)
            {
                mASTMEvaluationList.Add(new ASTMCalculator());
                mASTMEvaluationList.Add(new ASTMCalculator());
            }

            ASTMCalculator mTestDriftNoise = mASTMEvaluationList[0];
            mTestDriftNoise.InitRun();
            // Removing before adding keeps one subscription per handler when a later start reuses
            // the calculator; removing a handler that is not attached does nothing.
            mTestDriftNoise.NewNoiseCalculation -= new ASTMCalculator.NewNoiseCalculationEventHandler(NoiseValueAReceived);
            mTestDriftNoise.NewDriftCalculation -= new ASTMCalculator.NewDriftCalculationEventHandler(DriftValueAReceived);
            mTestDriftNoise.NewNoiseCalculation += new ASTMCalculator.NewNoiseCalculationEventHandler(NoiseValueAReceived);
            mTestDriftNoise.NewDriftCalculation += new ASTMCalculator.NewDriftCalculationEventHandler(DriftValueAReceived);

            ASTMCalculatorUnitTestData data = new ASTMCalculatorUnitTestData(this.PluginData);
            // Records calculator A's own settings so its table can be read against them.
            data.ResultValues.AnalysisDataWindowA.Value = mTestDriftNoise.AnalysisDataWindow;
            data.ResultValues.TimeIntervalA.Value = mTestDriftNoise.TimeInterval;
            data.ResultValues.NoiseDataWindowSizeA.Value = mTestDriftNoise.NoiseDataWindowSize;
            data.ResultValues.DriftDataWindowSizeA.Value = mTestDriftNoise.DriftDataWindowSize;
            tableA = data.Tables.ResultTable1.TestXmlItem;

            mTestDriftNoise = mASTMEvaluationList[1];
            mTestDriftNoise.InitRun();
            // B gets fixed settings, recorded below so the two result tables can be compared.
            mTestDriftNoise.AnalysisDataWindow = 30;
            mTestDriftNoise.TimeInterval = 0.027;
            mTestDriftNoise.NoiseDataWindowSize = 15;
            mTestDriftNoise.DriftDataWindowSize = 15;
            mTestDriftNoise.NewNoiseCalculation -= new ASTMCalculator.NewNoiseCalculationEventHandler(NoiseValueBReceived);
            mTestDriftNoise.NewDriftCalculation -= new ASTMCalculator.NewDriftCalculationEventHandler(DriftValueBReceived);
            mTestDriftNoise.NewNoiseCalculation += new ASTMCalculator.NewNoiseCalculationEventHandler(NoiseValueBReceived);
            mTestDriftNoise.NewDriftCalculation += new ASTMCalculator.NewDriftCalculationEventHandler(DriftValueBReceived);

            data.ResultValues.AnalysisDataWindowB.Value = mTestDriftNoise.AnalysisDataWindow;
            data.ResultValues.TimeIntervalB.Value = mTestDriftNoise.TimeInterval;
            data.ResultValues.NoiseDataWindowSizeB.Value = mTestDriftNoise.NoiseDataWindowSize;
            data.ResultValues.DriftDataWindowSizeB.Value = mTestDriftNoise.DriftDataWindowSize;
            tableB = data.Tables.ResultTable2.TestXmlItem;


            signalStartTime = DateTime.MinValue;
            dataCount = 0;
            tickCount = 0;
            // One hour of samples: 1 Hz gives 3600, so GetYValue reaches targetDrift after an hour
            // of data.
            totalItems = (int)(dataFrequency * 60 * 60);
            itemsPerTick = (int)(dataFrequency / tickFrequency);

            AddLogLine("Started", Xml.LOG_CATEGORY.LogMessage);
        }


        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            tickCount++;

            double[] values = GetNextData();
            ASTMCalculatorUnitTestData data = new ASTMCalculatorUnitTestData(this.PluginData);
            data.Signals.Signal.AddYValues(values);

            // The calculators exist only after the starting method has run; before that, ticks
            // still generate and plot data but nothing is analysed.
            if (mASTMEvaluationList != null && mASTMEvaluationList.Count > 1)
            {
                mASTMEvaluationList[0].AddData(values);
                mASTMEvaluationList[1].AddData(values);
            }
        }

        /// <summary>
        /// Writes a new row of timestamp, noise and drift, where a null value leaves that cell
        /// empty. The time and row go back through the refs for AddUpdateRow's next check.
        /// </summary>
        private void AddRow(Agilent.LabDeviceToolkit.Xml.TABLE table, ref DateTime lastRowAddedTime, ref Agilent.LabDeviceToolkit.Xml.ROW lastRowAdded, string noise, string drift)
        {
            List<string> values = new List<string>();
            lastRowAddedTime = DateTime.Now;
            values.Add(lastRowAddedTime.ToString());
            if (noise != null)
            {
                values.Add(noise);
            }
            else
            {
                values.Add(null);
            }
            if (drift != null)
            {
                values.Add(drift);
            }
            else
            {
                values.Add(null);
            }
            lastRowAdded = table.AddRow(values);
        }

        private double[] GetNextData()
        {
            // Sets the start time on the first batch after it has been reset to MinValue.
            if (signalStartTime == DateTime.MinValue)
            {
                signalStartTime = DateTime.Now;
            }
            return GetNoisyValues(itemsPerTick);
        }

        private double[] GetNoisyValues(int x)
        {
            double[] values = new double[x];
            for (int i = 0; i < x; i++)
            {
                // dataCount carries over between calls, so consecutive batches continue the ramp
                // instead of restarting it.
                values[i] = GetNoisyValue(dataCount);
                dataCount++;
            }

            return values;
        }

        private double GetNoisyValue(int x)
        {
            return GetYValue(x) + GetNextNoise();
        }

        private double GetYValue(int x)
        {
            // Example: x 900 of 3600 with targetDrift 60 gives 15.
            return (double)x / totalItems * targetDrift;
        }

        private double GetNextNoise()
        {
            // The upper bound of Next is exclusive, so the result stops just below +targetNoise.
            return ((random.Next(-100000, 100000)) * targetNoise / 100000);
        }

        /// <summary>
        /// Adds a new row when no row has been written yet or more than a second has passed;
        /// otherwise it tries to fill the previous row. Both flags are true when the matching cell
        /// of the last row is still empty.
        /// </summary>
        private void AddUpdateRow(Agilent.LabDeviceToolkit.Xml.TABLE table, ref DateTime lastRowAddedTime, ref Agilent.LabDeviceToolkit.Xml.ROW lastRowAdded, string noise, string drift)
        {
            TimeSpan timeSinceLastRow = TimeSpan.MaxValue;
            if (lastRowAddedTime != DateTime.MinValue)
            {
                timeSinceLastRow = DateTime.Now - lastRowAddedTime;
            }
            if (timeSinceLastRow.TotalSeconds > 1)
            {
                AddRow(table, ref lastRowAddedTime, ref lastRowAdded, noise, drift);
                return;
            }
            else
            {
                bool noiseUsed = false;
                bool driftUsed = false;
                if (lastRowAdded != null && lastRowAdded.CELL.Length > 1)
                {
                    noiseUsed = string.IsNullOrEmpty(lastRowAdded.CELL[1].CELLVAL);
                    driftUsed = string.IsNullOrEmpty(lastRowAdded.CELL[2].CELLVAL);
                }
                // A value whose cell in the last row is already filled forces a new row. For
                // example, a drift arriving 0.5 s after a noise-only row finds cell 2 empty and is
                // written into that row.
                if ((noise != null && !noiseUsed) || (drift != null && !driftUsed))
                {
                    AddRow(table, ref lastRowAddedTime, ref lastRowAdded, noise, drift);
                    return;
                }
                if (noise != null)
                {
                    lastRowAdded.CELL[1].CELLVAL = noise;
                }
                if (drift != null)
                {
                    lastRowAdded.CELL[2].CELLVAL = drift;
                }
            }
        }

        /// <summary>
        /// Each handler writes a row with only its own column filled, so noise and drift results
        /// land on separate rows of that calculator's table.
        /// </summary>
        private void NoiseValueAReceived(double noiseValue)
        {
            AddRow(tableA, ref lastRowAddedTimeA, ref lastRowAddedA, noiseValue.ToString(), null);
        }

        private void DriftValueAReceived(double driftValue)
        {
            AddRow(tableA, ref lastRowAddedTimeA, ref lastRowAddedA, null, driftValue.ToString());
        }
        private void NoiseValueBReceived(double noiseValue)
        {
            AddRow(tableB, ref lastRowAddedTimeB, ref lastRowAddedB, noiseValue.ToString(), null);
        }

        private void DriftValueBReceived(double driftValue)
        {
            AddRow(tableB, ref lastRowAddedTimeB, ref lastRowAddedB, null, driftValue.ToString());
        }
        #endregion
    }
}
