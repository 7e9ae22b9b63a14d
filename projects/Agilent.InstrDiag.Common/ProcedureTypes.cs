/*
 * Procedure kinds as bit flags, so Test | Tool equals 5.
 */
using System;

namespace Agilent.InstrDiag.Common
{
  [Flags]
  public enum ProcedureTypes
  {
    None = 0,
    Test = 1,
    Calibration = 2,
    Tool = 4
  }
}
