namespace Agilent.LabDeviceToolkit.Xml {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Xml.Serialization;

    // The classes of the test-set schema (LabDeviceToolkit_TestSet.xsd) that the files beside this one
    // do not hold: results, named values, limits, tables, instruments, automation settings and enums.

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class RESULT : INotifyPropertyChanged {

        public TESTSTATUS TESTSTATUS;

        public DateTime TESTSTARTTIME;

        public DateTime TESTSTOPTIME;

        public string COMMENT;

        public string CONFIGURATION_UNDER_TEST;

        public string CONFIGURATION_UNDER_TEST_USERFRIENDLY;

        public string ENVIRONMENTID;

        public string ABORT_REASON;

        public string ABORT_REASON_LOCALIZED;

        public int ABORT_REASON_CODE;

        [XmlArrayItemAttribute("NAMEDVALUE", IsNullable=false)]
        public NAMEDVALUE[] NAMEDVALUES;

        [XmlArrayItemAttribute("SIGNAL", IsNullable=false)]
        public SIGNAL[] SIGNALS;

        [XmlArrayItemAttribute("SIGNALCOLLECTION", IsNullable=false)]
        public SIGNALCOLLECTION[] SIGNALCOLLECTIONS;

        [XmlArrayItemAttribute("TABLE", IsNullable=false)]
        public TABLE[] TABLES;

        [XmlArrayItemAttribute("STEP", IsNullable=false)]
        public STEP[] PROCEDURE;

        public PROGRESS PROGRESS;

        private PREFERRED_PAGE mPreferredPage;

        /// <summary>
        /// The result-view page a test wants shown first; setting it raises PropertyChanged.
        /// </summary>
        public PREFERRED_PAGE PREFERRED_PAGE {
            get { return mPreferredPage; }
            set {
                mPreferredPage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PREFERRED_PAGE"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <remarks/>
    public enum PREFERRED_PAGE {
        General,
        Limits,
        Signals,
        Tables,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PROGRESS {

        public int PROGRESS_MIN;

        public int PROGRESS_MAX;

        public int PROGRESS_VALUE;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class X_AXISLENGTH {

        public double AXISMIN;

        public double AXISMAX;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class Y_AXISLENGTH {

        public double AXISMIN;

        public double AXISMAX;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class NAMEDVALUE {

        public string NAME;

        public string NAME_LOCALIZED;

        public string NAMEDVALUE_VALUE;

        public string NAMEDVALUE_VALUE_LOCALIZED;

        public string NAMEDVALUE_UNIT;

        public string NAMEDVALUE_UNIT_LOCALIZED;

        public bool ISVALID;

        [XmlIgnoreAttribute()]
        public bool ISVALIDSpecified;

        public LIMITS LIMITS;

        [XmlElementAttribute(DataType="integer")]
        public string RESULTGROUPID;

        public DISPLAYLEVEL DISPLAYLEVEL = DISPLAYLEVEL.All;

        [XmlIgnoreAttribute()]
        public bool DISPLAYLEVELSpecified;

        [DefaultValueAttribute(true)]
        public bool SHOWTOUSER = true;

        [DefaultValueAttribute(true)]
        public bool COMPLETETOSHOW = true;

        public string EXTENDED_INFO;

        public int MIN_VISIBILITY_LEVEL;

        [XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        internal delegate void ValueChangedEventHandler(NAMEDVALUE namedValue);

        internal event ValueChangedEventHandler ValueChanged;

        public string SET_NAME {
            set {
                this.NAME = value;
                OnValueChanged();
            }
        }

        public string SET_VALUE {
            set {
                this.NAMEDVALUE_VALUE = value;
                OnValueChanged();
            }
        }

        public string SET_UNIT {
            set {
                this.NAMEDVALUE_UNIT = value;
                OnValueChanged();
            }
        }

        public bool SET_ISVALID {
            set {
                this.ISVALID = value;
                this.ISVALIDSpecified = true;
                OnValueChanged();
            }
        }

        public DISPLAYLEVEL SET_DISPLAYLEVEL {
            set {
                this.DISPLAYLEVEL = value;
                this.DISPLAYLEVELSpecified = true;
                OnValueChanged();
            }
        }

        public int SET_MIN_VISIBILITY_LEVEL {
            set {
                if (value != this.MIN_VISIBILITY_LEVEL) {
                    this.MIN_VISIBILITY_LEVEL = value;
                    this.MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }

        /// <summary>
        /// Valid or Invalid sets ISVALID; VAL_OFF leaves the value without a validity.
        /// </summary>
        [XmlIgnoreAttribute()]
        public NAMEDVALUES.NAMEDVALUE_VALIDSTATE ValidState {
            get {
                if (!this.ISVALIDSpecified)
                    return NAMEDVALUES.NAMEDVALUE_VALIDSTATE.VAL_OFF;
                return this.ISVALID ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            }
            set {
                this.ISVALIDSpecified = value != NAMEDVALUES.NAMEDVALUE_VALIDSTATE.VAL_OFF;
                this.ISVALID = value == NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid;
                OnValueChanged();
            }
        }

        /// <summary>
        /// Marks the value as complete, so that result views show it.
        /// </summary>
        public void Show() {
            this.COMPLETETOSHOW = true;
            OnValueChanged();
        }

        /// <summary>
        /// Sets the value from a number, written with the invariant culture in the given format.
        /// </summary>
        public void SetValueNumeric(double value, string format) {
            this.SET_VALUE = value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds a LIMITVALUE, LIMITRANGE or LIMITRELATIVE to the limits of this value.
        /// </summary>
        public void ADD_LIMIT(object limit) {
            if (this.LIMITS == null)
                this.LIMITS = new LIMITS();
            this.LIMITS.Add(limit);
            OnValueChanged();
        }

        /// <summary>
        /// Adds the limit, replacing one of the same kind and name.
        /// </summary>
        public void Replace_Limit(object limit) {
            if (this.LIMITS != null)
                this.LIMITS.Remove(limit);
            ADD_LIMIT(limit);
        }

        private void OnValueChanged() {
            ValueChanged?.Invoke(this);
        }
    }

    /// <summary>
    /// The NAMEDVALUEs of a RESULT; like SIGNALS it shares the result's array and writes it back on add.
    /// </summary>
    public class NAMEDVALUES {

        public enum NAMEDVALUE_VALIDSTATE {
            Valid,
            Invalid,
            VAL_OFF,
        }

        internal delegate void NamedValueAddedEventHandler(NAMEDVALUE namedValue);

        internal delegate void NamedValueChangedEventHandler(NAMEDVALUE namedValue);

        internal event NamedValueAddedEventHandler NamedValueAdded;

        internal event NamedValueChangedEventHandler NamedValueChanged;

        private RESULT mResultParent;

        public NAMEDVALUE[] NAMEDVALUE;

        public NAMEDVALUES(RESULT resultParent) {
            mResultParent = resultParent;
            this.NAMEDVALUE = mResultParent.NAMEDVALUES;
            if (this.NAMEDVALUE != null) {
                foreach (NAMEDVALUE value in this.NAMEDVALUE)
                    value.ValueChanged += OnValueChanged;
            }
        }

        public NAMEDVALUE Add() {
            return Add(new NAMEDVALUE());
        }

        public NAMEDVALUE Add(string name, string value, string unit) {
            NAMEDVALUE namedValue = new NAMEDVALUE();
            namedValue.NAME = name;
            namedValue.NAMEDVALUE_VALUE = value;
            namedValue.NAMEDVALUE_UNIT = unit;
            return Add(namedValue);
        }

        public NAMEDVALUE Add(string name, string value, string unit, bool isValid, bool completeToShow = true) {
            NAMEDVALUE namedValue = new NAMEDVALUE();
            namedValue.COMPLETETOSHOW = completeToShow;
            namedValue.NAME = name;
            namedValue.NAMEDVALUE_VALUE = value;
            namedValue.NAMEDVALUE_UNIT = unit;
            namedValue.ISVALID = isValid;
            namedValue.ISVALIDSpecified = true;
            return Add(namedValue);
        }

        public NAMEDVALUE Add(string name, string value, string unit, DISPLAYLEVEL displayLevel) {
            NAMEDVALUE namedValue = new NAMEDVALUE();
            namedValue.NAME = name;
            namedValue.NAMEDVALUE_VALUE = value;
            namedValue.NAMEDVALUE_UNIT = unit;
            namedValue.DISPLAYLEVEL = displayLevel;
            namedValue.DISPLAYLEVELSpecified = true;
            return Add(namedValue);
        }

        public NAMEDVALUE Add(string name, string value, string unit, DISPLAYLEVEL displayLevel, bool showToUser) {
            NAMEDVALUE namedValue = Add(name, value, unit, displayLevel);
            namedValue.SHOWTOUSER = showToUser;
            return namedValue;
        }

        /// <summary>
        /// Puts a value with these names and texts in place of the one with the same NAME, or adds it.
        /// </summary>
        public NAMEDVALUE Replace(string name, string nameLocalized, string value, string valueLocalized) {
            NAMEDVALUE namedValue = new NAMEDVALUE();
            namedValue.NAME = name;
            namedValue.NAME_LOCALIZED = nameLocalized;
            namedValue.NAMEDVALUE_VALUE = value;
            namedValue.NAMEDVALUE_VALUE_LOCALIZED = valueLocalized;
            return Replace(namedValue);
        }

        /// <summary>
        /// As Replace with name and value, and the unit, the valid state, the display level, whether
        /// the value is shown and its minimum visibility level.
        /// </summary>
        public NAMEDVALUE Replace(string name, string nameLocalized, string value, string valueLocalized, string unit, string unitLocalized,
            NAMEDVALUE_VALIDSTATE validState, DISPLAYLEVEL displayLevel, bool showToUser, int minVisibilityLevel) {
            NAMEDVALUE namedValue = new NAMEDVALUE();
            namedValue.NAME = name;
            namedValue.NAME_LOCALIZED = nameLocalized;
            namedValue.NAMEDVALUE_VALUE = value;
            namedValue.NAMEDVALUE_VALUE_LOCALIZED = valueLocalized;
            namedValue.NAMEDVALUE_UNIT = unit;
            namedValue.NAMEDVALUE_UNIT_LOCALIZED = unitLocalized;
            namedValue.ValidState = validState;
            namedValue.SET_DISPLAYLEVEL = displayLevel;
            namedValue.SHOWTOUSER = showToUser;
            namedValue.SET_MIN_VISIBILITY_LEVEL = minVisibilityLevel;
            return Replace(namedValue);
        }

        private NAMEDVALUE Add(NAMEDVALUE namedValue) {
            if (this.NAMEDVALUE == null) {
                this.NAMEDVALUE = new NAMEDVALUE[1];
            } else {
                NAMEDVALUE[] newValues = new NAMEDVALUE[this.NAMEDVALUE.Length + 1];
                Array.Copy(this.NAMEDVALUE, newValues, this.NAMEDVALUE.Length);
                this.NAMEDVALUE = newValues;
            }
            this.NAMEDVALUE[this.NAMEDVALUE.Length - 1] = namedValue;
            mResultParent.NAMEDVALUES = this.NAMEDVALUE;

            namedValue.ValueChanged += OnValueChanged;
            NamedValueAdded?.Invoke(namedValue);
            return namedValue;
        }

        /// <summary>
        /// Puts the value in place of the one with the same NAME, or adds it when there is none.
        /// </summary>
        public NAMEDVALUE Replace(NAMEDVALUE namedValue) {
            if (this.NAMEDVALUE != null) {
                for (int i = 0; i < this.NAMEDVALUE.Length; i++) {
                    if (this.NAMEDVALUE[i].NAME == namedValue.NAME) {
                        this.NAMEDVALUE[i].ValueChanged -= OnValueChanged;
                        this.NAMEDVALUE[i] = namedValue;
                        namedValue.ValueChanged += OnValueChanged;
                        OnValueChanged(namedValue);
                        return namedValue;
                    }
                }
            }
            return Add(namedValue);
        }

        public int Count() {
            return this.NAMEDVALUE == null ? 0 : this.NAMEDVALUE.Length;
        }

        public NAMEDVALUE this[int index] {
            get { return this.NAMEDVALUE != null ? this.NAMEDVALUE[index] : null; }
        }

        public NAMEDVALUE this[string name] {
            get {
                if (this.NAMEDVALUE != null) {
                    foreach (NAMEDVALUE value in this.NAMEDVALUE) {
                        if (value.NAME == name)
                            return value;
                    }
                }
                return null;
            }
        }

        private void OnValueChanged(NAMEDVALUE namedValue) {
            NamedValueChanged?.Invoke(namedValue);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LIMITS {

        [XmlElementAttribute("LIMITVALUE")]
        public LIMITVALUE[] LIMITVALUE;

        [XmlElementAttribute("LIMITRANGE")]
        public LIMITRANGE[] LIMITRANGE;

        [XmlElementAttribute("LIMITRELATIVE")]
        public LIMITRELATIVE[] LIMITRELATIVE;

        public delegate void LimitAddedEventHandler(object limit);

        public event LimitAddedEventHandler LimitAdded;

        /// <summary>
        /// Adds a LIMITVALUE, LIMITRANGE or LIMITRELATIVE and tells the observers; returns the limit.
        /// </summary>
        public T Add<T>(T limit) {
            if (limit is LIMITVALUE)
                LIMITVALUE = Append(LIMITVALUE, (LIMITVALUE)(object)limit);
            else if (limit is LIMITRANGE)
                LIMITRANGE = Append(LIMITRANGE, (LIMITRANGE)(object)limit);
            else if (limit is LIMITRELATIVE)
                LIMITRELATIVE = Append(LIMITRELATIVE, (LIMITRELATIVE)(object)limit);
            else
                throw new ArgumentException(limit == null ? "null" : limit.GetType().Name, "limit");

            LimitAdded?.Invoke(limit);
            return limit;
        }

        internal void Remove(object limit) {
            if (limit is LIMITVALUE)
                LIMITVALUE = Without(LIMITVALUE, l => l.NAME == ((LIMITVALUE)limit).NAME);
            else if (limit is LIMITRANGE)
                LIMITRANGE = Without(LIMITRANGE, l => l.NAME == ((LIMITRANGE)limit).NAME);
            else if (limit is LIMITRELATIVE)
                LIMITRELATIVE = Without(LIMITRELATIVE, l => l.NAME == ((LIMITRELATIVE)limit).NAME);
        }

        /// <summary>
        /// The LIMITRANGE with this NAME; KeyNotFoundException when there is none.
        /// </summary>
        public LIMITRANGE GetLimitRange(string name) {
            return Find(LIMITRANGE, l => l.NAME == name, name);
        }

        /// <summary>
        /// The LIMITVALUE with this NAME; KeyNotFoundException when there is none.
        /// </summary>
        public object this[string name] { get { return (object)Array.Find(LIMITVALUE ?? new LIMITVALUE[0], l => l.NAME == name) ?? (object)Array.Find(LIMITRANGE ?? new LIMITRANGE[0], l => l.NAME == name) ?? Array.Find(LIMITRELATIVE ?? new LIMITRELATIVE[0], l => l.NAME == name); } }

        public LIMITVALUE GetLimitValue(string name) {
            return Find(LIMITVALUE, l => l.NAME == name, name);
        }

        private static T Find<T>(T[] limits, Predicate<T> match, string name) {
            T found = limits == null ? default(T) : Array.Find(limits, match);
            if (found == null)
                throw new KeyNotFoundException(name);
            return found;
        }

        private static T[] Append<T>(T[] limits, T limit) {
            List<T> list = limits == null ? new List<T>() : new List<T>(limits);
            list.Add(limit);
            return list.ToArray();
        }

        private static T[] Without<T>(T[] limits, Predicate<T> match) {
            if (limits == null)
                return null;
            List<T> list = new List<T>(limits);
            list.RemoveAll(match);
            return list.Count == 0 ? null : list.ToArray();
        }
    }

    /// <summary>
    /// The fields shared by the three kinds of limit.
    /// </summary>
    [System.SerializableAttribute()]
    public abstract class LIMITBASETYPE {

        public string NAME;

        public string NAME_LOCALIZED;

        public string DESCRIPTION;

        public string DESCRIPTION_LOCALIZED;

        public string LIMITUNIT;

        public string LIMITUNIT_LOCALIZED;

        public string FORMAT;

        public string EXTENDED_INFO;

        public int MIN_VISIBILITY_LEVEL;

        [XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        [XmlAttributeAttribute(DataType="ID")]
        public string ID;

        /// <summary>
        /// The number written with FORMAT (a .NET numeric format), or in its general form without one.
        /// </summary>
        protected string Format(double value, IFormatProvider culture) {
            return string.IsNullOrEmpty(this.FORMAT) ? value.ToString(culture) : value.ToString(this.FORMAT, culture);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LIMITVALUE : LIMITBASETYPE {

        public double LIMITVAL;

        public string GetFormattedValue(IFormatProvider culture) {
            return Format(this.LIMITVAL, culture);
        }

        /// <summary>
        /// Compares the value with LIMITVAL: below gives -1, equal 0, above 1.
        /// </summary>
        public int CompareTo(double value) {
            return value.CompareTo(this.LIMITVAL);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LIMITRANGE : LIMITBASETYPE {

        public double LOWERLIMIT;

        public double UPPERLIMIT;

        public string GetFormattedLowerValue(IFormatProvider culture) {
            return Format(this.LOWERLIMIT, culture);
        }

        public string GetFormattedUpperValue(IFormatProvider culture) {
            return Format(this.UPPERLIMIT, culture);
        }

        /// <summary>
        /// Where the value lies: below the range -1, inside it (limits included) 0, above it 1.
        /// </summary>
        public int CompareTo(double value) {
            if (value < this.LOWERLIMIT)
                return -1;
            if (value > this.UPPERLIMIT)
                return 1;
            return 0;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LIMITRELATIVE : LIMITBASETYPE {

        public double LIMITBASE;

        public LIMITRANGETYPE LIMITRANGETYPE;

        public double LIMITRANGEVALUE;

        /// <summary>
        /// LIMITBASE less LIMITRANGEVALUE, taken as a percentage of the base when RELATIVE.
        /// </summary>
        public string GetFormattedLowerValue(IFormatProvider culture) {
            return Format(this.LIMITBASE - Deviation, culture);
        }

        public string GetFormattedUpperValue(IFormatProvider culture) {
            return Format(this.LIMITBASE + Deviation, culture);
        }

        private double Deviation {
            get { return this.LIMITRANGETYPE == LIMITRANGETYPE.RELATIVE ? this.LIMITBASE / 100.0 * this.LIMITRANGEVALUE : this.LIMITRANGEVALUE; }
        }
    }

    /// <remarks/>
    public enum LIMITRANGETYPE {
        ABSOLUTE,
        RELATIVE,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ROW {

        [XmlElementAttribute("CELL")]
        public CELL[] CELL;

        public bool ISVALID;

        [XmlIgnoreAttribute()]
        public bool ISVALIDSpecified;

        [XmlElementAttribute(DataType="integer")]
        public string RESULTGROUPID;

        /// <summary>
        /// Number of columns of the table the row belongs to.
        /// </summary>
        [XmlIgnoreAttribute()]
        public int ColumnHeaderCount;

        internal delegate void CellChangedEventHandler(ROW row, CELL cell);

        internal event CellChangedEventHandler CellChanged;

        /// <summary>
        /// Replaces the cells by one CELL for each value.
        /// </summary>
        public void SetCells(List<string> cellValues) {
            this.CELL = new CELL[cellValues.Count];
            for (int i = 0; i < cellValues.Count; i++) {
                this.CELL[i] = new CELL();
                this.CELL[i].CELLVAL = cellValues[i];
                this.CELL[i].ValueChanged += OnCellValueChanged;
            }
        }

        private void OnCellValueChanged(CELL cell) {
            CellChanged?.Invoke(this, cell);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class CELL {

        public string CELLVAL;

        public bool ISVALID;

        [XmlIgnoreAttribute()]
        public bool ISVALIDSpecified;

        [XmlElementAttribute(DataType="integer")]
        public string RESULTGROUPID;

        internal event Action<CELL> ValueChanged;

        public void SET_VALUE(string value) {
            this.CELLVAL = value;
            ValueChanged?.Invoke(this);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LIB {

        public string LIBNAME;

        public string OBJECTNAME;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class AUTOMATION {

        public ONERROR ONERROR;

        [XmlArrayItemAttribute("REQUIREDTEST", DataType="IDREF", IsNullable=false)]
        public string[] REQUIREDTESTS;

        public ONREQUIREDTESTFAILED ONREQUIREDTESTFAILED;

        [XmlIgnoreAttribute()]
        public bool ONREQUIREDTESTFAILEDSpecified;

        [DefaultValueAttribute(true)]
        public bool COUNTFORPASSED = true;

        [DefaultValueAttribute(false)]
        public bool ISDEFAULTTEST;

        [DefaultValueAttribute(false)]
        public bool ISTOOL;

        public UI_TO_USE UI_TO_USE;

        [XmlIgnoreAttribute()]
        public bool UI_TO_USESpecified;

        public AUTOMATION() {
            this.ONERROR = new ONERROR();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ONERROR {

        public ONERRORACTION ONERRORACTION;

        [XmlElementAttribute(DataType="IDREF")]
        [DefaultValueAttribute("")]
        public string RUNTEST = string.Empty;
    }

    /// <remarks/>
    public enum ONERRORACTION {
        ONERRORACTION_STOP,
        ONERRORACTION_CONTINUE,
        ONERRORACTION_RUNTEST,
    }

    /// <remarks/>
    public enum ONREQUIREDTESTFAILED {
        SKIP_TEST,
        RUN_TEST,
    }

    /// <remarks/>
    public enum UI_TO_USE {
        StandardUI1,
        StandardUI2,
        CustomUI,
        DebugMode,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class TESTGROUP {

        public HELPFILE HELPFILE;

        [XmlElementAttribute("TEST")]
        public TEST[] TEST;

        [XmlAttributeAttribute()]
        public string NAME;

        [XmlAttributeAttribute()]
        public string NAME_LOCALIZED;

        [XmlAttributeAttribute()]
        public string RESOURCES_LIBNAME;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(true)]
        public bool EXPAND = true;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class HELPFILE {

        public string HELPFILEPATH;

        /// <summary>
        /// Whether ShowHelp tells the user about a help file that cannot be found.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool ShowFileNotFoundError = true;

        /// <summary>
        /// Looks for HELPFILEPATH as given, then below the application folder; a file found is
        /// kept as the full path.
        /// </summary>
        public bool FindHelpFile(System.IO.DirectoryInfo applicationDirectory) {
            if (string.IsNullOrEmpty(this.HELPFILEPATH))
                return false;
            if (System.IO.File.Exists(this.HELPFILEPATH))
                return true;
            if (applicationDirectory != null && !System.IO.Path.IsPathRooted(this.HELPFILEPATH)) {
                string path = System.IO.Path.Combine(applicationDirectory.FullName, this.HELPFILEPATH);
                if (System.IO.File.Exists(path)) {
                    this.HELPFILEPATH = path;
                    return true;
                }
            }
            return false;
        }

        public void ShowHelp() {
            ShowHelp(null);
        }

        public void ShowHelp(System.Windows.Forms.Control parent) {
            if (FindHelpFile(new System.IO.DirectoryInfo(System.Windows.Forms.Application.StartupPath))) {
                System.Windows.Forms.Help.ShowHelp(parent, this.HELPFILEPATH);
            } else if (this.ShowFileNotFoundError) {
                System.Windows.Forms.MessageBox.Show(parent, Strings.CouldNotFindHelpFile + " " + this.HELPFILEPATH);
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class TEST_SPECIFIC {

        public GENERAL GENERAL;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DATAHANDLING {

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PRIVATEDATA {

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <summary>The private data element of this name, null if there is none.</summary>
        public System.Xml.XmlElement this[string name] {
            get { return Any == null ? null : System.Array.Find(Any, e => e.Name == name); }
        }
        public string XMLElementString(string name) { System.Xml.XmlElement element = Any == null ? null : Array.Find(Any, e => e.Name == name); return element == null ? null : element.OuterXml; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ALIAS {

        [XmlAttributeAttribute()]
        public string NAME;

        [XmlTextAttribute()]
        public string Value;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class VALUES {

        [XmlElementAttribute("VALUE")]
        public VALUE[] VALUE;

        public VALUE this[string name] { get { return VALUE == null ? null : Array.Find(VALUE, v => v.NAME == name); } }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PROCEDURE {

        [XmlElementAttribute("STEP")]
        public STEP[] STEP;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class RESULT_LOG_CONFIGURATION {

        public string RESULT_LOG_PATH;

        public RESULT_LOG_NAME RESULT_LOG_SUBDIRECTORY;

        public RESULT_LOG_NAME RESULT_LOG_FILENAME;

        [DefaultValueAttribute("lrs")]
        public string RESULT_LOG_EXTENSION = "lrs";

        public RESULT_LOG_SAVEMODE RESULT_LOG_SAVEMODE;

        [XmlIgnoreAttribute()]
        public bool RESULT_LOG_SAVEMODESpecified;
    }

    /// <summary>
    /// A file or folder name put together from its parts, in order.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public class RESULT_LOG_NAME {

        [XmlElementAttribute("FIXEDSTRING", typeof(string))]
        [XmlElementAttribute("INSTRUMENTNAME", typeof(bool))]
        [XmlElementAttribute("TESTSETNAME", typeof(bool))]
        [XmlElementAttribute("TESTSETXML_QUERY", typeof(string))]
        [XmlElementAttribute("TIMESTAMP", typeof(bool))]
        [XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items;

        [XmlElementAttribute("ItemsElementName")]
        [XmlIgnoreAttribute()]
        public ItemsChoiceType2[] ItemsElementName;
    }

    /// <remarks/>
    [XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType2 {
        FIXEDSTRING,
        INSTRUMENTNAME,
        TESTSETNAME,
        TESTSETXML_QUERY,
        TIMESTAMP,
    }

    /// <remarks/>
    public enum RESULT_LOG_SAVEMODE {
        RESULT_SAVEMODE_EXIT,
        RESULT_SAVEMODE_NOSAVE,
        RESULT_SAVEMODE_RUN,
        RESULT_SAVEMODE_TEST,
        RESULT_SAVEMODE_TESTRUN,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class INSTRUMENTCONTEXT {

        public INSTRUMENTSET INSTRUMENTSET = INSTRUMENTSET.ANY;

        [XmlElementAttribute("INSTRUMENTFILTER")]
        public INSTRUMENTFILTER[] INSTRUMENTFILTER;
    }

    /// <remarks/>
    public enum INSTRUMENTSET {
        NONE,
        SINGLE,
        MULTI,
        ANY,
        SELECTIVE,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class INSTRUMENTFILTER {

        public string INSTRUMENT_TYPEFILTER;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LDT_CONFIG {

        public string LAST_CONFIGURATION_FILE;

        [XmlArrayItemAttribute("INSTRUMENT", IsNullable=false)]
        public INSTRUMENT[] INSTRUMENTS;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class INSTRUMENT {

        public string INSTRUMENT_NAME;

        public string INSTRUMENT_TYPE;

        public string INSTRUMENT_PROTOCOL;

        public string CONNECTION_STRING;

        public string INSTRUMENT_GROUP;

        [DefaultValueAttribute(false)]
        public bool SELECTED;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class CONNECTED_INSTRUMENT {

        public string CONNECTED_INSTRUMENT_NAME;

        public string CONNECTED_INSTRUMENT_TYPE;

        public string CONNECTED_CONNECTION_STRING;

        [XmlArrayItemAttribute("CONFIGURATION", IsNullable=false)]
        public CONFIGURATION[] CONFIGURATIONS;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class CONFIGURATION {

        public string PRODUCTNAME;

        public string SERIALNUMBER;

        public string FIRMWAREREVISION;

        public string VENDOR;

        [XmlArrayItemAttribute("OPTION", IsNullable=false)]
        public OPTION[] OPTIONS;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class OPTION {

        public string OPTION_NAME;

        public string OPTION_VALUE;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EXTERNAL_UI {

        public LIB LIB;

        public string TITLE;

        [DefaultValueAttribute(false)]
        public bool PASSWORD_PROTECTION;

        [XmlArrayItemAttribute("DATA_SOURCE", IsNullable=false)]
        public string[] DATA_SOURCES;

        public PRIVATEDATA PRIVATEDATA;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ASSEMBLY_INFO {

        public string ASSEMBLY_FILENAME;

        public string ASSEMBLY_VERSION;

        public string ASSEMBLY_FILEVERSION;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LOG_ENTRY {

        public DateTime LOG_TIMESTAMP;

        public string LOG_SOURCE;

        public string LOG_MESSAGE;

        public LOG_CATEGORY LOG_CATEGORY;
    }

    /// <remarks/>
    public enum LOG_CATEGORY {
        LogMessage,
        LogWarning,
        LogError,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class TRACE_XML {

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
    }

    /// <summary>
    /// The trace level and collected trace of one trace source.
    /// </summary>
    [System.SerializableAttribute()]
    public abstract class TRACE_SOURCE {

        public TRACELEVEL TRACELEVEL;

        public TRACE_XML TRACE_XML;
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class COMMUNICATION_TRACE : TRACE_SOURCE {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class FRAMEWORK_TRACE : TRACE_SOURCE {
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PLUGINS_TRACE : TRACE_SOURCE {
    }

    /// <summary>
    /// Same names and numbers as System.Diagnostics.TraceLevel.
    /// </summary>
    public enum TRACELEVEL {
        Off,
        Error,
        Warning,
        Info,
        Verbose,
    }

    /// <remarks/>
    public enum TESTSTATUS {
        NotSet,
        Running,
        Passed,
        Done,
        Failed,
        AbortedbySystem,
        AbortedbyUser,
        Warning, Overload,
    }

    /// <remarks/>
    public enum DISPLAYLEVEL {
        None,
        Light,
        Standard,
        Advanced,
        All,
    }

    /// <remarks/>
    public enum STEPSTATUS {
        Open,
        Running,
        Done,
        Failed,
        Aborted,
        Skipped,
    }

    /// <remarks/>
    public enum STEPINTERACTION {
        NoInteraction,
        UserConfirmation,
        UserInput,
        AllowSkip,
    }

    /// <summary>
    /// How a procedure step ended.
    /// </summary>
    public interface IStepResult {
        string Reason { get; set; }

        STEPSTATUS Status { get; set; }

        bool UserAborted { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public class COSYLIST {

        public long COSY_NUMBER;

        public bool COSY_RSET;

        [XmlIgnoreAttribute()]
        public bool COSY_RSETSpecified;

        [XmlArrayItemAttribute("LINE", IsNullable=false)]
        public string[] LINES;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public class ENHANCED_PROCEDURE {

        [XmlElementAttribute("EPC_RESOURCE")]
        public string[] Items;
    }

    /// <summary>
    /// A module a test does not support: MODULE_TYPE matches the module's type or original type,
    /// FW_REVISION (if given) its firmware revision; both are regular expressions.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public class ExcludedModule {

        [XmlAttributeAttribute()]
        public string MODULE_TYPE;

        [XmlAttributeAttribute()]
        public string FW_REVISION;

        public bool IsMatch(string moduleType, string moduleTypeOriginal, string fwRevision) {
            System.Text.RegularExpressions.Regex type = new System.Text.RegularExpressions.Regex("^(" + this.MODULE_TYPE + ")$");
            if (!(type.IsMatch(moduleType ?? "") || type.IsMatch(moduleTypeOriginal ?? "")))
                return false;
            return string.IsNullOrEmpty(this.FW_REVISION) || System.Text.RegularExpressions.Regex.IsMatch(fwRevision ?? "", this.FW_REVISION);
        }
    }

    /// <remarks/>
    public enum ModuleLockClass {
        ALL,
        MODULE_UNDER_TEST,
        OTHER_MODULES,
        MODULE_TYPE,
    }

    /// <remarks/>
    public enum TraceConfigTypeTraceName {
        Communication,
        Framework,
        Plugins,
        General,
    }

    /// <remarks/>
    public enum TraceConfigsTypeTraceLevel {
        Off,
        Error,
        Warning,
        Info,
        Verbose,
    }

    /// <summary>
    /// A view of a running test's result: TESTRESULT tells it every change.
    /// </summary>
    public interface IResultObserver {
        void LimitAdded(object limit);

        void NamedValueAdded(NAMEDVALUE namedValue);

        void NamedValueChanged(NAMEDVALUE namedValue);

        void SignalChanged(SIGNAL signal);

        void SignalGraphScaleChanged(SIGNAL signal);

        void SignalCollectionAdded(SIGNALCOLLECTION signalColl);

        void SignalCollectionSignalAdded(SIGNALCOLLECTION signalColl, SIGNAL signal);

        void SignalCollectionSignalChanged(SIGNALCOLLECTION signalColl, SIGNAL signal);

        void SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION signalColl);

        void TestApproximateTimeChanged(string newTime);

        void TestStatusChanged(TESTSTATUS newStatus, TESTSTATUS oldStatus);

        void TestStartTimeChanged(DateTime newTime, DateTime oldTime);

        void TestStopTimeChanged(DateTime newTime, DateTime oldTime);

        void TestEnvironmentIDChanged(string newID, string oldID);

        void TestCommentChanged(string newComment, string oldComment);

        void TestProgressChanged(PROGRESS progress);

        void TestConfigurationChanged(string configuration);

        void TablesRowAdded(TABLE table, ROW row);

        void TablesCellChanged(TABLE table, ROW row, CELL cell);
    }
}
