namespace Agilent.LabDeviceToolkit.Xml {
  /// <summary>
  ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
  /// </summary>
  // Diese Klasse wurde automatisch von der StronglyTypedResourceBuilder
  // -Klasse über ein Tool wie ResGen oder Visual Studio generiert.
  // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei mit und starten Sie dann ResGen
  // mit der Option /str erneut, oder starten Sie Ihr VS-Projekt neu.
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Strings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
         
    internal Strings() {
    }
       
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.Xml.Strings", typeof(Strings).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    /// <summary>
    ///   Überschreibt die CurrentCulture-Eigenschaft des aktuellen
    ///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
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
   
    internal static string AbortedBySystem {
        get {
            return ResourceManager.GetString("AbortedBySystem", resourceCulture);
        }
    }

    internal static string AbortedByUser {
        get {
            return ResourceManager.GetString("AbortedByUser", resourceCulture);
        }
    }

    internal static string ApproxTime {
        get {
            return ResourceManager.GetString("ApproxTime", resourceCulture);
        }
    }

    internal static string ArgumentArrayOutOfBounds {
        get {
            return ResourceManager.GetString("ArgumentArrayOutOfBounds", resourceCulture);
        }
    }

    internal static string ArgumentExceptionNotNumeric {
        get {
            return ResourceManager.GetString("ArgumentExceptionNotNumeric", resourceCulture);
        }
    }

    internal static string ArgumentExceptionWrongLimitType {
        get {
            return ResourceManager.GetString("ArgumentExceptionWrongLimitType", resourceCulture);
        }
    }

    internal static string ArgumentOutOfRangeExceptionCellValueCount {
        get {
            return ResourceManager.GetString("ArgumentOutOfRangeExceptionCellValueCount", resourceCulture);
        }
    }

    internal static string ArgumentOutOfRangeExceptionNumberOfCells {
        get {
            return ResourceManager.GetString("ArgumentOutOfRangeExceptionNumberOfCells", resourceCulture);
        }
    }

    internal static string AvailableTables {
        get {
            return ResourceManager.GetString("AvailableTables", resourceCulture);
        }
    }

    internal static string ContextMenuItemShowAllAxes {
        get {
            return ResourceManager.GetString("ContextMenuItemShowAllAxes", resourceCulture);
        }
    }

    internal static string ContextMenuItemShowDialog {
        get {
            return ResourceManager.GetString("ContextMenuItemShowDialog", resourceCulture);
        }
    }

    internal static string ContextMenuItemShowLegend {
        get {
            return ResourceManager.GetString("ContextMenuItemShowLegend", resourceCulture);
        }
    }

    internal static string ContextMenuItemShowSingleAxis {
        get {
            return ResourceManager.GetString("ContextMenuItemShowSingleAxis", resourceCulture);
        }
    }

    internal static string CouldNotFindHelpFile {
        get {
            return ResourceManager.GetString("CouldNotFindHelpFile", resourceCulture);
        }
    }

    internal static string DataGridViewErrorTextNumber {
        get {
            return ResourceManager.GetString("DataGridViewErrorTextNumber", resourceCulture);
        }
    }

    internal static string Description {
        get {
            return ResourceManager.GetString("Description", resourceCulture);
        }
    }

    internal static string Done {
        get {
            return ResourceManager.GetString("Done", resourceCulture);
        }
    }

    internal static string EmptyString {
        get {
            return ResourceManager.GetString("EmptyString", resourceCulture);
        }
    }

    internal static string ENotImpl {
        get {
            return ResourceManager.GetString("ENotImpl", resourceCulture);
        }
    }

    internal static string Failed {
        get {
            return ResourceManager.GetString("Failed", resourceCulture);
        }
    }

    internal static string Global {
        get {
            return ResourceManager.GetString("Global", resourceCulture);
        }
    }

    internal static string InvalidOperationExceptionXY {
        get {
            return ResourceManager.GetString("InvalidOperationExceptionXY", resourceCulture);
        }
    }

    internal static string InvalidOperationExceptionY {
        get {
            return ResourceManager.GetString("InvalidOperationExceptionY", resourceCulture);
        }
    }

    internal static string Item {
        get {
            return ResourceManager.GetString("Item", resourceCulture);
        }
    }

    internal static string LimitRangeWithUnit {
        get {
            return ResourceManager.GetString("LimitRangeWithUnit", resourceCulture);
        }
    }

    internal static string LimitValues {
        get {
            return ResourceManager.GetString("LimitValues", resourceCulture);
        }
    }

    internal static string LogError {
        get {
            return ResourceManager.GetString("LogError", resourceCulture);
        }
    }

    internal static string LogMessage {
        get {
            return ResourceManager.GetString("LogMessage", resourceCulture);
        }
    }

    internal static string LogWarning {
        get {
            return ResourceManager.GetString("LogWarning", resourceCulture);
        }
    }

    internal static string LowerLimit {
        get {
            return ResourceManager.GetString("LowerLimit", resourceCulture);
        }
    }

    internal static string MiscTables {
        get {
            return ResourceManager.GetString("MiscTables", resourceCulture);
        }
    }

    internal static string Module {
        get {
            return ResourceManager.GetString("Module", resourceCulture);
        }
    }

    internal static string Name {
        get {
            return ResourceManager.GetString("Name", resourceCulture);
        }
    }

    internal static string NamedValueLimitName {
        get {
            return ResourceManager.GetString("NamedValueLimitName", resourceCulture);
        }
    }

    internal static string NamedValues {
        get {
            return ResourceManager.GetString("NamedValues", resourceCulture);
        }
    }

    internal static string NegativeInfinity {
        get {
            return ResourceManager.GetString("NegativeInfinity", resourceCulture);
        }
    }

    internal static string NoDescription {
        get {
            return ResourceManager.GetString("NoDescription", resourceCulture);
        }
    }

    internal static string NoResultsAvailable {
        get {
            return ResourceManager.GetString("NoResultsAvailable", resourceCulture);
        }
    }

    internal static string NotDefined {
        get {
            return ResourceManager.GetString("NotDefined", resourceCulture);
        }
    }

    internal static string NumberAbbr {
        get {
            return ResourceManager.GetString("NumberAbbr", resourceCulture);
        }
    }

    internal static string OpenSaveFileDialog_Filter {
        get {
            return ResourceManager.GetString("OpenSaveFileDialog_Filter", resourceCulture);
        }
    }

    internal static string Passed {
        get {
            return ResourceManager.GetString("Passed", resourceCulture);
        }
    }

    internal static string PositiveInfinity {
        get {
            return ResourceManager.GetString("PositiveInfinity", resourceCulture);
        }
    }

    internal static string ProcedureSteps {
        get {
            return ResourceManager.GetString("ProcedureSteps", resourceCulture);
        }
    }

    internal static string ReportCommentDialogTitleAdd {
        get {
            return ResourceManager.GetString("ReportCommentDialogTitleAdd", resourceCulture);
        }
    }

    internal static string ReportCommentDialogTitleEdit {
        get {
            return ResourceManager.GetString("ReportCommentDialogTitleEdit", resourceCulture);
        }
    }

    internal static string ReportCommentToolbarButtonTextAdd {
        get {
            return ResourceManager.GetString("ReportCommentToolbarButtonTextAdd", resourceCulture);
        }
    }

    internal static string ReportCommentToolbarButtonTextEdit {
        get {
            return ResourceManager.GetString("ReportCommentToolbarButtonTextEdit", resourceCulture);
        }
    }

    internal static string ReportErrorApplyPrinterSettings {
        get {
            return ResourceManager.GetString("ReportErrorApplyPrinterSettings", resourceCulture);
        }
    }

    internal static string ReportErrorWhilePrinting {
        get {
            return ResourceManager.GetString("ReportErrorWhilePrinting", resourceCulture);
        }
    }

    internal static string ReportOptionsDialogTitle {
        get {
            return ResourceManager.GetString("ReportOptionsDialogTitle", resourceCulture);
        }
    }

    internal static string ReportOptionsToolbarButtonText {
        get {
            return ResourceManager.GetString("ReportOptionsToolbarButtonText", resourceCulture);
        }
    }

    internal static string ReportPageSetupButtonText {
        get {
            return ResourceManager.GetString("ReportPageSetupButtonText", resourceCulture);
        }
    }

    internal static string ReportPrintButtonText {
        get {
            return ResourceManager.GetString("ReportPrintButtonText", resourceCulture);
        }
    }

    internal static string ReportPrintingCorruptUserSettings {
        get {
            return ResourceManager.GetString("ReportPrintingCorruptUserSettings", resourceCulture);
        }
    }

    internal static string ReportPrintingCorruptUserSettingsTitle {
        get {
            return ResourceManager.GetString("ReportPrintingCorruptUserSettingsTitle", resourceCulture);
        }
    }

    internal static string ReportPrintingHeaderTitle {
        get {
            return ResourceManager.GetString("ReportPrintingHeaderTitle", resourceCulture);
        }
    }

    internal static string ReportPrintingResultLatestOnly {
        get {
            return ResourceManager.GetString("ReportPrintingResultLatestOnly", resourceCulture);
        }
    }

    internal static string ReportPrintingResultPreselectedOnly {
        get {
            return ResourceManager.GetString("ReportPrintingResultPreselectedOnly", resourceCulture);
        }
    }

    internal static string ReportPrintingStartedAt1Param {
        get {
            return ResourceManager.GetString("ReportPrintingStartedAt1Param", resourceCulture);
        }
    }

    internal static string ReportPrintingStartedAt2Param {
        get {
            return ResourceManager.GetString("ReportPrintingStartedAt2Param", resourceCulture);
        }
    }

    internal static string ReportPrintingStartedAt3Param {
        get {
            return ResourceManager.GetString("ReportPrintingStartedAt3Param", resourceCulture);
        }
    }

    internal static string ReportPrintingUsingSoftwareRevision {
        get {
            return ResourceManager.GetString("ReportPrintingUsingSoftwareRevision", resourceCulture);
        }
    }

    internal static string ReportPrintLayoutButtonText {
        get {
            return ResourceManager.GetString("ReportPrintLayoutButtonText", resourceCulture);
        }
    }

    internal static string ReportResultHeaderExecutionNumberOnly {
        get {
            return ResourceManager.GetString("ReportResultHeaderExecutionNumberOnly", resourceCulture);
        }
    }

    internal static string ReportResultHeaderSimple {
        get {
            return ResourceManager.GetString("ReportResultHeaderSimple", resourceCulture);
        }
    }

    internal static string ReportResultHeaderWithExecutionNumber {
        get {
            return ResourceManager.GetString("ReportResultHeaderWithExecutionNumber", resourceCulture);
        }
    }

    internal static string RPErrorCantFindPrinter {
        get {
            return ResourceManager.GetString("RPErrorCantFindPrinter", resourceCulture);
        }
    }

    internal static string RTComment {
        get {
            return ResourceManager.GetString("RTComment", resourceCulture);
        }
    }

    internal static string RTIgnoredChangeOfPageLayoutSetting {
        get {
            return ResourceManager.GetString("RTIgnoredChangeOfPageLayoutSetting", resourceCulture);
        }
    }

    internal static string RTLimitLower {
        get {
            return ResourceManager.GetString("RTLimitLower", resourceCulture);
        }
    }

    internal static string RTLimitName {
        get {
            return ResourceManager.GetString("RTLimitName", resourceCulture);
        }
    }

    internal static string RTLimits {
        get {
            return ResourceManager.GetString("RTLimits", resourceCulture);
        }
    }

    internal static string RTLimitUpper {
        get {
            return ResourceManager.GetString("RTLimitUpper", resourceCulture);
        }
    }

    internal static string RTLimitValue {
        get {
            return ResourceManager.GetString("RTLimitValue", resourceCulture);
        }
    }

    internal static string RTLogCategory {
        get {
            return ResourceManager.GetString("RTLogCategory", resourceCulture);
        }
    }

    internal static string RTLogEntries {
        get {
            return ResourceManager.GetString("RTLogEntries", resourceCulture);
        }
    }

    internal static string RTLogMessage {
        get {
            return ResourceManager.GetString("RTLogMessage", resourceCulture);
        }
    }

    internal static string RTLogSource {
        get {
            return ResourceManager.GetString("RTLogSource", resourceCulture);
        }
    }

    internal static string RTLogTimestamp {
        get {
            return ResourceManager.GetString("RTLogTimestamp", resourceCulture);
        }
    }

    internal static string RTNVFinishedAt {
        get {
            return ResourceManager.GetString("RTNVFinishedAt", resourceCulture);
        }
    }

    internal static string RTNVItem {
        get {
            return ResourceManager.GetString("RTNVItem", resourceCulture);
        }
    }

    internal static string RTNVResult {
        get {
            return ResourceManager.GetString("RTNVResult", resourceCulture);
        }
    }

    internal static string RTNVValue {
        get {
            return ResourceManager.GetString("RTNVValue", resourceCulture);
        }
    }

    internal static string RTPageNumber {
        get {
            return ResourceManager.GetString("RTPageNumber", resourceCulture);
        }
    }

    internal static string RTPrintedAt {
        get {
            return ResourceManager.GetString("RTPrintedAt", resourceCulture);
        }
    }

    internal static string RTResultComment {
        get {
            return ResourceManager.GetString("RTResultComment", resourceCulture);
        }
    }

    internal static string RTResultName {
        get {
            return ResourceManager.GetString("RTResultName", resourceCulture);
        }
    }

    internal static string RTResultsFinishedAt {
        get {
            return ResourceManager.GetString("RTResultsFinishedAt", resourceCulture);
        }
    }

    internal static string RTResultValue {
        get {
            return ResourceManager.GetString("RTResultValue", resourceCulture);
        }
    }

    internal static string RTSignals {
        get {
            return ResourceManager.GetString("RTSignals", resourceCulture);
        }
    }

    internal static string RTSignature {
        get {
            return ResourceManager.GetString("RTSignature", resourceCulture);
        }
    }

    internal static string RTStepDescription {
        get {
            return ResourceManager.GetString("RTStepDescription", resourceCulture);
        }
    }

    internal static string RTStepName {
        get {
            return ResourceManager.GetString("RTStepName", resourceCulture);
        }
    }

    internal static string RTSteps {
        get {
            return ResourceManager.GetString("RTSteps", resourceCulture);
        }
    }

    internal static string RTStepStatus {
        get {
            return ResourceManager.GetString("RTStepStatus", resourceCulture);
        }
    }

    internal static string RTSummary {
        get {
            return ResourceManager.GetString("RTSummary", resourceCulture);
        }
    }

    internal static string RTSummaryFinished {
        get {
            return ResourceManager.GetString("RTSummaryFinished", resourceCulture);
        }
    }

    internal static string RTSummaryItem {
        get {
            return ResourceManager.GetString("RTSummaryItem", resourceCulture);
        }
    }

    internal static string RTSummaryResult {
        get {
            return ResourceManager.GetString("RTSummaryResult", resourceCulture);
        }
    }

    internal static string RTTables {
        get {
            return ResourceManager.GetString("RTTables", resourceCulture);
        }
    }

    internal static string RTUnspecified {
        get {
            return ResourceManager.GetString("RTUnspecified", resourceCulture);
        }
    }

    internal static string RTValueName {
        get {
            return ResourceManager.GetString("RTValueName", resourceCulture);
        }
    }

    internal static string RTValues {
        get {
            return ResourceManager.GetString("RTValues", resourceCulture);
        }
    }

    internal static string RTValueUnit {
        get {
            return ResourceManager.GetString("RTValueUnit", resourceCulture);
        }
    }

    internal static string RTValueValue {
        get {
            return ResourceManager.GetString("RTValueValue", resourceCulture);
        }
    }

    internal static string Running {
        get {
            return ResourceManager.GetString("Running", resourceCulture);
        }
    }

    internal static string StartTime {
        get {
            return ResourceManager.GetString("StartTime", resourceCulture);
        }
    }

    internal static string State {
        get {
            return ResourceManager.GetString("State", resourceCulture);
        }
    }

    internal static string Status {
        get {
            return ResourceManager.GetString("Status", resourceCulture);
        }
    }

    internal static string Step {
        get {
            return ResourceManager.GetString("Step", resourceCulture);
        }
    }

    internal static string StepInteractionAllowSkip {
        get {
            return ResourceManager.GetString("StepInteractionAllowSkip", resourceCulture);
        }
    }

    internal static string StepInteractionNoInteraction {
        get {
            return ResourceManager.GetString("StepInteractionNoInteraction", resourceCulture);
        }
    }

    internal static string StepInteractionUnknown {
        get {
            return ResourceManager.GetString("StepInteractionUnknown", resourceCulture);
        }
    }

    internal static string StepInteractionUserConfirmation {
        get {
            return ResourceManager.GetString("StepInteractionUserConfirmation", resourceCulture);
        }
    }

    internal static string StepInteractionUserInput {
        get {
            return ResourceManager.GetString("StepInteractionUserInput", resourceCulture);
        }
    }

    internal static string StepNumberFormat {
        get {
            return ResourceManager.GetString("StepNumberFormat", resourceCulture);
        }
    }

    internal static string StepStatusAborted {
        get {
            return ResourceManager.GetString("StepStatusAborted", resourceCulture);
        }
    }

    internal static string StepStatusDone {
        get {
            return ResourceManager.GetString("StepStatusDone", resourceCulture);
        }
    }

    internal static string StepStatusFailed {
        get {
            return ResourceManager.GetString("StepStatusFailed", resourceCulture);
        }
    }

    internal static string StepStatusOpen {
        get {
            return ResourceManager.GetString("StepStatusOpen", resourceCulture);
        }
    }

    internal static string StepStatusRunning {
        get {
            return ResourceManager.GetString("StepStatusRunning", resourceCulture);
        }
    }

    internal static string StepStatusSkipped {
        get {
            return ResourceManager.GetString("StepStatusSkipped", resourceCulture);
        }
    }

    internal static string StepStatusUnknown {
        get {
            return ResourceManager.GetString("StepStatusUnknown", resourceCulture);
        }
    }

    internal static string StopTime {
        get {
            return ResourceManager.GetString("StopTime", resourceCulture);
        }
    }

    internal static string TableID {
        get {
            return ResourceManager.GetString("TableID", resourceCulture);
        }
    }

    internal static string Tables {
        get {
            return ResourceManager.GetString("Tables", resourceCulture);
        }
    }

    internal static string TestDescription {
        get {
            return ResourceManager.GetString("TestDescription", resourceCulture);
        }
    }

    internal static string TestName {
        get {
            return ResourceManager.GetString("TestName", resourceCulture);
        }
    }

    internal static string TestSpecification {
        get {
            return ResourceManager.GetString("TestSpecification", resourceCulture);
        }
    }

    internal static string TwoParamsDividedBySpaceFormat {
        get {
            return ResourceManager.GetString("TwoParamsDividedBySpaceFormat", resourceCulture);
        }
    }

    internal static string UpperLimit {
        get {
            return ResourceManager.GetString("UpperLimit", resourceCulture);
        }
    }

    internal static string Value {
        get {
            return ResourceManager.GetString("Value", resourceCulture);
        }
    }

    internal static string ValueFollowedByTab {
        get {
            return ResourceManager.GetString("ValueFollowedByTab", resourceCulture);
        }
    }

    internal static string ValueWithUnit {
        get {
            return ResourceManager.GetString("ValueWithUnit", resourceCulture);
        }
    }
  }
}
