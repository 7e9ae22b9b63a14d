namespace Agilent.InstrDiag.Ctrl {
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SettingsSystemReportInactiveSections : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string identifierField;
        
        public SettingsSystemReportInactiveSections() {
            this.identifierField = "";
        }
        
        public string Identifier {
            get {
                return this.identifierField;
            }
            set {
                if ((this.identifierField != value)) {
                    this.identifierField = value;
                    this.RaisePropertyChanged("Identifier");
                }
            }
        }
        
        [field: System.NonSerializedAttribute()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler eventHandler = this.PropertyChanged;
            if ((eventHandler != null)) {
                eventHandler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
