/*
 * Defines combinable report section flags and the three positions of a report-options radio group.
 */
namespace Agilent.InstrDiag.Reporting
{
  /// <summary>
  /// Each value is a distinct power of two, so sections combine with bitwise OR; None (0) selects
  /// nothing.
  /// </summary>
  public enum ReportSection
  {
    None            = 0,
    TestSummary     = 0x01,
    Default         = 0x02,
    ResultComment   = 0x04,
    NamedValues     = 0x08,
    Limits          = 0x10,
    Signals         = 0x20,
    Steps           = 0x40,
    Values          = 0x80,
    Tables          = 0x100,
    LogLines        = 0x200,
    Signature       = 0x400,
  }

  public enum ReportOptionsRadiogroupCheckState
  {
    Left,
    Middle,
    Right
  }
}
