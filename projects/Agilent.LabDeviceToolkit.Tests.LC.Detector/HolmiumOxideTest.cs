/*
 * Runs the detector's holmium oxide filter test in firmware and turns the outcome into a test
 * status and comment. It waits for the module to become ready, sends the start command and blocks
 * until one of three completion events arrives or five minutes pass. It then copies the HOSCNS
 * scan buffer into result signals, then judges the command reply and the event that ended the
 * wait. Buffer collection happens before the verdict and is only logged if it fails, so it never
 * changes the status.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Linq;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class HolmiumOxideTest : DetectorTests
    {
        /// <summary>
        /// These event numbers are passed as strings to the wait call, and the FINISHED one is also
        /// checked against the event that arrived.
        /// </summary>
        public static int EV_HOLMIUM_FILTER_TEST_FAILED = 7318;
        public static int EV_HOLMIUM_FILTER_TEST_FINISHED = 7319;
        public static int EV_HOLMIUM_FILTER_TEST_ABORTED = 7391;

        public void PerformHolmiumOxideTest()
        {
            Thread.Sleep(TimeSpan.FromSeconds(3));

            WaitForReadyStateByTimeSpan(TimeSpan.FromSeconds(30));

            // The call returns on whichever of the failed, aborted or finished events comes first.
            // If none comes within five minutes, the reply is a Timeout result.
            var result = ICLModule.SendAndWaitForEvent("WHOL", false, new[] { EV_HOLMIUM_FILTER_TEST_FAILED.ToString(), EV_HOLMIUM_FILTER_TEST_ABORTED.ToString(), EV_HOLMIUM_FILTER_TEST_FINISHED.ToString() }, TimeSpan.FromMinutes(5));

            // get to the end if we abort
            if (TestAutomation.IsRunning == false || TestAutomation.IsAborting)
            {
                // Leaving here sets no status and no comment, so an aborted run is not marked as
                // failed by this method.
                return;
            }

            Thread.Sleep(TimeSpan.FromSeconds(5));
            // Any exception from reading or parsing the buffer is only logged, and evaluation of
            // the result goes on.
            try
            {
                CollectHOSCNSBuffer();


            }
            catch (Exception e)
            {
                AddLogLine($"Failed to collect HOSCNS Buffer: {e}", LOG_CATEGORY.LogError);
            }

            // Only Error and Timeout end the test here. Any other result falls through to the
            // check on which event came back.
            switch (result.Result)
            {
                case ICL_Reply.MethodResult.Error:
                    switch (result.ErrorCode)
                    {
                        case 6063:
                            // Number 6063 Class CFS_USER Message text
                            // Filter test is already active.
                            // Please wait until the filters have been tested.

                            TestResult.SET_COMMENT = Strings.HolmiumOxide_FilterTestAlreadyActive;
                            break;

                        case 6071:
                            // 6071 	Class CFS_USER 	Message text
                            //  Filter test cannot start at this moment. Leak detected.
                            //  Filter test can only be started when no leaks are present.
                            TestResult.SET_COMMENT = Strings.HolmiumOxide_NoFilterTestWhileLeak;
                            break;

                        case 6072:
                            // 6072 	Class CFS_USER 	Message text
                            // Filter test cannot start now. Shutdown process is active.
                            TestResult.SET_COMMENT = Strings.HolmiumOxide_NoFilterTestWhileShutdown;
                            break;

                        default:
                            // Unknown error codes get the generic start-failure text with the
                            // firmware's localized code description appended after a space.
                            TestResult.SET_COMMENT = Strings.HolmiumOxide_FilterTestStartFail + " " + result.LCReply.CodeDescriptionLocalized;
                            break;
                    }
                    TestStatus = TESTSTATUS.Failed;

                    return;

                case ICL_Reply.MethodResult.Timeout:
                    TestResult.SET_COMMENT = Strings.HolmiumOxideTest_FilterTesTimedOut;
                    TestStatus = TESTSTATUS.Failed;
                    return;
            }

            // If the additional data is not an LCEventData, data is null and data?.CodeNumber is
            // null. That does not equal 7319, so the test fails with empty event fields in the
            // comment.
            var data = result.LCReply.AdditionalLabDeviceData as LCEventData;

            if (data?.CodeNumber != EV_HOLMIUM_FILTER_TEST_FINISHED)
            {
                TestResult.SET_COMMENT = Strings.HolmiumOxide_FilterTestFailedInFirmware + "! (" + data?.EventType + " " + data?.CodeNumber + " - " + data?.CodeDescriptionLocalized;
                TestStatus = TESTSTATUS.Failed;
            }


        }

        /// <summary>
        /// Reads the HOSCNS buffer and stores nine debug signals, one per column of its first
        /// record. Each record value is one comma-separated row of numbers, and signal i receives
        /// column i from every row.
        /// </summary>
        private void CollectHOSCNSBuffer()
        {
            AddLogLine("Collecting HOSCNS buffer", LOG_CATEGORY.LogMessage);
            var bufferData = ICLModule.ReadBuffer("HOSCNS");

            // A null buffer, or one with no records, gives a null firstRecord and leads to the
            // error log below.
            var firstRecord = bufferData?.Data.FirstOrDefault();
            if (firstRecord != null)
            {
                var info = firstRecord.Info;
                // Parsing uses the invariant culture, so a decimal point is always read as '.'
                // whatever the machine's locale. The query is lazy and is parsed again for each
                // label.
                var rows = firstRecord.Values.Select(v => v.Split(',').Select(d => double.Parse(d, CultureInfo.InvariantCulture)).ToArray());
                var lables = new string[]
                {
                    "Second Order Filter Scan WL 1",
                    "Second Order Filter Scan WL 2",
                    "Second Order Filter Scan WL 3",
                    "Holmium Filter Scan WL 1",
                    "Holmium Filter Scan WL 2",
                    "Holmium Filter Scan WL 3",
                    "Calculated Holmium Absorbance WL 1",
                    "Calculated Holmium Absorbance WL 2",
                    "Calculated Holmium Absorbance WL 3",
                };

                var i = 0;
                // Label order fixes the column mapping: the first label reads column 0 and the
                // ninth reads column 8. A row with fewer than nine fields throws an index
                // exception, which the caller's catch logs.
                foreach (var l in lables)
                {
                    var s = TestResult.SIGNALS.Add(l, System.Drawing.Color.Blue);
                    s.SET_MIN_VISIBILITY_LEVEL = 40;
                    // ToArray runs the query while i still holds this label's index. Without it,
                    // the captured i would be read later, after it had been incremented.
                    s.AddDataPointsY(rows.Select(r => r[i]).ToArray());
                    i++;
                }
                
                AddLogLine("Stored HOSCNS Buffer to Signals for Debugging", LOG_CATEGORY.LogMessage);
            }
            else
            {
                AddLogLine("Firmware has no HOSCNS buffer", LOG_CATEGORY.LogError);
            }
        }
    }
}
