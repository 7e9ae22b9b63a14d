namespace Agilent.LabDeviceToolkit.LC.Samplers {
    internal partial class Strings {
        
        internal static string ErrorInstrumentNotSet {
            get {
                return ResourceManager.GetString("ErrorInstrumentNotSet", resourceCulture);
            }
        }
        
        internal static string ErrorInstrumentOrModuleNotSet {
            get {
                return ResourceManager.GetString("ErrorInstrumentOrModuleNotSet", resourceCulture);
            }
        }
        
        internal static string ErrorInstrumentReply {
            get {
                return ResourceManager.GetString("ErrorInstrumentReply", resourceCulture);
            }
        }
        
        internal static string ErrorInstrumentTimeout {
            get {
                return ResourceManager.GetString("ErrorInstrumentTimeout", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidContainerFile {
            get {
                return ResourceManager.GetString("ErrorInvalidContainerFile", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingContainerFile {
            get {
                return ResourceManager.GetString("ErrorLoadingContainerFile", resourceCulture);
            }
        }
        
        internal static string ErrorMessageWithCodeNumber {
            get {
                return ResourceManager.GetString("ErrorMessageWithCodeNumber", resourceCulture);
            }
        }
        
        internal static string ErrorNoContainerFileLoaded {
            get {
                return ResourceManager.GetString("ErrorNoContainerFileLoaded", resourceCulture);
            }
        }
        
        internal static string ErrorNoDeviceReply {
            get {
                return ResourceManager.GetString("ErrorNoDeviceReply", resourceCulture);
            }
        }
        
        internal static string ErrorNoInstrumentConnection {
            get {
                return ResourceManager.GetString("ErrorNoInstrumentConnection", resourceCulture);
            }
        }
        
        internal static string ErrorNotSupportedFromDevice {
            get {
                return ResourceManager.GetString("ErrorNotSupportedFromDevice", resourceCulture);
            }
        }
        
        internal static string ErrorReply {
            get {
                return ResourceManager.GetString("ErrorReply", resourceCulture);
            }
        }
        
        internal static string ErrorStateError {
            get {
                return ResourceManager.GetString("ErrorStateError", resourceCulture);
            }
        }
        
        internal static string ErrorStateInit {
            get {
                return ResourceManager.GetString("ErrorStateInit", resourceCulture);
            }
        }
        
        internal static string ErrorStateServiceMode {
            get {
                return ResourceManager.GetString("ErrorStateServiceMode", resourceCulture);
            }
        }
        
        internal static string ErrorTimeout {
            get {
                return ResourceManager.GetString("ErrorTimeout", resourceCulture);
            }
        }
        
        internal static string ErrorUnknownError {
            get {
                return ResourceManager.GetString("ErrorUnknownError", resourceCulture);
            }
        }
        
        internal static string ErrorWellPlate {
            get {
                return ResourceManager.GetString("ErrorWellPlate", resourceCulture);
            }
        }
        
        internal static string ErrorWhileCustomContainerAddCommand {
            get {
                return ResourceManager.GetString("ErrorWhileCustomContainerAddCommand", resourceCulture);
            }
        }
        
        internal static string ExceptionModuleNotSupported {
            get {
                return ResourceManager.GetString("ExceptionModuleNotSupported", resourceCulture);
            }
        }
        
        internal static string FactoryLowerLimit {
            get {
                return ResourceManager.GetString("FactoryLowerLimit", resourceCulture);
            }
        }
        
        internal static string FactoryUpperLimit {
            get {
                return ResourceManager.GetString("FactoryUpperLimit", resourceCulture);
            }
        }
        
        internal static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        internal static string FeedInjectorDrawVolumeTooBig {
            get {
                return ResourceManager.GetString("FeedInjectorDrawVolumeTooBig", resourceCulture);
            }
        }
        
        internal static string FormatDiameterInMillimeter {
            get {
                return ResourceManager.GetString("FormatDiameterInMillimeter", resourceCulture);
            }
        }
        
        internal static string FormatGripperVerificationVialNumber {
            get {
                return ResourceManager.GetString("FormatGripperVerificationVialNumber", resourceCulture);
            }
        }
        
        internal static string FormatRotaryWithNumber {
            get {
                return ResourceManager.GetString("FormatRotaryWithNumber", resourceCulture);
            }
        }
        
        internal static string FormatTimeWithUnit {
            get {
                return ResourceManager.GetString("FormatTimeWithUnit", resourceCulture);
            }
        }
        
        internal static string FormatTimeWithUnitMin {
            get {
                return ResourceManager.GetString("FormatTimeWithUnitMin", resourceCulture);
            }
        }
        
        internal static string FormatTimeWithUnitMLPerMin {
            get {
                return ResourceManager.GetString("FormatTimeWithUnitMLPerMin", resourceCulture);
            }
        }
        
        internal static string FormatValueWithDegree {
            get {
                return ResourceManager.GetString("FormatValueWithDegree", resourceCulture);
            }
        }
        
        internal static string FormatValueWithDegreeCelsius {
            get {
                return ResourceManager.GetString("FormatValueWithDegreeCelsius", resourceCulture);
            }
        }
        
        internal static string FormatValueWithDegreeCelsiusMinMax {
            get {
                return ResourceManager.GetString("FormatValueWithDegreeCelsiusMinMax", resourceCulture);
            }
        }
        
        internal static string FormatValueWithMM {
            get {
                return ResourceManager.GetString("FormatValueWithMM", resourceCulture);
            }
        }
        
        internal static string FormatVolumeWithUnit {
            get {
                return ResourceManager.GetString("FormatVolumeWithUnit", resourceCulture);
            }
        }
        
        internal static string FractionBoxAirFlushStatus {
            get {
                return ResourceManager.GetString("FractionBoxAirFlushStatus", resourceCulture);
            }
        }
        
        internal static string FractionBoxFlushPort {
            get {
                return ResourceManager.GetString("FractionBoxFlushPort", resourceCulture);
            }
        }
        
        internal static string FractionBoxPortClosed {
            get {
                return ResourceManager.GetString("FractionBoxPortClosed", resourceCulture);
            }
        }
        
        internal static string FractionBoxPortNumberFormat {
            get {
                return ResourceManager.GetString("FractionBoxPortNumberFormat", resourceCulture);
            }
        }
        
        internal static string FractionBoxPortOpened {
            get {
                return ResourceManager.GetString("FractionBoxPortOpened", resourceCulture);
            }
        }
        
        internal static string FractionBoxPortStatusFormat {
            get {
                return ResourceManager.GetString("FractionBoxPortStatusFormat", resourceCulture);
            }
        }
        
        internal static string FractionBoxValvePurgeStatus {
            get {
                return ResourceManager.GetString("FractionBoxValvePurgeStatus", resourceCulture);
            }
        }
        
        internal static string FractionBoxWastePort {
            get {
                return ResourceManager.GetString("FractionBoxWastePort", resourceCulture);
            }
        }
        
        internal static string FrictionTestAutoRefBufferMissing {
            get {
                return ResourceManager.GetString("FrictionTestAutoRefBufferMissing", resourceCulture);
            }
        }
        
        internal static string FrictionTestAutoRefEvaluationResult {
            get {
                return ResourceManager.GetString("FrictionTestAutoRefEvaluationResult", resourceCulture);
            }
        }
        
        internal static string FrictionTestAutoRefEvaluationState {
            get {
                return ResourceManager.GetString("FrictionTestAutoRefEvaluationState", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentAutoRefEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentAutoRefEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentAutoRefFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentAutoRefFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveCalibrationDataMissing {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveCalibrationDataMissing", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveEncoderErrorneous {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveEncoderErrorneous", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveEncoderErrorSerial {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveEncoderErrorSerial", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveEncoderErrorValues {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveEncoderErrorValues", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveEncoderResetError {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveEncoderResetError", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveEncodersEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveEncodersEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveRangeValuesEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveRangeValuesEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentDriveSerialMissing {
            get {
                return ResourceManager.GetString("FrictionTestCommentDriveSerialMissing", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentFrictionValuesEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentFrictionValuesEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentReadMotorDataFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentReadMotorDataFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentXAxisEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentXAxisEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentYAxisEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentYAxisEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentZ1EvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentZ1EvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestCommentZ2EvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestCommentZ2EvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestDefinitionMissingInXmlKeepAway {
            get {
                return ResourceManager.GetString("FrictionTestDefinitionMissingInXmlKeepAway", resourceCulture);
            }
        }
        
        internal static string FrictionTestDeviceError {
            get {
                return ResourceManager.GetString("FrictionTestDeviceError", resourceCulture);
            }
        }
        
        internal static string FrictionTestDriveEncodersEvaluationResult {
            get {
                return ResourceManager.GetString("FrictionTestDriveEncodersEvaluationResult", resourceCulture);
            }
        }
        
        internal static string FrictionTestDriveEncodersEvaluationState {
            get {
                return ResourceManager.GetString("FrictionTestDriveEncodersEvaluationState", resourceCulture);
            }
        }
        
        internal static string FrictionTestDriveRangeEvaluationResult {
            get {
                return ResourceManager.GetString("FrictionTestDriveRangeEvaluationResult", resourceCulture);
            }
        }
        
        internal static string FrictionTestDriveRangeEvaluationState {
            get {
                return ResourceManager.GetString("FrictionTestDriveRangeEvaluationState", resourceCulture);
            }
        }
        
        internal static string FrictionTestEvaluation {
            get {
                return ResourceManager.GetString("FrictionTestEvaluation", resourceCulture);
            }
        }
        
        internal static string FrictionTestEvaluationFailed {
            get {
                return ResourceManager.GetString("FrictionTestEvaluationFailed", resourceCulture);
            }
        }
        
        internal static string FrictionTestEvaluationPassed {
            get {
                return ResourceManager.GetString("FrictionTestEvaluationPassed", resourceCulture);
            }
        }
        
        internal static string FrictionTestFailedFindingFrictionItem {
            get {
                return ResourceManager.GetString("FrictionTestFailedFindingFrictionItem", resourceCulture);
            }
        }
        
        internal static string FrictionTestFailedFindingValueInArray {
            get {
                return ResourceManager.GetString("FrictionTestFailedFindingValueInArray", resourceCulture);
            }
        }
        
        internal static string FrictionTestFrictionEvaluationResult {
            get {
                return ResourceManager.GetString("FrictionTestFrictionEvaluationResult", resourceCulture);
            }
        }
        
        internal static string FrictionTestFrictionEvaluationState {
            get {
                return ResourceManager.GetString("FrictionTestFrictionEvaluationState", resourceCulture);
            }
        }
        
        internal static string FrictionTestInstrumentErrorOccured {
            get {
                return ResourceManager.GetString("FrictionTestInstrumentErrorOccured", resourceCulture);
            }
        }
        
        internal static string FrictionTestInstrumentErrorOccuredWithHint {
            get {
                return ResourceManager.GetString("FrictionTestInstrumentErrorOccuredWithHint", resourceCulture);
            }
        }
        
        internal static string FrictionTestKeepAutoRefDataHint {
            get {
                return ResourceManager.GetString("FrictionTestKeepAutoRefDataHint", resourceCulture);
            }
        }
        
        internal static string FrictionTestKeepAutoRefDataQuestion {
            get {
                return ResourceManager.GetString("FrictionTestKeepAutoRefDataQuestion", resourceCulture);
            }
        }
        
        internal static string FrictionTestLimitReferencePointOffset {
            get {
                return ResourceManager.GetString("FrictionTestLimitReferencePointOffset", resourceCulture);
            }
        }
        
        internal static string FrictionTestLimitReferencePointOffsetDescription {
            get {
                return ResourceManager.GetString("FrictionTestLimitReferencePointOffsetDescription", resourceCulture);
            }
        }
        
        internal static string FrictionTestPreparation {
            get {
                return ResourceManager.GetString("FrictionTestPreparation", resourceCulture);
            }
        }
        
        internal static string FrictionTestPreparationCheckAllItems {
            get {
                return ResourceManager.GetString("FrictionTestPreparationCheckAllItems", resourceCulture);
            }
        }
        
        internal static string FrictionTestResValRobotAssemblySerial {
            get {
                return ResourceManager.GetString("FrictionTestResValRobotAssemblySerial", resourceCulture);
            }
        }
        
        internal static string FrictionTestResValRobotBeltRevision {
            get {
                return ResourceManager.GetString("FrictionTestResValRobotBeltRevision", resourceCulture);
            }
        }
        
        internal static string FrictionTestResValStartTime {
            get {
                return ResourceManager.GetString("FrictionTestResValStartTime", resourceCulture);
            }
        }
        
        internal static string FrictionTestSignalNotFound {
            get {
                return ResourceManager.GetString("FrictionTestSignalNotFound", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepBothABAxis {
            get {
                return ResourceManager.GetString("FrictionTestStepBothABAxis", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepBothZ1Axis {
            get {
                return ResourceManager.GetString("FrictionTestStepBothZ1Axis", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepBothZ2Axis {
            get {
                return ResourceManager.GetString("FrictionTestStepBothZ2Axis", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepBothZAxes {
            get {
                return ResourceManager.GetString("FrictionTestStepBothZAxes", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepCheckDriveRanges {
            get {
                return ResourceManager.GetString("FrictionTestStepCheckDriveRanges", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepDriveEncoders {
            get {
                return ResourceManager.GetString("FrictionTestStepDriveEncoders", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepEvaluateAutoRefData {
            get {
                return ResourceManager.GetString("FrictionTestStepEvaluateAutoRefData", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepEvaluateFrictionAndDriveRangeData {
            get {
                return ResourceManager.GetString("FrictionTestStepEvaluateFrictionAndDriveRangeData", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepFinalizeTest {
            get {
                return ResourceManager.GetString("FrictionTestStepFinalizeTest", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepMeasureFrictionValues {
            get {
                return ResourceManager.GetString("FrictionTestStepMeasureFrictionValues", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepPerformAutomaticReferencing {
            get {
                return ResourceManager.GetString("FrictionTestStepPerformAutomaticReferencing", resourceCulture);
            }
        }
        
        internal static string FrictionTestStepResetDriveEncoderValues {
            get {
                return ResourceManager.GetString("FrictionTestStepResetDriveEncoderValues", resourceCulture);
            }
        }
        
        internal static string FrictionTestTableNameDriveRange {
            get {
                return ResourceManager.GetString("FrictionTestTableNameDriveRange", resourceCulture);
            }
        }
        
        internal static string FrictionTestTableNameValue {
            get {
                return ResourceManager.GetString("FrictionTestTableNameValue", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownErrorHint {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownErrorHint", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownErrorReasonsAre {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownErrorReasonsAre", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsBeltNotGoodCondition {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsBeltNotGoodCondition", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsDefectiveFuseMainboard {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsDefectiveFuseMainboard", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsDrawerOpened {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsDrawerOpened", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsHotelConfigurationWrong {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsHotelConfigurationWrong", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsInternalError {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsInternalError", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsMotor0 {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsMotor0", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsMotor1 {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsMotor1", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsMotor2 {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsMotor2", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsMotor3 {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsMotor3", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsMotorTag {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsMotorTag", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsNeedleParkStationShiftedOrLoose {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsNeedleParkStationShiftedOrLoose", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsSampleTrayMissing {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsSampleTrayMissing", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsSpindle {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsSpindle", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsSpindleOld {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsSpindleOld", resourceCulture);
            }
        }
        
        internal static string FrictionTestWellKnownReasonsTransportMaterial {
            get {
                return ResourceManager.GetString("FrictionTestWellKnownReasonsTransportMaterial", resourceCulture);
            }
        }
        
        internal static string FrictionTextResValNeedleParkPosOffsetLeft {
            get {
                return ResourceManager.GetString("FrictionTextResValNeedleParkPosOffsetLeft", resourceCulture);
            }
        }
        
        internal static string FrictionTextResValNeedleParkPosOffsetRight {
            get {
                return ResourceManager.GetString("FrictionTextResValNeedleParkPosOffsetRight", resourceCulture);
            }
        }
        
        internal static string Front {
            get {
                return ResourceManager.GetString("Front", resourceCulture);
            }
        }
        
        internal static string FSEOnlyWarning {
            get {
                return ResourceManager.GetString("FSEOnlyWarning", resourceCulture);
            }
        }
        
        internal static string GAAdjustPositionForVial15 {
            get {
                return ResourceManager.GetString("GAAdjustPositionForVial15", resourceCulture);
            }
        }
        
        internal static string GAAdjustPositionForVial95 {
            get {
                return ResourceManager.GetString("GAAdjustPositionForVial95", resourceCulture);
            }
        }
        
        internal static string GAAlignmentDone {
            get {
                return ResourceManager.GetString("GAAlignmentDone", resourceCulture);
            }
        }
        
        internal static string GAContinue {
            get {
                return ResourceManager.GetString("GAContinue", resourceCulture);
            }
        }
        
        internal static string GAMessageShallTheAlignmentSettingBeReset {
            get {
                return ResourceManager.GetString("GAMessageShallTheAlignmentSettingBeReset", resourceCulture);
            }
        }
        
        internal static string GAMoveArmToParkPosition {
            get {
                return ResourceManager.GetString("GAMoveArmToParkPosition", resourceCulture);
            }
        }
        
        internal static string GAMoveArmToVial15 {
            get {
                return ResourceManager.GetString("GAMoveArmToVial15", resourceCulture);
            }
        }
        
        internal static string GAMoveArmToVial95 {
            get {
                return ResourceManager.GetString("GAMoveArmToVial95", resourceCulture);
            }
        }
        
        internal static string GAReadCurrentAlignmentOffsets {
            get {
                return ResourceManager.GetString("GAReadCurrentAlignmentOffsets", resourceCulture);
            }
        }
        
        internal static string GAResetSampler {
            get {
                return ResourceManager.GetString("GAResetSampler", resourceCulture);
            }
        }
        
        internal static string GASetAlignmentToFactoryDefault {
            get {
                return ResourceManager.GetString("GASetAlignmentToFactoryDefault", resourceCulture);
            }
        }
        
        internal static string GAStart {
            get {
                return ResourceManager.GetString("GAStart", resourceCulture);
            }
        }
        
        internal static string GAStoreNewAlignment {
            get {
                return ResourceManager.GetString("GAStoreNewAlignment", resourceCulture);
            }
        }
        
        internal static string GAStoreNewAlignmentWithValues {
            get {
                return ResourceManager.GetString("GAStoreNewAlignmentWithValues", resourceCulture);
            }
        }
        
        internal static string GripperVerificationPickAndPutVial {
            get {
                return ResourceManager.GetString("GripperVerificationPickAndPutVial", resourceCulture);
            }
        }
        
        internal static string HathiArmAdjustmentAutoRefHint {
            get {
                return ResourceManager.GetString("HathiArmAdjustmentAutoRefHint", resourceCulture);
            }
        }
        
        internal static string HathiArmAdjustmentAutoRefReminder {
            get {
                return ResourceManager.GetString("HathiArmAdjustmentAutoRefReminder", resourceCulture);
            }
        }
        
        internal static string HathiArmAdjustmentErrorDetermineData {
            get {
                return ResourceManager.GetString("HathiArmAdjustmentErrorDetermineData", resourceCulture);
            }
        }
        
        internal static string HathiArmAdjustmentWasher {
            get {
                return ResourceManager.GetString("HathiArmAdjustmentWasher", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationBed {
            get {
                return ResourceManager.GetString("HathiArmLocationBed", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationChangeFCValve {
            get {
                return ResourceManager.GetString("HathiArmLocationChangeFCValve", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationChangeNeedle {
            get {
                return ResourceManager.GetString("HathiArmLocationChangeNeedle", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationDraw {
            get {
                return ResourceManager.GetString("HathiArmLocationDraw", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationHome {
            get {
                return ResourceManager.GetString("HathiArmLocationHome", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationPark {
            get {
                return ResourceManager.GetString("HathiArmLocationPark", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationReferenceVial {
            get {
                return ResourceManager.GetString("HathiArmLocationReferenceVial", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationServiceMode {
            get {
                return ResourceManager.GetString("HathiArmLocationServiceMode", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationUnknown {
            get {
                return ResourceManager.GetString("HathiArmLocationUnknown", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationWash {
            get {
                return ResourceManager.GetString("HathiArmLocationWash", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationWaste {
            get {
                return ResourceManager.GetString("HathiArmLocationWaste", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationWasteNeedle {
            get {
                return ResourceManager.GetString("HathiArmLocationWasteNeedle", resourceCulture);
            }
        }
        
        internal static string HathiArmLocationWasteValve {
            get {
                return ResourceManager.GetString("HathiArmLocationWasteValve", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefCalibrationPlateMissing {
            get {
                return ResourceManager.GetString("HathiAutoRefCalibrationPlateMissing", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefContainerMissing {
            get {
                return ResourceManager.GetString("HathiAutoRefContainerMissing", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefDrawerMissing {
            get {
                return ResourceManager.GetString("HathiAutoRefDrawerMissing", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefHintEnsureCalibrationPlateMounted {
            get {
                return ResourceManager.GetString("HathiAutoRefHintEnsureCalibrationPlateMounted", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefHintOnlyUseEmptyTubes {
            get {
                return ResourceManager.GetString("HathiAutoRefHintOnlyUseEmptyTubes", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefLooseCalibrationValues {
            get {
                return ResourceManager.GetString("HathiAutoRefLooseCalibrationValues", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefPleaseWaitUntilCalibrationValuesStored {
            get {
                return ResourceManager.GetString("HathiAutoRefPleaseWaitUntilCalibrationValuesStored", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefPleaseWaitUntilFinished {
            get {
                return ResourceManager.GetString("HathiAutoRefPleaseWaitUntilFinished", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefRemoveExistingWashers {
            get {
                return ResourceManager.GetString("HathiAutoRefRemoveExistingWashers", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValArmAdjustmentDataAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValArmAdjustmentDataAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValArmAdjustmentDataBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValArmAdjustmentDataBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValArmAdjustmentListDataAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValArmAdjustmentListDataAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValArmAdjustmentListDataBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValArmAdjustmentListDataBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibStateAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibStateAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibStateBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibStateBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibStateNeedleAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibStateNeedleAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibStateNeedleBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibStateNeedleBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValPosAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValPosAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValPosBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValPosBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValPosNeedleAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValPosNeedleAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValPosNeedleBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValPosNeedleBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValStatAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValStatAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValStatBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValStatBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValStatNeedleAfter {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValStatNeedleAfter", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefResValCalibValStatNeedleBefore {
            get {
                return ResourceManager.GetString("HathiAutoRefResValCalibValStatNeedleBefore", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStep4 {
            get {
                return ResourceManager.GetString("HathiAutoRefStep4", resourceCulture);
            }
        }
    }
}
