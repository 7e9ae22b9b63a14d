/*
 * Converts deserialized test-data elements from Agilent.LabDeviceToolkit.Xml into report-side
 * objects (results, named values, limits, steps, tables, rows, cells and log entries), then
 * formats them as strings and DataTables for reports. Each type's CopyData reads one source
 * element; names, units and descriptions go through StringHandler.TakeLocalizedIfNotNull, and
 * status and category enums become ReportStrings text. NAMEDVALUE.CopyData builds its LIMIT
 * objects through the LIMIT.CopyData overloads. RESULT joins its own collections with its TEST
 * link to build header strings and report DataTables. TEST is null after construction, so the
 * RESULT members that depend on it return empty strings, false, or skip test-level limits until it
 * is assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Xml;
using System.Data;

namespace Agilent.InstrDiag.Reporting
{
    #region Analysis

    #region Data classes

    /// <summary>
    /// One limit from any of the three source kinds, reduced to a lower bound, an upper bound and a
    /// LimitType. A LIMIT that has never received CopyData is unbounded, has type Unknown and an
    /// empty ID, so its bounds print as the ReportStrings infinity texts.
    /// </summary>
    internal class LIMIT
    {
        internal string NAME;
        /// <summary>
        /// Scratch field that each GetCompleteLimit call overwrites, so it only holds the text from
        /// the most recent call, with or without the unit depending on that call's argument.
        /// </summary>
        internal string COMPLETELIMIT;
        internal double LOWERLIMIT;
        internal double UPPERLIMIT;
        internal string LIMITUNIT;
        internal string DESCRIPTION;
        internal string EXTENDED_INFO;
        internal string LIMITID;
        internal LimitType LIMITTYPE;

        /// <summary>
        /// Infinite bounds mean a missing side prints as the infinity text rather than as a number.
        /// </summary>
        public LIMIT ()
        {
            LIMITTYPE = LimitType.Unknown;
            LOWERLIMIT = Double.NegativeInfinity;
            UPPERLIMIT = Double.PositiveInfinity;
            LIMITID = "";
        }

        #region Public Properties

        /// <summary>
        /// The limit name
        /// </summary>
        public string Name
        {
            get
            { return NAME; }
        }

        /// <summary>
        /// [lowerlimit ... upperlimit unit] for ranges
        /// [lowerlimit unit] for single-value-limit type values
        /// </summary>
        public string Completelimit
        {
            get
            { return GetCompleteLimit(true); }
        }

        /// <summary>
        /// Value of the Completelimit property without limit unit
        /// </summary>
        public string CompletelimitWithoutUnit
        {
            get
            { return GetCompleteLimit(false); }
        }

        /// <summary>
        /// The lower limit
        /// </summary>
        public string Lowerlimit
        {
            get
            { return AppendUnit(LowerlimitWithoutUnit); }
        }

        /// <summary>
        /// The lower limit without the limit unit
        /// </summary>
        public string LowerlimitWithoutUnit
        {
            get
            { return ToString(LOWERLIMIT); }
        }

        /// <summary>
        /// The upper limit
        /// </summary>
        public string Upperlimit
        {
            get
            { return AppendUnit(UpperlimitWithoutUnit);  }
        }

        /// <summary>
        /// The upper limit without the limit unit
        /// </summary>
        public string UpperlimitWithoutUnit
        {
            get
            { return ToString(UPPERLIMIT); }
        }

        /// <summary>
        /// The limit unit
        /// </summary>
        public string Limitunit
        {
            get
            { return LIMITUNIT; }
        }

        /// <summary>
        /// The limit description
        /// </summary>
        public string Description
        {
            get
            { return DESCRIPTION; }
        }

        /// <summary>
        /// The limit extended info
        /// </summary>
        public string Extended_info
        {
            get
            { return EXTENDED_INFO; }
        }

        /// <summary>
        /// Unique (test case wide) ID for this limit
        /// </summary>
        public string ID
        {
            get
            { return LIMITID; }
        }
        #endregion

        /// <summary>
        /// Adds one space and the unit only when the unit is non-empty. For example "5" with unit
        /// "V" becomes "5 V", while a null or empty unit returns the text unchanged.
        /// </summary>
        private string AppendUnit(string limit)
        {
            if (!string.IsNullOrEmpty(LIMITUNIT))
            {
                limit = limit + " " + LIMITUNIT;
            }
            return limit;
        }

        /// <summary>
        /// A private overload taking a double; it does not override object.ToString. The two
        /// infinities map to localized text, and finite values are formatted with
        /// RESULTSET.Culture, so the decimal separator follows that culture.
        /// </summary>
        private string ToString(double value)
        {
            if (double.IsNegativeInfinity(value))
            {
                return ReportStrings.NegativeInfinity;
            }
            else
            {
                if (double.IsPositiveInfinity(value))
                {
                    return ReportStrings.PositiveInfinity;
                }
                else
                {
                    return value.ToString(RESULTSET.Culture);
                }
            }
        }

        /// <summary>
        /// Returns the complete limit used in reports
        /// </summary>
        /// <param name="appendUnit"></param>
        /// <returns></returns>
        public string GetCompleteLimit(bool appendUnit)
        {
            // Range example: lower 1, upper 2 and unit "V" give "1 ... 2", then "1 ... 2 V" when
            // appendUnit is true. A limit still of type Unknown takes the single-bound path and
            // shows only its lower bound.
            COMPLETELIMIT = LowerlimitWithoutUnit;
            // Only Range and Relative limits show both bounds. Value limits print just the lower
            // bound, for example "3.5" for a single value of 3.5.
            if (LIMITTYPE == LimitType.Range || LIMITTYPE == LimitType.Relative)
            {
                COMPLETELIMIT = COMPLETELIMIT + " ... " + UpperlimitWithoutUnit;
            }
            if (appendUnit)
            {
                COMPLETELIMIT = AppendUnit(COMPLETELIMIT);
            }

            return COMPLETELIMIT;
        }

        /// <summary>
        /// Reads data from a limit range from the TDF file
        /// </summary>
        /// <param name="src">Class to read from</param>
        public void CopyData(LIMITRANGE src)
        {
            // Range bounds are copied as they are; the shared helper below then fills the name,
            // unit, description and extended info.
            LIMITID = src.ID;
            LIMITTYPE = LimitType.Range;
            LOWERLIMIT = src.LOWERLIMIT;
            UPPERLIMIT = src.UPPERLIMIT;

            CopyData(src.NAME_LOCALIZED, src.NAME, src.LIMITUNIT_LOCALIZED, src.LIMITUNIT, src.DESCRIPTION_LOCALIZED, src.DESCRIPTION, src.EXTENDED_INFO);
        }

        /// <summary>
        /// Reads data from a relative limit from the TDF file
        /// </summary>
        /// <param name="src">Class to read from</param>
        public void CopyData(LIMITRELATIVE src)
        {

            LIMITID = src.ID;
            // A relative limit is stored as a resolved pair of bounds. GetCompleteLimit shows
            // both bounds, as it does for a Range.
            LIMITTYPE = LimitType.Relative;

            // Absolute example: base 10 and range value 2 give bounds 8 and 12. If the range type
            // matches neither branch, the bounds keep their earlier values, which for a fresh
            // LIMIT are the infinite defaults.
            if (src.LIMITRANGETYPE == LIMITRANGETYPE.ABSOLUTE)
            {
                var l = src.LIMITBASE - src.LIMITRANGEVALUE;
                LOWERLIMIT = l;
                var lm = src.LIMITBASE + src.LIMITRANGEVALUE;
                UPPERLIMIT = lm;
            }
            else if (src.LIMITRANGETYPE == LIMITRANGETYPE.RELATIVE)
            {
                // The range value is a percentage of the base. For example, base 10 and value 5
                // give 10 / 100 * 5 = 0.5, so the bounds are 9.5 and 10.5.
                var l = src.LIMITBASE - (src.LIMITBASE / 100.0 * src.LIMITRANGEVALUE);
                LOWERLIMIT = l;
                var lm = src.LIMITBASE + (src.LIMITBASE / 100.0 * src.LIMITRANGEVALUE);
                UPPERLIMIT = lm;
            }

            CopyData(src.NAME_LOCALIZED, src.NAME, src.LIMITUNIT_LOCALIZED, src.LIMITUNIT, src.DESCRIPTION_LOCALIZED, src.DESCRIPTION, src.EXTENDED_INFO);
        }

        /// <summary>
        /// Reads data from a single-value limit from the TDF file
        /// </summary>
        /// <param name="src">Class to read from</param>
        public void CopyData(LIMITVALUE src)
        {
            LIMITID = src.ID;
            LIMITTYPE = LimitType.Value;
            // The single value is stored as the lower bound and the upper bound is set to positive
            // infinity. So Upperlimit shows the infinity text, while GetCompleteLimit prints only
            // the lower bound for this type.
            LOWERLIMIT = src.LIMITVAL;
            UPPERLIMIT = Double.PositiveInfinity;
            CopyData(src.NAME_LOCALIZED, src.NAME, src.LIMITUNIT_LOCALIZED, src.LIMITUNIT, src.DESCRIPTION_LOCALIZED, src.DESCRIPTION, src.EXTENDED_INFO);
        }

        /// <summary>
        /// Reads data from a limit range from the TDF file (Helper function for all 3 LIMIT-Types)
        /// </summary>
        /// <param name="strNAME_LOCALIZED">LIMIT.NAME_LOCALIZED</param>
        /// <param name="strNAME">LIMIT.NAME</param>
        /// <param name="strLIMITUNIT_LOCALIZED">LIMIT.LIMITUNIT_LOCALIZED</param>
        /// <param name="strLIMITUNIT">LIMIT.LIMITUNIT</param>
        /// <param name="strDESCRIPTION_LOCALIZED">LIMIT.DESCRIPTION_LOCALIZED</param>
        /// <param name="strDESCRIPTION">LIMIT.DESCRIPTION</param>
        /// <param name="strEXTENDED_INFO">LIMIT.EXTENDED_INFO</param>
        private void CopyData(string strNAME_LOCALIZED, string strNAME, string strLIMITUNIT_LOCALIZED, string strLIMITUNIT, string strDESCRIPTION_LOCALIZED, string strDESCRIPTION, string strEXTENDED_INFO)
        {
            // The name, unit and description each pass the localized and plain source strings to
            // StringHandler.TakeLocalizedIfNotNull. Extended info is copied without that choice.
            this.NAME = StringHandler.TakeLocalizedIfNotNull(strNAME_LOCALIZED,strNAME);
            this.LIMITUNIT = StringHandler.TakeLocalizedIfNotNull(strLIMITUNIT_LOCALIZED,strLIMITUNIT);
            this.DESCRIPTION = StringHandler.TakeLocalizedIfNotNull(strDESCRIPTION_LOCALIZED, strDESCRIPTION);
            this.EXTENDED_INFO = strEXTENDED_INFO;
        }

    }

    /// <summary>
    /// One recorded step of a test. Status and interaction are stored as display strings made by
    /// TEST.ConvertToString, not as the source enums.
    /// </summary>
    internal class STEP
    {
        internal string STEPNAME;
        internal string STEPDESCRIPTION;
        internal string STEPSTATUS;
        internal string STEPINTERACTION;
        internal string EXTENDED_INFO;

        #region Public Properties

        /// <summary>
        /// The step name
        /// </summary>
        public string Stepname
        {
            get
            { return STEPNAME; }
        }

        /// <summary>
        /// The step description
        /// </summary>
        public string Stepdescription
        {
            get
            { return STEPDESCRIPTION; }
        }

        /// <summary>
        /// The step status
        /// </summary>
        public string Stepstatus
        {
            get
            { return STEPSTATUS; }
        }

        /// <summary>
        /// The step interaction type
        /// </summary>
        public string Stepinteraction
        {
            get
            { return STEPINTERACTION; }
        }

        /// <summary>
        /// The step extended info
        /// </summary>
        public string Extended_info
        {
            get
            { return EXTENDED_INFO; }
        }

        #endregion

        /// <summary>
        /// Reads data from a STEP from the TDF file
        /// </summary>
        /// <param name="src"></param>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.STEP src)
        {
            // CopyData overwrites every field, so a STEP reflects only the last source element
            // copied into it.
            STEPNAME = StringHandler.TakeLocalizedIfNotNull(src.STEPNAME_LOCALIZED, src.STEPNAME);
            STEPDESCRIPTION = StringHandler.TakeLocalizedIfNotNull(src.STEPDESCRIPTION_LOCALIZED, src.STEPDESCRIPTION);
            STEPSTATUS = TEST.ConvertToString(src.STEPSTATUS);
            STEPINTERACTION = TEST.ConvertToString(src.STEPINTERACTION);
            EXTENDED_INFO = src.EXTENDED_INFO;
        }
    }

    /// <summary>
    /// One execution of a test, with its named values, signals, tables and steps. It links to its
    /// TEST for user, host, revision and the test-level limits and flags.
    /// </summary>
    internal class RESULT
    {
        internal int IID;
        internal int RESULTNUMBER;
        /// <summary>
        /// Holds the count of other executions; ResultsHeader adds 1 to this and to RESULTNUMBER
        /// for display.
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
        /// Null after construction. Each member that reads it checks for null first and falls back
        /// to "" or false.
        /// </summary>
        internal TEST TEST;

        #region Public Properties

        public RESULT()
        {
            this.IID = 0;
            this.RESULTNUMBER = 0;
            this.NUMBEROFSIBLINGS = 0;
            this.TESTSTATUS = "";
            // The start and stop time defaults stay in place when CopyData is never called, and
            // the string properties then format these extreme dates.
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
        /// Formatted with RESULTSET.Culture, the same culture used for limit numbers.
        /// </summary>
        public string Teststarttime
        {
            get
            { return TESTSTARTTIME.ToString(RESULTSET.Culture); }
        }
        public string Teststoptime
        {
            get
            { return TESTSTOPTIME.ToString(RESULTSET.Culture); }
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
        /// Returns 0 for a null list instead of throwing.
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
                return (SIGNALS != null && SIGNALS.Count > 0);
            }
        }
        public bool HasSignalCollections
        {
            get
            {
                return (SIGNALCOLLECTIONS != null && SIGNALCOLLECTIONS.Count > 0);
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
        /// Four cases. With no named values and no siblings, it returns a single space rather than
        /// an empty string. With no named values but siblings, it formats the execution number; for
        /// example ResultNumber 1 and NumberOfSiblings 3 give the arguments 2 and 4. With named
        /// values, both zero give the simple header; otherwise the numbered header gets the same +1
        /// arguments.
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
                        return string.Format(System.Globalization.CultureInfo.CurrentUICulture, ReportStrings.ReportResultHeaderExecutionNumberOnly, ResultNumber + 1, NumberOfSiblings + 1);
                    }
                }
                else
                {
                    if (ResultNumber == 0 && NumberOfSiblings == 0)
                    {
                        return ReportStrings.ReportResultHeaderSimple;
                    }
                    else
                    {
                        return string.Format(System.Globalization.CultureInfo.CurrentUICulture, ReportStrings.ReportResultHeaderWithExecutionNumber, ResultNumber + 1, NumberOfSiblings + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Compares TEST's sibling count, not this result's, against
        /// RESULTSET.ReportingSummaryMinimumItems. At or above that threshold, user and host are
        /// passed as null, so only the start time and revision go to GetStartedAtString.
        /// </summary>
        public string StartedAtString
        {
            get
            {
                if (TEST != null && TEST.NumberOfSiblings >= RESULTSET.ReportingSummaryMinimumItems)
                {
                    return StringHandler.GetStartedAtString(Teststarttime, null, null, SoftwareRevision);
                }
                else
                    return StringHandler.GetStartedAtString(Teststarttime, UserName, HostName, SoftwareRevision);
            }
        }

	    /// <summary>
	    /// Builds one row per table: Id is the table's zero-based position in TABLES, then
	    /// TableName, ColumnCount, and the headers in ColumnName0, ColumnName1 and so on.
	    /// </summary>
	    public System.Data.DataTable GetTablesMetaInformationDataTable(string dataTableName, int resultId)
	    {
		    System.Data.DataTable dt = new System.Data.DataTable(dataTableName);
		    string idColumn = "Id";
		    string tableNameColumn = "TableName";
		    string columnCountColumn = "ColumnCount";
		    string columnNameFormatString = "ColumnName{0}";

		    // With no tables, the returned DataTable has a name but no columns at all, so callers
		    // cannot assume the Id column exists.
		    if (TABLES == null || TABLES.Count == 0)
		    {
			    return dt;
		    }

		    // BeginLoadData suspends notifications, index maintenance and constraints while rows
		    // are filled; EndLoadData below turns them back on.
		    dt.BeginLoadData();
		    dt.Columns.Add(idColumn, typeof(int));
		    dt.Columns.Add(tableNameColumn, typeof(string));
		    dt.Columns.Add(columnCountColumn, typeof(int));

		    string columnName;
		    DataRow row;
		    int tableId = -1;

		    foreach (TABLE table in TABLES)
		    {
			    row = dt.NewRow();
			    dt.Rows.Add(row);
			    // Starts at -1 so the first table gets Id 0, which matches the index
			    // GetTablesDataTable expects for tableId.
			    tableId++;
			    row[idColumn] = tableId;
			    row[tableNameColumn] = table.Tabletitle;
			    row[columnCountColumn] = table.Columnheaders.Count;
			    for (int i = 0; i < table.Columnheaders.Count; i++)
			    {
				    columnName = string.Format(System.Globalization.CultureInfo.InvariantCulture, columnNameFormatString, i);
				    // Header columns grow to the widest table. For example, tables with 2 and 3
				    // headers produce ColumnName0 to ColumnName2, and the first table's row keeps
				    // DBNull in ColumnName2.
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
        /// Flattens tables into one DataTable. Row 0 carries Id, TableName, ColumnCount and the
        /// header names in ColumnNameN, and data row j of the source table goes into DataTable row
        /// j under ColumnN. Row 0 therefore holds both the header data and the first data row. A
        /// tableId of -1 or less includes every table.
        /// </summary>
        public System.Data.DataTable GetTablesDataTable(string dataTableName, int tableId)
        {
            System.Data.DataTable dt = new System.Data.DataTable(dataTableName);
            string idColumn = "Id";
            string tableNameColumn = "TableName";
            string columnCountColumn = "ColumnCount";
            string columnNameFormatString = "ColumnName{0}";
            string columnFormatString = "Column{0}";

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
                // A non-negative tableId keeps only the table at that zero-based position; an
                // index past the end yields columns but no rows.
                if(tableId >-1 && tableId != currentTableId)
                {
                    continue;
                }
                // All selected tables share row 0 for their metadata. When several tables are
                // included, later tables overwrite Id, TableName, ColumnCount and any overlapping
                // cells written by earlier ones.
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
                    // The row variable is reset to row 0 because the inner loop below leaves it
                    // pointing at the last data row.
                    row = dt.Rows[0];
                    row[columnName] = table.Columnheaders[i];
                    column = string.Format(System.Globalization.CultureInfo.InvariantCulture, columnFormatString, i);
                    if (!dt.Columns.Contains(column))
                    {
                        dt.Columns.Add(column, typeof(string));
                    }

                    // Data rows are created on demand, so the DataTable ends up with as many rows
                    // as the longest included table. A table with no headers never reaches this
                    // loop, so its rows are not written.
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

                        // Each source row must have at least as many cells as there are headers,
                        // or Cells[i] throws ArgumentOutOfRangeException. Cells flagged invalid
                        // leave DBNull in the column.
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
        /// Unlike the table methods, this always defines all seven columns, so an empty or null
        /// NAMEDVALUES list gives an empty table with a fixed schema. Each named value becomes one
        /// row.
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
                    row[valueColumn] = NAMEDVALUES[i].Namedvalue_value;
                    // The Value column already has the unit appended by NAMEDVALUE.CopyData; Unit
                    // repeats it on its own.
                    row[unitColumn] = NAMEDVALUES[i].NAMEDVALUE_UNIT;
                    if (NAMEDVALUES[i].Limits != null && NAMEDVALUES[i].Limits.Count > 0)
                    {
                        allLimits = "";
                        allLimitNames = "";
                        foreach (LIMIT limit in NAMEDVALUES[i].Limits)
                        {
                            // Limits with an empty ID are skipped. If every limit is skipped,
                            // HasLimits is false and Limits and LimitNames stay DBNull.
                            if (!String.IsNullOrEmpty(limit.ID))
                            {
                                // Each limit adds one line to both strings, so line n of Limits
                                // matches line n of LimitNames. For example, a 1 to 2 range and a
                                // value of 5 with unit V give "1 ... 2 V" and "5 V" on separate
                                // lines. The unit is the named value's unit, not the limit's own.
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
                    // Result holds the Passed, Failed or Done text from NAMEDVALUE.Isvalid.
                    row[resultColumn] = NAMEDVALUES[i].Isvalid;
                }

            }
            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Lists the test-level limits that no named value already shows. A test limit is dropped
        /// when any named value has a limit with the same non-empty ID, compared by exact,
        /// case-sensitive string equality. A test limit with an empty ID is always listed.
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
                    if (Namedvalues != null)
                    { 
                        foreach (NAMEDVALUE nv in Namedvalues)
                        {
                            if (nv.Limits != null)
                            {
                                foreach (LIMIT l in nv.LIMITS)
                                {
                                    if (!string.IsNullOrEmpty(l.ID) && l.ID.Equals(TEST.LIMITS[i].ID))
                                    {
                                        limitAlreadyExists = true;
                                        // The inner break leaves the current named value's limits,
                                        // and the check below also leaves the loop over named
                                        // values.
                                        break;
                                    }
                                }
                                if (limitAlreadyExists)
                                {
                                    break;
                                }
                            }
                        }
                        if (limitAlreadyExists)
                        {
                            // Skips adding the row for a limit that a named value already shows.
                            continue;
                        }
                    }
                    row = dt.NewRow();
                    dt.Rows.Add(row);
                    row[nameColumn] = TEST.LIMITS[i].Name;
                    row[valueColumn] = TEST.LIMITS[i].CompletelimitWithoutUnit;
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
            // Maps the status enum to localized text. A value outside these cases leaves
            // TESTSTATUS at its previous content, which is "" on a fresh RESULT.
            switch (result.TESTSTATUS)
            {
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.NotSet:
                    this.TESTSTATUS = ReportStrings.NoResultsAvailable;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Running:
                    this.TESTSTATUS = ReportStrings.Running;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed:
                    this.TESTSTATUS = ReportStrings.Passed;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done:
                    this.TESTSTATUS = ReportStrings.Done;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed:
                    this.TESTSTATUS = ReportStrings.Failed;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem:
                    this.TESTSTATUS = ReportStrings.AbortedBySystem;
                    break;
                case Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbyUser:
                    this.TESTSTATUS = ReportStrings.AbortedByUser;
                    break;
            }
            this.TESTSTARTTIME = result.TESTSTARTTIME;
            this.TESTSTOPTIME = result.TESTSTOPTIME;
            this.COMMENT = result.COMMENT;

            // A null configuration keeps the empty-string default, so the property never returns
            // null after construction.
            if (result.CONFIGURATION_UNDER_TEST != null && (result.CONFIGURATION_UNDER_TEST is string))
            {
                this.CONFIGURATION_UNDER_TEST = result.CONFIGURATION_UNDER_TEST;
            }
        }
        #endregion
    }

    /// <summary>
    /// One measured value with its unit and limits. ISVALIDSpecified decides whether ISVALID has
    /// any meaning for the Result text.
    /// </summary>
    internal class NAMEDVALUE
    {
        internal string NAME;
        internal string NAMEDVALUE_VALUE;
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
            // Defaults to true, but Isvalid ignores this value until ISVALIDSpecified is set.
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

        public bool HasLimits
        {
            get
            {
                return (LIMITS != null && LIMITS.Count > 0);
            }
        }

        /// <summary>
        /// Three outcomes: when the flag is unspecified the result is Done; when it is specified,
        /// ISVALID true gives Passed and false gives Failed.
        /// </summary>
        public string Isvalid
        {
            get
            {
                if (ISVALIDSpecified)
                {
                    return ISVALID ? ReportStrings.Passed : ReportStrings.Failed;
                }
                else
                {
                    return ReportStrings.Done;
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
            this.NAME = StringHandler.TakeLocalizedIfNotNull(src.NAME_LOCALIZED, src.NAME);
            this.NAMEDVALUE_UNIT = StringHandler.TakeLocalizedIfNotNull(src.NAMEDVALUE_UNIT_LOCALIZED, src.NAMEDVALUE_UNIT);
            // The raw number string goes through LocalizeEnglishNumberString, then gets a space
            // and the unit when a unit exists. So Namedvalue_value already carries the unit, and
            // report code must not append it again.
            this.NAMEDVALUE_VALUE = StringHandler.LocalizeEnglishNumberString(src.NAMEDVALUE_VALUE);
            if (!string.IsNullOrEmpty(NAMEDVALUE_UNIT))
            {
                this.NAMEDVALUE_VALUE =  this.NAMEDVALUE_VALUE + " " + NAMEDVALUE_UNIT;
            }
            this.ISVALIDSpecified = src.ISVALIDSpecified;
            this.ISVALID = src.ISVALID;
            this.RESULTGROUPID = src.RESULTGROUPID;
            this.EXTENDED_INFO = src.EXTENDED_INFO;



            // Limits are appended grouped by kind, ranges first, then relative limits, then single
            // values, regardless of how they are interleaved in the source. They are added to the
            // existing list, so a second CopyData call adds a second set.
            if (src.LIMITS != null)
            {
                LIMIT l;
                if (src.LIMITS.LIMITRANGE != null)
                {
                    foreach (LIMITRANGE limitrange in src.LIMITS.LIMITRANGE)
                    {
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

    /// <summary>
    /// Plain mutable name and integer id pair with no behavior of its own.
    /// </summary>
    internal class SignalNames
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private int _Id;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
    }

    /// <summary>
    /// A report table with a title, ordered column headers and rows of cells. GetTablesDataTable
    /// reads cells by header index, so row cell order must match header order.
    /// </summary>
    internal class TABLE
    {
        internal int IID;
        internal string TABLETITLE;
        internal List<string> COLUMNHEADERS;
        internal List<ROW> ROWS;
        internal string EXTENDED_INFO;

        public TABLE()
        {
            this.IID = 0;
            this.COLUMNHEADERS = new List<string>();
            this.ROWS = new List<ROW>();
        }

        #region Public Properties

        public int IntID
        {
            get
            { return IID; }
        }

        public string Tabletitle
        {
            get
            { return TABLETITLE;  }
        }

        public List<string> Columnheaders
        {
            get
            { return COLUMNHEADERS; }
        }

        public List<ROW> Rows
        {
            get
            { return ROWS;  }
        }
        public string Extended_info
        {
            get
            { return EXTENDED_INFO; }
        }

        #endregion

        public void CopyData(Agilent.LabDeviceToolkit.Xml.TABLE src)
        {
            TABLETITLE = src.TABLETITLE;
            EXTENDED_INFO = src.EXTENDED_INFO;
            // Headers are appended to the existing list. A null source header collection makes
            // List.AddRange throw ArgumentNullException, whereas a null ROWS collection is checked
            // and simply left empty.
            COLUMNHEADERS.AddRange(src.COLUMNHEADERS);
            if (src.ROWS != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.ROW row in src.ROWS)
                {
                    ROW r = new ROW();
                    r.CopyData(row);
                    ROWS.Add(r);
                }
            }
        }

    }

    internal class ROW
    {
        internal List<CELL> CELLS;
        internal bool ISVALID;
        internal string RESULTGROUPID;

        public ROW()
        {
            CELLS = new List<CELL>();
        }

        #region  Public Properties

        public List<CELL> Cells
        {
            get
            { return CELLS; }
        }

        public bool Isvalid
        {
            get
            { return ISVALID; }
        }

        public string Resultgroupid
        {
            get
            { return RESULTGROUPID;  }
        }

        #endregion

        /// <summary>
        /// Each source cell becomes one CELL in source order. A null cell collection leaves the row
        /// with no cells, which GetTablesDataTable will then index past.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.ROW src)
        {
            this.RESULTGROUPID = src.RESULTGROUPID;
            if (src.CELL != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.CELL cell in src.CELL)
                {
                    CELL c = new CELL();
                    c.CopyData(cell);
                    CELLS.Add(c);
                }
            }
        }
    }

    /// <summary>
    /// One table cell. Its ISVALID flag decides whether GetTablesDataTable writes CELLVAL or leaves
    /// DBNull.
    /// </summary>
    internal class CELL
    {
        internal string CELLVAL;
        internal bool ISVALID;
        internal string RESULTGROUPID;

        #region Public Properties

        public string Cellval
        {
            get
                { return CELLVAL; }
        }

        public bool Isvalid
        {
            get
                { return ISVALID; }
        }

        public string Resultgroupid
        {
            get
                { return RESULTGROUPID; }
        }

        #endregion

        public void CopyData(Agilent.LabDeviceToolkit.Xml.CELL src)
        {
            this.RESULTGROUPID = src.RESULTGROUPID;
            this.CELLVAL = src.CELLVAL;
            this.ISVALID = src.ISVALID;
            this.RESULTGROUPID = src.RESULTGROUPID;
        }
    }

    /// <summary>
    /// One log line. The timestamp is formatted with RESULTSET.Culture, and the category is stored
    /// as localized text rather than as the enum.
    /// </summary>
    internal class LOG_ENTRY
    {
        internal DateTime LOG_TIMESTAMP;
        internal string LOG_MESSAGE;
        internal string LOG_SOURCE;
        internal string LOG_CATEGORY;

        public string Timestamp
        {
            get
            { return LOG_TIMESTAMP.ToString(RESULTSET.Culture); }
        }
        public string Message
        {
            get
            { return LOG_MESSAGE; }
        }
        public string Source
        {
            get
            { return LOG_SOURCE;  }
        }
        public string Category
        {
            get
            { return LOG_CATEGORY;  }
        }

        public void CopyData(Agilent.LabDeviceToolkit.Xml.LOG_ENTRY src)
        {
            this.LOG_TIMESTAMP = src.LOG_TIMESTAMP;
            this.LOG_MESSAGE = src.LOG_MESSAGE;
            this.LOG_SOURCE = src.LOG_SOURCE;
            // A category outside these three cases leaves LOG_CATEGORY unset, so Category returns
            // null.
            switch (src.LOG_CATEGORY)
            {
                case Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogMessage:
                    this.LOG_CATEGORY = ReportStrings.LogMessage;
                    break;
                case Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogWarning:
                    this.LOG_CATEGORY = ReportStrings.LogWarning;
                    break;
                case Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogError:
                    this.LOG_CATEGORY = ReportStrings.LogError;
                    break;
            }
        }
    }
    #endregion
    #endregion
}
