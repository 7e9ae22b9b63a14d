namespace Agilent.LabDeviceToolkit.LC.Samplers {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DelayVolumeCalibrationResourceStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DelayVolumeCalibrationResourceStrings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings", typeof(DelayVolumeCalibrationResourceStrings).Assembly);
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
        ///   Looks up a localized string similar to Absorbance [AU].
        /// </summary>
        internal static string DVCAbsorbanceAU {
            get {
                return ResourceManager.GetString("DVCAbsorbanceAU", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inflection points.
        /// </summary>
        internal static string DVCInflectionPoints {
            get {
                return ResourceManager.GetString("DVCInflectionPoints", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manually.
        /// </summary>
        internal static string DVCManually {
            get {
                return ResourceManager.GetString("DVCManually", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Maxima.
        /// </summary>
        internal static string DVCMaxima {
            get {
                return ResourceManager.GetString("DVCMaxima", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to n/a.
        /// </summary>
        internal static string DVCNotApplicable {
            get {
                return ResourceManager.GetString("DVCNotApplicable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to External pump.
        /// </summary>
        internal static string DVCPumpExternalControl {
            get {
                return ResourceManager.GetString("DVCPumpExternalControl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Peak slope (unmodified).
        /// </summary>
        internal static string DVCSignalMarkerPeakSlopeUnmodified {
            get {
                return ResourceManager.GetString("DVCSignalMarkerPeakSlopeUnmodified", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start the external pump now with a flow of {0}.{1}Click OK when the pump runs..
        /// </summary>
        internal static string DVCStartExternalPumpNow {
            get {
                return ResourceManager.GetString("DVCStartExternalPumpNow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Waiting for the manual injection....
        /// </summary>
        internal static string DVCWaitingForManualInjection {
            get {
                return ResourceManager.GetString("DVCWaitingForManualInjection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to These devices are not ready: {0}. Retry, or cancel the calibration?.
        /// </summary>
        internal static string DVCWarningNotReadyDevicesRetryCancel {
            get {
                return ResourceManager.GetString("DVCWarningNotReadyDevicesRetryCancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The module is in error state..
        /// </summary>
        internal static string ErrorStateError {
            get {
                return ResourceManager.GetString("ErrorStateError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} ml/min.
        /// </summary>
        internal static string FormatTimeWithUnitMLPerMin {
            get {
                return ResourceManager.GetString("FormatTimeWithUnitMLPerMin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} min.
        /// </summary>
        internal static string FormatTimeWithUnitMin {
            get {
                return ResourceManager.GetString("FormatTimeWithUnitMin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} µl.
        /// </summary>
        internal static string FormatVolumeWithUnit {
            get {
                return ResourceManager.GetString("FormatVolumeWithUnit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The needle is bent. Replace the needle before you go on..
        /// </summary>
        internal static string MessageNeedleBent {
            get {
                return ResourceManager.GetString("MessageNeedleBent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The sampler's door is open. Please close it..
        /// </summary>
        internal static string MessageSamplersDoorOpenedPleaseClose {
            get {
                return ResourceManager.GetString("MessageSamplersDoorOpenedPleaseClose", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The detector lamps are still turned on. Do you want them to be turned off?.
        /// </summary>
        internal static string MessageTheDetectorLampsAreStillTurnedOnDoYouWantThemToBeTurnedOff {
            get {
                return ResourceManager.GetString("MessageTheDetectorLampsAreStillTurnedOnDoYouWantThemToBeTurnedOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The detector's UV lamp is still turned on. Do you want it to be turned off?.
        /// </summary>
        internal static string MessageTheDetectorUVLampsIsStillTurnedOnDoYouWantItToBeTurnedOff {
            get {
                return ResourceManager.GetString("MessageTheDetectorUVLampsIsStillTurnedOnDoYouWantItToBeTurnedOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The detector's VIS lamp is still turned on. Do you want it to be turned off?.
        /// </summary>
        internal static string MessageTheDetectorVISLampsIsStillTurnedOnDoYouWantItToBeTurnedOff {
            get {
                return ResourceManager.GetString("MessageTheDetectorVISLampsIsStillTurnedOnDoYouWantItToBeTurnedOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The pump is still running. Do you want it to be turned off?.
        /// </summary>
        internal static string MessageThePumpIsStillRunningDoYouWantItToBeTurnedOff {
            get {
                return ResourceManager.GetString("MessageThePumpIsStillRunningDoYouWantItToBeTurnedOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The well plate is not configured..
        /// </summary>
        internal static string MessageWPNotConfigured {
            get {
                return ResourceManager.GetString("MessageWPNotConfigured", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The well plate tray is missing. Insert the tray and click OK..
        /// </summary>
        internal static string MessageWPTrayMissing {
            get {
                return ResourceManager.GetString("MessageWPTrayMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The needle is bent..
        /// </summary>
        internal static string NeedleStateBent {
            get {
                return ResourceManager.GetString("NeedleStateBent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} s.
        /// </summary>
        internal static string ResultValueSeconds {
            get {
                return ResourceManager.GetString("ResultValueSeconds", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Initializing the detector....
        /// </summary>
        internal static string StatusInitializingDetector {
            get {
                return ResourceManager.GetString("StatusInitializingDetector", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Initializing the injector....
        /// </summary>
        internal static string StatusInitializingInjector {
            get {
                return ResourceManager.GetString("StatusInitializingInjector", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Initializing the pump....
        /// </summary>
        internal static string StatusInitializingPump {
            get {
                return ResourceManager.GetString("StatusInitializingPump", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove the tray from {0} before you proceed..
        /// </summary>
        internal static string StatusRemoveTrayFromDeviceBeforeProceed {
            get {
                return ResourceManager.GetString("StatusRemoveTrayFromDeviceBeforeProceed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The test was aborted after an error of {0}:{1}{2} ({3}).
        /// </summary>
        internal static string TestAbortAfterDeviceError {
            get {
                return ResourceManager.GetString("TestAbortAfterDeviceError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The detector reports an error: {0} ({1}).
        /// </summary>
        internal static string TestCommentDetectorErrorMessage {
            get {
                return ResourceManager.GetString("TestCommentDetectorErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The detector is not supported..
        /// </summary>
        internal static string TestCommentDetectorIsNotSupported {
            get {
                return ResourceManager.GetString("TestCommentDetectorIsNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The fraction collector reports an error: {0} ({1}).
        /// </summary>
        internal static string TestCommentFractionCollectorErrorMessage {
            get {
                return ResourceManager.GetString("TestCommentFractionCollectorErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The injector reports an error: {0} ({1}).
        /// </summary>
        internal static string TestCommentInjectorErrorMessage {
            get {
                return ResourceManager.GetString("TestCommentInjectorErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The tray configuration is invalid..
        /// </summary>
        internal static string TestCommentInvalidTrayConfiguration {
            get {
                return ResourceManager.GetString("TestCommentInvalidTrayConfiguration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The pump reports an error: {0} ({1}).
        /// </summary>
        internal static string TestCommentPumpErrorMessage {
            get {
                return ResourceManager.GetString("TestCommentPumpErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Waiting for the clustered devices:{0}.
        /// </summary>
        internal static string WaitingForMissingClusteredDevices {
            get {
                return ResourceManager.GetString("WaitingForMissingClusteredDevices", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
