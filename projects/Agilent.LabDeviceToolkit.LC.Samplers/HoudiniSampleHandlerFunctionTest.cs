/*
 * Runs a sampler function test and turns instrument error events into diagnoses for the operator.
 * The constructor fills two lookup tables. One holds known error events, each with a code, a
 * parameter filter, a priority, a test phase and reason texts. The other holds known
 * friction-evaluation failures. It also wires the TestAutomation Started and Finished handlers:
 * Started builds the procedure data and tells the base auto error handler to ignore every known
 * code. Finished records the execution environment, gathers robot metadata if it is still missing,
 * sends a closing command and copies the user data. The filter helpers keep only the
 * lowest-priority matches. HandleErrorEvent and ShowKnownErrorEventDialog show a confirmation form
 * on the UI thread of the first open form, store its hint text in the result values and may abort
 * the test.
 */
using System;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Agilent.LabDeviceToolkit.UIControls;
using System.Windows.Forms;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;
using Agilent.LabDeviceToolkit.UIControls2;
using ZedGraph;
using System.Reflection;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HoudiniSampleHandlerFunctionTest : HoudiniTestBase
    {
        /// <summary>
        /// Built anew in the Started handler from PluginData, so it is null until automation has
        /// started.
        /// </summary>
        private HoudiniSampleHandlerFunctionTestData ProcedureData;
        private List<FrictionItem> FrictionItems { get; set; }
        private Xml.TABLE csvTable;
        private int WaitEvent { get; set; }
        public ManualResetEvent WaitEventHandler { get; set; }

        private List<UserResultOrLimitData> userResultData;
        private List<UserResultOrLimitData> userLimitData;
        private bool isReadingAutoRefBuffersPassed;
        private bool isAllMandatoryReferencePointsExistingAndValid;
        private bool isStoreAutoreferencingData;
        private bool isIncludeWashportInAutoreferencing;
        private bool isMotorInfoOK;
        private bool isRobotAssySerialOK;
        private bool isRobotMetaDataCollected;
        private Dictionary<int, ExpectedEventresult> infoEvents { get; set; }
        private bool isDriveRangeEvaluationPassed;
        private TESTSTATUS testStatusAfterEvaluation;
        private string resultCommentAfterEvaluation;
        private bool doSkipAutoreferencing;
        private bool isDevelopmentMode;
        /// <summary>
        /// Four flags, all set to true by the constructor.
        /// </summary>
        private bool[] motorTagAvailable;
        private HoudiniDevice houdiniDevice;
        /// <summary>
        /// Starts at tick zero and is handed to every confirmation dialog as its
        /// DeviceTestStartTime.
        /// </summary>
        private DateTime deviceTestStartTime;
        /// <summary>
        /// Created signaled, so a wait on it passes at once until someone resets it.
        /// </summary>
        private ManualResetEvent blockProcedureIfErrorHandlerActive;
        private List<KnownErrorEvent> knownErrorEvents;
        private List<KnownErrorEvent> knownFrictionErrors;
        /// <summary>
        /// Reentrancy guard for HandleErrorEvent. It is set before the dialog is shown and cleared
        /// only on the path that does not abort.
        /// </summary>
        private bool isAlreadyHandlingErrorEvent;
        /// <summary>
        /// Phase used to narrow known-error matches and passed to the dialogs; it starts at Init.
        /// </summary>
        private KnownErrorEvent.TestPhaseType currentTestPhase;
        private List<KnownErrorEvent> invalidKnownFrictionErrors;
        /// <summary>
        /// These four buffer lists stay null until something assigns them.
        /// </summary>
        private List<Dictionary<string, string>> arpinBufferValues;
        private List<Dictionary<string, string>> arneedleBufferValues;
        private List<Dictionary<string, string>> arhotelBufferValues;
        private List<Dictionary<string, string>> arwashportBufferValues;
        /// <summary>
        /// Minimum visibility level given to the CSV table, which keeps it out of lower visibility
        /// levels.
        /// </summary>
        private static int hiddenItemsMinVisibilityLevel = 10;
  
        public HoudiniSampleHandlerFunctionTest()
        {
            IsTest = true;
            PlayMelodyOnError = false;
            houdiniDevice = null;
            deviceTestStartTime = new DateTime(0);
            WaitEvent = -1;
            FrictionItems = new List<FrictionItem>();

            testStatusAfterEvaluation = TESTSTATUS.Passed;
            resultCommentAfterEvaluation = string.Empty;
            doSkipAutoreferencing = false;
            isDevelopmentMode = false;
            isIncludeWashportInAutoreferencing = false;
            isStoreAutoreferencingData = false;
            isRobotMetaDataCollected = false;
            isDriveRangeEvaluationPassed = true;
            motorTagAvailable = new bool[] { true, true, true, true };

            blockProcedureIfErrorHandlerActive = new ManualResetEvent(true);
            arpinBufferValues = null;
            arneedleBufferValues = null;
            arhotelBufferValues = null;
            arwashportBufferValues = null;

            currentTestPhase = KnownErrorEvent.TestPhaseType.Init;
            isAlreadyHandlingErrorEvent = false;
            knownErrorEvents = new List<KnownErrorEvent>();
            // default error search
            knownErrorEvents.Add(new KnownErrorEvent(25038, -1, 10, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsInternalError));
            // Argument order: error code, parameter (a negative value matches any parameter),
            // priority (the lowest value wins in the filters), test phase, then one or more reason
            // strings.
            knownErrorEvents.Add(new KnownErrorEvent(25227, -1, 20, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsMotorTag));
            knownErrorEvents.Add(new KnownErrorEvent(25236, -1, 20, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsMotorTag));

            // Code 25151 comes with parameters 1 to 4 at priority 40 and again with -1 at priority
            // 50. An Init event 25151 with parameter 2 matches both entries, and the filter keeps
            // only the priority-40 entry for parameter 2, which is more specific.
            knownErrorEvents.Add(new KnownErrorEvent(25151, 1, 40, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition, Strings.FrictionTestWellKnownReasonsMotor0));
            knownErrorEvents.Add(new KnownErrorEvent(25151, 2, 40, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition, Strings.FrictionTestWellKnownReasonsMotor1));
            knownErrorEvents.Add(new KnownErrorEvent(25151, 3, 40, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsMotor2));
            knownErrorEvents.Add(new KnownErrorEvent(25151, 4, 40, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsMotor3));

            knownErrorEvents.Add(new KnownErrorEvent(25235, 1, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsDefectiveFuseMainboard, Strings.FrictionTestWellKnownReasonsMotor0));
            knownErrorEvents.Add(new KnownErrorEvent(25235, 2, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsDefectiveFuseMainboard, Strings.FrictionTestWellKnownReasonsMotor1));
            knownErrorEvents.Add(new KnownErrorEvent(25235, 3, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsDefectiveFuseMainboard, Strings.FrictionTestWellKnownReasonsMotor2));
            knownErrorEvents.Add(new KnownErrorEvent(25235, 4, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsDefectiveFuseMainboard, Strings.FrictionTestWellKnownReasonsMotor3));

            // Codes appear again under other phases (25151 in Init, FrictionTest and
            // AutoReferencing), so a lookup that gives a phase returns only that phase's reasons.
            knownErrorEvents.Add(new KnownErrorEvent(25151, -1, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25121, -1, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25028, -1, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25147, -1, 50, KnownErrorEvent.TestPhaseType.Init, Strings.FrictionTestWellKnownReasonsTransportMaterial, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));

            knownErrorEvents.Add(new KnownErrorEvent(25151, -1, 50, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25128, -1, 50, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));

            // Parameter 0 matches only an event whose parameter is exactly 0, unlike the -1
            // entries.
            knownErrorEvents.Add(new KnownErrorEvent(25098, 0, 40, KnownErrorEvent.TestPhaseType.AutoReferencing, Strings.FrictionTestWellKnownReasonsHotelConfigurationWrong, Strings.FrictionTestWellKnownReasonsDrawerOpened, Strings.FrictionTestWellKnownReasonsSampleTrayMissing));
            knownErrorEvents.Add(new KnownErrorEvent(25095, -1, 40, KnownErrorEvent.TestPhaseType.AutoReferencing, Strings.FrictionTestWellKnownReasonsNeedleParkStationShiftedOrLoose, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25151, -1, 50, KnownErrorEvent.TestPhaseType.AutoReferencing, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25092, -1, 50, KnownErrorEvent.TestPhaseType.AutoReferencing, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownErrorEvents.Add(new KnownErrorEvent(25147, -1, 50, KnownErrorEvent.TestPhaseType.AutoReferencing, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));

            // friction test error search
            knownFrictionErrors = new List<KnownErrorEvent>();
            // This overload takes a string key first, then 0, the priority, a failure comment, the
            // phase and the reason. The list is kept apart from knownErrorEvents, so codes
            // registered with the auto error handler come only from the other table.
            knownFrictionErrors.Add(new KnownErrorEvent("Z1_DownBoth", 0, 50, Strings.FrictionTestCommentZ1EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z2_DownBoth", 0, 50, Strings.FrictionTestCommentZ2EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z1_UpBoth", 0, 50, Strings.FrictionTestCommentZ1EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z2_UpBoth", 0, 50, Strings.FrictionTestCommentZ2EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z1_DownSingle", 0, 50, Strings.FrictionTestCommentZ1EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z1_UpSingle", 0, 50, Strings.FrictionTestCommentZ1EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z2_DownSingle", 0, 50, Strings.FrictionTestCommentZ2EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("Z2_UpSingle", 0, 50, Strings.FrictionTestCommentZ2EvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsSpindle));
            knownFrictionErrors.Add(new KnownErrorEvent("A_FrontSingle", 0, 50, Strings.FrictionTestCommentYAxisEvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownFrictionErrors.Add(new KnownErrorEvent("A_BackSingle", 0, 50, Strings.FrictionTestCommentYAxisEvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownFrictionErrors.Add(new KnownErrorEvent("B_LeftSingle", 0, 50, Strings.FrictionTestCommentXAxisEvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            knownFrictionErrors.Add(new KnownErrorEvent("B_RightSingle", 0, 50, Strings.FrictionTestCommentXAxisEvaluationFailed, KnownErrorEvent.TestPhaseType.FrictionTest, Strings.FrictionTestWellKnownReasonsBeltNotGoodCondition));
            // Starts empty.
            invalidKnownFrictionErrors = new List<KnownErrorEvent>();

            // Two result entries with empty values. They are looked up by key through
            // FindResultData.
            userResultData = new List<UserResultOrLimitData>
            {
                new UserResultOrLimitData("RobotAssySerial", Strings.FrictionTestResValRobotAssemblySerial,string.Empty),
                new UserResultOrLimitData("RobotBeltRevision", Strings.FrictionTestResValRobotBeltRevision,string.Empty)
            };

            // Empty, so FindLimitData returns null for every key until entries are added.
            userLimitData = new List<UserResultOrLimitData>
            {
            };

            // Runs when automation starts, so PluginData must be available by then for the
            // procedure data to be built.
            TestAutomation.Started += (a, b) =>
            {
                ProcedureData = new HoudiniSampleHandlerFunctionTestData(PluginData);

                List<Data.Event> ignoreTheseEvents = new List<Data.Event>();
                foreach (KnownErrorEvent knownErrorEvent in knownErrorEvents)
                {
                    // One entry per table row, so a code listed several times, such as 25151, is
                    // added several times. The int code is cast to uint.
                    ignoreTheseEvents.Add(new Data.Event() { No = (uint)knownErrorEvent.Code });
                }
                if (ignoreTheseEvents.Count > 0)
                {
                    AddAutoErrorHandlerEventsToIgnore(ignoreTheseEvents.ToArray());
                }

            };
            // Each step here is guarded on its own, so a failure in one still lets the later
            // steps, and CopyUserData, run.
            TestAutomation.Finished += (a, b) =>
                        {
                    //// try to collect the version information
                    if (PluginData != null && PluginData.ResultValues != null)
                    {
                        // The value is written only when the result set already has an
                        // "ExecutionEnvironment" key; no key is created.
                        if (PluginData.ResultValues.ContainsKey("ExecutionEnvironment"))
                        {
                            string strValue = this.GetExecutionEnvironment();
                            PluginData.ResultValues["ExecutionEnvironment"].ValueStr = strValue;
                            PluginData.ResultValues["ExecutionEnvironment"].ValueStrLocalized = strValue;
                        }

                        // Metadata is collected only if it was not gathered earlier; any exception
                        // is swallowed so teardown continues.
                        if (this.isRobotMetaDataCollected == false)
                        {
                            try
                            {
                                this.CollectRobotMetaData();
                            }
                            catch { }
                        }
                    }
                    try
                    {
                        // Exceptions from the instrument are ignored so that CopyUserData is
                        // always reached.
                        this.Instrument.SendCommand(this.ModuleUnderTest, "HPS:~AMPS:DFLT");
                    }
                    catch { }
                    this.CopyUserData();
                };
        }

        /// <summary>
        /// Puts this assembly's string resources ahead of those from the base class in the
        /// collection it returns.
        /// </summary>
        protected override Collection<System.Resources.ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<System.Resources.ResourceManager> managersBasis = base.ResourceStringManagers;
                managersBasis.Insert(0, Strings.ResourceManager);
                return managersBasis;
            }
        } 
  
        /// <summary>
        /// Valid indexes are 0 to Length-1. An index out of range or a null ProcSteps is ignored
        /// without error.
        /// </summary>
        private void SetStepStatus(int index, STEPSTATUS status)
        {
            if (this.ProcSteps != null && index >= 0 && index + 1 <= this.ProcSteps.Length)
            {
                this.ProcSteps[index].STEPSTATUS = status;
            }
        }

        /// <summary>
        /// Parses with the invariant culture and writes the value back in the current culture. Text
        /// that does not parse is left as it is, and empty text is skipped.
        /// </summary>
        private void ConvertDateTimeToUserValue(object sender, StringEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text))
            {
                return;
            }

            DateTime userDateTime;
            if (DateTime.TryParse(e.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out userDateTime))
            {
                e.Text = userDateTime.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Replaces every '.' with the current decimal separator; for example, "1.5" becomes "1,5"
        /// under a culture that uses a comma.
        /// </summary>
        private void ConvertDecimalValueToUserValue(object sender, StringEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text))
            {
                return;
            }
            e.Text = e.Text.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Returns null when no entry has the key; if keys repeat, the first match wins.
        /// </summary>
        private UserResultOrLimitData FindResultData(string key)
        {
            return userResultData.Find(temp => temp.Key == key);
        }

        private UserResultOrLimitData FindLimitData(string key)
        {
            return userLimitData.Find(temp => temp.Key == key);
        }

        /// <summary>
        /// Creates the table only once; later calls return early because csvTable is already set.
        /// </summary>
        private void CreateCSVTable()
        {
            if (this.csvTable != null)
            {
                return;
            }

            List<string> columns = new List<string> { "CSV File", "Content" };
            this.csvTable = base.TestResult.TABLES.Add("CSV", columns);
            this.csvTable.SET_MIN_VISIBILITY_LEVEL = hiddenItemsMinVisibilityLevel;
        }

        /// <summary>
        /// Clears the stored EventData only for entries of the given phase; entries of other phases
        /// keep theirs.
        /// </summary>
        private void ResetAllKnownErrorEvents(KnownErrorEvent.TestPhaseType testPhase)
        {
            foreach (KnownErrorEvent knownErrorEvent in this.knownErrorEvents)
            {
                if (knownErrorEvent.TestPhase == testPhase)
                {
                    knownErrorEvent.EventData = null;
                }
            }
        }

        /// <summary>
        /// A null list yields an empty list. NotApplicable matches every phase; any other phase
        /// must match exactly. A negative Parameter in an entry matches any parameter. Of the
        /// matches, only those with the lowest Priority value survive, and ties are all kept. For
        /// example, matches at priorities 40, 50 and 40 leave the two entries at 40.
        /// </summary>
        internal static List<KnownErrorEvent> FilterKnownErrorEvents(List<KnownErrorEvent> knownErrorEvents, int code, int parameter, KnownErrorEvent.TestPhaseType testPhase)
        {
            if (knownErrorEvents == null)
            {
                return new List<KnownErrorEvent>();
            }
            List<KnownErrorEvent> foundEvents = knownErrorEvents.FindAll(temp =>
            {
                if (testPhase == KnownErrorEvent.TestPhaseType.NotApplicable)
                {
                    return ((temp.Code == code) && ((temp.Parameter < 0) || (temp.Parameter == parameter)));
                }
                else
                {
                    return ((temp.TestPhase == testPhase) && (temp.Code == code) && ((temp.Parameter < 0) || (temp.Parameter == parameter)));
                }
            });

            if (foundEvents.Count > 0)
            {
                int minPriority = int.MaxValue;
                foreach (KnownErrorEvent knownErrorEvent in foundEvents)
                {
                    minPriority = Math.Min(minPriority, knownErrorEvent.Priority);
                }
                // Walks backwards so that RemoveAt does not shift entries not yet checked.
                for (int i = foundEvents.Count - 1; i > -1; i--)
                {
                    if (foundEvents[i].Priority != minPriority)
                    {
                        foundEvents.RemoveAt(i);
                    }
                }
            }

            return foundEvents;

        }

        private List<KnownErrorEvent> FindKnownErrorEvents(int code, int parameter, KnownErrorEvent.TestPhaseType testPhase = KnownErrorEvent.TestPhaseType.NotApplicable)
        {
            return FilterKnownErrorEvents(this.knownErrorEvents, code, parameter, testPhase);
        }

        /// <summary>
        /// Same matching and priority pruning as FilterKnownErrorEvents, with an added check that
        /// HasOccurred equals hasOccured. It always searches this.knownErrorEvents.
        /// </summary>
        private List<KnownErrorEvent> FindKnownErrorEvents(int code, int parameter, bool hasOccured, KnownErrorEvent.TestPhaseType testPhase = KnownErrorEvent.TestPhaseType.NotApplicable)
        {
            List<KnownErrorEvent> foundEvents = this.knownErrorEvents.FindAll(temp =>
            {
                if (testPhase == KnownErrorEvent.TestPhaseType.NotApplicable)
                {
                    return ((temp.Code == code) && ((temp.Parameter < 0) || (temp.Parameter == parameter)) && (temp.HasOccurred == hasOccured));
                }
                else
                {
                    return ((temp.TestPhase == testPhase) && (temp.Code == code) && ((temp.Parameter < 0) || (temp.Parameter == parameter)) && (temp.HasOccurred == hasOccured));
                }
            });

            if (foundEvents.Count > 0)
            {
                int minPriority = int.MaxValue;
                foreach (KnownErrorEvent knownErrorEvent in foundEvents)
                {
                    minPriority = Math.Min(minPriority, knownErrorEvent.Priority);
                }
                for (int i = foundEvents.Count - 1; i > -1; i--)
                {
                    if (foundEvents[i].Priority != minPriority)
                    {
                        foundEvents.RemoveAt(i);
                    }
                }
            }

            return foundEvents;
        }
        /// <summary>
        /// The dialog gets the full known-error table and the current phase and runs the search
        /// itself. No match returns default(TESTSTATUS) without showing anything, and a call made
        /// while another is being handled returns NotSet. On OK the dialog's InstrumentError text
        /// is added to the comment. On any other result the first match's formatted description is
        /// added. If that match has a non-default TestStatus, the test is aborted: with that status
        /// after OK, with Failed otherwise.
        /// </summary>
        private TESTSTATUS HandleErrorEvent()
        {
            HoudiniFrictionTestConfirmationForm dialog = new HoudiniFrictionTestConfirmationForm();

            // this maybe blocked by interrupt handler
            Thread.Sleep(200);

            dialog.DeviceDriver = this.Instrument.DeviceDriver;
            dialog.ModuleUnderTest = this.ModuleUnderTest;
            dialog.KnownErrorEvents.AddRange(this.knownErrorEvents);
            dialog.TestPhase = this.currentTestPhase;
            dialog.DeviceTestStartTime = this.deviceTestStartTime;

            List<KnownErrorEvent> knownErrors = dialog.SearchAndShowKnownErrorEvent();
            if (knownErrors == null || knownErrors.Count == 0)
            {
                return default(TESTSTATUS);
            }
            if (this.isAlreadyHandlingErrorEvent)
            {
                return TESTSTATUS.NotSet;
            }
            this.isAlreadyHandlingErrorEvent = true;
            // Only the first match, the one with the lowest priority, is logged and used for the
            // status decision.
            if (knownErrors[0].EventData != null)
            {
                LCEventData eventData = knownErrors[0].EventData;

                this.EPTrace.Error(string.Format("An known instrument error occured: EE {0} with parameter {1}: {2}", eventData.Code, eventData.Param, eventData.CodeDescription));
            }

            // show in dialog..
            DialogResult result = DialogResult.None;
            // Invoke runs ShowDialog on the UI thread of the first open form and blocks this
            // thread until the dialog closes; at least one form must be open.
            Application.OpenForms[0].Invoke(new MethodInvoker(() =>
            {
                result = dialog.ShowDialog(Application.OpenForms[0]);
            }));


            // Hint and error texts are read after the dialog has closed but before it is disposed
            // on the UI thread.
            var resultHint = string.Format("{0}{1}{2}", dialog.WellKnownErrorsHeader, Environment.NewLine, dialog.WellKnownText);
            var instrumentError = dialog.InstrumentError;
            Application.OpenForms[0].Invoke(new MethodInvoker(dialog.Dispose));
            // Assumes the result values already hold a "WellKnownErrorHint" entry; the indexer
            // does not add one.
            base.PluginData.ResultValues["WellKnownErrorHint"].ValueStr = resultHint;
            base.PluginData.ResultValues["WellKnownErrorHint"].ValueStrLocalized = resultHint;
            if (result == DialogResult.OK)
            {
                // TrimStart removes the leading newline that appears when the existing comment was
                // empty.
                this.TestResult.SET_COMMENT = (this.TestResult.COMMENT + Environment.NewLine + instrumentError).TrimStart(Environment.NewLine.ToCharArray());
                if (knownErrors[0].TestStatus != default(TESTSTATUS))
                {
                    var testStatus = knownErrors[0].TestStatus;
                    this.TestResult.SET_TESTSTATUS = testStatus;
                    this.TestStatus = testStatus;
                    // Abort is called with the same status that is stored in TestResult and
                    // TestStatus.
                    this.TestAutomation.Abort(testStatus);
                    return testStatus;
                }
            }
            else
            {
                this.TestResult.SET_COMMENT = (this.TestResult.COMMENT + Environment.NewLine + knownErrors[0].GetFormattedEventDescription()).TrimStart(Environment.NewLine.ToCharArray());
                if (knownErrors[0].TestStatus != default(TESTSTATUS))
                {
                    this.TestStatus = TESTSTATUS.Failed;
                    this.TestAutomation.Abort(TESTSTATUS.Failed);
                    return this.TestStatus;
                }
            }
            this.isAlreadyHandlingErrorEvent = false;
            return default(TESTSTATUS);
        }

        /// <summary>
        /// Shows a given list of known errors with the chosen buttons and returns what the operator
        /// picked. A null list returns None without a dialog, and an empty list still shows one.
        /// Unlike HandleErrorEvent it changes neither the test status nor the comment, but it does
        /// overwrite the WellKnownErrorHint value.
        /// </summary>
        private DialogResult ShowKnownErrorEventDialog(List<KnownErrorEvent> knownErrorEvents, MessageBoxButtons buttons)
        {
            if (knownErrorEvents == null)
            {
                return DialogResult.None;
            }
            HoudiniFrictionTestConfirmationForm dialog = new HoudiniFrictionTestConfirmationForm();

            // init the dialog with currently known values
            dialog.DeviceDriver = this.Instrument.DeviceDriver;
            dialog.ModuleUnderTest = ModuleUnderTest;
            dialog.TestPhase = this.currentTestPhase;
            dialog.DeviceTestStartTime = this.deviceTestStartTime;
            dialog.ApplyKnownErrorEvent(knownErrorEvents, buttons);

            if (knownErrorEvents.Count > 0)
            {
                if (knownErrorEvents[0].EventData != null)
                {
                    LCEventData eventData = knownErrorEvents[0].EventData;

                    this.EPTrace.Error(string.Format("An known instrument error occured: EE {0} with parameter {1}: {2}", eventData.Code, eventData.Param, eventData.CodeDescription));
                }
            }

            // show in dialog..
            DialogResult result = DialogResult.None;
            // BeginInvoke followed at once by EndInvoke waits for the modal dialog to close, as
            // Invoke does.
            IAsyncResult invokeResult = Application.OpenForms[0].BeginInvoke(new MethodInvoker(() =>
            {
                result = dialog.ShowDialog(Application.OpenForms[0]);
            }));
            Application.OpenForms[0].EndInvoke(invokeResult);
            var resultHint = string.Format("{0}{1}{2}", dialog.WellKnownErrorsHeader, Environment.NewLine, dialog.WellKnownText);
            Application.OpenForms[0].Invoke(new MethodInvoker(dialog.Dispose));
            base.PluginData.ResultValues["WellKnownErrorHint"].ValueStr = resultHint;
            base.PluginData.ResultValues["WellKnownErrorHint"].ValueStrLocalized = resultHint;

            return result;
        }
    }
}
