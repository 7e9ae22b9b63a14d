namespace Agilent.LabDeviceToolkit.LC.Samplers {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Strings {

        /// <summary>
        ///   Looks up a localized string similar to No response received from instrument..
        /// </summary>
        internal static string LogEntryDeviceReplyImpossible {
            get {
                return ResourceManager.GetString("LogEntryDeviceReplyImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device comm timeout..
        /// </summary>
        internal static string LogEntryDeviceReplyTimeout {
            get {
                return ResourceManager.GetString("LogEntryDeviceReplyTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to State changed from [{0}] to [{1}].
        /// </summary>
        internal static string LogEntryDeviceStateChanged {
            get {
                return ResourceManager.GetString("LogEntryDeviceStateChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New state is &quot;{0}&quot;..
        /// </summary>
        internal static string LogEntryDeviceStateChangedDescription {
            get {
                return ResourceManager.GetString("LogEntryDeviceStateChangedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string LogEntryError {
            get {
                return ResourceManager.GetString("LogEntryError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string LogEntryInformation {
            get {
                return ResourceManager.GetString("LogEntryInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle is already at home position {0}..
        /// </summary>
        internal static string LogEntryNeedleAlreadyAtHomePosition {
            get {
                return ResourceManager.GetString("LogEntryNeedleAlreadyAtHomePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needle is already at specified location {0}.
        /// </summary>
        internal static string LogEntryNeedleAlreadyAtSpecifiedLocation {
            get {
                return ResourceManager.GetString("LogEntryNeedleAlreadyAtSpecifiedLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bring needle to park station ....
        /// </summary>
        internal static string LogEntryNeedleToParkStation {
            get {
                return ResourceManager.GetString("LogEntryNeedleToParkStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No needle in gripper, please fetch new needle first..
        /// </summary>
        internal static string LogEntryNoNeedleFetched {
            get {
                return ResourceManager.GetString("LogEntryNoNeedleFetched", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tray selected..
        /// </summary>
        internal static string LogEntryNoTraySelected {
            get {
                return ResourceManager.GetString("LogEntryNoTraySelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No unit specified..
        /// </summary>
        internal static string LogEntryNoUnitSpecified {
            get {
                return ResourceManager.GetString("LogEntryNoUnitSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid drawer specified..
        /// </summary>
        internal static string LogEntryNoValidDrawerSpecified {
            get {
                return ResourceManager.GetString("LogEntryNoValidDrawerSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Placing palette back into drawer ....
        /// </summary>
        internal static string LogEntryPaletteBackIntoDrawer {
            get {
                return ResourceManager.GetString("LogEntryPaletteBackIntoDrawer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [reference vial].
        /// </summary>
        internal static string LogEntryReferenceVial {
            get {
                return ResourceManager.GetString("LogEntryReferenceVial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solvent selection valve changed from {0} to {1}.
        /// </summary>
        internal static string LogEntrySolventSelectionValveEvent {
            get {
                return ResourceManager.GetString("LogEntrySolventSelectionValveEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solvent selection valve changed from {0} to {1} by user interaction.
        /// </summary>
        internal static string LogEntrySolventSelectionValveInteractive {
            get {
                return ResourceManager.GetString("LogEntrySolventSelectionValveInteractive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switched valve to bypass .
        /// </summary>
        internal static string LogEntrySwitchValveToBypass {
            get {
                return ResourceManager.GetString("LogEntrySwitchValveToBypass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switched valve to collect .
        /// </summary>
        internal static string LogEntrySwitchValveToCollect {
            get {
                return ResourceManager.GetString("LogEntrySwitchValveToCollect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switched valve to mainpass .
        /// </summary>
        internal static string LogEntrySwitchValveToMainpass {
            get {
                return ResourceManager.GetString("LogEntrySwitchValveToMainpass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switched valve to waste.
        /// </summary>
        internal static string LogEntrySwitchValveToWaste {
            get {
                return ResourceManager.GetString("LogEntrySwitchValveToWaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking needle from needle park station no 1..
        /// </summary>
        internal static string LogEntryTakeNeedle1 {
            get {
                return ResourceManager.GetString("LogEntryTakeNeedle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking needle from needle park station no 2..
        /// </summary>
        internal static string LogEntryTakeNeedle2 {
            get {
                return ResourceManager.GetString("LogEntryTakeNeedle2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading new palette from drawer ....
        /// </summary>
        internal static string LogEntryTakePaletteFromDrawer {
            get {
                return ResourceManager.GetString("LogEntryTakePaletteFromDrawer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Interaction.
        /// </summary>
        internal static string LogEntryUserInteraction {
            get {
                return ResourceManager.GetString("LogEntryUserInteraction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valve is already in bypass position.
        /// </summary>
        internal static string LogEntryValveAlreadyInBypass {
            get {
                return ResourceManager.GetString("LogEntryValveAlreadyInBypass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valve is already in mainpass position.
        /// </summary>
        internal static string LogEntryValveAlreadyInMainpass {
            get {
                return ResourceManager.GetString("LogEntryValveAlreadyInMainpass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row {0}, Column {1}, Target {2}.
        /// </summary>
        internal static string LogEntryWithRowColumnTarget {
            get {
                return ResourceManager.GetString("LogEntryWithRowColumnTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target &apos;{0}&apos;..
        /// </summary>
        internal static string LogEntryWithTarget {
            get {
                return ResourceManager.GetString("LogEntryWithTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drawer &apos;{0}&apos;, Unit &apos;{1}&apos;.
        /// </summary>
        internal static string LogEntryWithTrayLocation {
            get {
                return ResourceManager.GetString("LogEntryWithTrayLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drawer &apos;{0}&apos;, Tray &apos;{1}&apos;, Row {2}, Column {3}, Target &apos;{4}&apos;..
        /// </summary>
        internal static string LogEntryWithTrayUnitLocation {
            get {
                return ResourceManager.GetString("LogEntryWithTrayUnitLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drawer &apos;{0}&apos;, Unit &apos;{1}&apos;, Position &apos;{2}&apos;.
        /// </summary>
        internal static string LogEntryWithTrayUnitPosition {
            get {
                return ResourceManager.GetString("LogEntryWithTrayUnitPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drawer &apos;{0}&apos;, Unit &apos;{1}&apos;, Row {2}, Column {3}, Target &apos;{4}&apos;..
        /// </summary>
        internal static string LogEntryWithTrayUnitRowColumn {
            get {
                return ResourceManager.GetString("LogEntryWithTrayUnitRowColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit &apos;{0}&apos;, Position &apos;{1}&apos;, Target &apos;{2}&apos;.
        /// </summary>
        internal static string LogEntryWithUnitPositionTarget {
            get {
                return ResourceManager.GetString("LogEntryWithUnitPositionTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit &apos;{0}&apos;, Row {1}, Column {2}, Target &apos;{3}&apos;..
        /// </summary>
        internal static string LogEntryWithUnitRowColumn {
            get {
                return ResourceManager.GetString("LogEntryWithUnitRowColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit &apos;{0}&apos;, Row {1}, Column {2}, Target &apos;{3}&apos;..
        /// </summary>
        internal static string LogEntryWithUnitRowColumnTarget {
            get {
                return ResourceManager.GetString("LogEntryWithUnitRowColumnTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume {0}, Speed {1}..
        /// </summary>
        internal static string LogEntryWithVolumeAndSpeed {
            get {
                return ResourceManager.GetString("LogEntryWithVolumeAndSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume {0} µL, Unit &apos;{1}&apos;, Position &apos;{2}&apos;..
        /// </summary>
        internal static string LogEntryWithVolumeAndUnit {
            get {
                return ResourceManager.GetString("LogEntryWithVolumeAndUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valve position changed from [{0}] to [{1}].
        /// </summary>
        internal static string LogHoudiniChangeValvePosition {
            get {
                return ResourceManager.GetString("LogHoudiniChangeValvePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The valve will change its position to [{0}].
        /// </summary>
        internal static string LogHoudiniNonInteractiveValvePosition {
            get {
                return ResourceManager.GetString("LogHoudiniNonInteractiveValvePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lower limit.
        /// </summary>
        internal static string LowerLimit {
            get {
                return ResourceManager.GetString("LowerLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lower.
        /// </summary>
        internal static string LowerRecommendedValue {
            get {
                return ResourceManager.GetString("LowerRecommendedValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - During cutting into the palette the vertical arm moves for several times. Make sure to keep clear of moving parts..
        /// </summary>
        internal static string MaintenanceArmInjuryWarning {
            get {
                return ResourceManager.GetString("MaintenanceArmInjuryWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A mandatory reset is required if a Fraction Collector inner capillary or tube was replaced.
        ///There is no need to remove the position tool..
        /// </summary>
        internal static string MaintenancePositionsAFCInitialResetRequired {
            get {
                return ResourceManager.GetString("MaintenancePositionsAFCInitialResetRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump is on. Procedure cannot continue. Do you want to turn the pump off?.
        /// </summary>
        internal static string MaintenancePositionsAFCPumpIsOnDoWantToTurnOff {
            get {
                return ResourceManager.GetString("MaintenancePositionsAFCPumpIsOnDoWantToTurnOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Procedure Steps.
        /// </summary>
        internal static string MaintenancePositionsProcedureStepsCaption {
            get {
                return ResourceManager.GetString("MaintenancePositionsProcedureStepsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read the procedure steps to gain an overview of the tasks to be performed.
        ///
        ///Follow the step numbering, and part specific instructions, as presented in the dialogs..
        /// </summary>
        internal static string MaintenancePositionsProcedureStepsHint {
            get {
                return ResourceManager.GetString("MaintenancePositionsProcedureStepsHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset required before operation can proceed.
        ///
        ///Please continue carefully..
        /// </summary>
        internal static string MaintenancePositionsResetRequiredBeforeToProceed {
            get {
                return ResourceManager.GetString("MaintenancePositionsResetRequiredBeforeToProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The instrument requires a mandatory reset to return to normal operation..
        /// </summary>
        internal static string MaintenancePositionsResetRequiredToReturnToNormalOperation {
            get {
                return ResourceManager.GetString("MaintenancePositionsResetRequiredToReturnToNormalOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The instrument requires a mandatory reset to return to normal operation.
        ///
        ///You may stop this procedure and initiate a reset to return to operational state..
        /// </summary>
        internal static string MaintenancePositionsResetRequiredToReturnToNormalOperationQuestion {
            get {
                return ResourceManager.GetString("MaintenancePositionsResetRequiredToReturnToNormalOperationQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service mode is still active.
        ///Quit the Needle Gripper Tool before returning to normal operation..
        /// </summary>
        internal static string MaintenancePositionsServiceModeStillActive {
            get {
                return ResourceManager.GetString("MaintenancePositionsServiceModeStillActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service mode is still active.
        ///Quit the Needle Gripper Tool and scan barcode before returning to normal operation..
        /// </summary>
        internal static string MaintenancePositionsServiceModeStillActiveQuestion {
            get {
                return ResourceManager.GetString("MaintenancePositionsServiceModeStillActiveQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to maximum.
        /// </summary>
        internal static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configuration for 384 well plate exists. A well plate description is required to proceed..
        /// </summary>
        internal static string Message384WPNotConfigured {
            get {
                return ResourceManager.GetString("Message384WPNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configuration for 384 well plate exists. A well plate description is required to proceed.
        ///If not existing already, you could start the Plate Definition Mosquito Tool by clicking OK now..
        /// </summary>
        internal static string Message384WPNotConfiguredAllRequired {
            get {
                return ResourceManager.GetString("Message384WPNotConfiguredAllRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the required 384 well plate tray.
        ///
        ///Please wait..
        /// </summary>
        internal static string Message384WPRequired {
            get {
                return ResourceManager.GetString("Message384WPRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The analyzed delay volume is too great for the used autosampler, the magnitude shall be {0} µL or smaller..
        /// </summary>
        internal static string MessageAfracoDelayVolumeTooMuchConfigurationsationData {
            get {
                return ResourceManager.GetString("MessageAfracoDelayVolumeTooMuchConfigurationsationData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To improve performance, it is recommended to read the barcode for AI test.
        ///
        ///Please remove the Automatic Injector Fixture from the tray and put the AI fixture back on the tray, use the included scanner in the barcode slot to scan the barcode, and then put the tray back into the carousal..
        /// </summary>
        internal static string MessageAIBarcodeTest {
            get {
                return ResourceManager.GetString("MessageAIBarcodeTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beware of moving parts. Make sure to keep clear of moving parts..
        /// </summary>
        internal static string MessageBewareOpenDoor {
            get {
                return ResourceManager.GetString("MessageBewareOpenDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure to change the needle..
        /// </summary>
        internal static string MessageChangeNeedle {
            get {
                return ResourceManager.GetString("MessageChangeNeedle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close the door of the autosampler before starting drawer alignment..
        /// </summary>
        internal static string MessageCloseDoorBeforeAlign {
            get {
                return ResourceManager.GetString("MessageCloseDoorBeforeAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close the door of the autosampler before initialization can be started..
        /// </summary>
        internal static string MessageCloseDoorBeforeInit {
            get {
                return ResourceManager.GetString("MessageCloseDoorBeforeInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close the door of the autosampler before initialization can be started. 
        ///Please make sure to load the needle tray in main passage position (if not already happened)..
        /// </summary>
        internal static string MessageCloseDoorBeforeInitWithNote {
            get {
                return ResourceManager.GetString("MessageCloseDoorBeforeInitWithNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration correction values were altered but discarded..
        /// </summary>
        internal static string MessageCorrectionValuesAlteredButDiscarded {
            get {
                return ResourceManager.GetString("MessageCorrectionValuesAlteredButDiscarded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device error [{0}].
        /// </summary>
        internal static string MessageDeviceErrorWithCode {
            get {
                return ResourceManager.GetString("MessageDeviceErrorWithCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Done..
        /// </summary>
        internal static string MessageDone {
            get {
                return ResourceManager.GetString("MessageDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door open .
        /// </summary>
        internal static string MessageDoorOpen {
            get {
                return ResourceManager.GetString("MessageDoorOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to keep the changed values?.
        /// </summary>
        internal static string MessageDoYouWantToKeepChanges {
            get {
                return ResourceManager.GetString("MessageDoYouWantToKeepChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The delay volume calibration measure completed, Autosampler memory could not be updated..
        /// </summary>
        internal static string MessageErrorAfracoDelayVolumeApplyCalibrationData {
            get {
                return ResourceManager.GetString("MessageErrorAfracoDelayVolumeApplyCalibrationData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while moving the needle..
        /// </summary>
        internal static string MessageErrorAfracoWhileNeedleWasMoved {
            get {
                return ResourceManager.GetString("MessageErrorAfracoWhileNeedleWasMoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while persisting calibration change..
        /// </summary>
        internal static string MessageErrorAfracoWhilePersitingCorrectionValues {
            get {
                return ResourceManager.GetString("MessageErrorAfracoWhilePersitingCorrectionValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mosquito calibration on the instrument requires a well plate tray to be inserted..
        /// </summary>
        internal static string MessageErrorCalibrationRequiresWellPlateTray {
            get {
                return ResourceManager.GetString("MessageErrorCalibrationRequiresWellPlateTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred.
        ///
        ///Description: {0}, Hint: {1}.
        /// </summary>
        internal static string MessageErrorEvent {
            get {
                return ResourceManager.GetString("MessageErrorEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving error description..
        ///
        ///Serial Data: {0}, Description: {1}.
        /// </summary>
        internal static string MessageErrorEventNoHint {
            get {
                return ResourceManager.GetString("MessageErrorEventNoHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving error description..
        ///
        ///Serial Data: {0}, Error Message: {1}.
        /// </summary>
        internal static string MessageErrorEventWithDescription {
            get {
                return ResourceManager.GetString("MessageErrorEventWithDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while retrieving error description..
        ///
        ///Serial Data: {0}, Error Message: {1}, Hint: {2}.
        /// </summary>
        internal static string MessageErrorEventWithDescriptionNoHint {
            get {
                return ResourceManager.GetString("MessageErrorEventWithDescriptionNoHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset is required..
        /// </summary>
        internal static string MessageErrorPleaseReset {
            get {
                return ResourceManager.GetString("MessageErrorPleaseReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while removing the last position..
        /// </summary>
        internal static string MessageErrorRemoveCalibrationValue {
            get {
                return ResourceManager.GetString("MessageErrorRemoveCalibrationValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while removing the last position..
        ///
        ///Serial Data: {0}, Error Code: {1}.
        /// </summary>
        internal static string MessageErrorRemoveCalibrationValueWithCode {
            get {
                return ResourceManager.GetString("MessageErrorRemoveCalibrationValueWithCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stacker tray could not be located..
        /// </summary>
        internal static string MessageErrorStackerNotFound {
            get {
                return ResourceManager.GetString("MessageErrorStackerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixation of FDS adapter required. Action stopped..
        /// </summary>
        internal static string MessageFDSAdapterRequired {
            get {
                return ResourceManager.GetString("MessageFDSAdapterRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A needle change is required when measuring order changes between 1.8 mL, 6 mL and 15 mL adapters..
        ///.
        /// </summary>
        internal static string MessageHintInstrumentSettings {
            get {
                return ResourceManager.GetString("MessageHintInstrumentSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the required 4 well plate tray..
        /// </summary>
        internal static string MessageInsert4WellPlateTray {
            get {
                return ResourceManager.GetString("MessageInsert4WellPlateTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the required well plate tray..
        /// </summary>
        internal static string MessageInsertSuitableWellPlateTray {
            get {
                return ResourceManager.GetString("MessageInsertSuitableWellPlateTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the required 96 well plate tray..
        /// </summary>
        internal static string MessageInsertWellPlateTray {
            get {
                return ResourceManager.GetString("MessageInsertWellPlateTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration is out of range..
        /// </summary>
        internal static string MessageInvalidDuration {
            get {
                return ResourceManager.GetString("MessageInvalidDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Location!.
        /// </summary>
        internal static string MessageInvalidLocation {
            get {
                return ResourceManager.GetString("MessageInvalidLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume is out of range..
        /// </summary>
        internal static string MessageInvalidVolume {
            get {
                return ResourceManager.GetString("MessageInvalidVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It seems that not all positions are of identical type. Operation will not proceed. Please confirm selection and update targets before retrying the batch creation operation.
        ///
        ///
        ///.
        /// </summary>
        internal static string MessageMALDINotAllTargetsOfIdenticalType {
            get {
                return ResourceManager.GetString("MessageMALDINotAllTargetsOfIdenticalType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configurations exist.
        ///
        ///A single well plate description is required to proceed.
        ///
        ///If not existing already, you could start the Mosquito Plate Definition Tool by clicking OK now..
        /// </summary>
        internal static string MessageMALDINotConfigured {
            get {
                return ResourceManager.GetString("MessageMALDINotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configuration for all required plates exists. A well plate description is required to proceed with the next device request.
        ///
        ///If not existing already, you could start the Plate Definition Mosquito Tool by clicking OK now..
        /// </summary>
        internal static string MessageMALDINotConfiguredAllRequired {
            get {
                return ResourceManager.GetString("MessageMALDINotConfiguredAllRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configuration exists. A well plate description is required to proceed with the next device request..
        /// </summary>
        internal static string MessageMALDINotConfiguredASingleOne {
            get {
                return ResourceManager.GetString("MessageMALDINotConfiguredASingleOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray &apos;{0}&apos;. Unit &apos;{1}&apos;. On drawer &apos;{2}&apos; there is no vessel in position {3}..
        /// </summary>
        internal static string MessageMissingVessel {
            get {
                return ResourceManager.GetString("MessageMissingVessel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray &apos;{0}&apos;. On drawer &apos;{1}&apos; there is no vessel in position {2}..
        /// </summary>
        internal static string MessageMissingVial {
            get {
                return ResourceManager.GetString("MessageMissingVial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Hard surface could have caused needle deviation.
        ///
        ///- Needle could be bent after crash.
        /// </summary>
        internal static string MessageNeedleBent {
            get {
                return ResourceManager.GetString("MessageNeedleBent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No or wrong drawer was found. Please remove the drawer and reinsert it..
        /// </summary>
        internal static string MessageNoOrWrongTray {
            get {
                return ResourceManager.GetString("MessageNoOrWrongTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray not found..
        /// </summary>
        internal static string MessageNoTray {
            get {
                return ResourceManager.GetString("MessageNoTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not yet implemented..
        /// </summary>
        internal static string MessageNotYetImplemented {
            get {
                return ResourceManager.GetString("MessageNotYetImplemented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixation of PAC vial pusher required. Action stopped..
        /// </summary>
        internal static string MessagePACPusherRequired {
            get {
                return ResourceManager.GetString("MessagePACPusherRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving a new configuration will make the current tool inactive. Continue anyway?.
        /// </summary>
        internal static string MessagePACToolWillBecomeInactiveAfterSave {
            get {
                return ResourceManager.GetString("MessagePACToolWillBecomeInactiveAfterSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving a new configuration will make the current tool inactive. You may continue editing plate barcodes after a restart. Continue anyway?.
        /// </summary>
        internal static string MessagePACToolWillBecomeInactiveAfterSaveDiscardCurrentPlate {
            get {
                return ResourceManager.GetString("MessagePACToolWillBecomeInactiveAfterSaveDiscardCurrentPlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration correction values were altered. Keep the new settings permanently?.
        /// </summary>
        internal static string MessageQuestionCorrectionValuesAlteredPersist {
            get {
                return ResourceManager.GetString("MessageQuestionCorrectionValuesAlteredPersist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration correction values were altered. Apply the new settings permanently?
        ///
        ///Note: Configuration data for completed plates is not updated..
        /// </summary>
        internal static string MessageQuestionCorrectionValuesAlteredPersistCompletedPlates {
            get {
                return ResourceManager.GetString("MessageQuestionCorrectionValuesAlteredPersistCompletedPlates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please remove the well plate, scan the barcode, and reinsert the well plate..
        /// </summary>
        internal static string MessageRemoveWellPlate {
            get {
                return ResourceManager.GetString("MessageRemoveWellPlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset is necessary  before operation can proceed.
        ///
        ///Please wait ....
        /// </summary>
        internal static string MessageResetRequiredPleaseWait {
            get {
                return ResourceManager.GetString("MessageResetRequiredPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The autosampler door was detected open. Please close it..
        /// </summary>
        internal static string MessageSamplersDoorOpenedPleaseClose {
            get {
                return ResourceManager.GetString("MessageSamplersDoorOpenedPleaseClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At this time the instrument may not be switched off for stability and safety concerns. Switch off only when service mode is left..
        /// </summary>
        internal static string MessageShutDownInServiceMode {
            get {
                return ResourceManager.GetString("MessageShutDownInServiceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixation of MALDI spotting adapter required. Action stopped..
        /// </summary>
        internal static string MessageSpottingAdapterRequired {
            get {
                return ResourceManager.GetString("MessageSpottingAdapterRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The measured volume of {0} µL will be stored in the fraction collector memory. Do you want to continue?.
        /// </summary>
        internal static string MessageStoreDelayVolumeInFractionCollector {
            get {
                return ResourceManager.GetString("MessageStoreDelayVolumeInFractionCollector", resourceCulture);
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
        ///   Looks up a localized string similar to The detector UV lamps are still turned on. Do you want it to be turned off?.
        /// </summary>
        internal static string MessageTheDetectorUVLampsIsStillTurnedOnDoYouWantItToBeTurnedOff {
            get {
                return ResourceManager.GetString("MessageTheDetectorUVLampsIsStillTurnedOnDoYouWantItToBeTurnedOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The detector VIS lamps are still turned on. Do you want it to be turned off?.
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
        ///   Looks up a localized string similar to To proceed a needle or well plate / vial tray needs to be loaded onto the carousel..
        /// </summary>
        internal static string MessageTrayRequiredBeforeProceed {
            get {
                return ResourceManager.GetString("MessageTrayRequiredBeforeProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To proceed a needle or manual tray needs to be loaded in the carousel..
        /// </summary>
        internal static string MessageTrayRequiredForReset {
            get {
                return ResourceManager.GetString("MessageTrayRequiredForReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configuation exists. A well plate description is required to proceed.
        ///
        ///If not existing already, you could start the Plate Definition Mosquito Tool by clicking OK now..
        /// </summary>
        internal static string MessageWPNotConfigured {
            get {
                return ResourceManager.GetString("MessageWPNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mosquito well plate configuration for all required well plates exist. A well plate description is required to proceed.
        ///
        ///If not existing already, you could start the Plate Definition Mosquito Tool by clicking OK now..
        /// </summary>
        internal static string MessageWPNotConfiguredForAllRequiredPlates {
            get {
                return ResourceManager.GetString("MessageWPNotConfiguredForAllRequiredPlates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert a suitable  well plate tray to proceed..
        /// </summary>
        internal static string MessageWPRequired {
            get {
                return ResourceManager.GetString("MessageWPRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert the Well Plate tray for Ultra high throughput calibration..
        /// </summary>
        internal static string MessageWPTrayMissing {
            get {
                return ResourceManager.GetString("MessageWPTrayMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Drawer &apos;{0}&apos; another vessel holder type is expected..
        /// </summary>
        internal static string MessageWrongTray {
            get {
                return ResourceManager.GetString("MessageWrongTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert the vial tray (18, 50, or 66 vials).
        ///
        ///All vials must be filled with solvent equal to the solvent specified for the tool..
        /// </summary>
        internal static string MessageWrongTrayForGripperVerification {
            get {
                return ResourceManager.GetString("MessageWrongTrayForGripperVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert the vial tray (18, 50 or 66 vials).
        ///
        ///All vials must be filled with solvent equal to the solvent specified for the tool..
        /// </summary>
        internal static string MessageWrongTrayForGripperVerification18or50or66VialsTray {
            get {
                return ResourceManager.GetString("MessageWrongTrayForGripperVerification18or50or66VialsTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert the vial tray (18 or 66 vials).
        ///
        ///All vials must be filled with solvent equal to the solvent specified for the tool..
        /// </summary>
        internal static string MessageWrongTrayForGripperVerification18or66VialsTray {
            get {
                return ResourceManager.GetString("MessageWrongTrayForGripperVerification18or66VialsTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert the vial tray (66 vials).
        ///
        ///All vials must be filled with solvent equal to the solvent specified for the tool..
        /// </summary>
        internal static string MessageWrongTrayForGripperVerification66VialsTray {
            get {
                return ResourceManager.GetString("MessageWrongTrayForGripperVerification66VialsTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Insert magnetic pad cork part of fixture 
        ///(e.g. position between flow path unit and vial tray edge).
        /// </summary>
        internal static string MosquitoARMountFixture1 {
            get {
                return ResourceManager.GetString("MosquitoARMountFixture1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Carefully guide the fixture 
        ///to the needle with the part with the steel plate 
        ///down and gently lay it onto the needle park station.
        /// </summary>
        internal static string MosquitoARMountFixture2 {
            get {
                return ResourceManager.GetString("MosquitoARMountFixture2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Keep hand on the fixture.
        ///
        ///- If the fixture moves, reposition it carefully.
        /// </summary>
        internal static string MosquitoARMountFixture3 {
            get {
                return ResourceManager.GetString("MosquitoARMountFixture3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Once the part containing the steel plate 
        ///starts to bend up, remove the AFMCD Fixture 
        ///from the Needle Park Station..
        /// </summary>
        internal static string MosquitoARMountFixture4 {
            get {
                return ResourceManager.GetString("MosquitoARMountFixture4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Lift the gripper arm slightly (1/3 inch) 
        ///at the edge of the gripper arm, 
        ///not by touching the spring-loaded gripper fingers..
        /// </summary>
        internal static string MosquitoARMountGripperAdapter1 {
            get {
                return ResourceManager.GetString("MosquitoARMountGripperAdapter1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Carefully guide gripper arm with Gripper Adapter Tool 
        ///onto the Needle Park Station.
        /// </summary>
        internal static string MosquitoARMountGripperAdapter2 {
            get {
                return ResourceManager.GetString("MosquitoARMountGripperAdapter2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval calibration: Value after the second execution.
        /// </summary>
        internal static string MosquitoAutoRefResValCalibValAfter {
            get {
                return ResourceManager.GetString("MosquitoAutoRefResValCalibValAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval calibration: Value before starting the procedure.
        /// </summary>
        internal static string MosquitoAutoRefResValCalibValBefore {
            get {
                return ResourceManager.GetString("MosquitoAutoRefResValCalibValBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation: Step 0.
        /// </summary>
        internal static string MosquitoAutoRefStep0 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStep0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation: Step 1.
        /// </summary>
        internal static string MosquitoAutoRefStep1 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation: Step 2.
        /// </summary>
        internal static string MosquitoAutoRefStep2 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation: Step 3.
        /// </summary>
        internal static string MosquitoAutoRefStep3 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation: Step 4.
        /// </summary>
        internal static string MosquitoAutoRefStep4 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStep4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation: Step 5.
        /// </summary>
        internal static string MosquitoAutoRefStep5 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStep5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert 14x3mm vials into the 66 Vial tray and attach the holder. Please wait - Auto reference scan started.
        /// </summary>
        internal static string MosquitoAutoRefStepHint0 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStepHint0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The instrument is doing the scan procedure.
        ///
        ///Please wait.
        /// </summary>
        internal static string MosquitoAutoRefStepHint1 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStepHint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The instrument is doing the scan procedure.
        ///
        ///Please wait.
        /// </summary>
        internal static string MosquitoAutoRefStepHint2 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStepHint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please remove tubing and tube holder from pressure transducer.
        /// </summary>
        internal static string MosquitoAutoRefStepHint3 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStepHint3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The instrument is doing the scan procedure.
        ///
        ///Please wait.
        /// </summary>
        internal static string MosquitoAutoRefStepHint4 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStepHint4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval generation completed. Return to 66 Vial tray.
        /// </summary>
        internal static string MosquitoAutoRefStepHint5 {
            get {
                return ResourceManager.GetString("MosquitoAutoRefStepHint5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detected usage of simulator addresses with active auto refResval option..
        /// </summary>
        internal static string MosquitoAutoRefValidationSimulatorDetected {
            get {
                return ResourceManager.GetString("MosquitoAutoRefValidationSimulatorDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval validation procedure: Step {0}.
        /// </summary>
        internal static string MosquitoAutoRefValidationStep {
            get {
                return ResourceManager.GetString("MosquitoAutoRefValidationStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The reservoir pressure of the used pump may be not stable enough. 
        ///The new value 
        ///{0} 
        ///cannot be used. Please retry the sensor calibration..
        /// </summary>
        internal static string MosquitoAutoRefValidationStepErrorMessage {
            get {
                return ResourceManager.GetString("MosquitoAutoRefValidationStepErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto refResval validation was performed with shortened devices . 
        ///The auto refResval calibration value {0} will be kept unchangeable..
        /// </summary>
        internal static string MosquitoAutoRefValidationStepHint {
            get {
                return ResourceManager.GetString("MosquitoAutoRefValidationStepHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for gripper to move to change position.
        /// </summary>
        internal static string MosquitoAutoRefWaitForChangeGripperPos {
            get {
                return ResourceManager.GetString("MosquitoAutoRefWaitForChangeGripperPos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gripper is moving to home position.
        /// </summary>
        internal static string MosquitoAutoRefWaitForHomePos {
            get {
                return ResourceManager.GetString("MosquitoAutoRefWaitForHomePos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///Potential Needle Bending
        ///
        ///- Proceed with care to avoid bending the needle or damaging the needle tip.
        ///
        ///- After changing the needle always verify that it was changed successfully first.
        /// </summary>
        internal static string MosquitoChangeGripperHelp1 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the desired Change Gripper task:
        ///
        ///- 
        ///to replace a Single / Jumbo Needle - Adapter with another one (e.g. if damaged),
        ///
        ///- 
        ///to change the needle type (Single Needle / Jumbo Needle / Needle with Adapter),
        ///
        ///- 
        ///to permanently convert a Single Needle to a Jumbo Needle and vice versa.
        /// </summary>
        internal static string MosquitoChangeGripperHelp2 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consult the online help for more detailed information on how to change to a specific needle.
        /// </summary>
        internal static string MosquitoChangeGripperHelp3 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Change Gripper procedure does not affect the other needle settings:
        ///
        ///- 
        ///channel (ch1 / ch2),
        ///
        ///- 
        ///needle length (1 / 2 / 3).
        ///
        ///
        ///You can modify these using the Change Needle Tool, see Change Needle Length and Change Needle Channel.
        ///
        ///Needle lengths 1, 2 and 3 are defined as follows:
        ///
        ///- 
        ///Length 1: Single Needle without adapter
        ///
        ///- 
        ///Length 2: Single Needle with adapter or Jumbo Needle without adapter
        ///
        ///- 
        ///Length 3: Jumbo Needle with adapter
        /// </summary>
        internal static string MosquitoChangeGripperHelp4 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You may insert needed vials prior to start of procedure (needed later during needle verify).
        ///
        ///Remaining parts of fixture procedure must take place at Needle Park Station (without vials insert).
        ///
        ///Always carefully stop, consider no vial insertion and resume with task selection.
        /// </summary>
        internal static string MosquitoChangeGripperHelp4Footer {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp4Footer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the appropriate magnetic pad cork fixture, 
        ///{0}. 
        ///
        ///- Install the magnetic pad as described in the Install Magnetic Pad Cork procedure..
        /// </summary>
        internal static string MosquitoChangeGripperHelp5 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Use the appropriate gripper arm adapter tool for your gripper arm, {0} to access the Needle Park Station and the fixation screw of your gripper arm. 
        ///
        ///- Install the gripper arm as described in the Install Gripper Arm with Adapter Tool procedure..
        /// </summary>
        internal static string MosquitoChangeGripperHelp6 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Remove fixture (e.g. magnetic pad), 
        ///after finishing the task, e.g. replacing gripper. 
        ///
        ///- Remove fixture as described in the Remove Magnetic Pad Cork Fixture procedure..
        /// </summary>
        internal static string MosquitoChangeGripperHelp7 {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperHelp7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///A new needle was picked, 
        ///but it is not obvious that the gripper can now handle the new needle.
        ///
        ///- Verify that the gripper is able to handle the new needle.
        /// </summary>
        internal static string MosquitoChangeGripperSelectTaskConfirmation {
            get {
                return ResourceManager.GetString("MosquitoChangeGripperSelectTaskConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///Potential Exposure To Hazardous Fluids
        ///
        ///- Proceed with care to avoid bending the needle or damaging the needle tip.
        ///
        ///- The Jumbo Needle is subsequently used for aspirating and dispensing 
        ///mobile phase or sample, which may be biologically active, corrosive, 
        ///toxic, or flammable..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp1 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once the procedure was exited at step 9, the metering seal retainer will not be retracted. 
        ///This leaves the seal slightly stressed. 
        ///
        ///Once inserted in the park station the metering seal cannot be removed from the park station any more unless manoeuvred by the gripper.
        ///Therefore, it is recommended 
        ///
        ///- to exit the procedure 
        ///only by choose Abort Procedure from the Regular Maintenance Procedures Help Menu, 
        ///
        ///- not by closing the website or disconnecting the Mosquito..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp10 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///The metering seal retainer moves during the procedure..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp11 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///Use the Change Metering Seal Service Procedure to replace the metering seal, 
        ///if the metering seal shows leakage at its outside (before reaching high pressures!) 
        ///or gets difficult to use on the needle. 
        ///
        ///To detect an internal leakage, 
        ///it is recommended
        ///to run the System Pressure Test ...
        ///
        ///.. before the procedure and to run it again after the procedure. 
        ///Make sure, in both cases, that the detected pressure level is sufficiently high.
        ///
        ///In case the system pressure detected during the System Pressure Test yields unsuitable results, 
        ///even if solvent was replaced by mobile phase / aquabidest), 
        ///clean flow path and repeat the System Pressure Test..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp2 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select nominal needle length for which the used metering seal is specified: length 2 or 3..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp3 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace the metering seal for used needle length with a new metering seal of the same length. 
        ///Metering seals of length unequal to the used needle length cannot be used for this purpose..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp4 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///The metering seal needs limited force to overcome transportation limiters: 2 N (450 gram) in the center will make it move downwards. 
        ///
        ///- The metering seal will be transported by the spring-loaded gripper jaws to its position . 
        ///If the metering seal is too sticky to move to its final position, use tube or needle to force it down..
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp5 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///The old seal may be difficult to remove if it is too firmly pressed into the retainer. 
        ///
        ///- If the metering seal resists removal, exert a larger amount of force using the side of the needle. 
        ///Avoid damaging the metering seal, it might get lodged inside the needle!.
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp6 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do Not Touch
        ///
        ///The metering seal retainer can retract only after the needle adapter has been removed. 
        ///
        ///Prevent damage of needle adapter: 
        ///
        ///- Do not rotate it against the seal retainer as shown on pictures!
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp7 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention 
        ///
        ///During next procedure step, the stainless steel needle will be brought in contact with the PEEK metering seal retainer; 
        ///During dragging, the metering seal retainer will be driven at pressures up to ....
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp8 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do Not Touch
        ///
        ///After the procedure, the needle and metering seal may move to force the metering seal towards the needle park station. 
        ///
        ///- Keep your hands away during and after the procedure to prevent bending the needle or damaging the metering seal! .
        /// </summary>
        internal static string MosquitoChangeMeteringSealHelp9 {
            get {
                return ResourceManager.GetString("MosquitoChangeMeteringSealHelp9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///The pressure test shall in general be used to detect any leakage at higher pressures. 
        ///
        ///Since this test depends on a pressure build-up, 
        ///the absence of an observed pressure increase is no absolute indicator for the absence of a leakage. 
        ///
        ///Potential leakages observed with other components (worn metering seal, pressure adapter, union,. .
        /// </summary>
        internal static string MosquitoChangeNeedleHelp1 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///The check of a change needle procedure is implemented via a specific test on the needle park station 
        ///and not as part of a pressure test with typically 400 bar. 
        ///
        ///The advantages of the change needle procedure check: 
        ///
        ///- Single Needle works with metering seal used with Jumbo Needle (it is not worn out). 
        ///
        ///- There is no risk of pressure blow-off (e.g. incorrect used needle tool?) during pressure test in clean up position. 
        ///
        ///Deviating results of change needle procedure verification compared to system pressure test verification is an indicator for an incorrect needle type selected through instrument configuration!.
        /// </summary>
        internal static string MosquitoChangeNeedleHelp10 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string MosquitoChangeNeedleHelp11 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///Use the change needle service procedure to 
        ///
        ///- 
        ///replace the current needle with a Needle with Adapter on the same channel, 
        ///or 
        ///
        ///- 
        ///change the needle length on the current channel from nominal length (e.g. length 1) 
        ///to an other needle length (e.g. length 2 or 3). 
        ///
        ///
        ///Note
        ///
        ///1. 
        ///If you have an instrument with 2 rear channels (ch1 and ch2), 
        ///and would like to check whether it works properly, 
        ///the change needle procedure is the appropriate tool. 
        ///
        ///For example, a consumption of blank solvent for a successful needle change may indicate that the seal at the needle tip works properly. 
        ///In addition, you will notice that adapter fitting may be difficult to install as soon as the adapter has reached its final position, 
        ///due to the needle seal being pressed onto the adapter connector by the seal retainer. 
        ///As the needle adapter is going down, you will note a decrease of the affecting power to overcome that resistance.
        ///
        ///2. If the change needle procedure shows deviations from a system pressure test fail or pass, 
        ///the system needs to check the needle type set within the instrument configuration: 
        ///
        ///- If Configured Channel Needle Type is set to ‘Needle (Single, no jumbo)’, or if a single needle is physically installed to allow greater screw-in length, 
        ///   
        ///pressure readings are inaccurate. In this event, avoid altering the Channel Needle Type: set it to Auto-recognize. 
        ///
        ///- If Configured Channel Needle Type is set to ‘Auto-recognize’ and no needle is installed, the needle type is not resolved and reports are generated using jumbo needle pressures. 
        ///
        ///- If Configured Channel Needle Type is set to ‘Auto-recognize’ and a regular single needle is installed, 
        ///the needle is recognized as Single Needle (which it actually is!) and the readings are accurate. 
        ///
        ///- If however the regular single needle is screwed too tight on the rear channel thread, 
        ///the shortened needle is misinterpreted as jumbo (which it actually is not!) and pressure readings become inaccurate. 
        ///In this situation, leave the Channel Needle Type setting unchanged (Auto-recognize), and retry Needle Gripper Tool paying careful attention to the needle installation.
        /// </summary>
        internal static string MosquitoChangeNeedleHelp2 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If no well plate tray is available:
        /// Select position 3 of the Well Plate / 24 Vial tray (position 3 is empty, which is acceptable).
        ///
        ///Do not execute a needle change with only one single well plate where any of the wells can be confused with a reservoir. Accidental change needle with contents is more likely to displace solvent in any of the well than in a reservoir as this is not visible to the user..
        /// </summary>
        internal static string MosquitoChangeNeedleHelp3 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - Keep well plate, well plate position 2 of the Well Plate / 24-Vial tray accessible.
        ///
        ///- If there is no free space on a channel or in the Needle Park Station, 
        ///remove the instrument from the LC stack.
        /// </summary>
        internal static string MosquitoChangeNeedleHelp4 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - To ensure correct communication interruption, do not use external calges or magnets (no pseudo sensors) to allow interruption or quicker execution..
        /// </summary>
        internal static string MosquitoChangeNeedleHelp5 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///A new needle was picked, 
        ///but You are bringing it from a place, where there was no needle before.
        ///
        ///- Self-verify that the channel is ready for the new needle. 
        ///.
        /// </summary>
        internal static string MosquitoChangeNeedleHelp6 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///Potential Needle Bending
        ///
        ///- Proceed with care to avoid bending the needle or damaging the needle tip.
        ///
        ///- The change needle procedure may take up to 6 min if it times out. 
        ///
        ///After an initial wait of about 30 s, the gripper swings from the rear channel to the front channel. 
        ///
        ///At the front channel, the change needle procedure runs through several cycles that each can take up to 15 s. Do not interrupt!.
        /// </summary>
        internal static string MosquitoChangeNeedleHelp7 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///A new needle was picked, 
        ///but it is not obvious that the channel can now handle the new needle.
        ///
        ///- Verify channel operation after installation of the new needle..
        /// </summary>
        internal static string MosquitoChangeNeedleHelp8 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention
        ///
        ///Potential Exposure To Hazardous Fluids
        ///
        ///- Proceed with care to avoid bending the needle or damaging the needle tip.
        ///
        ///- The Jumbo Needle is subsequently used for aspirating and dispensing 
        ///mobile phase or sample, which may be biologically active, corrosive, 
        ///toxic, or flammable..
        /// </summary>
        internal static string MosquitoChangeNeedleHelp9 {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleHelp9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note
        ///
        ///The system pressure test is the scope of a separated procedure: Use the 66 Vial tray with well plate position set to “3” and other positions occupied according to the well plate position 3..
        /// </summary>
        internal static string MosquitoChangeNeedleRunSystemPressureTestHint {
            get {
                return ResourceManager.GetString("MosquitoChangeNeedleRunSystemPressureTestHint", resourceCulture);
            }
        }
    }
}
