namespace Agilent.InstrDiag.Ctrl {
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SettingsAddons : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string folderField;
        
        private string nameField;
        
        private string versionField;
        
        private bool enabledField;
        
        private bool installedField;
        
        public SettingsAddons() {
            this.folderField = "";
            this.nameField = "";
            this.versionField = "";
            this.enabledField = true;
            this.installedField = true;
        }
        
        public string Folder {
            get {
                return this.folderField;
            }
            set {
                if ((this.folderField != value)) {
                    this.folderField = value;
                    this.RaisePropertyChanged("Folder");
                }
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                if ((this.nameField != value)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                if ((this.versionField != value)) {
                    this.versionField = value;
                    this.RaisePropertyChanged("Version");
                }
            }
        }
        
        public bool Enabled {
            get {
                return this.enabledField;
            }
            set {
                if ((this.enabledField != value)) {
                    this.enabledField = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }
        
        public bool Installed {
            get {
                return this.installedField;
            }
            set {
                if ((this.installedField != value)) {
                    this.installedField = value;
                    this.RaisePropertyChanged("Installed");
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
