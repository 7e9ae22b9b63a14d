/*
 * Declares the date-range and EMF filter choices, and each one's display conversion goes through
 * LocalizedEnumConverter.
 */
using System.ComponentModel;
using System.Diagnostics.Eventing;
using System.Windows.Forms;

namespace Agilent.InstrDiag 
{ 
  /// <summary>
  /// The attribute replaces the default enum converter for display and parsing of these values.
  /// </summary>
  [TypeConverter(typeof(Agilent.InstrDiag.LocalizedEnumConverter))]
  enum DateFilter 
  { 
    All, 
    LastHour, 
    Last24Hours, 
    Last7Days, 
    Last30Days 
  }

  [TypeConverter(typeof(Agilent.InstrDiag.LocalizedEnumConverter))]
  enum EmfFilter 
  { 
    All, 
    WithLimits 
  }
}
