namespace Agilent.Data
{
    using System.Diagnostics;
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class Module {
        
        private string vendorField;
        
        private string productNameField;
        
        private string productLineField;
        
        private string serialNumberField;
        
        private string serialNumberInputField;
        
        private string fWRevisionField;
        
        private string optionsField;
        
        private Event[] eventsField;
        
        private DataItem[] dataItemsField;

        public Module() {
            this.serialNumberInputField = "TalkerDevice_WithNoInput";
        }
        
        public string Vendor {
            get {
                return this.vendorField;
            }
            set {
                this.vendorField = value;
            }
        }
        
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
        
        public string ProductLine {
            get {
                return this.productLineField;
            }
            set {
                this.productLineField = value;
            }
        }
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public string SerialNumberInput {
            get {
                return this.serialNumberInputField;
            }
            set {
                this.serialNumberInputField = value;
            }
        }
        
        public string FWRevision {
            get {
                return this.fWRevisionField;
            }
            set {
                this.fWRevisionField = value;
            }
        }
        
        public string Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Event", IsNullable=false)]
        public Event[] Events {
            get {
                return this.eventsField;
            }
            set {
                this.eventsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("DataItem", IsNullable=false)]
        public DataItem[] DataItems {
            get {
                return this.dataItemsField;
            }
            set {
                this.dataItemsField = value;
            }
        }

        public string Location{ set; get;}
    }
}
