namespace Agilent.InstrDiag.Ctrl {
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SettingsSynchronization : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string sharePathField;
        
        private SettingsSynchronizationDoAutomaticallyWhen doAutomaticallyWhenField;
        
        public SettingsSynchronization() {
            this.sharePathField = "";
            this.doAutomaticallyWhenField = SettingsSynchronizationDoAutomaticallyWhen.Never;
        }
        
        public string SharePath {
            get {
                return this.sharePathField.TrimEnd(new char[] {
                            '\\'});
            }
            set {
                value = value.TrimEnd(new char[] {
                        '\\'});
                if ((this.sharePathField != value)) {
                    this.sharePathField = value;
                    this.RaisePropertyChanged("SharePath");
                }
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(SettingsSynchronizationDoAutomaticallyWhen.Never)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public SettingsSynchronizationDoAutomaticallyWhen DoAutomaticallyWhen {
            get {
                return this.doAutomaticallyWhenField;
            }
            set {
                if ((this.doAutomaticallyWhenField != value)) {
                    this.doAutomaticallyWhenField = value;
                    this.RaisePropertyChanged("DoAutomaticallyWhen");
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
