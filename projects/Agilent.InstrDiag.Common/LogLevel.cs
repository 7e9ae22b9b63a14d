/*
 * Log severities numbered from Error at 0 up to Verbose at 3.
 */
namespace Agilent.InstrDiag.Common
{
  public enum LogLevel
  {
    Error = 0,
    Warning = 1,
    Information = 2,
    Verbose = 3,
  }
}
