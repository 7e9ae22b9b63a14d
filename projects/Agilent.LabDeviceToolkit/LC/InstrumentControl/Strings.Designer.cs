namespace Agilent.LabDeviceToolkit.LC.InstrumentControl {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A cluster partner of {0} is missing.
        /// </summary>
        internal static string AfracoPreReqMissingClusterPartner {
            get {
                return ResourceManager.GetString("AfracoPreReqMissingClusterPartner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn off the pumps clustered with {0}.
        /// </summary>
        internal static string AfracoPreReqTurnOffPumps {
            get {
                return ResourceManager.GetString("AfracoPreReqTurnOffPumps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel {0} is not valid.
        /// </summary>
        internal static string ChannelNotValid {
            get {
                return ResourceManager.GetString("ChannelNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: aborting purge failed.
        /// </summary>
        internal static string ErrAbortingPurgeFailed {
            get {
                return ResourceManager.GetString("ErrAbortingPurgeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: cetus park head fail.
        /// </summary>
        internal static string ErrCetusParkHeadFail {
            get {
                return ResourceManager.GetString("ErrCetusParkHeadFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: could not open trace cu.
        /// </summary>
        internal static string ErrCouldNotOpenTraceCU {
            get {
                return ResourceManager.GetString("ErrCouldNotOpenTraceCU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: could not start leak measurement.
        /// </summary>
        internal static string ErrCouldNotStartLeakMeasurement {
            get {
                return ResourceManager.GetString("ErrCouldNotStartLeakMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: download cosy leak failed.
        /// </summary>
        internal static string ErrDownloadCosyLeakFailed {
            get {
                return ResourceManager.GetString("ErrDownloadCosyLeakFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: invalid composition.
        /// </summary>
        internal static string ErrInvalidComposition {
            get {
                return ResourceManager.GetString("ErrInvalidComposition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: leak fail exceed duration.
        /// </summary>
        internal static string ErrLeakFailExceedDuration {
            get {
                return ResourceManager.GetString("ErrLeakFailExceedDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: leak fail exceed max flow.
        /// </summary>
        internal static string ErrLeakFailExceedMaxFlow {
            get {
                return ResourceManager.GetString("ErrLeakFailExceedMaxFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: leak fail pressure to low.
        /// </summary>
        internal static string ErrLeakFailPressureToLow {
            get {
                return ResourceManager.GetString("ErrLeakFailPressureToLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: leak measurement did not start as pressure exceeded.
        /// </summary>
        internal static string ErrLeakMeasurementDidNotStartAsPressureExceeded {
            get {
                return ResourceManager.GetString("ErrLeakMeasurementDidNotStartAsPressureExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: leak quality2.
        /// </summary>
        internal static string ErrLeakQuality2 {
            get {
                return ResourceManager.GetString("ErrLeakQuality2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: leak quality3.
        /// </summary>
        internal static string ErrLeakQuality3 {
            get {
                return ResourceManager.GetString("ErrLeakQuality3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: major leak.
        /// </summary>
        internal static string ErrMajorLeak {
            get {
                return ResourceManager.GetString("ErrMajorLeak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: measure leak failed.
        /// </summary>
        internal static string ErrMeasureLeakFailed {
            get {
                return ResourceManager.GetString("ErrMeasureLeakFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak measurement failed on channel {0}.
        /// </summary>
        internal static string ErrMeasureLeakFailedWithChannel {
            get {
                return ResourceManager.GetString("ErrMeasureLeakFailedWithChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: measure leak timed out.
        /// </summary>
        internal static string ErrMeasureLeakTimedOut {
            get {
                return ResourceManager.GetString("ErrMeasureLeakTimedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak measurement timed out on channel {0}.
        /// </summary>
        internal static string ErrMeasureLeakTimedOutWithChannel {
            get {
                return ResourceManager.GetString("ErrMeasureLeakTimedOutWithChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: move needle seat.
        /// </summary>
        internal static string ErrMoveNeedleSeat {
            get {
                return ResourceManager.GetString("ErrMoveNeedleSeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: moving needle seat timeout.
        /// </summary>
        internal static string ErrMovingNeedleSeatTimeout {
            get {
                return ResourceManager.GetString("ErrMovingNeedleSeatTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: needle to blindseat failed.
        /// </summary>
        internal static string ErrNeedleToBlindseatFailed {
            get {
                return ResourceManager.GetString("ErrNeedleToBlindseatFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: needle to wash failed.
        /// </summary>
        internal static string ErrNeedleToWashFailed {
            get {
                return ResourceManager.GetString("ErrNeedleToWashFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: needle to waste failed.
        /// </summary>
        internal static string ErrNeedleToWasteFailed {
            get {
                return ResourceManager.GetString("ErrNeedleToWasteFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: over pressure while parking.
        /// </summary>
        internal static string ErrOverPressureWhileParking {
            get {
                return ResourceManager.GetString("ErrOverPressureWhileParking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: pressure not reached.
        /// </summary>
        internal static string ErrPressureNotReached {
            get {
                return ResourceManager.GetString("ErrPressureNotReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: pressure ripple.
        /// </summary>
        internal static string ErrPressureRipple {
            get {
                return ResourceManager.GetString("ErrPressureRipple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: pressure spike.
        /// </summary>
        internal static string ErrPressureSpike {
            get {
                return ResourceManager.GetString("ErrPressureSpike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: prim leak cosy fail.
        /// </summary>
        internal static string ErrPrimLeakCosyFail {
            get {
                return ResourceManager.GetString("ErrPrimLeakCosyFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: prim leak timeout.
        /// </summary>
        internal static string ErrPrimLeakTimeout {
            get {
                return ResourceManager.GetString("ErrPrimLeakTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: prim major leak.
        /// </summary>
        internal static string ErrPrimMajorLeak {
            get {
                return ResourceManager.GetString("ErrPrimMajorLeak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: release pressure.
        /// </summary>
        internal static string ErrReleasePressure {
            get {
                return ResourceManager.GetString("ErrReleasePressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: ssv activation failed.
        /// </summary>
        internal static string ErrSSVActivationFailed {
            get {
                return ResourceManager.GetString("ErrSSVActivationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: sec leak fail.
        /// </summary>
        internal static string ErrSecLeakFail {
            get {
                return ResourceManager.GetString("ErrSecLeakFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: send impossible.
        /// </summary>
        internal static string ErrSendImpossible {
            get {
                return ResourceManager.GetString("ErrSendImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: set def hw config on unsupported device.
        /// </summary>
        internal static string ErrSetDefHWConfigOnUnsupportedDevice {
            get {
                return ResourceManager.GetString("ErrSetDefHWConfigOnUnsupportedDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: switch off failed.
        /// </summary>
        internal static string ErrSwitchOffFailed {
            get {
                return ResourceManager.GetString("ErrSwitchOffFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The firmware of module {0} is too old for the system leak test (at least {1} needed).
        /// </summary>
        internal static string ErrSystemLeakFWTooOld {
            get {
                return ResourceManager.GetString("ErrSystemLeakFWTooOld", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The system leak test is not implemented for module {0}.
        /// </summary>
        internal static string ErrSystemLeakNotImplemented {
            get {
                return ResourceManager.GetString("ErrSystemLeakNotImplemented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Module {0} does not match the expected type {1} for the system leak test.
        /// </summary>
        internal static string ErrSystemLeakTypeOtypeMismatch {
            get {
                return ResourceManager.GetString("ErrSystemLeakTypeOtypeMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout.
        /// </summary>
        internal static string ErrTimeout {
            get {
                return ResourceManager.GetString("ErrTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: timeout wait purge end.
        /// </summary>
        internal static string ErrTimeoutWaitPurgeEnd {
            get {
                return ResourceManager.GetString("ErrTimeoutWaitPurgeEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: timeout waiting signal characteristic.
        /// </summary>
        internal static string ErrTimeoutWaitingSignalCharacteristic {
            get {
                return ResourceManager.GetString("ErrTimeoutWaitingSignalCharacteristic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: unexpected event.
        /// </summary>
        internal static string ErrUnexpectedEvent {
            get {
                return ResourceManager.GetString("ErrUnexpectedEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: valve switch bypass failed.
        /// </summary>
        internal static string ErrValveSwitchBypassFailed {
            get {
                return ResourceManager.GetString("ErrValveSwitchBypassFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: valve switch left failed.
        /// </summary>
        internal static string ErrValveSwitchLeftFailed {
            get {
                return ResourceManager.GetString("ErrValveSwitchLeftFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: valve switch mainpass failed.
        /// </summary>
        internal static string ErrValveSwitchMainpassFailed {
            get {
                return ResourceManager.GetString("ErrValveSwitchMainpassFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: valve switch right failed.
        /// </summary>
        internal static string ErrValveSwitchRightFailed {
            get {
                return ResourceManager.GetString("ErrValveSwitchRightFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: valve switching not allowed.
        /// </summary>
        internal static string ErrValveSwitchingNotAllowed {
            get {
                return ResourceManager.GetString("ErrValveSwitchingNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position invalid position.
        /// </summary>
        internal static string FlexCubePositionInvalidPosition {
            get {
                return ResourceManager.GetString("FlexCubePositionInvalidPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position no switch at paramter restauration.
        /// </summary>
        internal static string FlexCubePositionNoSwitchAtParamterRestauration {
            get {
                return ResourceManager.GetString("FlexCubePositionNoSwitchAtParamterRestauration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position toggle as time table command.
        /// </summary>
        internal static string FlexCubePositionToggleAsTimeTableCommand {
            get {
                return ResourceManager.GetString("FlexCubePositionToggleAsTimeTableCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position toggle at begin of run.
        /// </summary>
        internal static string FlexCubePositionToggleAtBeginOfRun {
            get {
                return ResourceManager.GetString("FlexCubePositionToggleAtBeginOfRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position toggle at end of analysis.
        /// </summary>
        internal static string FlexCubePositionToggleAtEndOfAnalysis {
            get {
                return ResourceManager.GetString("FlexCubePositionToggleAtEndOfAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position toggle at end of postrun.
        /// </summary>
        internal static string FlexCubePositionToggleAtEndOfPostrun {
            get {
                return ResourceManager.GetString("FlexCubePositionToggleAtEndOfPostrun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position toggle at end of run.
        /// </summary>
        internal static string FlexCubePositionToggleAtEndOfRun {
            get {
                return ResourceManager.GetString("FlexCubePositionToggleAtEndOfRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flex cube position toggle at prepare.
        /// </summary>
        internal static string FlexCubePositionToggleAtPrepare {
            get {
                return ResourceManager.GetString("FlexCubePositionToggleAtPrepare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve bypass.
        /// </summary>
        internal static string InjValve_Bypass {
            get {
                return ResourceManager.GetString("InjValve_Bypass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve bypass analytical.
        /// </summary>
        internal static string InjValve_BypassAnalytical {
            get {
                return ResourceManager.GetString("InjValve_BypassAnalytical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve bypass prep.
        /// </summary>
        internal static string InjValve_BypassPrep {
            get {
                return ResourceManager.GetString("InjValve_BypassPrep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot switch to position {0}: not supported for this option.
        /// </summary>
        internal static string InjValve_CannotSwitchToPositionNotSupportedForThisOption {
            get {
                return ResourceManager.GetString("InjValve_CannotSwitchToPositionNotSupportedForThisOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot switch to unknown position {0}.
        /// </summary>
        internal static string InjValve_CannotSwitchUnknownPosition {
            get {
                return ResourceManager.GetString("InjValve_CannotSwitchUnknownPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while switching to {0}.
        /// </summary>
        internal static string InjValve_ErrorWhileSwitchingTo {
            get {
                return ResourceManager.GetString("InjValve_ErrorWhileSwitchingTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve left needle.
        /// </summary>
        internal static string InjValve_LeftNeedle {
            get {
                return ResourceManager.GetString("InjValve_LeftNeedle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve mainpass.
        /// </summary>
        internal static string InjValve_Mainpass {
            get {
                return ResourceManager.GetString("InjValve_Mainpass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve mainpass analytical.
        /// </summary>
        internal static string InjValve_MainpassAnalytical {
            get {
                return ResourceManager.GetString("InjValve_MainpassAnalytical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve mainpass prep.
        /// </summary>
        internal static string InjValve_MainpassPrep {
            get {
                return ResourceManager.GetString("InjValve_MainpassPrep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj valve right needle.
        /// </summary>
        internal static string InjValve_RightNeedle {
            get {
                return ResourceManager.GetString("InjValve_RightNeedle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump solvent setting aqueous.
        /// </summary>
        internal static string PumpSolventSettingAqueous {
            get {
                return ResourceManager.GetString("PumpSolventSettingAqueous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump solvent setting currently active.
        /// </summary>
        internal static string PumpSolventSettingCurrentlyActive {
            get {
                return ResourceManager.GetString("PumpSolventSettingCurrentlyActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump solvent setting organic.
        /// </summary>
        internal static string PumpSolventSettingOrganic {
            get {
                return ResourceManager.GetString("PumpSolventSettingOrganic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge timeout reached.
        /// </summary>
        internal static string PurgeTimeoutReached {
            get {
                return ResourceManager.GetString("PurgeTimeoutReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration for fc recovery of solvent.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationForFCRecoveryOfSolvent {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationForFCRecoveryOfSolvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with a selection valve.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithASelectionValve {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithASelectionValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with digital triggers.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithDigitalTriggers {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithDigitalTriggers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with fraction collectors.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithFractionCollectors {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithFractionCollectors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cluster configuration with the service {0}.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithGenericService {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithGenericService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with hdr dad.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithHDRDad {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithHDRDad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with peak detection.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithPeakDetection {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithPeakDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with pump.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithPump {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service cluster configuration with volume control.
        /// </summary>
        internal static string RemoteServiceClusterConfigurationWithVolumeControl {
            get {
                return ResourceManager.GetString("RemoteServiceClusterConfigurationWithVolumeControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote service illegal attempt to configure.
        /// </summary>
        internal static string RemoteServiceIllegalAttemptToConfigure {
            get {
                return ResourceManager.GetString("RemoteServiceIllegalAttemptToConfigure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No implementation for the remote service {0}.
        /// </summary>
        internal static string RemoteServiceImplementationMissing {
            get {
                return ResourceManager.GetString("RemoteServiceImplementationMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown remote service error {0}.
        /// </summary>
        internal static string RemoteServiceUnknownError {
            get {
                return ResourceManager.GetString("RemoteServiceUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please close the door of {0}.
        /// </summary>
        internal static string SamplerPreReqPleaseCloseTheDoorOfDevice {
            get {
                return ResourceManager.GetString("SamplerPreReqPleaseCloseTheDoorOfDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type100 vials.
        /// </summary>
        internal static string TrayType100Vials {
            get {
                return ResourceManager.GetString("TrayType100Vials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type126x16mm tubes.
        /// </summary>
        internal static string TrayType126x16mmTubes {
            get {
                return ResourceManager.GetString("TrayType126x16mmTubes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type15 vials.
        /// </summary>
        internal static string TrayType15Vials {
            get {
                return ResourceManager.GetString("TrayType15Vials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type20 funnels.
        /// </summary>
        internal static string TrayType20Funnels {
            get {
                return ResourceManager.GetString("TrayType20Funnels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type214x12mm tubes.
        /// </summary>
        internal static string TrayType214x12mmTubes {
            get {
                return ResourceManager.GetString("TrayType214x12mmTubes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type2 well plates10 funnels.
        /// </summary>
        internal static string TrayType2WellPlates10Funnels {
            get {
                return ResourceManager.GetString("TrayType2WellPlates10Funnels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type2 well plates10 vials2ml.
        /// </summary>
        internal static string TrayType2WellPlates10Vials2ml {
            get {
                return ResourceManager.GetString("TrayType2WellPlates10Vials2ml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type2 well plates10 vials low profile.
        /// </summary>
        internal static string TrayType2WellPlates10VialsLowProfile {
            get {
                return ResourceManager.GetString("TrayType2WellPlates10VialsLowProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type40 funnels.
        /// </summary>
        internal static string TrayType40Funnels {
            get {
                return ResourceManager.GetString("TrayType40Funnels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type40 vials.
        /// </summary>
        internal static string TrayType40Vials {
            get {
                return ResourceManager.GetString("TrayType40Vials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type40x30mm tubes.
        /// </summary>
        internal static string TrayType40x30mmTubes {
            get {
                return ResourceManager.GetString("TrayType40x30mmTubes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type4 well plates.
        /// </summary>
        internal static string TrayType4WellPlates {
            get {
                return ResourceManager.GetString("TrayType4WellPlates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type60x25mm tubes.
        /// </summary>
        internal static string TrayType60x25mmTubes {
            get {
                return ResourceManager.GetString("TrayType60x25mmTubes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type automation interface.
        /// </summary>
        internal static string TrayTypeAutomationInterface {
            get {
                return ResourceManager.GetString("TrayTypeAutomationInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type customized.
        /// </summary>
        internal static string TrayTypeCustomized {
            get {
                return ResourceManager.GetString("TrayTypeCustomized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type no tray.
        /// </summary>
        internal static string TrayTypeNoTray {
            get {
                return ResourceManager.GetString("TrayTypeNoTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray type unsupported.
        /// </summary>
        internal static string TrayTypeUnsupported {
            get {
                return ResourceManager.GetString("TrayTypeUnsupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ml.
        /// </summary>
        internal static string Unit_ml {
            get {
                return ResourceManager.GetString("Unit_ml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ms.
        /// </summary>
        internal static string Unit_ms {
            get {
                return ResourceManager.GetString("Unit_ms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to nl.
        /// </summary>
        internal static string Unit_nl {
            get {
                return ResourceManager.GetString("Unit_nl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The firmware signaled an error: {0}.
        /// </summary>
        internal static string UploadCuStateErrorFwSignaledError {
            get {
                return ResourceManager.GetString("UploadCuStateErrorFwSignaledError", resourceCulture);
            }
        }
    }
}
