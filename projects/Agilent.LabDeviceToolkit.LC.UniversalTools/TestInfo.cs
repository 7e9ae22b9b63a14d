using System.Collections.Generic;
using System.Reflection;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    /// <summary>
    /// Internal class to store the results of a test.
    /// </summary>
    class TestResult
    {
        public string ModuleID;
        public string Result;

        public TestResult(string moduleID, string result)
        {
            ModuleID = moduleID;
            Result = result;
        }
    }

    /// <summary>
    /// This is where we store information about each test to display in the application logic
    /// </summary>
    class TestInfo
    {
        public TestInfo()
        {
            TestXMLID = "";
            Name = "";
            ApproxTimeSec = "";
            Description = "";
            StartTest = false;
            Results = new List<TestResult>();
            SupportedModules = "";
            // These three arrays start as null, not empty, so users must check for null.
            ExcludedModules = null;
            HasHelp = false;
            RequiredLocks = null;
            RequiredStates = null;
        }

        public string TestXMLID;
        public string Name;
        public string ApproxTimeSec;
        public string Description;
        public bool StartTest;
        public List<TestResult> Results;
        public string SupportedModules;
        public ExcludedModule[] ExcludedModules;
        public bool HasHelp;
        public ModuleLock[] RequiredLocks;
        public ModuleState[] RequiredStates;

        /// <summary>
        /// Determine if we have a result to show the user.
        /// </summary>
        /// <param name="moduleID">Module ID to find</param>
        /// <returns>True if result exists.</returns>
        public bool CanDisplayLastResult(string moduleID)
        {
            // Only the most recent entry counts. If it belongs to another module, the result is
            // false even when older entries match.
            return Results.Count > 0 && Results[Results.Count - 1].ModuleID == moduleID;
        }

        /// <summary>
        /// Gets the results of the test.
        /// </summary>
        /// <param name="moduleID">Module ID to find</param>
        /// <returns>Results of the test</returns>
        public string GetLastResultName(string moduleID)
        {
            // return the result of the test if it exists.
            for (int i = Results.Count - 1; i >= 0; i--)
            {
                TestResult result = Results[i];
                // Scans from the end of the list, so the latest entry recorded for the module is
                // returned. An empty string is returned when none match.
                if (result.ModuleID == moduleID)
                {
                    return result.Result;
                }
            }

            return "";
        }
    }
}
