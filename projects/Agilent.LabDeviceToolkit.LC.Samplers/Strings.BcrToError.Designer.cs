namespace Agilent.LabDeviceToolkit.LC.Samplers {
    using System;
    
    
    internal partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Long Side.
        /// </summary>
        internal static string BCRImageScanTypeLongSide {
            get {
                return ResourceManager.GetString("BCRImageScanTypeLongSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Short Side.
        /// </summary>
        internal static string BCRImageScanTypeShortSide {
            get {
                return ResourceManager.GetString("BCRImageScanTypeShortSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown Scan Type.
        /// </summary>
        internal static string BCRImageScanTypeUnknown {
            get {
                return ResourceManager.GetString("BCRImageScanTypeUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        internal static string BedLocationColumnLabelText {
            get {
                return ResourceManager.GetString("BedLocationColumnLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bed location column value &quot;{0}&quot; is not a valid value.
        ///Please use an integer value greater than or equal to zero..
        /// </summary>
        internal static string BedLocationInvalid {
            get {
                return ResourceManager.GetString("BedLocationInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The bed location format &quot;{0}&quot; is invalid. 
        ///Please use 5300/7200 bed location format e.g. &quot;,,2&quot;..
        /// </summary>
        internal static string BedLocationParserError {
            get {
                return ResourceManager.GetString("BedLocationParserError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        internal static string BedLocationPositionLabelText {
            get {
                return ResourceManager.GetString("BedLocationPositionLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosampler temperature after measurement [°C].
        /// </summary>
        internal static string BoardTemperatureAfterMeasurement {
            get {
                return ResourceManager.GetString("BoardTemperatureAfterMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosampler temperature before measurement [°C].
        /// </summary>
        internal static string BoardTemperatureBeforeMeasurement {
            get {
                return ResourceManager.GetString("BoardTemperatureBeforeMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bottom sensing is not enabled on {0}. 
        ///Do you want to keep the new value?.
        /// </summary>
        internal static string BottomSensingKeepNewValueQuestion {
            get {
                return ResourceManager.GetString("BottomSensingKeepNewValueQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bottom sensing is not enabled on {0}. 
        ///This sequence requires bottom sensing to be enabled because the current method modifies the sample amount. 
        ///Do you want to keep the new value and turn on bottom sensing?.
        /// </summary>
        internal static string BottomSensingKeepNewValueSensingOffQuestion {
            get {
                return ResourceManager.GetString("BottomSensingKeepNewValueSensingOffQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bottom sensing is not enabled on {0}. 
        ///Do you want to turn bottom sensing on?.
        /// </summary>
        internal static string BottomSensingTurnSensingOffQuestion {
            get {
                return ResourceManager.GetString("BottomSensingTurnSensingOffQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Move To Waste.
        /// </summary>
        internal static string ButtonTextMoveToWaste {
            get {
                return ResourceManager.GetString("ButtonTextMoveToWaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can&apos;t close this window now.
        /// </summary>
        internal static string CantCloseNow {
            get {
                return ResourceManager.GetString("CantCloseNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Evaluation Error.
        /// </summary>
        internal static string CaptionErrDataEvaluationError {
            get {
                return ResourceManager.GetString("CaptionErrDataEvaluationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument Error.
        /// </summary>
        internal static string CaptionErrInstrumentError {
            get {
                return ResourceManager.GetString("CaptionErrInstrumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware version of the autosampler cooler (CERSSC) is too old. (delivered with A.01.07 or higher).
        /// </summary>
        internal static string CERSSCTInsufficientFirmwareVersion {
            get {
                return ResourceManager.GetString("CERSSCTInsufficientFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End test initialize procedure.
        /// </summary>
        internal static string ChillerEndTestInitializeProcedure {
            get {
                return ResourceManager.GetString("ChillerEndTestInitializeProcedure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborting warm up phase failed..
        /// </summary>
        internal static string ChillerSCTAbortWarmup {
            get {
                return ResourceManager.GetString("ChillerSCTAbortWarmup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acquiring data.
        /// </summary>
        internal static string ChillerSCTAcquireData {
            get {
                return ResourceManager.GetString("ChillerSCTAcquireData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting warm up phase..
        /// </summary>
        internal static string ChillerSCTBeginWarmup {
            get {
                return ResourceManager.GetString("ChillerSCTBeginWarmup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking heating unit and sensor..
        /// </summary>
        internal static string ChillerSCTCheckHeatingUnit {
            get {
                return ResourceManager.GetString("ChillerSCTCheckHeatingUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking heating unit and sensor failed..
        /// </summary>
        internal static string ChillerSCTCheckHeatingUnitFailed {
            get {
                return ResourceManager.GetString("ChillerSCTCheckHeatingUnitFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking Heating Unit and Sensor Passed.
        /// </summary>
        internal static string ChillerSCTCheckHeatingUnitPassed {
            get {
                return ResourceManager.GetString("ChillerSCTCheckHeatingUnitPassed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condensate sensor is missing or defect..
        /// </summary>
        internal static string ChillerSCTCondensateSensorMissingOrDefect {
            get {
                return ResourceManager.GetString("ChillerSCTCondensateSensorMissingOrDefect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cooler Part Number.
        /// </summary>
        internal static string ChillerSCTCoolerPartNumber {
            get {
                return ResourceManager.GetString("ChillerSCTCoolerPartNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision.
        /// </summary>
        internal static string ChillerSCTCoolerRevision {
            get {
                return ResourceManager.GetString("ChillerSCTCoolerRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial Number.
        /// </summary>
        internal static string ChillerSCTCoolerSerial {
            get {
                return ResourceManager.GetString("ChillerSCTCoolerSerial", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ending warm up phase..
        /// </summary>
        internal static string ChillerSCTEndWarmup {
            get {
                return ResourceManager.GetString("ChillerSCTEndWarmup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not initialize signals..
        /// </summary>
        internal static string ChillerSCTErrorCouldNotInitializeSignals {
            get {
                return ResourceManager.GetString("ChillerSCTErrorCouldNotInitializeSignals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not initialize signals {0}..
        /// </summary>
        internal static string ChillerSCTErrorCouldNotInitializeSignalsWithErrorMessage {
            get {
                return ResourceManager.GetString("ChillerSCTErrorCouldNotInitializeSignalsWithErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error during evaluation of {0}.
        /// </summary>
        internal static string ChillerSCTErrorReadHeaterResistance {
            get {
                return ResourceManager.GetString("ChillerSCTErrorReadHeaterResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error setting target temperature..
        /// </summary>
        internal static string ChillerSCTErrorSettingTargetTemp {
            get {
                return ResourceManager.GetString("ChillerSCTErrorSettingTargetTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start conditions not reached! Abort warm up..
        /// </summary>
        internal static string ChillerSCTErrorStartConditionsNotReached {
            get {
                return ResourceManager.GetString("ChillerSCTErrorStartConditionsNotReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error switching on the cooler. Cooler is already on!.
        /// </summary>
        internal static string ChillerSCTErrorSwitchOnCooler {
            get {
                return ResourceManager.GetString("ChillerSCTErrorSwitchOnCooler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: Target temperature difference is not below zero..
        /// </summary>
        internal static string ChillerSCTErrorTargetTempDifferenceIsNotBelowZero {
            get {
                return ResourceManager.GetString("ChillerSCTErrorTargetTempDifferenceIsNotBelowZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target temperature is not reached.
        /// </summary>
        internal static string ChillerSCTErrorTargetTempNotReached {
            get {
                return ResourceManager.GetString("ChillerSCTErrorTargetTempNotReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature too low to start the test. Eject clip, insert cap then restart test..
        /// </summary>
        internal static string ChillerSCTErrorTemperatureTooLowToStartTheTest {
            get {
                return ResourceManager.GetString("ChillerSCTErrorTemperatureTooLowToStartTheTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finishing heating unit test..
        /// </summary>
        internal static string ChillerSCTFinishHeatingUnitTest {
            get {
                return ResourceManager.GetString("ChillerSCTFinishHeatingUnitTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heating Element Resistance.
        /// </summary>
        internal static string ChillerSCTHeaterResistance {
            get {
                return ResourceManager.GetString("ChillerSCTHeaterResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heating unit (heating element and/or PT1000 temperature diode) is defect or missing..
        /// </summary>
        internal static string ChillerSCTHeatingUnitTestFailed {
            get {
                return ResourceManager.GetString("ChillerSCTHeatingUnitTestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Condensation Sensor.
        /// </summary>
        internal static string ChillerSCTInitializeProcedure {
            get {
                return ResourceManager.GetString("ChillerSCTInitializeProcedure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware version of the autosampler cooler (CERSSC) is too old. (delivered with A.01.07 or higher).
        /// </summary>
        internal static string ChillerSCTInsufficientFirmwareVersion {
            get {
                return ResourceManager.GetString("ChillerSCTInsufficientFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid target temperature..
        /// </summary>
        internal static string ChillerSCTInvalidTargetTemp {
            get {
                return ResourceManager.GetString("ChillerSCTInvalidTargetTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heater Resistance Within Limit.
        /// </summary>
        internal static string ChillerSCTLimitHeaterResistance {
            get {
                return ResourceManager.GetString("ChillerSCTLimitHeaterResistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The heater has to stay within a limit of 0,5W (~50 Ohm).
        ///If the resistance is greater than 55 Ohm -&gt; the heating element is likely failed or defect..
        /// </summary>
        internal static string ChillerSCTLimitHeaterResistanceDescription {
            get {
                return ResourceManager.GetString("ChillerSCTLimitHeaterResistanceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum test duration [min:sec].
        /// </summary>
        internal static string ChillerSCTMaxTestDuration {
            get {
                return ResourceManager.GetString("ChillerSCTMaxTestDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark 1 reached..
        /// </summary>
        internal static string ChillerSCTPassedFirstTemperatureCheckpoint {
            get {
                return ResourceManager.GetString("ChillerSCTPassedFirstTemperatureCheckpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark 2 reached..
        /// </summary>
        internal static string ChillerSCTPassedSecondTemperatureCheckpoint {
            get {
                return ResourceManager.GetString("ChillerSCTPassedSecondTemperatureCheckpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark 3 reached..
        /// </summary>
        internal static string ChillerSCTPassedThirdTemperatureCheckpoint {
            get {
                return ResourceManager.GetString("ChillerSCTPassedThirdTemperatureCheckpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PT1000 temperature.
        /// </summary>
        internal static string ChillerSCTPT1000Temperature {
            get {
                return ResourceManager.GetString("ChillerSCTPT1000Temperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condensation sensor is missing or defect..
        /// </summary>
        internal static string ChillerSCTSensorMissingOrDefect {
            get {
                return ResourceManager.GetString("ChillerSCTSensorMissingOrDefect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refer to the autosampler service manual for troubleshooting instructions..
        /// </summary>
        internal static string ChillerSCTServiceManualHint {
            get {
                return ResourceManager.GetString("ChillerSCTServiceManualHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting heating unit test..
        /// </summary>
        internal static string ChillerSCTStartHeatingUnitTest {
            get {
                return ResourceManager.GetString("ChillerSCTStartHeatingUnitTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting measurement of Mark 1, Mark 2 and Mark 3 temperatures..
        /// </summary>
        internal static string ChillerSCTStartMeasurement {
            get {
                return ResourceManager.GetString("ChillerSCTStartMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start temperature.
        /// </summary>
        internal static string ChillerSCTStartTemperature {
            get {
                return ResourceManager.GetString("ChillerSCTStartTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Superheat sensor is missing or defect..
        /// </summary>
        internal static string ChillerSCTSuperheatSensorMissingOrDefect {
            get {
                return ResourceManager.GetString("ChillerSCTSuperheatSensorMissingOrDefect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cooler is switched off after test..
        /// </summary>
        internal static string ChillerSCTSwitchedCoolerOffAfterWarmup {
            get {
                return ResourceManager.GetString("ChillerSCTSwitchedCoolerOffAfterWarmup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cooler had been switched on by the user before starting the test. It remains on..
        /// </summary>
        internal static string ChillerSCTSwitchedCoolerOn {
            get {
                return ResourceManager.GetString("ChillerSCTSwitchedCoolerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cooler is switched on for warm up phase at {0} °C..
        /// </summary>
        internal static string ChillerSCTSwitchedCoolerOnForWarmup {
            get {
                return ResourceManager.GetString("ChillerSCTSwitchedCoolerOnForWarmup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching on heating element..
        /// </summary>
        internal static string ChillerSCTSwitchedHeaterOn {
            get {
                return ResourceManager.GetString("ChillerSCTSwitchedHeaterOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target temperature.
        /// </summary>
        internal static string ChillerSCTTargetTemperature {
            get {
                return ResourceManager.GetString("ChillerSCTTargetTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target temperature difference.
        /// </summary>
        internal static string ChillerSCTTargetTemperatureDifference {
            get {
                return ResourceManager.GetString("ChillerSCTTargetTemperatureDifference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target temperature reached.
        /// </summary>
        internal static string ChillerSCTTargetTemperatureReached {
            get {
                return ResourceManager.GetString("ChillerSCTTargetTemperatureReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target temperature reached time [min:sec].
        /// </summary>
        internal static string ChillerSCTTargetTemperatureReachedTime {
            get {
                return ResourceManager.GetString("ChillerSCTTargetTemperatureReachedTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The target temperature difference must be &lt; 0 °C.
        ///Otherwise the heating element cannot heat up to the target temperature because the sensor is not exposed to the air but is covered with ice as we work in very humid environments..
        /// </summary>
        internal static string ChillerSCTTemperatureDifferenceHint {
            get {
                return ResourceManager.GetString("ChillerSCTTemperatureDifferenceHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This cooler generation is not supported..
        /// </summary>
        internal static string ChillerSCTUnsupportedTypeNumber {
            get {
                return ResourceManager.GetString("ChillerSCTUnsupportedTypeNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for equilibration of the Peltier Cooler.
        /// </summary>
        internal static string ChillerSCTWaitForEquilibration {
            get {
                return ResourceManager.GetString("ChillerSCTWaitForEquilibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vial {0}.
        /// </summary>
        internal static string cidVialPosition {
            get {
                return ResourceManager.GetString("cidVialPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wash cycle {0}.
        /// </summary>
        internal static string cidWashCycles {
            get {
                return ResourceManager.GetString("cidWashCycles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string CloseButtonText {
            get {
                return ResourceManager.GetString("CloseButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column.
        /// </summary>
        internal static string Column {
            get {
                return ResourceManager.GetString("Column", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All checklist items checked..
        /// </summary>
        internal static string ConfirmationDialogCheckAllItems {
            get {
                return ResourceManager.GetString("ConfirmationDialogCheckAllItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        internal static string ContextMenuItemCopy {
            get {
                return ResourceManager.GetString("ContextMenuItemCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Auto-referencing Data.
        /// </summary>
        internal static string ControlScreenDeleteAutoreferencingData {
            get {
                return ResourceManager.GetString("ControlScreenDeleteAutoreferencingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting Auto-referencing data will remove the initial reference value of the injection valve and refer to factory default. Proceed?.
        /// </summary>
        internal static string ControlScreenDeleteAutoreferencingDataConfirm {
            get {
                return ResourceManager.GetString("ControlScreenDeleteAutoreferencingDataConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 1 Left.
        /// </summary>
        internal static string ControlScreenNeedle1Left {
            get {
                return ResourceManager.GetString("ControlScreenNeedle1Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 1 Off.
        /// </summary>
        internal static string ControlScreenNeedle1Off {
            get {
                return ResourceManager.GetString("ControlScreenNeedle1Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 1 On.
        /// </summary>
        internal static string ControlScreenNeedle1On {
            get {
                return ResourceManager.GetString("ControlScreenNeedle1On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 2 Off.
        /// </summary>
        internal static string ControlScreenNeedle2Off {
            get {
                return ResourceManager.GetString("ControlScreenNeedle2Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 2 On.
        /// </summary>
        internal static string ControlScreenNeedle2On {
            get {
                return ResourceManager.GetString("ControlScreenNeedle2On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 2 Right.
        /// </summary>
        internal static string ControlScreenNeedle2Right {
            get {
                return ResourceManager.GetString("ControlScreenNeedle2Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ControlScreenNeedleNone {
            get {
                return ResourceManager.GetString("ControlScreenNeedleNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requires firmware version at least {0}.x.x.
        /// </summary>
        internal static string ControlScreenRequiresFirmwareVersionAtLeast {
            get {
                return ResourceManager.GetString("ControlScreenRequiresFirmwareVersionAtLeast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between {0} and rail has to be set, before starting a change of the analytical head..
        /// </summary>
        internal static string ControlScreenSetAnalyticalHead {
            get {
                return ResourceManager.GetString("ControlScreenSetAnalyticalHead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between {0} and {1} has to be set before fetching capillaries..
        /// </summary>
        internal static string ControlScreenSetCapillaries {
            get {
                return ResourceManager.GetString("ControlScreenSetCapillaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between {0} and {1} has to be set before fetching the left needle&apos;s capillaries..
        /// </summary>
        internal static string ControlScreenSetLeftNeedleCapillaries {
            get {
                return ResourceManager.GetString("ControlScreenSetLeftNeedleCapillaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between {0} and rail has to be set, before attaching the left needle&apos;s syringe..
        /// </summary>
        internal static string ControlScreenSetLeftNeedleSyringe {
            get {
                return ResourceManager.GetString("ControlScreenSetLeftNeedleSyringe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between {0} and {1} has to be set before fetching the right needle&apos;s capillaries..
        /// </summary>
        internal static string ControlScreenSetRightNeedleCapillaries {
            get {
                return ResourceManager.GetString("ControlScreenSetRightNeedleCapillaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The distance between {0} and rail has to be set, before attaching the right needle&apos;s syringe..
        /// </summary>
        internal static string ControlScreenSetRightNeedleSyringe {
            get {
                return ResourceManager.GetString("ControlScreenSetRightNeedleSyringe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status: {0}.
        /// </summary>
        internal static string ControlScreenStatusWithParam {
            get {
                return ResourceManager.GetString("ControlScreenStatusWithParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Current Step.
        /// </summary>
        internal static string CurrentStep {
            get {
                return ResourceManager.GetString("CurrentStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CLab file|*.CLab|All Files (*.*)|*.*.
        /// </summary>
        internal static string CustomContainerFileFilter {
            get {
                return ResourceManager.GetString("CustomContainerFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Vials stored in file.
        /// </summary>
        internal static string CustomContainerInformationFormat {
            get {
                return ResourceManager.GetString("CustomContainerInformationFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Driver Exception Caught.
        /// </summary>
        internal static string DeviceDriverExceptionCaught {
            get {
                return ResourceManager.GetString("DeviceDriverExceptionCaught", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device:.
        /// </summary>
        internal static string DeviceName {
            get {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (S/N {0}).
        /// </summary>
        internal static string DeviceNameWithSerialNumber {
            get {
                return ResourceManager.GetString("DeviceNameWithSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Serial Number:.
        /// </summary>
        internal static string DeviceSerialNumber {
            get {
                return ResourceManager.GetString("DeviceSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please close the purge valves on your pump manually. Switch to &apos;Standby&apos; mode in the pump maintenance program before starting a new run on the same day..
        /// </summary>
        internal static string dialogClosePurgeValve {
            get {
                return ResourceManager.GetString("dialogClosePurgeValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please make sure that the purge valves on your pump are open..
        /// </summary>
        internal static string dialogOpenPurgeValves {
            get {
                return ResourceManager.GetString("dialogOpenPurgeValves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AU.
        /// </summary>
        internal static string DVCAbsorbanceAU {
            get {
                return ResourceManager.GetString("DVCAbsorbanceAU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        internal static string DVCConfigUIChannelLabel {
            get {
                return ResourceManager.GetString("DVCConfigUIChannelLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Composition &lt;{0}&gt;.
        /// </summary>
        internal static string DVCConfigUICompositionDlgFormat {
            get {
                return ResourceManager.GetString("DVCConfigUICompositionDlgFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel A Composition.
        /// </summary>
        internal static string DVCConfigUICompositionLabel {
            get {
                return ResourceManager.GetString("DVCConfigUICompositionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay Volume.
        /// </summary>
        internal static string DVCDelayVolumeLabelText {
            get {
                return ResourceManager.GetString("DVCDelayVolumeLabelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device is part of a cluster. Please make sure that you stop all runs in the other modules before evaluating the delay volume..
        /// </summary>
        internal static string DVCDeviceIsPartOfACluster {
            get {
                return ResourceManager.GetString("DVCDeviceIsPartOfACluster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The device is part of a cluster. Please make sure that you stop all runs in the other modules before evaluating the delay volume. Shall we continue?.
        /// </summary>
        internal static string DVCDeviceIsPartOfAClusterContinueYesNo {
            get {
                return ResourceManager.GetString("DVCDeviceIsPartOfAClusterContinueYesNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device is running in Recovery Mode. Recover main firmware before using this application again.
        /// </summary>
        internal static string DVCDeviceIsRunningInRecoveryMode {
            get {
                return ResourceManager.GetString("DVCDeviceIsRunningInRecoveryMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please ensure the remote cables are connected accordingly..
        /// </summary>
        internal static string DVCEnsureRemoteStartCableIsConnected {
            get {
                return ResourceManager.GetString("DVCEnsureRemoteStartCableIsConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please ensure the remote cables are detached..
        /// </summary>
        internal static string DVCEnsureRemoteStartCableIsDisconnected {
            get {
                return ResourceManager.GetString("DVCEnsureRemoteStartCableIsDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gradient method channel.
        /// </summary>
        internal static string DVCGradientMethodChannelSelectionHint {
            get {
                return ResourceManager.GetString("DVCGradientMethodChannelSelectionHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 1.
        /// </summary>
        internal static string DVCHoudiniNeedle1 {
            get {
                return ResourceManager.GetString("DVCHoudiniNeedle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle 2.
        /// </summary>
        internal static string DVCHoudiniNeedle2 {
            get {
                return ResourceManager.GetString("DVCHoudiniNeedle2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Houdini Needle.
        /// </summary>
        internal static string DVCHoudiniNeedleLabel {
            get {
                return ResourceManager.GetString("DVCHoudiniNeedleLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inflection Points.
        /// </summary>
        internal static string DVCInflectionPoints {
            get {
                return ResourceManager.GetString("DVCInflectionPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual Injector.
        /// </summary>
        internal static string DVCManualInjector {
            get {
                return ResourceManager.GetString("DVCManualInjector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual.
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
        ///   Looks up a localized string similar to Not applicable.
        /// </summary>
        internal static string DVCNotApplicable {
            get {
                return ResourceManager.GetString("DVCNotApplicable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok, Please define the flow rate and time for purging the sampler. 
        ///
        ///Click Cancel to Terminate..
        /// </summary>
        internal static string DVCPromptDefinePumpFlowRateAndTimeForPurging {
            get {
                return ResourceManager.GetString("DVCPromptDefinePumpFlowRateAndTimeForPurging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External.
        /// </summary>
        internal static string DVCPumpExternalControl {
            get {
                return ResourceManager.GetString("DVCPumpExternalControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump selected by Sampler operation mode.
        /// </summary>
        internal static string DVCPumpSelectedBySamplerOperationMode {
            get {
                return ResourceManager.GetString("DVCPumpSelectedBySamplerOperationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Pump Configuration.
        /// </summary>
        internal static string DVCPurgePumpConfiguration {
            get {
                return ResourceManager.GetString("DVCPurgePumpConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In the next step, purge the sampler with a manual flow first, so the inner tubings and valves are in equilibrium. By clicking &apos;OK&apos; the pump will change to external control and starts a flow rate equal to the Purge Pump Configuration. This procedure will stop automatically.
        ///
        ///Please start the pump now, then click &apos;OK&apos; to continue. Click &apos;Cancel&apos; to re-set the sampler to its preconditioned state..
        /// </summary>
        internal static string DVCReferenceVialHint {
            get {
                return ResourceManager.GetString("DVCReferenceVialHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In the next step, purge the sampler with a manual flow first, so the inner tubings and valves are in equilibrium. By clicking &apos;OK&apos; the pump will change to external control and start a flow rate equal to the Purge Pump Configuration. This procedure will stop automatically.
        ///
        ///Please start the pump now, then click &apos;OK&apos; to continue. Click &apos;Cancel&apos; to re-set the sampler to its preconditioned state..
        /// </summary>
        internal static string DVCReferenceVialHintUnsealed {
            get {
                return ResourceManager.GetString("DVCReferenceVialHintUnsealed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Internal Volume [µl].
        /// </summary>
        internal static string DVCResValAdditionalInternalVolume {
            get {
                return ResourceManager.GetString("DVCResValAdditionalInternalVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ApplyToDevices().
        /// </summary>
        internal static string DVCResValApplyToDevices {
            get {
                return ResourceManager.GetString("DVCResValApplyToDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed.
        /// </summary>
        internal static string DVCResValApplyToDevicesFailed {
            get {
                return ResourceManager.GetString("DVCResValApplyToDevicesFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to succeeded.
        /// </summary>
        internal static string DVCResValApplyToDevicesSucceeded {
            get {
                return ResourceManager.GetString("DVCResValApplyToDevicesSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clustered G1313/AFRACO.
        /// </summary>
        internal static string DVCResValClusteredAfracos {
            get {
                return ResourceManager.GetString("DVCResValClusteredAfracos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cluster Master.
        /// </summary>
        internal static string DVCResValClusterMaster {
            get {
                return ResourceManager.GetString("DVCResValClusterMaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay Sensor Peak Time [min].
        /// </summary>
        internal static string DVCResValDelaySensorPeakTime {
            get {
                return ResourceManager.GetString("DVCResValDelaySensorPeakTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delay Sensor Peak Time (User Defined) [min].
        /// </summary>
        internal static string DVCResValDelaySensorPeakTimeUserDefined {
            get {
                return ResourceManager.GetString("DVCResValDelaySensorPeakTimeUserDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector.
        /// </summary>
        internal static string DVCResValDetector {
            get {
                return ResourceManager.GetString("DVCResValDetector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector Peak Time [min].
        /// </summary>
        internal static string DVCResValDetectorPeakTime {
            get {
                return ResourceManager.GetString("DVCResValDetectorPeakTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector Peak Time (User Defined) [min].
        /// </summary>
        internal static string DVCResValDetectorPeakTimeUserDefined {
            get {
                return ResourceManager.GetString("DVCResValDetectorPeakTimeUserDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector doesn&apos;t apply the latest LabAdvisor method.
        /// </summary>
        internal static string DVCResValDetectorUsesLabAdvisorMethod {
            get {
                return ResourceManager.GetString("DVCResValDetectorUsesLabAdvisorMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.f!.
        /// </summary>
        internal static string DVCResValFormatInternalVolume {
            get {
                return ResourceManager.GetString("DVCResValFormatInternalVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Former Delay Volume [µl].
        /// </summary>
        internal static string DVCResValFormerDelayVolume {
            get {
                return ResourceManager.GetString("DVCResValFormerDelayVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector.
        /// </summary>
        internal static string DVCResValInjector {
            get {
                return ResourceManager.GetString("DVCResValInjector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Operation Mode.
        /// </summary>
        internal static string DVCResValInjectorOperationMode {
            get {
                return ResourceManager.GetString("DVCResValInjectorOperationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Vial Position.
        /// </summary>
        internal static string DVCResValInjectorVialPosition {
            get {
                return ResourceManager.GetString("DVCResValInjectorVialPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Volume [µl].
        /// </summary>
        internal static string DVCResValInjectorVolume {
            get {
                return ResourceManager.GetString("DVCResValInjectorVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Volume [µl].
        /// </summary>
        internal static string DVCResValInternalVolume {
            get {
                return ResourceManager.GetString("DVCResValInternalVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; has been modified by the user..
        /// </summary>
        internal static string DVCResValModifiedByUser {
            get {
                return ResourceManager.GetString("DVCResValModifiedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following module(s) are currently not ready: &apos;{0}&apos;. 
        ///Click Retry to try again or Cancel to Abort..
        /// </summary>
        internal static string DVCResValModulesInNotReady {
            get {
                return ResourceManager.GetString("DVCResValModulesInNotReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Delay Volume [µl].
        /// </summary>
        internal static string DVCResValNewDelayVolume {
            get {
                return ResourceManager.GetString("DVCResValNewDelayVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Valve installed.
        /// </summary>
        internal static string DVCResValNoValve {
            get {
                return ResourceManager.GetString("DVCResValNoValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump.
        /// </summary>
        internal static string DVCResValPump {
            get {
                return ResourceManager.GetString("DVCResValPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump Flow Rate [ml/min].
        /// </summary>
        internal static string DVCResValPumpFlowRate {
            get {
                return ResourceManager.GetString("DVCResValPumpFlowRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump Stop Time [min].
        /// </summary>
        internal static string DVCResValPumpStopTime {
            get {
                return ResourceManager.GetString("DVCResValPumpStopTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selection Valve.
        /// </summary>
        internal static string DVCResValSelectionValve {
            get {
                return ResourceManager.GetString("DVCResValSelectionValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        internal static string DVCResValStatus {
            get {
                return ResourceManager.GetString("DVCResValStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tubing Inner Diameter [mm].
        /// </summary>
        internal static string DVCResValTubingInnerDiameter {
            get {
                return ResourceManager.GetString("DVCResValTubingInnerDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector-to-Sensor Delay Volume [ml].
        /// </summary>
        internal static string DVCResValVolumeBetweenDetectorAndDelaySensor {
            get {
                return ResourceManager.GetString("DVCResValVolumeBetweenDetectorAndDelaySensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector-to-Diverter Delay Volume [ml].
        /// </summary>
        internal static string DVCResValVolumeBetweenDetectorAndDiverterValve {
            get {
                return ResourceManager.GetString("DVCResValVolumeBetweenDetectorAndDiverterValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Loop.
        /// </summary>
        internal static string DVCSampleLoopLabel {
            get {
                return ResourceManager.GetString("DVCSampleLoopLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lower [ml].
        /// </summary>
        internal static string DVCSamplerLoopLower {
            get {
                return ResourceManager.GetString("DVCSamplerLoopLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper [µl].
        /// </summary>
        internal static string DVCSamplerLoopUpper {
            get {
                return ResourceManager.GetString("DVCSamplerLoopUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal Peak Slope.
        /// </summary>
        internal static string DVCSignalMarkerPeakSlope {
            get {
                return ResourceManager.GetString("DVCSignalMarkerPeakSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Unmodified).
        /// </summary>
        internal static string DVCSignalMarkerPeakSlopeUnmodified {
            get {
                return ResourceManager.GetString("DVCSignalMarkerPeakSlopeUnmodified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal Peak Slope (User Defined).
        /// </summary>
        internal static string DVCSignalMarkerPeakSlopUserDefined {
            get {
                return ResourceManager.GetString("DVCSignalMarkerPeakSlopUserDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start your external Pump now to pass equilibration of the Sample Tubing.
        ///Delayvolume will be calculated after Pump was stopped..
        /// </summary>
        internal static string DVCStartExternalPumpNow {
            get {
                return ResourceManager.GetString("DVCStartExternalPumpNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ensure Pump is on.
        /// </summary>
        internal static string DVCStepEnsurePumpOn {
            get {
                return ResourceManager.GetString("DVCStepEnsurePumpOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evaluate Data.
        /// </summary>
        internal static string DVCStepEvaluateData {
            get {
                return ResourceManager.GetString("DVCStepEvaluateData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Finish Data Acquisition.
        /// </summary>
        internal static string DVCStepFinishDataAcquisition {
            get {
                return ResourceManager.GetString("DVCStepFinishDataAcquisition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialize.
        /// </summary>
        internal static string DVCStepInitialize {
            get {
                return ResourceManager.GetString("DVCStepInitialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purge Pump.
        /// </summary>
        internal static string DVCStepPurgePump {
            get {
                return ResourceManager.GetString("DVCStepPurgePump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Instrument Parameters.
        /// </summary>
        internal static string DVCStepSetInstrumentParameters {
            get {
                return ResourceManager.GetString("DVCStepSetInstrumentParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Calibration.
        /// </summary>
        internal static string DVCStepStartCalibration {
            get {
                return ResourceManager.GetString("DVCStepStartCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Data Acquisition.
        /// </summary>
        internal static string DVCStepStartDataAcquisition {
            get {
                return ResourceManager.GetString("DVCStepStartDataAcquisition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Run.
        /// </summary>
        internal static string DVCStepStartRun {
            get {
                return ResourceManager.GetString("DVCStepStartRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn on Detector Lamps.
        /// </summary>
        internal static string DVCStepTurnOnDetectorLamps {
            get {
                return ResourceManager.GetString("DVCStepTurnOnDetectorLamps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for manual injection..
        /// </summary>
        internal static string DVCWaitingForManualInjection {
            get {
                return ResourceManager.GetString("DVCWaitingForManualInjection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not-ready devices encountered during depressurization.. Retry or Cancel?.
        /// </summary>
        internal static string DVCWarningNotReadyDevicesRetryCancel {
            get {
                return ResourceManager.GetString("DVCWarningNotReadyDevicesRetryCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampler will set device instrument parameters for: &apos;{0}&apos; to as delivered.
        ///This can be disabled by &apos;Configure...&apos; &gt; &apos;Apply to Device during Equilibration when not modified by the user&apos;.
        ///
        ///Settings:.
        /// </summary>
        internal static string DVCWarningUseMethodSettingsFromDevice {
            get {
                return ResourceManager.GetString("DVCWarningUseMethodSettingsFromDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Calibration started.
        /// </summary>
        internal static string DVTCalibrationStarted {
            get {
                return ResourceManager.GetString("DVTCalibrationStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not initialize signals {0}..
        /// </summary>
        internal static string DVTErrorDuringInitialization {
            get {
                return ResourceManager.GetString("DVTErrorDuringInitialization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install the FDS adapter and wait for the flow to stabilize.
        ///
        ///Do NOT install the column on the detector inlet frit..
        /// </summary>
        internal static string DVTInstallFDSAdapter {
            get {
                return ResourceManager.GetString("DVTInstallFDSAdapter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove the FDS adapter and install column on the detector inlet frit..
        /// </summary>
        internal static string DVTRemoveFDSAdapter {
            get {
                return ResourceManager.GetString("DVTRemoveFDSAdapter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn on all pumps, open all valves and set flow rate to 0.4 ml/min..
        /// </summary>
        internal static string DVTTurnOnAllPumps {
            get {
                return ResourceManager.GetString("DVTTurnOnAllPumps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter Service Mode.
        /// </summary>
        internal static string EnterServiceMode {
            get {
                return ResourceManager.GetString("EnterServiceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Environment temperature [°C].
        /// </summary>
        internal static string EnvironmentTemperature {
            get {
                return ResourceManager.GetString("EnvironmentTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument Error.
        /// </summary>
        internal static string ErrInstrumentError {
            get {
                return ResourceManager.GetString("ErrInstrumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not change the active module in the cluster..
        /// </summary>
        internal static string ErrorCouldNotChangeClusterActiveModule {
            get {
                return ResourceManager.GetString("ErrorCouldNotChangeClusterActiveModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not read the active module in the cluster..
        /// </summary>
        internal static string ErrorCouldNotReadClusterActiveModule {
            get {
                return ResourceManager.GetString("ErrorCouldNotReadClusterActiveModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file does not exist..
        /// </summary>
        internal static string ErrorFileDoesNotExist {
            get {
                return ResourceManager.GetString("ErrorFileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entered value is out of range.
        ///Valid Range [{0}] {1}.
        /// </summary>
        internal static string ErrorHintEnteredValueOutOfRange {
            get {
                return ResourceManager.GetString("ErrorHintEnteredValueOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error..
        /// </summary>
        internal static string ErrorInstrumentCommandUnknownError {
            get {
                return ResourceManager.GetString("ErrorInstrumentCommandUnknownError", resourceCulture);
            }
        }
    }
}
