namespace Agilent.LabDeviceToolkit.LC.Pumps {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Pumps.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dialog Error Prompt Firmware Version.
        /// </summary>
        internal static string DialogErrorPromptFirmwareVersion {
            get {
                return ResourceManager.GetString("DialogErrorPromptFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dialog Prompt Blanknut Pump Outlet.
        /// </summary>
        internal static string DialogPromptBlanknutPumpOutlet {
            get {
                return ResourceManager.GetString("DialogPromptBlanknutPumpOutlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Err Could Not Start Leak Measurement.
        /// </summary>
        internal static string ErrCouldNotStartLeakMeasurement {
            get {
                return ResourceManager.GetString("ErrCouldNotStartLeakMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Downloading Cosy List.
        /// </summary>
        internal static string ErrorDownloadingCosyList {
            get {
                return ResourceManager.GetString("ErrorDownloadingCosyList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Not Tightened Blanknut.
        /// </summary>
        internal static string ErrorNotTightenedBlanknut {
            get {
                return ResourceManager.GetString("ErrorNotTightenedBlanknut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Open Rd Channel.
        /// </summary>
        internal static string ErrorOpenRdChannel {
            get {
                return ResourceManager.GetString("ErrorOpenRdChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Pump Leak Too High.
        /// </summary>
        internal static string ErrorPumpLeakTooHigh {
            get {
                return ResourceManager.GetString("ErrorPumpLeakTooHigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Pump On.
        /// </summary>
        internal static string ErrorPumpOn {
            get {
                return ResourceManager.GetString("ErrorPumpOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak Test ALSClose Front Door.
        /// </summary>
        internal static string LeakTestALSCloseFrontDoor {
            get {
                return ResourceManager.GetString("LeakTestALSCloseFrontDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak Test ALSConnect Flow Path Desc.
        /// </summary>
        internal static string LeakTestALSConnectFlowPathDesc {
            get {
                return ResourceManager.GetString("LeakTestALSConnectFlowPathDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Close Purge Valve Step Desc.
        /// </summary>
        internal static string OpenClosePurgeValve_StepDesc {
            get {
                return ResourceManager.GetString("OpenClosePurgeValve_StepDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Purge Valve To Release Pressure Step Desc.
        /// </summary>
        internal static string OpenPurgeValveToReleasePressure_StepDesc {
            get {
                return ResourceManager.GetString("OpenPurgeValveToReleasePressure_StepDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump Head Install Dialog Prompt.
        /// </summary>
        internal static string PumpHeadInstallDialogPrompt {
            get {
                return ResourceManager.GetString("PumpHeadInstallDialogPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump Head Remove Dialog Prompt.
        /// </summary>
        internal static string PumpHeadRemoveDialogPrompt {
            get {
                return ResourceManager.GetString("PumpHeadRemoveDialogPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel A.
        /// </summary>
        internal static string PurgeChannel_A {
            get {
                return ResourceManager.GetString("PurgeChannel_A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel A1.
        /// </summary>
        internal static string PurgeChannel_A1 {
            get {
                return ResourceManager.GetString("PurgeChannel_A1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel A2.
        /// </summary>
        internal static string PurgeChannel_A2 {
            get {
                return ResourceManager.GetString("PurgeChannel_A2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel B.
        /// </summary>
        internal static string PurgeChannel_B {
            get {
                return ResourceManager.GetString("PurgeChannel_B", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel B1.
        /// </summary>
        internal static string PurgeChannel_B1 {
            get {
                return ResourceManager.GetString("PurgeChannel_B1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel B2.
        /// </summary>
        internal static string PurgeChannel_B2 {
            get {
                return ResourceManager.GetString("PurgeChannel_B2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel C.
        /// </summary>
        internal static string PurgeChannel_C {
            get {
                return ResourceManager.GetString("PurgeChannel_C", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Channel D.
        /// </summary>
        internal static string PurgeChannel_D {
            get {
                return ResourceManager.GetString("PurgeChannel_D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Label Channels.
        /// </summary>
        internal static string PurgeLabelChannels {
            get {
                return ResourceManager.GetString("PurgeLabelChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Label Flow.
        /// </summary>
        internal static string PurgeLabelFlow {
            get {
                return ResourceManager.GetString("PurgeLabelFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Label Time.
        /// </summary>
        internal static string PurgeLabelTime {
            get {
                return ResourceManager.GetString("PurgeLabelTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Comment Invalid Firmware Version.
        /// </summary>
        internal static string ResultCommentInvalidFirmwareVersion {
            get {
                return ResourceManager.GetString("ResultCommentInvalidFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Comment Leak Above10u Liters.
        /// </summary>
        internal static string ResultCommentLeakAbove10uLiters {
            get {
                return ResourceManager.GetString("ResultCommentLeakAbove10uLiters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Leak Maximum Reached.
        /// </summary>
        internal static string ResultLeakMaximumReached {
            get {
                return ResourceManager.GetString("ResultLeakMaximumReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Leak Minimum.
        /// </summary>
        internal static string ResultLeakMinimum {
            get {
                return ResourceManager.GetString("ResultLeakMinimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result Leak Minimum 0 5u L.
        /// </summary>
        internal static string ResultLeakMinimum_0_5uL {
            get {
                return ResourceManager.GetString("ResultLeakMinimum_0_5uL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step Desc Enter Maximum Allowed Pressure.
        /// </summary>
        internal static string StepDescEnterMaximumAllowedPressure {
            get {
                return ResourceManager.GetString("StepDescEnterMaximumAllowedPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step Name Flush System.
        /// </summary>
        internal static string StepNameFlushSystem {
            get {
                return ResourceManager.GetString("StepNameFlushSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Err Init Pump Timeout.
        /// </summary>
        internal static string ErrInitPumpTimeout {
            get {
                return ResourceManager.GetString("ErrInitPumpTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Label Flow Nano Cap.
        /// </summary>
        internal static string PurgeLabelFlowNanoCap {
            get {
                return ResourceManager.GetString("PurgeLabelFlowNanoCap", resourceCulture);
            }
        }
    }
}
