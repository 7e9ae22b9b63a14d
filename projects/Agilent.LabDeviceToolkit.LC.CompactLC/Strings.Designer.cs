namespace Agilent.LabDeviceToolkit.LC.CompactLC {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.CompactLC.Strings", typeof(Strings).Assembly);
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
        ///   Looks up a localized string similar to The value entered is not a valid number. Enter the calibration value of the degasser with a point as decimal separator..
        /// </summary>
        internal static string DegasserExchangeMsgBoxUnallowedValue {
            get {
                return ResourceManager.GetString("DegasserExchangeMsgBoxUnallowedValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the calibration value printed on the label of the new degasser..
        /// </summary>
        internal static string DegasserExchangeStepDesc {
            get {
                return ResourceManager.GetString("DegasserExchangeStepDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The signal {0} needed for the evaluation is missing..
        /// </summary>
        internal static string ErrorDataEvalSignalMissing {
            get {
                return ResourceManager.GetString("ErrorDataEvalSignalMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The heater did not reach the end temperature..
        /// </summary>
        internal static string ErrorEndTemp {
            get {
                return ResourceManager.GetString("ErrorEndTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The module {0} reported an error: {1}.
        /// </summary>
        internal static string ErrorInstrument {
            get {
                return ResourceManager.GetString("ErrorInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The test was aborted because of an instrument error..
        /// </summary>
        internal static string ErrorInstrumentAbort {
            get {
                return ResourceManager.GetString("ErrorInstrumentAbort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The actual values of the {0} cannot be monitored..
        /// </summary>
        internal static string ErrorNoMonitor {
            get {
                return ResourceManager.GetString("ErrorNoMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not enough flow values were measured for the evaluation..
        /// </summary>
        internal static string ErrorNotEnoughFlowValues {
            get {
                return ResourceManager.GetString("ErrorNotEnoughFlowValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pressure was not reached in time (last pressure {0} {1})..
        /// </summary>
        internal static string ErrorPressureNotReached {
            get {
                return ResourceManager.GetString("ErrorPressureNotReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The temperature did not stabilize in time..
        /// </summary>
        internal static string ErrorStabilizeTemp {
            get {
                return ResourceManager.GetString("ErrorStabilizeTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The heater did not reach the temperature in time..
        /// </summary>
        internal static string ErrorTimeOutHeater {
            get {
                return ResourceManager.GetString("ErrorTimeOutHeater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure the temperature of the column heater at the lower calibration point and enter it..
        /// </summary>
        internal static string HeaterCalibStepDescLowerTemp {
            get {
                return ResourceManager.GetString("HeaterCalibStepDescLowerTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure the temperature of the column heater at the upper calibration point and enter it..
        /// </summary>
        internal static string HeaterCalibStepDescUpperTemp {
            get {
                return ResourceManager.GetString("HeaterCalibStepDescUpperTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured temperature at lower calibration point.
        /// </summary>
        internal static string HeaterCalibrationResultValMeasuredTempAtLowerCalibPoint {
            get {
                return ResourceManager.GetString("HeaterCalibrationResultValMeasuredTempAtLowerCalibPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured temperature at upper calibration point.
        /// </summary>
        internal static string HeaterCalibrationResultValMeasuredTempAtUpperCalibPoint {
            get {
                return ResourceManager.GetString("HeaterCalibrationResultValMeasuredTempAtUpperCalibPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The autosampler has a leak..
        /// </summary>
        internal static string MsgALSLeak {
            get {
                return ResourceManager.GetString("MsgALSLeak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The column is blocked..
        /// </summary>
        internal static string MsgColumnBlocked {
            get {
                return ResourceManager.GetString("MsgColumnBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The filter is blocked..
        /// </summary>
        internal static string MsgFilterBlocked {
            get {
                return ResourceManager.GetString("MsgFilterBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The measured temperatures are not valid for a calibration..
        /// </summary>
        internal static string MsgInvalidCalibrationValues {
            get {
                return ResourceManager.GetString("MsgInvalidCalibrationValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The needle is blocked..
        /// </summary>
        internal static string MsgNeedleBlocked {
            get {
                return ResourceManager.GetString("MsgNeedleBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The needle seat is blocked..
        /// </summary>
        internal static string MsgNeedleSeatBlocked {
            get {
                return ResourceManager.GetString("MsgNeedleSeatBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No problem found..
        /// </summary>
        internal static string MsgNoProblemFound {
            get {
                return ResourceManager.GetString("MsgNoProblemFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid autosampler found..
        /// </summary>
        internal static string MsgNoValidALS {
            get {
                return ResourceManager.GetString("MsgNoValidALS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid pump found..
        /// </summary>
        internal static string MsgNoValidPump {
            get {
                return ResourceManager.GetString("MsgNoValidPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pump or another part of the system has a leak.
        /// </summary>
        internal static string MsgPumpOrOtherLeak {
            get {
                return ResourceManager.GetString("MsgPumpOrOtherLeak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout while waiting for the column heater..
        /// </summary>
        internal static string MsgTimeoutOven {
            get {
                return ResourceManager.GetString("MsgTimeoutOven", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout while waiting for the pump..
        /// </summary>
        internal static string MsgTimeoutPump {
            get {
                return ResourceManager.GetString("MsgTimeoutPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout while waiting for the detector..
        /// </summary>
        internal static string MsgTimeoutVWD {
            get {
                return ResourceManager.GetString("MsgTimeoutVWD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Air bubble in the pump head.
        /// </summary>
        internal static string ResCommentAirBubble {
            get {
                return ResourceManager.GetString("ResCommentAirBubble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong compressibility setting.
        /// </summary>
        internal static string ResCommentCompressibility {
            get {
                return ResourceManager.GetString("ResCommentCompressibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pump stroke could not be evaluated.
        /// </summary>
        internal static string ResCommentDetectionError {
            get {
                return ResourceManager.GetString("ResCommentDetectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inlet valve defective.
        /// </summary>
        internal static string ResCommentInletValve {
            get {
                return ResourceManager.GetString("ResCommentInletValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No pump stroke detected.
        /// </summary>
        internal static string ResCommentNoDetection {
            get {
                return ResourceManager.GetString("ResCommentNoDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outlet valve defective.
        /// </summary>
        internal static string ResCommentOutletValve {
            get {
                return ResourceManager.GetString("ResCommentOutletValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On.
        /// </summary>
        internal static string ResVaOvenOn {
            get {
                return ResourceManager.GetString("ResVaOvenOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant flow.
        /// </summary>
        internal static string ResValConstantFlow {
            get {
                return ResourceManager.GetString("ResValConstantFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ml/min.
        /// </summary>
        internal static string ResValConstantFlowUnit {
            get {
                return ResourceManager.GetString("ResValConstantFlowUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosampler.
        /// </summary>
        internal static string ResValHeaderTitleALS {
            get {
                return ResourceManager.GetString("ResValHeaderTitleALS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column heater.
        /// </summary>
        internal static string ResValHeaderTitleHeater {
            get {
                return ResourceManager.GetString("ResValHeaderTitleHeater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump.
        /// </summary>
        internal static string ResValHeaderTitlePump {
            get {
                return ResourceManager.GetString("ResValHeaderTitlePump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector.
        /// </summary>
        internal static string ResValHeaderTitleVWD {
            get {
                return ResourceManager.GetString("ResValHeaderTitleVWD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        internal static string ResValOvenOff {
            get {
                return ResourceManager.GetString("ResValOvenOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Peak phase.
        /// </summary>
        internal static string ResValPeakPhase {
            get {
                return ResourceManager.GetString("ResValPeakPhase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Piston first maximum.
        /// </summary>
        internal static string ResValPistonFirstMax {
            get {
                return ResourceManager.GetString("ResValPistonFirstMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Piston first minimum.
        /// </summary>
        internal static string ResValPistonFirstMin {
            get {
                return ResourceManager.GetString("ResValPistonFirstMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Piston second maximum.
        /// </summary>
        internal static string ResValPistonSecondMax {
            get {
                return ResourceManager.GetString("ResValPistonSecondMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure peak.
        /// </summary>
        internal static string ResValPressurePeak {
            get {
                return ResourceManager.GetString("ResValPressurePeak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure valley.
        /// </summary>
        internal static string ResValPressureValley {
            get {
                return ResourceManager.GetString("ResValPressureValley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valley phase.
        /// </summary>
        internal static string ResValValleyPhase {
            get {
                return ResourceManager.GetString("ResValValleyPhase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure [bar].
        /// </summary>
        internal static string SigAxisNamePressureBar {
            get {
                return ResourceManager.GetString("SigAxisNamePressureBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1}.
        /// </summary>
        internal static string SigCollectionFrame {
            get {
                return ResourceManager.GetString("SigCollectionFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bypass.
        /// </summary>
        internal static string SigCollectionNameBypass {
            get {
                return ResourceManager.GetString("SigCollectionNameBypass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mainpass.
        /// </summary>
        internal static string SigCollectionNameMainpass {
            get {
                return ResourceManager.GetString("SigCollectionNameMainpass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump diagnosis.
        /// </summary>
        internal static string SigCollectionNamePumpDiag {
            get {
                return ResourceManager.GetString("SigCollectionNamePumpDiag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Counts.
        /// </summary>
        internal static string SigCollectionUnitCounts {
            get {
                return ResourceManager.GetString("SigCollectionUnitCounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linear fit.
        /// </summary>
        internal static string SigLinFit {
            get {
                return ResourceManager.GetString("SigLinFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lower limit.
        /// </summary>
        internal static string SigLowerLimit {
            get {
                return ResourceManager.GetString("SigLowerLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slice.
        /// </summary>
        internal static string SigSlice {
            get {
                return ResourceManager.GetString("SigSlice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper limit.
        /// </summary>
        internal static string SigUpperLimit {
            get {
                return ResourceManager.GetString("SigUpperLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 100 vials.
        /// </summary>
        internal static string TrayType100Vials {
            get {
                return ResourceManager.GetString("TrayType100Vials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 15 vials.
        /// </summary>
        internal static string TrayType15Vials {
            get {
                return ResourceManager.GetString("TrayType15Vials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 40 vials.
        /// </summary>
        internal static string TrayType40Vials {
            get {
                return ResourceManager.GetString("TrayType40Vials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tray.
        /// </summary>
        internal static string TrayTypeNoTray {
            get {
                return ResourceManager.GetString("TrayTypeNoTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}{1}.
        /// </summary>
        internal static string TrayValue {
            get {
                return ResourceManager.GetString("TrayValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to , right: {0}.
        /// </summary>
        internal static string TrayValueRight {
            get {
                return ResourceManager.GetString("TrayValueRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to °C.
        /// </summary>
        internal static string UnitCelsius {
            get {
                return ResourceManager.GetString("UnitCelsius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to bar.
        /// </summary>
        internal static string UnitPressure {
            get {
                return ResourceManager.GetString("UnitPressure", resourceCulture);
            }
        }
    }
}
