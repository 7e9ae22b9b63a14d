namespace Agilent.LabDeviceToolkit.LC.UniversalTools {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.UniversalTools.Strings", typeof(Strings).Assembly);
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
        
        internal static string ApproxTime1Min {
            get {
                return ResourceManager.GetString("ApproxTime1Min", resourceCulture);
            }
        }
        
        internal static string ApproxTime2Min {
            get {
                return ResourceManager.GetString("ApproxTime2Min", resourceCulture);
            }
        }
        
        internal static string BCCChangeTypeToKNotPossible {
            get {
                return ResourceManager.GetString("BCCChangeTypeToKNotPossible", resourceCulture);
            }
        }
        
        internal static string BoardCheckAddMsgCloseLA {
            get {
                return ResourceManager.GetString("BoardCheckAddMsgCloseLA", resourceCulture);
            }
        }
        
        internal static string BoardCheckAddMsgFusionFW {
            get {
                return ResourceManager.GetString("BoardCheckAddMsgFusionFW", resourceCulture);
            }
        }
        
        internal static string BoardCheckAddMsgOldFW {
            get {
                return ResourceManager.GetString("BoardCheckAddMsgOldFW", resourceCulture);
            }
        }
        
        internal static string BoardCheckAddMsgRebootHW {
            get {
                return ResourceManager.GetString("BoardCheckAddMsgRebootHW", resourceCulture);
            }
        }
        
        internal static string BoardCheckAddMsgType7116 {
            get {
                return ResourceManager.GetString("BoardCheckAddMsgType7116", resourceCulture);
            }
        }
        
        internal static string BoardCheckAddMsgType7167 {
            get {
                return ResourceManager.GetString("BoardCheckAddMsgType7167", resourceCulture);
            }
        }
        
        internal static string BoardCheckNoFWEntriesFound {
            get {
                return ResourceManager.GetString("BoardCheckNoFWEntriesFound", resourceCulture);
            }
        }
        
        internal static string BoardCheckNoMFGDFound {
            get {
                return ResourceManager.GetString("BoardCheckNoMFGDFound", resourceCulture);
            }
        }
        
        internal static string BoardCheckTypeChanged {
            get {
                return ResourceManager.GetString("BoardCheckTypeChanged", resourceCulture);
            }
        }
        
        internal static string BtnSendText {
            get {
                return ResourceManager.GetString("BtnSendText", resourceCulture);
            }
        }
        
        internal static string CommandReplyError {
            get {
                return ResourceManager.GetString("CommandReplyError", resourceCulture);
            }
        }
        
        internal static string CSErrorQueryParamter {
            get {
                return ResourceManager.GetString("CSErrorQueryParamter", resourceCulture);
            }
        }
        
        internal static string DeviceName {
            get {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }
        
        internal static string DeviceNameInList {
            get {
                return ResourceManager.GetString("DeviceNameInList", resourceCulture);
            }
        }
        
        internal static string DeviceNoControlInstructions {
            get {
                return ResourceManager.GetString("DeviceNoControlInstructions", resourceCulture);
            }
        }
        
        internal static string DeviceNoMonitorData {
            get {
                return ResourceManager.GetString("DeviceNoMonitorData", resourceCulture);
            }
        }
        
        internal static string DeviceStateWithCode {
            get {
                return ResourceManager.GetString("DeviceStateWithCode", resourceCulture);
            }
        }
        
        internal static string DiagBufferWriteSuccess {
            get {
                return ResourceManager.GetString("DiagBufferWriteSuccess", resourceCulture);
            }
        }
        
        internal static string DiagHCHGHeadAL {
            get {
                return ResourceManager.GetString("DiagHCHGHeadAL", resourceCulture);
            }
        }
        
        internal static string DiagHCHGHeadAR {
            get {
                return ResourceManager.GetString("DiagHCHGHeadAR", resourceCulture);
            }
        }
        
        internal static string DiagHCHGHeadBL {
            get {
                return ResourceManager.GetString("DiagHCHGHeadBL", resourceCulture);
            }
        }
        
        internal static string DiagHCHGHeadBR {
            get {
                return ResourceManager.GetString("DiagHCHGHeadBR", resourceCulture);
            }
        }
        
        internal static string GDDetectorGraphCaption {
            get {
                return ResourceManager.GetString("GDDetectorGraphCaption", resourceCulture);
            }
        }
        
        internal static string GDDetectorGraphXAxisCaption {
            get {
                return ResourceManager.GetString("GDDetectorGraphXAxisCaption", resourceCulture);
            }
        }
        
        internal static string GDDetectorGraphYAxisCaption {
            get {
                return ResourceManager.GetString("GDDetectorGraphYAxisCaption", resourceCulture);
            }
        }
        
        internal static string GDErrorNoActionFound {
            get {
                return ResourceManager.GetString("GDErrorNoActionFound", resourceCulture);
            }
        }
        
        internal static string GDHistory {
            get {
                return ResourceManager.GetString("GDHistory", resourceCulture);
            }
        }
        
        internal static string GDMessageBalanceError {
            get {
                return ResourceManager.GetString("GDMessageBalanceError", resourceCulture);
            }
        }
        
        internal static string GDMessageCompFormatError {
            get {
                return ResourceManager.GetString("GDMessageCompFormatError", resourceCulture);
            }
        }
        
        internal static string GDMessageCompositionError {
            get {
                return ResourceManager.GetString("GDMessageCompositionError", resourceCulture);
            }
        }
        
        internal static string GDMessageFlowError {
            get {
                return ResourceManager.GetString("GDMessageFlowError", resourceCulture);
            }
        }
        
        internal static string GDMessageFlowFormatError {
            get {
                return ResourceManager.GetString("GDMessageFlowFormatError", resourceCulture);
            }
        }
        
        internal static string GDMessageLampError {
            get {
                return ResourceManager.GetString("GDMessageLampError", resourceCulture);
            }
        }
        
        internal static string GDMessagePumpError {
            get {
                return ResourceManager.GetString("GDMessagePumpError", resourceCulture);
            }
        }
        
        internal static string GDMessageSigAError {
            get {
                return ResourceManager.GetString("GDMessageSigAError", resourceCulture);
            }
        }
        
        internal static string GDMessageSigAFormatError {
            get {
                return ResourceManager.GetString("GDMessageSigAFormatError", resourceCulture);
            }
        }
        
        internal static string GDMessageSigBError {
            get {
                return ResourceManager.GetString("GDMessageSigBError", resourceCulture);
            }
        }
        
        internal static string GDMessageSigBFormatError {
            get {
                return ResourceManager.GetString("GDMessageSigBFormatError", resourceCulture);
            }
        }
        
        internal static string GDMessageSolventError {
            get {
                return ResourceManager.GetString("GDMessageSolventError", resourceCulture);
            }
        }
        
        internal static string GDMessageSwitchOffDetector {
            get {
                return ResourceManager.GetString("GDMessageSwitchOffDetector", resourceCulture);
            }
        }
        
        internal static string GDMessageSwitchOffPump {
            get {
                return ResourceManager.GetString("GDMessageSwitchOffPump", resourceCulture);
            }
        }
        
        internal static string GDMessageWrongPercentage {
            get {
                return ResourceManager.GetString("GDMessageWrongPercentage", resourceCulture);
            }
        }
        
        internal static string GDPumpGraphCaption {
            get {
                return ResourceManager.GetString("GDPumpGraphCaption", resourceCulture);
            }
        }
        
        internal static string GDPumpGraphXAxisCaption {
            get {
                return ResourceManager.GetString("GDPumpGraphXAxisCaption", resourceCulture);
            }
        }
        
        internal static string GDPumpGraphYAxisCaption {
            get {
                return ResourceManager.GetString("GDPumpGraphYAxisCaption", resourceCulture);
            }
        }
        
        internal static string GroupBoxGenericCmdText {
            get {
                return ResourceManager.GetString("GroupBoxGenericCmdText", resourceCulture);
            }
        }
        
        internal static string GroupBoxGenericCommand {
            get {
                return ResourceManager.GetString("GroupBoxGenericCommand", resourceCulture);
            }
        }
        
        internal static string License2DLC {
            get {
                return ResourceManager.GetString("License2DLC", resourceCulture);
            }
        }
        
        internal static string LicenseConsumedByModule {
            get {
                return ResourceManager.GetString("LicenseConsumedByModule", resourceCulture);
            }
        }
        
        internal static string LicenseConsumedByThisModule {
            get {
                return ResourceManager.GetString("LicenseConsumedByThisModule", resourceCulture);
            }
        }
        
        internal static string LicenseConsumedByThisModuleAfterReboot {
            get {
                return ResourceManager.GetString("LicenseConsumedByThisModuleAfterReboot", resourceCulture);
            }
        }
        
        internal static string LicenseFree {
            get {
                return ResourceManager.GetString("LicenseFree", resourceCulture);
            }
        }
        
        internal static string LicenseHDR {
            get {
                return ResourceManager.GetString("LicenseHDR", resourceCulture);
            }
        }
        
        internal static string LicenseISET {
            get {
                return ResourceManager.GetString("LicenseISET", resourceCulture);
            }
        }
        
        internal static string LicenseLCCompanion {
            get {
                return ResourceManager.GetString("LicenseLCCompanion", resourceCulture);
            }
        }
        
        internal static string LicenseNoneInstalled {
            get {
                return ResourceManager.GetString("LicenseNoneInstalled", resourceCulture);
            }
        }
        
        internal static string LicensesMinimumFW {
            get {
                return ResourceManager.GetString("LicensesMinimumFW", resourceCulture);
            }
        }
        
        internal static string LicensesNoDongleConnected {
            get {
                return ResourceManager.GetString("LicensesNoDongleConnected", resourceCulture);
            }
        }
        
        internal static string LicenseTrial {
            get {
                return ResourceManager.GetString("LicenseTrial", resourceCulture);
            }
        }
        
        internal static string LicenseUnknown {
            get {
                return ResourceManager.GetString("LicenseUnknown", resourceCulture);
            }
        }
        
        internal static string ModuleInfoClock {
            get {
                return ResourceManager.GetString("ModuleInfoClock", resourceCulture);
            }
        }
        
        internal static string ModuleInfoClockTitle {
            get {
                return ResourceManager.GetString("ModuleInfoClockTitle", resourceCulture);
            }
        }
        
        internal static string ModuleInfoERIClass {
            get {
                return ResourceManager.GetString("ModuleInfoERIClass", resourceCulture);
            }
        }
        
        internal static string ModuleInfoLampIgnitionVoltage {
            get {
                return ResourceManager.GetString("ModuleInfoLampIgnitionVoltage", resourceCulture);
            }
        }
        
        internal static string ModuleInfoNoDescription {
            get {
                return ResourceManager.GetString("ModuleInfoNoDescription", resourceCulture);
            }
        }
        
        internal static string ModuleInfoPumpDriveAge {
            get {
                return ResourceManager.GetString("ModuleInfoPumpDriveAge", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVBoardRev {
            get {
                return ResourceManager.GetString("ModuleInfoRVBoardRev", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVBoardRevError {
            get {
                return ResourceManager.GetString("ModuleInfoRVBoardRevError", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVFWRev {
            get {
                return ResourceManager.GetString("ModuleInfoRVFWRev", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVFWRevBuild {
            get {
                return ResourceManager.GetString("ModuleInfoRVFWRevBuild", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVFWRevR {
            get {
                return ResourceManager.GetString("ModuleInfoRVFWRevR", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVHWDetails {
            get {
                return ResourceManager.GetString("ModuleInfoRVHWDetails", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVHWOpt {
            get {
                return ResourceManager.GetString("ModuleInfoRVHWOpt", resourceCulture);
            }
        }
        
        internal static string ModuleInfoRVProdOpt {
            get {
                return ResourceManager.GetString("ModuleInfoRVProdOpt", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigATMLSignal {
            get {
                return ResourceManager.GetString("ModuleInfoSigATMLSignal", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigATMPSignal {
            get {
                return ResourceManager.GetString("ModuleInfoSigATMPSignal", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigATMSSignal {
            get {
                return ResourceManager.GetString("ModuleInfoSigATMSSignal", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigBTMLSignal {
            get {
                return ResourceManager.GetString("ModuleInfoSigBTMLSignal", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigBTMSSignal {
            get {
                return ResourceManager.GetString("ModuleInfoSigBTMSSignal", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigDeuteriumLampCurrent {
            get {
                return ResourceManager.GetString("ModuleInfoSigDeuteriumLampCurrent", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigDeuteriumLampCurrentLong {
            get {
                return ResourceManager.GetString("ModuleInfoSigDeuteriumLampCurrentLong", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigDeuteriumLampIgnitionVoltage {
            get {
                return ResourceManager.GetString("ModuleInfoSigDeuteriumLampIgnitionVoltage", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigDeuteriumLampVoltage {
            get {
                return ResourceManager.GetString("ModuleInfoSigDeuteriumLampVoltage", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigDeuteriumLampVoltageLong {
            get {
                return ResourceManager.GetString("ModuleInfoSigDeuteriumLampVoltageLong", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigEmissionGratingResistance {
            get {
                return ResourceManager.GetString("ModuleInfoSigEmissionGratingResistance", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigExcitationGratingResistance {
            get {
                return ResourceManager.GetString("ModuleInfoSigExcitationGratingResistance", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigPMTDarkCurrent {
            get {
                return ResourceManager.GetString("ModuleInfoSigPMTDarkCurrent", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigPumpTuningHistory {
            get {
                return ResourceManager.GetString("ModuleInfoSigPumpTuningHistory", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigPumpTuningHistoryLeft {
            get {
                return ResourceManager.GetString("ModuleInfoSigPumpTuningHistoryLeft", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigPumpTuningHistoryRight {
            get {
                return ResourceManager.GetString("ModuleInfoSigPumpTuningHistoryRight", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigReferenceDiodeDarkCurrent {
            get {
                return ResourceManager.GetString("ModuleInfoSigReferenceDiodeDarkCurrent", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigRIDOpticsTemperatureHistoryLong {
            get {
                return ResourceManager.GetString("ModuleInfoSigRIDOpticsTemperatureHistoryLong", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigRIDOpticsTemperatureHistoryShort {
            get {
                return ResourceManager.GetString("ModuleInfoSigRIDOpticsTemperatureHistoryShort", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigRIDTemperatureHistoryLong {
            get {
                return ResourceManager.GetString("ModuleInfoSigRIDTemperatureHistoryLong", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigRIDTemperatureHistoryShort {
            get {
                return ResourceManager.GetString("ModuleInfoSigRIDTemperatureHistoryShort", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigTungstenLampVoltage {
            get {
                return ResourceManager.GetString("ModuleInfoSigTungstenLampVoltage", resourceCulture);
            }
        }
        
        internal static string ModuleInfoSigTungstenLampVoltageLong {
            get {
                return ResourceManager.GetString("ModuleInfoSigTungstenLampVoltageLong", resourceCulture);
            }
        }
        
        internal static string ModuleInfoStepDescQuerySignals {
            get {
                return ResourceManager.GetString("ModuleInfoStepDescQuerySignals", resourceCulture);
            }
        }
        
        internal static string ModuleInfoStepDescQueryStatus {
            get {
                return ResourceManager.GetString("ModuleInfoStepDescQueryStatus", resourceCulture);
            }
        }
        
        internal static string ModuleInfoStepDescQueryTables {
            get {
                return ResourceManager.GetString("ModuleInfoStepDescQueryTables", resourceCulture);
            }
        }
        
        internal static string ModuleInfoStepQuerySignals {
            get {
                return ResourceManager.GetString("ModuleInfoStepQuerySignals", resourceCulture);
            }
        }
        
        internal static string ModuleInfoStepQueryStatus {
            get {
                return ResourceManager.GetString("ModuleInfoStepQueryStatus", resourceCulture);
            }
        }
        
        internal static string ModuleInfoStepQueryTables {
            get {
                return ResourceManager.GetString("ModuleInfoStepQueryTables", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColChange {
            get {
                return ResourceManager.GetString("ModuleInfoTabColChange", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColDate {
            get {
                return ResourceManager.GetString("ModuleInfoTabColDate", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColErrNiceName {
            get {
                return ResourceManager.GetString("ModuleInfoTabColErrNiceName", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColErrNum {
            get {
                return ResourceManager.GetString("ModuleInfoTabColErrNum", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColErrPar {
            get {
                return ResourceManager.GetString("ModuleInfoTabColErrPar", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColMaintDesc {
            get {
                return ResourceManager.GetString("ModuleInfoTabColMaintDesc", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColName {
            get {
                return ResourceManager.GetString("ModuleInfoTabColName", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColOffsetAlpha {
            get {
                return ResourceManager.GetString("ModuleInfoTabColOffsetAlpha", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColOffsetBeta {
            get {
                return ResourceManager.GetString("ModuleInfoTabColOffsetBeta", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColOffsetEmission {
            get {
                return ResourceManager.GetString("ModuleInfoTabColOffsetEmission", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColOffsetExcitation {
            get {
                return ResourceManager.GetString("ModuleInfoTabColOffsetExcitation", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColOffsetZeroOrder {
            get {
                return ResourceManager.GetString("ModuleInfoTabColOffsetZeroOrder", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColPN {
            get {
                return ResourceManager.GetString("ModuleInfoTabColPN", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColRefDiodeCounts250 {
            get {
                return ResourceManager.GetString("ModuleInfoTabColRefDiodeCounts250", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColRefDiodeCounts350 {
            get {
                return ResourceManager.GetString("ModuleInfoTabColRefDiodeCounts350", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColRefDiodeCounts450 {
            get {
                return ResourceManager.GetString("ModuleInfoTabColRefDiodeCounts450", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColRefDiodeCounts600 {
            get {
                return ResourceManager.GetString("ModuleInfoTabColRefDiodeCounts600", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColRevision {
            get {
                return ResourceManager.GetString("ModuleInfoTabColRevision", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabColSN {
            get {
                return ResourceManager.GetString("ModuleInfoTabColSN", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabDiagERR {
            get {
                return ResourceManager.GetString("ModuleInfoTabDiagERR", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabDiagHCHG {
            get {
                return ResourceManager.GetString("ModuleInfoTabDiagHCHG", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabDiagLMPI {
            get {
                return ResourceManager.GetString("ModuleInfoTabDiagLMPI", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabDiagMTNC {
            get {
                return ResourceManager.GetString("ModuleInfoTabDiagMTNC", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabDiagRCAL {
            get {
                return ResourceManager.GetString("ModuleInfoTabDiagRCAL", resourceCulture);
            }
        }
        
        internal static string ModuleInfoTabDiagREVS {
            get {
                return ResourceManager.GetString("ModuleInfoTabDiagREVS", resourceCulture);
            }
        }
        
        internal static string PluginClassCalibration {
            get {
                return ResourceManager.GetString("PluginClassCalibration", resourceCulture);
            }
        }
        
        internal static string PluginClassTest {
            get {
                return ResourceManager.GetString("PluginClassTest", resourceCulture);
            }
        }
        
        internal static string PluginClassTool {
            get {
                return ResourceManager.GetString("PluginClassTool", resourceCulture);
            }
        }
        
        internal static string PluginDescriptionSerial {
            get {
                return ResourceManager.GetString("PluginDescriptionSerial", resourceCulture);
            }
        }
        
        internal static string PluginLastResultAborted {
            get {
                return ResourceManager.GetString("PluginLastResultAborted", resourceCulture);
            }
        }
        
        internal static string PluginLastResultDone {
            get {
                return ResourceManager.GetString("PluginLastResultDone", resourceCulture);
            }
        }
        
        internal static string PluginLastResultFailed {
            get {
                return ResourceManager.GetString("PluginLastResultFailed", resourceCulture);
            }
        }
        
        internal static string PluginLastResultPassed {
            get {
                return ResourceManager.GetString("PluginLastResultPassed", resourceCulture);
            }
        }
        
        internal static string PluginListColumnID {
            get {
                return ResourceManager.GetString("PluginListColumnID", resourceCulture);
            }
        }
        
        internal static string PluginListColumnName {
            get {
                return ResourceManager.GetString("PluginListColumnName", resourceCulture);
            }
        }
        
        internal static string PluginListColumnResult {
            get {
                return ResourceManager.GetString("PluginListColumnResult", resourceCulture);
            }
        }
        
        internal static string PluginSelectionCaption {
            get {
                return ResourceManager.GetString("PluginSelectionCaption", resourceCulture);
            }
        }
        
        internal static string SelectPluginInstrumentAlreadyLocked {
            get {
                return ResourceManager.GetString("SelectPluginInstrumentAlreadyLocked", resourceCulture);
            }
        }
        
        internal static string SigAxisNameCounts {
            get {
                return ResourceManager.GetString("SigAxisNameCounts", resourceCulture);
            }
        }
        
        internal static string SigAxisNameCurrent {
            get {
                return ResourceManager.GetString("SigAxisNameCurrent", resourceCulture);
            }
        }
        
        internal static string SigAxisNameEntries {
            get {
                return ResourceManager.GetString("SigAxisNameEntries", resourceCulture);
            }
        }
        
        internal static string SigAxisNameNumRevolutions {
            get {
                return ResourceManager.GetString("SigAxisNameNumRevolutions", resourceCulture);
            }
        }
        
        internal static string SigAxisNameTemperature {
            get {
                return ResourceManager.GetString("SigAxisNameTemperature", resourceCulture);
            }
        }
        
        internal static string SigAxisNameTimeHour {
            get {
                return ResourceManager.GetString("SigAxisNameTimeHour", resourceCulture);
            }
        }
        
        internal static string SigAxisNameTimeMinutes {
            get {
                return ResourceManager.GetString("SigAxisNameTimeMinutes", resourceCulture);
            }
        }
        
        internal static string SigAxisNameTimeSeconds {
            get {
                return ResourceManager.GetString("SigAxisNameTimeSeconds", resourceCulture);
            }
        }
        
        internal static string SigAxisNameTuning {
            get {
                return ResourceManager.GetString("SigAxisNameTuning", resourceCulture);
            }
        }
        
        internal static string SigAxisNameVoltage {
            get {
                return ResourceManager.GetString("SigAxisNameVoltage", resourceCulture);
            }
        }
        
        internal static string StartupCalibrationInfoText {
            get {
                return ResourceManager.GetString("StartupCalibrationInfoText", resourceCulture);
            }
        }
        
        internal static string StartupCalibrationLabelText {
            get {
                return ResourceManager.GetString("StartupCalibrationLabelText", resourceCulture);
            }
        }
        
        internal static string StartupHelpInfoText {
            get {
                return ResourceManager.GetString("StartupHelpInfoText", resourceCulture);
            }
        }
        
        internal static string StartupHelpLabelText {
            get {
                return ResourceManager.GetString("StartupHelpLabelText", resourceCulture);
            }
        }
        
        internal static string StartupOverallText {
            get {
                return ResourceManager.GetString("StartupOverallText", resourceCulture);
            }
        }
        
        internal static string StartupPasswordExpired {
            get {
                return ResourceManager.GetString("StartupPasswordExpired", resourceCulture);
            }
        }
        
        internal static string StartupPasswordWrong {
            get {
                return ResourceManager.GetString("StartupPasswordWrong", resourceCulture);
            }
        }
        
        internal static string StartupPluginStartFailed {
            get {
                return ResourceManager.GetString("StartupPluginStartFailed", resourceCulture);
            }
        }
        
        internal static string StartupReportInfoText {
            get {
                return ResourceManager.GetString("StartupReportInfoText", resourceCulture);
            }
        }
        
        internal static string StartupReportLabelText {
            get {
                return ResourceManager.GetString("StartupReportLabelText", resourceCulture);
            }
        }
        
        internal static string StartupTestsInfoText {
            get {
                return ResourceManager.GetString("StartupTestsInfoText", resourceCulture);
            }
        }
        
        internal static string StartupTestsLabelText {
            get {
                return ResourceManager.GetString("StartupTestsLabelText", resourceCulture);
            }
        }
        
        internal static string StartupToolsInfoText {
            get {
                return ResourceManager.GetString("StartupToolsInfoText", resourceCulture);
            }
        }
        
        internal static string StartupToolsLabelText {
            get {
                return ResourceManager.GetString("StartupToolsLabelText", resourceCulture);
            }
        }
        
        internal static string TestSetReadError {
            get {
                return ResourceManager.GetString("TestSetReadError", resourceCulture);
            }
        }
        
        internal static string TestSetReadErrorAttribute {
            get {
                return ResourceManager.GetString("TestSetReadErrorAttribute", resourceCulture);
            }
        }
        
        internal static string TuningTimeline_AddTuningDataToSignalPlots_Pause_for_x_hours {
            get {
                return ResourceManager.GetString("TuningTimeline_AddTuningDataToSignalPlots_Pause_for_x_hours", resourceCulture);
            }
        }
    }
}
