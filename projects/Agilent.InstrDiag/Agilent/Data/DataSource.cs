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
    public partial class DataSource {
        
        private string oSVersionField;
        
        private DSLocation dSLocationField;
        
        private string hostnameField;
        
        private string dSTypeField;
        
        private string dSNameField;
        
        private string dSRevisionField;
        
        private VirtualInstrument[] virtualInstrumentsField;
        
        public string OSVersion {
            get {
                return this.oSVersionField;
            }
            set {
                this.oSVersionField = value;
            }
        }
        
        public DSLocation DSLocation {
            get {
                return this.dSLocationField;
            }
            set {
                this.dSLocationField = value;
            }
        }
        
        public string Hostname {
            get {
                return this.hostnameField;
            }
            set {
                this.hostnameField = value;
            }
        }
        
        public string DSType {
            get {
                return this.dSTypeField;
            }
            set {
                this.dSTypeField = value;
            }
        }
        
        public string DSName {
            get {
                return this.dSNameField;
            }
            set {
                this.dSNameField = value;
            }
        }
        
        public string DSRevision {
            get {
                return this.dSRevisionField;
            }
            set {
                this.dSRevisionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("VirtualInstrument", IsNullable=false)]
        public VirtualInstrument[] VirtualInstruments {
            get {
                return this.virtualInstrumentsField;
            }
            set {
                this.virtualInstrumentsField = value;
            }
        }
    }
}
