/*
 * Holds report-side copies of a test result and of its named values. CopyData fills each object
 * from the matching test-set XML class, mapping codes to localized strings along the way.
 * Read-only properties and DataTable builders then expose the data to the report. RESULT.CopyData
 * sets only the status, the times, the comment and the configuration, so the lists and TEST keep
 * their constructor defaults until they are filled elsewhere. The Has* properties and the table
 * builders all allow for lists that are null or empty. NAMEDVALUE.CopyData turns every LIMITRANGE,
 * LIMITRELATIVE and LIMITVALUE into a LIMIT, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// The report view of one test result. Lists start empty rather than null, but every reader
    /// still checks for null because the fields are internal and can be replaced.
    /// </summary>
    internal class RESULT
    {
        internal int IID;
        /// <summary>
        /// Zero-based position of this result among its siblings; ResultsHeader adds one to it for
        /// display.
        /// </summary>
        internal int RESULTNUMBER;
        /// <summary>
        /// Count of other results of the same run, not counting this one; ResultsHeader adds one to
        /// get the total.
        /// </summary>
        internal int NUMBEROFSIBLINGS;
        internal string TESTSTATUS;
        internal DateTime TESTSTARTTIME;
        internal DateTime TESTSTOPTIME;
        internal string COMMENT;
        internal string CONFIGURATION_UNDER_TEST;
        internal List<NAMEDVALUE> NAMEDVALUES;
        internal List<SIGNAL> SIGNALS;
        internal List<SIGNALCOLLECTION> SIGNALCOLLECTIONS;
        internal List<TABLE> TABLES;
        internal List<STEP> STEPS;

        /// <summary>
        /// The owning test. It stays null until assigned; while null, UserName, HostName and
        /// SoftwareRevision return "" and HasLimits, HasSteps and HasValues return false.
        /// </summary>
        internal TEST TEST;

        /// <summary>
        /// The test-set RESULT this one was copied from.
        /// </summary>
        internal Agilent.LabDeviceToolkit.Xml.RESULT XmlResult;

        #region Public Properties

        /// <summary>
        /// Start and stop default to the extreme DateTime values and TESTSTATUS to "", so a result
        /// never passed to CopyData still formats without a null.
        /// </summary>
        public RESULT()
        {
            this.IID = 0;
            this.RESULTNUMBER = 0;
            this.NUMBEROFSIBLINGS = 0;
            this.TESTSTATUS = "";
            this.TESTSTARTTIME = DateTime.MinValue;
            this.TESTSTOPTIME = DateTime.MaxValue;
            this.COMMENT = "";
            this.CONFIGURATION_UNDER_TEST = "";
            this.NAMEDVALUES = new List<NAMEDVALUE>();
            this.SIGNALS = new List<SIGNAL>();
            this.SIGNALCOLLECTIONS = new List<SIGNALCOLLECTION>();
            this.TABLES = new List<TABLE>();
            this.STEPS = new List<STEP>();
            TEST = null;
        }

        public int IntID
        {
            get
            { return IID; }
        }
        public int ResultNumber
        {
            get
            {
                return RESULTNUMBER;
            }
        }
        public int NumberOfSiblings
        {
            get
            {
                return NUMBEROFSIBLINGS;
            }
        }
        public string Teststatus
        {
            get
            { return TESTSTATUS; }
        }
        /// <summary>
        /// Formatted with the current UI culture, so the text depends on the viewer's settings
        /// rather than on the file.
        /// </summary>
        public string Teststarttime
        {
            get
            { return TESTSTARTTIME.ToString(System.Globalization.CultureInfo.CurrentUICulture); }
        }
        public string Teststoptime
        {
            get
            { return TESTSTOPTIME.ToString(System.Globalization.CultureInfo.CurrentUICulture); }
        }
        public string Comment
        {
            get
            { return COMMENT; }
        }

        public string Configuration_under_test
        {
            get
            { return CONFIGURATION_UNDER_TEST; }
        }

        public List<NAMEDVALUE> Namedvalues
        {
            get
            {
                return NAMEDVALUES;
            }
        }

        public List<SIGNAL> Signals
        {
            get
            {
                return SIGNALS;
            }
        }

        /// <summary>
        /// Reports 0 rather than throwing when the list has been set to null.
        /// </summary>
        public int SignalCount
        {
            get
            {
                if (this.SIGNALS == null)
                {
                    return 0;
                }
                else
                    return SIGNALS.Count;
            }
        }

        public List<SIGNALCOLLECTION> Signalcollections
        {
            get
            {
                return SIGNALCOLLECTIONS;
            }
        }
        public List<TABLE> Tables
        {
            get
            {
                return TABLES;
            }
        }
        public List<STEP> Steps
        {
            get
            {
                return STEPS;
            }
        }

        /// <summary>
        /// Falls back to "" so StartedAtString can always pass a string when TEST is missing.
        /// </summary>
        public string UserName
        {
            get
            {
                if (TEST != null)
                {
                    return TEST.UserName;
                }
                else
                    return "";
            }
        }
        public string HostName
        {
            get
            {
                if (TEST != null)
                {
                    return TEST.HostName;
                }
                else
                    return "";
            }
        }
        public string SoftwareRevision
        {
            get
            {
                if (TEST != null)
                {
                    return TEST.SoftwareRevision;
                }
                else
                    return "";
            }
        }

        public bool HasComment
        {
            get
            {
                return !String.IsNullOrEmpty(COMMENT);
            }
        }
        public bool HasSignals
        {
            get
            {
                bool h = (SIGNALS != null && SIGNALS.Count > 0);
                return h;
            }
        }
        public bool HasSignalCollections
        {
            get
            {
                bool it = (SIGNALCOLLECTIONS != null && SIGNALCOLLECTIONS.Count > 0);
                return it;
            }
        }
        public bool HasTables
        {
            get
            {
                return (TABLES != null && TABLES.Count > 0);
            }
        }
        public bool HasNamedValues
        {
            get
            {
                return (NAMEDVALUES != null && NAMEDVALUES.Count > 0);
            }
        }
        /// <summary>
        /// Limits belong to the test, not to the result, so this delegates to TEST and is false
        /// without one.
        /// </summary>
        public bool HasLimits
        {
            get
            {
                return (TEST != null && TEST.HasLimits);
            }
        }
        public bool HasSteps
        {
            get
            {
                return (TEST != null && TEST.HasSteps);
            }
        }
        public bool HasValues
        {
            get
            {
                return (TEST != null && TEST.HasValues);
            }
        }
        /// <summary>
        /// Picks one of four headers. Without named values and with no siblings it returns a single
        /// space, not an empty string. Otherwise it uses the execution-number formats with
        /// one-based numbers: ResultNumber 2 and NumberOfSiblings 4 give the arguments 3 and 5. The
        /// simple header is used only for the first result of a run with no siblings.
        /// </summary>
        public string ResultsHeader
        {
            get
            {
                if (!HasNamedValues)
                {
                    if (NumberOfSiblings == 0)
                    {
                        return " ";
                    }
                    else
                    {
                        return string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ReportResultHeaderExecutionNumberOnly, ResultNumber + 1, NumberOfSiblings + 1);
                    }
                }
                else
                {
                    if (ResultNumber == 0 && NumberOfSiblings == 0)
                    {
                        return Strings.ReportResultHeaderSimple;
                    }
                    else
                    {
                        return string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ReportResultHeaderWithExecutionNumber, ResultNumber + 1, NumberOfSiblings + 1);
                    }
                }
            }
        }

        public string StartedAtString
        {
            get
            {
                // When a test has at least Properties.Settings.Default.ReportingSummaryMinimumItems siblings, the
                // user and host are left out of the per-result line.
                if (TEST != null && TEST.NumberOfSiblings >= Properties.Settings.Default.ReportingSummaryMinimumItems)
                {
                    // Passing null for user and host lets StringHandler build the shorter line.
                    return StringHandler.GetStartedAtString(Teststarttime, null, null, SoftwareRevision);
                }
                else
                    return StringHandler.GetStartedAtString(Teststarttime, UserName, HostName, SoftwareRevision);
            }
        }

	    /// <summary>
	    /// Builds one row per TABLE, holding its zero-based index as Id, its title, its header
	    /// count and its headers in ColumnName0, ColumnName1 and so on. Header columns are added on
	    /// demand, so the table is as wide as the widest TABLE. Rows of narrower tables keep DBNull
	    /// in the extra columns.
	    /// </summary>
	    public System.Data.DataTable GetTablesMetaInformationDataTable(string dataTableName, int resultId)
	    {
		    System.Data.DataTable dt = new System.Data.DataTable(dataTableName);
		    string idColumn = "Id";
		    string tableNameColumn = "TableName";
		    string columnCountColumn = "ColumnCount";
		    string columnNameFormatString = "ColumnName{0}";

		    // With no tables, the DataTable comes back with its name but without any columns.
		    if (TABLES == null || TABLES.Count == 0)
		    {
			    return dt;
		    }

		    dt.BeginLoadData();
		    dt.Columns.Add(idColumn, typeof(int));
		    dt.Columns.Add(tableNameColumn, typeof(string));
		    dt.Columns.Add(columnCountColumn, typeof(int));

		    string columnName;
		    DataRow row;
		    // Starts at -1 so that the increment at the top of each pass gives the first table Id
		    // 0.
		    int tableId = -1;

		    foreach (TABLE table in TABLES)
		    {
			    row = dt.NewRow();
			    dt.Rows.Add(row);
			    tableId++;
			    row[idColumn] = tableId;
			    row[tableNameColumn] = table.Tabletitle;
			    row[columnCountColumn] = table.Columnheaders.Count;
			    for (int i = 0; i < table.Columnheaders.Count; i++)
			    {
				    columnName = string.Format(System.Globalization.CultureInfo.InvariantCulture, columnNameFormatString, i);
				    // The header columns are shared by all rows. With tables of 2 and 3 headers,
				    // ColumnName0 to ColumnName2 exist, and the first table's ColumnName2 stays
				    // DBNull.
				    if (!dt.Columns.Contains(columnName))
				    {
					    dt.Columns.Add(columnName, typeof(string));
				    }
				    row[columnName] = table.Columnheaders[i];
			    }
		    }

		    dt.EndLoadData();
		    return dt;
	    }


        /// <summary>
        /// Flattens table data into one DataTable. A negative tableId takes every TABLE; any other
        /// value takes only the table at that zero-based index, and an index past the end yields
        /// just the Id, TableName and ColumnCount columns with no rows. Row 0 carries both the
        /// header data (Id, TableName, ColumnCount, ColumnNameN) and the first data row. Row j
        /// carries data row j in ColumnN. When several tables are taken, each later one writes into
        /// the same rows and columns, so its values replace the earlier ones at the same positions.
        /// </summary>
        public System.Data.DataTable GetTablesDataTable(string dataTableName, int tableId)
        {
            System.Data.DataTable dt = new System.Data.DataTable(dataTableName);
            string idColumn = "Id";
            string tableNameColumn = "TableName";
            string columnCountColumn = "ColumnCount";
            string columnNameFormatString = "ColumnName{0}";
            string columnFormatString = "Column{0}";

            // Same empty case as the meta table: named, but with no columns.
            if (TABLES == null || TABLES.Count == 0)
            {
                return dt;
            }

            dt.BeginLoadData();
            dt.Columns.Add(idColumn, typeof(int));
            dt.Columns.Add(tableNameColumn, typeof(string));
            dt.Columns.Add(columnCountColumn, typeof(int));

            string columnName;
            string column;
            DataRow row;
            int currentTableId = -1;
            foreach (TABLE table in TABLES)
            {
                currentTableId++;
                // Skips every table except the requested one, but still counts it, so Id always
                // matches the table's position in TABLES.
                if(tableId >-1 && tableId != currentTableId)
                {
                    continue;
                }
                // Row 0 is created only once and reused for every table taken.
                if (dt.Rows.Count < 1)
                {
                    row = dt.NewRow();
                    dt.Rows.Add(row);
                }
                else
                {
                    row = dt.Rows[0];
                }
                row[idColumn] = currentTableId;
                row[tableNameColumn] = table.Tabletitle;
                row[columnCountColumn] = table.Columnheaders.Count;

                for (int i = 0; i < table.Columnheaders.Count; i++)
                {
                    columnName = string.Format(System.Globalization.CultureInfo.InvariantCulture, columnNameFormatString, i);
                    if (!dt.Columns.Contains(columnName))
                    {
                        dt.Columns.Add(columnName, typeof(string));
                    }
                    // Resets to row 0 because the inner loop below leaves row pointing at the last
                    // data row.
                    row = dt.Rows[0];
                    row[columnName] = table.Columnheaders[i];
                    column = string.Format(System.Globalization.CultureInfo.InvariantCulture, columnFormatString, i);
                    if (!dt.Columns.Contains(column))
                    {
                        dt.Columns.Add(column, typeof(string));
                    }

                    // Data rows are created on demand, so the row count ends as the largest ROWS
                    // count among the tables taken, with a minimum of one. A table with headers
                    // but no rows writes only row 0's header data.
                    for (int j = 0; j < table.ROWS.Count; j++)
                    {
                        if (dt.Rows.Count < j + 1)
                        {
                            row = dt.NewRow();
                            dt.Rows.Add(row);
                        }
                        else
                        {
                            row = dt.Rows[j];
                        }

                        // Invalid cells are skipped and stay DBNull. Each data row must have a
                        // cell at every header index i.
                        if (table.ROWS[j].Cells[i].ISVALID)
                        {
                            row[column] = table.ROWS[j].Cells[i].CELLVAL;
                        }

                    }
                    
                }


            }
            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Builds one row per named value, in list order. The columns are created up front, so a
        /// null NAMEDVALUES list still yields a table with all seven columns and no rows.
        /// </summary>
        public System.Data.DataTable GetNamedValuesWithLimitsDataTable(string dataTableName, int resultId)
        {
            System.Data.DataTable dt = new System.Data.DataTable(dataTableName);
            dt.BeginLoadData();
            
            string nameColumn = "Name";
            string valueColumn = "Value";
            string unitColumn = "Unit";
            string limitsColumn = "Limits";
            string limitNamesColumn = "LimitNames";
            string resultColumn = "Result";
            string hasLimitsColumn = "HasLimits";

            dt.Columns.Add(nameColumn, typeof(string));
            dt.Columns.Add(valueColumn, typeof(string));
            dt.Columns.Add(unitColumn, typeof(string));
            dt.Columns.Add(limitsColumn, typeof(string));
            dt.Columns.Add(limitNamesColumn, typeof(string));
            dt.Columns.Add(resultColumn, typeof(string));
            dt.Columns.Add(hasLimitsColumn, typeof(bool));

            if (NAMEDVALUES != null)
            {
                DataRow row;
                string allLimits;
                string allLimitNames;
                for (int i = 0; i < NAMEDVALUES.Count; i++)
                {
                    row = dt.NewRow();
                    dt.Rows.Add(row);
                    row[nameColumn] = NAMEDVALUES[i].Name;
                    // The value already ends in the unit, which NAMEDVALUE.CopyData appends.
                    row[valueColumn] = NAMEDVALUES[i].Namedvalue_value;
                    row[unitColumn] = NAMEDVALUES[i].NAMEDVALUE_UNIT;
                    // Limits and LimitNames are newline-joined lists, with the named value's unit
                    // appended to each limit. Two limits A and B with unit V give the limit texts
                    // of A and B, each followed by " V", on two lines, and "A" and "B" on two
                    // lines. With an empty unit, each limit text ends in a space.
                    if (NAMEDVALUES[i].Limits != null && NAMEDVALUES[i].Limits.Count > 0)
                    {
                        allLimits = "";
                        allLimitNames = "";
                        foreach (LIMIT limit in NAMEDVALUES[i].Limits)
                        {
                            // Limits without an ID are left out of both joined columns.
                            if (!String.IsNullOrEmpty(limit.ID))
                            {
                                if (string.IsNullOrEmpty(allLimits))
                                {
                                    allLimits = limit.CompletelimitWithoutUnit + " " + NAMEDVALUES[i].NAMEDVALUE_UNIT;
                                    allLimitNames = limit.Name;
                                }
                                else
                                {
                                    allLimits += Environment.NewLine;
                                    allLimits = allLimits + limit.CompletelimitWithoutUnit + " " + NAMEDVALUES[i].NAMEDVALUE_UNIT;
                                    allLimitNames += Environment.NewLine;
                                    allLimitNames += limit.Name;
                                }
                            }
                        }

                        // The decision rests on the joined names. When all limits lack an ID, or
                        // the only one with an ID has an empty Name, HasLimits is false and the
                        // two text columns stay DBNull.
                        if (!string.IsNullOrEmpty(allLimitNames))
                        {
                            row[limitsColumn] = allLimits;
                            row[limitNamesColumn] = allLimitNames;
                            row[hasLimitsColumn] = true;
                        }
                        else
                        {
                            row[hasLimitsColumn] = false;
                        }
                    }
                    else
                    {
                        row[hasLimitsColumn] = false;
                    }
                    // Passed or Failed when validity was given in the file, otherwise Done.
                    row[resultColumn] = NAMEDVALUES[i].Isvalid;
                }

            }
            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Lists the test-level limits, one row per limit in TEST.LIMITS order. It leaves out any
        /// limit whose ID equals the ID of a limit attached to some named value, so a limit already
        /// shown with a named value is not listed again. The five columns exist even when TEST or
        /// its LIMITS is null.
        /// </summary>
        public System.Data.DataTable GetLimitsDataTable(string dataTableName, int resultId)
        {
            System.Data.DataTable dt = new System.Data.DataTable(dataTableName);
            dt.BeginLoadData();
            string nameColumn = "Name";
            string valueColumn = "Value";
            string valueWithUnitColumn = "ValueWithUnit";
            string unitColumn = "Unit";
            string descriptionColumn = "Description";

            dt.Columns.Add(nameColumn, typeof(string));
            dt.Columns.Add(valueColumn, typeof(string));
            dt.Columns.Add(valueWithUnitColumn, typeof(string));
            dt.Columns.Add(unitColumn, typeof(string));
            dt.Columns.Add(descriptionColumn, typeof(string));

            if (TEST != null && TEST.LIMITS != null)
            {
                DataRow row;
                for (int i = 0; i < TEST.LIMITS.Count; i++)
                {
                    bool limitAlreadyExists = false;
                    // With no named values, every test limit is listed.
                    if (Namedvalues != null)
                    { 
                        foreach (NAMEDVALUE nv in Namedvalues)
                        {
                            if (nv.Limits != null)
                            {
                                foreach (LIMIT l in nv.LIMITS)
                                {
                                    // Limits with an empty ID on the named-value side never match;
                                    // a test limit whose ID is null matches nothing, so it is
                                    // always listed.
                                    if (!string.IsNullOrEmpty(l.ID) && l.ID.Equals(TEST.LIMITS[i].ID))
                                    {
                                        limitAlreadyExists = true;
                                        break;
                                    }
                                }
                                // Leaves the outer loop as soon as any named value has a match;
                                // the continue below then skips this test limit.
                                if (limitAlreadyExists)
                                {
                                    break;
                                }
                            }
                        }
                        if (limitAlreadyExists)
                        {
                            continue;
                        }
                    }
                    row = dt.NewRow();
                    dt.Rows.Add(row);
                    row[nameColumn] = TEST.LIMITS[i].Name;
                    row[valueColumn] = TEST.LIMITS[i].CompletelimitWithoutUnit;
                    // Value holds the limit text without the unit and ValueWithUnit the text with
                    // it, so the report can choose either.
                    row[valueWithUnitColumn] = TEST.LIMITS[i].Completelimit;
                    row[unitColumn] = TEST.LIMITS[i].Limitunit;
                    row[descriptionColumn] = TEST.LIMITS[i].Description;
                }

            }
            dt.EndLoadData();
            return dt;
        }

        #endregion
        #region Setter

        /// <summary>
        /// Reads data from the RESULT element in a TDF file
        /// </summary>
        /// <param name="result">The class to read from</param>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.RESULT result)
        {
            // Keeps a reference to the source so later code can reach data not copied here.
            this.XmlResult = result;
            // Maps the status code to localized display text. A value not listed leaves TESTSTATUS
            // as it was, which is "" after the constructor.
            switch (result.TESTSTATUS)
            {
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.NotSet:
                    this.TESTSTATUS = Strings.NoResultsAvailable;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Running:
                    this.TESTSTATUS = Strings.Running;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed:
                    this.TESTSTATUS = Strings.Passed;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done:
                    this.TESTSTATUS = Strings.Done;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed:
                    this.TESTSTATUS = Strings.Failed;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem:
                    this.TESTSTATUS = Strings.AbortedBySystem;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbyUser:
                    this.TESTSTATUS = Strings.AbortedByUser;
                    break;
            }
            this.TESTSTARTTIME = result.TESTSTARTTIME;
            this.TESTSTOPTIME = result.TESTSTOPTIME;
            // The comment is copied as is and may be null; HasComment uses IsNullOrEmpty, so both
            // null and "" count as no comment.
            this.COMMENT = result.COMMENT;

            // The configuration is copied only when it is a string at run time. Any other value,
            // or null, leaves the field unchanged, which is "" after the constructor. The cast
            // through object is what lets the type test and conversion compile whatever the source
            // field's declared type is.
            if (result.CONFIGURATION_UNDER_TEST != null && (result.CONFIGURATION_UNDER_TEST is string))
            {
                this.CONFIGURATION_UNDER_TEST = (string)(object)result.CONFIGURATION_UNDER_TEST;
            }
        }
        #endregion
    }

    /// <summary>
    /// The report view of one named value. The value is stored with its unit already appended, and
    /// the limits are gathered from all three limit kinds.
    /// </summary>
    internal class NAMEDVALUE
    {
        internal string NAME;
        internal string NAMEDVALUE_VALUE;
        /// <summary>
        /// Tells whether ISVALID was given at all. Isvalid reports Done when it was not, whatever
        /// ISVALID holds.
        /// </summary>
        internal bool ISVALIDSpecified;
        internal bool ISVALID;
        internal string NAMEDVALUE_UNIT;
        internal List<LIMIT> LIMITS;
        internal string RESULTGROUPID;
        internal string EXTENDED_INFO;

        public NAMEDVALUE()
        {
            NAME = "";
            NAMEDVALUE_VALUE = "";
            ISVALIDSpecified = false;
            // Defaults to true, which matters only once ISVALIDSpecified is set.
            ISVALID = true;
            NAMEDVALUE_UNIT = "";
            LIMITS = new List<LIMIT>();
            RESULTGROUPID = "";
            EXTENDED_INFO = "";
        }

        #region Public Properties

        /// <summary>
        /// The NAMEDVALUE name
        /// </summary>
        public string Name
        {
            get
            { return NAME; }
        }

        /// <summary>
        /// The NAMEDVALUE value
        /// </summary>
        public string Namedvalue_value
        {
            get
            { return NAMEDVALUE_VALUE; }
        }
        /// <summary>
        /// The NAMEDVALUE's limits
        /// </summary>
        public List<LIMIT> Limits
        {
            get
            { return LIMITS; }
        }

        /// <summary>
        /// The NAMEDVALUE result grouping ID
        /// </summary>
        public string Resultgroupid
        {
            get
            { return RESULTGROUPID; }
        }

        /// <summary>
        /// The NAMEDVALUE extended info
        /// </summary>
        public string Extended_info
        {
            get
            { return EXTENDED_INFO; }
        }

        /// <summary>
        /// Counts every limit, including those without an ID, unlike the joined columns of
        /// GetNamedValuesWithLimitsDataTable.
        /// </summary>
        public bool HasLimits
        {
            get
            {
                return (LIMITS != null && LIMITS.Count > 0);
            }
        }

        /// <summary>
        /// Three-way result text: Passed or Failed when validity was specified, Done when it was
        /// not.
        /// </summary>
        public string Isvalid
        {
            get
            {
                if (ISVALIDSpecified)
                {
                    return ISVALID ? Strings.Passed : Strings.Failed;
                }
                else
                {
                    return Strings.Done;
                }
            }
        }

        #endregion
        #region Setter

        /// <summary>
        /// Reads data from the NAMEDVALUE element in a TDF file
        /// </summary>
        /// <param name="src">the element to read from</param>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.NAMEDVALUE src)
        {
            // Prefers the localized name and unit when the file supplies them, and falls back to
            // the plain ones otherwise.
            this.NAME = StringHandler.TakeLocalizedIfNotNull(src.NAME_LOCALIZED, src.NAME);
            this.NAMEDVALUE_UNIT = StringHandler.TakeLocalizedIfNotNull(src.NAMEDVALUE_UNIT_LOCALIZED, src.NAMEDVALUE_UNIT);
            // The number is localized first and the already localized unit appended after it, so a
            // value of 12 with unit mV becomes "12 mV". With an empty unit, nothing is appended.
            this.NAMEDVALUE_VALUE = StringHandler.LocalizeEnglishNumberString(src.NAMEDVALUE_VALUE);
            if (!string.IsNullOrEmpty(NAMEDVALUE_UNIT))
            {
                this.NAMEDVALUE_VALUE =  this.NAMEDVALUE_VALUE + " " + NAMEDVALUE_UNIT;
            }
            this.ISVALIDSpecified = src.ISVALIDSpecified;
            this.ISVALID = src.ISVALID;
            this.RESULTGROUPID = src.RESULTGROUPID;
            this.EXTENDED_INFO = src.EXTENDED_INFO;



            // Limits are appended to the existing list, ranges first, then relative limits, then
            // single values. Calling CopyData twice on the same object therefore adds every limit
            // again.
            if (src.LIMITS != null)
            {
                LIMIT l;
                if (src.LIMITS.LIMITRANGE != null)
                {
                    foreach (LIMITRANGE limitrange in src.LIMITS.LIMITRANGE)
                    {
                        // Each LIMIT takes its LimitType from the overload of CopyData it is
                        // passed to.
                        l = new LIMIT();
                        l.CopyData(limitrange);
                        LIMITS.Add(l);
                    }
                }

                if (src.LIMITS.LIMITRELATIVE != null)
                {
                    foreach (LIMITRELATIVE limitrelative in src.LIMITS.LIMITRELATIVE)
                    {
                        l = new LIMIT();
                        l.CopyData(limitrelative);
                        LIMITS.Add(l);
                    }
                }

                if (src.LIMITS.LIMITVALUE != null)
                {
                    foreach (LIMITVALUE limitvalue in src.LIMITS.LIMITVALUE)
                    {
                        l = new LIMIT();
                        l.CopyData(limitvalue);
                        LIMITS.Add(l);
                    }
                }
            }
        }

        #endregion
    }

}
