using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.DataConfig
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Signal {
        
        private string titleField;
        
        private string productLevelField;
        
        private int groupIDField;
        
        private bool groupIDFieldSpecified;
        
        private int groupPosField;
        
        private bool groupPosFieldSpecified;
        
        private string checkOTYPEField;
        
        private string checkOPTField;
        
        private string checkMinFWField;
        
        private string checkMaxFWField;
        
        private string instructionField;
        
        private int positionField;
        
        private int numDataPointsField;
        
        private double scaleField;

        private bool dataFromActualField;

        /// <remarks/>
        public Signal() {
            this.productLevelField = "FSE";
            this.groupIDField = 0;
            this.groupPosField = 0;
            this.positionField = 0;
            this.numDataPointsField = 2000;
            this.scaleField = 1D;
            this.dataFromActualField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("FSE")]
        public string ProductLevel {
            get {
                return this.productLevelField;
            }
            set {
                this.productLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIDSpecified {
            get {
                return this.groupIDFieldSpecified;
            }
            set {
                this.groupIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupPos {
            get {
                return this.groupPosField;
            }
            set {
                this.groupPosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupPosSpecified {
            get {
                return this.groupPosFieldSpecified;
            }
            set {
                this.groupPosFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOTYPE {
            get {
                return this.checkOTYPEField;
            }
            set {
                this.checkOTYPEField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOPT {
            get {
                return this.checkOPTField;
            }
            set {
                this.checkOPTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMinFW {
            get {
                return this.checkMinFWField;
            }
            set {
                this.checkMinFWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMaxFW {
            get {
                return this.checkMaxFWField;
            }
            set {
                this.checkMaxFWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Instruction {
            get {
                return this.instructionField;
            }
            set {
                this.instructionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(2000)]
        public int NumDataPoints {
            get {
                return this.numDataPointsField;
            }
            set {
                this.numDataPointsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(1)]
        public double Scale {
            get {
                return this.scaleField;
            }
            set {
                this.scaleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DataFromActual
        {
            get
            {
                return this.dataFromActualField;
            }
            set
            {
                this.dataFromActualField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StateMachine {
        
        private string titleField;
        
        private string productLevelField;
        
        private int groupIDField;
        
        private bool groupIDFieldSpecified;
        
        private int groupPosField;
        
        private bool groupPosFieldSpecified;
        
        private string checkOTYPEField;
        
        private string checkOPTField;
        
        private string checkMinFWField;
        
        private string checkMaxFWField;
        
        private string idField;
        
        /// <remarks/>
        public StateMachine() {
            this.productLevelField = "FSE";
            this.groupIDField = 0;
            this.groupPosField = 0;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("FSE")]
        public string ProductLevel {
            get {
                return this.productLevelField;
            }
            set {
                this.productLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIDSpecified {
            get {
                return this.groupIDFieldSpecified;
            }
            set {
                this.groupIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupPos {
            get {
                return this.groupPosField;
            }
            set {
                this.groupPosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupPosSpecified {
            get {
                return this.groupPosFieldSpecified;
            }
            set {
                this.groupPosFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOTYPE {
            get {
                return this.checkOTYPEField;
            }
            set {
                this.checkOTYPEField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOPT {
            get {
                return this.checkOPTField;
            }
            set {
                this.checkOPTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMinFW {
            get {
                return this.checkMinFWField;
            }
            set {
                this.checkMinFWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMaxFW {
            get {
                return this.checkMaxFWField;
            }
            set {
                this.checkMaxFWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Actual {
        
        private System.Collections.Generic.List<NumberToBeReplaced> numberToBeReplacedField;
        
        private string titleField;
        
        private string productLevelField;
        
        private int groupIDField;
        
        private bool groupIDFieldSpecified;
        
        private int groupPosField;
        
        private bool groupPosFieldSpecified;
        
        private string checkOTYPEField;
        
        private string checkOPTField;
        
        private string checkMinFWField;
        
        private string checkMaxFWField;
        
        private string instructionField;
        
        private int positionField;
        
        private bool displayAsSignalField;
        
        /// <remarks/>
        public Actual() {
            this.productLevelField = "FSE";
            this.groupIDField = 0;
            this.groupPosField = 0;
            this.positionField = 0;
            this.displayAsSignalField = false;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NumberToBeReplaced")]
        public System.Collections.Generic.List<NumberToBeReplaced> NumberToBeReplaced {
            get {
                return this.numberToBeReplacedField;
            }
            set {
                this.numberToBeReplacedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("FSE")]
        public string ProductLevel {
            get {
                return this.productLevelField;
            }
            set {
                this.productLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIDSpecified {
            get {
                return this.groupIDFieldSpecified;
            }
            set {
                this.groupIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupPos {
            get {
                return this.groupPosField;
            }
            set {
                this.groupPosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupPosSpecified {
            get {
                return this.groupPosFieldSpecified;
            }
            set {
                this.groupPosFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOTYPE {
            get {
                return this.checkOTYPEField;
            }
            set {
                this.checkOTYPEField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOPT {
            get {
                return this.checkOPTField;
            }
            set {
                this.checkOPTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMinFW {
            get {
                return this.checkMinFWField;
            }
            set {
                this.checkMinFWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMaxFW {
            get {
                return this.checkMaxFWField;
            }
            set {
                this.checkMaxFWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Instruction {
            get {
                return this.instructionField;
            }
            set {
                this.instructionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DisplayAsSignal {
            get {
                return this.displayAsSignalField;
            }
            set {
                this.displayAsSignalField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NumberToBeReplaced {
        
        private double numberField;
        
        private string replaceByField;
        
        private NumberToBeReplacedComparison comparisonTypeField;
        
        /// <remarks/>
        public NumberToBeReplaced() {
            this.comparisonTypeField = NumberToBeReplacedComparison.Equal;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ReplaceBy {
            get {
                return this.replaceByField;
            }
            set {
                this.replaceByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NumberToBeReplacedComparison.Equal)]
        public NumberToBeReplacedComparison ComparisonType {
            get {
                return this.comparisonTypeField;
            }
            set {
                this.comparisonTypeField = value;
            }
        }
    }
}
