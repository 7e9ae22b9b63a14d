/*
 * Shows a test result's named values and their limits as rows of a read-only grid, and keeps them
 * current while a test runs. Initialize clears the view, may register it as observer of the live
 * results, and sends every stored named value through the same path as live add and change events.
 * Each value passes display-level and visibility checks, gets formatted text and a validity color,
 * and becomes a row of CellData objects in a DataTable bound to the grid. Gray rows for its range
 * and single-value limits follow it. CellFormatting applies each cell's own style, and Reset
 * unregisters the observer and empties the table.
 */
namespace Agilent.LabDeviceToolkit.Xml
{
    using System;

    using System.Xml.Serialization;


    using System.Xml.Schema;

    using System.ComponentModel;

    using System.Data;

    using System.Windows.Forms;

    using System.Drawing;

    using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
    
    public partial class UIXMLNamedValueView : UserControl, IResultObserver, INotifyPropertyChanged, ILdtVisualStyleSupport, IVisibilityAware
    {
        /// <summary>
        /// Backing field of HasDataToShow. Reset writes it directly and so bypasses the setter,
        /// which means a reset neither raises PropertyChanged nor changes Height.
        /// </summary>
        private bool mHasDataToShow;

        /// <summary>
        /// Test and result set of the current run. Only Initialize in run mode sets them, and Reset
        /// clears them, also unregistering this view from the results.
        /// </summary>
        private TEST mCurrentTestXML;
        private TESTRESULT mCurrentTestResults;

        /// <summary>
        /// Data source of the grid. Column 0 holds the name CellData, column 1 the value CellData,
        /// and column 2 a hidden tag that links limit rows to their NAMEDVALUE.
        /// </summary>
        private DataTable namedValueDT = new DataTable();

        /// <summary>
        /// Text colors for value cells: the first is used when ISVALID is true, the second when it
        /// is false, and the third when ISVALIDSpecified is false.
        /// </summary>
        private Color mNVGridCellValidColor = Color.Green;
        private Color mNVGridCellInvalidColor = Color.Red;
        private Color mNVGridCellValidSpecifiedColor = Color.Black;

        /// <summary>
        /// Write-only from outside; IsDisplayLevelSufficient only checks whether it equals
        /// DISPLAYLEVEL.Advanced.
        /// </summary>
        private DISPLAYLEVEL mDisplayMode;

        /// <summary>
        /// Minimum widths in pixels of the name and value columns, applied after each binding.
        /// </summary>
        private const int MinWidthColumn1 = 150;
        private const int MinWidthColumn2 = 75;

        private LdtVisualStyle mVisualStyle;

        public UIXMLNamedValueView()
        {
            InitializeComponent();
            // Adding the grid to components makes Dispose release it together with the context
            // menu, which was created in the same container.
            components.Add(gridNamedValues);

            Resize += UIXMLNamedValueView_Resize;

            //Add init of DataTable needed for NamedValues and Limits to use Virtual Windows list
            namedValueDT.Columns.Add(Strings.Name, typeof(CellData)).AllowDBNull = false;
            namedValueDT.Columns.Add(Strings.Value, typeof(CellData));
            namedValueDT.Columns.Add("Tag", typeof(object));
            // The grid generates its columns anew on each binding (Mono does so again when its
            // handle is created), so their setup is made after every binding.
            gridNamedValues.DataBindingComplete += gridNamedValues_DataBindingComplete;
            // The handler is subscribed before DataSource is set, so the very first binding
            // already gets the column setup.
            gridNamedValues.DataSource = namedValueDT;

            gridNamedValues.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            // Each cell's style is taken from its CellData while formatting; see
            // gridNamedValues_CellFormatting.
            gridNamedValues.CellFormatting += gridNamedValues_CellFormatting;
        }

        /// <summary>
        /// Column indexes follow the DataTable column order. The Tag column is hidden, and the
        /// value column takes the remaining width but never shrinks below its minimum.
        /// </summary>
        void gridNamedValues_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            gridNamedValues.Columns[0].MinimumWidth = MinWidthColumn1;
            gridNamedValues.Columns[1].MinimumWidth = MinWidthColumn2;
            gridNamedValues.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            gridNamedValues.Columns[2].Visible = false;
        }

        /// <summary>
        /// Replacing e.CellStyle with the CellData's own cloned style is what gives value cells
        /// their validity color and limit rows their gray text. Cells holding anything else keep
        /// the grid defaults.
        /// </summary>
        void gridNamedValues_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            //Convert item to CellData if possible
            if (e.Value is CellData)
            {
                //Get data from Cell
                CellData c = (CellData)e.Value;

                //set Cell color
                e.CellStyle = c.Style;
            }
        }

        /// <summary>
        /// Changes take effect only when the new value differs. True makes the control visible,
        /// false collapses it to zero height, and either change raises PropertyChanged. Within this
        /// class the setter is only called with true, when a value row becomes visible.
        /// </summary>
        public bool HasDataToShow
        {
            get { return mHasDataToShow; }
            private set
            {
                if (value != mHasDataToShow)
                {
                    mHasDataToShow = value;
                    if (value) Visible = true;
                    else Height = 0; //if there is no data, set height to 0 to avoid empty white spaces between control without text

                    if (PropertyChanged != null) PropertyChanged(this, null);
                }
            }
        }

        public DISPLAYLEVEL DisplayMode
        {
            set { mDisplayMode = value; }
        }

        public Color NVGridCellValidColor
        {
            get { return mNVGridCellValidColor; }
            set
            {
                mNVGridCellValidColor = value;
            }
        }

        public Color NVGridCellInvalidColor
        {
            get { return mNVGridCellInvalidColor; }
            set
            {
                mNVGridCellInvalidColor = value;
            }
        }

        public Color NVGridCellValidSpecifiedColor
        {
            get { return mNVGridCellValidSpecifiedColor; }
            set
            {
                mNVGridCellValidSpecifiedColor = value;
            }
        }

        /// <summary>
        /// Falls back only when localized is null. An empty localized string is returned as is,
        /// unlike the IsNullOrEmpty checks in processNamedValue.
        /// </summary>
        private string TakeLocalizedIfNotNull(string localized, String unlocalized)
        {
            if (localized != null) return localized;
            else return unlocalized;
        }        

        /// <summary>
        /// Reset runs first, so calling this again drops earlier rows and the earlier observer
        /// registration. With runMode false the view shows only the named values already in result
        /// and receives no later events. With runMode true it also registers with testResults, so
        /// added and changed values arrive while the test runs. A null result, or one without
        /// NAMEDVALUES, leaves the grid empty.
        /// </summary>
        internal void Initialize(TEST testXML, RESULT result, bool runMode, TESTRESULT testResults)
        {
            Reset();
            if (runMode)
            {
                mCurrentTestXML = testXML;

                mCurrentTestResults = testResults;
                if (mCurrentTestResults != null)
                    mCurrentTestResults.RegisterResultObserver(this);
            }

            if (result != null && result.NAMEDVALUES != null)
            {
                foreach (NAMEDVALUE namedValue in result.NAMEDVALUES)
                {
                    NamedValueAdded(namedValue);
                }
            }
        }

        /// <summary>
        /// Clears all rows, limit rows included. Unregistering happens only when Initialize stored
        /// a results object.
        /// </summary>
        public void Reset()
        {
            mHasDataToShow = false;
            namedValueDT.Clear();           

            mCurrentTestXML = null;
            if (mCurrentTestResults != null)
            {
                mCurrentTestResults.UnregisterResultObserver(this);
                mCurrentTestResults = null;
            }
        }

        /// <summary>
        /// Ignored; limit rows come only from AppendLimits, as part of their NAMEDVALUE.
        /// </summary>
        void IResultObserver.LimitAdded(object limit) { }

        /// <summary>
        /// Any level other than Advanced passes. Advanced passes only when DisplayMode is Advanced
        /// as well. Example: a value marked Advanced is skipped while DisplayMode holds any other
        /// level.
        /// </summary>
        private bool IsDisplayLevelSufficient(DISPLAYLEVEL level)
        {
            if (level != DISPLAYLEVEL.Advanced ||
                level == DISPLAYLEVEL.Advanced && mDisplayMode == DISPLAYLEVEL.Advanced)
                return true;

            return false;
        }

        /// <summary>
        /// Appends a new row pair for the value, plus its limit rows.
        /// </summary>
        public void NamedValueAdded(NAMEDVALUE namedValue)
        {
            processNamedValue(namedValue, false);
        }

        /// <summary>
        /// Replaces the value cells of rows found again by name, or by tag for limits; appends new
        /// rows when none match.
        /// </summary>
        public void NamedValueChanged(NAMEDVALUE namedValue)
        {
            processNamedValue(namedValue, true);
        }

        /// <summary>
        /// Shared path for added and changed values. It moves to the UI thread, filters the value,
        /// builds the name and value cells, colors the value, then writes the value row and its
        /// limit rows into the table. A value with a null NAME is dropped before anything else
        /// happens.
        /// </summary>
        private void processNamedValue(NAMEDVALUE namedValue, bool isUpdate)
        {
            if (namedValue.NAME == null)
                return;

            // The DataTable and grid must be touched on the UI thread, so calls from other threads
            // are re-sent synchronously through Invoke. If the control is disposed or has no
            // handle, the exception is swallowed and the value is lost.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<NAMEDVALUE, bool>(processNamedValue), namedValue, isUpdate);
                }
                catch (ObjectDisposedException)
                { }
                catch (InvalidOperationException)
                { }
                return;
            }

            // Held at true, so the value and range-limit texts include the unit.
            bool showUnitBehindValues = true;

            // Values above the display mode, or whose MIN_VISIBILITY_LEVEL exceeds
            // VisibilityLevel, produce no row at all. Example: MIN_VISIBILITY_LEVEL 2 with
            // VisibilityLevel 1 skips the value.
            if ((IsDisplayLevelSufficient(namedValue.DISPLAYLEVEL)) && (namedValue.MIN_VISIBILITY_LEVEL <= VisibilityLevel))
            {
                //Create new Rows for the DataGridView
                CellData cellDataName = new CellData(gridNamedValues.DefaultCellStyle);
                CellData cellDataValue = new CellData(gridNamedValues.DefaultCellStyle);

                // The localized name wins when non-empty. The chosen text is also the key used to
                // find the row again on a change.
                if (!String.IsNullOrEmpty(namedValue.NAME_LOCALIZED))
                    cellDataName.Data = namedValue.NAME_LOCALIZED;
                else
                    cellDataName.Data = namedValue.NAME;

                if (showUnitBehindValues)
                {
                    // Strings.ValueWithUnit gets the value as first argument and the unit as
                    // second, each preferring its localized form when non-empty, formatted with
                    // the current culture.
                    cellDataValue.Data = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit),
                        !String.IsNullOrEmpty(namedValue.NAMEDVALUE_VALUE_LOCALIZED) ? namedValue.NAMEDVALUE_VALUE_LOCALIZED : namedValue.NAMEDVALUE_VALUE,
                        !String.IsNullOrEmpty(namedValue.NAMEDVALUE_UNIT_LOCALIZED) ? namedValue.NAMEDVALUE_UNIT_LOCALIZED : namedValue.NAMEDVALUE_UNIT);
                }
                else
                {
                    cellDataValue.Data = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit),
                        !String.IsNullOrEmpty(namedValue.NAMEDVALUE_VALUE_LOCALIZED) ? namedValue.NAMEDVALUE_VALUE_LOCALIZED : namedValue.NAMEDVALUE_VALUE, "");

                }

                // Only values flagged SHOWTOUSER and COMPLETETOSHOW become visible; the display
                // and visibility checks repeat the outer condition.
                if (namedValue.SHOWTOUSER &&
                    namedValue.COMPLETETOSHOW &&
                    IsDisplayLevelSufficient(namedValue.DISPLAYLEVEL) &&
                    namedValue.MIN_VISIBILITY_LEVEL <= VisibilityLevel)
                {
                    if (namedValue.ISVALIDSpecified)
                    {
                        if (namedValue.ISVALID)
                        {
                            cellDataValue.Style.ForeColor = mNVGridCellValidColor;
                        }
                        else
                        {
                            cellDataValue.Style.ForeColor = mNVGridCellInvalidColor;
                        }
                    }
                    else
                    {
                        cellDataValue.Style.ForeColor = mNVGridCellValidSpecifiedColor;
                    }
                    cellDataName.Visible = true;
                    // The first visible value makes the whole control visible through
                    // HasDataToShow.
                    HasDataToShow = true;
                }
                else
                {
                    // A hidden name makes AddUpdateTable skip the value and also suppresses its
                    // limits below.
                    cellDataName.Visible = false;
                }

                AddUpdateTable(cellDataName, cellDataValue, isUpdate);

                //if value could not be added, do not show limits either
                if (cellDataName.Visible)
                    AppendLimits(namedValue, showUnitBehindValues, isUpdate);
            }
        }

        /// <summary>
        /// Live additions take the same path as the stored values in Initialize.
        /// </summary>
        void IResultObserver.NamedValueAdded(NAMEDVALUE namedValue)
        {
            NamedValueAdded(namedValue);
        }

        /// <summary>
        /// Writes one name/value row pair and returns true only when an existing row was updated in
        /// place. On an update, rows are searched in table order, and the first match gets the new
        /// value cell while its name cell and style stay. With no match, or when not updating, a
        /// new row is appended with the given tag. Example: a change of Temp replaces column 1 of
        /// the row whose name text is Temp.
        /// </summary>
        bool AddUpdateTable(CellData cellDataName, CellData cellDataValue, bool isUpdate, object tag = null)
        {
            // Value text wraps, so long values make the row taller, as AutoSizeRowsMode AllCells
            // allows.
            cellDataValue.Style.WrapMode = DataGridViewTriState.True;

            // An invisible name writes nothing, so on a change any existing row keeps its earlier
            // value.
            if (cellDataName.Visible)
            {
                if (isUpdate)
                {
                    if (tag != null) //match by tag
                    {
                        foreach (DataRow r in namedValueDT.Rows)
                        {
                            if (r[2] is DBNull)
                                continue;
                            // Tags are compared by reference (object ==), so a limit row matches
                            // only when the very same NAMEDVALUE instance comes back. All limits
                            // of one value carry the same tag, so the limit name text is compared
                            // as well to find the row of each limit.
                            if (r[2] == tag && (r[0] as CellData).Data.Equals(cellDataName.Data))
                            {
                                r[1] = cellDataValue;
                                return true;
                            }
                        }
                    }
                    else //match by name
                    {
                        // Name matching ignores the tag, so the first row with equal name text is
                        // taken, whether it belongs to a value or a limit.
                        foreach (DataRow r in namedValueDT.Rows)
                        {
                            if ((r[0] as CellData).Data.Equals(cellDataName.Data))
                            {
                                r[1] = cellDataValue;
                                return true;
                            }
                        }
                    }
                }

                // New rows always go to the end, so limit rows sit under their value only when
                // they are added right after it.
                DataRow newRow = namedValueDT.NewRow();
                newRow[0] = cellDataName;
                newRow[1] = cellDataValue;
                newRow[2] = tag;
                namedValueDT.Rows.Add(newRow);
            }

            return false;
        }
        

        /// <summary>
        /// Adds or updates one gray row for each range limit and each single-value limit of
        /// namedValue. Each row is tagged with namedValue, so a later change finds it by reference
        /// and name text. processNamedValue calls this only after it is already on the UI thread.
        /// </summary>
        private void AppendLimits(NAMEDVALUE namedValue, bool showUnitBehindValues, bool isUpdate)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new NAMEDVALUES.NamedValueAddedEventHandler(NamedValueAdded), namedValue, showUnitBehindValues);
                }
                catch (ObjectDisposedException)
                { }
                catch (InvalidOperationException)
                { }
            }
            else
            {
                // Uses the same display and visibility checks as the value; a NAMEDVALUE without
                // LIMITS adds nothing.
                if ((IsDisplayLevelSufficient(namedValue.DISPLAYLEVEL)) && (namedValue.MIN_VISIBILITY_LEVEL <= VisibilityLevel) && (namedValue.LIMITS != null))
                {
                    if (namedValue.LIMITS.LIMITRANGE != null)
                    {
                        foreach (LIMITRANGE limitRange in namedValue.LIMITS.LIMITRANGE)
                        {
                            //Create two new rows
                            CellData rangeCDName = new CellData(gridNamedValues.DefaultCellStyle);
                            CellData rangeCDValue = new CellData(gridNamedValues.DefaultCellStyle);
                            // Limit names are formatted through Strings.NamedValueLimitName with
                            // the UI culture, while the numbers use the current culture. The
                            // formatted name is the match key on update.
                            if (!String.IsNullOrEmpty(limitRange.NAME_LOCALIZED))
                                rangeCDName.Data = String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture, Strings.NamedValueLimitName, limitRange.NAME_LOCALIZED);
                            else
                                rangeCDName.Data = String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture, Strings.NamedValueLimitName, limitRange.NAME);

                            if (showUnitBehindValues)
                            {
                                // The range text receives the lower bound, the upper bound and the
                                // unlocalized NAMEDVALUE_UNIT.
                                rangeCDValue.Data = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.LimitRangeWithUnit),
                                limitRange.GetFormattedLowerValue(System.Threading.Thread.CurrentThread.CurrentCulture),
                                limitRange.GetFormattedUpperValue(System.Threading.Thread.CurrentThread.CurrentCulture),
                                namedValue.NAMEDVALUE_UNIT);
                            }
                            else
                            {
                                rangeCDValue.Data = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                    Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.LimitRangeWithUnit),
                                    limitRange.GetFormattedLowerValue(System.Threading.Thread.CurrentThread.CurrentCulture),
                                    limitRange.GetFormattedUpperValue(System.Threading.Thread.CurrentThread.CurrentCulture), "");
                            }

                            // Gray is set on the styles cloned by CellData, so the grid's default
                            // style stays unchanged.
                            rangeCDName.Style.ForeColor = Color.Gray;
                            rangeCDValue.Style.ForeColor = Color.Gray;

                            AddUpdateTable(rangeCDName, rangeCDValue, isUpdate, namedValue);

                        }
                    }
                    //Add single value limits
                    if (namedValue.LIMITS.LIMITVALUE != null)
                    {
                        foreach (LIMITVALUE limitValue in namedValue.LIMITS.LIMITVALUE)
                        {
                            //Create two new rows
                            CellData valueCDName = new CellData(gridNamedValues.DefaultCellStyle);
                            CellData valueCDValue = new CellData(gridNamedValues.DefaultCellStyle);
                            if (!String.IsNullOrEmpty(limitValue.NAME_LOCALIZED))
                                valueCDName.Data = String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture, Strings.NamedValueLimitName, limitValue.NAME_LOCALIZED);
                            else
                                valueCDName.Data = String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture, Strings.NamedValueLimitName, limitValue.NAME);
                            // Single-value limits always carry the unit; showUnitBehindValues is
                            // not consulted here.
                            valueCDValue.Data = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit),
                                limitValue.GetFormattedValue(System.Threading.Thread.CurrentThread.CurrentCulture),
                                namedValue.NAMEDVALUE_UNIT);

                            valueCDName.Style.ForeColor = Color.Gray;
                            valueCDValue.Style.ForeColor = Color.Gray;


                            AddUpdateTable(valueCDName, valueCDValue, isUpdate, namedValue);

                        }
                    }
                }
            }
        }


        #region IResultObserver Members

        /// <summary>
        /// Always 0 for this view.
        /// </summary>
        public int PreferedWidth
        {
            get { return 0; }
        }

        #endregion

        #region IVisibilityAware Members

        /// <summary>
        /// Compared with each value's MIN_VISIBILITY_LEVEL. A new value affects only values
        /// processed afterwards; existing rows stay as they are.
        /// </summary>
        public int VisibilityLevel {get; set; }

        #endregion

        #region IResultObserver Members

        /// <summary>
        /// Live changes take the update path, which replaces value cells of rows found by name or
        /// tag.
        /// </summary>
        void IResultObserver.NamedValueChanged(NAMEDVALUE namedValue)
        {
            NamedValueChanged(namedValue);
        }

        #endregion

        #region IResultObserver Members

        /// <summary>
        /// Among the observer events only named-value additions and changes alter this view; this
        /// handler and the other test and signal handlers do nothing.
        /// </summary>
        public void TestCommentChanged(string newComment, string oldComment)
        {
        }

        void IResultObserver.TestCommentChanged(string newComment, string oldComment)
        {
            TestCommentChanged(newComment, oldComment);
        }

        #endregion

        #region IResultObserver Members

        public void TestEnvironmentIDChanged(string newID, string oldID)
        {
        }

        void IResultObserver.TestEnvironmentIDChanged(string newID, string oldID)
        {
            TestEnvironmentIDChanged(newID, oldID);
        }

        #endregion

        #region IResultObserver Members

        public void TestProgressChanged(PROGRESS progress)
        {
        }

        void IResultObserver.TestProgressChanged(PROGRESS progress)
        {
            TestProgressChanged(progress);
        }

        #endregion

        #region IResultObserver Members

        public void TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
        }

        void IResultObserver.TestStartTimeChanged(DateTime newTime, DateTime oldTime)
        {
            TestStartTimeChanged(newTime, oldTime);
        }

        #endregion

        #region IResultObserver Members

        public void TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
        }

        void IResultObserver.TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState)
        {
            TestStatusChanged(newState, oldState);
        }

        #endregion

        #region IResultObserver Members

        public void TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
        }

        void IResultObserver.TestStopTimeChanged(DateTime newTime, DateTime oldTime)
        {
            TestStopTimeChanged(newTime, oldTime);
        }

        #endregion

        #region IResultObserver Members
        public void SignalChanged(SIGNAL signal)
        {
        }

        void IResultObserver.SignalChanged(SIGNAL signal)
        {
            SignalChanged(signal);
        }

        #endregion

        #region IResultObserver Members

        public void SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
        }

        void IResultObserver.SignalCollectionAdded(SIGNALCOLLECTION sigColl)
        {
            SignalCollectionAdded(sigColl);
        }

        #endregion

        #region IResultObserver Members

        public void SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
        }

        void IResultObserver.SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            SignalCollectionSignalAdded(sigColl, signal);
        }

        #endregion

        #region IResultObserver Members

        public void TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
        }

        void IResultObserver.TablesCellChanged(TABLE table, ROW row, CELL cell)
        {
            TablesCellChanged(table, row, cell);
        }

        #endregion

        #region IResultObserver Members

        public void TablesRowAdded(TABLE table, ROW row)
        {
        }

        void IResultObserver.TablesRowAdded(TABLE table, ROW row)
        {
            TablesRowAdded(table, row);
        }

        #endregion

        #region IResultObserver Members

        public void TestConfigurationChanged(string confDescription)
        {
        }

        void IResultObserver.TestConfigurationChanged(string confDescription)
        {
            TestConfigurationChanged(confDescription);
        }

        #endregion

        #region IResultObserver Members

        public void TestApproximateTimeChanged(string newTimeLabel)
        {
        }

        void IResultObserver.TestApproximateTimeChanged(string newTimeLabel)
        {
            TestApproximateTimeChanged(newTimeLabel);
        }

        #endregion

        #region IResultObserver Members


        public void SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
        }

        void IResultObserver.SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal)
        {
            SignalCollectionSignalChanged(sigColl, signal);
        }

        #endregion

        #region IResultObserver Members


        public void SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
        }

        void IResultObserver.SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl)
        {
            SignalCollectionsGraphScaleChanged(sigColl);
        }

        #endregion

        #region IResultObserver Members

        public void SignalGraphScaleChanged(SIGNAL signal)
        {
        }

        void IResultObserver.SignalGraphScaleChanged(SIGNAL signal)
        {
            SignalGraphScaleChanged(signal);
        }

        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised by HasDataToShow with null event arguments, so handlers receive no property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion




        private void UIXMLNamedValueView_Resize(object sender, EventArgs e)
        {
        }
        
        #region grid eevents
        private void gridNamedValues_MouseClick(object sender, MouseEventArgs e)
        {
        }

        #endregion




        #region ILdtVisualStyleSupport Members

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
        }

        #endregion

        /// <summary>
        /// One table cell: display text, a style of its own, and a visibility flag that
        /// AddUpdateTable checks on the name cell.
        /// </summary>
        private class CellData
        {
            public CellData(DataGridViewCellStyle basicStyle)
            {
                Visible = true;
                // The clone lets each cell change its colors without altering the shared grid
                // style passed in.
                Style = basicStyle.Clone();
            }

            public string Data { get; set; }

            public DataGridViewCellStyle Style { get; set; }

            public bool Visible { get; set; }

            /// <summary>
            /// Returns Data, giving the grid the cell's text.
            /// </summary>
            public override string ToString()
            {
                return Data;
            }
        }
    }
}
