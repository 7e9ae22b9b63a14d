using System.Globalization;

namespace Agilent.Licop.Lookup.Helper {
  /// <summary>
  /// Dataholder class for format strings with their arguments
  /// </summary>
  public class StringFormatData {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="key">Resource key</param>
    /// <param name="format">Format string containing format items</param>
    /// <param name="args">Object array with arguments for format string</param>
    /// <param name="culture">Culture to use for formatting</param>
    public StringFormatData(string key, string format, object[] args, CultureInfo culture) {
      // Arguments are stored as given without null checks, so a null key, format, argument array
      // or culture is kept and only fails later when the string is formatted.
      Key = key;
      Format = format;
      // The array is stored by reference, so later changes by the caller to its elements show
      // through Args.
      Args = args;
      Culture = culture;
    }

    /// <summary>
    /// Resource key
    /// </summary>
    public string Key { get; }

    /// <summary>
    /// Format string containing format items
    /// </summary>
    public string Format { get; }

    /// <summary>
    /// Object array containing arguments for format string
    /// </summary>
    public object[] Args { get; }

    /// <summary>
    /// Culture to use for formatting
    /// </summary>
    public CultureInfo Culture { get; }
  }
}
