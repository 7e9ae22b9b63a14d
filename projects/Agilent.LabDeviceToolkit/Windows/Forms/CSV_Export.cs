using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace Agilent.LabDeviceToolkit.Windows.Forms {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class CSV_Export {
        private CSV_ExportStoreConfig storeConfigField;

        private List<CSV_ExportTest> testsField;

        /// <remarks/>
        public CSV_ExportStoreConfig StoreConfig {
            get {
                return this.storeConfigField;
            }
            set {
                this.storeConfigField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Test", IsNullable=false)]
        public List<CSV_ExportTest> Tests {
            get {
                return this.testsField;
            }
            set {
                this.testsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CSV_ExportStoreConfig {
        private List<StorePathType> storePathsField;

        private List<CSVFilesType> cSVFilesField;

        private CSV_ExportStoreConfigStoreMode storeModeField;

        private bool storeModeFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("StorePath", IsNullable=false)]
        public List<StorePathType> StorePaths {
            get {
                return this.storePathsField;
            }
            set {
                this.storePathsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("CSVFile", IsNullable=false)]
        public List<CSVFilesType> CSVFiles {
            get {
                return this.cSVFilesField;
            }
            set {
                this.cSVFilesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CSV_ExportStoreConfigStoreMode StoreMode {
            get {
                return this.storeModeField;
            }
            set {
                this.storeModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StoreModeSpecified {
            get {
                return this.storeModeFieldSpecified;
            }
            set {
                this.storeModeFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class StorePathType {
        private string symbolicPathNameField;

        private string pathField;

        private string descriptionField;

        private string alternatePathField;

        /// <remarks/>
        public string SymbolicPathName {
            get {
                return this.symbolicPathNameField;
            }
            set {
                this.symbolicPathNameField = value;
            }
        }

        /// <remarks/>
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }

        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public string AlternatePath {
            get {
                return this.alternatePathField;
            }
            set {
                this.alternatePathField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SignalsType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NamedValuesType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ValuesType))]
    public partial class StoreItemType {
        private string nameField;

        private List<string> symbolicFileNameField;

        private string extendedInfoField;

        private bool hasDataField;

        private string nameInHeaderField;

        public StoreItemType() {
            this.hasDataField = true;
        }

        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SymbolicFileName")]
        public List<string> SymbolicFileName {
            get {
                return this.symbolicFileNameField;
            }
            set {
                this.symbolicFileNameField = value;
            }
        }

        /// <remarks/>
        public string ExtendedInfo {
            get {
                return this.extendedInfoField;
            }
            set {
                this.extendedInfoField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool HasData {
            get {
                return this.hasDataField;
            }
            set {
                this.hasDataField = value;
            }
        }

        /// <remarks/>
        public string NameInHeader {
            get {
                return this.nameInHeaderField;
            }
            set {
                this.nameInHeaderField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SignalsType : StoreItemType {
        private SignalAxisType signalXField;

        private SignalAxisType signalYField;

        /// <remarks/>
        public SignalAxisType SignalX {
            get {
                return this.signalXField;
            }
            set {
                this.signalXField = value;
            }
        }

        /// <remarks/>
        public SignalAxisType SignalY {
            get {
                return this.signalYField;
            }
            set {
                this.signalYField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SignalAxisType {
        private string axisNameField;

        private double scaleField;

        private bool scaleFieldSpecified;

        /// <remarks/>
        public string AxisName {
            get {
                return this.axisNameField;
            }
            set {
                this.axisNameField = value;
            }
        }

        /// <remarks/>
        public double Scale {
            get {
                return this.scaleField;
            }
            set {
                this.scaleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScaleSpecified {
            get {
                return this.scaleFieldSpecified;
            }
            set {
                this.scaleFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class NamedValuesType : StoreItemType {

        private string valueField;

        private bool isValidField;

        private bool addLimitField;

        // This NamedValue type store the corresponding 85206 data
        public NAMEDVALUE NameValueLDT;

        public NamedValuesType()  {
            this.isValidField = true;
            this.addLimitField = false;
        }

        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool IsValid {
            get {
                return this.isValidField;
            }
            set {
                this.isValidField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AddLimit {
            get {
                return this.addLimitField;
            }
            set {
                this.addLimitField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ValuesType : StoreItemType {
        private string valueField;

        // This Value type store the value content from the 85206
        public VALUE ValueLDT;

        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HeaderItemType {
        private string nameField;

        private string testNameField;

        private bool showLimitField;

        private bool showLimitFieldSpecified;

        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string TestName {
            get {
                return this.testNameField;
            }
            set {
                this.testNameField = value;
            }
        }

        /// <remarks/>
        public bool ShowLimit {
            get {
                return this.showLimitField;
            }
            set {
                this.showLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowLimitSpecified {
            get {
                return this.showLimitFieldSpecified;
            }
            set {
                this.showLimitFieldSpecified = value;
            }
        }

        public List<string> AddHeaderItem() {
            CSV_Items.Add(nameField);
            if (ShowLimit) {
                CSV_Items.Add("up_limit");
                CSV_Items.Add("lo_limit");
            }
            return CSV_Items; 
        }
        private List<string> CSV_Items = new List<string>();
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CSVFilesType {
        private string prefixField;

        private CSVFilesTypeGeneratingMode generatingModeField;

        private List<HeaderItemType> headerField;

        private CSVFilesTypeAlignment alignmentField;

        private string symbolicPathNameField;

        private string generatingRegExField;

        private string symbolicFileNameField;

        /// <remarks/>
        public string Prefix {
            get {
                return this.prefixField;
            }
            set {
                this.prefixField = value;
            }
        }

        /// <remarks/>
        public CSVFilesTypeGeneratingMode GeneratingMode {
            get {
                return this.generatingModeField;
            }
            set {
                this.generatingModeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("HeaderItem", IsNullable=false)]
        public List<HeaderItemType> Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }

        /// <remarks/>
        public CSVFilesTypeAlignment Alignment {
            get {
                return this.alignmentField;
            }
            set {
                this.alignmentField = value;
            }
        }

        /// <remarks/>
        public string SymbolicPathName {
            get {
                return this.symbolicPathNameField;
            }
            set {
                this.symbolicPathNameField = value;
            }
        }

        /// <remarks/>
        public string GeneratingRegEx {
            get {
                return this.generatingRegExField;
            }
            set {
                this.generatingRegExField = value;
            }
        }

        /// <remarks/>
        public string SymbolicFileName {
            get {
                return this.symbolicFileNameField;
            }
            set {
                this.symbolicFileNameField = value;
            }
        }

        public List<string[]> CSVFileContent = new List<string[]>();
        private List<string> mHeaderLine = new List<string>();

        public void CreateHeader() {
            foreach(HeaderItemType h in Header)
                mHeaderLine.AddRange(h.AddHeaderItem());
            CSVFileContent.Add(mHeaderLine.ToArray());
        }

        public void AddCSVLine(string[] newLine) {
            if (mHeaderLine.Count == newLine.Length)
                CSVFileContent.Add(newLine);
        }

        public string[] GetEmptyLine() {
            return new string[mHeaderLine.Count];
        }

        public void AddCSVNamedValueItems(List<NamedValuesType> items, string[] newLine) {
            foreach (NamedValuesType n in items) {
                string searchName = n.NameInHeader != null ? n.NameInHeader : n.Name;
                HeaderItemType h = Header.Find(delegate (Agilent.LabDeviceToolkit.Windows.Forms.HeaderItemType temp) { 
                    return temp.Name == searchName ? true : false; }
                );
                if (h == null)
                    continue;
                if (n.NameValueLDT != null) {
                    int p = mHeaderLine.IndexOf(searchName);
                    if (p != -1) {
                        newLine[p] = n.NameValueLDT.NAMEDVALUE_VALUE;
                        if (h.ShowLimit && n.NameValueLDT.LIMITS != null) {
                            if (n.NameValueLDT.LIMITS.LIMITRANGE != null) {
                                newLine[p + 1] = n.NameValueLDT.LIMITS.LIMITRANGE[0].UPPERLIMIT.ToString();
                                newLine[p + 2] = n.NameValueLDT.LIMITS.LIMITRANGE[0].LOWERLIMIT.ToString();
                            }
                            else if(n.NameValueLDT.LIMITS.LIMITVALUE != null) {
                                newLine[p + 1] = n.NameValueLDT.LIMITS.LIMITVALUE[0].LIMITVAL.ToString();
                                newLine[p + 2] = n.NameValueLDT.LIMITS.LIMITVALUE[0].LIMITVAL.ToString();
                            }
                            else {
                                newLine[p + 1] = n.NameValueLDT.LIMITS.LIMITRELATIVE[0].LIMITRANGEVALUE.ToString();
                                newLine[p + 2] = n.NameValueLDT.LIMITS.LIMITRELATIVE[0].LIMITRANGEVALUE.ToString();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class CSV_ExportTest {
        private List<ValuesType> valuesField;

        private List<NamedValuesType> namedValuesField;

        private List<SignalsType> signalsField;

        private string nameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Value", IsNullable=false)]
        public List<ValuesType> Values {
            get {
                return this.valuesField;
            }
            set {
                this.valuesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("NamedValue", IsNullable=false)]
        public List<NamedValuesType> NamedValues {
            get {
                return this.namedValuesField;
            }
            set {
                this.namedValuesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Signal", IsNullable = false)]
        public List<SignalsType> Signals {
            get {
                return this.signalsField;
            }
            set {
                this.signalsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }

    public class CSVStorageConfig {

    }

    public class SignalsParamType {
        public SIGNAL SignalLDT;
    }
}

#pragma warning restore 1591
