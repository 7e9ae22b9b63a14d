namespace Agilent.LabDeviceToolkit.LC.Samplers {
    internal partial class Strings {
        
        internal static string HathiAutoRefStep5 {
            get {
                return ResourceManager.GetString("HathiAutoRefStep5", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepCalibrateCalibratonPlate {
            get {
                return ResourceManager.GetString("HathiAutoRefStepCalibrateCalibratonPlate", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepCalibrateDrawer1 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepCalibrateDrawer1", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepCalibrateDrawer2 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepCalibrateDrawer2", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepCalibrateDrawer3 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepCalibrateDrawer3", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureCalibrationPlate {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureCalibrationPlate", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureCalibrationPlateHint {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureCalibrationPlateHint", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureCalibrationPlateNeedle {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureCalibrationPlateNeedle", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureDrawer1 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureDrawer1", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureDrawer1Hint {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureDrawer1Hint", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureDrawer2 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureDrawer2", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureDrawer2Hint {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureDrawer2Hint", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureDrawer3 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureDrawer3", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepConfigureDrawer3Hint {
            get {
                return ResourceManager.GetString("HathiAutoRefStepConfigureDrawer3Hint", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepHint4 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepHint4", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepHint5 {
            get {
                return ResourceManager.GetString("HathiAutoRefStepHint5", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepPreparation {
            get {
                return ResourceManager.GetString("HathiAutoRefStepPreparation", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepShowArmAdjustmentData {
            get {
                return ResourceManager.GetString("HathiAutoRefStepShowArmAdjustmentData", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepStoreNeedleValues {
            get {
                return ResourceManager.GetString("HathiAutoRefStepStoreNeedleValues", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepStoreValues {
            get {
                return ResourceManager.GetString("HathiAutoRefStepStoreValues", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefStepStoreValuesHint {
            get {
                return ResourceManager.GetString("HathiAutoRefStepStoreValuesHint", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefWaitForChangeGripperPos {
            get {
                return ResourceManager.GetString("HathiAutoRefWaitForChangeGripperPos", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefWaitForHomePos {
            get {
                return ResourceManager.GetString("HathiAutoRefWaitForHomePos", resourceCulture);
            }
        }
        
        internal static string HathiAutoRefWrongContainerSetup {
            get {
                return ResourceManager.GetString("HathiAutoRefWrongContainerSetup", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeNeedle {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeNeedle", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeNeedleStep01 {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeNeedleStep01", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeNeedleStep02 {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeNeedleStep02", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeNeedleStep03 {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeNeedleStep03", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeTubing {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeTubing", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeTubing01 {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeTubing01", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeTubing02 {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeTubing02", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceChangeTubing03 {
            get {
                return ResourceManager.GetString("HathiMaintenanceChangeTubing03", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceCleanNeedleFinalStep {
            get {
                return ResourceManager.GetString("HathiMaintenanceCleanNeedleFinalStep", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceEnsureNeedleAreaIsEmpty {
            get {
                return ResourceManager.GetString("HathiMaintenanceEnsureNeedleAreaIsEmpty", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceManualCleanNeedle {
            get {
                return ResourceManager.GetString("HathiMaintenanceManualCleanNeedle", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceManualCleanNeedleLowerPartHint {
            get {
                return ResourceManager.GetString("HathiMaintenanceManualCleanNeedleLowerPartHint", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceManualCleanNeedleUpperPartHint {
            get {
                return ResourceManager.GetString("HathiMaintenanceManualCleanNeedleUpperPartHint", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceManualNeedleCleaningHints {
            get {
                return ResourceManager.GetString("HathiMaintenanceManualNeedleCleaningHints", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceNeedleInjuryWarning {
            get {
                return ResourceManager.GetString("HathiMaintenanceNeedleInjuryWarning", resourceCulture);
            }
        }
        
        internal static string HathiMaintenancePleaseWaitMoveNeedleToHomePos {
            get {
                return ResourceManager.GetString("HathiMaintenancePleaseWaitMoveNeedleToHomePos", resourceCulture);
            }
        }
        
        internal static string HathiMaintenancePleaseWaitMoveNeedleToManualCleanPos {
            get {
                return ResourceManager.GetString("HathiMaintenancePleaseWaitMoveNeedleToManualCleanPos", resourceCulture);
            }
        }
        
        internal static string HathiMaintenancePleaseWaitMoveNeedleToWastePos {
            get {
                return ResourceManager.GetString("HathiMaintenancePleaseWaitMoveNeedleToWastePos", resourceCulture);
            }
        }
        
        internal static string HathiMaintenancePrepareSampler {
            get {
                return ResourceManager.GetString("HathiMaintenancePrepareSampler", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceRemoveRightDrawer {
            get {
                return ResourceManager.GetString("HathiMaintenanceRemoveRightDrawer", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceRemoveRightDrawerHint {
            get {
                return ResourceManager.GetString("HathiMaintenanceRemoveRightDrawerHint", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceReplaceDienerPump {
            get {
                return ResourceManager.GetString("HathiMaintenanceReplaceDienerPump", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceReplaceDienerPumpHint {
            get {
                return ResourceManager.GetString("HathiMaintenanceReplaceDienerPumpHint", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceReplaceDrawPump {
            get {
                return ResourceManager.GetString("HathiMaintenanceReplaceDrawPump", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceReplaceDrawPumpHint {
            get {
                return ResourceManager.GetString("HathiMaintenanceReplaceDrawPumpHint", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceReplaceWashPump {
            get {
                return ResourceManager.GetString("HathiMaintenanceReplaceWashPump", resourceCulture);
            }
        }
        
        internal static string HathiMaintenanceReplaceWashPumpHint {
            get {
                return ResourceManager.GetString("HathiMaintenanceReplaceWashPumpHint", resourceCulture);
            }
        }
        
        internal static string HathiManualNeedleCleaningRequirements {
            get {
                return ResourceManager.GetString("HathiManualNeedleCleaningRequirements", resourceCulture);
            }
        }
        
        internal static string HathiManualNeedleCleanPlaceBeakerBelowNeedle {
            get {
                return ResourceManager.GetString("HathiManualNeedleCleanPlaceBeakerBelowNeedle", resourceCulture);
            }
        }
        
        internal static string HathiManualNeedleCleanPrepareSamplerHint {
            get {
                return ResourceManager.GetString("HathiManualNeedleCleanPrepareSamplerHint", resourceCulture);
            }
        }
        
        internal static string HathiMPosChangeNeedlePurgeNeedleTubing {
            get {
                return ResourceManager.GetString("HathiMPosChangeNeedlePurgeNeedleTubing", resourceCulture);
            }
        }
        
        internal static string HathiMPosTheNeedleTubingIsEmpty {
            get {
                return ResourceManager.GetString("HathiMPosTheNeedleTubingIsEmpty", resourceCulture);
            }
        }
        
        internal static string HathiNotLinkedPumpSelected {
            get {
                return ResourceManager.GetString("HathiNotLinkedPumpSelected", resourceCulture);
            }
        }
        
        internal static string HathiPerformAutoClean {
            get {
                return ResourceManager.GetString("HathiPerformAutoClean", resourceCulture);
            }
        }
        
        internal static string HathiResultValueNewTubing {
            get {
                return ResourceManager.GetString("HathiResultValueNewTubing", resourceCulture);
            }
        }
        
        internal static string HathiResultValueOldTubing {
            get {
                return ResourceManager.GetString("HathiResultValueOldTubing", resourceCulture);
            }
        }
        
        internal static string HathiReWetAbortedByUserMessage {
            get {
                return ResourceManager.GetString("HathiReWetAbortedByUserMessage", resourceCulture);
            }
        }
        
        internal static string HathiReWetAbortedWithError {
            get {
                return ResourceManager.GetString("HathiReWetAbortedWithError", resourceCulture);
            }
        }
        
        internal static string HathiReWetCleanUpInstructions {
            get {
                return ResourceManager.GetString("HathiReWetCleanUpInstructions", resourceCulture);
            }
        }
        
        internal static string HathiReWetEjectStep {
            get {
                return ResourceManager.GetString("HathiReWetEjectStep", resourceCulture);
            }
        }
        
        internal static string HathiReWetExecuteProcedureStep {
            get {
                return ResourceManager.GetString("HathiReWetExecuteProcedureStep", resourceCulture);
            }
        }
        
        internal static string HathiReWetPreparationInstructions {
            get {
                return ResourceManager.GetString("HathiReWetPreparationInstructions", resourceCulture);
            }
        }
        
        internal static string HathiReWetPreparationStep {
            get {
                return ResourceManager.GetString("HathiReWetPreparationStep", resourceCulture);
            }
        }
        
        internal static string HathiReWetProcedureFailed {
            get {
                return ResourceManager.GetString("HathiReWetProcedureFailed", resourceCulture);
            }
        }
        
        internal static string HathiReWetReplyError {
            get {
                return ResourceManager.GetString("HathiReWetReplyError", resourceCulture);
            }
        }
        
        internal static string HathiReWetTryAgain {
            get {
                return ResourceManager.GetString("HathiReWetTryAgain", resourceCulture);
            }
        }
        
        internal static string HathiSamplerRemoteSerivces_NoAutoScaleValve {
            get {
                return ResourceManager.GetString("HathiSamplerRemoteSerivces_NoAutoScaleValve", resourceCulture);
            }
        }
        
        internal static string HathiSamplerRemoteSerivces_NotLinked {
            get {
                return ResourceManager.GetString("HathiSamplerRemoteSerivces_NotLinked", resourceCulture);
            }
        }
        
        internal static string HathiSamplerRemoteSerivces_ResetClusterConfig {
            get {
                return ResourceManager.GetString("HathiSamplerRemoteSerivces_ResetClusterConfig", resourceCulture);
            }
        }
        
        internal static string HathiSamplerRemoteSerivces_SaveClusterConfig {
            get {
                return ResourceManager.GetString("HathiSamplerRemoteSerivces_SaveClusterConfig", resourceCulture);
            }
        }
        
        internal static string HathiSamplerRemoteServices_ResetProceed {
            get {
                return ResourceManager.GetString("HathiSamplerRemoteServices_ResetProceed", resourceCulture);
            }
        }
        
        internal static string HathiSamplerRemoteServices_ResetProceedConfirm {
            get {
                return ResourceManager.GetString("HathiSamplerRemoteServices_ResetProceedConfirm", resourceCulture);
            }
        }
        
        internal static string HathiSetAutoCleanParameters {
            get {
                return ResourceManager.GetString("HathiSetAutoCleanParameters", resourceCulture);
            }
        }
        
        internal static string HathiStartReWetCaption {
            get {
                return ResourceManager.GetString("HathiStartReWetCaption", resourceCulture);
            }
        }
        
        internal static string HathiStartReWetMessage {
            get {
                return ResourceManager.GetString("HathiStartReWetMessage", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string HotelTemperature {
            get {
                return ResourceManager.GetString("HotelTemperature", resourceCulture);
            }
        }
        
        internal static string HoudiniAutoReferencingHintNoCancel {
            get {
                return ResourceManager.GetString("HoudiniAutoReferencingHintNoCancel", resourceCulture);
            }
        }
        
        internal static string HoudiniAutoReferencingHintWithCancel {
            get {
                return ResourceManager.GetString("HoudiniAutoReferencingHintWithCancel", resourceCulture);
            }
        }
        
        internal static string HoudiniAutoReferencingSimpleMessageHeader {
            get {
                return ResourceManager.GetString("HoudiniAutoReferencingSimpleMessageHeader", resourceCulture);
            }
        }
        
        internal static string HoudiniAutoReferencingSimpleMessageIgnorePlatesAndLobby {
            get {
                return ResourceManager.GetString("HoudiniAutoReferencingSimpleMessageIgnorePlatesAndLobby", resourceCulture);
            }
        }
        
        internal static string HoudiniAutoReferencingSimpleMessagePlatesEmpty {
            get {
                return ResourceManager.GetString("HoudiniAutoReferencingSimpleMessagePlatesEmpty", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeLeftSeat {
            get {
                return ResourceManager.GetString("HoudiniChangeLeftSeat", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeLoop {
            get {
                return ResourceManager.GetString("HoudiniChangeLoop", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeLoopNeedle1Left {
            get {
                return ResourceManager.GetString("HoudiniChangeLoopNeedle1Left", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeLoopNeedle2Right {
            get {
                return ResourceManager.GetString("HoudiniChangeLoopNeedle2Right", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeMeteringDevice {
            get {
                return ResourceManager.GetString("HoudiniChangeMeteringDevice", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeNeedle {
            get {
                return ResourceManager.GetString("HoudiniChangeNeedle", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeNeedle1Left {
            get {
                return ResourceManager.GetString("HoudiniChangeNeedle1Left", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeNeedle2Right {
            get {
                return ResourceManager.GetString("HoudiniChangeNeedle2Right", resourceCulture);
            }
        }
        
        internal static string HoudiniChangePeripheralValveHead {
            get {
                return ResourceManager.GetString("HoudiniChangePeripheralValveHead", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeRightLoop {
            get {
                return ResourceManager.GetString("HoudiniChangeRightLoop", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeRightSeat {
            get {
                return ResourceManager.GetString("HoudiniChangeRightSeat", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeRotorSeal {
            get {
                return ResourceManager.GetString("HoudiniChangeRotorSeal", resourceCulture);
            }
        }
        
        internal static string HoudiniChangeSeat {
            get {
                return ResourceManager.GetString("HoudiniChangeSeat", resourceCulture);
            }
        }
        
        internal static string HoudiniDetectHotelSimpleMessageHeader {
            get {
                return ResourceManager.GetString("HoudiniDetectHotelSimpleMessageHeader", resourceCulture);
            }
        }
        
        internal static string HoudiniDeviceErrorPaletteEmpty {
            get {
                return ResourceManager.GetString("HoudiniDeviceErrorPaletteEmpty", resourceCulture);
            }
        }
        
        internal static string HoudiniLeaveServiceMode {
            get {
                return ResourceManager.GetString("HoudiniLeaveServiceMode", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceCanCloseSkipNextSteps {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceCanCloseSkipNextSteps", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeLeftNeedleAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeLeftNeedleAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeLeftSeatAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeLeftSeatAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeLoopAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeLoopAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeMeteringDeviceAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeMeteringDeviceAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeNeedleAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeNeedleAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangePeripheralValveHeadAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangePeripheralValveHeadAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeRightNeedleAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeRightNeedleAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeRightSeatAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeRightSeatAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeRotorSealAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeRotorSealAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceChangeSeatAfterwardsPressNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceChangeSeatAfterwardsPressNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceCheckLoop {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceCheckLoop", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceClosingNowNotAllowed {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceClosingNowNotAllowed", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceClosingNowNotRecommended {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceClosingNowNotRecommended", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceEmfValueReset {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceEmfValueReset", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceEmfValueResetOldValue {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceEmfValueResetOldValue", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceEmfValueResetOldValueWithUnit {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceEmfValueResetOldValueWithUnit", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceEmfValueResetTitle {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceEmfValueResetTitle", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePerformedSteps {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePerformedSteps", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitMoveToLoopChangePos {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitMoveToLoopChangePos", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitMoveToMeteringDeviceChangePos {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitMoveToMeteringDeviceChangePos", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitMoveToNeedleChangeChangePos {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitMoveToNeedleChangeChangePos", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitMoveToPeripheralValveHeadChangePos {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitMoveToPeripheralValveHeadChangePos", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitMoveToRotorSealChangePos {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitMoveToRotorSealChangePos", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitMoveToSeatChangePos {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitMoveToSeatChangePos", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePleaseWaitServiceModeOff {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePleaseWaitServiceModeOff", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePositionsCheckLoopHint {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePositionsCheckLoopHint", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePositionsFinish {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePositionsFinish", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePositionsNext {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePositionsNext", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePositionsStart {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePositionsStart", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenancePressStartinOrderToBegin {
            get {
                return ResourceManager.GetString("HoudiniMaintenancePressStartinOrderToBegin", resourceCulture);
            }
        }
        
        internal static string HoudiniMaintenanceResetEMFCounters {
            get {
                return ResourceManager.GetString("HoudiniMaintenanceResetEMFCounters", resourceCulture);
            }
        }
        
        internal static string HoudiniNeedle1 {
            get {
                return ResourceManager.GetString("HoudiniNeedle1", resourceCulture);
            }
        }
        
        internal static string HoudiniNeedle1Left {
            get {
                return ResourceManager.GetString("HoudiniNeedle1Left", resourceCulture);
            }
        }
        
        internal static string HoudiniNeedle2 {
            get {
                return ResourceManager.GetString("HoudiniNeedle2", resourceCulture);
            }
        }
        
        internal static string HoudiniNeedle2Right {
            get {
                return ResourceManager.GetString("HoudiniNeedle2Right", resourceCulture);
            }
        }
        
        internal static string HoudiniNeedleSafetyLockWarning {
            get {
                return ResourceManager.GetString("HoudiniNeedleSafetyLockWarning", resourceCulture);
            }
        }
        
        internal static string HoudiniPaletteOnLobby {
            get {
                return ResourceManager.GetString("HoudiniPaletteOnLobby", resourceCulture);
            }
        }
        
        internal static string HoudiniPerformAutoReferencing {
            get {
                return ResourceManager.GetString("HoudiniPerformAutoReferencing", resourceCulture);
            }
        }
        
        internal static string HoudiniReferenceVial {
            get {
                return ResourceManager.GetString("HoudiniReferenceVial", resourceCulture);
            }
        }
        
        internal static string HoudiniSetNeedleWashMultiModeParameters {
            get {
                return ResourceManager.GetString("HoudiniSetNeedleWashMultiModeParameters", resourceCulture);
            }
        }
        
        internal static string HoudiniSetPrimeParameters {
            get {
                return ResourceManager.GetString("HoudiniSetPrimeParameters", resourceCulture);
            }
        }
        
        internal static string HoudiniStartAutoReferencing {
            get {
                return ResourceManager.GetString("HoudiniStartAutoReferencing", resourceCulture);
            }
        }
        
        internal static string HoudiniStartDetectHotelConfiguration {
            get {
                return ResourceManager.GetString("HoudiniStartDetectHotelConfiguration", resourceCulture);
            }
        }
        
        internal static string HoudiniStartDetectHotelConfigurationWithStepInfo {
            get {
                return ResourceManager.GetString("HoudiniStartDetectHotelConfigurationWithStepInfo", resourceCulture);
            }
        }
        
        internal static string HoudiniValveBypass {
            get {
                return ResourceManager.GetString("HoudiniValveBypass", resourceCulture);
            }
        }
        
        internal static string HoudiniValveFeed {
            get {
                return ResourceManager.GetString("HoudiniValveFeed", resourceCulture);
            }
        }
        
        internal static string HoudiniValveFlush {
            get {
                return ResourceManager.GetString("HoudiniValveFlush", resourceCulture);
            }
        }
        
        internal static string HoudiniValveMainpass {
            get {
                return ResourceManager.GetString("HoudiniValveMainpass", resourceCulture);
            }
        }
        
        internal static string HoudiniValvePurge {
            get {
                return ResourceManager.GetString("HoudiniValvePurge", resourceCulture);
            }
        }
        
        internal static string IllegalCharacter {
            get {
                return ResourceManager.GetString("IllegalCharacter", resourceCulture);
            }
        }
        
        internal static string IncludeWashPortInAutoRef {
            get {
                return ResourceManager.GetString("IncludeWashPortInAutoRef", resourceCulture);
            }
        }
        
        internal static string InjectionValve {
            get {
                return ResourceManager.GetString("InjectionValve", resourceCulture);
            }
        }
        
        internal static string InsufficientFirmwareVersionForThisTest {
            get {
                return ResourceManager.GetString("InsufficientFirmwareVersionForThisTest", resourceCulture);
            }
        }
        
        internal static string Invalid {
            get {
                return ResourceManager.GetString("Invalid", resourceCulture);
            }
        }
        
        internal static string InvalidArrayDimension {
            get {
                return ResourceManager.GetString("InvalidArrayDimension", resourceCulture);
            }
        }
        
        internal static string InvalidArrayLength {
            get {
                return ResourceManager.GetString("InvalidArrayLength", resourceCulture);
            }
        }
        
        internal static string InvalidCoolerRevision {
            get {
                return ResourceManager.GetString("InvalidCoolerRevision", resourceCulture);
            }
        }
        
        internal static string InvalidMaxTorqueValue {
            get {
                return ResourceManager.GetString("InvalidMaxTorqueValue", resourceCulture);
            }
        }
        
        internal static string InvalidPartNumber {
            get {
                return ResourceManager.GetString("InvalidPartNumber", resourceCulture);
            }
        }
        
        internal static string InvalidSamplePosition {
            get {
                return ResourceManager.GetString("InvalidSamplePosition", resourceCulture);
            }
        }
        
        internal static string InvalidSerialNumber {
            get {
                return ResourceManager.GetString("InvalidSerialNumber", resourceCulture);
            }
        }
        
        internal static string IsFDSAdapterInstalledQuestion {
            get {
                return ResourceManager.GetString("IsFDSAdapterInstalledQuestion", resourceCulture);
            }
        }
        
        internal static string LCStatusClearError {
            get {
                return ResourceManager.GetString("LCStatusClearError", resourceCulture);
            }
        }
        
        internal static string LeaveServiceMode {
            get {
                return ResourceManager.GetString("LeaveServiceMode", resourceCulture);
            }
        }
        
        internal static string LocationToolTipText {
            get {
                return ResourceManager.GetString("LocationToolTipText", resourceCulture);
            }
        }
        
        internal static string LogbookEntryGeneric {
            get {
                return ResourceManager.GetString("LogbookEntryGeneric", resourceCulture);
            }
        }
        
        internal static string LogbookEntryGenericWithParam {
            get {
                return ResourceManager.GetString("LogbookEntryGenericWithParam", resourceCulture);
            }
        }
        
        internal static string LogContainsErrors {
            get {
                return ResourceManager.GetString("LogContainsErrors", resourceCulture);
            }
        }
        
        internal static string LogEntryCantExecuteLobbyAlreadyOccupied {
            get {
                return ResourceManager.GetString("LogEntryCantExecuteLobbyAlreadyOccupied", resourceCulture);
            }
        }
        
        internal static string LogEntryDeviceError {
            get {
                return ResourceManager.GetString("LogEntryDeviceError", resourceCulture);
            }
        }
        
        internal static string LogEntryDeviceReplyAccepted {
            get {
                return ResourceManager.GetString("LogEntryDeviceReplyAccepted", resourceCulture);
            }
        }
        
        internal static string LogEntryDeviceReplyError {
            get {
                return ResourceManager.GetString("LogEntryDeviceReplyError", resourceCulture);
            }
        }
    }
}
