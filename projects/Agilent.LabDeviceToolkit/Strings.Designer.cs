namespace Agilent.LabDeviceToolkit {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.Strings", typeof(Strings).Assembly);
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
        
        internal static string Any {
            get {
                return ResourceManager.GetString("Any", resourceCulture);
            }
        }
        
        internal static string ApplicationVersionFormat {
            get {
                return ResourceManager.GetString("ApplicationVersionFormat", resourceCulture);
            }
        }
        
        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string CaptionUnhandledException {
            get {
                return ResourceManager.GetString("CaptionUnhandledException", resourceCulture);
            }
        }
        
        internal static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }
        
        internal static string CheckingRequirements {
            get {
                return ResourceManager.GetString("CheckingRequirements", resourceCulture);
            }
        }
        
        internal static string COL_CONNECTION_STRING {
            get {
                return ResourceManager.GetString("COL_CONNECTION_STRING", resourceCulture);
            }
        }
        
        internal static string COL_INSTRUMENT_GROUP {
            get {
                return ResourceManager.GetString("COL_INSTRUMENT_GROUP", resourceCulture);
            }
        }
        
        internal static string COL_INSTRUMENT_NAME {
            get {
                return ResourceManager.GetString("COL_INSTRUMENT_NAME", resourceCulture);
            }
        }
        
        internal static string COL_INSTRUMENT_PROTOCOL {
            get {
                return ResourceManager.GetString("COL_INSTRUMENT_PROTOCOL", resourceCulture);
            }
        }
        
        internal static string COL_INSTRUMENT_TYPE {
            get {
                return ResourceManager.GetString("COL_INSTRUMENT_TYPE", resourceCulture);
            }
        }
        
        internal static string COL_SELECTED {
            get {
                return ResourceManager.GetString("COL_SELECTED", resourceCulture);
            }
        }
        
        internal static string ConfigurationFiles {
            get {
                return ResourceManager.GetString("ConfigurationFiles", resourceCulture);
            }
        }
        
        internal static string ConnectingToInstrument {
            get {
                return ResourceManager.GetString("ConnectingToInstrument", resourceCulture);
            }
        }
        
        internal static string ConnectionAddress {
            get {
                return ResourceManager.GetString("ConnectionAddress", resourceCulture);
            }
        }
        
        internal static string ConnectionAddressReq {
            get {
                return ResourceManager.GetString("ConnectionAddressReq", resourceCulture);
            }
        }
        
        internal static string ConnectionProtocol {
            get {
                return ResourceManager.GetString("ConnectionProtocol", resourceCulture);
            }
        }
        
        internal static string ConnectionProtocolReq {
            get {
                return ResourceManager.GetString("ConnectionProtocolReq", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string EmptyDescription {
            get {
                return ResourceManager.GetString("EmptyDescription", resourceCulture);
            }
        }
        
        internal static string EmptyString {
            get {
                return ResourceManager.GetString("EmptyString", resourceCulture);
            }
        }
        
        internal static string ErrorCallingConstructor {
            get {
                return ResourceManager.GetString("ErrorCallingConstructor", resourceCulture);
            }
        }
        
        internal static string ErrorCannotStartTest {
            get {
                return ResourceManager.GetString("ErrorCannotStartTest", resourceCulture);
            }
        }
        
        internal static string ErrorConnectingInstrument {
            get {
                return ResourceManager.GetString("ErrorConnectingInstrument", resourceCulture);
            }
        }
        
        internal static string ErrorCouldNotFindFileDefinedForObject {
            get {
                return ResourceManager.GetString("ErrorCouldNotFindFileDefinedForObject", resourceCulture);
            }
        }
        
        internal static string ErrorCouldNotFindHelpfile {
            get {
                return ResourceManager.GetString("ErrorCouldNotFindHelpfile", resourceCulture);
            }
        }
        
        internal static string ErrorCouldNotFindInstrument {
            get {
                return ResourceManager.GetString("ErrorCouldNotFindInstrument", resourceCulture);
            }
        }
        
        internal static string ErrorCouldNotFindPath {
            get {
                return ResourceManager.GetString("ErrorCouldNotFindPath", resourceCulture);
            }
        }
        
        internal static string ErrorCouldNotFindTest {
            get {
                return ResourceManager.GetString("ErrorCouldNotFindTest", resourceCulture);
            }
        }
        
        internal static string ErrorIncorrectCommandLineParamUsage {
            get {
                return ResourceManager.GetString("ErrorIncorrectCommandLineParamUsage", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingTestsetFromFile {
            get {
                return ResourceManager.GetString("ErrorLoadingTestsetFromFile", resourceCulture);
            }
        }
        
        internal static string ErrorNoBinDirectory {
            get {
                return ResourceManager.GetString("ErrorNoBinDirectory", resourceCulture);
            }
        }
        
        internal static string ErrorNoConnectionPluginAvailable {
            get {
                return ResourceManager.GetString("ErrorNoConnectionPluginAvailable", resourceCulture);
            }
        }
        
        internal static string ErrorNoInstrumentFitTestsetSelection {
            get {
                return ResourceManager.GetString("ErrorNoInstrumentFitTestsetSelection", resourceCulture);
            }
        }
        
        internal static string ErrorNoInstrumentPluginAvailable {
            get {
                return ResourceManager.GetString("ErrorNoInstrumentPluginAvailable", resourceCulture);
            }
        }
        
        internal static string ErrorNoTestsDirectory {
            get {
                return ResourceManager.GetString("ErrorNoTestsDirectory", resourceCulture);
            }
        }
        
        internal static string ErrorNoUserInterfaceAvailableFor {
            get {
                return ResourceManager.GetString("ErrorNoUserInterfaceAvailableFor", resourceCulture);
            }
        }
        
        internal static string ErrorParsingDll {
            get {
                return ResourceManager.GetString("ErrorParsingDll", resourceCulture);
            }
        }
        
        internal static string ErrorPluginMissing {
            get {
                return ResourceManager.GetString("ErrorPluginMissing", resourceCulture);
            }
        }
        
        internal static string ErrorProblemInXmlFile {
            get {
                return ResourceManager.GetString("ErrorProblemInXmlFile", resourceCulture);
            }
        }
        
        internal static string ErrorTestsetNotFound {
            get {
                return ResourceManager.GetString("ErrorTestsetNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorTwoTestsSameName {
            get {
                return ResourceManager.GetString("ErrorTwoTestsSameName", resourceCulture);
            }
        }
        
        internal static string ErrorUnhandledException {
            get {
                return ResourceManager.GetString("ErrorUnhandledException", resourceCulture);
            }
        }
        
        internal static string FilterDivider {
            get {
                return ResourceManager.GetString("FilterDivider", resourceCulture);
            }
        }
        
        internal static string Instrument {
            get {
                return ResourceManager.GetString("Instrument", resourceCulture);
            }
        }
        
        internal static string InstrumentGroup {
            get {
                return ResourceManager.GetString("InstrumentGroup", resourceCulture);
            }
        }
        
        internal static string InstrumentGroupOpt {
            get {
                return ResourceManager.GetString("InstrumentGroupOpt", resourceCulture);
            }
        }
        
        internal static string InstrumentName {
            get {
                return ResourceManager.GetString("InstrumentName", resourceCulture);
            }
        }
        
        internal static string InstrumentNameReq {
            get {
                return ResourceManager.GetString("InstrumentNameReq", resourceCulture);
            }
        }
        
        internal static string InstrumentType {
            get {
                return ResourceManager.GetString("InstrumentType", resourceCulture);
            }
        }
        
        internal static string InstrumentTypeReq {
            get {
                return ResourceManager.GetString("InstrumentTypeReq", resourceCulture);
            }
        }
        
        internal static string labelNumberOfResults {
            get {
                return ResourceManager.GetString("labelNumberOfResults", resourceCulture);
            }
        }
        
        internal static string LogDateTimeFormat {
            get {
                return ResourceManager.GetString("LogDateTimeFormat", resourceCulture);
            }
        }
        
        internal static string Logging {
            get {
                return ResourceManager.GetString("Logging", resourceCulture);
            }
        }
        
        internal static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        internal static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }
        
        internal static string NoInstrumentsDefined {
            get {
                return ResourceManager.GetString("NoInstrumentsDefined", resourceCulture);
            }
        }
        
        internal static string NoInstrumentsNeeded {
            get {
                return ResourceManager.GetString("NoInstrumentsNeeded", resourceCulture);
            }
        }
        
        internal static string NoLabDevDrvAvailable {
            get {
                return ResourceManager.GetString("NoLabDevDrvAvailable", resourceCulture);
            }
        }
        
        internal static string NoLabDevMgrAvailable {
            get {
                return ResourceManager.GetString("NoLabDevMgrAvailable", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string NoResultsAvailable {
            get {
                return ResourceManager.GetString("NoResultsAvailable", resourceCulture);
            }
        }
        
        internal static string NumberOfTests {
            get {
                return ResourceManager.GetString("NumberOfTests", resourceCulture);
            }
        }
        
        internal static string OnErrorRunTestIDNoIDREF {
            get {
                return ResourceManager.GetString("OnErrorRunTestIDNoIDREF", resourceCulture);
            }
        }
        
        internal static string OnErrorRunTestIDNotDefined {
            get {
                return ResourceManager.GetString("OnErrorRunTestIDNotDefined", resourceCulture);
            }
        }
        
        internal static string OnRequiredTestFailedMessage {
            get {
                return ResourceManager.GetString("OnRequiredTestFailedMessage", resourceCulture);
            }
        }
        
        internal static string OnRequiredTestFailedMessageWithoutRequiredTestName {
            get {
                return ResourceManager.GetString("OnRequiredTestFailedMessageWithoutRequiredTestName", resourceCulture);
            }
        }
        
        internal static string Reference {
            get {
                return ResourceManager.GetString("Reference", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string ShowTestResult {
            get {
                return ResourceManager.GetString("ShowTestResult", resourceCulture);
            }
        }
        
        internal static string Source {
            get {
                return ResourceManager.GetString("Source", resourceCulture);
            }
        }
        
        internal static string StartRun {
            get {
                return ResourceManager.GetString("StartRun", resourceCulture);
            }
        }
        
        internal static string StopRun {
            get {
                return ResourceManager.GetString("StopRun", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string SupportedInstruments {
            get {
                return ResourceManager.GetString("SupportedInstruments", resourceCulture);
            }
        }

        internal static string TAB_INSTRUMENT {
            get {
                return ResourceManager.GetString("TAB_INSTRUMENT", resourceCulture);
            }
        }
        
        internal static string TestSet {
            get {
                return ResourceManager.GetString("TestSet", resourceCulture);
            }
        }
        
        internal static string TestSetFilenameFormat {
            get {
                return ResourceManager.GetString("TestSetFilenameFormat", resourceCulture);
            }
        }
        
        internal static string TestsRunning {
            get {
                return ResourceManager.GetString("TestsRunning", resourceCulture);
            }
        }
        
        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string TreeNodeTestsAndTools {
            get {
                return ResourceManager.GetString("TreeNodeTestsAndTools", resourceCulture);
            }
        }
        
        internal static string Two {
            get {
                return ResourceManager.GetString("Two", resourceCulture);
            }
        }
        
        internal static string UsingAt {
            get {
                return ResourceManager.GetString("UsingAt", resourceCulture);
            }
        }
        
        internal static string ValueIsInvalid {
            get {
                return ResourceManager.GetString("ValueIsInvalid", resourceCulture);
            }
        }
    }
}
