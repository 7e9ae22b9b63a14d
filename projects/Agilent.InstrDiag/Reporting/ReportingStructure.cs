/*
 * Wraps one LabDeviceToolkit test and one test value in flat objects for reporting. TEST.CopyData
 * takes names (localized when present), library and object names, and the module under test, first
 * from the test's MODULE_UID and then from its first result. It then finds the matching
 * configuration in a test environment for class name and firmware revision. The module type and
 * serial getters split that configuration string at colons, and the overall status is read from
 * the kept source test rather than the report RESULTS list. The RESULTSET back-reference supplies
 * run-level user, host and revision, and GetTestTable turns the test into a one-row table. The
 * static ConvertToString overloads map status and interaction enums to resource strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.UIShared;
using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.UIControls;

namespace Agilent.InstrDiag.Reporting
{
    #region Test 
    internal class TEST
    {
        /// <summary>
        /// Exposed as IntID; CopyData does not set it.
        /// </summary>
        internal int IID;

        internal string ID;

        internal string NAME;

        internal string NAME_LOCALIZED;

        internal string DESCRIPTION;

        internal string DESCRIPTION_LOCALIZED;

        internal string LIBNAME;

        internal string LIBVERSION;

        internal string OBJECTNAME;

        internal List<VALUE> VALUES;

        internal List<LIMIT> LIMITS;

        internal List<STEP> STEPS;

        internal List<RESULT> RESULTS;

        /// <summary>
        /// Expected in the form type:serial, which ModuleType_under_test and
        /// ModuleSerialNumber_under_test split. Example: "TYPE:SN1" gives type "TYPE" and serial
        /// "SN1".
        /// </summary>
        internal string CONFIGURATION_UNDER_TEST;

        internal string CONFIGURATION_UNDER_TEST_USERFRIENDLY;

        internal Agilent.LabDeviceToolkit.Xml.CONFIGURATION MODULE_UNDER_TEST_CONFIGURATION;

        internal string MODULE_TYPE_UNDER_TEST;

        internal string MODULE_CLASSNAME_UNDER_TEST;

        internal string MODULE_FW_REVISION_UNDER_TEST;
 
        /// <summary>
        /// NAME_LOCALIZED, DESCRIPTION_LOCALIZED, MODULE_CLASSNAME_UNDER_TEST and
        /// MODULE_UNDER_TEST_CONFIGURATION stay null. RESULTS is non-null here, so CopyData has to
        /// run before TestOverallStatus or TestOverallStatusAsString is read.
        /// </summary>
        public TEST()
        {
            this.IID = 0;
            this.ID = "";
            this.NAME = "";
            this.DESCRIPTION = "";
            this.LIBNAME = "";
            this.LIBVERSION = "";
            this.OBJECTNAME = "";
            this.VALUES = new List<VALUE>();
            this.LIMITS = new List<LIMIT>();
            this.STEPS = new List<STEP>();
            this.RESULTS = new List<RESULT>();
            this.CONFIGURATION_UNDER_TEST = "";
            this.CONFIGURATION_UNDER_TEST_USERFRIENDLY = "";

            // Normally, this entry should never remain empty
            this.MODULE_FW_REVISION_UNDER_TEST = "";

            this.RESULTSET = null;

            this._ldtTest = null;
        }

        public int IntID
        {
            get
            {
                return this.IID;
            }
        }
        public string Id
        {
            get
            {
                return this.ID;
            }
        }
        /// <summary>
        /// hides the decision if to use the english or the localized name for the test name.
        /// </summary>
        /// <returns>the name of the test, localized if available.</returns>
        public string Name
        {
            get
            {
                // CopyData stores the already-resolved name in NAME and never sets NAME_LOCALIZED,
                // so after CopyData this returns NAME.
                return StringHandler.TakeLocalizedIfNotNull(this.NAME_LOCALIZED, this.NAME);
            }
        }
        /// <summary>
        /// hides the decision if to use the english or the localized description for the test itself.
        /// </summary>
        /// <returns>the description of the test itself, localized if available.</returns>       
        public string Description
        {
            get
            {
                return StringHandler.TakeLocalizedIfNotNull(this.DESCRIPTION_LOCALIZED, this.DESCRIPTION);
            }
        }
        public string Libname
        {
            get
            {
                return this.LIBNAME;
            }
        }
        public string Libversion
        {
            get
            {
                return this.LIBVERSION;
            }
        }
        public string Objectname
        {
            get
            {
                return this.OBJECTNAME;
            }
        }
        public List<VALUE> Values
        {
            get
            {
                return this.VALUES;
            }
        }
        public List<LIMIT> Limits
        {
            get
            {
                return this.LIMITS;
            }
        }
        public List<STEP> Steps
        {
            get
            {
                return this.STEPS;
            }
        }
        public List<RESULT> Results
        {
            get
            {
                return this.RESULTS;
            }
        }
        
        public bool IsTestSuiteTest
        {
            get
            {
                // Exact, case-sensitive comparison with "TestSuite".
                return Objectname.Equals("TestSuite");
            }
        }
        public bool HasResults
        {
            get
            {
                return RESULTS != null && RESULTS.Count > 0;
            }
        }
        public bool HasSteps
        {
            get
            {
                return STEPS != null && STEPS.Count > 0;
            }
        }
        public bool HasValues
        {
            get
            {
                return VALUES != null && VALUES.Count > 0;
            }
        }
        public bool HasLimits
        {
            get
            {
                return LIMITS != null && LIMITS.Count > 0;
            }
        }
        public string Configuration_under_test
        {
            get
            {
                return CONFIGURATION_UNDER_TEST;
            }
        }
        public string ModuleSerialNumber_under_test
        {
            get
            {
                if (string.IsNullOrEmpty(CONFIGURATION_UNDER_TEST))
                {
                    return "";
                }

                // Splits at every colon and returns the second piece. Example: "A:B:C" gives "B";
                // a string without a colon gives "".
                string[] test = CONFIGURATION_UNDER_TEST.Split(':');

                if (1 < test.GetLength(0))
                {
                        return test[1];
                }

                return "";
            }
        }
        public string ModuleType_under_test
        {
            get
            {
                if (string.IsNullOrEmpty(CONFIGURATION_UNDER_TEST))
                {
                    // An empty or null configuration shows the unspecified text rather than an
                    // empty type.
                    return ReportStrings.RTUnspecified;
                }

                string[] test = CONFIGURATION_UNDER_TEST.Split(':');

                // A string without a colon comes back whole as the type.
                if (0 < test.GetLength(0))
                {
                        return test[0];
                }

                return "";
            }
        }
        public string ModuleUserFriendlyName_under_test
        {
            get
            {
                // Turns null into an empty string so the report never receives null here.
                if (string.IsNullOrEmpty(CONFIGURATION_UNDER_TEST_USERFRIENDLY))
                {
                    return "";
                }

                return CONFIGURATION_UNDER_TEST_USERFRIENDLY;
            }
        }

        public string ModuleFwRevision_under_test
        { 
            get
            {
                if (string.IsNullOrEmpty(MODULE_FW_REVISION_UNDER_TEST))
                {
                    return "";
                }

                return MODULE_FW_REVISION_UNDER_TEST;                    
            }
        }

        public string ModuleClassName_under_test
        {
            get
            {
                return MODULE_CLASSNAME_UNDER_TEST;
            }
        }

        /// <summary>
        /// Gets the test status that indicates in which condition this test was ended.
        /// </summary>
        /// <returns>string with test status.</returns>
        /// <remarks>
        /// This method can be used for more unspecific way of processing test result, for example, display icons, 
        /// or in switch statements to take action based on test overall result.
        /// </remarks>
        public string TestOverallStatusAsString
        {
            get
            {
                // Only a null RESULTS list gives NoResultsAvailable directly; a NotSet status from
                // the source results maps to the same text through ConvertToString.
                if (RESULTS == null)
                {
                    return ReportStrings.NoResultsAvailable;
                }

                return ConvertToString(TestOverallStatus);
            }
        }
        /// <summary>
        /// Gets the test status that indicates in which condition this test was ended.
        /// </summary>
        /// <returns>TESTSTATUS enumeration constant value.</returns>
        /// <remarks>
        /// This method can be used for more unspecific way of processing test result, for example, display icons, 
        /// or in switch statements to take action based on test overall result.
        /// </remarks>
        public TESTSTATUS TestOverallStatus
        {
            get
            {
                if (this.RESULTS == null)
                {
                    return TESTSTATUS.NotSet;
                }

                // For this library's TestSuite object the first source result decides the status.
                // A missing or empty result array counts as NotSet, and _ldtTest must be set.
                if (LIBNAME.Equals("AgLMDLCInstrumentConfig.dll") && OBJECTNAME.Equals("TestSuite"))
                {
                    return (this._ldtTest.RESULTS != null && this._ldtTest.RESULTS.Length > 0 && this._ldtTest.RESULTS[0] != null) ? this._ldtTest.RESULTS[0].TESTSTATUS : TESTSTATUS.NotSet;
                }

                // The report RESULTS list only gates this property; the status itself comes from
                // the source results. Example: source statuses Passed then Failed give Failed
                // here, but Passed for the TestSuite case above.
                TESTSTATUS result = TESTSTATUS.NotSet;

                // In all other cases the last source result decides. A missing, empty or
                // null-ended result array counts as NotSet.
                if (this._ldtTest.RESULTS != null && this._ldtTest.RESULTS.Length > 0 &&
                    this._ldtTest.RESULTS[this._ldtTest.RESULTS.Length-1] != null)
                {
                    result = _ldtTest.RESULTS[this._ldtTest.RESULTS.Length - 1].TESTSTATUS;
                }

                return result;
            }
        }

        public string UserName
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    // Run-level values come through the back-reference; without one these getters
                    // return empty strings.
                    return this.RESULTSET.UserName;
                }

                return "";
            }
        }
        public string HostName
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    return this.RESULTSET.HostName;
                }

                return "";
            }
        }
        public string SoftwareRevision
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    return this.RESULTSET.SoftwareRevision;
                }

                return "";
            }
        }
        public int NumberOfSiblings
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    // Counts the other tests in the run. Example: 5 tests give 4; a RESULTSET
                    // without a TESTSET gives 0 - 1 = -1.
                    return this.RESULTSET.NumberOfTests - 1;
                }

                return 0;
            }
        }

        public static string ConvertToString(TESTSTATUS testStatus)
        {
            switch (testStatus)
            {
                case TESTSTATUS.NotSet:
                    return ReportStrings.NoResultsAvailable;
                case TESTSTATUS.Running:
                    return ReportStrings.Running;
                case TESTSTATUS.Passed:
                    return ReportStrings.Passed;
                case TESTSTATUS.Done:
                    return ReportStrings.Done;
                case TESTSTATUS.Failed:
                    return ReportStrings.Failed;
                case TESTSTATUS.AbortedbySystem:
                    return ReportStrings.AbortedBySystem;
                case TESTSTATUS.AbortedbyUser:
                    return ReportStrings.AbortedByUser;
                default:
                    // Unlisted values are shown the same way as NotSet.
                    return ReportStrings.NoResultsAvailable;
            }
        }

        public static string ConvertToString(STEPSTATUS stepStatus)
        {
            switch (stepStatus)
            {
                case STEPSTATUS.Aborted:
                    return ReportStrings.StepStatusAborted;
                case STEPSTATUS.Done:
                    return ReportStrings.StepStatusDone;
                case STEPSTATUS.Failed:
                    return ReportStrings.StepStatusFailed;
                case STEPSTATUS.Open:
                    return ReportStrings.StepStatusOpen;
                case STEPSTATUS.Running:
                    return ReportStrings.StepStatusRunning;
                case STEPSTATUS.Skipped:
                    return ReportStrings.StepStatusSkipped;
                default:
                    // Any STEPSTATUS without its own case maps to the unknown text.
                    return ReportStrings.StepStatusUnknown;
            }
        }

        public static string ConvertToString(STEPINTERACTION stepInteraction)
        {
            switch (stepInteraction)
            {
                case STEPINTERACTION.AllowSkip:
                    return ReportStrings.StepInteractionAllowSkip;
                case STEPINTERACTION.NoInteraction:
                    return ReportStrings.StepInteractionNoInteraction;
                case STEPINTERACTION.UserConfirmation:
                    return ReportStrings.StepInteractionUserConfirmation;
                case STEPINTERACTION.UserInput:
                    return ReportStrings.StepInteractionUserInput;
                default:
                    // Any STEPINTERACTION without its own case maps to the unknown text.
                    return ReportStrings.StepInteractionUnknown;
            }
        }

        /// <summary>
        /// Builds a DataSet named dataSetName that holds this test's one-row table.
        /// </summary>
        public System.Data.DataSet GetTestDataSet(string dataSetName, string dataTableName)
        {
            System.Data.DataSet testDataSet = new DataSet(dataSetName);

            DataTable testTable = GetTestTable(dataTableName);

            if (testTable != null)
            {
                testDataSet.Tables.Add(testTable);
            }

            return testDataSet;
        }

        public System.Data.DataTable GetTestTable(string dataTableName)
        {
            // Holds the same columns as a row of RESULTSET.GetTestsTable except IsTestSuiteTest,
            // ModuleUserFriendlyName_under_test and ModuleFWRevision_under_test.
            DataTable testTable = new DataTable(dataTableName);

            testTable.BeginLoadData();

            string columnName_Description = "Description";
            string columnName_Id = "Id";
            string columnName_IntID = "IntID";
            string columnName_Libname = "Libname";
            string columnName_Libversion = "Libversion";
            string columnName_Name = "Name";
            string columnName_Objectname = "Objectname";
            string columnName_ModuleSerialNumber_under_test = "Configuration_under_test";
            string columnName_ModuleType_under_test = "ModuleType_under_test";
            string columnName_ModuleClassName_under_test = "ModuleClassName_under_test";
            string columnName_ModuleSerialNumber = "ModuleSerialNumber_under_test";
            string columnName_TestOverallStatusAsString = "TestOverallStatusAsString";
            string columnName_HasResults = "HasResults";

            //Table Columns
            testTable.Columns.Add(columnName_Description, typeof(string));
            testTable.Columns.Add(columnName_Id, typeof(string));
            testTable.Columns.Add(columnName_IntID, typeof(int));
            testTable.Columns.Add(columnName_Libname, typeof(string));
            testTable.Columns.Add(columnName_Libversion, typeof(string));
            testTable.Columns.Add(columnName_Name, typeof(string));
            testTable.Columns.Add(columnName_Objectname, typeof(string));
            testTable.Columns.Add(columnName_ModuleSerialNumber_under_test, typeof(string));
            testTable.Columns.Add(columnName_ModuleType_under_test, typeof(string));
            testTable.Columns.Add(columnName_ModuleClassName_under_test, typeof(string));
            testTable.Columns.Add(columnName_ModuleSerialNumber, typeof(string));
            testTable.Columns.Add(columnName_TestOverallStatusAsString, typeof(string));
            testTable.Columns.Add(columnName_HasResults, typeof(bool));

            // put data in row
            System.Data.DataRow testRow = testTable.NewRow();
            testTable.Rows.Add(testRow);

            testRow[columnName_Description] = this.Description;
            testRow[columnName_Id] = this.Id;
            testRow[columnName_IntID] = this.IntID;
            testRow[columnName_Libname] = this.Libname;
            testRow[columnName_Libversion] = this.Libversion;
            testRow[columnName_Name] = this.Name;
            testRow[columnName_Objectname] = this.Objectname;
            testRow[columnName_ModuleSerialNumber_under_test] = this.Configuration_under_test;
            testRow[columnName_ModuleType_under_test] = this.ModuleType_under_test;
            testRow[columnName_ModuleClassName_under_test] = this.ModuleClassName_under_test;
            testRow[columnName_ModuleSerialNumber] = this.ModuleSerialNumber_under_test;
            testRow[columnName_TestOverallStatusAsString] = this.TestOverallStatusAsString;
            testRow[columnName_HasResults] = this.HasResults;
         
            testTable.EndLoadData();
            
            return testTable;
        }

        /// <summary>
        /// copies data from the XmlTestset class attributes which are specific for this very test.
        /// call this method before calling AddResult for the results this test holds to ensure correct report content.
        /// </summary>
        /// <param name="src">the test as the GUI log handler delivered it</param>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.TEST src, Agilent.LabDeviceToolkit.Xml.TESTENVIRONMENT[] testEnvironments)
        {
            // Kept for TestOverallStatus, which reads the source results later.
            this._ldtTest = src;

            // The resolved localized-or-English text is stored in NAME and DESCRIPTION, so the
            // Name and Description getters simply return it.
            this.NAME = StringHandler.TakeLocalizedIfNotNull(src.NAME_LOCALIZED, src.NAME);

            this.DESCRIPTION = StringHandler.TakeLocalizedIfNotNull(src.DESCRIPTION_LOCALIZED, src.DESCRIPTION);

            // item under test

            if (this._ldtTest != null)
            {
                if (this._ldtTest.LIB != null)
                {
                    this.LIBNAME = this._ldtTest.LIB.LIBNAME;
                    this.OBJECTNAME = this._ldtTest.LIB.OBJECTNAME;
                }

                if (this._ldtTest.TEST_SPECIFIC != null)
                {
                    if (this._ldtTest.TEST_SPECIFIC.GENERAL != null)
                    {
                        if (this._ldtTest.TEST_SPECIFIC.GENERAL.MODULE_UID != null)
                        {
                            // Provisional value; the first result's CONFIGURATION_UNDER_TEST
                            // replaces it when present.
                            this.CONFIGURATION_UNDER_TEST = this._ldtTest.TEST_SPECIFIC.GENERAL.MODULE_UID;
                        }
                    }
                }
            }

            // Report results are emptied here and are not refilled by this method.
            RESULTS.Clear();

            if (src.RESULTS != null && 0 < src.RESULTS.GetLength(0))
            {
                // Assume that test has only one result
                Agilent.LabDeviceToolkit.Xml.RESULT result = src.RESULTS[0];

                if (result.CONFIGURATION_UNDER_TEST != null)
                {
                    if (result.CONFIGURATION_UNDER_TEST is string)
                    {
                        this.CONFIGURATION_UNDER_TEST = result.CONFIGURATION_UNDER_TEST;
                    }
                }
                if (result.CONFIGURATION_UNDER_TEST_USERFRIENDLY != null)
                {
                    if (result.CONFIGURATION_UNDER_TEST_USERFRIENDLY is string)
                    {
                        this.CONFIGURATION_UNDER_TEST_USERFRIENDLY = result.CONFIGURATION_UNDER_TEST_USERFRIENDLY;
                    }
                }

                // Only needed / available under certain circumstances
                int environmentId = -1;
                // An empty or unparsable ENVIRONMENTID leaves -1. Example: "2" selects the third
                // environment.
                if (!string.IsNullOrEmpty(result.ENVIRONMENTID))
                {
                    if (! int.TryParse(result.ENVIRONMENTID, out environmentId))
                    {
                        environmentId = -1;
                    }
                }

                if (testEnvironments != null)
                {
                    // Fix for empty environment id
                    if (environmentId == -1)
                    {
                        // Once environments are given, -1 turns into 0, so a missing id selects
                        // the first environment.
                        environmentId = 0;
                    }

                    Agilent.LabDeviceToolkit.Xml.TESTENVIRONMENT testEnvironment = testEnvironments[environmentId];
                    // Retrieve the confiiguration
                    string serial = ModuleSerialNumber_under_test;
                    string product = ModuleType_under_test;

                    if (testEnvironment.CONNECTED_INSTRUMENTS[0].CONFIGURATIONS != null)
                    {

                        // Only the first connected instrument's configurations are searched; the
                        // first one whose serial and product both match exactly wins and the loop
                        // stops.
                        foreach (Agilent.LabDeviceToolkit.Xml.CONFIGURATION config in testEnvironment.CONNECTED_INSTRUMENTS[0].CONFIGURATIONS)
                    {
                            if (config.SERIALNUMBER.Equals(serial) && config.PRODUCTNAME.Equals(product))
                        {
                            // The class name is the text before the first comma of the first
                            // option value. Example: "CLASS,EXTRA" gives "CLASS".
                            string[] options = config.OPTIONS[0].OPTION_VALUE.Split(',');

                            this.MODULE_CLASSNAME_UNDER_TEST = options[0];

                                if (!string.IsNullOrEmpty(config.FIRMWAREREVISION))
                            {
                                    // Colons are removed from the firmware revision. Example:
                                    // "A.01:02" becomes "A.0102".
                                    MODULE_FW_REVISION_UNDER_TEST =
                                        (config.FIRMWAREREVISION).Replace(":", string.Empty);
                            }

                            break;
                        }
                    }
                }
                }

                // if no Config could be found
                if (string.IsNullOrEmpty(this.MODULE_CLASSNAME_UNDER_TEST))
                {
                    // Falls back to the unspecified text only when the source test has results;
                    // without results the class name keeps its previous value, null on a new TEST.
                    this.MODULE_CLASSNAME_UNDER_TEST = ReportStrings.RTUnspecified;
                }
            }
        }
        // aggregation
        internal RESULTSET RESULTSET;

        // to be able to retrieve all data when needed
        private Agilent.LabDeviceToolkit.Xml.TEST _ldtTest;
    }

    #endregion

    #region Value
    /// <summary>
    /// Holds one value from a test, already resolved to localized text by CopyData.
    /// </summary>
    internal class VALUE
    {
        // Fields

        internal string NAME;

        internal string VALUEVAL;

        internal string VALUEUNIT;

        internal string DESCRIPTION;

        internal string EXTENDED_INFO;

        // Functions

        public string Name
        {
            get
            {
                return NAME;
            }
        }
        public string Valueval
        {
            get
            {
                return VALUEVAL;
            }
        }
        public string Valueunit
        {
            get
            {
                return VALUEUNIT;
            }
        }
        public string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }
        public string Extended_info
        {
            get
            {
                return EXTENDED_INFO;
            }
        }

        /// <summary>
        /// copies the provided xml object to the internal class object properties
        /// </summary>
        /// <param name="src">the Xml.VALUE to copy the data from</param>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.VALUE src)
        {
            // Localized name, unit and description win over English ones when they are not null.
            this.NAME = StringHandler.TakeLocalizedIfNotNull(src.NAME_LOCALIZED, src.NAME);
            // The value arrives as an English-format number string and is rewritten through
            // StringHandler for the local number format.
            this.VALUEVAL = StringHandler.LocalizeEnglishNumberString(src.VALUEVAL);
            this.VALUEUNIT = StringHandler.TakeLocalizedIfNotNull(src.VALUEUNIT_LOCALIZED, src.VALUEUNIT);
            this.DESCRIPTION = StringHandler.TakeLocalizedIfNotNull(src.DESCRIPTION_LOCALIZED, src.DESCRIPTION);
            // Extended info is copied as delivered, with no localization.
            this.EXTENDED_INFO = src.EXTENDED_INFO;
        }
    }
    #endregion
}
