namespace Agilent.LabDeviceToolkit.LC.DataConfig {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommandButton {
        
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
        
        private bool residentModeField;
        
        private bool residentModeFieldSpecified;
        
        private string descriptionField;
        
        private string popupField;
        
        private string postPopupField;
        
        private string instructionField;
        
        public CommandButton() {
            this.productLevelField = "FSE";
            this.groupIDField = 0;
            this.groupPosField = 0;
            this.residentModeField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIDSpecified {
            get {
                return this.groupIDFieldSpecified;
            }
            set {
                this.groupIDFieldSpecified = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupPosSpecified {
            get {
                return this.groupPosFieldSpecified;
            }
            set {
                this.groupPosFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOTYPE {
            get {
                return this.checkOTYPEField;
            }
            set {
                this.checkOTYPEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOPT {
            get {
                return this.checkOPTField;
            }
            set {
                this.checkOPTField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMinFW {
            get {
                return this.checkMinFWField;
            }
            set {
                this.checkMinFWField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMaxFW {
            get {
                return this.checkMaxFWField;
            }
            set {
                this.checkMaxFWField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ResidentMode {
            get {
                return this.residentModeField;
            }
            set {
                this.residentModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResidentModeSpecified {
            get {
                return this.residentModeFieldSpecified;
            }
            set {
                this.residentModeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Popup {
            get {
                return this.popupField;
            }
            set {
                this.popupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PostPopup {
            get {
                return this.postPopupField;
            }
            set {
                this.postPopupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Instruction {
            get {
                return this.instructionField;
            }
            set {
                this.instructionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ModuleType {
        
        private System.Collections.Generic.List<InstrumentControlScreen.CommandButton> commandButtonField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.CommandSimple> commandSimpleField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.CommandComplex> commandComplexField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.CommandMultipleChoice> commandMultipleChoiceField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.CommandCustomControl> commandCustomControlField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.CommandSimpleText> commandSimpleTextField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.Actual> actualField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.StateMachine> stateMachineField;
        
        private System.Collections.Generic.List<InstrumentControlScreen.Signal> signalField;
        
        private string patternField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("NamedValue", IsNullable=false)]
        public System.Collections.Generic.List<InstrumentControlScreen.NamedValue> NamedValues { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("CommandButton")]
        public System.Collections.Generic.List<InstrumentControlScreen.CommandButton> CommandButton {
            get {
                return this.commandButtonField;
            }
            set {
                this.commandButtonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CommandSimple")]
        public System.Collections.Generic.List<InstrumentControlScreen.CommandSimple> CommandSimple {
            get {
                return this.commandSimpleField;
            }
            set {
                this.commandSimpleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CommandComplex")]
        public System.Collections.Generic.List<InstrumentControlScreen.CommandComplex> CommandComplex {
            get {
                return this.commandComplexField;
            }
            set {
                this.commandComplexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CommandMultipleChoice")]
        public System.Collections.Generic.List<InstrumentControlScreen.CommandMultipleChoice> CommandMultipleChoice {
            get {
                return this.commandMultipleChoiceField;
            }
            set {
                this.commandMultipleChoiceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CommandCustomControl")]
        public System.Collections.Generic.List<InstrumentControlScreen.CommandCustomControl> CommandCustomControl {
            get {
                return this.commandCustomControlField;
            }
            set {
                this.commandCustomControlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CommandSimpleText")]
        public System.Collections.Generic.List<InstrumentControlScreen.CommandSimpleText> CommandSimpleText {
            get {
                return this.commandSimpleTextField;
            }
            set {
                this.commandSimpleTextField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Actual")]
        public System.Collections.Generic.List<InstrumentControlScreen.Actual> Actual {
            get {
                return this.actualField;
            }
            set {
                this.actualField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("StateMachine")]
        public System.Collections.Generic.List<InstrumentControlScreen.StateMachine> StateMachine {
            get {
                return this.stateMachineField;
            }
            set {
                this.stateMachineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Signal")]
        public System.Collections.Generic.List<InstrumentControlScreen.Signal> Signal {
            get {
                return this.signalField;
            }
            set {
                this.signalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Pattern {
            get {
                return this.patternField;
            }
            set {
                this.patternField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GroupType {
        
        private int idField;
        
        private string titleField;
        
        private int priorityField;
        
        private GroupTypeStyle styleField;
        
        private int parentGroupIDField;
        
        private bool collapsedField;
        
        public GroupType() {
            this.priorityField = 0;
            this.styleField = GroupTypeStyle.Frame;
            this.parentGroupIDField = -1;
            this.collapsedField = false;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrioritySpecified { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(GroupTypeStyle.Frame)]
        public GroupTypeStyle Style {
            get {
                return this.styleField;
            }
            set {
                this.styleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int ParentGroupID {
            get {
                return this.parentGroupIDField;
            }
            set {
                this.parentGroupIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Collapsed {
            get {
                return this.collapsedField;
            }
            set {
                this.collapsedField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ControlScreenConfigTypeModules {
        
        private System.Collections.Generic.List<ModuleType> moduleField;
        
        private string commentField;
        
        [System.Xml.Serialization.XmlElementAttribute("Module")]
        public System.Collections.Generic.List<ModuleType> Module {
            get {
                return this.moduleField;
            }
            set {
                this.moduleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class StringsLocale {
        
        private System.Collections.Generic.List<StringsLocaleString> stringField;
        
        private string patternField;
        
        [System.Xml.Serialization.XmlElementAttribute("String")]
        public System.Collections.Generic.List<StringsLocaleString> String {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Pattern {
            get {
                return this.patternField;
            }
            set {
                this.patternField = value;
            }
        }
    }
    /// <summary>One replacement of a string set: the text that stands for ID.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class StringsLocaleString {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID { get; set; }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Text { get; set; }
    }
}
