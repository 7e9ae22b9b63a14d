using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.FlexCube
{
    /// <summary>
    /// Writes the FlexCube tests' result values and converts numbers between the instrument's
    /// format (invariant culture) and the user's (Culture, which the tests set to their UI culture).
    /// </summary>
    internal static class StaticFunctions
    {
        private static CultureInfo culture = CultureInfo.CurrentCulture;

        public static CultureInfo Culture
        {
            get { return culture; }
            set { culture = value ?? CultureInfo.CurrentCulture; }
        }

        public static void SetAndShowValue(DataResultValue dataResultValue, double value)
        {
            SetAndShowValue(dataResultValue, value.ToString(CultureInfo.InvariantCulture), string.Format(Culture, "{0:0.00}", value));
        }

        /// <summary>A value in instrument or user format; it is stored in instrument format.</summary>
        public static void SetAndShowValue(DataResultValue dataResultValue, string value)
        {
            double number = ConvertToDouble(value);
            if (double.IsNaN(number))
                SetAndShowValue(dataResultValue, value, value);
            else
                SetAndShowValue(dataResultValue, number);
        }

        private static void SetAndShowValue(DataResultValue dataResultValue, string value, string valueLocalized)
        {
            dataResultValue.TestXmlItem.NAMEDVALUE_VALUE = value;
            dataResultValue.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED = valueLocalized;
            dataResultValue.TestXmlItem.COMPLETETOSHOW = true;
            dataResultValue.TestXmlItem.SHOWTOUSER = ShownToUserIfAppropriate(dataResultValue);
        }

        /// <summary>
        /// Shows the value when its definition shows it once assigned (or always); returns whether
        /// it is shown.
        /// </summary>
        public static bool ShownToUserIfAppropriate(DataResultValue dataResultValue)
        {
            ShowToUserWhen when = dataResultValue.ItemDef.ShowToUserWhen;
            bool shown = when == ShowToUserWhen.Always || when == ShowToUserWhen.Assigned;
            if (shown)
            {
                dataResultValue.TestXmlItem.SHOWTOUSER = true;
                dataResultValue.TestXmlItem.Show();
            }
            return shown;
        }

        /// <summary>A number in user or instrument format ("32,2" or "32.2"); NaN if it is none.</summary>
        public static double ConvertToDouble(string text)
        {
            double value;
            if (double.TryParse(text, NumberStyles.Float, Culture, out value) || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return double.NaN;
        }
    }
}
