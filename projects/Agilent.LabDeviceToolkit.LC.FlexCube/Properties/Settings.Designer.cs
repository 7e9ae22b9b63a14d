namespace Agilent.LabDeviceToolkit.LC.FlexCube.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OriginalPurgeFlow {
            get {
                return ((string)(this["OriginalPurgeFlow"]));
            }
            set {
                this["OriginalPurgeFlow"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OriginalPurgeTime {
            get {
                return ((string)(this["OriginalPurgeTime"]));
            }
            set {
                this["OriginalPurgeTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OriginalValuesNotYetRestored {
            get {
                return ((bool)(this["OriginalValuesNotYetRestored"]));
            }
            set {
                this["OriginalValuesNotYetRestored"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SolventSelectionValve {
            get {
                return ((int)(this["SolventSelectionValve"]));
            }
            set {
                this["SolventSelectionValve"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PurgeTime {
            get {
                return ((int)(this["PurgeTime"]));
            }
            set {
                this["PurgeTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("90000")]
        public int PurgeTimeout {
            get {
                return ((int)(this["PurgeTimeout"]));
            }
            set {
                this["PurgeTimeout"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FlexCubeHWLockIssuedByTest {
            get {
                return ((bool)(this["FlexCubeHWLockIssuedByTest"]));
            }
            set {
                this["FlexCubeHWLockIssuedByTest"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FlexCubePPMPLockIssuedByTest {
            get {
                return ((bool)(this["FlexCubePPMPLockIssuedByTest"]));
            }
            set {
                this["FlexCubePPMPLockIssuedByTest"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FlexCubeSSVLockIssuedByTest {
            get {
                return ((bool)(this["FlexCubeSSVLockIssuedByTest"]));
            }
            set {
                this["FlexCubeSSVLockIssuedByTest"] = value;
            }
        }
    }
}
