using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.Lookup
{
  /// <summary>
  /// Turns LICOP codes (replies, events, state machines, not-ready bits, counters, options, module
  /// names, ...) into text. The table is the driver's lookup table (<see cref="IxteVexLookup"/>:
  /// IxteVexLookup.xml beside the program, else the embedded one).
  /// </summary>
  public class LookupProvider
  {
    private readonly IxteVexLookup mLookup;

    public LookupProvider()
    {
      mLookup = new IxteVexLookup();
    }

    /// <summary>
    /// The lookup type of the same name as the given value of another lookup enumeration.
    /// </summary>
    public static LookupTypes GetLookupType<T>(T lookupType) where T : struct
    {
      return (LookupTypes)Enum.Parse(typeof(LookupTypes), lookupType.ToString());
    }

    /// <summary>
    /// The text for a code, or "" when the table has none. The param selects among entries that
    /// carry a filter (an event parameter, or a module type) and fills formatted texts; with a
    /// culture the localized text is preferred. The table holds no option-specific entries, so the
    /// module options select nothing.
    /// </summary>
    public string LookupDescription(LookupTypes lookupType, string code, string param, string moduleOptions, CultureInfo culture)
    {
      IxteVexDevDrv.LookupTypes driverType = (IxteVexDevDrv.LookupTypes)Enum.Parse(typeof(IxteVexDevDrv.LookupTypes), lookupType.ToString());
      return mLookup.LookupDescription(driverType, code ?? "", param ?? "", culture);
    }
  }
}
