namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System;
    using System.Globalization;
    using Xml = Agilent.LabDeviceToolkit.Xml;

    /// <summary>
    /// A test value of the procedure: its definition and the test's VALUE of the same name, which
    /// the test set can preset.
    /// </summary>
    public class DataTestValue : TestXmlDataItem<TestValue, Xml.VALUE>
    {
        public DataTestValue(TestXmlData parent, TestValue def, LCEnhanced test)
            : base(parent, def, test)
        {
        }

        public override string DefId => ItemDef.ID;

        /// <summary>The test's VALUE text, else the definition's default.</summary>
        public string ValueStr
        {
            get { return TestXmlItem != null ? TestXmlItem.VALUEVAL : ItemDef.Value?.Val; }
            set
            {
                if (TestXmlItem != null)
                    TestXmlItem.VALUEVAL = value;
                else
                {
                    if (ItemDef.Value == null)
                        ItemDef.Value = new StringValueType();
                    ItemDef.Value.Val = value;
                }
            }
        }

        public double Value => double.Parse(ValueStr, CultureInfo.InvariantCulture);

        public int ValueInt => (int)Math.Round(Value);

        protected override Xml.VALUE GetOrAddXmlItem()
        {
            if (TestXml?.VALUES != null)
                foreach (Xml.VALUE value in TestXml.VALUES)
                    if (value.NAME == ItemDef.ID)
                        return value;
            return null;
        }
    }

    /// <summary>
    /// A limit of the procedure: its definition and the test's LIMITVALUE, LIMITRANGE or
    /// LIMITRELATIVE with the same ID.
    /// </summary>
    public class DataLimit : TestXmlDataItem<LimitBase, object>
    {
        public DataLimit(TestXmlData parent, LimitBase def, LCEnhanced test)
            : base(parent, def, test)
        {
        }

        public override string DefId => ItemDef.ID;

        public Xml.LIMITVALUE XmlItemAsValue => TestXmlItem as Xml.LIMITVALUE;

        public Xml.LIMITRANGE XmlItemAsRange => TestXmlItem as Xml.LIMITRANGE;

        public Xml.LIMITRELATIVE XmlItemAsRelative => TestXmlItem as Xml.LIMITRELATIVE;

        /// <summary>Whether the limit is shown with the result values that use it.</summary>
        public bool Visible { get; set; }

        /// <summary>True when the value keeps the limit (a lower limit is a minimum, any other single value a maximum).</summary>
        public bool CompareTo(double value)
        {
            if (XmlItemAsRange != null)
                return value >= XmlItemAsRange.LOWERLIMIT && value <= XmlItemAsRange.UPPERLIMIT;
            if (XmlItemAsValue != null)
                return ItemDef.Type == LimitType.LowerLimit ? value >= XmlItemAsValue.LIMITVAL : value <= XmlItemAsValue.LIMITVAL;
            return true;
        }

        public bool CompareTo(string value) => CompareTo(double.Parse(value, CultureInfo.InvariantCulture));

        protected override object GetOrAddXmlItem()
        {
            Xml.LIMITS limits = TestXml?.LIMITS;
            if (limits == null)
                return null;
            if (limits.LIMITVALUE != null)
                foreach (Xml.LIMITVALUE limit in limits.LIMITVALUE)
                    if (limit.ID == ItemDef.ID)
                        return limit;
            if (limits.LIMITRANGE != null)
                foreach (Xml.LIMITRANGE limit in limits.LIMITRANGE)
                    if (limit.ID == ItemDef.ID)
                        return limit;
            if (limits.LIMITRELATIVE != null)
                foreach (Xml.LIMITRELATIVE limit in limits.LIMITRELATIVE)
                    if (limit.ID == ItemDef.ID)
                        return limit;
            return null;
        }
    }

    /// <summary>
    /// A result value of the procedure, kept as a NAMEDVALUE of the test result (named by its
    /// localized name, formatted with its definition's format).
    /// </summary>
    public class DataResultValue : TestXmlDataItem<ResultValue, Xml.NAMEDVALUE>
    {
        private string _LimitId;

        public DataResultValue(TestXmlData parent, ResultValue def, LCEnhanced test)
            : base(parent, def, test)
        {
            _LimitId = def.LimitID;
        }

        public override string DefId => ItemDef.ID;

        public string ValueStr
        {
            get { return TestXmlItem.NAMEDVALUE_VALUE; }
            set
            {
                TestXmlItem.SET_VALUE = value;
                TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED = Test.GetResourceString(value);
                // A number checked against a limit is valid when it keeps it.
                double number;
                if (!string.IsNullOrEmpty(_LimitId) && Parent.Limits.ContainsKey(_LimitId) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    IsValid = Parent.Limits[_LimitId].CompareTo(number);
                if (ItemDef.ShowToUserWhen == ShowToUserWhen.Assigned || ItemDef.ShowToUserWhen == ShowToUserWhen.Always)
                    TestXmlItem.Show();
            }
        }

        /// <summary>Set from user input: the text as the user's culture writes it.</summary>
        public string ValueStrLocalized
        {
            get { return TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED ?? ValueStr; }
            set
            {
                if (ItemDef.Value != null && ItemDef.Value.DataType != StringValueTypeDataType.Default)
                    Value = double.Parse(value, CultureInfo.CurrentCulture);
                else
                    ValueStr = value;
            }
        }

        public double Value
        {
            get { return double.Parse(ValueStr, CultureInfo.InvariantCulture); }
            set
            {
                string format = ItemDef.Value?.Format;
                ValueStr = string.IsNullOrEmpty(format) ? value.ToString(CultureInfo.InvariantCulture) : value.ToString(format, CultureInfo.InvariantCulture);
            }
        }

        public int ValueInt
        {
            get { return (int)Math.Round(Value); }
            set { ValueStr = value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool IsValid
        {
            get { return TestXmlItem.ISVALIDSpecified && TestXmlItem.ISVALID; }
            set { TestXmlItem.SET_ISVALID = value; }
        }

        /// <summary>The ID of the limit the value is checked against.</summary>
        public string LimitId
        {
            get { return _LimitId; }
            set { _LimitId = value; }
        }

        /// <summary>The value as text (callers format result values into commands).</summary>
        public override string ToString() => ValueStr;

        /// <summary>True when there is no limit or the value keeps it.</summary>
        public bool IsInLimitRange =>
            string.IsNullOrEmpty(_LimitId) || !Parent.Limits.ContainsKey(_LimitId) || Parent.Limits[_LimitId].CompareTo(Value);

        protected override Xml.NAMEDVALUE GetOrAddXmlItem()
        {
            string name = Test.GetResourceString(ItemDef.Name);
            if (TestResultXml?.NAMEDVALUES?.NAMEDVALUE != null)
                foreach (Xml.NAMEDVALUE value in TestResultXml.NAMEDVALUES.NAMEDVALUE)
                    if (value.NAME == name)
                        return value;
            Xml.NAMEDVALUE item = Persistent && TestResultXml?.NAMEDVALUES != null && ItemDef.ShowToUserWhen != ShowToUserWhen.NeverAndDontPersist
                ? TestResultXml.NAMEDVALUES.Add(name, null, ItemDef.Unit)
                : new Xml.NAMEDVALUE { NAME = name, NAMEDVALUE_UNIT = ItemDef.Unit };
            item.SET_DISPLAYLEVEL = ConvertDisplayLevel(ItemDef.DisplayLevel);
            item.SET_MIN_VISIBILITY_LEVEL = ItemDef.MinVisibilityLevel;
            item.RESULTGROUPID = ItemDef.ResultGroupId.ToString(CultureInfo.InvariantCulture);
            item.EXTENDED_INFO = ItemDef.ExtendedInfo;
            item.COMPLETETOSHOW = ItemDef.ShowToUserWhen == ShowToUserWhen.Always;
            return item;
        }
    }

    /// <summary>A signal collection of the procedure, kept as a SIGNALCOLLECTION of the test result.</summary>
    public class DataSignalCollection : TestXmlDataItem<SignalCollection, Xml.SIGNALCOLLECTION>
    {
        public DataSignalCollection(TestXmlData parent, SignalCollection def, LCEnhanced test)
            : base(parent, def, test)
        {
        }

        public override string DefId => ItemDef.ID;

        protected override Xml.SIGNALCOLLECTION GetOrAddXmlItem()
        {
            Xml.SIGNALCOLLECTION item = null;
            try
            {
                item = TestResultXml.SIGNALCOLLECTIONS[ItemDef.Name];
            }
            catch
            {
            }
            return item ?? TestResultXml.SIGNALCOLLECTIONS.Add(ItemDef.Name);
        }
    }
}
