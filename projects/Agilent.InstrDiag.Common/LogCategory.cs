/*
 * Defines the categories a log entry can be filed under, with Appdata and Exception pinned at 0
 * and 1.
 */
namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Separates application data log entries from exception log entries.
  /// </summary>
  public enum LogCategory
  {
    Appdata = 0,
    Exception = 1,
    /// <summary>
    /// Application takes 2 and each later member counts up by one, so inserting or reordering
    /// members renumbers all that follow.
    /// </summary>
    Application,
    ApplicationError,
    Alarm,
    All,
    AUTHENTICATION,
    BackendRelevantUnexpectedProblems,
    Controller,
    Data,
    DataAccess,
    Debug,
    Error,
    General,
    GuiConsole,
    Info,
    Infrastructure,
    Instrument,
    Internal,
    LICENSECONTROLLER,
    Management,
    Monitoring,
    None,
    PLUGINCONTROLLER,
    Pos,
    Service,
    SETTINGS,
    StateLog,
    System,
    TRACE,
    UI,
    UITrace,
    Unspecified,
    UserAction
  }
}
