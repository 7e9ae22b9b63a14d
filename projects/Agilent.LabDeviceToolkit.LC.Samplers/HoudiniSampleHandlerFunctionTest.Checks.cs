/*
 * Runs sampler checks by sending text commands to the device and parsing its replies. The checks
 * cover a zero-point measurement of the home axes, automatic referencing through a modal dialog,
 * reading the needle-park diagnosis buffer, and resetting and evaluating the four drive encoders.
 * Most commands go through SendAndWaitForEventAndCheckErrorEvents, which records device events
 * around a command and aborts the test on error events. Results are written into ResultValues of
 * PluginData or ProcedureData. Evaluation failures go through SetTestStatusAfterEvaluation, so
 * only the first non-Passed status is kept.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.IO;
    using System.Resources;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.Data;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
    using Agilent.LabDeviceToolkit.Xml;
    using Agilent.JALTERIX.Utilities.Csv;

    public partial class HoudiniSampleHandlerFunctionTest : HoudiniTestBase {

        /// <summary>
        /// Moves to the absolute park position, then to block 1 and reads the Y axis, moves back,
        /// then to block 0 and reads the X axis. A failed move returns early and leaves the
        /// remaining home position unset. The final move back to park ignores its result.
        /// </summary>
        public void DoZeroPointCheck() {
            // Any one of these three event codes ends the wait for a movement command.
            string[] succEvents = { "25026", "25027", "25028" };
            if(!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS -2,-2,0,0", false, succEvents, 10000))
                return;
            
            if(!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:BLOCK 1,5,10", false, succEvents, 10000))
                return;

            // The block-1 move places the axes where the Y coordinate is taken as the Y home
            // position.
            LCReplyData reply = ICLSampler.SendCommand("ACT:AXIS?");
            // The reply is read as comma-separated axis values, with X at index 0 and Y at index
            // 1. Parsing uses invariant culture.
            PluginData.ResultValues["Y_HomePos"].Value = double.Parse(
                reply.Reply.Split(',')[1],
                CultureInfo.InvariantCulture);


            // Returning to the park position before the second block move makes the X reading
            // start from the same place as the Y reading.
            if(!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS -2,-2,0,0", false, succEvents, 10000))
                return;
             
            if(!SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:BLOCK 0,5,10", false, succEvents, 10000))
                 return;

            reply = ICLSampler.SendCommand("ACT:AXIS?");
            // The X value is field 0 of the same comma-separated axis reply.
            PluginData.ResultValues["X_HomePos"].Value = double.Parse(
                reply.Reply.Split(',')[0],
                CultureInfo.InvariantCulture);

            SendAndWaitForEventAndCheckErrorEvents("TRANS:~MOVE:ABS -2,-2,0,0", false, succEvents, 10000);
        }

        /// <summary>
        /// Convenience overload with no aborted-event codes, so only the finished events end the
        /// wait and only "EE" error events fail the test.
        /// </summary>
        private bool SendAndWaitForEventAndCheckErrorEvents(string command, bool waitForAllEvents, string[] finishedEvents, int timeoutInMS)
        {
            return SendAndWaitForEventAndCheckErrorEvents(command, waitForAllEvents, finishedEvents, null, timeoutInMS);
        }

        /// <summary>
        /// Sends a command, waits for one of the finished (or aborted) events and checks what the
        /// device reported meanwhile. Returns true only if the reply had no error, no aborted code
        /// was seen and no event of type "EE" was recorded. In both failure cases the test is
        /// aborted as Failed and false is returned.
        /// </summary>
        private bool SendAndWaitForEventAndCheckErrorEvents(string command, bool waitForAllEvents, string[] finishedEvents, string[] abortedEvents, int timeoutInMS)
        {
            // Recording starts before sending, so events that the command triggers are captured
            // even if they arrive before the wait begins.
            EventContainer events = ICLSampler.RecordEvents();
            if(abortedEvents != null)
            {
                // Merging the aborted codes into the wait list lets the wait end on either success
                // or abort. Union also drops duplicate codes.
                finishedEvents = finishedEvents.Union(abortedEvents).ToArray();
            }
            LCReplyData reply = ICLSampler.SendAndWaitForEvent(command, waitForAllEvents, finishedEvents, timeoutInMS).LCReply;
            // On a rejected reply this returns before recording is switched off.
            if(!CheckReplyError(reply))
            {
                return false;
            }

            // Because sometimes event might be comming in along time, after sendcommand and waitforEvent done
            Thread.Sleep(500);

            // Stopping the recording after the pause fixes the set of events that the checks below
            // inspect.
            events.Recording = false;

            if(abortedEvents != null)
            {
                // Aborted codes are checked before generic errors, so an aborted event is reported
                // even if an "EE" event was also recorded.
                LCEventData abortedEvent = events.Events.Find(tmp => Array.Exists(abortedEvents, element => element == tmp.Code));
                if(abortedEvent != null)
                {
                    // The test comment gets the localized description, while the log line below
                    // gets the plain description of the same event.
                    string commentFinalResult = string.Format(Strings.FrictionTestDeviceError, abortedEvent.CodeDescriptionLocalized, abortedEvent.Code);
                    TestResult.SET_COMMENT = commentFinalResult;

                    commentFinalResult = string.Format(Strings.FrictionTestDeviceError, abortedEvent.CodeDescription, abortedEvent.Code);
                    AddLogLine(commentFinalResult, LOG_CATEGORY.LogWarning);

                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return false;
                }
            }
            // Only the first recorded event of type "EE" is reported; others are ignored.
            LCEventData errorEvent = events.Events.Find(tmp => tmp.EventType.Equals("EE"));
            if(errorEvent != null)
            {
                string commentFinalResult = string.Format(Strings.FrictionTestDeviceError, errorEvent.CodeDescriptionLocalized, errorEvent.Code);
                TestResult.SET_COMMENT = commentFinalResult;

                commentFinalResult = string.Format(Strings.FrictionTestDeviceError, errorEvent.CodeDescription, errorEvent.Code);
                AddLogLine(commentFinalResult, LOG_CATEGORY.LogWarning);

                TestAutomation.Abort(TESTSTATUS.Failed);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Returns false only when the device reply carries an error. The out flag is true only
        /// when reply parameter 1 equals exactly 1.0, and any other value counts as no needle.
        /// </summary>
        public bool CheckNeedleExists(int needle, out bool needleExists)
        {
            needleExists = false;
            LCReplyData reply = ICLSampler.SendCommand(string.Format("NEEDLE:~EXIST? {0}", needle));
            if(!CheckReplyError(reply))
                return false;

            if(1.0 == reply.GetDoubleParam(1))
            {
                needleExists = true;
            }
            return true;
        }
        /// <summary>
        /// Reads the needle-park reference rows written after minimumTime and copies their values
        /// into the left (needle 1) or right (needle 2) result values, setting the matching done
        /// flag. Returns false if no buffer could be read, no row is newer than minimumTime, a row
        /// names another needle, or parsing fails.
        /// </summary>
        private bool ReadNdleRepoBuffer(DateTime minimumTime, out bool leftNeedleDone, out bool rightNeedleDone)
        {
            leftNeedleDone = false;
            rightNeedleDone = false;

            // The store flag picks which buffer is tried first. An empty first result falls back
            // to ARV_NDLE_REPO below.
            string diagBufferName = isStoreAutoreferencingData ? "AR_NDLE_REPO" : "ARV_NDLE_REPO";
            LCDiagData diagData;
            bool anySuccess = false;
            List<string> rows = new List<string>();
            // The first read passes false so a missing buffer is not logged; the fallback read
            // uses the logging overload.
            bool result = GetDiagBuffer(diagBufferName, false, out diagData);
            if(result)
            {
                anySuccess = true;
                try
                {
                    foreach(string dataRow in diagData.Data[0].Values)
                    {
                        // Field 0 is a Unix timestamp in seconds. For example "1000" is 1000
                        // seconds after 1970-01-01 and is kept only if later than minimumTime. A
                        // parse failure ends this scan silently, keeping the rows found so far and
                        // leaving anySuccess true.
                        if(new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(long.Parse(dataRow.Split(',')[0].Trim())) > minimumTime)
                        {
                            rows.Add(dataRow); // to remember this row
                        }
                    }
                }
                catch
                {
                }
            }
            // The fallback also runs when the first buffer read succeeded but had no row newer
            // than minimumTime.
            if(rows.Count == 0)
            {
                diagBufferName = "ARV_NDLE_REPO";
                result = GetDiagBuffer(diagBufferName, out diagData);
                if(result)
                {
                    anySuccess = true;
                    try
                    {
                        foreach(string dataRow in diagData.Data[0].Values)
                        {
                            if(new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(long.Parse(dataRow.Split(',')[0].Trim())) > minimumTime)
                            {
                                rows.Add(dataRow); // to remember this row
                            }
                        }
                    }
                    catch
                    {
                        // Unlike the first scan, a parse failure here counts as not having read
                        // any buffer.
                        anySuccess = false;
                    }
                }
            }
            if(!anySuccess)
            {
                AddLogLine(string.Format("Could not get diag buffer AR_NDLE_REPO/ARV_NDLE_REPO"), LOG_CATEGORY.LogWarning);
                return false;
            }
            // Reaching this point means a buffer was read but none of its rows is newer than
            // minimumTime.
            if(rows.Count < 1)
            {
                AddLogLine(string.Format("No data found in {0} done after timestamp {1}", diagBufferName, minimumTime), LOG_CATEGORY.LogWarning);
                return false;
            }
            try
            {
                foreach(string line in rows)
                {
                    try
                    {
                        string[] cells = line.Split(',');
                        // Rows without exactly 18 fields are skipped without a message. Field 2
                        // holds the needle number, and fields 6 to 17 hold the values copied
                        // below.
                        if(cells.Length == 18)
                        {
                            int needle = int.Parse(cells[2]);
                            // When several rows name the same needle, the later row in the buffer
                            // overwrites the values of the earlier one.
                            if(needle == 1)
                            {
                                leftNeedleDone = true;
                                ProcedureData.ResultValues.NHP_Z1_NeedleFetched_Left.Value = double.Parse(cells[9].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z2_NeedleFetched_Left.Value = double.Parse(cells[10].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z2_UpperBlock_Left.Value = double.Parse(cells[8].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z2_LowerBlock_Left.Value = double.Parse(cells[7].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleTouchSeat_Left.Value = double.Parse(cells[11].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleTouchSeatCurrent_Left.Value = double.Parse(cells[12].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleSpring_Left.Value = double.Parse(cells[13].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleSpringCurrent_Left.Value = double.Parse(cells[14].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStation_Left.Value = double.Parse(cells[6].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStationCurrent_Left.Value = double.Parse(cells[15].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStation_5A_Left.Value = double.Parse(cells[16].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStationCurrent_5A_Left.Value = double.Parse(cells[17].Trim(), CultureInfo.InvariantCulture);

                            }
                            else if(needle == 2)
                            {
                                rightNeedleDone = true;
                                ProcedureData.ResultValues.NHP_Z1_NeedleFetched_Right.Value = double.Parse(cells[9].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z2_NeedleFetched_Right.Value = double.Parse(cells[10].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z2_UpperBlock_Right.Value = double.Parse(cells[8].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z2_LowerBlock_Right.Value = double.Parse(cells[7].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleTouchSeat_Right.Value = double.Parse(cells[11].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleTouchSeatCurrent_Right.Value = double.Parse(cells[12].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleSpring_Right.Value = double.Parse(cells[13].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_NeedleSpringCurrent_Right.Value = double.Parse(cells[14].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStation_Right.Value = double.Parse(cells[6].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStationCurrent_Right.Value = double.Parse(cells[15].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStation_5A_Right.Value = double.Parse(cells[16].Trim(), CultureInfo.InvariantCulture);
                                ProcedureData.ResultValues.NHP_Z1_BlockOnParkStationCurrent_5A_Right.Value = double.Parse(cells[17].Trim(), CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                // Returning here keeps any values and done flags already set by
                                // earlier rows.
                                AddLogLine(string.Format("Something is wrong, diag buffer {0} contains data for a needle {1}!? Call SW Eng", diagBufferName, needle), LOG_CATEGORY.LogWarning);
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        AddLogLine(string.Format("Error while internally parsing {0}", diagBufferName), LOG_CATEGORY.LogWarning);
                        return false;
                    }
                }
            }
            catch(Exception)
            {
                AddLogLine(string.Format("Error while parsing {0}", diagBufferName), LOG_CATEGORY.LogWarning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Overload that logs a failed read. Note that an empty buffer is logged in both overloads.
        /// </summary>
        bool GetDiagBuffer(string buffer, out LCDiagData diagdata)
        {
            return GetDiagBuffer(buffer, true, out diagdata);
        }
        /// <summary>
        /// Lists a diagnosis buffer by name and returns true only if the reply was accepted,
        /// carries LCDiagData and its first data set has at least one value. On an empty buffer
        /// diagdata is already set but false is returned.
        /// </summary>
        bool GetDiagBuffer(string buffer, bool doWriteLogLineErrors, out LCDiagData diagdata)
        {
            diagdata = null;
            LCReplyData reply = this.ICLSampler.SendCommand(string.Format("DIAG:LIST '{0}'", buffer));
            if(!reply.IsAcceptedCommand || reply.AdditionalLabDeviceData as LCDiagData == null)
            {
                if(doWriteLogLineErrors)
                {
                    AddLogLine(string.Format("Could not get diag buffer {0}", buffer), LOG_CATEGORY.LogWarning);
                }
                return false;
            }
            diagdata = reply.AdditionalLabDeviceData as LCDiagData;
            if(diagdata.Data[0].Values.Count < 1)
            {
                AddLogLine(string.Format("No data in diag buffer {0}", buffer), LOG_CATEGORY.LogMessage);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Keeps only the first downgrade. While the stored status is Passed it takes the given
        /// status; after that, later calls change nothing. For example, Done followed by Failed
        /// stays Done.
        /// </summary>
        private void SetTestStatusAfterEvaluation(TESTSTATUS testStatus)
        {
            if(testStatusAfterEvaluation == TESTSTATUS.Passed)
            {
                testStatusAfterEvaluation = testStatus;
            }
        }
        /// <summary>
        /// Runs automatic referencing through a modal dialog, then reads the offset positions and
        /// diagnosis buffers and evaluates them. Cancelling aborts the test as AbortedbyUser, and a
        /// dialog that did not finish aborts it as Failed. tsStart and tsEnd bound the time window
        /// used for buffer reading and metadata export.
        /// </summary>
        public void DoAutoReferencing()
        {
            DialogResult dialogResult;
            ControlScreenHoudiniAutoReferencingDialog dialog;

            if(doSkipAutoreferencing)
            {
                return;
            }

            currentTestPhase = KnownErrorEvent.TestPhaseType.AutoReferencing;

            // The written-info results start at "0". The infoEvents entries below link event codes
            // to these results with an expected count.
            ProcedureData.ResultValues.Info_Ref_pin_AR_written.ValueStr = "0";
            ProcedureData.ResultValues.Info_Hotel_AR_written.ValueStr = "0";
            ProcedureData.ResultValues.Info_Needle_park_AR_written.ValueStr = "0";

            bool existingHotelExpected = bool.Parse(ProcedureData.TestValues.RefFrameHotel.ValueStr);
            // Module time, not PC time, is used so the window matches the timestamps the device
            // writes into its buffers.
            DateTime tsStart = GetModuleTime();

            infoEvents = new Dictionary<int, ExpectedEventresult>();
            infoEvents.Add(25096, new ExpectedEventresult(ProcedureData.ResultValues.Info_Hotel_AR_written, 1));

            bool needle1Exist = false;
            // A failed needle query returns before the dialog, with infoEvents only partly filled.
            if(!CheckNeedleExists(1, out needle1Exist))
                return;

            // Signaled here so that the WaitOne after the dialog passes, unless the handle has
            // been reset in between.
            blockProcedureIfErrorHandlerActive.Set();

            infoEvents.Add(25093, new ExpectedEventresult(ProcedureData.ResultValues.Info_Needle_park_AR_written, needle1Exist ? 2 : 1)); // expected one time (none) or two times (at hotel + first park station available)
            infoEvents.Add(25090, new ExpectedEventresult(ProcedureData.ResultValues.Info_Ref_pin_AR_written, 1));

            bool isARNeeded = houdiniDevice.IsAutoReferencingRequired;
            dialog = new ControlScreenHoudiniAutoReferencingDialog();

            dialog.Text = Strings.FrictionTestStepPerformAutomaticReferencing;
            dialog.ShowCancel = true;
            // ShowCancel is set twice; the later false is the value in effect, so the dialog
            // offers no cancel button.
            dialog.SimpleUserInterface = true; // new UI

            dialog.ShowCancel = false;
            dialog.AutoReferencingControl.DoAutoStart = true;
            dialog.SimpleUserInterfaceText = Strings.AutoRefAutoStartPleaseWaitMessage;

            dialog.HoudiniDevice = this.houdiniDevice;
            // The dialog writes its referencing results to the device when the device requires
            // referencing or when storing is requested.
            dialog.AutoReferencingControl.DoAutoReferencingWriteToDevice = isARNeeded || isStoreAutoreferencingData;
            dialog.AutoReferencingControl.AutoReferencingKind = isIncludeWashportInAutoreferencing
                                                                    ? HoudiniDevice.AutoReferencingKind.Complete
                                                                    : HoudiniDevice.AutoReferencingKind.CompleteWithoutWashport;

            dialogResult = DialogResult.None;
            AutoReferencingExecutionState dialogState = AutoReferencingExecutionState.NotStarted;
            // ShowDialog runs on the UI thread of the first open form. EndInvoke blocks this test
            // thread until the dialog has closed, so dialogResult and dialogState hold the values
            // the lambda assigned.
            IAsyncResult FormInvokeResult = Application.OpenForms[0].BeginInvoke((MethodInvoker)(() =>
            {
                dialogResult = dialog.ShowDialog(Application.OpenForms[0]);
                dialogState = dialog.State;
                dialog.Dispose();
            }));
            Application.OpenForms[0].EndInvoke(FormInvokeResult); // wait for invoked dialog to be finished

            if(dialogResult == DialogResult.Cancel)
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
            else
            {
                // The short pause and WaitOne let a running error handler finish before the
                // results are evaluated.
                Thread.Sleep(400);
                blockProcedureIfErrorHandlerActive.WaitOne();

                // The dialog state is judged only while the test is still Passed. Otherwise
                // evaluation goes on with the status as it is.
                if(TestStatus == TESTSTATUS.Passed)
                {
                    // NotStarted, Executing and Error all count as failure. Only the remaining
                    // states let the evaluation continue.
                    switch (dialogState) {
                            case AutoReferencingExecutionState.NotStarted:
                            case AutoReferencingExecutionState.Executing:
                            case AutoReferencingExecutionState.Error: {
                                    TestResult.SET_COMMENT = Strings.FrictionTestCommentAutoRefFailed;
                                    TestAutomation.Abort(TESTSTATUS.Failed);
                                    return;
                                }
                            default:
                                // continue
                                break;
                    }
                }

                DateTime tsEnd = GetModuleTime();


                // The wash validation buffer is read only when a module under test exists and its
                // firmware is at least 7.31.
                if(ModuleUnderTest != null && ModuleUnderTest.IsFWRevisionAtLeast(7, 31))
                {
                    ReadDiagnosisBuffers("AR_WASH_VALIDATE", "AR_WASH_VALIDATE");
                }
                Dictionary<PositionNames, OffsetPosition> offsetPositions;
                if(!InitAndReadAllOffsetPositions(out offsetPositions))
                    return;

                // The flag records whether reading and evaluating the buffers since tsStart
                // succeeded. The test goes on even if it did not.
                isReadingAutoRefBuffersPassed = ReadBuffersAndEvaluate(tsStart);

                if(TestStatus == TESTSTATUS.Passed)
                {
                    // Motor metadata for the export covers the interval tsStart to tsEnd. Failing
                    // to get it aborts the test.
                    if(!GetMetaDataForAutoRefExport(tsStart, tsEnd))
                    {
                        TestResult.SET_COMMENT = Strings.FrictionTestCommentReadMotorDataFailed;
                        TestAutomation.Abort(TESTSTATUS.Failed);
                        return;
                    }
                }
                isAllMandatoryReferencePointsExistingAndValid = AllMandatoryReferencePointsExistingAndValid(offsetPositions, existingHotelExpected);
                // Clearing the map ends the counting of info events once this phase is over.
                infoEvents.Clear();
            }
        }

        /// <summary>
        /// Resets the encoder diagnostic data of drives 0 to 3, loading the module first if needed.
        /// A rejected reset marks the step failed but does not stop the loop, so later failures
        /// overwrite the result text and only the last failing drive is named.
        /// </summary>
        public void DoResetDriveEncoderDiagnosticData()
        {
            if(ICLSampler == null)
            {
                LoadICLModule();
            }
            for(int driveNo = 0; driveNo < 4; ++driveNo)
            {
                LCReplyData cmdResult = ICLSampler.SendCommand("DRIVE:~ENCE:RSET " + driveNo.ToString());

                if(!cmdResult.IsAcceptedCommand)
                {
                    AddLogLine(string.Format("Couldn't reset drive encoder diagnostic data for drive {0}: {1}", driveNo, cmdResult.CodeDescription), LOG_CATEGORY.LogWarning);

                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = String.Format(Strings.FrictionTestCommentDriveEncoderResetError, ConvertToDriveName(driveNo));
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 0;
                    ProcSteps[CurrentProcStepIndex].STEPSTATUS = STEPSTATUS.Failed;
                }
            }
        }

        /// <summary>
        /// Queries serial and encoder data of drives 0 to 3, stores a log string per motor, marks
        /// drives whose counters exceed the thresholds, can export all rows to CSV, and writes one
        /// evaluation result. A rejected query or a missing result value returns at once, skipping
        /// the remaining drives, the export and the final evaluation.
        /// </summary>
        public void DoDriveEncoderCheck()
        {
            if(ICLSampler == null)
            {
                LoadICLModule();
            }
            if(!isRobotMetaDataCollected)
            {
                CollectRobotMetaData();
            }

            // Indices 2 to 8 of this array are the limits compared in the loop below; indices 0
            // and 1 are not read.
            int[] threshold = new int[9];

            int provided_platform_drives_q = 0;
            int[] isDriveInvalid = new[] { 0, 0, 0, 0 };

            string[] motorNames = new[] { "Motor_A_Encoder", "Motor_B_Encoder", "Motor_Z1_Encoder", "Motor_Z2_Encoder" };

            List<string[]> logLinesForCsv = new List<string[]>();
            List<int> drivesInvalidNumbers = new List<int>();

            for (var driveNo = 0; driveNo < 4; ++driveNo)
            {
                // serial
                LCReplyData result_serial = ICLSampler.SendCommand("DRIVE:SER? " + driveNo.ToString());
                if(!result_serial.IsAcceptedCommand)
                {
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = String.Format(Strings.FrictionTestCommentDriveEncoderErrorSerial, ConvertToDriveName(driveNo));
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.IsValid = false;
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 0;
                    SetTestStatusAfterEvaluation(TESTSTATUS.Done);
                    return;
                }

                // data
                LCReplyData result = ICLSampler.SendCommand("DRIVE:~ENCE? " + driveNo.ToString());
                // The encoder reply must have exactly 10 comma-separated fields, matching the
                // columns motorNo to encPos of the CSV header.
                if(!result.IsAcceptedCommand || !(result.Reply.Split(',').Length == 10))
                {
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = String.Format(Strings.FrictionTestCommentDriveEncoderErrorValues, driveNo.ToString());
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.IsValid = false;
                    ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 0;
                    SetTestStatusAfterEvaluation(TESTSTATUS.Done);
                    return;
                }

                DataResultValue logResults;
                // Each drive number indexes motorNames, so drive 2 writes to Motor_Z1_Encoder.
                if(!PluginData.ResultValues.TryGetValue(motorNames[driveNo], out logResults))
                {
                    AddLogLine("Result value " + motorNames[driveNo] + " not found", LOG_CATEGORY.LogWarning);

                    // In development mode a missing result value aborts the whole test; otherwise
                    // only the step is marked failed.
                    if(isDevelopmentMode)
                    {
                        TestResult.SET_COMMENT = "Result value " + motorNames[driveNo] + " not found";
                        TestAutomation.Abort(TESTSTATUS.Failed);
                    }
                    else
                    {
                        ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = Strings.StatusInternalError;
                        ProcedureData.ResultValues.EvaluationResultDriveEncoders.IsValid = false;
                        ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 0;
                        ProcSteps[CurrentProcStepIndex].STEPSTATUS = STEPSTATUS.Failed;
                    }
                    return;
                }

                var resultValues = "";
                // The log string is timestamp, module serial, motor serial and then the raw
                // 10-field reply, all comma separated.
                var timeStamp = resultValues = DateTime.Now.ToString("yyyy-MM-dd_HH_mm", CultureInfo.InvariantCulture);
                resultValues = resultValues + "," + ICLSampler.LcModule.ModuleSerial + ",";
                resultValues = resultValues + result_serial.GetStringParam(1) + ",";
                resultValues += result.Reply;
                logResults.ValueStr = resultValues;

                var data = result.Reply.Split(',');
                var invalid = false;
                // Compares reply fields 2 to 8 (posCor to corrPos in the CSV header) with the
                // threshold of the same index. Fields motorNo, idxSeen and encPos are not checked.
                // One field above its threshold marks the drive invalid.
                for (var i = 2; i < threshold.Length; ++i)
                {
                    var ok = int.Parse(data[i]);
                    if (ok > threshold[i])
                        invalid = true;
                }
                if (invalid)
                {
                    drivesInvalidNumbers.Add(driveNo);
                    isDriveInvalid[driveNo] = 1;
                    ++provided_platform_drives_q;
                    logResults.IsValid = false;
                }
                else
                {
                    logResults.IsValid = true;
                }

                // The CSV row has 4 leading columns plus the 10 reply fields, 14 in all, matching
                // the 14 header names.
                var values = new List<string>();
                values.Add(timeStamp);
                values.Add(ICLSampler.LcModule.ModuleSerial);
                values.Add(result_serial.GetStringParam(1));
                values.Add(invalid ? "1" : "0");
                values.AddRange(result.Reply.Split(','));
                logLinesForCsv.Add(values.ToArray());
            }

            // Check if export enabled
            var doExport = false;
            DataTestValue exportEnabled;
            // A missing or unparsable ExportEncoderLog value leaves doExport false.
            if (PluginData.TestValues.TryGetValue("ExportEncoderLog", out exportEnabled))
            {
                bool.TryParse(exportEnabled.ValueStr, out doExport);
            }

            if (doExport)
            {
                var tempFile = System.IO.Path.GetTempFileName();

                var header = "dateTime,moduleSerNo,motorSerNo,failed,motorNo,idxSeen,posCor,serError,wroPos,imposPos,miss,quadError,corrPos,encPos";
                string message;
                // If the CSV export fails, the temporary file is deleted and the method returns,
                // which also skips the evaluation result at the end.
                if (!CSVHandling.ExportValuesToCSVLines(tempFile, header.Split(','), logLinesForCsv, true, Encoding.Default, out message))
                {
                    try
                    {
                        System.IO.File.Delete(tempFile);
                    }
                    catch
                    { }
                    return;
                }

                try
                {
                    if (System.IO.File.Exists(tempFile))
                    {
                        // The file content is read before the file is deleted; its text becomes
                        // the second cell of a table row.
                        var content = System.IO.File.ReadAllText(tempFile);
                        System.IO.File.Delete(tempFile);

                        CreateCSVTable();

                        List<string> lst = new List<string>();
                        lst.Add("A67EncoderLogging.csv");
                        lst.Add(content);

                        // The row pairs a fixed file name with the CSV text. Exceptions while
                        // doing this are ignored, and evaluation continues.
                        csvTable.AddRow(lst);
                    }
                }
                catch
                { }
            }

            // Priority: invalid drives first, then missing motor calibration info, then a missing
            // robot assembly serial. Only the last keeps the result valid and uses visibility
            // level 40 instead of 0. If none apply, the result is not written here.
            if (drivesInvalidNumbers.Count > 0)
            {
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = String.Format(Strings.FrictionTestCommentDriveEncoderErrorneous, string.Join(",", ConvertToDriveNames(drivesInvalidNumbers).ToArray()));
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.IsValid = false;
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 0;
                SetTestStatusAfterEvaluation(TESTSTATUS.Done);
            }
            else if(!isMotorInfoOK)
            {
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = Strings.FrictionTestCommentDriveCalibrationDataMissing;
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.IsValid = false;
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 0;
                SetTestStatusAfterEvaluation(TESTSTATUS.Done);
            }
            else if(!isRobotAssySerialOK)
            {
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.ValueStr = Strings.FrictionTestCommentDriveSerialMissing;
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.IsValid = true;
                ProcedureData.ResultValues.EvaluationResultDriveEncoders.TestXmlItem.SET_MIN_VISIBILITY_LEVEL = 40;
            }
        }

        /// <summary>
        /// Maps each drive number to its display name through the string resources, keeping the
        /// input order; an empty list gives an empty list.
        /// </summary>
        private List<string> ConvertToDriveNames(List<int> driveNumbers)
        {
            var driveNames = new List<string>();
            ResourceManager rmgr = Strings.ResourceManager;
            foreach(var driveNumber in driveNumbers)
            {
                driveNames.Add(ConvertToDriveName(rmgr, driveNumber));
            }
            return driveNames;
        }

        /// <summary>
        /// Overload that uses the Strings resource manager for a single drive number.
        /// </summary>
        private string ConvertToDriveName(int driveNumber) {
            return ConvertToDriveName(Strings.ResourceManager, driveNumber);
        }
    }
}
