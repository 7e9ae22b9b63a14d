namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Separates application data log entries from exception log entries.
  /// </summary>
  public enum LogCategory
  {
    Appdata = 0,
    Exception = 1
  }
}
