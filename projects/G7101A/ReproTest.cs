/*
 * Runs a repeatability test on a CE module and its detector. The Initialize step prepares both
 * instruments and opens the detector's raw signal channel, and each Analysis step then starts one
 * run. Instrument events drive progress: injection-finished creates a signal and opens a gate for
 * detector records, postconditioning-started closes it, and the CE module's ES 00111 event
 * triggers peak evaluation and the next step. From the second run on, the relative standard
 * deviations of peak area and migration time are recomputed, and at the EvaluateResult step they
 * decide pass or fail. The finish handler writes the peak rows and stops monitoring.
 */
#pragma warning disable 108

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.TMFramework.InstrumentIO;
using Math = Agilent.LabDeviceToolkit.Analysis.Math;

namespace G7101A
{
    public class ReproTest : G7101AFinalTestBaseClass
    {
        #region Fields

        /// <summary>
        /// Bounds each analysis run. Its interval comes from the TestTimeOut value at Initialize,
        /// and StartAnalysis starts it. The ES 00111 event and the finish handler stop it, and if
        /// it expires the test is aborted.
        /// </summary>
        private System.Timers.Timer _TimeOutTimer;

        /// <summary>
        /// Holds one signal per analysis run, indexed by procedure step index minus one. It is
        /// created on first use in CreateSignal and set back to null at Initialize.
        /// </summary>
        private SIGNALCOLLECTION _SigColReproTest;
        /// <summary>
        /// These event parameters are written into the COSY lists at Initialize, so each list
        /// reports its start and finish as EV 300 events with these values. OnEvent switches on the
        /// method values, and SendWaitEvent waits for the two preparation-finished values.
        /// </summary>
        private const string _PrepCEStartedEVParam = "3201";
        private const string _PrepCEFinishedEVParam = "3299";

        private const string _PrepDADStartedEVParam = "3202";
        private const string _PrepDADFinishedEVParam = "3298";

        private const string _PrecondStartedEVParam = "201";
        private const string _PrecondFinishedEVParam = "299";

        private const string _InjectStartedEVParam = "301";
        private const string _InjectFinishedEVParam = "399";

        private const string _PostcondStartedEVParam = "401";
        private const string _PostcondFinishedEVParam = "499";

        /// <summary>
        /// Gate for detector records. It is set at injection finished and cleared at
        /// postconditioning started, so only data recorded during the analysis is stored.
        /// </summary>
        private Boolean _EvaluateSignal;
        /// <summary>
        /// Set by a MonitorStart record; sample records that arrive before it are ignored.
        /// </summary>
        private Boolean _MonitorStartRecordReceived;
        /// <summary>
        /// Counts sample records since MonitorStart so that the first few are skipped; it is reset
        /// to -1 for each run.
        /// </summary>
        private Int32 _RecordCounter;

        /// <summary>
        /// Holds one value per evaluated run: the corrected area divided by the peak position in
        /// samples. For example, an area of 50 at index 200 gives 0.25. The spread of these values
        /// gives the area RSD.
        /// </summary>
        private List<double> _CorrectedPeakArea;
        /// <summary>
        /// Holds the peak position times the X step for each evaluated run, used for the migration
        /// time RSD.
        /// </summary>
        private List<double> _MigrationTime;

        private TABLE _peakTable;

        /// <summary>
        /// Collects rows built by CalculateAndStorePeakData; they are only added to the result
        /// table by the finish handler.
        /// </summary>
        private List<List<String>> _TableRows;

        /// <summary>
        /// Result entries created with the value n.a. at Initialize, then overwritten with percent
        /// values and validity by each EvaluateResult call.
        /// </summary>
        private NAMEDVALUE _rsdPeakArea;
        private NAMEDVALUE _rsdMigrationTime;
        #endregion

        /// <summary>
        /// Only wires handlers and creates the timer and lists. The procedure step handler is
        /// attached later, when automation initializes.
        /// </summary>
        public ReproTest()
        {
            IsTest = true;

            TestAutomation.Finished += TestAutomation_Finished;
            Automation.Initializing += Automation_Initializing;

            OnEvent += ReproPreInjection_OnEvent;

            OnSignalData += ReproPreInjection_OnSignalData;

            _TimeOutTimer = new System.Timers.Timer();
            _TimeOutTimer.Elapsed += _TimeOutTimer_Elapsed;

            _CorrectedPeakArea = new List<double>();
            _MigrationTime = new List<double>();
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        protected override void Start()
        {
            // Clearing the table reference and its rows makes each start create a fresh peak
            // table with only this run's peaks.
            _peakTable = null;
            _TableRows = null;
            StartTestProgressTimer();

            // Cassette temperature control and analysis enabling are sent before the procedure
            // runs; StartAnalysis repeats the enable command before each run.
            Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");
            Instrument.SendCommand(CEModule, "CassetteTemperature 20");
            Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
            Instrument.SendCommand(CEModule, "voltage_rampup 3");
        }

        /// <summary>
        /// Writes the collected peak rows before anything else, so every row gathered so far
        /// reaches the result before the instrument is shut down.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            CreateTableAndWriteEntries();

            Debug.WriteLine("TestAutomation_Finished started");
            _TimeOutTimer.Stop();
            // ABRT stops any running analysis, and then both preparation lists are stopped.
            Instrument.SendCommand(CEModule, "ABRT");

            Instrument.SendCommand(CEModule, "COSY:STOP 3201");
            Instrument.SendCommand(DetectorModule, "Cosy:stop 3202");

            // Turns off the detector's signal monitor, removes the channel setup and closes the
            // raw data channel opened at Initialize.
            Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(DetectorModule, "RDSIGMON");

            CalculateAndSetTestProgress(true);
            Debug.WriteLine("TestAutomation_Finished done");
        }

        /// <summary>
        /// Handles instrument events. EV 300 events carry the parameters placed in the COSY lists
        /// and report progress. The ES 00111 event from the CE module is taken as the end of a run.
        /// </summary>
        private void ReproPreInjection_OnEvent(object sender, ComponentDataEventArgs e)
        {
            var Data = e.Data as LCEventData;

            // Events that arrive while no test is running are ignored.
            if (!TestAutomation.IsRunning) return;

            if (Data.EventType.ToUpper() == "EV" && Data.CodeNumber == 300)
            {
                switch (Data.Param)
                {
                    case _PrecondStartedEVParam:
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Preconditioning started");
                        break;

                    case _PrecondFinishedEVParam:
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Preconditioning finished");
                        break;

                    case _InjectStartedEVParam:
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Injection started");
                        break;

                    case _InjectFinishedEVParam:
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Injection finished.");
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Analysis started.");

                        // Step index minus one is the signal index, so Analysis_0 at step 1 fills
                        // signal 0. Resetting the MonitorStart flag and the counter makes each run
                        // skip its first records again.
                        CreateSignal(Procedure.CurrentStepIndex - 1);

                        _MonitorStartRecordReceived = false;
                        _RecordCounter = -1;
                        _EvaluateSignal = true;
                        break;

                    case _PostcondStartedEVParam:
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Analysis finished.");
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Postconditioning started");
                        // Closing the gate here keeps postconditioning data out of the run's
                        // signal.
                        _EvaluateSignal = false;
                        _MonitorStartRecordReceived = false;
                        _RecordCounter = -1;
                        break;

                    case _PostcondFinishedEVParam:
                        SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Postconditioning finished");
                        break;
                }
                // EV 300 events never reach the end-of-run check below.
                return;
            }

            // Requiring step 1 or later keeps this from firing during Initialize, when there is no
            // signal to evaluate. The timer is stopped before evaluation so it cannot fire during
            // it, and PerformNextStep then starts the next run or EvaluateResult.
            if (Procedure.CurrentStepIndex >= 1 && Data.EventType.ToUpper() == "ES" && Data.Code == "00111" && Data.ModuleType == CEModule.ModuleType)
            {
                _TimeOutTimer.Stop();
                CalculateAndStorePeakData(_SigColReproTest.SIGNALS[Procedure.CurrentStepIndex - 1]);

                Procedure.PerformNextStep();
            }
        }

        /// <summary>
        /// Appends detector samples to the current run's signal while the gate is open.
        /// </summary>
        private void ReproPreInjection_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            var Data = e.Data as LCSignalData;

            if (!TestAutomation.IsRunning) return;

            if (!_EvaluateSignal) return;

            // Holds _LockFinishTest, so adding points is serialised with any other code that locks
            // the same object.
            lock (_LockFinishTest)
            {
                if (Data.RecordType == LCSignalData.RecordTypes.MonitorStart)
                {
                    _MonitorStartRecordReceived = true;
                    return;
                }

                if (Data.RecordType == LCSignalData.RecordTypes.SampleMonitorData && _MonitorStartRecordReceived)
                {
                    // The post-increment means the test uses the old value. Counter values -1
                    // through 5 fail the test, so seven records are dropped and the eighth is the
                    // first one stored.
                    if (_RecordCounter++ > 5)
                    {
                        // Only signal 0 from the detector module is stored; other signals and
                        // modules are dropped.
                        if (Data.SignalID == 0 && Data.ModuleType == DetectorModule.ModuleType)
                        {
                            // Any record with a different scale is given this fixed factor before
                            // its points are added, so all stored points use one scale.
                            if (Data.Scale != 0.000476837158203125)
                            {
                                Data.Scale = 0.000476837158203125;
                            }
                            AddDataToSignal(Procedure.CurrentStepIndex - 1, Data);
                        }
                    }
                }
            }
        }

        private void _TimeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            AbortTest(Resources.Strings.TimeoutOccuredDuringTestRun, TESTSTATUS.AbortedbySystem);
        }

        /// <summary>
        /// Starts one analysis run. The timer starts before STRT so the timeout covers the whole
        /// run up to its ES 00111 event.
        /// </summary>
        private void StartAnalysis()
        {
            _TimeOutTimer.Start();
            Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
            var Reply = Instrument.SendCommand(CEModule, "STRT");
            // Aborts if the module refuses the command or its reply says an analysis is already in
            // progress.
            if (Reply.CodeDescription.Contains("Analysis already in progress") || !Reply.IsAcceptedCommand)
            {
                AbortTest(Reply.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
            }
        }

        /// <summary>
        /// Adds the plot signal for one run with a one-based label, so index 0 becomes Analysis 1.
        /// </summary>
        private void CreateSignal(int SigNoToCreate)
        {
            // The colour table has 14 entries, indices 0 to 13, so higher indices are rejected
            // before the table is indexed.
            if (SigNoToCreate > 13)
            {
                throw new Exception("A color definition for the Signal-No " + SigNoToCreate.ToString() + " does not exist.");
            }

            Color[] colors = {
                Color.Red,
                Color.Orange,
                Color.Yellow,
                Color.Green,
                Color.Blue,
                Color.Violet,
                Color.Brown,
                Color.Black,
                Color.Cyan,
                Color.Magenta,
                Color.LimeGreen,
                Color.Navy,
                Color.Gray,
                Color.WhiteSmoke
            };

            // The collection is created on the first call after Initialize set it to null, so all
            // runs of one test share it.
            if (_SigColReproTest == null)
            {
                _SigColReproTest = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.DetectorSignals);
                _SigColReproTest.X_LABEL = Resources.Strings.TimeInSeconds;
                _SigColReproTest.Y_LABEL = Resources.Strings.MAU;
            }
            _SigColReproTest.AddSignal("Analysis " + (SigNoToCreate + 1), colors[SigNoToCreate]);
        }

        private void AddDataToSignal(int SigNoToAdd, LCSignalData Data)
        {
            // Records with a zero interval are skipped, so the X step is never set to zero.
            if (Data.Interval == 0.0) return;

            // The X step is taken only from the first stored record as Interval divided by 1000;
            // for example, 500 gives 0.5 per point. Later intervals are not checked.
            if (!_SigColReproTest.SIGNALS[SigNoToAdd].X_STEPSpecified)
            {
                _SigColReproTest.SIGNALS[SigNoToAdd].SET_XSTEP(0.0, Data.Interval / 1000);
            }

            _SigColReproTest.SIGNALS[SigNoToAdd].AddDataPointsY(Data.ScaledDataPoints);
        }

        /// <summary>
        /// Creates the five-column Detected Peaks table if needed and appends each collected row.
        /// With no rows, the table stays empty.
        /// </summary>
        private void CreateTableAndWriteEntries()
        {
            if (_peakTable == null)
            {
                _peakTable = TestResult.TABLES.Add("Detected Peaks", new List<String>(new string[] { "Injection", "Peak Position", "Peak Start", "Peak End", "Peak Area" }));
            }
            if (_TableRows != null)
            {
                foreach (List<string> RowToAdd in _TableRows)
                {
                    _peakTable.AddRow(RowToAdd);
                }
            }
        }

        /// <summary>
        /// Finds the single peak in a run's signal, derives its start, end and baseline-corrected
        /// area, and records the row and the per-run values. It aborts when it finds no peak or
        /// more than one.
        /// </summary>
        private void CalculateAndStorePeakData(SIGNAL SignalToEvaluate)
        {
            var NewRow = new List<string>();
            
            var MinPeakHeight = (Limits.GetLimitValue("MinPeakHeight").LIMITVAL);
            var TimeStepInMin = SignalToEvaluate.X_STEP;
            var DataY = SignalToEvaluate.GetSignalDataY();
            // Works on a copy so the stored signal keeps its raw points.
            var DataYCopy = new double[DataY.Length];
            DataY.CopyTo(DataYCopy, 0);
            // Shifting by the minimum makes the lowest point 0, so MinPeakHeight is measured from
            // the signal floor.
            var Minimum = Math.MinArray(DataYCopy);
            for (var i = 0; i < DataYCopy.Length; i++)
            {
                DataYCopy[i] = DataYCopy[i] - Minimum;
            }

            // This moving average is done in place. Index i gets the mean of the window starting
            // at i, which reads only indices i and above that are not yet overwritten, so the
            // forward loop smooths original values. The last five points stay unsmoothed.
            for (var i = 0; i < DataYCopy.Length - 5; i++)
            {
                DataYCopy[i] = Math.Mean(DataYCopy, i, i + 5);
            }

            double[] axis1;
            double[] peaks;
            double[] valleys;

            // Detects peaks with the MinPeakHeight limit as threshold; peaks holds their positions
            // in samples.
            Math.PeakDetector(DataYCopy, MinPeakHeight, 3, Math.PeakPolarity.Peaks, true, out axis1, out peaks, out valleys);
            // Exactly one peak is required. Returning after the abort means no row or value is
            // recorded for this run.
            if (peaks.Length > 1)
            {
                AbortTest("Too many peaks found.", TESTSTATUS.AbortedbySystem);
                return;
            }
            if (peaks.Length == 0)
            {
                AbortTest("No valid peak found.", TESTSTATUS.AbortedbySystem);
                return;
            }

            if (_TableRows == null)
            {
                _TableRows = new List<List<string>>();
            }

            // Calculate AU^2S
            NewRow.Add(Procedure.CurrentStepIndex.ToString());
            // The peak position in samples times the X step gives the migration time; for example,
            // index 200 at 0.5 gives 100.00.
            NewRow.Add((peaks[0] * TimeStepInMin).ToString("F2"));

            // C is a slope threshold: the mean of the first derivative samples plus three standard
            // deviations. For example, a mean of 0.01 and a deviation of 0.02 give 0.07. Points
            // whose slope is under C and whose height is under MinPeakHeight count as outside the
            // peak.
            var df = Math.Differentiate(DataYCopy, TimeStepInMin, 0, DataYCopy.Length - 1);
            var B = Math.Mean(df, 0, 500);
            var SD = Math.STDV(df, 0, 500);
            var C = (3 * SD + B);

            var peakstart = (int)peaks[0];
            var peakend = (int)peaks[0];
            // Walks left from the peak. The first point that is both flat and low ends the walk,
            // and the start becomes the point after it. Index 0 is never tested, and if no point
            // qualifies the start stays at the peak.
            for (int i = (int)peaks[0] - 1; i > 0; i--)
            {
                if ((df[i] < C) && (DataYCopy[i] < MinPeakHeight))
                {
                    peakstart = i + 1;
                    break;
                }
            }
            // Walks right using the absolute slope, since the falling edge has a negative
            // derivative; the end is the point before the first flat, low one. For example, a peak
            // at 200 with a left hit at 150 and a right hit at 260 gives start 151 and end 259.
            for (int i = (int)peaks[0] + 1; i < df.Length; i++)
            {
                if ((System.Math.Abs(df[i]) < C) && DataYCopy[i] < MinPeakHeight)
                {
                    peakend = i - 1;
                    break;
                }
            }

            NewRow.Add((peakstart * TimeStepInMin).ToString("F2"));
            NewRow.Add((peakend * TimeStepInMin).ToString("F2"));

            // Copies indices from start to end minus one, so the end point itself is excluded; 151
            // to 258 gives 108 values. Subtracting their minimum puts the window floor at 0 before
            // integrating.
            var NewDataYCopy = new double[peakend - peakstart];
            for (var i = peakstart; i < peakend; i++)
            {
                NewDataYCopy[i - peakstart] = DataYCopy[i];
            }
            Minimum = Math.MinArray(NewDataYCopy);
            for (var i = 0; i < NewDataYCopy.Length; i++)
            {
                NewDataYCopy[i] = NewDataYCopy[i] - Minimum;
            }

            // Integrate takes the values beside the window, not indices: the shifted baseline, 0.
            var Integral = Math.Integrate(NewDataYCopy, TimeStepInMin, 0, 0);
            // The last cumulative integral value is the area of the whole window.
            var CorrectedPeakArea = Integral[Integral.Length - 1];
            NewRow.Add(CorrectedPeakArea.ToString("F2"));

            _MigrationTime.Add(peaks[0] * TimeStepInMin);
            _CorrectedPeakArea.Add(CorrectedPeakArea / peaks[0]);

            // Area and migration time are also reported per step and labelled with the step index,
            // so Analysis_0 appears as 1.
            AddNamedValue(Resources.Strings.PeakArea + " " + Procedure.CurrentStepIndex.ToString(), ConvertDoubleToString(CorrectedPeakArea), "", true);
            AddNamedValue(Resources.Strings.PeakMigrationTime + " " + Procedure.CurrentStepIndex.ToString(), ConvertDoubleToString(peaks[0] * TimeStepInMin), "s", true);

            // Add temporary data row
            _TableRows.Add(NewRow);

            // From step 2 on, at least two runs have been stored, so the standard deviations in
            // EvaluateResult use two or more values.
            if (Procedure.CurrentStepIndex > 1)
                EvaluateResult();
        }

        /// <summary>
        /// Recomputes both RSDs as percentages, with their validity, after every run from the
        /// second one on. Only at the EvaluateResult step does it finish or fail the test.
        /// </summary>
        private void EvaluateResult()
        {
            // This local shadows the inherited TestResult within this method.
            Boolean TestResult = true;

            var MeanPeakArea = Math.Mean(_CorrectedPeakArea.ToArray());
            // RSD is the standard deviation over the mean, multiplied by 100 below; for example, a
            // deviation of 0.005 and a mean of 0.25 give 2%.
            double RSDPeakArea = Math.STDV(_CorrectedPeakArea.ToArray()) / MeanPeakArea;

            var MeanMigrationTime = Math.Mean(_MigrationTime.ToArray());
            var RSDMigrationTime = Math.STDV(_MigrationTime.ToArray()) / MeanMigrationTime;

            _rsdPeakArea.SET_VALUE = ConvertDoubleToString(RSDPeakArea * 100);
            _rsdPeakArea.SET_UNIT = "%";

            _rsdMigrationTime.SET_VALUE = ConvertDoubleToString(RSDMigrationTime * 100);
            _rsdMigrationTime.SET_UNIT = "%";

            // A CompareTo result of 0 is treated as inside the limit range. Any other result marks
            // the value invalid and fails the test.
            if (Limits.GetLimitRange("MaxRSDArea").CompareTo(RSDPeakArea * 100) == 0)
                _rsdPeakArea.SET_ISVALID = true;
            else
            {
                _rsdPeakArea.SET_ISVALID = false;
                TestResult = false;
            }

            if (Limits.GetLimitRange("MaxRSDMigrationTime").CompareTo(RSDMigrationTime * 100) == 0)
                _rsdMigrationTime.SET_ISVALID = true;
            else
            {
                _rsdMigrationTime.SET_ISVALID = false;
                TestResult = false;
            }

            // Pass or fail is decided only at the final step; earlier calls just update the
            // displayed values and validity.
            if (Procedure.CurrentStepIndex == (int)ProcedureSteps.EvaluateResult)
            {
                if (TestResult)
                {
                    Debug.WriteLine("Finished and passed");
                    TestAutomation.Finish(TESTSTATUS.Passed);
                }
                else
                {
                    Debug.WriteLine("Finished and failed");
                    // A failing result ends through Abort with status Failed rather than through
                    // Finish.
                    TestAutomation.Abort(TESTSTATUS.Failed);
                }
            }
            else
            {
                Debug.WriteLine("Signal evaluation done...");
            }
        }
        /// <summary>
        /// Runs the work for each procedure step. Initialize resets state and prepares the
        /// instruments, each Analysis step starts one run, and EvaluateResult makes the final
        /// decision. Analysis steps advance through the ES 00111 event in OnEvent, not here.
        /// </summary>
        private void Procedure_NextStep()
        {
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    // Clearing the collection and the lists makes a repeated test start with no
                    // signals or values.
                    _SigColReproTest = null;

                    _CorrectedPeakArea.Clear();
                    _MigrationTime.Clear();

                    _TimeOutTimer.Stop();

                    // Stops signal monitoring and closes the raw data channel on the CE module
                    // before the detector's channel is opened.
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
                    Instrument.CloseChannel(CEModule, "RDSIGMON");

                    _EvaluateSignal = false;
                    _MonitorStartRecordReceived = false;
                    _RecordCounter = -1;

                    // These entries must exist before EvaluateResult writes to them.
                    _rsdPeakArea = TestResult.NAMEDVALUES.Add(Resources.Strings.RSDOfPeakArea, "n.a.", "");
                    _rsdMigrationTime = TestResult.NAMEDVALUES.Add(Resources.Strings.RSDOfMigrationTime, "n.a.", "");

                    // TestTimeOut and PrepareTimeOut are minutes, and multiplying by 60000 gives
                    // milliseconds; for example, 30 gives 1,800,000.
                    _TimeOutTimer.Interval = 60000 * ConvertStringToDouble(Values["TestTimeOut"].VALUEVAL);
                    var PrepareTimeOut = 60000 * ConvertStringToDouble(Values["PrepareTimeOut"].VALUEVAL);

                    if (!Instrument.OpenChannel(DetectorModule, "RDSIGMON"))
                    {
                        AbortTest(Resources.Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
                        break;
                    }
                    else
                    {
                        LCReplyData Reply;
                        // The monitor is switched off while the channel and time are set, then
                        // switched back on.
                        Reply = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
                        Reply = Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:SET 0");
                        Reply = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON:TIME 10");
                        Reply = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 1");
                    }

                    // Init CE-COSY
                    ReplaceVarInCosyList(3201, 3, "$ParamNo", _PrepCEStartedEVParam);
                    SetVialInCosyList(3201, 9, "$Inlet", _UsedVialsList["VialB"]);
                    SetVialInCosyList(3201, 10, "$Outlet", _UsedVialsList["VialC"]);

                    ReplaceVarInCosyList(3201, 15, "$ParamNo", _PrepCEFinishedEVParam);

                    // Init DAD-COSY
                    ReplaceVarInCosyList(3202, 3, "$ParamNo", _PrepDADStartedEVParam);
                    ReplaceVarInCosyList(3202, 7, "$ParamNo", _PrepDADFinishedEVParam);

                    // Init precond method
                    ReplaceVarInCosyList(200, 3, "$ParamNo", _PrecondStartedEVParam);
                    SetVialInCosyList(200, 4, "$Inlet", _UsedVialsList["VialB"]);
                    SetVialInCosyList(200, 4, "$Outlet", _UsedVialsList["VialA"]);
                    ReplaceVarInCosyList(200, 5, "$ParamNo", _PrecondFinishedEVParam);

                    // Init inject method
                    ReplaceVarInCosyList(300, 3, "$ParamNo", _InjectStartedEVParam);
                    SetVialInCosyList(300, 4, "$Inlet", _UsedVialsList["VialE"]);
                    SetVialInCosyList(300, 4, "$Outlet", _UsedVialsList["VialC"]);
                    SetVialInCosyList(300, 5, "$Inlet", _UsedVialsList["VialB"]);
                    SetVialInCosyList(300, 5, "$Outlet", _UsedVialsList["VialC"]);
                    ReplaceVarInCosyList(300, 6, "$ParamNo", _InjectFinishedEVParam);

                    // Init postcond method
                    ReplaceVarInCosyList(400, 3, "$ParamNo", _PostcondStartedEVParam);
                    ReplaceVarInCosyList(400, 5, "$ParamNo", _PostcondFinishedEVParam);

                    // Preparation list 3201 is downloaded and started on the CE module. The call
                    // blocks until event 00300 with parameter 3299, the CE-finished value, or
                    // until PrepareTimeOut runs out.
                    Instrument.CosyLists[3201].Download(CEModule);
                    var Reply4 = SendWaitEvent(CEModule, "COSY:STRT 3201", (int)PrepareTimeOut, "00300,3299");
                    // On timeout the list is stopped before aborting, and return leaves the
                    // handler so nothing further is prepared.
                    if (CheckForTimeout(Reply4))
                    {
                        Instrument.SendCommand(CEModule, "Cosy:stop 3201");
                        AbortTest(Resources.Strings.TimeoutOccuredWhilePreparingInstrument, TESTSTATUS.AbortedbySystem);
                        return;
                    }
                    else if (!Reply4.IsAcceptedCommand)
                    {
                        AbortTest(Reply4.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                        return;
                    }

                    // The detector preparation runs only after the CE preparation has finished,
                    // and it waits for parameter 3298 in the same way.
                    Instrument.CosyLists[3202].Download(DetectorModule);
                    var Reply5 = SendWaitEvent(DetectorModule, "COSY:STRT 3202", (int)PrepareTimeOut, "00300,3298");
                    if (CheckForTimeout(Reply5))
                    {
                        Instrument.SendCommand(DetectorModule, "Cosy:stop 3202");
                        AbortTest(Resources.Strings.TimeoutOccuredWhilePreparingDetector, TESTSTATUS.AbortedbySystem);
                        return;
                    }
                    else if (!Reply5.IsAcceptedCommand)
                    {
                        AbortTest(Reply5.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                        return;
                    }

                    // The method lists are only downloaded here, not started.
                    Instrument.CosyLists[200].Download(CEModule);
                    Instrument.CosyLists[300].Download(CEModule);
                    Instrument.CosyLists[400].Download(CEModule);

                    SetTestInformation(Resources.Strings.InstrumentPreparationCompleted);

                    // Advances to Analysis_0, which starts the first run.
                    Procedure.PerformNextStep();

                    break;
                // Each Analysis step only starts a run; the ES 00111 event evaluates it and
                // advances.
                case (int)ProcedureSteps.Analysis_0:
                    StartAnalysis();
                    break;

                case (int)ProcedureSteps.Analysis_1:
                    StartAnalysis();
                    break;

                case (int)ProcedureSteps.Analysis_2:
                    StartAnalysis();
                    break;

                case (int)ProcedureSteps.Analysis_3:
                    StartAnalysis();
                    break;

                case (int)ProcedureSteps.Analysis_4:
                    StartAnalysis();
                    break;

                case (int)ProcedureSteps.Analysis_5:
                    StartAnalysis();
                    break;

                // Reached after Analysis_5 has been evaluated, and makes the final pass or fail
                // decision.
                case (int)ProcedureSteps.EvaluateResult:
                    EvaluateResult();
                    break;
            }
        }

        /// <summary>
        /// Step order with values 0 to 7, compared with Procedure.CurrentStepIndex. The signal
        /// index is the value minus one, so the six runs use signals 0 to 5.
        /// </summary>
        enum ProcedureSteps
        {
            Initialize,
            Analysis_0,
            Analysis_1,
            Analysis_2,
            Analysis_3,
            Analysis_4,
            Analysis_5,
            EvaluateResult
        }
    }
}
