namespace Agilent.Data
{
    using System.Diagnostics;
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class VirtualInstrument {
        
        private System.DateTime timestampField;
        
        private string uniqueIdentifierField;
        
        private Location locationField;
        
        private string nameField;
        
        private string vITypeField;
        
        private Component[] componentsField;
        
        private DataItem[] dataItemsField;
        
        private Event[] eventsField;
        
        public System.DateTime Timestamp {
            get {
                return this.timestampField;
            }
            set {
                this.timestampField = value;
            }
        }
        
        public string UniqueIdentifier {
            get {
                return this.uniqueIdentifierField;
            }
            set {
                this.uniqueIdentifierField = value;
            }
        }
        
        public Location Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string VIType {
            get {
                return this.vITypeField;
            }
            set {
                this.vITypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Component", IsNullable=false)]
        public Component[] Components {
            get {
                return this.componentsField;
            }
            set {
                this.componentsField = value;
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
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Event", IsNullable=false)]
        public Event[] Events {
            get {
                return this.eventsField;
            }
            set {
                this.eventsField = value;
            }
        }
    }
}
