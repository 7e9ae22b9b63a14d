namespace Agilent.InstrDiag.Ctrl {
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SettingsContact : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nameField;
        
        private bool filterExpLogField;
        
        private bool filterExpEmfField;
        
        private bool filterExpDiagField;
        
        private int filterEmfField;
        
        private int filterLogTimeField;
        
        private System.Collections.Generic.List<string> filterLogSourceField;
        
        private System.Collections.Generic.List<string> filterLogDeviceField;
        
        private System.Collections.Generic.List<string> filterLogSystemField;
        
        private System.Collections.Generic.List<string> expandedSystemsField;
        
        private bool comConnectField;
        
        private System.Collections.Generic.List<string> reconnectField;
        
        private int csSplitSigField;
        
        private bool csSplitMinField;
        
        private bool csSplitMaxField;
        
        private bool showToolsField;
        
        private bool showTestsField;
        
        private bool showCalibrationsField;
        
        private bool navigationHiddenField;
        
        private SettingsContactPrintFormSize printFormSizeField;
        
        public SettingsContact() {
            this.nameField = "";
            this.filterExpLogField = false;
            this.filterExpEmfField = false;
            this.filterExpDiagField = false;
            this.filterEmfField = 0;
            this.filterLogTimeField = 0;
            this.filterLogSourceField = new System.Collections.Generic.List<string>();
            this.filterLogDeviceField = new System.Collections.Generic.List<string>();
            this.filterLogSystemField = new System.Collections.Generic.List<string>();
            this.expandedSystemsField = new System.Collections.Generic.List<string>();
            this.comConnectField = false;
            this.reconnectField = new System.Collections.Generic.List<string>();
            this.csSplitSigField = 328;
            this.csSplitMinField = false;
            this.csSplitMaxField = false;
            this.showToolsField = true;
            this.showTestsField = true;
            this.showCalibrationsField = true;
            this.navigationHiddenField = false;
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
        
        public bool FilterExpLog {
            get {
                return this.filterExpLogField;
            }
            set {
                if ((this.filterExpLogField != value)) {
                    this.filterExpLogField = value;
                    this.RaisePropertyChanged("FilterExpLog");
                }
            }
        }
        
        public bool FilterExpEmf {
            get {
                return this.filterExpEmfField;
            }
            set {
                if ((this.filterExpEmfField != value)) {
                    this.filterExpEmfField = value;
                    this.RaisePropertyChanged("FilterExpEmf");
                }
            }
        }
        
        public bool FilterExpDiag {
            get {
                return this.filterExpDiagField;
            }
            set {
                if ((this.filterExpDiagField != value)) {
                    this.filterExpDiagField = value;
                    this.RaisePropertyChanged("FilterExpDiag");
                }
            }
        }
        
        public int FilterEmf {
            get {
                return this.filterEmfField;
            }
            set {
                if ((this.filterEmfField != value)) {
                    this.filterEmfField = value;
                    this.RaisePropertyChanged("FilterEmf");
                }
            }
        }
        
        public int FilterLogTime {
            get {
                return this.filterLogTimeField;
            }
            set {
                if ((this.filterLogTimeField != value)) {
                    this.filterLogTimeField = value;
                    this.RaisePropertyChanged("FilterLogTime");
                }
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Source", IsNullable=false)]
        public System.Collections.Generic.List<string> FilterLogSource {
            get {
                return this.filterLogSourceField;
            }
            set {
                if ((this.filterLogSourceField != value)) {
                    this.filterLogSourceField = value;
                    this.RaisePropertyChanged("FilterLogSource");
                }
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Device", IsNullable=false)]
        public System.Collections.Generic.List<string> FilterLogDevice {
            get {
                return this.filterLogDeviceField;
            }
            set {
                if ((this.filterLogDeviceField != value)) {
                    this.filterLogDeviceField = value;
                    this.RaisePropertyChanged("FilterLogDevice");
                }
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("System", IsNullable=false)]
        public System.Collections.Generic.List<string> FilterLogSystem {
            get {
                return this.filterLogSystemField;
            }
            set {
                if ((this.filterLogSystemField != value)) {
                    this.filterLogSystemField = value;
                    this.RaisePropertyChanged("FilterLogSystem");
                }
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("System", IsNullable=false)]
        public System.Collections.Generic.List<string> ExpandedSystems {
            get {
                return this.expandedSystemsField;
            }
            set {
                if ((this.expandedSystemsField != value)) {
                    this.expandedSystemsField = value;
                    this.RaisePropertyChanged("ExpandedSystems");
                }
            }
        }
        
        public bool ComConnect {
            get {
                return this.comConnectField;
            }
            set {
                if ((this.comConnectField != value)) {
                    this.comConnectField = value;
                    this.RaisePropertyChanged("ComConnect");
                }
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("System", IsNullable=false)]
        public System.Collections.Generic.List<string> Reconnect {
            get {
                return this.reconnectField;
            }
            set {
                if ((this.reconnectField != value)) {
                    this.reconnectField = value;
                    this.RaisePropertyChanged("Reconnect");
                }
            }
        }
        
        public int CsSplitSig {
            get {
                return this.csSplitSigField;
            }
            set {
                if ((this.csSplitSigField != value)) {
                    this.csSplitSigField = value;
                    this.RaisePropertyChanged("CsSplitSig");
                }
            }
        }
        
        public bool CsSplitMin {
            get {
                return this.csSplitMinField;
            }
            set {
                if ((this.csSplitMinField != value)) {
                    this.csSplitMinField = value;
                    this.RaisePropertyChanged("CsSplitMin");
                }
            }
        }
        
        public bool CsSplitMax {
            get {
                return this.csSplitMaxField;
            }
            set {
                if ((this.csSplitMaxField != value)) {
                    this.csSplitMaxField = value;
                    this.RaisePropertyChanged("CsSplitMax");
                }
            }
        }
        
        public bool ShowTools {
            get {
                return this.showToolsField;
            }
            set {
                if ((this.showToolsField != value)) {
                    this.showToolsField = value;
                    this.RaisePropertyChanged("ShowTools");
                }
            }
        }
        
        public bool ShowTests {
            get {
                return this.showTestsField;
            }
            set {
                if ((this.showTestsField != value)) {
                    this.showTestsField = value;
                    this.RaisePropertyChanged("ShowTests");
                }
            }
        }
        
        public bool ShowCalibrations {
            get {
                return this.showCalibrationsField;
            }
            set {
                if ((this.showCalibrationsField != value)) {
                    this.showCalibrationsField = value;
                    this.RaisePropertyChanged("ShowCalibrations");
                }
            }
        }
        
        public bool NavigationHidden {
            get {
                return this.navigationHiddenField;
            }
            set {
                if ((this.navigationHiddenField != value)) {
                    this.navigationHiddenField = value;
                    this.RaisePropertyChanged("NavigationHidden");
                }
            }
        }
        
        public SettingsContactPrintFormSize PrintFormSize {
            get {
                return this.printFormSizeField;
            }
            set {
                if ((this.printFormSizeField != value)) {
                    this.printFormSizeField = value;
                    this.RaisePropertyChanged("PrintFormSize");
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
        
        public System.Drawing.Size PrintSize {
            get {
                if ((this.PrintFormSize == null)) {
                    this.PrintFormSize = new SettingsContactPrintFormSize();
                }
                return new System.Drawing.Size(this.PrintFormSize.Width, this.PrintFormSize.Height);
            }
            set {
                this.PrintFormSize = new SettingsContactPrintFormSize();
                this.PrintFormSize.Width = value.Width;
                this.PrintFormSize.Height = value.Height;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("ZalraLio", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SettingsContactPrintFormSize : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int widthField;
        
        private int heightField;
        
        public SettingsContactPrintFormSize() {
            this.widthField = 800;
            this.heightField = 600;
        }
        
        public int Width {
            get {
                return this.widthField;
            }
            set {
                if ((this.widthField != value)) {
                    this.widthField = value;
                    this.RaisePropertyChanged("Width");
                }
            }
        }
        
        public int Height {
            get {
                return this.heightField;
            }
            set {
                if ((this.heightField != value)) {
                    this.heightField = value;
                    this.RaisePropertyChanged("Height");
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
