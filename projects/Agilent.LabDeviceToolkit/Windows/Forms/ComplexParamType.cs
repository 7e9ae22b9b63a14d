namespace Agilent.LabDeviceToolkit.Windows.Forms {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SignalParamType))]
    public class ComplexParamType {
        
        private string nameField;
        
        private bool hasDataField;

        private bool hasDataFieldSpecified;

        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool HasData {
            get {
                return this.hasDataField;
            }
            set {
                this.hasDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasDataSpecified {
            get {
                return this.hasDataFieldSpecified;
            }
            set {
                this.hasDataFieldSpecified = value;
            }
        }
    }
}
