/*
 * Binds the procedure's signal and table definitions to items in the XML test result, and turns
 * raw device data into scaled values on those items. DataSignal and DataTable find or create their
 * XML item on first access and cache it, so every later read and append hits the same item. The
 * acquisition structs scale integer samples by a factor and append them to a DataSignal;
 * DataAcquisitionSignal also feeds an ASTMCalculator whose noise and drift results are written
 * into result values. The monitor structs pick one field from a comma-separated device reply, and
 * the Convert helpers parse comma-separated string lists into double or string arrays.
 */
namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Agilent.LabDeviceToolkit.Analysis;
    using Agilent.LabDeviceToolkit.IO;
    using MathNet.Numerics.Statistics;

    /// <summary>
    /// Wraps a Signal definition and resolves its XML SIGNAL item, either at the top level of the
    /// result or inside an owning signal collection.
    /// </summary>
    public class DataSignal : TestXmlDataItem<Signal, Xml.SIGNAL>
    {
        /// <summary>
        /// Null for a signal stored in the result's top-level SIGNALS; otherwise the collection
        /// whose XML item holds this signal and receives new signals.
        /// </summary>
        protected DataSignalCollection signalCollection;

        public DataSignal(TestXmlData parent, Signal def, LCEnhanced test)
            : this(parent, def, test, null)
        {
        }

        /// <summary>
        /// The shorter constructor passes a null collection, so the signal is looked up and created
        /// at the top level.
        /// </summary>
        public DataSignal(TestXmlData parent, Signal def, LCEnhanced test, DataSignalCollection signalCollection)
            : base(parent, def, test)
        {
            this.signalCollection = signalCollection;
        }

        /// <summary>
        /// The definition's ID is also the prefix of the result value keys that
        /// DataAcquisitionSignal looks up for noise and drift.
        /// </summary>
        public override string DefId => ItemDef.ID;

        // when getting the TestXmlItem, make sure the xml file has the being
        // serialized Signal in the Signals Dictionary (Signal.cs).
        public override Xml.SIGNAL TestXmlItem
        {
            get
            {
                // The XML item is matched by the resource string of the definition name, not by
                // the raw name, so lookups and new items agree on the displayed text.
                string name = Test.GetResourceString(ItemDef.Name);

                // A non-null base value is the cached item from an earlier call, which is returned
                // without any lookup or metadata update.
                Xml.SIGNAL theItem = base.TestXmlItem;
                if (theItem == null)
                {
                    // Only persistent signals are searched for in the existing result; any
                    // exception during the search is swallowed and leaves the item null, which
                    // falls through to creating it.
                    if (Persistent)
                    {
                        try
                        {
                            if (signalCollection == null)
                            {
                                theItem = TestResultXml.SIGNALS[name];
                            }
                            else
                            {
                                // Inside a collection, signals are found by a linear scan
                                // comparing NAME; the first match wins, so duplicate names resolve
                                // to the earliest signal.
                                if (TestResultXml.SIGNALCOLLECTIONS[signalCollection.ItemDef.Name] != null && TestResultXml.SIGNALCOLLECTIONS[signalCollection.ItemDef.Name].SIGNALS != null)
                                {
                                    foreach (Xml.SIGNAL aSignal in TestResultXml.SIGNALCOLLECTIONS[signalCollection.ItemDef.Name].SIGNALS)
                                    {
                                        if (aSignal.NAME == name)
                                        {
                                            theItem = aSignal;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Creation path: the definition's metadata and any stored data below are
                    // applied only to newly created items, never to ones found in the result.
                    if (theItem == null)
                    {
                        if (Persistent)
                        {
                            if (signalCollection != null)
                            {
                                // SignalColor is packed as 0xRRGGBB and split into red, green and
                                // blue bytes; for example 0xFF8000 gives FromArgb(255, 128, 0).
                                theItem = signalCollection.TestXmlItem.AddSignal(name, System.Drawing.Color.FromArgb((int)((ItemDef.SignalColor >> 16) & 0xFF), (int)((ItemDef.SignalColor >> 8) & 0xFF), (int)(ItemDef.SignalColor & 0xFF)));
                            }
                            else
                            {
                                theItem = TestResultXml.SIGNALS.Add(name, System.Drawing.Color.FromArgb((int)((ItemDef.SignalColor >> 16) & 0xFF), (int)((ItemDef.SignalColor >> 8) & 0xFF), (int)(ItemDef.SignalColor & 0xFF)));
                            }
                        }
                        else
                        {
                            // A non-persistent signal in a collection is still added to the
                            // collection's XML item.
                            if (signalCollection != null)
                            {
                                theItem = signalCollection.TestXmlItem.AddSignal(name, System.Drawing.Color.FromArgb((int)((ItemDef.SignalColor >> 16) & 0xFF), (int)((ItemDef.SignalColor >> 8) & 0xFF), (int)(ItemDef.SignalColor & 0xFF)));
                            }
                            else
                            {
                                // A non-persistent signal without a collection gets a detached
                                // SIGNAL that is not added to the result, but it is still cached
                                // below so data can be appended to it.
                                theItem = new Xml.SIGNAL();
                                theItem.NAME = name;
                                theItem.SIGNALCOLOR = ItemDef.SignalColor;
                                theItem.SIGNALCOLORSpecified = true;
                            }
                        }

                        // The Specified flags are copied along with the values so that unset start
                        // and step values keep their unset state.
                        theItem.X_START = ItemDef.Start_X;
                        theItem.X_STARTSpecified = ItemDef.Start_XSpecified;
                        theItem.X_STEP = ItemDef.Step_X;
                        theItem.X_STEPSpecified = ItemDef.Step_XSpecified;
                        if (ItemDef.X_Axis != null)
                            theItem.X_LABEL = Test.GetResourceString(ItemDef.X_Axis.Name);
                        if (ItemDef.Y_Axis != null)
                            theItem.Y_LABEL = Test.GetResourceString(ItemDef.Y_Axis.Name);
                        theItem.DISPLAYLEVEL = ConvertDisplayLevel(ItemDef.DisplayLevel);
                        theItem.SET_MIN_VISIBILITY_LEVEL = ItemDef.MinVisibilityLevel;
                        theItem.EXTENDED_INFO = ItemDef.ExtendedInfo;
                        theItem.RESULTGROUPID = ItemDef.ResultGroupId.ToString(CultureInfo.InvariantCulture);

                        //add the digitized signal data back to the xml
                        if(ItemDef.SignalData_Y != null)
                        {
                            // Stored Y data is restored only when it is present and non-empty;
                            // with X data it is added as pairs, and without X data (null) it is
                            // added as Y only.
                            if (ItemDef.SignalData_Y.Length != 0)
                            {
                                double[] ySignal = new double[ItemDef.SignalData_Y.Length];
                                ySignal = DeserializeSignalData(ItemDef.SignalData_Y);

                                if (ItemDef.SignalData_X != null)
                                {
                                    if (ItemDef.SignalData_X.Length != 0)
                                    {
                                        double[] xSignal = new double[ItemDef.SignalData_X.Length];
                                        xSignal = DeserializeSignalData(ItemDef.SignalData_X);

                                        // Row 0 of the matrix holds the x values, row 1 the
                                        // matching y values.
                                        int pointCount = System.Math.Min(xSignal.Length, ySignal.Length);
                                        // Pairs are cut to the shorter array; for example 5 x
                                        // values and 3 y values give 3 points.
                                        double[,] xySignal = new double[2, pointCount];
                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            xySignal[0, point] = xSignal[point];
                                            xySignal[1, point] = ySignal[point];
                                        }
                                        theItem.AddDataPointsXY(xySignal);
                                    }
                                }
                                else
                                    theItem.AddDataPointsY(ySignal);

                            }
                        }

                    }
                    // Stores the item in the base so the next access returns it directly.
                    TestXmlItem = theItem;
                }
                return theItem;
            }
        }

        /// <summary>
        /// Reads through TestXmlItem, so the first access may create the XML item.
        /// </summary>
        public double[] YValues => TestXmlItem.GetSignalDataY();

        /// <summary>
        /// Appends values, then recomputes the X axis from the definition so that a fixed end value
        /// stays correct as the count grows.
        /// </summary>
        public void AddYValues(double[] values)
        {
            TestXmlItem.AddDataPointsY(values);
            // With start and end set, the step spreads the range over count minus 1 intervals:
            // start 0, end 10 and 6 points give a step of 2. With one point the step is the whole
            // range.
            if (ItemDef.End_XSpecified)
            {
                if (ItemDef.Start_XSpecified)
                {
                    if (TestXmlItem.GetSignalDataY().Length < 2)
                        TestXmlItem.X_STEP = ItemDef.End_X - ItemDef.Start_X;
                    else
                        TestXmlItem.X_STEP = (ItemDef.End_X - ItemDef.Start_X) / (TestXmlItem.GetSignalDataY().Length - 1);
                }
                else if (ItemDef.Step_XSpecified)
                {
                    // With end and step set but no start, the start is moved back from the end:
                    // end 10, step 2 and 6 points give start 0. If neither start nor step is set,
                    // the axis is left alone.
                    TestXmlItem.X_START = ItemDef.End_X - ItemDef.Step_X * (TestXmlItem.GetSignalDataY().Length - 1);
                }
            }
        }

        /// <summary>
        /// Wraps the single value in an array so the axis recalculation in AddYValues runs after
        /// each point.
        /// </summary>
        public void AddYValue(double value)
        {
            AddYValues(new[] { value });
        }

        //deserialize the x and/or y signal
        public static double[] DeserializeSignalData(byte[] sig)
        {
            // Stays null unless every header check passes; callers get null for an unknown layout,
            // a truncated buffer or any read exception.
            double[] stemp = null;
            try
            {
                // The reader owns the memory stream, so disposing the reader also closes the
                // stream over the byte array.
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(sig)))
                {
                    // header record followed by a single primitive array record holding doubles
                    if (reader.ReadByte() == 0)
                    {
                        reader.ReadBytes(16);
                        if (reader.ReadByte() == 15)
                        {
                            reader.ReadInt32();
                            int length = reader.ReadInt32();
                            // The declared count is bounded by the buffer size divided by 8 bytes
                            // per double, so a corrupt count cannot request an array larger than
                            // the data could hold.
                            if (reader.ReadByte() == 6 && length >= 0 && length <= sig.Length / 8)
                            {
                                double[] values = new double[length];
                                for (int index = 0; index < length; index++)
                                {
                                    values[index] = reader.ReadDouble();
                                }
                                stemp = values;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Null when the data could not be read; otherwise exactly the declared number of
            // doubles.
            return stemp;
        }
    }

    /// <summary>
    /// Wraps a Table definition and resolves its XML TABLE item, keyed by the raw definition name,
    /// with one title per defined column.
    /// </summary>
    public class DataTable : TestXmlDataItem<Table, Xml.TABLE>
    {
        public DataTable(TestXmlData parent, Table def, LCEnhanced test)
            : base(parent, def, test)
        {
        }

        public override string DefId => ItemDef.ID;

        // when getting the TestXmlItem, make sure the xml file has the being
        // serialized Table in the Tables Dictionary (Table.cs).
        public override Xml.TABLE TestXmlItem
        {
            get
            {
                // A non-null base value is the item cached by an earlier call.
                Xml.TABLE theTable = base.TestXmlItem;
                if (theTable == null)
                {
                    // A lookup failure, such as a missing key, is swallowed and leads to creating
                    // the table.
                    if (Persistent)
                    {
                        try
                        {
                            theTable = TestResultXml.TABLES[ItemDef.Name];
                        }
                        catch
                        {
                        }
                    }

                    if (theTable == null)
                    {
                        // Only persistent tables are created; a non-persistent table has no XML
                        // item, and null is what gets cached and returned.
                        if (Persistent)
                        {
                            List<string> titles = new List<string>();
                            foreach (Column col in ItemDef.Columns)
                            {
                                titles.Add(Test.GetResourceString(col.Name));
                            }
                            theTable = TestResultXml.TABLES.Add(ItemDef.Name, titles);
                            theTable.TABLETITLE = Test.GetResourceString(ItemDef.Name);
                            theTable.DISPLAYLEVEL = ConvertDisplayLevel(ItemDef.DisplayLevel);
                            theTable.EXTENDED_INFO = ItemDef.ExtendedInfo;
                            theTable.SET_MIN_VISIBILITY_LEVEL = ItemDef.MinVisibilityLevel;
                        }
                    }
                    // Caches the result, including a null for a non-persistent table.
                    TestXmlItem = theTable;
                }
                return theTable;
            }
        }

        // Tables that are never shown are not persisted.
        protected override bool Persistent
        {
            // NeverAndDontPersist overrides whatever the base decides, so such a table is never
            // looked up or created.
            get
            {
                // do not show table if it is never
                if (ItemDef != null && ItemDef.ShowToUserWhen == ShowToUserWhen.NeverAndDontPersist)
                {
                    return false;
                }
                return base.Persistent;
            }
        }

        /// <summary>
        /// Each inner array becomes one table row after it is fitted to the column count and its
        /// cells are formatted by column type.
        /// </summary>
        public void AddValues(string[][] values)
        {
            foreach (string[] rowSetting in values)
            {
                // The row is copied into a list because normalizing may remove, merge or append
                // cells.
                var rowList = new List<string>(rowSetting);
                NormalizeRowItemsToNumberOfColumns(rowList);
                UpdateRowItemsAccordingToColumnDataTypes(rowList);
                TestXmlItem.AddRow(rowList);
            }
        }

        /// <summary>
        /// Transposes the input: column k of every row becomes table row k. For example rows
        /// {"1","2"} and {"3"} give table rows {"1","3"} and {"2",""}.
        /// </summary>
        public void AddValues(List<string[]> values)
        {
            // The column count comes from the first row, so the list must hold at least one row;
            // values beyond that count in longer rows are ignored.
            int noOfColumns = values[0].Length;
            for (int column = 0; column < noOfColumns; column++)
            {
                var valueList = new List<string>();
                foreach (string[] rowSetting in values)
                {
                    if (column < rowSetting.Length)
                    {
                        valueList.Add(rowSetting[column]);
                    }
                    else
                    { // fill up with empty string
                        valueList.Add(string.Empty);
                    }
                }
                // After transposing, each table row has one cell per input row, and it is then
                // fitted to the defined column count.
                NormalizeRowItemsToNumberOfColumns(valueList);
                UpdateRowItemsAccordingToColumnDataTypes(valueList);
                TestXmlItem.AddRow(valueList);
            }
        }

        /// <summary>
        /// Makes the list length equal the defined column count, so
        /// UpdateRowItemsAccordingToColumnDataTypes can index cells by column position.
        /// </summary>
        private void NormalizeRowItemsToNumberOfColumns(List<String> list)
        {
            if (list.Count != ItemDef.Columns.Length)
            {
                // Extra cells are folded into the last column joined by commas: with 3 columns,
                // {"a","b","c","d"} becomes {"a","b","c,d"}.
                while (list.Count > ItemDef.Columns.Length)
                {
                    string removed = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    list[list.Count - 1] += ("," + removed);
                }

                // Short rows are padded with empty strings.
                while (list.Count < ItemDef.Columns.Length)
                {
                    list.Add("");
                }
            }
        }

        /// <summary>
        /// changes e.g. epoch seconds into a date, add formatting etc.
        /// </summary>
        /// <param name="list"></param>
        private void UpdateRowItemsAccordingToColumnDataTypes(List<String> list)
        {
            // Cells are matched to columns by position, so the list must already be normalized to
            // the column count; columns without a Value definition are skipped.
            int index = 0;
            foreach (Column column in ItemDef.Columns)
            {
                if (column.Value != null)
                {
                    switch (column.Value.DataType)
                    {
                        case StringValueTypeDataType.SecondsSince1970:
                            string unixFormat = list[index];
                            int unixValue = 0;
                            // A cell that does not parse as an int is left unchanged.
                            if (int.TryParse(unixFormat, out unixValue))
                            {
                                // The seconds are added to 1970-01-01 with an unspecified DateTime
                                // kind, so no time zone conversion takes place; for example 86400
                                // gives 1970-01-02.
                                DateTime dt = new DateTime(1970, 1, 1);
                                dt = dt.AddSeconds(unixValue);
                                if (!string.IsNullOrEmpty(column.Value.Format))
                                {
                                    list[index] = dt.ToString(column.Value.Format, CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    list[index] = dt.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                            break;

                        // Double and Integer cells are reformatted only when a format is defined;
                        // without one, the original text is kept.
                        case StringValueTypeDataType.Double:
                            if (!string.IsNullOrEmpty(column.Value.Format))
                            {
                                string dbFormat = list[index];
                                double dbValue = 0.0;
                                // Parsing uses the invariant culture like the output, so a
                                // decimal point is read as such under any culture.
                                if (double.TryParse(dbFormat, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dbValue))
                                {
                                    // The defined format becomes the format part of the
                                    // placeholder; for example format F2 turns "3.14159" into
                                    // "3.14".
                                    list[index] = string.Format(CultureInfo.InvariantCulture, "{0:" + column.Value.Format + "}", dbValue);
                                }
                            }
                            break;

                        // Integer parsing here uses the current culture, unlike the invariant
                        // parsing of doubles above.
                        case StringValueTypeDataType.Integer:
                            if (!string.IsNullOrEmpty(column.Value.Format))
                            {
                                string intFormat = list[index];
                                int intValue = 0;
                                if (int.TryParse(intFormat, out intValue))
                                {
                                    list[index] = string.Format(CultureInfo.InvariantCulture, "{0:" + column.Value.Format + "}", intValue);
                                }
                            }
                            break;

                        default: break;
                    }
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Links a device signal ID to a DataSignal and an optional ASTM drift and noise calculator,
    /// and scales raw integer samples by Factor before they reach either of them.
    /// </summary>
    public struct DataAcquisitionSignal
    {
        public int SignalID;
        public DataSignal Signal;
        public double Factor;
        /// <summary>
        /// Zero means not set yet; SetDataInterval acts only while it is zero.
        /// </summary>
        private double dataInterval;
        public ASTMCalculator DriftNoiseObject;
        private DataResultValue noiseValue;
        private DataResultValue driftValue;
        /// <summary>
        /// Caches a successful variance check; a false result is checked again on the next
        /// calculator event.
        /// </summary>
        private bool isValidSignal;

        public DataAcquisitionSignal(int signalId, DataSignal signal, double factor, LCEnhanced test)
        {
            SignalID = signalId;
            Signal = signal;
            Factor = factor;
            dataInterval = 0;
            isValidSignal = false;

            // Reading TestXmlItem here makes sure the signal's XML item exists before data
            // arrives.
            string signalName = signal.TestXmlItem.NAME;

            //retrieve the noise and drift result value on the fly by combining the signal name with _Noise or _Drift
            noiseValue = test.PluginData.ResultValues.ContainsKey(signal.DefId + "_Noise") ? test.PluginData.ResultValues[signal.DefId + "_Noise"] : null;
            driftValue = test.PluginData.ResultValues.ContainsKey(signal.DefId + "_Drift") ? test.PluginData.ResultValues[signal.DefId + "_Drift"] : null;

            //only create a drift/noise object if its corresponding result value exists
            if (noiseValue != null || driftValue != null)
            {
                // The calculator exists only when at least one of the noise or drift result values
                // is defined, and each handler is attached only for a result value that exists.
                DriftNoiseObject = new ASTMCalculator();
                DriftNoiseObject.SignalName = signal.TestXmlItem.NAME;
                // Named and initialised before the handlers are attached and before any data is
                // added.
                DriftNoiseObject.InitRun();

                if (noiseValue != null) 
                    DriftNoiseObject.NewNoiseCalculation += NoiseValueReceived;
                if (driftValue != null)
                    DriftNoiseObject.NewDriftCalculation += DriftValueReceived;
            }
            else
                DriftNoiseObject = null;
        }

        /// <summary>
        /// Only the first call with a non-zero interval takes effect; later calls are ignored, and
        /// a call with zero leaves the interval unset so a later call can still set it.
        /// </summary>
        public void SetDataInterval(double dataInterval)
        {
            if (this.dataInterval == 0)
            {
                this.dataInterval = dataInterval;

                if (Signal != null)
                {
                    Signal.TestXmlItem.X_START = 0;
                    Signal.TestXmlItem.X_STARTSpecified = true;
                    if (Signal.ItemDef.X_Axis == null)
                        Signal.ItemDef.X_Axis = new Axis();
                    // The X axis starts at 0 and steps by the interval converted from seconds into
                    // the axis unit; if the definition has no axis, a default Axis is created
                    // first.
                    Signal.TestXmlItem.X_STEP = Signal.ItemDef.X_Axis.ConvertSecondsIntoUnit(dataInterval);
                    Signal.TestXmlItem.X_STEPSpecified = true;
                }

                // The calculator receives the interval in seconds, unconverted.
                if (DriftNoiseObject != null)
                    DriftNoiseObject.TimeInterval = dataInterval;
            }
        }

        /// <summary>
        /// Each raw count is multiplied by Factor; for example counts {1000, 2000} with factor
        /// 0.001 give {1.0, 2.0}, which go to both the signal and the calculator.
        /// </summary>
        public void AddYData(List<int> data)
        {
            double[] factoredData = new double[data.Count];

            for (int dataIndex = 0; dataIndex < data.Count; dataIndex++)
            {
                factoredData[dataIndex] = data[dataIndex] * Factor;
            }

            if (Signal != null) Signal.AddYValues(factoredData);
            if (DriftNoiseObject != null) DriftNoiseObject.AddData(factoredData);
        }

        public void SetFactor(double factor)
        {
            Factor = factor;
        }

        /// <summary>
        /// A noise result is written only when its result value exists and the signal's Y data has
        /// non-zero variance.
        /// </summary>
        private void NoiseValueReceived(double noiseValue)
        {
            if (this.noiseValue != null && IsValidSignal())
                this.noiseValue.Value = noiseValue;
        }

        private void DriftValueReceived(double driftValue)
        {
            if (this.driftValue != null && IsValidSignal())
                this.driftValue.Value = driftValue;
        }

        //Variance must be not zero to avoid Cauchy-Schwarz inequality break.
        //In case of variance = 0 mean is not calculated.
        private bool IsValidSignal()
        {
            if (!isValidSignal)
            {
                // Computes the variance of all Y values on the signal with the MathNet statistics
                // extension.
                double variance = this.Signal.YValues.Variance();
                // NaN or exactly zero marks the signal as invalid, for example a flat line of
                // identical values.
                isValidSignal = !double.IsNaN(variance) && variance != 0.0;
            }
            
            return isValidSignal;
        }
    }

    /// <summary>
    /// Links a device signal ID to a DataSignal that holds one spectrum, with a wavelength axis set
    /// from scan information and values scaled by Factor.
    /// </summary>
    public struct DataAcquisitionSpectrum
    {
        public int SignalID;
        public DataSignal Signal;
        public double Factor;
        private bool isEmpty;

        public DataAcquisitionSpectrum(int signalId, DataSignal signal, double factor, LCEnhanced test)
        {
            SignalID = signalId;
            Signal = signal;
            Factor = factor;
            isEmpty = true;
        }

        public bool IsEmpty
        {
            get
            {
                // Any Y data on the signal counts as not empty, even data that did not come
                // through AddYData.
                if (Signal != null && Signal.YValues != null)
                {
                    return false;
                }
                return isEmpty;
            }
        }

        public void SetDataInterval(LCScanDataInfo scanDataInfo)
        {
            // The axis is set only while the spectrum is still empty, so it is not changed once
            // data is present.
            if (IsEmpty && Signal != null)
            {
                //The X axis of the Spectrum (which is always nm) vs the Data information of Spectrum
                //expecting it always nm  MinWaveLengthStep in Analysis.cs
                Signal.TestXmlItem.X_START = (double)scanDataInfo.WavelengthFirst * 0.001; //nm (scan start wavelength)
                Signal.TestXmlItem.X_STARTSpecified = true;

                if (Signal.ItemDef.X_Axis == null)
                    Signal.ItemDef.X_Axis = new Axis();

                // A fluorescence step is used when the scan info carries any FLD points; otherwise
                // the general wavelength step applies. Both are multiplied by 0.001, as is the
                // start: 190000 gives 190.
                if (scanDataInfo.FLDDataPoints != null && scanDataInfo.FLDDataPoints.Count > 0)
                {
                    Signal.TestXmlItem.X_STEP = (double)scanDataInfo.FLDWavelengthStep * 0.001;
                }
                else
                {
                    Signal.TestXmlItem.X_STEP = (double)scanDataInfo.WavelengthStep * 0.001; //nm
                }

                Signal.TestXmlItem.X_STEPSpecified = true;
            }
        }

        /// <summary>
        /// Without a signal nothing is recorded and the spectrum stays empty.
        /// </summary>
        public void AddYData(List<int> data)
        {
            if (Signal != null)
            {
                double[] factoredData = new double[data.Count];

                for (int dataIndex = 0; dataIndex < data.Count; dataIndex++)
                {
                    factoredData[dataIndex] = data[dataIndex] * Factor;
                }

                Signal.AddYValues(factoredData);
                isEmpty = false;
            }
        }
    }

    /// <summary>
    /// Maps one field of a comma-separated reply to a device query onto a result value, scaled by
    /// Factor.
    /// </summary>
    public struct MonitorAcquisitionValue
    {
        public DataResultValue Value;
        private string ActualCommand;
        private int ActParameter;
        public double Factor;

        /// <summary>
        /// Trailing '?' characters are trimmed from the command, so "ABC?" is stored as "ABC".
        /// </summary>
        public MonitorAcquisitionValue(string actualCommand, int actualParameter, DataResultValue value, double factor, LCEnhanced test)
        {
            if (actualCommand == null) throw new ArgumentNullException(nameof(actualCommand));

            ActualCommand = actualCommand.TrimEnd('?');
            Value = value;
            Factor = factor;
            ActParameter = actualParameter;
        }

        public string GetActualCmd()
        {
            return ActualCommand;
        }

        /// <summary>
        /// The field at ActParameter must exist, since indexing past the split fields throws; an
        /// empty field leaves the value unchanged.
        /// </summary>
        public void SetValue(string actual)
        {
            if (actual == null) throw new ArgumentNullException(nameof(actual));

            string[] actualValues = actual.Split(',');

            if (!string.IsNullOrEmpty(actualValues[ActParameter]))
            {
                // Parsing uses NumberStyles.Any with en-US, so a decimal point is read the same
                // under any culture; for example "1,2.5,3" with parameter 1 and factor 2 gives
                // 5.0.
                if (double.TryParse(actualValues[ActParameter], NumberStyles.Any, new CultureInfo("en-US"), out double v))
                {
                    Value.Value = v * Factor;
                }
                else
                {
                    // When the field is not numeric, the whole reply text, not just the field, is
                    // stored as the string value.
                    Value.ValueStr = actual;
                }
            }
        }
    }

    /// <summary>
    /// Appends one scaled field of each comma-separated device reply as a new point on a
    /// DataSignal.
    /// </summary>
    public struct MonitorAcquisitionSignal
    {
        public DataSignal Signal;
        private string ActualCommand;
        private int ActParameter;
        public double Factor;
        private double dataInterval;

        public MonitorAcquisitionSignal(string actualCommand, int actualParameter, DataSignal signal, double factor, LCEnhanced test)
        {
            if (actualCommand == null) throw new ArgumentNullException(nameof(actualCommand));

            ActualCommand = actualCommand.TrimEnd('?');
            Signal = signal;
            Factor = factor;
            ActParameter = actualParameter;
            dataInterval = 0;
        }

        public string GetActualCmd()
        {
            return ActualCommand;
        }

        /// <summary>
        /// Only the first call with a non-zero interval takes effect; no default Axis is created
        /// here, so the signal definition must already have an X axis.
        /// </summary>
        public void SetDataInterval(double dataInterval)
        {
            if (this.dataInterval == 0)
            {
                this.dataInterval = dataInterval;

                if (Signal != null)
                {
                    Signal.TestXmlItem.X_START = 0;
                    Signal.TestXmlItem.X_STARTSpecified = true;
                    Signal.TestXmlItem.X_STEP = Signal.ItemDef.X_Axis.ConvertSecondsIntoUnit(dataInterval);
                    Signal.TestXmlItem.X_STEPSpecified = true;
                }
            }
        }

        public void AddYData(string actual)
        {
            if (actual == null) throw new ArgumentNullException(nameof(actual));

            string[] actualValues = actual.Split(',');
            if (!string.IsNullOrEmpty(actualValues[ActParameter]))
            {
                // A field that is empty or not numeric is skipped, so no point is added for that
                // reply.
                if (double.TryParse(actualValues[ActParameter], NumberStyles.Any, new CultureInfo("en-US"), out double v))
                {
                    v *= Factor;
                    if (Signal != null) Signal.AddYValue(v);
                }
            }
        }
    }

    /// <summary>
    /// Parses lists of comma-separated strings into arrays, optionally in reverse order and scaled
    /// by a factor.
    /// </summary>
    public static class Convert
    {
        /// <summary>
        /// Each overload fills in defaults (reverse false, position 0, factor 1, and a discarded
        /// integral) and ends in the six-argument version.
        /// </summary>
        public static double[] StringListToDoubleArray(List<string> stringList)
        {
            return StringListToDoubleArray(false, stringList);
        }

        public static double[] StringListToDoubleArray(List<string> stringList, double factor)
        {
            return StringListToDoubleArray(false, stringList, factor);
        }

        public static double[] StringListToDoubleArray(List<string> stringList, ref double integral)
        {
            return StringListToDoubleArray(false, stringList, ref integral);
        }

        public static double[] StringListToDoubleArray(List<string> stringList, double factor, ref double integral)
        {
            return StringListToDoubleArray(false, stringList, factor, ref integral);
        }

        public static double[] StringListToDoubleArray(bool reverse, List<string> stringList)
        {
            return StringListToDoubleArray(reverse, stringList, 1);
        }

        public static double[] StringListToDoubleArray(bool reverse, List<string> stringList, double factor)
        {
            double integral = 0;
            return StringListToDoubleArray(reverse, stringList, factor, ref integral);
        }

        public static double[] StringListToDoubleArray(bool reverse, List<string> stringList, ref double integral)
        {
            return StringListToDoubleArray(reverse, stringList, 1, ref integral);
        }

        public static double[] StringListToDoubleArray(bool reverse, List<string> stringList, double factor, ref double integral)
        {
            return StringListToDoubleArray(reverse, 0, stringList, factor, ref integral);
        }

        public static double[] StringListToDoubleArray(bool reverse, int position, List<string> stringList, double factor)
        {
            double integral = 0;
            return StringListToDoubleArray(reverse, position, stringList, factor, ref integral);
        }

        /// <summary>
        /// Takes field number position from each string, multiplies it by factor and sums the
        /// results into integral. For example {"1,a","2,b"} with position 0 and factor 10 gives
        /// {10, 20} with integral 30, or {20, 10} when reversed.
        /// </summary>
        public static double[] StringListToDoubleArray(bool reverse, int position, List<string> stringList, double factor, ref double integral)
        {
            double[] doubleArray = new double[stringList.Count];
            // The integral is reset, so the value a caller passes in is overwritten and not added
            // to.
            integral = 0;

            // In reverse, the first string fills the last slot and the index counts down.
            int index = reverse ? stringList.Count - 1 : 0;
            int step = reverse ? -1 : 1;
            foreach (string dataString in stringList)
            {
                string[] data = dataString.Split(',');
                try
                {
                    // Parsing uses the invariant culture, so the decimal separator is always a
                    // point; a missing field throws IndexOutOfRangeException, which is not caught
                    // here.
                    double convertedData = System.Convert.ToDouble(data[position], CultureInfo.InvariantCulture) * factor;
                    doubleArray[index] = convertedData;
                    integral += convertedData;
                    index += step;
                }
                catch (FormatException e)
                {
                    // Rethrows with the text that failed to parse, keeping the original exception
                    // as the inner one.
                    throw new FormatException("Input string was not in correct format. Expected a numeric value but got " + data[position], e);
                }
            }
            return doubleArray;
        }

        /// <summary>
        /// Returns one array per factor, each as long as the list; field k of every string is
        /// scaled by factors[k] into array k.
        /// </summary>
        public static double[][] StringListToDoubleArrays(bool reverse, List<string> stringList, double[] factors)
        {
            double[][] doubleArray = new double[factors.Length][];
            for (int column = 0; column < factors.Length; column++)
            {
                doubleArray[column] = new double[stringList.Count];
            }

            int index = reverse ? stringList.Count - 1 : 0;
            int step = reverse ? -1 : 1;
            foreach (string dataString in stringList)
            {
                string[] data = dataString.Split(',');
                int column = 0;
                // Each string must have no more fields than there are factors; fewer fields leave
                // zeros in the remaining arrays.
                foreach (string value in data)
                {
                    doubleArray[column][index] = System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * factors[column];
                    column++;
                }
                index += step;
            }
            return doubleArray;
        }

        /// <summary>
        /// Builds count values by repeated addition, so start 0, step 0.5 and count 4 give {0, 0.5,
        /// 1, 1.5}; rounding errors can build up over long runs.
        /// </summary>
        public static double[] NewEquidistantDoubleArray(double start, double step, int count)
        {
            double[] values = new double[count];
            double axisPosition = start;
            for (int index = 0; index < count; index++)
            {
                values[index] = axisPosition;
                axisPosition += step;
            }
            return values;
        }

        /// <summary>
        /// Splits each string into its fields, placing the rows in reverse order when asked.
        /// </summary>
        public static string[][] StringListToStringArrays(bool reverse, List<string> stringList)
        {
            string[][] stringArray = new string[stringList.Count][];

            int index = reverse ? stringList.Count - 1 : 0;
            foreach (string s in stringList)
            {
                stringArray[index] = s.Split(',');
                index += reverse ? -1 : 1;
            }

            return stringArray;
        }

        /// <summary>
        /// Takes one field per string, using an empty string where the position is out of range.
        /// </summary>
        public static string[] StringListToStringArray(bool reverse, int position, List<string> stringList, double factor)
        {
            string[] stringArray = new string[stringList.Count];

            int index = reverse ? stringList.Count - 1 : 0;
            foreach (string dataString in stringList)
            {
                string[] data = dataString.Split(',');
                if (position >= 0 && position < data.Length)
                {
                    string theData = data[position];
                    // With factor 1 the text is returned unchanged and is not parsed.
                    if (factor == 1)
                    {
                        stringArray[index] = theData;
                    }
                    else
                    {
                        // Otherwise the field is parsed and written back in the invariant culture;
                        // for example "2.5" with factor 2 becomes "5".
                        stringArray[index] = (double.Parse(theData, CultureInfo.InvariantCulture) * factor).ToString(CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    stringArray[index] = "";
                }
                index += reverse ? -1 : 1;
            }
            return stringArray;
        }
    }
}
