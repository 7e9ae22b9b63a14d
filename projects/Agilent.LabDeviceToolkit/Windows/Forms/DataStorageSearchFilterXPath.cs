using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Class to wrap the XPath expressions for the TestSet Search functions   
    /// </summary>
    public class XPathExpressions
    {
        public const string StringXPathMask = "[{0}[substring(.,1,{1})='{2}']]";
        public const string ValueXPathMask = "[{0}{1}{2}]";

        public const string ComplexTypeXPathMask = "{0}/{1}{2}";
        public const string SimplexTypeXPathMask = "{0}/{1}={2}";

        /// <summary>
        /// StringXPathMask for a value; a value with an apostrophe is written as a concat() literal.
        /// </summary>
        internal static string StringXPath(string element, string value)
        {
            if (value.IndexOf('\'') < 0)
                return string.Format(CultureInfo.InvariantCulture, StringXPathMask, element, value.Length, value);
            string literal = "concat('" + value.Replace("'", "', \"'\", '") + "')";
            return string.Format(CultureInfo.InvariantCulture, "[{0}[substring(.,1,{1})={2}]]", element, value.Length, literal);
        }
    }



    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class TestSetSearch
    {
        private TestSetSearchSearchParameters searchParametersField;

        public TestSetSearchSearchParameters SearchParameters
        {
            get
            {
                return this.searchParametersField;
            }
            set
            {
                this.searchParametersField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class TestSetSearchSearchParameters
    {
        private ResultSearchParameterType resultSearchParameterField;
        private TestSearchParameterType testSearchParameterField;

        /// <remarks/>
        public ResultSearchParameterType ResultSearchParameter
        {
            get
            {
                return this.resultSearchParameterField;
            }
            set
            {
                this.resultSearchParameterField = value;
            }
        }

        /// <remarks/>
        public TestSearchParameterType TestSearchParameter
        {
            get
            {
                return this.testSearchParameterField;
            }
            set
            {
                this.testSearchParameterField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ResultSearchParameterType
    {
        private List<NamedValueType> namedValuesField;

        private List<SignalParamType> signalsField;

        private TestStartTimeType testStartTimeField;

        private List<TestStatusTypeState> testStatusField;

        private string testNameField;

        public string[] GetItemsForXPathSearch()
        {
            List<string> sList = new List<string>();

            if (NamedValues != null)
            {
                foreach (NamedValueType n in NamedValues)
                {
                    sList.Add(n.GetXPathExpressions());
                }
            }


            if (Signals != null)
            {
                foreach (SignalParamType s in Signals)
                {
                    sList.Add(s.GetXPathExpressions());
                }
            }

            return sList.ToArray();
        }


        [System.Xml.Serialization.XmlArrayItemAttribute("NamedValue", IsNullable = false)]
        public List<NamedValueType> NamedValues
        {
            get
            {
                return this.namedValuesField;
            }
            set
            {
                this.namedValuesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Signal", IsNullable = false)]
        public List<SignalParamType> Signals
        {
            get
            {
                return this.signalsField;
            }
            set
            {
                this.signalsField = value;
            }
        }

        /// <remarks/>
        public TestStartTimeType TestStartTime
        {
            get
            {
                return this.testStartTimeField;
            }
            set
            {
                this.testStartTimeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("State", IsNullable = false)]
        public List<TestStatusTypeState> TestStatus
        {
            get
            {
                return this.testStatusField;
            }
            set
            {
                this.testStatusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TestName
        {
            get
            {
                return this.testNameField;
            }
            set
            {
                this.testNameField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SignalParamType : ComplexParamType
    {
        /// <summary>
        /// Gets a XPath Statement to search a signal in a xml file.
        /// </summary>
        /// <returns></returns>
        public string GetXPathExpressions()
        {
            if (this != null)
            {
                List<string> sList = new List<string>();
                sList.Add(GetNameXPathExpression());

                string sTmp = null;
                foreach (string tmp in sList)
                {
                    sTmp += tmp;
                }

                if (sList.Count > 0)
                {
                    return string.Format(CultureInfo.InvariantCulture, XPathExpressions.ComplexTypeXPathMask, "SIGNALS", "SIGNAL", sTmp);
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Composes the XPath expression for the signal name
        /// </summary>
        /// <returns></returns>
        private string GetNameXPathExpression()
        {
            return XPathExpressions.StringXPath("NAME", Name);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class NamedValueType
    {

        private string nameField;

        private bool hasDataField;

        private bool hasDataFieldSpecified;

        private ValueType valueField;

        private bool isValidField;

        private bool isValidFieldSpecified;

        public string GetXPathExpressions()
        {
            string sTmp = null;
            /*
    <Search>
        <NamedValue>
            <Name>name1</Name>
            <Value>
                <DoubleValue>
                </DoubleValue>
            </Value>
        </NamedValue>
    </Search>
    */

            List<string> sList = new List<string>();
            sList.Add(GetNameXPathExpression());

            if (Value != null)
            {
                sList.Add(GetValueXPathExpression());
            }

            if (isValidFieldSpecified)
            {
                sList.Add(GetIsValidXPathExpression());
            }
            foreach (string tmp in sList)
            {
                sTmp += tmp;
            }

            if (sList.Count > 0)
            {
                return string.Format(CultureInfo.InvariantCulture, XPathExpressions.ComplexTypeXPathMask, "NAMEDVALUES", "NAMEDVALUE", sTmp);
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// <NAMEDVALUE>
        ///    <NAME>NamedValue26</NAME>
        ///    <NAMEDVALUE_VALUE>
        ///    </NAMEDVALUE_VALUE>
        ///    <LIMITS>
        ///    </LIMITS>
        ///    <STATE_ID>15</STATE_ID>
        /// </NAMEDVALUE>
        /// </summary>
        /// <returns></returns>
        private string GetNameXPathExpression()
        {
            return XPathExpressions.StringXPath("NAME", Name);
        }

        private string GetValueXPathExpression()
        {
            Dictionary<DoubleValueTypeComparisionSign, string> doubleValueComparerMapper = new Dictionary<DoubleValueTypeComparisionSign, string>();
            doubleValueComparerMapper.Add(DoubleValueTypeComparisionSign.IsEqual, "=");
            doubleValueComparerMapper.Add(DoubleValueTypeComparisionSign.IsGreater, ">");
            doubleValueComparerMapper.Add(DoubleValueTypeComparisionSign.IsLess, "<");

            if (this.Value != null)
            {
                string sTmp = null;
                object o = this.Value.Item;

                if (o.GetType() == typeof(DoubleValueType))
                {
                    DoubleValueType d = (DoubleValueType)o;
                    sTmp = string.Format(CultureInfo.InvariantCulture, XPathExpressions.ValueXPathMask, "NAMEDVALUE_VALUE", doubleValueComparerMapper[d.ComparisionSign], d.Double);
                }
                else
                {
                    string s = (string)this.Value.Item;
                    sTmp = XPathExpressions.StringXPath("NAMEDVALUE_VALUE", s);
                }
                return sTmp;
            }
            return null;
        }

        private string GetIsValidXPathExpression()
        {
            if (isValidFieldSpecified)
                return string.Format(CultureInfo.InvariantCulture, XPathExpressions.StringXPathMask, "ISVALID", IsValid.ToString().Length, IsValid.ToString().ToLower());
            else
                return null;
        }

        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public bool HasData
        {
            get
            {
                return this.hasDataField;
            }
            set
            {
                this.hasDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasDataSpecified
        {
            get
            {
                return this.hasDataFieldSpecified;
            }
            set
            {
                this.hasDataFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ValueType Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        /// <remarks/>
        public bool IsValid
        {
            get
            {
                return this.isValidField;
            }
            set
            {
                this.isValidField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsValidSpecified
        {
            get
            {
                return this.isValidFieldSpecified;
            }
            set
            {
                this.isValidFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ValueType
    {

        private object itemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DoubleValue", typeof(DoubleValueType))]
        [System.Xml.Serialization.XmlElementAttribute("StringValue", typeof(string))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DoubleValueType
    {

        private double doubleField;

        private DoubleValueTypeComparisionSign comparisionSignField;

        /// <remarks/>
        public double Double
        {
            get
            {
                return this.doubleField;
            }
            set
            {
                this.doubleField = value;
            }
        }

        /// <remarks/>
        public DoubleValueTypeComparisionSign ComparisionSign
        {
            get
            {
                return this.comparisionSignField;
            }
            set
            {
                this.comparisionSignField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TestSearchParameterType
    {

        private string supportedModuleField;

        private List<TestSearchParameterTypeValue> valuesField;

        /// <remarks/>
        public string SupportedModule
        {
            get
            {
                return this.supportedModuleField;
            }
            set
            {
                this.supportedModuleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Value", IsNullable = false)]
        public List<TestSearchParameterTypeValue> Values
        {
            get
            {
                return this.valuesField;
            }
            set
            {
                this.valuesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class TestSearchParameterTypeValue
    {

        private string nameField;

        private string valueValField;

        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string ValueVal
        {
            get
            {
                return this.valueValField;
            }
            set
            {
                this.valueValField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TestStartTimeType
    {

        private System.DateTime startSearchField;

        private System.DateTime endSearchField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime StartSearch
        {
            get
            {
                return this.startSearchField;
            }
            set
            {
                this.startSearchField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime EndSearch
        {
            get
            {
                return this.endSearchField;
            }
            set
            {
                this.endSearchField = value;
            }
        }
    }
}
#pragma warning restore 1591
