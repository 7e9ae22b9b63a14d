/*
 * UI modes numbered upward from Standard = 1, so Custom equals 3.
 */
namespace Agilent.InstrDiag.Common
{
  public enum ProcedureUI
  {
    Standard = 1,
    Avdvanced,
    Custom
  }
}
