using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.Drawing;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Collection of helper functions. This is a collection of static methods for UI controls ResultExplorer, TestsetExplorer and Explorer.
    /// </summary>
    internal class ResultExplorerHelpers
    {
        /// <summary>
        /// Checks if the listview item complies the filter and update the listview accordingly
        /// </summary>
        /// <param name="visible">boolean indicating compliance with filter</param>
        /// <param name="removeNotMatchingResults">flag indicating that not matching result shall be removed</param>
        /// <param name="lvi">listview itme to apply filter on</param>
        /// <param name="listView">listview where to remove/add/highlight the item</param>
        public static void UpdateListViewItem(bool visible, bool removeNotMatchingResults, ListViewItem lvi, ListView listView)
        {
            // Matching items are always shown in black. They are drawn bold only while
            // non-matching items stay in the list, which marks them as hits.
            if (visible)
            {
                lvi.ForeColor = Color.Black;
                if (!removeNotMatchingResults)
                {
                    Font fnt3 = new Font(lvi.Font, FontStyle.Bold);
                    lvi.Font = fnt3;
                }
                else
                {
                    Font fnt2 = new Font(lvi.Font, FontStyle.Regular);
                    lvi.Font = fnt2;
                }
                // Items are found by Name, so each item needs a unique Name. Otherwise ContainsKey
                // would stop a second item with the same Name from being added.
                if (!listView.Items.ContainsKey(lvi.Name))
                {
                    listView.Items.Add(lvi);
                }
            }
            else
            {
                if (removeNotMatchingResults)
                {
                    // Hiding means removing the item by key. When removeNotMatchingResults is
                    // false, a non-matching item stays in the list in regular weight instead.
                    listView.Items.RemoveByKey(lvi.Name);
                    return;
                }
                Font fnt1 = new Font(lvi.Font, FontStyle.Regular);
                lvi.Font = fnt1;
                if (!listView.Items.ContainsKey(lvi.Name))
                {
                    listView.Items.Add(lvi);
                }
            }
        }

        /// <summary>
        /// Checks if a testset has any results and declutters the testset for faster treeview generation (fill in Testlog folder).
        /// </summary>
        /// <param name="testSet">Testset to apply to</param>
        /// <returns>boolean whether testset has results or not</returns>
        public static bool CheckForResultAndReduceTestsetSize(TESTSET testSet)
        {
            // This step empties tracing, logline history and the X/Y signal data in place. It
            // changes the passed testset for good, so call it only where that data is no longer
            // needed.
            testSet.TRACING = null;
            testSet.LOGLINE_HISTORY = null;
            var hasResults = false;
            foreach (var t in testSet.Tests)
            {
                // hasResults is true if any test has at least one result, even when none of its
                // results has signals.
                if (t.RESULTS != null && t.RESULTS.Length > 0)
                {
                    hasResults = true;
                    foreach (var r in t.RESULTS)
                    {
                        // Signals at the top level and those inside signal collections are
                        // gathered into one list so both kinds get their data cleared in one pass.
                        List<SIGNAL> signalsList = new List<SIGNAL>();
                        if (r.SIGNALS != null)
                            signalsList = new List<SIGNAL>(r.SIGNALS);
                        if (r.SIGNALCOLLECTIONS != null)
                        {
                            foreach (var signalCol in r.SIGNALCOLLECTIONS)
                            {
                                if (signalCol.SIGNALS != null)
                                    signalsList.AddRange(signalCol.SIGNALS);
                            }

                        }
                        foreach (var s in signalsList)
                        {
                            s.SIGNALDATA_X = null;
                            s.SIGNALDATA_Y = null;
                        }

                    }
                }
            }
            return hasResults;
        }

        /// <summary>
        /// Generates a Treenode from a Testset object
        /// </summary>
        /// <param name="testSet"> A testset that contaains loglines, test results etc</param>
        /// <returns>A treenode with the corresponding tests and results</returns>
        public static TreeNode GenerateTreeNodeFromTestset(TESTSET testSet)
        {
            TreeNode resultTreeNode = new TreeNode(testSet.NAME);
            foreach (TEST t in testSet.Tests)
            {
                if (t.RESULTS != null && t.RESULTS.Length > 0)
                {
                    TreeNode testNode = resultTreeNode.Nodes.Add(t.NAME);
                    int result = 0;
                    foreach (RESULT r in t.RESULTS)
                    {
                        // The displayed index starts at 1 while the node key starts at 0. For
                        // example, the first result is shown as number 1 under the key "result0".
                        string resultText = string.Format(CultureInfo.CurrentUICulture, Strings.TreeNodeResult, result + 1, r.TESTSTATUS.ToString());

                        TreeNode resultNode = new TreeNode();
                        // Running results get the "Passed" image, so only results with any other
                        // status are shown as failed.
                        if (r.TESTSTATUS == TESTSTATUS.Passed || r.TESTSTATUS == TESTSTATUS.Running)
                        {
                            resultNode = testNode.Nodes.Add("result" + result.ToString(), resultText, "Passed");
                        }
                        else
                        {
                            resultNode = testNode.Nodes.Add("result" + result.ToString(), resultText, "Failed");
                        }
                        resultNode.Nodes.Add(string.Format(CultureInfo.CurrentUICulture, Strings.TreeNodeTestStartTime, r.TESTSTARTTIME.ToString()));
                        resultNode.Nodes.Add(string.Format(CultureInfo.CurrentUICulture, Strings.TreeNodeTestStopTime, r.TESTSTOPTIME.ToString()));

                        // Copying ImageKey into SelectedImageKey stops the tree from swapping in
                        // its default selected image.
                        resultNode.SelectedImageKey = resultNode.ImageKey; // Make sure this node does not change image when selected, so it will still show if tests are success or failed

                        if (r.CONFIGURATION_UNDER_TEST != null && !string.IsNullOrEmpty(r.CONFIGURATION_UNDER_TEST.ToString()))
                        {
                            resultNode.Nodes.Add(string.Format(CultureInfo.CurrentUICulture, Strings.TreeNodeModuleUnderTest, r.CONFIGURATION_UNDER_TEST.ToString()));
                        }
                        if (r.NAMEDVALUES != null && r.NAMEDVALUES.Length > 0)
                        {
                            TreeNode namedValuesNode = null;
                            if (r.NAMEDVALUES.Length > 0)
                            {
                                namedValuesNode = resultNode.Nodes.Add(Strings.TreeNodeNamedValues);
                            }
                            foreach (NAMEDVALUE val in r.NAMEDVALUES)
                            {
                                // Only values that have both SHOWTOUSER and COMPLETETOSHOW set are
                                // listed. The named-values header node is still added even when
                                // none of them qualifies.
                                if (val.SHOWTOUSER && val.COMPLETETOSHOW)
                                {
                                    AddNamedValueToTreeNode(val, namedValuesNode);
                                }

                            }
                        }

                        result++;

                        testNode.Expand();
                        resultNode.Expand();
                    }
                }
            }
            resultTreeNode.Expand();
            return resultTreeNode;
        }

        /// <summary>
        /// Finds all tests in the testset with a correct teststatus
        /// </summary>
        /// <param name="t">Test to check</param>
        /// <param name="testStatus">Status of the test</param>
        /// <returns>Test including only results with matching teststatus</returns>
        static TEST FilterResultsForTestStatus(TEST t, string testStatus)
        {
            if (t.RESULTS != null && t.RESULTS.Length > 0)
            {
                // Results are matched on the enum name as text, so testStatus must be spelled
                // exactly like a TESTSTATUS member.
                var results = Array.FindAll(t.RESULTS, temp => (temp.TESTSTATUS.ToString() == testStatus) ? true : false);
                if (results != null && results.Length > 0)
                {
                    t.RESULTS = results;
                }
                else
                {
                    // The method returns null when nothing matches. When there are matches, it
                    // replaces RESULTS on the passed test itself.
                    t = null;
                }
            }
            else
            {
                t = null;
            }

            return t;
        }

        static List<CachedTestset> _TestSetCache = new List<CachedTestset>();

        internal class CachedTestset
        {

            TESTSET _Key;
            TESTSET _Value;
            DateTime _CreationTime;
            TestSetFilter _Filter;

            public TESTSET Key { get { return _Key; } }
            public TestSetFilter Filter { get { return _Filter; } }
            public TESTSET Value { get { return _Value; } set { _Value = value; } }

            public DateTime CreationTime { get { return _CreationTime; } }

            public CachedTestset(TESTSET key, TestSetFilter filter, TESTSET value)
            {
                // CreationTime begins at construction and is reset by Touch, so it holds the time
                // of last use, not the time of creation.
                this._CreationTime = DateTime.Now;
                this._Key = key;
                this._Filter = filter;
                this._Value = value;
            }

            public void Touch()
            {
                this._CreationTime = DateTime.Now;
            }

            public bool IsMatch(TESTSET key, TestSetFilter filter)
            {
                // Keys are compared with TESTSET.Equals, so a cache hit depends on how that type
                // defines equality. The filter is compared field by field, so two separate filter
                // objects with the same values share one entry.
                if (this._Key.Equals(key))
                {
                    // A null cached filter matches only a null filter. A non-null cached filter
                    // reads the fields of the passed filter, so the passed filter must not be null
                    // there.
                    if (this._Filter == null)
                    {
                        return filter == null;
                    }
                    else if (this._Filter.ModuleSerno == filter.ModuleSerno &&
                        this._Filter.ModuleType == filter.ModuleType &&
                        this._Filter.StartDate == filter.StartDate &&
                        this._Filter.StopDate == filter.StopDate &&
                        this._Filter.TestName == filter.TestName &&
                        this._Filter.TestStatus == filter.TestStatus)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Look for testset in cache and return cached testset if exists otherwise null
        /// </summary>
        /// <param name="key">testset to find</param>
        /// <param name="filter">filter applied to testset</param>
        /// <returns>the cached testset or null if cached testset not found</returns>
        private static CachedTestset GetCachedTestset(TESTSET key, TestSetFilter filter)
        {
            // Iterates over a snapshot array, so a match is found even if the list changes later.
            // A hit refreshes its timestamp, which keeps recently used entries out of the
            // oldest-first eviction in AddToTestsetCache.
            var ct = Array.Find(_TestSetCache.ToArray(), (temp) => temp.IsMatch(key, filter));
            if (ct != null)
                ct.Touch();
            return ct;
        }

        /// <summary>
        /// Adds new testset to cache replacing oldest testset if cache is full
        /// </summary>
        /// <param name="key">testset object to be used as key in cache</param>
        /// <param name="filter">filter used to generate value</param>
        /// <param name="value">testset object where filter has been applied</param>
        /// <returns></returns>
        private static CachedTestset AddToTestsetCache(TESTSET key, TestSetFilter filter, TESTSET value)
        {
            // shrink cache by purging the oldest testset
            if (_TestSetCache.Count > 20)
            {
                CachedTestset oldest = null;
                for (int i = 0; i < _TestSetCache.Count; i++)
                {
                    if (oldest == null || oldest.CreationTime > _TestSetCache[i].CreationTime)
                        oldest = _TestSetCache[i];
                }
                if (oldest != null)
                    _TestSetCache.Remove(oldest);
            }

            // remove testset from cache
            var ct = GetCachedTestset(key, filter);
            if (ct != null)
                _TestSetCache.Remove(ct);

            // replace testset in cache
            ct = new CachedTestset(key, filter, value);
            _TestSetCache.Add(ct);

            return ct;
        }

        /// <summary>
        /// Make a new copy of a testset object the fast way...
        /// </summary>
        /// <param name="original">The testset object to copy</param>
        /// <returns>Returns a new testset object</returns>
        public static TESTSET MakeDeepCopyOfTestSet(TESTSET original)
        {
            // The copy is made by serializing to a stream and reading it back, so every nested
            // object is new and changes to the copy never reach the original.
            return TESTSET.DeSerializeTestsetXML(original.SerializeTestsetToStream());
        }

        /// <summary>
        /// Generate a testresults tree only interested in the tests that matches the filter
        /// </summary>
        /// <param name="tsi">track testset and active teststation</param>
        /// <param name="filter">The filter used</param>
        /// <returns>A treenode with the teststation name as root and all matching tests and results</returns>
        public static TreeNode GenerateTreeNodeByFilter(TestSetInfo tsi, TestSetFilter filter)
        {
            TreeNode tn = null;

            // On a hit the tree is rebuilt from the cached filtered copy, so neither the deep copy
            // nor the filter pass runs again.
            var ct = GetCachedTestset(tsi.TestSet, filter);
            if (ct != null)
            {
                return GenerateTreeNodeFromTestset(ct.Value);
            }

            // No testset in cache found, apply filter on testset 
            var testsetCopy = MakeDeepCopyOfTestSet(tsi.TestSet);
            // Tests with no results are dropped before ApplyFilter runs, because ApplyFilter loops
            // over RESULTS without a null check.
            var filteredTests = Array.FindAll(testsetCopy.Tests, (temp) => ((temp.RESULTS != null) && (temp.RESULTS.Length > 0) && (ApplyFilter(temp, filter))));
            if (filteredTests != null)
            {
                // When no test matches, nothing is cached and tn stays null, so callers must
                // handle a null tree.
                if (filteredTests.Length > 0)
                {
                    // ApplyFilter keeps a test if any one of its results has the status. Here the
                    // results inside each kept test are narrowed to that status. For example, a
                    // test with PASSED, FAILED and PASSED results and the filter "FAILED" keeps
                    // only the FAILED result.
                    if (!string.IsNullOrEmpty(filter.TestStatus))
                    {
                        for (int iTest = 0; iTest < filteredTests.Length; iTest++)
                        {
                            var filteredResults = Array.FindAll(filteredTests[iTest].RESULTS, (temp) => temp.TESTSTATUS.ToString() == filter.TestStatus);
                            filteredTests[iTest].RESULTS = filteredResults;
                        }
                    }
                    testsetCopy.Items = filteredTests;

                    // cache the new testset
                    AddToTestsetCache(tsi.TestSet, filter, testsetCopy);

                    tn = GenerateTreeNodeFromTestset(testsetCopy);
                }
            }
            else
            {
                tn = tsi.ResultTreeNode;
            }
            return tn;
        }

        /// <summary>
        /// Applies a filter on a test result
        /// </summary>
        /// <param name="t">The test to filter</param>
        /// <param name="filter">The filter object</param>
        /// <returns>True if the test result matches the filter, else false</returns>
        public static bool ApplyFilter(TEST t, TestSetFilter filter)
        {
            bool visible = true;
            if (!string.IsNullOrEmpty(filter.TestName))
            {
                // Name, module type and serial number use case-sensitive substring matching. A
                // filter of "Pump" matches "PumpLeakTest" but not "pumpleaktest".
                if (!t.NAME.Contains(filter.TestName))
                {
                    visible = false;
                }
            }

            // Each criterion passes if any result matches it, and the criteria are then combined
            // with AND. The matches may come from different results of the same test.
            if (!string.IsNullOrEmpty(filter.TestStatus))
            {
                bool tempvis = false;
                foreach (RESULT r in t.RESULTS)
                {
                    if (r.TESTSTATUS.ToString() == filter.TestStatus)
                    {
                        tempvis = true;
                    }
                }
                visible &= tempvis;
            }

            // StartDate and StopDate are DateTime values and can never be null, so these two
            // checks always run. They use the TestSetFilter defaults unless the caller sets them.
            if (filter.StartDate != null)
            {
                bool tempvis = false;
                foreach (RESULT r in t.RESULTS)
                {
                    // The comparison is strict. A result must start after StartDate and stop
                    // before StopDate. A result exactly at a boundary does not count.
                    if (filter.StartDate.CompareTo(r.TESTSTARTTIME) < 0)
                    {
                        tempvis = true;
                    }
                }
                visible &= tempvis;
            }

            if (filter.StopDate != null)
            {
                bool tempvis = false;
                foreach (RESULT r in t.RESULTS)
                {
                    if (filter.StopDate.CompareTo(r.TESTSTOPTIME) > 0)
                    {
                        tempvis = true;
                    }
                }
                visible &= tempvis;
            }

            // An empty string is treated as an active filter here, unlike TestName and TestStatus.
            // Since every string contains "", an empty value keeps any test that has at least one
            // non-empty CONFIGURATION_UNDER_TEST.
            if (filter.ModuleType != null)
            {
                bool tempvis = false;
                foreach (RESULT r in t.RESULTS)
                {
                    if (r.CONFIGURATION_UNDER_TEST != null && !string.IsNullOrEmpty(r.CONFIGURATION_UNDER_TEST.ToString()))
                    {
                        if (r.CONFIGURATION_UNDER_TEST.ToString().Contains(filter.ModuleType))
                        {
                            tempvis = true;
                        }
                    }
                }
                visible &= tempvis;
            }
            if (filter.ModuleSerno != null)
            {
                bool tempvis = false;
                foreach (RESULT r in t.RESULTS)
                {
                    if (r.CONFIGURATION_UNDER_TEST != null && !string.IsNullOrEmpty(r.CONFIGURATION_UNDER_TEST.ToString()))
                    {
                        if (r.CONFIGURATION_UNDER_TEST.ToString().Contains(filter.ModuleSerno))
                        {
                            tempvis = true;
                        }

                    }

                }
                visible &= tempvis;
            }
            return visible;
        }

        static void AddNamedValueToTreeNode(NAMEDVALUE val, TreeNode node)
        {
            // One child node is added for the name and one grandchild for "value unit". Only the
            // grandchild is colored, and only when ISVALID was actually specified.
            TreeNode namedValueNode = node.Nodes.Add(val.NAME).Nodes.Add(val.NAMEDVALUE_VALUE + " " + val.NAMEDVALUE_UNIT);
            if (val.ISVALIDSpecified)
            {
                if (val.ISVALID)
                {
                    namedValueNode.ForeColor = Color.Green;
                }
                else
                {
                    namedValueNode.ForeColor = Color.Red;
                }
            }
        }
    }

    /// <summary>
    /// Collection of filter parameters
    /// </summary>
    internal class TestSetFilter
    {
        /// <summary>
        /// Name of test
        /// </summary>
        public string TestName;
        /// <summary>
        /// Type of module
        /// </summary>
        public string ModuleType;
        /// <summary>
        /// Serial number of a module
        /// </summary>
        public string ModuleSerno;
        /// <summary>
        ///  Status of test
        /// </summary>
        public string TestStatus;
        /// <summary>
        /// DateTime object holding a date. All tests before this date will be filtered
        /// </summary>
        public DateTime StartDate = new DateTime(2006, 1, 1);
        /// <summary>
        /// DateTime object holding a date. All tests after this date will be filtered
        /// </summary>
        public DateTime StopDate = DateTime.Now;
    }

    /// <summary>
    /// A class containing information about a testset.
    /// </summary>
    internal class TestSetInfo
    {
        /// <summary>
        /// Object holding all loglines for a testset
        /// </summary>
        public TESTSET TestSet;
        /// <summary>
        /// A Treenode holding all test results for a testset 
        /// </summary>
        public TreeNode ResultTreeNode;
        /// <summary>
        /// A ListViewItem holding which testset, date and testresult
        /// </summary>
        public ListViewItem ListViewItemEntry;

        /// <summary>
        /// A constructor
        /// </summary>
        /// <param name="listViewItem">TestSets ListView entry </param>
        public TestSetInfo(ListViewItem listViewItem)
        {
            this.ListViewItemEntry = listViewItem;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testSet">Testset object</param>
        /// <param name="treeNode">Test result</param>
        /// <param name="listViewItem">TestSets ListView entry </param>
        public TestSetInfo(TESTSET testSet, TreeNode treeNode, ListViewItem listViewItem)
        {
            this.TestSet = testSet;
            this.ResultTreeNode = treeNode;
            this.ListViewItemEntry = listViewItem;
        }
    }

    /// <summary>
    /// A class containing information about a test environment.
    /// </summary>
    internal class TestEnvironment
    {
        /// <summary>
        /// Timestamp for test environment start
        /// </summary>
        public DateTime TestEnvironmentTimestamp;
        /// <summary>
        /// Log lines build up in order of arrival. A null array passed here or to the constructor
        /// makes AddRange throw.
        /// </summary>
        public List<LOG_ENTRY> logHist = new List<LOG_ENTRY>();

        /// <summary>
        /// A constructor
        /// </summary>
        /// <param name="testEnvironmentTimestamp"> The timestamp when the test environment was created</param>
        /// <param name="logEntries">Loglines from teststation namespace</param>
        public TestEnvironment(DateTime testEnvironmentTimestamp, LOG_ENTRY[] logEntries)
        {
            this.TestEnvironmentTimestamp = testEnvironmentTimestamp;
            this.logHist.AddRange(logEntries);
        }

        /// <summary>
        /// Add loglines to a test environment
        /// </summary>
        /// <param name="logLines"> An array of loglines</param>
        public void AddTestLogLines(LOG_ENTRY[] logLines)
        {
            this.logHist.AddRange(logLines);
        }
    }
}
