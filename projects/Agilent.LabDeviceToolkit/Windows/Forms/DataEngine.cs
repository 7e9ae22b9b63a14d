/*
 * Searches a list of test-set result files on a BackgroundWorker and collects the tests whose
 * results match the configured search. StartSearch resets the per-search state, queues the paths
 * and starts the worker. DoWork deserializes each file and, when XPath queries are set, runs
 * CheckTest on the named test or on every test. Matching results pass the non-XPath filters, are
 * merged by test name into mFoundTests, and bring in the log entries from their run time. On
 * completion the found tests are packed into one TESTSET for the Finished event.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Xml;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Xml.XPath;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    class DataEngine
    {
        private const String mTestSetStartElement = "TESTSET";
        private const string cEvalTestNameExpression = "//TEST[@NAME={0}]/RESULTS/RESULT";

        private BackgroundWorker backgroundWorker1;
        private List<string> mResultFiles = new List<string>();
        /// <summary>
        /// XPath expressions evaluated relative to each RESULT node; a result qualifies only if
        /// every query selects at least one node. When the list is empty, files are read but never
        /// searched.
        /// </summary>
        private List<string> mQueries = new List<string>();
        /// <summary>
        /// One TEST per distinct name across all files of a search, each holding only the matching
        /// results gathered so far.
        /// </summary>
        private List<TEST> mFoundTests = new List<TEST>();
        private TESTSET mTestsetFoundTests = new TESTSET();
        private List<TEST> myTests = new List<TEST>();
        private List<LOG_ENTRY> mLogLines = new List<LOG_ENTRY>();
        /// <summary>
        /// Keyed by result start time; when two results share a start time, only the log entries of
        /// the first one are kept.
        /// </summary>
        private Dictionary<DateTime, TestEnvironment> mLogDict = new Dictionary<DateTime, TestEnvironment>();
        /// <summary>
        /// Keyed by the timestamp of a matching file's first test environment. InitializeVars does
        /// not clear it, so entries stay from earlier searches.
        /// </summary>
        private Dictionary<DateTime, TESTENVIRONMENT> mTestEnvironments = new Dictionary<DateTime, TESTENVIRONMENT>();
        private int mResultFileIndex;
        private DateTime mStartSearchTime;
        private TestSetSearch mTestSetSearchConfig;

        public event EventHandler<DataEngineStartedEventArgs> DataEngineStarted;
        public event EventHandler<DataEngineFinishedEventArgs> DataEngineFinished;
        public event EventHandler<DataEngineProgressEventArgs> DataEngineProgress;
        public event EventHandler<EventArgs> DataEnginePerformUpdate;

        /// <summary>
        /// The engine only clears this, in the completion handler; StartSearch does not set it.
        /// </summary>
        private bool _Busy;
        private bool _UpdateRequest;

        #region construction/destruction/initialization

        public DataEngine()
        {
            this.InitializeBackgroundWorker();
        }


        #endregion
        #region methods

        public bool Busy
        {
            get { return _Busy; }
            set { _Busy = value; }
        }

        public TestSetSearch DataEngineTestSetSearch
        {
            get { return mTestSetSearchConfig; }
            set { mTestSetSearchConfig = value; }
        }

        /// <summary>
        /// The setter copies the elements into the engine's own list, so later changes to the
        /// passed list have no effect; the getter hands out that internal list.
        /// </summary>
        public List<string> Queries
        {
            get { return mQueries; }
            set
            {
                mQueries.Clear();
                foreach (string s in value)
                {
                    mQueries.Add(s);
                }
                
            }
        }

        public bool UpdateRequest
        {
            get { return _UpdateRequest; }
            set { _UpdateRequest = value; }
        }

        /// <summary>
        /// Log message belonging to specific time line
        /// </summary>
        public Dictionary<DateTime, TestEnvironment> LogDictionary
        {
            get { return mLogDict; }
        }

        public Dictionary<DateTime, TESTENVIRONMENT> TestEnvironments
        {
            get { return mTestEnvironments; }
        }
        
        /// <summary>
        /// Must not be called while a search runs: InitializeVars would clear the lists the worker
        /// is reading, and RunWorkerAsync throws InvalidOperationException when the worker is busy.
        /// </summary>
        public void StartSearch(List<string> files)
        {
            InitializeVars();

            foreach (string f in files)
            {
                mResultFiles.Add(f);
            }
            
            // Start the asynchronous operation.
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Only sets a request flag; the worker checks it between files, so the current file is
        /// finished first and Finished still reports what was found, with Aborted set.
        /// </summary>
        public void CancelSearch()
        {
            backgroundWorker1.CancelAsync();
        }

        private void InitializeBackgroundWorker()
        {
            backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            backgroundWorker1.WorkerSupportsCancellation = true;
            // Attach event handlers to the BackgroundWorker object.
            backgroundWorker1.DoWork +=
                new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(
            backgroundWorker1_RunWorkerCompleted);
        }

        private void cancelAsyncButton_Click(System.Object sender,
    System.EventArgs e)
        {
            // Cancel the asynchronous operation.
            this.backgroundWorker1.CancelAsync();
        }

        private void InitializeVars()
        {
            mResultFiles.Clear();
            mLogLines.Clear();
            mLogDict.Clear();
            mTestsetFoundTests = new TESTSET();
            myTests = new List<TEST>();
            mFoundTests = new List<TEST>();
            mResultFileIndex = 0;

            mStartSearchTime = DateTime.Now;
        }

        private void backgroundWorker1_DoWork(object sender,
            DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Handlers of Started, Progress and PerformUpdate run on the worker thread, not on the
            // thread that called StartSearch.
            if (DataEngineStarted != null)
            {
                DataEngineStarted(this, new DataEngineStartedEventArgs());
            }

            for (int i = mResultFileIndex; i < mResultFiles.Count; i++)
            {
                string path = mResultFiles[i];

                if (UpdateRequest)
                {
                    // The flag is cleared before the event is raised, so a request made during the
                    // handler is served at the next file.
                    _UpdateRequest = false;
                    if (DataEnginePerformUpdate != null)
                    {
                        DataEnginePerformUpdate(this, new EventArgs());
                    }
                }
                // Setting e.Cancel makes RunWorkerCompletedEventArgs.Cancelled true, which becomes
                // Aborted on the Finished event.
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }


                String foundValueInFile = string.Empty;

                myTests.Clear();


                // A file that yields no TESTSET is skipped without a progress event.
                TESTSET testSet = TESTSET.DeSerializeTestsetXML(path);

                if (testSet != null)
                {
                    if (mQueries.Count > 0)
                    {

                        // The test set is serialized back to XML so the XPath queries can run on
                        // it; without queries this round trip is skipped.
                        MemoryStream memStream = testSet.SerializeTestsetToStream();
                        XmlDocument xd = new XmlDocument();
                        xd.Load(memStream);

                        XmlNode first = xd.DocumentElement;
                        // DataEngineTestSetSearch and its SearchParameters must be set before a
                        // search with queries, or this line throws NullReferenceException.
                        String testName = mTestSetSearchConfig.SearchParameters.ResultSearchParameter == null ? null : mTestSetSearchConfig.SearchParameters.ResultSearchParameter.TestName;

                        bool found = false;
                        if (!String.IsNullOrEmpty(testName))
                        {
                            // Only the first test with the configured name is checked, though its
                            // XPath still selects results of every test carrying that name.
                            List<TEST> tests = new List<TEST>(testSet.Tests);
                            var seltestName = tests.Find(temp => (temp.NAME == testName ? true : false));
                            if (seltestName != null)
                            {

                                if (CheckTest(testSet, seltestName, first))
                                {
                                    found = true;
                                    foundValueInFile = "Found value in file " + path;

                                }
                            }
                        }

                        else
                        {
                            bool foundTest = false;
                            foreach (var test in testSet.Tests)
                            {
                                // CheckTest is evaluated before foundTest, so every test is still
                                // searched and collected; the flag only stops the message from
                                // being assigned again.
                                if (CheckTest(testSet, test, first) && !foundTest)
                                {
                                    found = true;
                                    foundValueInFile = "Found value in file " + path;
                                    foundTest = true;
                                }
                            }
                        }
                        // Only the file's first test environment is recorded; the ContainsKey
                        // check avoids the ArgumentException Add throws when several files share
                        // its timestamp.
                        if (found && !mTestEnvironments.ContainsKey(testSet.TESTENVIRONMENTS[0].TIMESTAMP))
                        {
                            mTestEnvironments.Add(testSet.TESTENVIRONMENTS[0].TIMESTAMP, testSet.TESTENVIRONMENTS[0]);
                        }

                    }
                    if (DataEngineProgress != null)
                    {
                        // Progress carries the zero-based file index; the message is empty unless
                        // this file matched.
                        DataEngineProgress(this, new DataEngineProgressEventArgs(i, testSet, path, foundValueInFile));
                    }
                }


            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured when RunWorkerAsync
        /// was called, such as the UI thread when StartSearch came from a form.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            // First, handle the case where an exception was thrown.
            string message = string.Empty;
            // After an exception the Finished event carries the error message. Busy is still cleared.
            if (e.Error != null)
            {
                message = e.Error.Message;
                if (DataEngineFinished != null)
                {
                    DataEngineFinished(this, new DataEngineFinishedEventArgs(DateTime.Now.Subtract(mStartSearchTime), mResultFiles.Count, message, mTestsetFoundTests, e.Cancelled));
                }
            }
            else
            {
                // The found tests and collected log lines become one TESTSET, given an instrument
                // context that selects instruments through a fixed type filter.
                if (mFoundTests.Count > 0)
                {
                    myTests.Clear();
                    myTests.AddRange(mFoundTests);
                    mTestsetFoundTests.Items = myTests.ToArray();
                    mTestsetFoundTests.LOGLINE_HISTORY = mLogLines.ToArray();

                    INSTRUMENTCONTEXT newContext = new INSTRUMENTCONTEXT();
                    newContext.INSTRUMENTSET = INSTRUMENTSET.SELECTIVE;
                    newContext.INSTRUMENTFILTER = new INSTRUMENTFILTER[1];
                    newContext.INSTRUMENTFILTER[0] = new INSTRUMENTFILTER();
                    newContext.INSTRUMENTFILTER[0].INSTRUMENT_TYPEFILTER = "IxteVex"; // hardcoded here is not so nice...

                    mTestsetFoundTests.INSTRUMENTCONTEXT = newContext;
                }
                else
                {
                    // With nothing found, Finished receives the empty TESTSET created by
                    // InitializeVars together with this message.
                    message = "no items found";
                }

                TimeSpan duration = DateTime.Now.Subtract(mStartSearchTime);


                if (DataEngineFinished != null)
                {
                    DataEngineFinished(this, new DataEngineFinishedEventArgs(duration, mResultFiles.Count, message, mTestsetFoundTests, e.Cancelled));
                }

            }
            // Cleared after Finished is raised, so its handlers still see Busy as true.
            _Busy = false;

        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the quote kind is picked from the
        /// content: abc gives 'abc', it's gives "it's", and a'b"c gives concat('a',"'",'b"c'). Null
        /// becomes the empty literal.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                return "''";
            }
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private bool CheckTest(TESTSET testSet, TEST test, XmlNode root)
        {
            

            // first apply findAll for xpath search
            string evalTestNameExpression = String.Format(CultureInfo.InvariantCulture, cEvalTestNameExpression, ToXPathLiteral(test.NAME));
            

            // The expression begins with //, so it searches the whole document even though it is
            // evaluated from root.
            XmlNodeList resultNodesList = root.SelectNodes(evalTestNameExpression);

            List<XmlNode> resultNodes = new List<XmlNode>();
            foreach (XmlNode node in resultNodesList)
            {
                bool nodesMatchTerminalResultCriteria = true;

                // Queries are combined with AND: one query that selects nothing relative to this
                // RESULT node rejects it.
                foreach (string q in this.mQueries)
                {
                    if (node.SelectNodes(q).Count < 1)
                    {
                        nodesMatchTerminalResultCriteria = false;
                    }
                }

                if (nodesMatchTerminalResultCriteria)
                {
                    resultNodes.Add(node);
                }
            }

            if (resultNodes != null && resultNodes.Count > 0)
            {
                return CheckTestResultForTest(resultNodes, testSet, test);
            }


            return false;
        }

        

        private bool CheckTestResultForTest(List<XmlNode> foundNodes, TESTSET testSet, TEST actTest)
        {
            var testResults = new List<RESULT>();
            var firstParentNode = foundNodes[0]; 
            for (int i = 0; i < foundNodes.Count; i++)
            {
                
                // Load the XmlReader with the XML fragment.
                XmlNodeReader resNodeReader = new XmlNodeReader(foundNodes[i]);

                // Each RESULT node is read on its own into a RESULT object, so the non-XPath
                // filters can work on typed values such as TESTSTATUS and TESTSTARTTIME.
                RESULT newResult = (RESULT)new XMLReadWriteAndValidation().ReadXML(resNodeReader, typeof(RESULT), true);


                if (CheckNonXPathSearchConditions(newResult))
                {
                    testResults.Add(newResult);
                }
            }

            if (testResults.Count == 0)
            {
                return false;
            }

            // result found, check the date of test result vs the log history
            if (testSet.LOGLINE_HISTORY != null)
            {
                List<LOG_ENTRY> allLogsInTestSet = new List<LOG_ENTRY>(testSet.LOGLINE_HISTORY);
                List<LOG_ENTRY> logsForTestResult = new List<LOG_ENTRY>();
                foreach (RESULT res in testResults)
                {
                    // A log entry belongs to a result when its source equals the test name and its
                    // timestamp lies between the start and stop times, both ends included: for a
                    // run from 10:00 to 10:05, an entry at 10:05 is kept and one at 10:05:01 is
                    // not.
                    logsForTestResult = allLogsInTestSet.FindAll(log =>
                    {
                        if (log.LOG_SOURCE != actTest.NAME)
                        {
                            return false;
                        }

                        if (log.LOG_TIMESTAMP.CompareTo(res.TESTSTARTTIME) < 0)
                        {
                            return false;
                        }

                        
                        if (log.LOG_TIMESTAMP.CompareTo(res.TESTSTOPTIME) > 0)
                        {
                            return false;
                        }

                        return true;
                    });

                    // FindAll returns an empty list rather than null, so every result with a new
                    // start time gets an entry here, even one with no matching log.
                    if (logsForTestResult != null && !mLogDict.ContainsKey(res.TESTSTARTTIME))
                    {
                        TestEnvironment te = new TestEnvironment(testSet.TESTENVIRONMENTS[0].TIMESTAMP, logsForTestResult.ToArray());
                        mLogDict.Add(res.TESTSTARTTIME, te);
                        mLogLines.AddRange(logsForTestResult);
                    }
                }
            }


            // Found tests are merged by name: the first hit creates the TEST, and later hits from
            // this or other files only append results.
            TEST foundTest = mFoundTests.Find(temp => (temp.NAME == actTest.NAME ? true : false));

            if (foundTest == null)
            {
                // make a copy of the specific test
                while (firstParentNode.Name != "TEST")
                {
                    firstParentNode = firstParentNode.ParentNode;
                    if (!firstParentNode.HasChildNodes)
                    {
                        return false;
                    }
                }
                XmlNodeReader testWithoutResultsNodeReader = new XmlNodeReader(firstParentNode);
                // The TEST element is read together with all its results; its RESULTS array is
                // replaced right after with the filtered ones.
                foundTest = (TEST)new XMLReadWriteAndValidation().ReadXML(testWithoutResultsNodeReader, typeof(TEST), true);
           
                // Add the partial nodes
                foundTest.RESULTS = testResults.ToArray();


                mFoundTests.Add(foundTest);
            }
            else
            {
                // add new results to previously found test
                List<RESULT> temp = new List<RESULT>(foundTest.RESULTS);
                temp.AddRange(testResults);
                foundTest.RESULTS = temp.ToArray();
            }

            return true;
        }

        /// <summary>
        /// Check search conditions which can not directly be expressed by xpath, e.g. data ranges etc.
        /// </summary>
        /// <param name="res">Found result xml sectiom</param>
        /// <returns>True if all conditions are met</returns>
        private bool CheckNonXPathSearchConditions(RESULT res)
        {
            bool valueAndUnitOk = true;
            bool valueOk = true;
            bool dateOk = true;
            // SearchParameters must not be null; a missing ResultSearchParameter means no
            // filtering at all.
            ResultSearchParameterType searchParameters = mTestSetSearchConfig.SearchParameters.ResultSearchParameter;

            if (searchParameters == null)
            {
                return true;    // no filters set
            }

            // The status filter passes when the result's status matches any listed state; the
            // comparison is by enum name text, so both enum types must use identical names.
            if (searchParameters.TestStatus != null && searchParameters.TestStatus.Count > 0)
            {
                bool fittingTestStatus = false;
                foreach (TestStatusTypeState testStatus in searchParameters.TestStatus)
                {
                    if (res.TESTSTATUS.ToString() == testStatus.ToString())
                    {
                        fittingTestStatus = true;
                    }
                }
                valueOk &= fittingTestStatus;
            }


            if (searchParameters.TestStartTime != null)
            {
                // The start-time filter includes both ends: a result starting exactly at EndSearch
                // still passes.
                if (res.TESTSTARTTIME.CompareTo(searchParameters.TestStartTime.StartSearch) < 0 ||
                    res.TESTSTARTTIME.CompareTo(searchParameters.TestStartTime.EndSearch) > 0)
                {
                    dateOk = false;
                }
            }


            return valueAndUnitOk & valueOk & dateOk;
        }

        #endregion



    }
}
