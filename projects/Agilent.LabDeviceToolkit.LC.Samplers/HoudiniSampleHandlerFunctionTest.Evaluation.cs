/*
 * Evaluates the results of a sampler handler function test and reads identification data from the
 * drive tags. EvaluateFriction handles each friction item in turn: it makes sure a filtered copy
 * of the motor current exists, cuts the position travel into fixed-length slices and writes the
 * peak current of each slice to a result table. It then stores one overall peak value per item and
 * places start and end markers on the signals, and finally calls EvaluateFrictionData, which turns
 * the validity flags on the result values into the friction evaluation result and state. The other
 * methods query drive EEPROM tags and instrument commands, fill PluginData result values, and run
 * a fixed move sequence that measures axis positions. Shared state lives in PluginData,
 * ProcedureData and instance fields such as invalidKnownFrictionErrors, testStatusAfterEvaluation
 * and motorTagAvailable.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Common;
using System.IO;
using ZedGraph;
using Common = Agilent.LabDeviceToolkit.Common;
using Analysis = Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Analysis;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary> 
	/// Custom methods for at HandlerFunctionTest
	/// </summary>
    public partial class HoudiniSampleHandlerFunctionTest : HoudiniTestBase
    {
        #region Evaluate

        /// <summary>
        /// Derives the friction evaluation from validity flags that are already set on the result
        /// values. Any invalid result value, friction-related or not, makes the evaluation state
        /// fail. Only an invalid value that belongs to a friction item also writes a failure text
        /// and sets the test status to Failed.
        /// </summary>
        public void EvaluateFrictionData()
        {
            bool evalFriction = true;
            bool handleKnownError = false;

            string evalResultString = string.Empty;

            foreach (DataResultValue valCheckValid in PluginData.ResultValues.Values)
            {
                // Checks every result value, not just the friction values, so an unrelated invalid
                // value still sets the friction evaluation state to false below.
                if (valCheckValid.TestXmlItem.ISVALIDSpecified && valCheckValid.TestXmlItem.ISVALID == false)
                {
                    evalFriction = false;
                    FrictionItem currentFrictionItem = FrictionItems.Find(temp => temp.ResValId == valCheckValid.ItemDef.Name);

                    //Handle known error for known defect
                    if (currentFrictionItem != null) // if the value marked not valid is a friction value!!!!
                    {
                        handleKnownError = true;
                        // invalidKnownFrictionErrors is a field and is only appended to, so it
                        // builds up over the loop. Each pass rebuilds the text from the whole
                        // list, and errStringList drops duplicate details. The result IDs are
                        // compared without regard to case.
                        invalidKnownFrictionErrors.AddRange(knownFrictionErrors.FindAll(temp => temp.ResultID.ToLower() == currentFrictionItem.ResValId.ToLower()));

                        //Run through error list and create error content text
                        if (invalidKnownFrictionErrors.Count > 0)
                        {
                            List<string> errStringList = new List<string>();
                            foreach (KnownErrorEvent errEvent in invalidKnownFrictionErrors)
                            {
                                if (!string.IsNullOrEmpty(errEvent.ErrorDetails) && !errStringList.Contains(errEvent.ErrorDetails))
                                {
                                    errStringList.Add(errEvent.ErrorDetails);
                                }
                            }
                            if (errStringList.Count > 0)
                            {
                                // Overwritten on each invalid friction value, but because the list
                                // keeps growing, the last text built holds the details gathered
                                // from all earlier items.
                                evalResultString = string.Format("{0}{1}{2}", Strings.FrictionTestCommentFrictionValuesEvaluationFailed, Environment.NewLine, string.Join(Environment.NewLine, errStringList.ToArray()));
                            }
                        }
                    }
                }
            }

            if (evalFriction == false)
            {
                if (handleKnownError == true)
                {
                    // Falls back to the plain failure text when no known error with details
                    // matched the invalid value.
                    ProcedureData.ResultValues.EvaluationResultFriction.ValueStr = string.IsNullOrEmpty(evalResultString) ? Strings.FrictionTestCommentFrictionValuesEvaluationFailed : evalResultString;
                    ProcedureData.ResultValues.EvaluationResultFriction.IsValid = false;
                    SetTestStatusAfterEvaluation(TESTSTATUS.Failed);
                }
            }

            // Runs in every case, so a pass is written here as well as a fail.
            SetEvaluationState(ProcedureData.ResultValues.EvaluationStateFriction, evalFriction);
        }

        public void EvaluateAutoReferencing()
        {
            // When auto-referencing is skipped, neither the state nor the result is touched.
            if (doSkipAutoreferencing)
            {
                return;
            }

            // The state needs both flags to be true. The branches below pick one message, and
            // missing reference points take priority over unreadable buffers.
            SetEvaluationState(ProcedureData.ResultValues.EvaluationStateAutoRef, isAllMandatoryReferencePointsExistingAndValid && isReadingAutoRefBuffersPassed);

            if (!isAllMandatoryReferencePointsExistingAndValid)
            {
                ProcedureData.ResultValues.EvaluationResultAutoRef.ValueStr = Strings.FrictionTestCommentAutoRefEvaluationFailed;
                ProcedureData.ResultValues.EvaluationResultAutoRef.IsValid = false;
                SetTestStatusAfterEvaluation(TESTSTATUS.Failed);
            }
            else if (!isReadingAutoRefBuffersPassed)
            {
                AddLogLine("AutoReferencing: Could not read all required buffers!", LOG_CATEGORY.LogError);
                ProcedureData.ResultValues.EvaluationResultAutoRef.ValueStr = Strings.FrictionTestAutoRefBufferMissing;
                ProcedureData.ResultValues.EvaluationResultAutoRef.IsValid = false;
                SetTestStatusAfterEvaluation(TESTSTATUS.Failed);
            }
        }

        public void EvaluateRange(DataSignal sigPos, DataResultValue resValMaxPos)
        {
            // Stores the smallest sample of the position signal. The validity flag on the XML item
            // is checked only after this assignment.
            resValMaxPos.Value = Analysis.Math.MinArray(sigPos.YValues);
            if (resValMaxPos.TestXmlItem.ISVALIDSpecified && resValMaxPos.TestXmlItem.ISVALID == false)
            {
                ProcedureData.ResultValues.EvaluationResultDriveRange.ValueStr = Strings.FrictionTestCommentDriveRangeValuesEvaluationFailed;
                ProcedureData.ResultValues.EvaluationResultDriveRange.IsValid = false;
                SetTestStatusAfterEvaluation(TESTSTATUS.Failed);
                // This flag is only ever cleared here; a passing range leaves it as it was.
                isDriveRangeEvaluationPassed = false;
            }
        }

        #endregion

        // Calculate all the slices and find the min and max values
        public void EvaluateFriction()
        {

            // Each friction item gets its own result table named after the item. A missing result
            // value or a missing KeepAwayFromLimit value returns at once, which skips the
            // remaining items and the final EvaluateFrictionData call.
            foreach (FrictionItem fi in FrictionItems)
            {
                var TableColNames = new List<string>() { "Drive range [mm]", "Value [mA]" };
                TABLE table = TestResult.TABLES.Add(fi.Name, TableColNames);
                table.SET_MIN_VISIBILITY_LEVEL = hiddenItemsMinVisibilityLevel;
           
                DataSignal sigPos = null;
                DataSignal sigCur = null;
                DataSignal sigFilt = null;

                DataResultValue resVal;
                if (!PluginData.ResultValues.TryGetValue(fi.ResValId, out resVal))
                {
                    SetFrictionEvaluationErrorResult(Strings.TestCommentMissingSomeResultValue, TESTSTATUS.AbortedbySystem);
                    AddLogLine(string.Format(Strings.TestCommentMissingResultValue, fi.Name), LOG_CATEGORY.LogError);
                    return;
                }

                // get position signal
                GetSignalsByFrictionItem(fi, out sigPos, out sigCur);

                //Calc Signal and add it to signal list[z].
                int lenght = 5;
                DataSignal sigFilter;
                // A filtered signal must be defined under the current signal's DefId plus
                // "_Filtered". It is only computed when it holds no samples yet, so calling this
                // method again reuses the earlier filtering.
                if (!PluginData.Signals.TryGetValue(sigCur.DefId + "_Filtered", out sigFilter))
                {
                    throw new Exception(string.Format(Strings.FrictionTestSignalNotFound, sigCur.DefId + "_Filtered"));
                }
                if (sigFilter.YValues == null || sigFilter.YValues.Length < 1)
                {
                    double[] sigvalues;
                    if (!BarlettFilter(sigCur.YValues, lenght, out sigvalues))
                    {
                        SetFrictionEvaluationErrorResult(string.Format(Strings.TestCommentSignalFilteringFailed, sigCur.DefId), TESTSTATUS.AbortedbySystem);
                    }

                    // The filtered signal takes its X step from the raw current signal, so a
                    // sample index means the same position in both.
                    sigFilter.TestXmlItem.SET_XSTEP(0, sigCur.TestXmlItem.X_STEP);

                    // The filter output is shorter than the input by 2 * lenght samples. Padding
                    // lenght copies of the first value in front and of the last value at the end
                    // restores the original length. For example, 100 raw samples give 90 filtered
                    // ones, which are padded back to 100.
                    for (int i = 0; i < lenght; i++) 
                    {
                        sigFilter.AddYValue(sigvalues[0]); 
                    }

                    sigFilter.AddYValues(sigvalues);

                    for (int i = 0; i < lenght; i++) 
                    { 
                        sigFilter.AddYValue(sigvalues[sigvalues.Length - 1]);
                    }
                }

                sigFilt = sigFilter;


                DataTestValue valDeviationValue;
                if (!PluginData.TestValues.TryGetValue("KeepAwayFromLimit", out valDeviationValue))
                {
                    SetFrictionEvaluationErrorResult(Strings.FrictionTestDefinitionMissingInXmlKeepAway, TESTSTATUS.AbortedbySystem);
                    EPTrace.Error(Strings.FrictionTestDefinitionMissingInXmlKeepAway);
                    return;
                }

                // create the list of slices including offset.
                List<FrictionSlice> sl = GetAvailableSlices(-10, 0, valDeviationValue.Value, fi.StartIndexPos, fi.StopIndexPos, sigPos.YValues);

                // startIdx and stopIdx grow into the lowest and highest index covered by any valid
                // slice. The sentinels stay unchanged when no slice is valid, and that case is
                // tested further down.
                int startIdx = int.MaxValue;
                int stopIdx = int.MinValue;

                for (int i = 0; i < sl.Count; i++)
                {
                    FrictionSlice slice = sl[i];
                    if (!slice.IsValid)
                    {
                        // somthing went wrong
                        EPTrace.Warning(string.Format("Invalid slice found in friction item: {0} (slice.StartValueIdx={1}, slice.StopValueIdx={2})",
                            fi.Name, slice.StartValueIdx, slice.StopValueIdx));
                        continue;
                    }

                    if (slice.StartValueIdx < startIdx)
                    {
                        startIdx = slice.StartValueIdx;
                    }

                    // A reversed slice has already had its indices swapped, but both ends are
                    // still checked against both bounds.
                    if (slice.StopValueIdx < startIdx)
                    {
                        startIdx = slice.StopValueIdx;
                    }

                    if (slice.StartValueIdx > stopIdx)
                    {
                        stopIdx = slice.StartValueIdx;
                    }

                    if (slice.StopValueIdx > stopIdx)
                    {
                        stopIdx = slice.StopValueIdx;
                    }

                    int stopSliceIdx = slice.StopValueIdx;
                    double resultValue = double.NaN;

                    // The sign of the mean current in the slice decides which peak is reported:
                    // the maximum when the mean is zero or above, the minimum when it is negative.
                    // So the value always shows the peak in the direction the current mostly
                    // flows.
                    if (Analysis.Math.Mean(sigFilt.YValues, slice.StartValueIdx, stopSliceIdx) >= 0)
                    {
                        resultValue = Analysis.Math.MaxArray(sigFilt.YValues, slice.StartValueIdx, stopSliceIdx);
                    }
                    else
                    {
                        resultValue = Analysis.Math.MinArray(sigFilt.YValues, slice.StartValueIdx, stopSliceIdx);
                    }

                   List<string> ll = new List<string>();
                    // Both columns are written with the invariant culture and two decimals, for
                    // example "-10.00 to -20.00" and "35.42".
                    ll.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00} to {1:0.00}", slice.StartValue, slice.StopValue));
                    ll.Add(resultValue.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                    table.AddRow(ll);
                }

                // Reached only when at least one valid slice set both bounds. The overall value
                // then uses the same sign rule over the combined index range.
                if (stopIdx != int.MinValue && startIdx != int.MaxValue)
                {
                    // X values are built from the position signal's start and step. The markers
                    // are placed at the same X on all three signals, which works because the
                    // filtered signal was padded to the same length.
                    var xValues = CreateXValues(sigPos.TestXmlItem.X_START, sigPos.TestXmlItem.X_STEP, sigPos.YValues.Length);

                    if (Analysis.Math.Mean(sigFilt.YValues, startIdx, stopIdx) >= 0)
                    {
                        resVal.ValueStr = Analysis.Math.MaxArray(sigFilt.YValues, startIdx, stopIdx).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        resVal.ValueStr = Analysis.Math.MinArray(sigFilt.YValues, startIdx, stopIdx).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    sigPos.TestXmlItem.AddSignalMarkerX("StartIndex-" + fi.Name, xValues[startIdx], System.Drawing.Color.Blue);
                    sigCur.TestXmlItem.AddSignalMarkerX("StartIndex-" + fi.Name, xValues[startIdx], System.Drawing.Color.Blue);
                    sigFilt.TestXmlItem.AddSignalMarkerX("StartIndex-" + fi.Name, xValues[startIdx], System.Drawing.Color.Blue);

                    sigPos.TestXmlItem.AddSignalMarkerX("EndIndex-" + fi.Name, xValues[stopIdx], System.Drawing.Color.Red);
                    sigCur.TestXmlItem.AddSignalMarkerX("EndIndex-" + fi.Name, xValues[stopIdx], System.Drawing.Color.Red);
                    sigFilt.TestXmlItem.AddSignalMarkerX("EndIndex-" + fi.Name, xValues[stopIdx], System.Drawing.Color.Red);
                }
                else
                {
                    resVal.ValueStr = double.NaN.ToString();
                }
            }

            EvaluateFrictionData();
        }

        /// <summary>
        /// Smooths with a triangular (Bartlett) window of half-width w. Output sample k is the
        /// weighted sum of inputs k through k + 2w, so the result has yValues.Length - 2w samples.
        /// Returns false and leaves filteredData null when the input is shorter than 2w. Also
        /// returns false when an exception is raised during the loop, in which case the partly
        /// filled array stays in filteredData.
        /// </summary>
        public bool BarlettFilter(double[] yValues, int w, out double[] filteredData)
        {
            filteredData = null;

            if (yValues.Length < 2 * w)
            {
                return false;
            }

            filteredData = new double[yValues.Length - 2 * w];

            try
            {
                for (int i = 0; i < yValues.Length; i++)
                {
                    // Skips edge samples that lack w neighbours on both sides. The remaining
                    // samples are shifted down by w into the output.
                    if (i < w || i >= yValues.Length - w)
                    {
                        continue;
                    }

                    filteredData[i - w] = 0.0;

                    for (int j = -w; j <= w; j++)
                    {
                        filteredData[i - w] += yValues[i + j] * T(j, w);
                    }
                }
            }
            catch
            {
                AddLogLine("Error in CalculateFilterData", LOG_CATEGORY.LogError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Triangular weight 1/w - |k|/w². For w = 5 this gives 0.2 at k = 0, then 0.16, 0.12, 0.08
        /// and 0.04, and 0 at |k| = 5. The weights sum to 1, so a constant signal passes through
        /// unchanged. Returns NaN for w = 0 and 0 outside the window.
        /// </summary>
        public double T(double k, int w)
        {
            if (w == 0) { return double.NaN; }
            if (System.Math.Abs(k) <= w)
            {
                return (1.0 / w) - (System.Math.Abs(k) / (1.0 * w * w));
            }
            else { return 0; }
        }


        #region Calc Friction Hwlpers

        /// <summary>
        /// Returns count positions spaced evenly, xStart + xStep * i, one for each sample index.
        /// </summary>
        private double[] CreateXValues(double xStart, double xStep, int count)
        {
            List<double> x = new List<double>();
            for (int i = 0; i < count; i++)
            {
                x.Add(xStart + xStep * i);
            }
            return x.ToArray();
        }

        /// <summary>
        /// Splits the position range between startIdx and stopIdx into consecutive slices,
        /// beginning at the top and stepping by sliceLength. It maps each slice boundary to the
        /// nearest sample index. Returns an empty list when either index is -1.
        /// </summary>
        private List<FrictionSlice> GetAvailableSlices(double sliceLength, double startValue, double keepAwayFromLimit, int startIdx, int stopIdx, double[] signalData)
        {
            List<FrictionSlice> retVal = new List<FrictionSlice>();


            if (startIdx == -1 || stopIdx == -1)
            {
                return retVal;
            }

            // Example: positions from -55 to 3 with keepAwayFromLimit 2 give a lower bound of -53
            // and an upper bound of 1. The upper bound is then clamped to the startValue of 0.
            var minPosErr = Analysis.Math.MinArray(signalData, startIdx, stopIdx) + keepAwayFromLimit;
            var maxPosErr = Analysis.Math.MaxArray(signalData, startIdx, stopIdx) - keepAwayFromLimit;

            // The top is never above startValue. This loop keeps going only while the boundary
            // falls, so it depends on a negative sliceLength.
            if (startValue < maxPosErr)
            {
                maxPosErr = startValue;
            }

            bool lastSlice = false;
            double valStart = maxPosErr;
            int sliceNumber = 1;

            // With the example bounds 0 and -53 and length -10, the loop makes slices 0→-10,
            // -10→-20 and so on down to -40→-50, then a cut slice -50→-53, which ends the loop. If
            // the upper bound already lies below the lower one, a single slice from the upper to
            // the lower bound is made.
            while (lastSlice == false)
            {
                FrictionSlice temp = new FrictionSlice();

                temp.StartValue = valStart;

                try
                {
                    temp.StartValueIdx = GetNearestIdxByValue(valStart, startIdx, stopIdx, 1.0, signalData);
                }
                catch
                {
                    // A failed lookup leaves the index at -1 instead of stopping the slicing.
                    temp.StartValueIdx = -1;
                }

                // While the next full step still lies above the lower bound, the stop is one slice
                // length past the start. Otherwise the slice is cut at the bound and becomes the
                // last one.
                temp.StopValue = minPosErr < (valStart + sliceLength) ? valStart + sliceLength : minPosErr;

                try
                {
                    temp.StopValueIdx = GetNearestIdxByValue(temp.StopValue, startIdx, stopIdx, 1.0, signalData);
                }
                catch
                {
                    temp.StopValueIdx = -1;
                }

                // Boundaries are given from high to low position. Swapping keeps StartValueIdx at
                // or below StopValueIdx for the range calls in EvaluateFriction, and IsReversed
                // records that the swap took place.
                if (temp.StartValueIdx > temp.StopValueIdx)
                {
                    var tempStart = temp.StopValueIdx;
                    var tempStop = temp.StartValueIdx;

                    temp.StartValueIdx = tempStart;
                    temp.StopValueIdx = tempStop;

                    temp.IsReversed = true;
                }

                retVal.Add(temp);
                valStart = temp.StopValue;

                if (valStart <= minPosErr) { lastSlice = true; }
                sliceNumber++;
            }

            return retVal;
        }

        /// <summary>
        /// Searches the whole array; stopIdx is exclusive, so arr.Length is allowed.
        /// </summary>
        private int GetNearestIdxByValue(double val, double range, double[] arr)
        {
            return GetNearestIdxByValue(val, 0, arr.Length, range, arr);
        }

        /// <summary>
        /// Returns the index in [startIdx, stopIdx) whose sample is closest to val. Only samples
        /// strictly closer than range are considered, and -1 is returned when none is that close.
        /// Throws when startIdx is negative, stopIdx exceeds the array length, or the range is
        /// empty.
        /// </summary>
        private int GetNearestIdxByValue(double val, int startIdx, int stopIdx, double range, double[] arr)
        {
            if (startIdx < 0 || stopIdx > arr.Length || startIdx == stopIdx)
            {
                throw new Exception(Strings.FrictionTestFailedFindingValueInArray);
            }

            var offset = 0.0;

            var neadedIdx = new List<NearestIndexItem>();

            for (int i = startIdx; i < stopIdx; i++)
            {
                offset = arr[i] - val;

                if (range > System.Math.Abs(offset))
                {
                    neadedIdx.Add(new NearestIndexItem(i, val, arr[i]));
                }
            }

            if (neadedIdx.Count > 0)
            {
                offset = double.MaxValue;
                int retVal = -1;
                // Among the candidates, keeps the one with the smallest absolute Offset. Because
                // the comparison is strict, the earliest index wins a tie.
                for (int j = 0; j < neadedIdx.Count; j++)
                {
                    NearestIndexItem index = neadedIdx[j];

                    if (System.Math.Abs(index.Offset) < offset)
                    {
                        offset = System.Math.Abs(index.Offset);
                        retVal = j;
                    }
                }

                return neadedIdx[retVal].Index;
            }
            else
            {
                // in this case we can't get the nearest value
                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Looks up a friction item by its Name and resolves its two signals. It throws instead of
        /// returning null when the name is unknown.
        /// </summary>
        private FrictionItem GetFrictionAndSignals(string acqName, out DataSignal sigPos, out DataSignal sigCur)
        {
            FrictionItem item = FrictionItems.Find(temp => temp.Name == acqName);
            if (item == null)
            {
                throw new Exception(string.Format(Strings.FrictionTestFailedFindingFrictionItem, acqName));
            }

            GetSignalsByFrictionItem(item, out sigPos, out sigCur);
            return item;
        }

        /// <summary>
        /// Throws if either the position or the current signal ID has no entry in
        /// PluginData.Signals. Callers therefore get two non-null signals or an exception.
        /// </summary>
        private void GetSignalsByFrictionItem(FrictionItem item, out DataSignal sigPos, out DataSignal sigCur)
        {
            if (!PluginData.Signals.TryGetValue(item.SigIdPos, out sigPos))
            {
                throw new Exception(string.Format(Strings.FrictionTestSignalNotFound, item.SigIdPos));
            }

            if (!PluginData.Signals.TryGetValue(item.SigIdCur, out sigCur))
            {
                throw new Exception(string.Format(Strings.FrictionTestSignalNotFound, item.SigIdCur));
            }
        }

        private void ErrorAction(string msg)
        {
            ErrorAction(msg, TESTSTATUS.AbortedbySystem);
        }

        /// <summary>
        /// Writes the message as the test comment before aborting, so the comment is already set
        /// when the abort takes place.
        /// </summary>
        private void ErrorAction(string msg, TESTSTATUS status)
        {
            TestResult.SET_COMMENT = msg;
            TestAutomation.Abort(status);
        }

        /// <summary>
        /// Sets testStatusAfterEvaluation directly and marks the friction evaluation result invalid
        /// with msg. It does not stop the test; callers return themselves where they need to.
        /// </summary>
        private void SetFrictionEvaluationErrorResult(string msg, TESTSTATUS status)
        {
            testStatusAfterEvaluation = status;

            ProcedureData.ResultValues.EvaluationResultFriction.ValueStr = msg;
            ProcedureData.ResultValues.EvaluationResultFriction.IsValid = false;
        }




        /// <summary>
        /// Tells whether the EEPROM tag of the given drive can be used. The cached entry in
        /// motorTagAvailable must already be true and is then checked again on the device. An index
        /// out of range or a cached false returns false without any query, so once a motor is
        /// marked unavailable it stays that way.
        /// </summary>
        private bool IsMotorTagAvailable(int motor)
        {
            // if index is not valid then something went wrong!!
            if (motor < 0 || motor + 1 > motorTagAvailable.Length || !motorTagAvailable[motor])
            {
                return false;
            }

            // the Tags are written. the result of the calculation need to be on the tags so test shouldn't be locked.
            // This method will be called so check agin if the tag is accessable!
            bool result;

            // While the test is running, the tag's Ready status is queried. Otherwise a
            // serial-number command is sent to the drive, and a missing sampler or any exception
            // counts as unavailable.
            if (TestResult.TESTSTATUS == TESTSTATUS.Running)
            {
                result = ICLSampler.TagEEProm.CheckStatus(string.Format("Motor{0}", motor), "Ready", false);
            }
            else
            {
                if (ICLSampler == null)
                {
                    result = false;
                }
                else
                {
                    try
                    {
                        LCReplyData resData = ICLSampler.SendCommand(string.Format("DRIVE:SER? {0}", motor));
                        result = resData.CodeNumber != 618; // Neither Main nor Backup EEPROM detected!
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }

            // The result is written back under a lock on the shared array, so the next call sees
            // the updated entry.
            lock (motorTagAvailable)
            {
                motorTagAvailable[motor] = result;
            }

            return result;
        }

        /// <summary>
        /// Queries serial number, calibration data and type for drives 0 to 3 and stores each in
        /// the matching DriveSerialN, DriveCalibN or DriveTypeN result value, with commas replaced
        /// by semicolons. Only a rejected calibration query makes the method return false; rejected
        /// serial or type queries are just logged. The motors array only supplies names for the
        /// log.
        /// </summary>
        private bool ReadMotorInformation()
        {
            bool retVal = true;

            string[] motors = new string[] { "Motor_A", "Motor_B_Encoder", "Motor_Z1", "Motor_Z2" };

            for (int i = 0; i < 4; i++)
            {
                LCReplyData resData = ICLSampler.SendCommand(string.Format("DRIVE:SER? {0}", i));

                if (!resData.IsAcceptedCommand)
                {
                    AddLogLine(string.Format("Failed reading serial number from motor {0}. Looks as if the motor tag wasn't written correctly.{1}Error:{2}", motors[i], Environment.NewLine, resData.Reply), LOG_CATEGORY.LogError);
                }
                else
                {
                    PluginData.ResultValues[string.Format("DriveSerial{0}", i)].ValueStr = resData.GetStringParam(1).Replace(',', ';');
                }

                resData = ICLSampler.SendCommand(string.Format("DRIVE:~CALIB? {0}", i));

                if (!resData.IsAcceptedCommand)
                {
                    retVal = false;
                    AddLogLine(string.Format("Could not reading calibration data from motor {0}. Motor is not calibrated.{1}Error:{2}", motors[i], Environment.NewLine, resData.Reply), LOG_CATEGORY.LogError);
                }
                else
                {
                    PluginData.ResultValues[string.Format("DriveCalib{0}", i)].ValueStr = resData.GetStringParam(1).Replace(',', ';');
                }

                resData = ICLSampler.SendCommand(string.Format("DRIVE:TYPE? {0}", i));

                if (!resData.IsAcceptedCommand)
                {
                    AddLogLine(string.Format("Failed reading type information from motor {0}. Looks as if the motor tag wasn't written correctly.{1}Error:{2}", motors[i], Environment.NewLine, resData.Reply), LOG_CATEGORY.LogError);
                }
                else
                {
                    PluginData.ResultValues[string.Format("DriveType{0}", i)].ValueStr = resData.GetStringParam(1).Replace(',', ';');
                }
            }

            return retVal;
        }

        private bool ReadRobotAssyBeltRevision(bool canBeEmpty)
        {
            // The three wrappers read the two-letter tag fields "BR", "AS" and "AO" through the
            // overload that checks all four motors.
            return ReadRobotSpecificTagInformation("BR", PluginData.ResultValues["RobotBeltRevision"], canBeEmpty);
        }
        private bool ReadRobotAssySerial(bool canBeEmpty)
        {
            return ReadRobotSpecificTagInformation("AS", PluginData.ResultValues["RobotAssySerial"], canBeEmpty);
        }

        private bool ReadRobotAssySerialOriginal(bool canBeEmpty)
        {
            return ReadRobotSpecificTagInformation("AO", PluginData.ResultValues["RobotAssySerialOriginal"], canBeEmpty);
        }

        /// <summary>
        /// Single-motor version. The field is read only when the motor's tag reports Ready, and an
        /// empty value counts as failure. On success the value is stored. On failure an optional
        /// field still returns true without storing anything, while a required field logs a warning
        /// and returns false.
        /// </summary>
        private bool ReadRobotSpecificTagInformation(string field, DataResultValue resultValue, bool fieldIsOptional, int motor)
        {
            bool retVal = true;

            StringBuilder sb = new StringBuilder();
            string readVal;

            if (!ICLSampler.TagEEProm.CheckStatus(string.Format("Motor{0}", motor), "Ready", false))
            {
                sb.AppendLine(string.Format("Failed to read motor{0} tag -> skipped", motor, field));
                readVal = string.Empty;
            }
            else
            {
                readVal = ICLSampler.TagEEProm.Read(string.Format("Motor{0}", motor), field);
            }

            if (string.IsNullOrEmpty(readVal))
            {
                sb.AppendLine(string.Format("Motor{0} tag has no field >{1}< with valid content -> not tested in robot assy test?", motor, field));
                retVal = false;
            }

            if (retVal)
            {
                resultValue.ValueStr = readVal;
            }
            else
            {
                // some non required tag data
                if (fieldIsOptional)
                {
                    retVal = true;
                }
                else
                {
                    AddLogLine(sb.ToString(), LOG_CATEGORY.LogWarning);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads the field from all four motor tags and stores it only when every motor is
        /// available and all four hold the same non-empty content. Any unavailable motor, empty
        /// field or mismatch fails the read. As in the single-motor version, an optional field then
        /// returns true with the result value left unset and nothing logged.
        /// </summary>
        private bool ReadRobotSpecificTagInformation(string field, DataResultValue resultValue, bool fieldIsOptional)
        {
            bool retVal = true;

            StringBuilder sb = new StringBuilder();

            string readVal = string.Empty;

            // check all motors
            for (int i = 0; i < 4; i++)
            {
                if (!IsMotorTagAvailable(i))
                {
                    sb.AppendLine(string.Format("Failed to read motor{0} tag -> skipped", i, field));
                    retVal = false;
                    continue;
                }

                string temp = ICLSampler.TagEEProm.Read(string.Format("Motor{0}", i), field);

                // failed to read data
                if (string.IsNullOrEmpty(temp))
                {
                    sb.AppendLine(string.Format("Motor{0} tag has no field >{1}< with valid content -> not tested in robot assy test?", i, field));
                    retVal = false;
                    continue;
                }
                // first valid content found
                else if (readVal == string.Empty)
                {
                    readVal = temp;
                    continue;
                }
                // not same data on all motors
                else if (!readVal.Equals(temp))
                {
                    retVal = false;
                    sb.AppendLine(string.Format("Motor{0} content of field >{1}< (Content = >{2}<)does not have same content as Motor{3}(Content = >{4}<!", i, field, temp, i - 1, readVal));
                }
            }

            // read and check success
            if (retVal)
            {
                resultValue.ValueStr = readVal;
            }
            else
            {
                // some non required tag data
                if (fieldIsOptional)
                {
                    retVal = true;
                }
                else
                {
                    AddLogLine(sb.ToString(), LOG_CATEGORY.LogWarning);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Drives a fixed sequence of moves and reads the Y axis after each of the two block moves
        /// into Y_xMinus150 and Y_xMinus100. Each move waits for its event with a 10000 timeout and
        /// watches for the error events listed in e25026e27e28. The first failing step returns at
        /// once, which skips all later moves and the final homing.
        /// </summary>
        public void DoReferencVialSpaceCheck()
        {
            //can not use automation because we want the values!!!
            string[] e25026e27e28 = new string[] { "25026", "25027", "25028" };

            if (!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS -70,0,0,0", false, e25026e27e28, 10000))
            {
                return;
            }

            if (!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS 0,-150,0,0", false, e25026e27e28, 10000))
            {
                return;
            }

            if (!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:BLOCK 1,-10,-20", false, e25026e27e28, 10000))
            {
                return;
            }

            LCReplyData reply = ICLSampler.SendCommand("ACT:AXIS?");

            // Takes the second comma-separated field of the ACT:AXIS? reply and parses it with the
            // invariant culture. A reply with fewer fields or non-numeric text throws here.
            PluginData.ResultValues["Y_xMinus150"].Value = double.Parse(reply.Reply.Split(',')[1], System.Globalization.CultureInfo.InvariantCulture);

            if (!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS 0,-150,0,0", false, e25026e27e28, 10000))
            {
                return;
            }

            if (!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS -100,0,0,0", false, e25026e27e28, 10000))
            {
                return;
            }

            if (!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:BLOCK 1,-10,-20", false, e25026e27e28, 10000))
            {
                return;
            }

            reply = ICLSampler.SendCommand("ACT:AXIS?");

            PluginData.ResultValues["Y_xMinus100"].Value = double.Parse(reply.Reply.Split(',')[1], System.Globalization.CultureInfo.InvariantCulture);

            if (!CheckReplyError(ICLSampler.SendCommand("HOME:ALL")))
            {
                return;
            }

            // Waits 4 seconds after HOME:ALL is accepted. A rejected homing reply returns before
            // this wait.
            Thread.Sleep(4000);
        }
    }
}
