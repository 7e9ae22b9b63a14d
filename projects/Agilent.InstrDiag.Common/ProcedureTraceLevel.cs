/*
 * Trace levels numbered upward from Off = 1, so Error equals 5.
 */
namespace Agilent.InstrDiag.Common
{
  public enum ProcedureTraceLevel
  {
    Off = 1,
    Verbose,
    Info,
    Warning,
    Error
  }
}
