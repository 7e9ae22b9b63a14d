/*
 * Defines XML-serializable test data (TABLES, TABLE, TEST, TESTENVIRONMENT) and TESTRESULT, which
 * wraps one RESULT of a TEST and reports every change to registered IResultObserver objects.
 * Change notices travel upward: a ROW raises CellChanged to its TABLE, the TABLE re-raises it
 * along with RowAdded, TABLES re-raises both for every table it created, and TESTRESULT forwards
 * them, along with named-value, signal, limit and property changes, to each observer. TABLES and
 * its owning RESULT share the table array. Each Add builds a new array and writes it back to the
 * RESULT so that serialization sees the addition. TESTRESULT needs TEST.LIB set before
 * construction, and its single-argument constructor also needs a non-empty RESULTS array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Diagnostics;
using Agilent.LabDeviceToolkit.UIControls;

namespace Agilent.LabDeviceToolkit.Xml
{
    #region Generated definitions and extensions.

    /// <summary>
    /// A collection of TABLEs.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TABLES
    {
        /// <summary>
        /// The RESULT whose TABLES array this collection mirrors. Add writes each grown array back
        /// to it.
        /// </summary>
        private RESULT mResultParent;

        [global::System.Xml.Serialization.XmlElementAttribute("TABLE")]
        public TABLE[] TABLE;

        internal delegate void RowAddedEventHandler(TABLE table, ROW row);
        /// <summary>
        /// Raised when any table created by Add gets a new row. TESTRESULT subscribes to it.
        /// </summary>
        internal event TABLES.RowAddedEventHandler RowAdded;

        internal delegate void CellChangedEventHandler(TABLE table, ROW row, CELL cell);
        /// <summary>
        /// Raised when a cell changes in a row of any table created by Add.
        /// </summary>
        internal event TABLES.CellChangedEventHandler CellChanged;

        /// <summary>
        /// TABLES constructor.
        /// </summary>
        /// <param name="resultParent"></param>
        public TABLES(RESULT resultParent)
        {
            // Shares the parent's existing array. Tables already in it were not created by Add, so
            // their rows and cells raise nothing through this collection.
            mResultParent = resultParent;
            TABLE = mResultParent.TABLES;
        }

        /// <summary>
        /// Add a new TABLE element.
        /// </summary>
        /// <param name="tableName">The name/title of the table.</param>
        /// <param name="columnHeaders">A list of column headers.</param>
        /// <returns>A TABLE class object.</returns>
        public TABLE Add(string tableName, List<string> columnHeaders)
        {
            // Defaults to DISPLAYLEVEL.Advanced, not the All default that the TABLE constructor
            // sets.
            return Add(tableName, columnHeaders, DISPLAYLEVEL.Advanced);
        }

        /// <summary>
        /// Add a new TABLE element.
        /// </summary>
        /// <param name="tableName">The name/title of the table.</param>
        /// <param name="columnHeaders">A list of column headers.</param>
        /// <param name="displayLevel">The display level or visibility level of the table results in the Result Study.</param>
        /// <returns>A TABLE class object.</returns>
        public TABLE Add(string tableName, List<string> columnHeaders,
            DISPLAYLEVEL displayLevel)
        {
            TABLE tableEntry = null;

            // Grows the array by one slot per call by copying every old entry. Adding n tables
            // therefore copies about n²/2 references in total.
            if (TABLE == null)
            {
                TABLE = new TABLE[1];
            }
            else
            {
                TABLE[] oldTableArray = TABLE;
                TABLE = new TABLE[oldTableArray.Length + 1];
                // Math.Min always equals the old length here, since the new array is one element
                // longer.
                Array.Copy(oldTableArray, TABLE,
                    Math.Min(oldTableArray.Length, TABLE.Length));
            }

            tableEntry = new TABLE();
            tableEntry.DISPLAYLEVEL = displayLevel;
            // XmlSerializer writes DISPLAYLEVEL only when this flag is true. A table built by hand
            // with new TABLE() leaves the level out.
            tableEntry.DISPLAYLEVELSpecified = true;
            tableEntry.TABLETITLE = tableName;
            // Copies the header list. Later changes to columnHeaders do not affect the table. A
            // null list throws before the new slot is filled, which leaves a null entry at the end
            // of the array.
            tableEntry.COLUMNHEADERS = columnHeaders.ToArray();
            TABLE[TABLE.Length - 1] = tableEntry;
            // Writes the new array back so that the RESULT serializes the added table.
            mResultParent.TABLES = TABLE;

            // Subscribes this collection to the new table so that its events bubble up to
            // TESTRESULT.
            tableEntry.CellChanged += new TABLE.CellChangedEventHandler(OnCellChanged);
            tableEntry.RowAdded += new TABLE.RowAddedEventHandler(OnRowAdded);

            return tableEntry;
        }

        /// <summary>
        /// Retrieve one of the TABLE elements from the TABLES collection.
        /// </summary>
        /// <param name="index">An int representing the index into the collection.</param>
        /// <returns>A TABLE class object or null if the index is invalid.</returns>
        public TABLE this[int index]
        {
            // Only a null array yields null. An index outside the array throws
            // IndexOutOfRangeException.
            get
            {
                if (this.TABLE != null)
                {
                    return this.TABLE[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Retrieve one of the TABLE elements from the TABLES collection.
        /// </summary>
        /// <param name="tableName">The name/title of the table.</param>
        /// <returns>A TABLE class object or null if the name is not found.</returns>
        public TABLE this[string tableName]
        {
            get
            {
                if (this.TABLE != null)
                {
                    foreach (TABLE t in this.TABLE)
                    {
                        // Exact, case-sensitive comparison. With duplicate titles, the first table
                        // in array order wins.
                        if (t.TABLETITLE == tableName)
                        {
                            return t;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Relays a table's RowAdded to this collection's subscribers. The null check skips the
        /// call when nobody listens.
        /// </summary>
        private void OnRowAdded(TABLE table, ROW row)
        {
            if (this.RowAdded != null)
            {
                this.RowAdded(table, row);
            }
        }

        /// <summary>
        /// Relays a table's CellChanged unchanged, keeping the originating table, row and cell.
        /// </summary>
        private void OnCellChanged(TABLE table, ROW row, CELL cell)
        {
            if (this.CellChanged != null)
            {
                this.CellChanged(table, row, cell);
            }
        }
    }

    /// <summary>
    /// An individual TABLE.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TABLE
    {
        /// <summary>
        /// Serialized as an element, not as an attribute.
        /// </summary>
        public string TABLETITLE;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("COLUMNHEADER", IsNullable = false)]
        public string[] COLUMNHEADERS;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("ROW", IsNullable = false)]
        public ROW[] ROWS;

        public bool COMPLETETOSHOW;

        public DISPLAYLEVEL DISPLAYLEVEL;

        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DISPLAYLEVELSpecified;

        public string EXTENDED_INFO;

        public int MIN_VISIBILITY_LEVEL;

        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        public TABLE()
        {
            // Defaults used for tables built in code. XML deserialization overwrites them with
            // values from the document.
            COMPLETETOSHOW = false;
            DISPLAYLEVEL = DISPLAYLEVEL.All;
            MIN_VISIBILITY_LEVEL = 0;
        }

        /// <summary>
        /// Add a new ROW element.
        /// </summary>
        /// <returns>A ROW class object.</returns>
        public ROW AddRow()
        {
            ROW rowEntry = null;

            // Same append-by-copy growth as TABLES.Add. The new row always goes in the last slot.
            if (ROWS == null)
            {
                ROWS = new ROW[1];
            }
            else
            {
                ROW[] oldRowArray = ROWS;
                ROWS = new ROW[oldRowArray.Length + 1];
                Array.Copy(oldRowArray, ROWS,
                    Math.Min(oldRowArray.Length, ROWS.Length));
            }

            rowEntry = new ROW();
            // Rows keep the header count so that their cell count can be checked against it.
            rowEntry.ColumnHeaderCount = COLUMNHEADERS.Length;

             //set the cell values to ""
            rowEntry.SetCells(Enumerable.Range(0, COLUMNHEADERS.Length).Select(r => "").ToList());
            ROWS[ROWS.Length - 1] = rowEntry;

            // RowAdded fires after the row is stored, so handlers can already find it in ROWS.
            RowAdded?.Invoke(this, rowEntry);

            // Subscribed only after the initial SetCells, so anything the initial fill raises does
            // not reach this table's CellChanged.
            rowEntry.CellChanged += OnCellChanged;
            return rowEntry;
        }

        /// <summary>
        /// Add a new ROW element.
        /// </summary>
        /// <param name="cellValues">A string list containing the CELL values for the new row.</param>
        /// <returns>A ROW class object.</returns>
        public ROW AddRow(List<string> cellValues)
        {
            // The value count must match the header count exactly and be positive. With three
            // headers, two values throw. With no headers, every call throws.
            if (cellValues.Count == COLUMNHEADERS.Length && cellValues.Count > 0)
            {
                ROW rowEntry = null;

                if (ROWS == null)
                {
                    ROWS = new ROW[1];
                }
                else
                {
                    ROW[] oldRowArray = ROWS;
                    ROWS = new ROW[oldRowArray.Length + 1];
                    Array.Copy(oldRowArray, ROWS,
                        Math.Min(oldRowArray.Length, ROWS.Length));
                }

                rowEntry = new ROW();
                rowEntry.ColumnHeaderCount = COLUMNHEADERS.Length;
                // Unlike the parameterless overload, the caller's values become the initial cells.
                rowEntry.SetCells(cellValues);
                ROWS[ROWS.Length - 1] = rowEntry;

                RowAdded?.Invoke(this, rowEntry);

                // Subscribed after RowAdded, so cell changes made by RowAdded handlers are not
                // relayed.
                rowEntry.CellChanged += new ROW.CellChangedEventHandler(this.OnCellChanged);

                return rowEntry;
            }
            else
            {
                // Thrown before ROWS is touched, so a rejected call leaves the table unchanged.
                throw new
                    ArgumentOutOfRangeException(
                    Strings.ArgumentOutOfRangeExceptionCellValueCount);
            }
        }

        /// <summary>
        /// Set the TABLE element's MIN_VISIBILITY_LEVEL value.
        /// </summary>
        public int SET_MIN_VISIBILITY_LEVEL
        {
            // Write-only. Assigning the current value does nothing, so setting 0 on a fresh table
            // leaves the level unserialized.
            set
            {
                if (value != this.MIN_VISIBILITY_LEVEL)
                {
                    this.MIN_VISIBILITY_LEVEL = value;
                    // Marks the level for serialization once it has been changed from its previous
                    // value.
                    MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }

        internal delegate void RowAddedEventHandler(TABLE table, ROW row);
        /// <summary>
        /// Raised by both AddRow overloads. TABLES listens on tables it created.
        /// </summary>
        internal event RowAddedEventHandler RowAdded;

        internal delegate void CellChangedEventHandler(TABLE table, ROW row, CELL cell);
        internal event CellChangedEventHandler CellChanged;

        /// <summary>
        /// Adapts a row's two-argument event to the three-argument table event by adding this table
        /// as the source.
        /// </summary>
        private void OnCellChanged(ROW row, CELL cell)
        {
            if (CellChanged != null)
            {
                this.CellChanged(this, row, cell);
            }
        }
    }

    /// <summary>
    /// Individual TEST XML entry.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TEST : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Describes the library the test comes from. TESTRESULT.Initialize reads LIBNAME from it
        /// to locate resources.
        /// </summary>
        public LIB LIB;

        public AUTOMATION AUTOMATION;

        public HELPFILE HELPFILE;

        public TEST_SPECIFIC TEST_SPECIFIC;

        public DATAHANDLING DATAHANDLING;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("VALUE", IsNullable = false)]
        public VALUE[] VALUES;

        /// <summary>
        /// TESTRESULT creates this when it is null, so that it can subscribe to LimitAdded.
        /// </summary>
        public LIMITS LIMITS;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("ALIAS", IsNullable = false)]
        public ALIAS[] ALIASES;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("STEP", IsNullable = false)]
        public STEP[] PROCEDURE;

        public PRIVATEDATA PRIVATEDATA;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("RESULT", IsNullable = false)]
        public RESULT[] RESULTS;

        [global::System.Xml.Serialization.XmlAttributeAttribute(DataType = "ID")]
        public string ID;

        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;

        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME_LOCALIZED;

        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string DESCRIPTION;

        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string DESCRIPTION_LOCALIZED;

        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string APPROXIMATE_TIME;

        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string APPROXIMATE_TIME_LOCALIZED;

        /// <summary>
        /// Defaults apply only to tests built in code. Deserialized attributes replace them.
        /// </summary>
        public TEST()
        {
            DESCRIPTION = Strings.NoDescription;
            APPROXIMATE_TIME = Strings.NotDefined;
        }

        /// <summary>
        /// Prefers the localized text. It falls back when that text is null or empty.
        /// </summary>
        public string ApproximateTimeForLocalizedUI
        {
            get
            {
                if (string.IsNullOrEmpty(this.APPROXIMATE_TIME_LOCALIZED))
                {
                    return this.APPROXIMATE_TIME;
                }
                else
                {
                    return this.APPROXIMATE_TIME_LOCALIZED;
                }
            }
        }


        public string DescriptionForLocalizedUI
        {
            get
            {
                // Uses the localized description when it is non-empty, and otherwise the plain
                // one.
                string descriptionStr = !String.IsNullOrEmpty(this.DESCRIPTION_LOCALIZED) ?
                    this.DESCRIPTION_LOCALIZED : this.DESCRIPTION;

                // A test with both descriptions empty still shows the NoDescription text.
                if (String.IsNullOrEmpty(descriptionStr))
                {
                    descriptionStr = Strings.NoDescription;
                }

                return descriptionStr;
            }
        }

        public string NameForLocalizedUI
        {
            get
            {
                string nameStr;

                // Checks only for null, so an empty localized name is returned as is, unlike the
                // description and time fallbacks.
                if (this.NAME_LOCALIZED != null)
                {
                    nameStr = this.NAME_LOCALIZED;
                }
                else
                {
                    nameStr = this.NAME;
                }

                return nameStr;
            }
        }

        /// <summary>
        /// Updates the time label and notifies listeners only when it differs from the current
        /// value.
        /// </summary>
        public void SET_APPROXIMATE_TIME(string timeLabel)
        {
            if (this.APPROXIMATE_TIME != timeLabel)
            {
                this.APPROXIMATE_TIME = timeLabel;
                if (PropertyChanged != null)
                {
                    // The property name sent here must match the string that
                    // TESTRESULT.mTestXML_PropertyChanged tests for, or the change never reaches
                    // observers.
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("APPROXIMATE_TIME_SECONDS"));
                }
            }
        }

        /// <summary>
        /// Removes underscores and parses as an invariant integer. For example, "_12" gives 12. A
        /// null ID throws NullReferenceException, and other non-digit text throws FormatException.
        /// </summary>
        public int Id => Convert.ToInt32(ID.Replace("_", ""), System.Globalization.CultureInfo.InvariantCulture);

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// The environment in which a TEST was run.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TESTENVIRONMENT
    {
        public DateTime TIMESTAMP;

        public string SOFTWAREREVISION;

        public string HOSTNAME;

        public string OSVERSION;

        public string NTLOGIN;

        public string COMMENT;

        [global::System.Xml.Serialization.XmlArrayItemAttribute("CONNECTED_INSTRUMENT", IsNullable = false)]
        public CONNECTED_INSTRUMENT[] CONNECTED_INSTRUMENTS;

        public string USERNAME;

        public string USERREALNAME;

        public string USERPHONENUMBER;

        public string USEREMAIL;

        [global::System.Xml.Serialization.XmlElementAttribute(DataType = "language")]
        public string CULTURE;

        [global::System.Xml.Serialization.XmlElementAttribute(DataType = "language")]
        public string UICULTURE;

        [global::System.Xml.Serialization.XmlAttributeAttribute(DataType = "IDREF")]
        public string ID;

        public System.Globalization.CultureInfo Culture
        {
            get
            {
                // A null or empty name uses the thread's current culture.
                if (string.IsNullOrEmpty(CULTURE))
                {
                    return System.Globalization.CultureInfo.CurrentCulture;
                }

                // A new CultureInfo is built on every call. An unknown name throws
                // CultureNotFoundException.
                return new System.Globalization.CultureInfo(CULTURE);
            }
        }
        public System.Globalization.CultureInfo UICulture
        {
            get
            {
                // Same fallback rule as Culture, using the current UI culture.
                if (string.IsNullOrEmpty(UICULTURE))
                {
                    return System.Globalization.CultureInfo.CurrentUICulture;
                }

                return new System.Globalization.CultureInfo(UICULTURE);
            }
        }
    }

    #endregion

    /// <summary>
    /// A class that provides output test functions for Agilent Lab products to write their TEST results.
    /// </summary>
    ///
    public class TESTRESULT
    {
        /// <summary>
        /// A HashSet, so registering the same observer twice has no effect. Notification order is
        /// not defined. Observers must not register or unregister from inside a callback, because
        /// the set is being enumerated at that moment.
        /// </summary>
        private HashSet<IResultObserver> mResultObservers = new HashSet<IResultObserver>();
        /// <summary>
        /// Created on the first SET_PROGRESS call and then reused, so the RESULT keeps one PROGRESS
        /// object.
        /// </summary>
        private PROGRESS mProgress;
        /// <summary>
        /// The RESULT that every setter and every collection in this class writes to.
        /// </summary>
        private RESULT mCurrentResult;
        /// <summary>
        /// Stays null when no resource library is found. SetComment then does nothing.
        /// </summary>
        private System.Resources.ResourceManager mResourceManager;

        public TESTRESULT(TEST TestXML)
        {
            RESULT resultToUse = new RESULT();
            // Start and stop are both stamped with the construction time until the SET_STARTTIME
            // and SET_STOPTIME setters change them.
            resultToUse.TESTSTARTTIME = System.DateTime.Now;
            resultToUse.TESTSTOPTIME = System.DateTime.Now;
            resultToUse.TESTSTATUS = TESTSTATUS.NotSet;
            // Replaces the last RESULT in the test. RESULTS must be non-null and non-empty,
            // otherwise the indexing throws.
            TestXML.RESULTS[TestXML.RESULTS.Length - 1] = resultToUse;
            this.Initialize(TestXML, resultToUse);
        }
        public TESTRESULT(TEST TestXML, RESULT resultToUse)
        {
            this.Initialize(TestXML, resultToUse);
        }

        /// <summary>
        /// Binds this wrapper to the test and result, loads the library's resources, builds the
        /// four collections around the result, and wires every event to the observer fan-out.
        /// </summary>
        private void Initialize(TEST TestXML, RESULT resultToUse)
        {
            this.TestXML = TestXML;
            mCurrentResult = resultToUse;
            mResourceManager = null;

            // Initialize resource manager
            string dllPath = "";
            // LIBNAME may hold a relative subfolder. For example, "Libs\\A.dll" gives the
            // subfolder "Libs" and the file pattern "A.dll".
            string subdir = System.IO.Path.GetDirectoryName(TestXML.LIB.LIBNAME);
            string filename = System.IO.Path.GetFileName(TestXML.LIB.LIBNAME);
            // The first search is under the current directory plus the subfolder.
            this.FindFirstFile(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), subdir), filename, out dllPath);
            if (string.IsNullOrEmpty(dllPath))
            {
                // The second search is under the application startup folder plus the subfolder.
                this.FindFirstFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, subdir), filename, out dllPath);
            }
            if (string.IsNullOrEmpty(dllPath))
            {
                // The last search uses the whole LIBNAME as the pattern, starting at the startup
                // folder.
                this.FindFirstFile(System.Windows.Forms.Application.StartupPath, TestXML.LIB.LIBNAME, out dllPath);
            }
            if (!string.IsNullOrEmpty(dllPath))
            {
                this.mResourceManager = Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.GetResourceManager(dllPath, Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ResourceBaseNameDefault);
            }
            else
            {
                try
                {
                    // No file was found, so LIBNAME is passed as is. A failure is logged under the
                    // user's application-data log folder and leaves the resource manager null.
                    this.mResourceManager = Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.GetResourceManager(TestXML.LIB.LIBNAME, Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ResourceBaseNameDefault);
                }
                catch (Exception exc)
                {
                    DebugOperations.LogException(new System.IO.DirectoryInfo(System.Windows.Forms.Application.UserAppDataPath + System.IO.Path.DirectorySeparatorChar.ToString() + "log"), exc, "Tried to get resource manager for \"" + TestXML.LIB.LIBNAME + "\"");
                }
            }

            //Initialize class members
            mProgress = null;

            //Initialize collections
            this.NAMEDVALUES = new NAMEDVALUES(mCurrentResult);
            // Every collection receives the same current RESULT, so their additions land in that
            // result.
            this.TABLES = new TABLES(mCurrentResult);
            this.SIGNALS = new SIGNALS(mCurrentResult);
            this.SIGNALCOLLECTIONS = new SIGNALCOLLECTIONS(mCurrentResult);

            TEST xml = TestXML;
            if (xml.LIMITS == null)
            {
                // Guarantees that LIMITS exists before its event is subscribed.
                xml.LIMITS = new LIMITS();
            }

            TestXML.LIMITS.LimitAdded += new LIMITS.LimitAddedEventHandler(this.LimitAddedEventHandler);

            //attach collection events
            this.NAMEDVALUES.NamedValueAdded += new NAMEDVALUES.NamedValueAddedEventHandler(this.mNamedValues_NamedValueAdded);
            this.NAMEDVALUES.NamedValueChanged += new NAMEDVALUES.NamedValueChangedEventHandler(this.mNamedValues_NamedValueChanged);
            this.SIGNALS.GraphScaleChanged += new SIGNALS.GraphScaleChangedEventHandler(this.mSignals_GraphScaleChanged);
            this.SIGNALS.SignalChanged += new SIGNALS.SignalChangedEventHandler(this.mSignals_SignalChanged);
            this.SIGNALCOLLECTIONS.GraphScaleChanged += new SIGNALCOLLECTIONS.GraphScaleChangedEventHandler(this.mSignalCollections_GraphScaleChanged);
            this.SIGNALCOLLECTIONS.SignalAdded += new SIGNALCOLLECTIONS.SignalAddedEventHandler(this.mSignalCollections_SignalAdded);
            this.SIGNALCOLLECTIONS.SignalChanged += new SIGNALCOLLECTIONS.SignalChangedEventHandler(this.mSignalCollections_SignalChanged);
            this.SIGNALCOLLECTIONS.SignalCollectionAdded += new SIGNALCOLLECTIONS.SignalCollectionAddedEventHandler(this.mSignalCollections_SignalCollectionAdded);
            this.TABLES.CellChanged += new TABLES.CellChangedEventHandler(this.mTables_CellChanged);
            this.TABLES.RowAdded += new TABLES.RowAddedEventHandler(this.mTables_RowAdded);
            // Listens for SET_APPROXIMATE_TIME notifications from the test.
            TestXML.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.mTestXML_PropertyChanged);
        }

        /// <summary>
        /// Depth-first search. The top-level files of a folder win over any subfolder, and
        /// subfolders are tried in the order GetDirectories returns them. The result is an empty
        /// string when nothing matches.
        /// </summary>
        private void FindFirstFile(string path, string searchPattern, out string firstFileFound)
        {
            var files = new string[0];
            firstFileFound = "";
            try
            {
                if (!System.IO.Directory.Exists(path))
                {
                    // A missing folder ends the search with the empty result.
                    return;
                }
                files = System.IO.Directory.GetFiles(path, searchPattern, System.IO.SearchOption.TopDirectoryOnly);
            }
            catch { }
            if (files.Length > 0)
            {
                firstFileFound = files[0];
                return;
            }

            // This call is outside the try. At the top level its exceptions reach the caller,
            // while inside recursion the loop's catch absorbs them.
            var directories = System.IO.Directory.GetDirectories(path);
            foreach (var dir in directories)
            {
                try
                {
                    this.FindFirstFile(dir, searchPattern, out firstFileFound);
                    if (!string.IsNullOrEmpty(firstFileFound))
                    {
                        // Stops at the first subfolder that produced a match.
                        break;
                    }
                }
                catch { }
            }
        }

        public void RegisterResultObserver(IResultObserver observer)
        {
            // The observer starts receiving notices with the next change. Earlier changes are not
            // replayed.
            mResultObservers.Add(observer);
        }

        public void UnregisterResultObserver(IResultObserver observer)
        {
            mResultObservers.Remove(observer);
        }

        internal TEST TestXML { get; set; }

        /// <summary>
        /// Null-safe. Returns null when the test or its results are missing or empty.
        /// </summary>
        internal RESULT First()
        {
            return TestXML?.RESULTS?.FirstOrDefault();
        }

        internal RESULT Last()
        {
            return TestXML?.RESULTS?.LastOrDefault();
        }

        internal RESULT this[int index]
        {
            get
            {
                // Bounds-checked. Any index outside the array, or a missing array, gives null
                // instead of throwing.
                if (TestXML?.RESULTS != null && (index >= 0 && index < TestXML.RESULTS.Length))
                {
                    return TestXML.RESULTS[index];
                }
                else
                {
                    return null;
                }
            }
        }

        internal int Count()
        {
            var resultsValue = TestXML?.RESULTS?.Length;
            // Zero when the test or its results array is null.
            return resultsValue != null ? (int)resultsValue : 0;
        }

        public NAMEDVALUES NAMEDVALUES { get; private set; }
        public TABLES TABLES { get; private set; }
        public SIGNALS SIGNALS { get; private set; }
        public SIGNALCOLLECTIONS SIGNALCOLLECTIONS { get; private set; }

        /// <summary>
        /// Passes the added limit to each registered observer.
        /// </summary>
        private void LimitAddedEventHandler(object limit)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.LimitAdded(limit);
            }
        }

        /// <summary>
        /// Forwards named-value additions from the NAMEDVALUES collection to each observer.
        /// </summary>
        private void mNamedValues_NamedValueAdded(NAMEDVALUE namedValue)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.NamedValueAdded(namedValue);
            }
        }

        private void mNamedValues_NamedValueChanged(NAMEDVALUE namedValue)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.NamedValueChanged(namedValue);
            }
        }

        /// <summary>
        /// Write-only. Observers are notified only on a real change, with the new value first and
        /// the old value second.
        /// </summary>
        public string SET_COMMENT
        {
            set
            {
                if (mCurrentResult.COMMENT != value)
                {
                    string oldValue = null;
                    oldValue = mCurrentResult.COMMENT;
                    mCurrentResult.COMMENT = value;
                    foreach (var observer in mResultObservers)
                    {
                        observer.TestCommentChanged(value, oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Set the result comment using a format resource string.
        /// </summary>
        /// <param name="formatResourceID">The resource ID for the comment.</param>
        /// <param name="args">optional formatting string arguments</param>
        public void SetComment(string formatResourceID, params object[] args)
        {
            // Without a resource manager the comment request is ignored silently.
            if (this.mResourceManager == null)
            {
                return;
            }

            // Always formats with the en-US culture, whatever the UI culture is. A null args array
            // becomes an empty one.
            string comment = Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.LoadAndFormatString(formatResourceID, this.mResourceManager, System.Globalization.CultureInfo.GetCultureInfo("en-US"), args ?? new object[0]);
            this.SET_COMMENT = comment;
        }

        public int SET_ENVIRONMENTID
        {
            set
            {
                // Parses the stored ID as an invariant double to compare it with the integer. "3"
                // equals 3, so setting 3 again does nothing. A null or non-numeric stored ID
                // throws.
                if (double.Parse(mCurrentResult.ENVIRONMENTID, System.Globalization.CultureInfo.InvariantCulture) != value)
                {
                    string oldValue = null;
                    oldValue = mCurrentResult.ENVIRONMENTID.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // Stored back as invariant text, so 42 becomes "42".
                    mCurrentResult.ENVIRONMENTID = value.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    foreach (var observer in mResultObservers)
                    {
                        observer.TestEnvironmentIDChanged(
                            value.ToString(System.Globalization.CultureInfo.InvariantCulture), oldValue);
                    }
                }
            }
        }

        public DateTime SET_STARTTIME
        {
            set
            {
                // Only a real change updates the result and notifies observers.
                if (mCurrentResult.TESTSTARTTIME != value)
                {
                    DateTime oldValue = DateTime.MinValue;
                    oldValue = mCurrentResult.TESTSTARTTIME;
                    mCurrentResult.TESTSTARTTIME = value;
                    foreach (var observer in mResultObservers)
                    {
                        observer.TestStartTimeChanged(value, oldValue);
                    }
                }
            }
        }

        public DateTime SET_STOPTIME
        {
            set
            {
                // Same change-only rule as SET_STARTTIME, applied to the stop time.
                if (mCurrentResult.TESTSTOPTIME != value)
                {
                    DateTime oldValue = DateTime.MinValue;
                    oldValue = mCurrentResult.TESTSTOPTIME;
                    mCurrentResult.TESTSTOPTIME = value;
                    foreach (var observer in mResultObservers)
                    {
                        observer.TestStopTimeChanged(value, oldValue);
                    }
                }
            }
        }

        public TESTSTATUS SET_TESTSTATUS
        {
            get
            {
                // Unlike the other setters, this one also has a getter that mirrors the current
                // status.
                return mCurrentResult.TESTSTATUS;
            }

            set
            {
                // Observers receive the new status and then the old one.
                if (mCurrentResult.TESTSTATUS != value)
                {
                    TESTSTATUS oldValue = TESTSTATUS.NotSet;
                    oldValue = mCurrentResult.TESTSTATUS;
                    mCurrentResult.TESTSTATUS = value;
                    foreach (var observer in mResultObservers)
                    {
                        observer.TestStatusChanged(value, oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Always notifies, even when the values are unchanged. SET_PROGRESS(5, 10) stores min 0,
        /// max 10 and value 5.
        /// </summary>
        public void SET_PROGRESS(int value, int max, int min = 0)
        {
            if (mProgress == null)
            {
                mProgress = new PROGRESS();
                // Attached once. Later calls change this same object in place.
                mCurrentResult.PROGRESS = mProgress;
            }
            mProgress.PROGRESS_MAX = max;
            mProgress.PROGRESS_MIN = min;
            mProgress.PROGRESS_VALUE = value;
            foreach (var observer in mResultObservers)
            {
                observer.TestProgressChanged(mProgress);
            }
        }

        public void SET_CONFIGURATION_UNDER_TEST(string confDescription)
        {
            // Stored and broadcast on every call, with no change check.
            mCurrentResult.CONFIGURATION_UNDER_TEST = confDescription;
            foreach (var observer in mResultObservers)
            {
                observer.TestConfigurationChanged(confDescription);
            }
        }

        public void SET_CONFIGURATION_UNDER_TEST_USERFRIENDLY(string confDescriptionUserFriendly)
        {
            // Stored only. No observer is notified.
            mCurrentResult.CONFIGURATION_UNDER_TEST_USERFRIENDLY = confDescriptionUserFriendly;
        }

        /// <summary>
        /// Read-only views of the current result, matching the SET_ setters.
        /// </summary>
        public string COMMENT { get { return mCurrentResult.COMMENT; } }

        public DateTime STARTTIME { get { return mCurrentResult.TESTSTARTTIME; } }

        public DateTime STOPTIME { get { return mCurrentResult.TESTSTOPTIME; } }

        public string ENVIRONMENTID { get { return mCurrentResult.ENVIRONMENTID; } }

        public TESTSTATUS TESTSTATUS { get { return mCurrentResult.TESTSTATUS; } }

        #region TablesRef Events

        /// <summary>
        /// Relays a table cell change from TABLES to each observer.
        /// </summary>
        private void mTables_CellChanged(TABLE table, ROW row, CELL cell)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.TablesCellChanged(table, row, cell);
            }
        }

        private void mTables_RowAdded(TABLE table, ROW row)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.TablesRowAdded(table, row);
            }
        }

        #endregion

        #region SIGNALS Events

        /// <summary>
        /// Relays graph-scale changes of single signals to each observer.
        /// </summary>
        private void mSignals_GraphScaleChanged(SIGNAL signal)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.SignalGraphScaleChanged(signal);
            }
        }

        private void mSignals_SignalChanged(SIGNAL signal)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.SignalChanged(signal);
            }
        }

        #endregion

        #region SIGNALCOLLECTIONS Events

        /// <summary>
        /// Relays graph-scale changes of signal collections.
        /// </summary>
        private void mSignalCollections_GraphScaleChanged(SIGNALCOLLECTION signalColl)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.SignalCollectionsGraphScaleChanged(signalColl);
            }
        }

        private void mSignalCollections_SignalAdded(SIGNALCOLLECTION signalColl, SIGNAL signal)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.SignalCollectionSignalAdded(signalColl, signal);
            }
        }

        private void mSignalCollections_SignalChanged(SIGNALCOLLECTION signalColl, SIGNAL signal)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.SignalCollectionSignalChanged(signalColl, signal);
            }
        }

        private void mSignalCollections_SignalCollectionAdded(SIGNALCOLLECTION signalColl)
        {
            foreach (IResultObserver observer in mResultObservers)
            {
                observer.SignalCollectionAdded(signalColl);
            }
        }

        #endregion

        private void mTestXML_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to the name that TEST.SET_APPROXIMATE_TIME raises, and ignores other
            // property notices.
            if (e.PropertyName == "APPROXIMATE_TIME_SECONDS")
            {
                foreach (var observer in mResultObservers)
                {
                    // Sends the plain APPROXIMATE_TIME, not the localized UI text.
                    observer.TestApproximateTimeChanged(TestXML.APPROXIMATE_TIME);
                }
            }
        }
    }
}
