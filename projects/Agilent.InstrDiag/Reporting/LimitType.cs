/*
 * Lists the kinds of report limit, with Unknown as the zero default.
 */
using System;

namespace Agilent.InstrDiag.Reporting
{
  internal enum LimitType
  {
    Unknown,
    Range,
    Relative,
    Value,
  }
}
