namespace Agilent.LabDeviceToolkit.LC.Samplers {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Samplers.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }
        
        internal static string Aborted {
            get {
                return ResourceManager.GetString("Aborted", resourceCulture);
            }
        }
        
        internal static string ADMLogCloseDrawer {
            get {
                return ResourceManager.GetString("ADMLogCloseDrawer", resourceCulture);
            }
        }
        
        
        internal static string ADMLogOpenDrawerN {
            get {
                return ResourceManager.GetString("ADMLogOpenDrawerN", resourceCulture);
            }
        }
        
        internal static string ADMOpenCloseCantOpenDrawerBecauseBusy {
            get {
                return ResourceManager.GetString("ADMOpenCloseCantOpenDrawerBecauseBusy", resourceCulture);
            }
        }
        
        internal static string ADMOpenCloseInvalidDrawerSelected {
            get {
                return ResourceManager.GetString("ADMOpenCloseInvalidDrawerSelected", resourceCulture);
            }
        }
        
        internal static string ADMOpenCloseOpenDrawerSelected {
            get {
                return ResourceManager.GetString("ADMOpenCloseOpenDrawerSelected", resourceCulture);
            }
        }
        
        internal static string AfracoArmLengthCurrentValueMM {
            get {
                return ResourceManager.GetString("AfracoArmLengthCurrentValueMM", resourceCulture);
            }
        }
        
        internal static string AfracoArmLengthPlate1LeftFront {
            get {
                return ResourceManager.GetString("AfracoArmLengthPlate1LeftFront", resourceCulture);
            }
        }
        
        internal static string AfracoArmLengthPlate3RightFront {
            get {
                return ResourceManager.GetString("AfracoArmLengthPlate3RightFront", resourceCulture);
            }
        }
        
        internal static string AfracoClusteringGetMissingPartners {
            get {
                return ResourceManager.GetString("AfracoClusteringGetMissingPartners", resourceCulture);
            }
        }
        
        internal static string AfracoClusteringGetOrSetClusteredDigitalPeakDetectors {
            get {
                return ResourceManager.GetString("AfracoClusteringGetOrSetClusteredDigitalPeakDetectors", resourceCulture);
            }
        }
        
        internal static string AfracoClusteringGetOrSetClusteredFractionCollectors {
            get {
                return ResourceManager.GetString("AfracoClusteringGetOrSetClusteredFractionCollectors", resourceCulture);
            }
        }
        
        internal static string AfracoClusteringGetOrSetClusteredPeakDetectors {
            get {
                return ResourceManager.GetString("AfracoClusteringGetOrSetClusteredPeakDetectors", resourceCulture);
            }
        }
        
        internal static string AfracoClusteringGetOrSetClusteredVolumeControlModules {
            get {
                return ResourceManager.GetString("AfracoClusteringGetOrSetClusteredVolumeControlModules", resourceCulture);
            }
        }
        
        internal static string AfracoClusteringGetPotentialFractionCollectors {
            get {
                return ResourceManager.GetString("AfracoClusteringGetPotentialFractionCollectors", resourceCulture);
            }
        }
        
        internal static string AfracoDelayVolumeTableConfiguredDetectors {
            get {
                return ResourceManager.GetString("AfracoDelayVolumeTableConfiguredDetectors", resourceCulture);
            }
        }
        
        internal static string AfracoDelayVolumeTableDelayVolume {
            get {
                return ResourceManager.GetString("AfracoDelayVolumeTableDelayVolume", resourceCulture);
            }
        }
        
        internal static string AfracoDelayVolumeTableIdentifier {
            get {
                return ResourceManager.GetString("AfracoDelayVolumeTableIdentifier", resourceCulture);
            }
        }
        
        internal static string AfracoEnterTheDetectorUniqueIdentifier {
            get {
                return ResourceManager.GetString("AfracoEnterTheDetectorUniqueIdentifier", resourceCulture);
            }
        }
        
        internal static string AfracoErrorDeviceIsInErrorState {
            get {
                return ResourceManager.GetString("AfracoErrorDeviceIsInErrorState", resourceCulture);
            }
        }
        
        internal static string AfracoIdentifierEnterManually {
            get {
                return ResourceManager.GetString("AfracoIdentifierEnterManually", resourceCulture);
            }
        }
        
        internal static string AfracoInitializationFailed {
            get {
                return ResourceManager.GetString("AfracoInitializationFailed", resourceCulture);
            }
        }
        
        internal static string AfracoInitializing {
            get {
                return ResourceManager.GetString("AfracoInitializing", resourceCulture);
            }
        }
        
        internal static string AfracoNeedleTypeAnalytical {
            get {
                return ResourceManager.GetString("AfracoNeedleTypeAnalytical", resourceCulture);
            }
        }
        
        internal static string AfracoNeedleTypeMicro {
            get {
                return ResourceManager.GetString("AfracoNeedleTypeMicro", resourceCulture);
            }
        }
        
        internal static string AfracoNeedleTypeNotSet {
            get {
                return ResourceManager.GetString("AfracoNeedleTypeNotSet", resourceCulture);
            }
        }
        
        internal static string AfracoNeedleTypePrep {
            get {
                return ResourceManager.GetString("AfracoNeedleTypePrep", resourceCulture);
            }
        }
        
        internal static string AfracoNeedleTypeSemiPrep {
            get {
                return ResourceManager.GetString("AfracoNeedleTypeSemiPrep", resourceCulture);
            }
        }
        
        internal static string AfracoPlateConfiguration {
            get {
                return ResourceManager.GetString("AfracoPlateConfiguration", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdated {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdated", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedColumn {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedColumn", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedPlate {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedPlate", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedRow {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedRow", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedTray {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedTray", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedXInMM {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedXInMM", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedYInMM {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedYInMM", resourceCulture);
            }
        }
        
        internal static string AfracoPositionCorrValuesTableUpdatedZInMM {
            get {
                return ResourceManager.GetString("AfracoPositionCorrValuesTableUpdatedZInMM", resourceCulture);
            }
        }
        
        internal static string AfracoResetRequired {
            get {
                return ResourceManager.GetString("AfracoResetRequired", resourceCulture);
            }
        }
        
        internal static string AfracoSamplerIdentifier {
            get {
                return ResourceManager.GetString("AfracoSamplerIdentifier", resourceCulture);
            }
        }
        
        internal static string AfracoSetInnerTubingDiameterHint {
            get {
                return ResourceManager.GetString("AfracoSetInnerTubingDiameterHint", resourceCulture);
            }
        }
        
        internal static string AfracoSetOuterTubingDiameterHint {
            get {
                return ResourceManager.GetString("AfracoSetOuterTubingDiameterHint", resourceCulture);
            }
        }
        
        internal static string AfracoTableHeaderPositionCorrectionValues {
            get {
                return ResourceManager.GetString("AfracoTableHeaderPositionCorrectionValues", resourceCulture);
            }
        }
        
        internal static string AlsTorqueCommandNotAccepted {
            get {
                return ResourceManager.GetString("AlsTorqueCommandNotAccepted", resourceCulture);
            }
        }
        
        internal static string AlsTorqueCommandTimeout {
            get {
                return ResourceManager.GetString("AlsTorqueCommandTimeout", resourceCulture);
            }
        }
        
        internal static string AlsTorqueCommentUnknownTrayType {
            get {
                return ResourceManager.GetString("AlsTorqueCommentUnknownTrayType", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureRVTemperature {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureRVTemperature", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepCheckMaxTorqueValues {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepCheckMaxTorqueValues", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepCheckTray {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepCheckTray", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescCheckMaxTorqueValues {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescCheckMaxTorqueValues", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescCheckTray {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescCheckTray", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescHomePosition {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescHomePosition", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescMeasureGripper {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescMeasureGripper", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescMeasureTheta {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescMeasureTheta", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescMeasureXAxis {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescMeasureXAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescMeasureZAxis {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescMeasureZAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepDescStartPosition {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepDescStartPosition", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepHomePosition {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepHomePosition", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepMeasureGripper {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepMeasureGripper", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepMeasureTheta {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepMeasureTheta", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepMeasureXAxis {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepMeasureXAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepMeasureZAxis {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepMeasureZAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureStepStartPosition {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureStepStartPosition", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureTabAverageTorqueAndRange {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureTabAverageTorqueAndRange", resourceCulture);
            }
        }
        
        internal static string AlsTorqueEnhancedProcedureTabMeasuredTorqueValues {
            get {
                return ResourceManager.GetString("AlsTorqueEnhancedProcedureTabMeasuredTorqueValues", resourceCulture);
            }
        }
        
        internal static string AlsTorqueGripperClose {
            get {
                return ResourceManager.GetString("AlsTorqueGripperClose", resourceCulture);
            }
        }
        
        internal static string AlsTorqueGripperCloseAverage {
            get {
                return ResourceManager.GetString("AlsTorqueGripperCloseAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueGripperCloseDesc {
            get {
                return ResourceManager.GetString("AlsTorqueGripperCloseDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueGripperOpen {
            get {
                return ResourceManager.GetString("AlsTorqueGripperOpen", resourceCulture);
            }
        }
        
        internal static string AlsTorqueGripperOpenAverage {
            get {
                return ResourceManager.GetString("AlsTorqueGripperOpenAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueGripperOpenDesc {
            get {
                return ResourceManager.GetString("AlsTorqueGripperOpenDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueModulResetIsNecessary {
            get {
                return ResourceManager.GetString("AlsTorqueModulResetIsNecessary", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColAverageTorque {
            get {
                return ResourceManager.GetString("AlsTorqueTableColAverageTorque", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColAxis {
            get {
                return ResourceManager.GetString("AlsTorqueTableColAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColComment {
            get {
                return ResourceManager.GetString("AlsTorqueTableColComment", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColDirection {
            get {
                return ResourceManager.GetString("AlsTorqueTableColDirection", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColMaxTorque {
            get {
                return ResourceManager.GetString("AlsTorqueTableColMaxTorque", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColMinTorque {
            get {
                return ResourceManager.GetString("AlsTorqueTableColMinTorque", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableColRange {
            get {
                return ResourceManager.GetString("AlsTorqueTableColRange", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange0_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange0_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange0_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange0_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange1_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange1_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange1_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange1_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange2_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange2_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange2_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange2_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange3_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange3_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRange3_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRange3_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc0_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc0_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc0_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc0_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc1_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc1_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc1_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc1_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc2_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc2_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc2_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc2_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc3_0 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc3_0", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableRangeNuc3_1 {
            get {
                return ResourceManager.GetString("AlsTorqueTableRangeNuc3_1", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirClockwise {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirClockwise", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirClose {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirClose", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirCounterCW {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirCounterCW", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirDown {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirDown", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirLeft {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirLeft", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirOpen {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirOpen", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirRight {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirRight", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValDirUp {
            get {
                return ResourceManager.GetString("AlsTorqueTableValDirUp", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValGripper {
            get {
                return ResourceManager.GetString("AlsTorqueTableValGripper", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValTheta {
            get {
                return ResourceManager.GetString("AlsTorqueTableValTheta", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValXAxis {
            get {
                return ResourceManager.GetString("AlsTorqueTableValXAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueTableValZAxis {
            get {
                return ResourceManager.GetString("AlsTorqueTableValZAxis", resourceCulture);
            }
        }
        
        internal static string AlsTorqueThetaClockwise {
            get {
                return ResourceManager.GetString("AlsTorqueThetaClockwise", resourceCulture);
            }
        }
        
        internal static string AlsTorqueThetaClockwiseAverage {
            get {
                return ResourceManager.GetString("AlsTorqueThetaClockwiseAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueThetaClockwiseDesc {
            get {
                return ResourceManager.GetString("AlsTorqueThetaClockwiseDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueThetaCounterClockwise {
            get {
                return ResourceManager.GetString("AlsTorqueThetaCounterClockwise", resourceCulture);
            }
        }
        
        internal static string AlsTorqueThetaCounterClockwiseAverage {
            get {
                return ResourceManager.GetString("AlsTorqueThetaCounterClockwiseAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueThetaCounterClockwiseDesc {
            get {
                return ResourceManager.GetString("AlsTorqueThetaCounterClockwiseDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueValueBelow20 {
            get {
                return ResourceManager.GetString("AlsTorqueValueBelow20", resourceCulture);
            }
        }
        
        internal static string AlsTorqueXAxisLeft {
            get {
                return ResourceManager.GetString("AlsTorqueXAxisLeft", resourceCulture);
            }
        }
        
        internal static string AlsTorqueXAxisLeftAverage {
            get {
                return ResourceManager.GetString("AlsTorqueXAxisLeftAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueXAxisLeftDesc {
            get {
                return ResourceManager.GetString("AlsTorqueXAxisLeftDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueXAxisRight {
            get {
                return ResourceManager.GetString("AlsTorqueXAxisRight", resourceCulture);
            }
        }
        
        internal static string AlsTorqueXAxisRightAverage {
            get {
                return ResourceManager.GetString("AlsTorqueXAxisRightAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueXAxisRightDesc {
            get {
                return ResourceManager.GetString("AlsTorqueXAxisRightDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueZAxisDown {
            get {
                return ResourceManager.GetString("AlsTorqueZAxisDown", resourceCulture);
            }
        }
        
        internal static string AlsTorqueZAxisDownAverage {
            get {
                return ResourceManager.GetString("AlsTorqueZAxisDownAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueZAxisDownDesc {
            get {
                return ResourceManager.GetString("AlsTorqueZAxisDownDesc", resourceCulture);
            }
        }
        
        internal static string AlsTorqueZAxisUp {
            get {
                return ResourceManager.GetString("AlsTorqueZAxisUp", resourceCulture);
            }
        }
        
        internal static string AlsTorqueZAxisUpAverage {
            get {
                return ResourceManager.GetString("AlsTorqueZAxisUpAverage", resourceCulture);
            }
        }
        
        internal static string AlsTorqueZAxisUpDesc {
            get {
                return ResourceManager.GetString("AlsTorqueZAxisUpDesc", resourceCulture);
            }
        }
        
        internal static string ArmLength {
            get {
                return ResourceManager.GetString("ArmLength", resourceCulture);
            }
        }
        
        internal static string ArmLocationDelaySensor {
            get {
                return ResourceManager.GetString("ArmLocationDelaySensor", resourceCulture);
            }
        }
        
        internal static string AutoRefAutoStartPleaseWaitMessage {
            get {
                return ResourceManager.GetString("AutoRefAutoStartPleaseWaitMessage", resourceCulture);
            }
        }
        
        internal static string Axis_Label_AnalogInputSignal_uV {
            get {
                return ResourceManager.GetString("Axis_Label_AnalogInputSignal_uV", resourceCulture);
            }
        }
        
        internal static string AxisLabel_Counts {
            get {
                return ResourceManager.GetString("AxisLabel_Counts", resourceCulture);
            }
        }
        
        internal static string AxisLabel_CurrentAmpere {
            get {
                return ResourceManager.GetString("AxisLabel_CurrentAmpere", resourceCulture);
            }
        }
        
        internal static string AxisLabel_Rawdata {
            get {
                return ResourceManager.GetString("AxisLabel_Rawdata", resourceCulture);
            }
        }
        
        internal static string AxisLabel_RI_nRIU {
            get {
                return ResourceManager.GetString("AxisLabel_RI_nRIU", resourceCulture);
            }
        }
        
        internal static string AxisLabel_Temp {
            get {
                return ResourceManager.GetString("AxisLabel_Temp", resourceCulture);
            }
        }
        
        internal static string AxisLabel_TempCelsius {
            get {
                return ResourceManager.GetString("AxisLabel_TempCelsius", resourceCulture);
            }
        }
        
        internal static string AxisLabel_VoltageVolt {
            get {
                return ResourceManager.GetString("AxisLabel_VoltageVolt", resourceCulture);
            }
        }
        
        internal static string BackflushingSeat {
            get {
                return ResourceManager.GetString("BackflushingSeat", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction1 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction1", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction2 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction2", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction3 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction3", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction4 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction4", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction5 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction5", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction5Warning {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction5Warning", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction6 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction6", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction7 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction7", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction8 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction8", resourceCulture);
            }
        }
        
        internal static string BCRCleaningInstruction9 {
            get {
                return ResourceManager.GetString("BCRCleaningInstruction9", resourceCulture);
            }
        }
        
        internal static string BCRCleaningStepCleaning {
            get {
                return ResourceManager.GetString("BCRCleaningStepCleaning", resourceCulture);
            }
        }
        
        internal static string BCRCleaningStepFinalization {
            get {
                return ResourceManager.GetString("BCRCleaningStepFinalization", resourceCulture);
            }
        }
        
        internal static string BCRCleaningStepPreparation {
            get {
                return ResourceManager.GetString("BCRCleaningStepPreparation", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadBCRIsInEcoMode {
            get {
                return ResourceManager.GetString("BCRImageDownloadBCRIsInEcoMode", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogAbortAfterError {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogAbortAfterError", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogAbortedByUser {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogAbortedByUser", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogAbortPending {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogAbortPending", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogDownloadingImage {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogDownloadingImage", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogFinishedDownload {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogFinishedDownload", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogImageSelectionHeader {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogImageSelectionHeader", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogMessageColumn {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogMessageColumn", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogNoFileAfterSucceeeded {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogNoFileAfterSucceeeded", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogResultValueName {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogResultValueName", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogSavedFile {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogSavedFile", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogSetTargetFolder {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogSetTargetFolder", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadLogStartedDownload {
            get {
                return ResourceManager.GetString("BCRImageDownloadLogStartedDownload", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadProgressError {
            get {
                return ResourceManager.GetString("BCRImageDownloadProgressError", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadProgressIdle {
            get {
                return ResourceManager.GetString("BCRImageDownloadProgressIdle", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadProgressPrepare {
            get {
                return ResourceManager.GetString("BCRImageDownloadProgressPrepare", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadProgressStarted {
            get {
                return ResourceManager.GetString("BCRImageDownloadProgressStarted", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadProgressTimeLeft {
            get {
                return ResourceManager.GetString("BCRImageDownloadProgressTimeLeft", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadSamplerFirmwareTooOld {
            get {
                return ResourceManager.GetString("BCRImageDownloadSamplerFirmwareTooOld", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadSamplerIsNotTheCAP {
            get {
                return ResourceManager.GetString("BCRImageDownloadSamplerIsNotTheCAP", resourceCulture);
            }
        }
        
        internal static string BCRImageDownloadToolAbortConfirmation {
            get {
                return ResourceManager.GetString("BCRImageDownloadToolAbortConfirmation", resourceCulture);
            }
        }
        
        internal static string BCRImageScanTypeBottom {
            get {
                return ResourceManager.GetString("BCRImageScanTypeBottom", resourceCulture);
            }
        }
        
        internal static string BCRImageScanTypeChessboard {
            get {
                return ResourceManager.GetString("BCRImageScanTypeChessboard", resourceCulture);
            }
        }
    }
}
