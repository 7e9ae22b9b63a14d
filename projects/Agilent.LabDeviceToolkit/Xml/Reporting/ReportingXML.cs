/*
 * Holds report-side copies of signals, signal collections, tables and log entries, each filled by
 * a CopyData method from the matching class in Agilent.LabDeviceToolkit.Xml. SIGNAL can merge
 * several source signals, one per data set column. It keeps per-column names, colours and points,
 * plus axis bounds widened across every copy. From that state it builds DataTables for a chart:
 * one table lays points and dashed marker lines out in numbered column groups, the other lists one
 * legend row per distinct name. TABLE, ROW and CELL copy nested table content, and LOG_ENTRY turns
 * its category into display text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// One chart signal that can overlay several data sets. CopyData fills it one data set column
    /// at a time and widens the shared axis bounds on each call. The table and legend builders read
    /// the result afterwards.
    /// </summary>
    internal class SIGNAL
    {
        internal int IID;
        internal string NAME;
        internal Dictionary<int, string> NAMES; //In case a signal has multiple data sets, each data set has a corresponding name; <dataSetColumn, signal name>
        internal int DATAPOINT_OCCUPIED_COLUMNS; //How many dataset columns are used in this signal, helps calculate the dataset label index
        internal double X_START;
        internal double X_STEP;
        internal string X_LABEL;
        internal string Y_LABEL;
        internal Dictionary<int, Color> SIGNALCOLORS; // In case a signal has multiple data sets, each data set has a corresponding signal color; <dataSetColumn, color>
        /// <summary>
        /// Last non-null axis range copied from a source. While one is set, CopyDataPoints no
        /// longer widens the bounds for that axis from the points.
        /// </summary>
        internal X_AXISLENGTH X_AXISLENGTH;
        internal Y_AXISLENGTH Y_AXISLENGTH;
        internal double X_AXISMIN; //Used to calculate the global X axis minimum value
        internal double X_AXISMAX; //Used to calculate the global X axis maximum value
        internal double Y_AXISMIN; //Used to calculate the global Y axis minimum value
        internal double Y_AXISMAX; //Used to calculate the global Y axis maximum value
        internal string RESULTGROUPID;
        internal string EXTENDED_INFO;
        /// <summary>
        /// Points per data set column after redundancy filtering. GetDataPointTable reads keys 1 to
        /// Count, so it expects columns numbered from 1 without gaps.
        /// </summary>
        internal Dictionary<int, List<DataPoint>> DATAPOINTCOLLECTION;
        /// <summary>
        /// X and Y markers from every copied source are appended, never replaced, so copying the
        /// same source twice lists its markers twice.
        /// </summary>
        internal List<SIGNAL_MARKER_X> SIGNAL_MARKER_X;
        internal List<SIGNAL_MARKER_Y> SIGNAL_MARKER_Y;

        /// <summary>
        /// The minimums start at double.MaxValue and the maximums at double.MinValue. That way the
        /// first Math.Min or Math.Max in CopyData or CopyDataPoints takes the real value instead of
        /// a zero.
        /// </summary>
        public SIGNAL()
        {
            this.IID = 0;
            this.NAME = "";
            this.NAMES = new Dictionary<int, string>();
            this.DATAPOINTCOLLECTION = new Dictionary<int, List<DataPoint>>();
            this.SIGNAL_MARKER_X = new List<SIGNAL_MARKER_X>();
            this.SIGNAL_MARKER_Y = new List<SIGNAL_MARKER_Y>();
            this.DATAPOINT_OCCUPIED_COLUMNS = 0;
            this.SIGNALCOLORS = new Dictionary<int, Color>();
            this.X_AXISMIN = double.MaxValue;
            this.X_AXISMAX = double.MinValue;
            this.Y_AXISMIN = double.MaxValue;
            this.Y_AXISMAX = double.MinValue;
        }
        public int IntID
        {
            get { return this.IID; }
        }

        /// <summary>
        /// Gives the ID followed by a semicolon, so an IID of 7 reads "7;".
        /// </summary>
        public string IntIDs
        {
            get { return this.IID.ToString() + ";"; }
        }
        public string Name
        {
            get { return this.NAME; }
        }
        public double X_start
        {
            get { return this.X_START; }
        }
        public double X_step
        {
            get { return this.X_STEP; }
        }
        public string X_label
        {
            get { return this.X_LABEL; }
        }
        public string Y_label
        {
            get { return this.Y_LABEL; }
        }
        /// <summary>
        /// Neither getter branch checks that key 0 exists, so a signal with no colour under key 1
        /// or key 0 throws KeyNotFoundException here.
        /// </summary>
        public long Signalcolor
        {
            // Reads the colour stored under key 1, the column that also sets NAME, or else under
            // key 0, as an ARGB integer.
            get { return this.SIGNALCOLORS.ContainsKey(1) ? this.SIGNALCOLORS[1].ToArgb() : this.SIGNALCOLORS[0].ToArgb(); }
        }

        /// <summary>
        /// Both X bound getters round to two decimals by formatting with "0.00" and parsing back
        /// with the same current culture. For example, 1.2345 becomes 1.23, and the decimal
        /// separator matches in both steps.
        /// </summary>
        public double X_axismin
        {
            get { return Convert.ToDouble(string.Format(CultureInfo.CurrentCulture, "{0:0.00}", X_AXISMIN), CultureInfo.CurrentCulture); }
        }
        public double X_axismax
        {
            get { return Convert.ToDouble(string.Format(CultureInfo.CurrentCulture, "{0:0.00}", X_AXISMAX), CultureInfo.CurrentCulture); }
        }

        public double Y_axismin
        {
            get
            {
                double minValue;
                double interval;
                // The helper gets the raw Y bounds and a target of 10, and returns a starting
                // value and a tick interval through its out parameters.
                DataPointHandler.CalculateAxisMinValuelAndTickInterval(Y_AXISMIN, Y_AXISMAX, 10, out minValue, out interval);
                // Adds one more interval below when the data minimum sits less than half an
                // interval above the start. For example, if Y_AXISMIN is 3, the start is 2 and the
                // interval 5, then 3 − 2 = 1 is below 2.5, so the axis starts at −3.
                if (Y_AXISMIN - minValue < interval / 2)
                {
                    minValue -= interval;
                }
                return minValue;
            }
        }

        public double Y_axismax
        {
            get
            {
                double minValue;
                double interval;
                DataPointHandler.CalculateAxisMinValuelAndTickInterval(Y_AXISMIN, Y_AXISMAX, 10, out minValue, out interval);
                // The top is always one whole interval above the data maximum, so a maximum of 9.3
                // with interval 2 gives 11.3. It is not rounded onto the tick grid.
                double maxValue = Y_AXISMAX + interval;
                if (interval > 0)
                {
                    // This loop only runs when adding the interval did not raise the value, as
                    // happens with very large magnitudes in floating point. It keeps adding and
                    // multiplies the interval by 10 whenever a step is lost, so the loop ends. An
                    // interval of zero or less skips it.
                    while (maxValue <= Y_AXISMAX)
                    {
                        maxValue += interval;
                        if (maxValue + interval == maxValue)
                        {
                            interval *= 10;
                        }
                    }
                }
                return maxValue;
            }
        }
        public double Y_axisTickInterval
        {
            get
            {
                double minValue;
                double interval;
                // Passes 6 rather than the 10 used by the two bound getters. The interval returned
                // here therefore comes from its own call and can differ from the one used to pad
                // the bounds.
                DataPointHandler.CalculateAxisMinValuelAndTickInterval(Y_AXISMIN, Y_AXISMAX, 6, out minValue, out interval);
                return interval;
            }
        }
        public string Resultgroupid
        {
            get { return this.RESULTGROUPID; }
        }
        public string Extended_info
        {
            get { return this.EXTENDED_INFO; }
        }
        public int NumberOfPlots
        {
            // Counts one plot per data set column up to the highest column copied, plus one per
            // marker. With data set columns 1 to n, this matches the number of column groups
            // GetDataPointTable creates.
            get { return DATAPOINT_OCCUPIED_COLUMNS + SIGNAL_MARKER_X.Count + SIGNAL_MARKER_Y.Count; }
        }
        /// <summary>
        /// An unknown column gives a fresh empty list that is not stored. Adding to it does not
        /// change the signal.
        /// </summary>
        public List<DataPoint> GetDataPoints(int dataSetColumn)
        {
            if (this.DATAPOINTCOLLECTION.ContainsKey(dataSetColumn))
            {
                return this.DATAPOINTCOLLECTION[dataSetColumn];
            }
            return new List<DataPoint>();
        }

        public string GetSignalName(int dataSetColumn)
        {
            if (this.NAMES.ContainsKey(dataSetColumn))
            {
                return this.NAMES[dataSetColumn];
            }
            return "";
        }

        /// <summary>
        /// A missing column falls back to blue. For a colour built from ARGB values, Color.Name is
        /// its hex ARGB text rather than a colour name.
        /// </summary>
        public string GetSignalColor(int dataSetColumn)
        {
            if (this.SIGNALCOLORS.ContainsKey(dataSetColumn))
            {
                return this.SIGNALCOLORS[dataSetColumn].Name;
            }
            return Color.Blue.Name;
        }

        /// <summary>
        /// Generates a dataset which contains the chart data used for the SRS report.
        /// Its table contains the signal's datapoints in a specific format for the SRS report.
        /// </summary>
        /// <param name="dataSetName">The datapoint dataset name</param>
        /// <param name="dataTableName">The name for the datapoint datatable with the dataset</param>
        /// <param name="labelMaxLength">The maximum length of the label text line</param>
        /// <returns>All tables</returns>
        public DataSet GetDataPointDataSet(string dataSetName, string dataTableName, int labelMaxLength)
        {
            DataSet result = new DataSet(dataSetName);
            DataTable dpTable = this.GetDataPointTable(dataTableName, labelMaxLength);
            if (dpTable != null)
            {
                result.Tables.Add(dpTable);
            }
            return result;
        }

        /// <summary>
        /// Gets a datapoint table with no records in it.
        /// </summary>
        /// <param name="dataTableName">The name for the datapoint datatable with the dataset</param>
        /// <param name="signalCount">The number of signals on the chart; each signal will have multiple "records" in the table since they all contain different x/y datapoints.</param>
        /// <returns>A single datatable</returns>
        public static DataTable GetEmptyDataPointTable(string dataTableName, int signalCount)
        {
            DataTable dataPointTable = new DataTable(dataTableName);
            dataPointTable.BeginLoadData();

            for (int i = 0; i < signalCount; i++)
            {
                string dataPointXColName = string.Format("X{0}", i + 1);
                string dataPointYColName = string.Format("Y{0}", i + 1);
                string dataPointLabelColName = string.Format("Label{0}", i + 1);
                string dataPointSignalColorColName = string.Format("SignalColor{0}", i + 1);
                string dataPointSignalStyleColName = string.Format("SignalStyle{0}", i + 1);
                dataPointTable.Columns.Add(dataPointXColName, typeof(double));
                dataPointTable.Columns.Add(dataPointYColName, typeof(double));
                dataPointTable.Columns.Add(dataPointLabelColName, typeof(string));
                dataPointTable.Columns.Add(dataPointSignalColorColName, typeof(string));
                dataPointTable.Columns.Add(dataPointSignalStyleColName, typeof(string));
            }

            dataPointTable.EndLoadData();
            return dataPointTable;
        }


        /// <summary>
        /// Gets a DataTable of the datapoints in an X,Y,Label format.  Also adds columns for the signal colors and styles because
        /// the SRS report should support overlaid charts.
        /// </summary>
        public DataTable GetDataPointTable(string dataTableName, int labelMaxLength)
        {
            DataTable result = new DataTable(dataTableName);
            result.BeginLoadData();
            DataRow row;

            if (this.DATAPOINTCOLLECTION != null)
            {
                List<DataPoint> datapoints;
                // The loop index 0..Count−1 reads data set column index+1. That is why the
                // collection is expected to use keys 1 to Count.
                for (int dataSetCol = 0; dataSetCol < this.DATAPOINTCOLLECTION.Count; dataSetCol++)
                {
                    string dataPointXColName = string.Format("X{0}", dataSetCol + 1);
                    string dataPointYColName = string.Format("Y{0}", dataSetCol + 1);
                    string dataPointLabelColName = string.Format("Label{0}", dataSetCol + 1);
                    string dataPointSignalColorColName = string.Format("SignalColor{0}", dataSetCol + 1);
                    string dataPointSignalStyleColName = string.Format("SignalStyle{0}", dataSetCol + 1);
                    result.Columns.Add(dataPointXColName, typeof(double));
                    result.Columns.Add(dataPointYColName, typeof(double));
                    result.Columns.Add(dataPointLabelColName, typeof(string));
                    result.Columns.Add(dataPointSignalColorColName, typeof(string));
                    result.Columns.Add(dataPointSignalStyleColName, typeof(string));

                    // The first data set or marker creates row 0. Later ones reuse it, so all
                    // labels, colours and styles share that row.
                    if (result.Rows.Count == 0)
                    {
                        row = result.NewRow();
                        result.Rows.Add(row);
                    }
                    else
                    {
                        row = result.Rows[0];
                    }

                    // A negative labelMaxLength means the label is not shortened. Any other value
                    // goes through StringHandler.LimitStringLength.
                    if (labelMaxLength < 0)
                        row[dataPointLabelColName] = this.GetSignalName(dataSetCol + 1);
                    else
                        row[dataPointLabelColName] = StringHandler.LimitStringLength(this.GetSignalName(dataSetCol + 1), labelMaxLength);
                    row[dataPointSignalColorColName] = this.GetSignalColor(dataSetCol + 1);
                    row[dataPointSignalStyleColName] = "Solid";

                    datapoints = this.GetDataPoints(dataSetCol + 1);
                    if (datapoints != null)
                    {
                        for (int j = 0; j < datapoints.Count; j++)
                        {
                            // Grows the table one row at a time when this data set is longer than
                            // every earlier one. Shorter data sets write only into rows that
                            // already exist.
                            if (result.Rows.Count < j + 1)
                            {
                                row = result.NewRow();
                                result.Rows.Add(row);
                            }
                            else
                            {
                                row = result.Rows[j];
                            }

                            row[dataPointXColName] = datapoints[j].X;
                            row[dataPointYColName] = datapoints[j].Y;
                        }
                    }
                }
            }

            if (this.SIGNAL_MARKER_X != null)
            {
                // Each X marker becomes a two-point dashed vertical line at its X value. It runs
                // from the padded Y_axismin in row 0 to Y_axismax in row 1.
                for (int i = 0; i < this.SIGNAL_MARKER_X.Count; i++)
                {
                    // The marker groups are numbered after every data set group, so the first X
                    // marker uses number Count + 1.
                    string dataPointXColName = string.Format("X{0}", this.DATAPOINTCOLLECTION.Count + i + 1);
                    string dataPointYColName = string.Format("Y{0}", this.DATAPOINTCOLLECTION.Count + i + 1);
                    string dataPointLabelColName = string.Format("Label{0}", this.DATAPOINTCOLLECTION.Count + i + 1);
                    string dataPointSignalColorColName = string.Format("SignalColor{0}", this.DATAPOINTCOLLECTION.Count + i + 1);
                    string dataPointSignalStyleColName = string.Format("SignalStyle{0}", this.DATAPOINTCOLLECTION.Count + i + 1);
                    result.Columns.Add(dataPointXColName, typeof(double));
                    result.Columns.Add(dataPointYColName, typeof(double));
                    result.Columns.Add(dataPointLabelColName, typeof(string));
                    result.Columns.Add(dataPointSignalColorColName, typeof(string));
                    result.Columns.Add(dataPointSignalStyleColName, typeof(string));

                    if (result.Rows.Count == 0)
                    {
                        row = result.NewRow();
                        result.Rows.Add(row);
                    }
                    else
                    {
                        row = result.Rows[0];
                    }

                    if (labelMaxLength < 0)
                        row[dataPointLabelColName] = this.SIGNAL_MARKER_X[i].NAME;
                    else
                        row[dataPointLabelColName] = StringHandler.LimitStringLength(this.SIGNAL_MARKER_X[i].NAME, labelMaxLength);

                    row[dataPointSignalColorColName] = this.GetSignalColorName(ColorTranslator.FromOle((int)this.SIGNAL_MARKER_X[i].SIGNALCOLOR));
                    row[dataPointSignalStyleColName] = "Dashed";

                    row[dataPointXColName] = this.SIGNAL_MARKER_X[i].X_VALUE;
                    row[dataPointYColName] = this.Y_axismin;

                    // Makes sure row 1 exists even when no data set had two or more points. The
                    // marker's second end always needs that row.
                    if (result.Rows.Count < 2) { row = result.NewRow(); result.Rows.Add(row); } else { row = result.Rows[1]; }
                    row[dataPointXColName] = this.SIGNAL_MARKER_X[i].X_VALUE;
                    row[dataPointYColName] = this.Y_axismax;
                }
            }

            if (this.SIGNAL_MARKER_Y != null)
            {
                // Y marker groups follow both the data set groups and the X marker groups. A null
                // X marker list counts as zero.
                int markerCountOffsetX;
                if (this.SIGNAL_MARKER_X == null)
                {
                    markerCountOffsetX = 0;
                }
                else
                {
                    markerCountOffsetX = this.SIGNAL_MARKER_X.Count;
                }

                for (int i = 0; i < this.SIGNAL_MARKER_Y.Count; i++)
                    {
                        string dataPointXColName = string.Format("X{0}", this.DATAPOINTCOLLECTION.Count + markerCountOffsetX + i + 1);
                        string dataPointYColName = string.Format("Y{0}", this.DATAPOINTCOLLECTION.Count + markerCountOffsetX + i + 1);
                        string dataPointLabelColName = string.Format("Label{0}", this.DATAPOINTCOLLECTION.Count + markerCountOffsetX + i + 1);
                        string dataPointSignalColorColName = string.Format("SignalColor{0}", this.DATAPOINTCOLLECTION.Count + markerCountOffsetX + i + 1);
                        string dataPointSignalStyleColName = string.Format("SignalStyle{0}", this.DATAPOINTCOLLECTION.Count + markerCountOffsetX + i + 1);
                        result.Columns.Add(dataPointXColName, typeof(double));
                        result.Columns.Add(dataPointYColName, typeof(double));
                        result.Columns.Add(dataPointLabelColName, typeof(string));
                        result.Columns.Add(dataPointSignalColorColName, typeof(string));
                        result.Columns.Add(dataPointSignalStyleColName, typeof(string));

                        if (result.Rows.Count == 0)
                        {
                            row = result.NewRow();
                            result.Rows.Add(row);
                        }
                        else
                        {
                            row = result.Rows[0];
                        }

                        if (labelMaxLength < 0)
                            row[dataPointLabelColName] = this.SIGNAL_MARKER_Y[i].NAME;
                        else
                            row[dataPointLabelColName] = StringHandler.LimitStringLength(this.SIGNAL_MARKER_Y[i].NAME, labelMaxLength);

                        row[dataPointSignalColorColName] = this.GetSignalColorName(ColorTranslator.FromOle((int)this.SIGNAL_MARKER_Y[i].SIGNALCOLOR));
                        row[dataPointSignalStyleColName] = "Dashed";

                        // Each Y marker is a horizontal dashed line at its Y value. It spans the X
                        // bounds rounded to two decimals, from row 0 to row 1.
                        row[dataPointXColName] = this.X_axismin;
                        row[dataPointYColName] = this.SIGNAL_MARKER_Y[i].Y_VALUE;

                        if (result.Rows.Count < 2) { row = result.NewRow(); result.Rows.Add(row); } else { row = result.Rows[1]; }
                        row[dataPointXColName] = this.X_axismax;
                        row[dataPointYColName] = this.SIGNAL_MARKER_Y[i].Y_VALUE;
                    }
                }

            result.EndLoadData();
            return result;
        }

        /// <summary>
        /// Gets the datasets which set the e-mail report chart legend to be equal to the signal's name (and display the signal color next to it)
        /// </summary>
        /// <param name="dataSetName">The datapoint dataset name</param>
        /// <param name="dataTableName">The name for the datapoint datatable with the dataset</param>
        /// <param name="labelMaxLength">The maximum length of the label text line</param>
        /// <returns>All tables</returns>
        public DataSet GetChartLegendDataSet(string dataSetName, string dataTableName, int labelMaxLength)
        {
            DataSet result = new DataSet(dataSetName);
            DataTable dpTable = this.GetChartLegendTable(dataTableName, labelMaxLength);
            if (dpTable != null)
            {
                result.Tables.Add(dpTable);
            }
            return result;
        }

        /// <summary>
        /// Gets a datatable with a name and a signal color column and no records.
        /// </summary>
        /// <param name="dataTableName">The name for the datapoint datatable with the dataset</param>
        /// <returns>A single datatable</returns>
        public static DataTable GetEmptyChartLegendTable(string dataTableName)
        {
            DataTable result = new DataTable(dataTableName);
            result.BeginLoadData();
            string labelColumnName = "Label";
            string signalColorColName = "SignalColor";
            result.Columns.Add(labelColumnName, typeof(string));
            result.Columns.Add(signalColorColName, typeof(string));

            result.EndLoadData();
            return result;
        }

        /// <summary>
        /// Gets a DataTable containing each distinct signal name once.  In case the chart overlays several signals, only the signal name will matter
        /// on the legend label.
        /// </summary>
        public DataTable GetChartLegendTable(string dataTableName, int labelMaxLength)
        {
            DataTable result = new DataTable(dataTableName);
            result.BeginLoadData();
            string labelColumnName = "Label";
            string signalColorColName = "SignalColor";
            result.Columns.Add(labelColumnName, typeof(string));
            result.Columns.Add(signalColorColName, typeof(string));
            DataRow row;

            string currentName = "";
            // Used only as a set of names already listed, so the first data set or marker with a
            // given name decides the legend row's colour. Names are compared before truncation.
            // Two names that differ only beyond labelMaxLength therefore give two rows with the
            // same shortened label. A null name makes ContainsKey throw ArgumentNullException.
            Dictionary<string, object> names = new Dictionary<string, object>();
            for (int i = 0; i < this.DATAPOINTCOLLECTION.Count; i++)
            {
                currentName = this.GetSignalName(i + 1);
                if (!names.ContainsKey(currentName))
                {
                    names.Add(currentName, null);
                    row = result.NewRow();
                    result.Rows.Add(row);
                    if (labelMaxLength < 0)
                        row[labelColumnName] = currentName;
                    else
                        row[labelColumnName] = StringHandler.LimitStringLength(currentName, labelMaxLength);
                    row[signalColorColName] = this.GetSignalColor(i + 1);
                }
            }

            if (this.SIGNAL_MARKER_X != null)
            {
                for (int i = 0; i < this.SIGNAL_MARKER_X.Count; i++)
                {
                    currentName = this.SIGNAL_MARKER_X[i].NAME;
                    if (!names.ContainsKey(currentName))
                    {
                        names.Add(currentName, null);
                        row = result.NewRow();
                        result.Rows.Add(row);
                        if (labelMaxLength < 0)
                            row[labelColumnName] = currentName;
                        else
                            row[labelColumnName] = StringHandler.LimitStringLength(currentName, labelMaxLength);
                        // Marker colours go through GetSignalColorName, while data set colours use
                        // GetSignalColor. The two methods can give the same colour as different
                        // text.
                        row[signalColorColName] = this.GetSignalColorName(ColorTranslator.FromOle((int)this.SIGNAL_MARKER_X[i].SIGNALCOLOR));
                    }
                }
            }

            if (this.SIGNAL_MARKER_Y != null)
            {
                for (int i = 0; i < this.SIGNAL_MARKER_Y.Count; i++)
                {
                    currentName = this.SIGNAL_MARKER_Y[i].NAME;
                    if (!names.ContainsKey(currentName))
                    {
                        names.Add(currentName, null);
                        row = result.NewRow();
                        result.Rows.Add(row);
                        if (labelMaxLength < 0)
                            row[labelColumnName] = currentName;
                        else
                            row[labelColumnName] = StringHandler.LimitStringLength(currentName, labelMaxLength);
                        row[signalColorColName] = this.GetSignalColorName(ColorTranslator.FromOle((int)this.SIGNAL_MARKER_Y[i].SIGNALCOLOR));
                    }
                }
            }

            result.EndLoadData();
            return result;
        }

        /// <summary>
        /// Copies a single source into data set column 1. That column also sets NAME.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.SIGNAL src)
        {
            this.CopyData(src, 1);
        }
        /// <summary>
        /// Merges one source signal into the given data set column. Name, colour and points are
        /// stored per column and replace any earlier copy into that column. X_START, X_STEP, both
        /// labels, RESULTGROUPID and EXTENDED_INFO are shared, so the last call wins. The axis
        /// bounds only ever widen.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.SIGNAL src, int dataSetColumn)
        {
            if (dataSetColumn == 1)
            {
                this.NAME = src.NAME;
            }
            if (this.NAMES.ContainsKey(dataSetColumn))
            {
                this.NAMES[dataSetColumn] = src.NAME;
            }
            else { this.NAMES.Add(dataSetColumn, src.NAME); }

            // A signal might not specify X_START and X_STEP to save XML space since X_START and X_STEP will be inferred from indices
            if (src.X_STARTSpecified && src.X_STEPSpecified)
            {
                this.X_START = src.X_START;
                this.X_STEP = src.X_STEP;
            } else
            {
                this.X_START = 0;
                this.X_STEP = 1;
            }

            // A zero step would give every generated X the same value as X_START, so it is
            // replaced by 1.
            if (this.X_STEP == 0) { this.X_STEP = 1; }

            this.X_LABEL = src.X_LABEL;
            if (string.IsNullOrEmpty(this.X_LABEL))
            {
                // An empty or null label becomes a single space rather than staying empty.
                this.X_LABEL = " ";
            }

            this.Y_LABEL = src.Y_LABEL;
            if (string.IsNullOrEmpty(this.Y_LABEL))
            {
                this.Y_LABEL = " ";
            }

            Color mostRecentColor;
            if (src.SIGNALCOLORSpecified)
            {
                // The source colour is an OLE colour value, converted here to a Color. When none
                // is specified, the column gets blue.
                mostRecentColor = ColorTranslator.FromOle((int)src.SIGNALCOLOR);
            }
            else
            {
                mostRecentColor = Color.Blue;                
            }
            if (this.SIGNALCOLORS.ContainsKey(dataSetColumn))
            {
                this.SIGNALCOLORS[dataSetColumn] = mostRecentColor;
            }
            else
            {
                this.SIGNALCOLORS.Add(dataSetColumn, mostRecentColor);
            }

            // Stores the axis range object and widens the shared bounds with its limits. It comes
            // before CopyDataPoints, which skips bounds from points on any axis that has a range
            // set.
            if (src.X_AXISLENGTH != null)
            {
                this.X_AXISLENGTH = src.X_AXISLENGTH;
                this.X_AXISMIN = Math.Min(src.X_AXISLENGTH.AXISMIN, this.X_AXISMIN);
                this.X_AXISMAX = Math.Max(src.X_AXISLENGTH.AXISMAX, this.X_AXISMAX);
            }
            if (src.Y_AXISLENGTH != null)
            {
                this.Y_AXISLENGTH = src.Y_AXISLENGTH;
                this.Y_AXISMIN = Math.Min(src.Y_AXISLENGTH.AXISMIN, this.Y_AXISMIN);
                this.Y_AXISMAX = Math.Max(src.Y_AXISLENGTH.AXISMAX, this.Y_AXISMAX);
            }

            // Remembers the highest column copied so far, so copying only column 3 still counts
            // three occupied columns.
            if (dataSetColumn > this.DATAPOINT_OCCUPIED_COLUMNS)
            {
                this.DATAPOINT_OCCUPIED_COLUMNS = dataSetColumn;
            }

            this.RESULTGROUPID = src.RESULTGROUPID;
            this.EXTENDED_INFO = src.EXTENDED_INFO;
            // CopyDataPoints needs X_START, X_STEP and the axis range objects already set above.
            // It uses them to build X values and to decide whether to widen bounds from the
            // points.
            this.CopyDataPoints(src, dataSetColumn);
            if (src.SIGNAL_MARKER_X != null)
                this.SIGNAL_MARKER_X.AddRange(src.SIGNAL_MARKER_X);
            if (src.SIGNAL_MARKER_Y != null)
                this.SIGNAL_MARKER_Y.AddRange(src.SIGNAL_MARKER_Y);
        }

        /// <summary>
        /// Color.ToString gives "Color [Name]" for a named colour and "Color [A=…, R=…, G=…, B=…]"
        /// otherwise. Removing the brackets leaves the name, or the component list.
        /// </summary>
        private string GetSignalColorName(Color color)
        {
            return color.ToString().Replace("Color [", "").Replace("]", "");
        }

        /// <summary>
        /// Replaces the points of one data set column with the source's Y values paired with X
        /// values. It then widens the axis bounds from those points where no axis range was
        /// supplied. A null Y array leaves the column with an empty list and the bounds unchanged.
        /// </summary>
        private void CopyDataPoints(Agilent.LabDeviceToolkit.Xml.SIGNAL src, int dataSetColumn)
        {
            // The entry always exists after this step, even when the source has no Y data.
            // GetDataPoints then gives an empty list for it.
            if (!this.DATAPOINTCOLLECTION.ContainsKey(dataSetColumn))
            {
                this.DATAPOINTCOLLECTION.Add(dataSetColumn, new List<DataPoint>());
            }
            else
            {
                this.DATAPOINTCOLLECTION[dataSetColumn].Clear();
            }
            
            double[] data_y = src.GetSignalDataY();
            if (data_y != null)
            {
                int len_y = data_y.GetLength(0);

                double[] data_x = src.GetSignalDataX();
                int i = 0; int len_x;
                // A null X array counts as length zero, so every X value is generated.
                if(data_x != null)
                {
                    len_x = data_x.GetLength(0);
                }
                else { len_x = 0; }


                // The minimum and maximum bounds of all X and Y datapoints, used to calculate scaling to control
                // datapoints being within their axis lengths
                if (dataSetColumn == 0) { dataSetColumn = 1; }
                double minX = double.MaxValue;
                double maxX = double.MinValue;
                double minY = double.MaxValue;
                double maxY = double.MinValue;

                List<DataPoint> dataPoints = new List<DataPoint>();
                for (i = 0; i < len_y; ++i)
                {
                    double curY = data_y[i];
                    double curX;
                    // Uses the given X while it lasts, then generates X from start and step. For
                    // example, with start 0.5, step 0.25 and no X array, point 3 gets X = 0.5 + 3
                    // × 0.25 = 1.25.
                    if (i < len_x)
                    {
                        curX = data_x[i];
                    }
                    else
                    {
                        curX = this.X_START + i * this.X_STEP;
                    }
                    dataPoints.Add(new DataPoint(curX, curY));
                }

                // The list passes through DataPointHandler.RemoveRedundantData with argument 0
                // twice. The second result is what the column keeps.
                dataPoints = DataPointHandler.RemoveRedundantData(dataPoints, 0);
                this.DATAPOINTCOLLECTION[dataSetColumn] = DataPointHandler.RemoveRedundantData(dataPoints, 0);
                
                
                i = 0;
                // Bounds come only from the points kept after filtering. On an empty list they
                // stay at the sentinels, and the Math.Min and Math.Max calls below leave the
                // signal's bounds as they were.
                foreach (DataPoint dataPoint in this.DATAPOINTCOLLECTION[dataSetColumn])
                {
                    if(this.X_AXISLENGTH == null)
                    {
                        maxX = Math.Max(dataPoint.X, maxX);
                        minX = Math.Min(dataPoint.X, minX);
                    }

                    if (this.Y_AXISLENGTH == null)
                    {
                        maxY = Math.Max(dataPoint.Y, maxY);
                        minY = Math.Min(dataPoint.Y, minY);
                    }
                    i++;
                }

                if (this.X_AXISLENGTH == null)
                {
                    this.X_AXISMIN = Math.Min(this.X_AXISMIN, minX);
                    this.X_AXISMAX = Math.Max(this.X_AXISMAX, maxX);
                }
                if (this.Y_AXISLENGTH == null)
                {
                    this.Y_AXISMIN = Math.Min(this.Y_AXISMIN, minY);
                    this.Y_AXISMAX = Math.Max(this.Y_AXISMAX, maxY);
                }
            }
        }
    }

    /// <summary>
    /// Heading data for a group of signals. CopyData fills only the names, labels, axis bounds and
    /// text fields, and leaves SIGNALS as it is.
    /// </summary>
    internal class SIGNALCOLLECTION
    {
        internal int IID;
        internal string NAME;
        internal List<SIGNAL> SIGNALS;
        internal string X_LABEL;
        internal string Y_LABEL;
        internal double X_AXISMIN;
        internal double X_AXISMAX;
        internal double Y_AXISMIN;
        internal double Y_AXISMAX;
        internal string RESULTGROUPID;
        internal string EXTENDED_INFO;

        public SIGNALCOLLECTION()
        {
            this.IID = 0;
            this.SIGNALS = new List<SIGNAL>();
        }
        public int IntID
        {
            get { return this.IID; }
        }
        public string Name
        {
            get { return this.NAME; }
        }
        public List<SIGNAL> Signals
        {
            get { return this.SIGNALS; }
        }
        public string X_label
        {
            get { return this.X_LABEL; }
        }
        public string Y_label
        {
            get { return this.Y_LABEL; }
        }
        public double X_axismin
        {
            get { return this.X_AXISMIN; }
        }
        public double X_axismax
        {
            get { return this.X_AXISMAX; }
        }
        public double Y_axismin
        {
            get { return this.Y_AXISMIN; }
        }
        public double Y_axismax
        {
            get { return this.Y_AXISMAX; }
        }
        public string Resultgroupid
        {
            get { return this.RESULTGROUPID; }
        }
        public string Extended_info
        {
            get { return this.EXTENDED_INFO; }
        }
        /// <summary>
        /// Copies each axis pair only when the source gives a range. Unlike SIGNAL, a missing range
        /// leaves the bounds at 0, since no sentinels are set in the constructor.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION src)
        {
            this.NAME = src.NAME;
            this.X_LABEL = src.X_LABEL;
            this.Y_LABEL = src.Y_LABEL;
            if (src.X_AXISLENGTH != null)
            {
                this.X_AXISMIN = src.X_AXISLENGTH.AXISMIN;
                this.X_AXISMAX = src.X_AXISLENGTH.AXISMAX;
            }
            if (src.Y_AXISLENGTH != null)
            {
                this.Y_AXISMIN = src.Y_AXISLENGTH.AXISMIN;
                this.Y_AXISMAX = src.Y_AXISLENGTH.AXISMAX;
            }
            this.RESULTGROUPID = src.RESULTGROUPID;
            this.EXTENDED_INFO = src.EXTENDED_INFO;
        }
    }

    /// <summary>
    /// A report table whose rows and cells are copied in depth from the source table.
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
        public int IntID
        {
            get { return this.IID; }
        }
        public string Tabletitle
        {
            get { return this.TABLETITLE; }
        }
        public List<string> Columnheaders
        {
            get { return this.COLUMNHEADERS; }
        }
        public List<ROW> Rows
        {
            get { return this.ROWS; }
        }
        public string Extended_info
        {
            get { return this.EXTENDED_INFO; }
        }
        /// <summary>
        /// Headers and rows are appended, so calling this twice doubles them. AddRange throws
        /// ArgumentNullException if the source has no header list. Each source row is copied into a
        /// new ROW rather than shared.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.TABLE src)
        {
            this.TABLETITLE = src.TABLETITLE;
            this.EXTENDED_INFO = src.EXTENDED_INFO;
            this.COLUMNHEADERS.AddRange(src.COLUMNHEADERS);
            if (src.ROWS != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.ROW row in src.ROWS)
                {
                    ROW newRow = new ROW();
                    newRow.CopyData(row);
                    this.ROWS.Add(newRow);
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
            this.CELLS = new List<CELL>();
        }
        public List<CELL> Cells
        {
            get { return this.CELLS; }
        }
        public bool Isvalid
        {
            get { return this.ISVALID; }
        }
        public string Resultgroupid
        {
            get { return this.RESULTGROUPID; }
        }
        /// <summary>
        /// Copies the result group and a new CELL for each source cell. ISVALID is not set here and
        /// keeps the false value every new instance starts with.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.ROW src)
        {
            this.RESULTGROUPID = src.RESULTGROUPID;
            if (src.CELL != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.CELL cell in src.CELL)
                {
                    CELL newCell = new CELL();
                    newCell.CopyData(cell);
                    this.CELLS.Add(newCell);
                }
            }
        }
    }

    internal class CELL
    {
        internal string CELLVAL;
        internal bool ISVALID;
        internal string RESULTGROUPID;

        public string Cellval
        {
            get { return this.CELLVAL; }
        }
        public bool Isvalid
        {
            get { return this.ISVALID; }
        }
        public string Resultgroupid
        {
            get { return this.RESULTGROUPID; }
        }
        /// <summary>
        /// Copies the cell's value, validity flag and result group.
        /// </summary>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.CELL src)
        {
            this.RESULTGROUPID = src.RESULTGROUPID;
            this.CELLVAL = src.CELLVAL;
            this.ISVALID = src.ISVALID;
            this.RESULTGROUPID = src.RESULTGROUPID;
        }
    }

    /// <summary>
    /// One log line, with its category held as display text.
    /// </summary>
    internal class LOG_ENTRY
    {
        internal DateTime LOG_TIMESTAMP;
        internal string LOG_MESSAGE;
        internal string LOG_SOURCE;
        internal string LOG_CATEGORY;

        public string Timestamp
        {
            // Formats the timestamp with the current UI culture, so the same entry can read
            // differently on machines with other language settings.
            get { return this.LOG_TIMESTAMP.ToString(CultureInfo.CurrentUICulture); }
        }
        public string Message
        {
            get { return this.LOG_MESSAGE; }
        }
        public string Source
        {
            get { return this.LOG_SOURCE; }
        }
        public string Category
        {
            get { return this.LOG_CATEGORY; }
        }
        public void CopyData(Agilent.LabDeviceToolkit.Xml.LOG_ENTRY src)
        {
            this.LOG_TIMESTAMP = src.LOG_TIMESTAMP;
            this.LOG_MESSAGE = src.LOG_MESSAGE;
            this.LOG_SOURCE = src.LOG_SOURCE;
            // Maps each known category to its text in Strings. Any other value leaves LOG_CATEGORY
            // unchanged, which is null on a new instance.
            switch (src.LOG_CATEGORY)
            {
                case Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogMessage:
                    this.LOG_CATEGORY = Strings.LogMessage;
                    break;
                case Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogWarning:
                    this.LOG_CATEGORY = Strings.LogWarning;
                    break;
                case Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY.LogError:
                    this.LOG_CATEGORY = Strings.LogError;
                    break;
                default:
                    break;
            }
        }
    }
}
