/*
 * Static helpers that write values into result items and convert numbers between the instrument's
 * invariant form and the user's culture. The SetAndShowValue overloads all lead to the
 * three-argument form, which stores raw and localized text and then sets visibility through
 * ShownToUserIfAppropriate. The conversion methods turn user text into an invariant number string
 * or a double, and turn invariant numbers back into two-decimal text in the current culture.
 */
using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.UIControls;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.LC.Data;
using Convert = System.Convert;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
    internal class StaticFunctions
    {
        public static void SetAndShowValue(DataResultValue dataResultValue, double value)
        {
            // Stores the full invariant text as the value and two-decimal current-culture text as
            // the localized value. For example, 3.14159 gives "3.14159" and, under a comma-decimal
            // culture, "3,14".
            SetAndShowValue(dataResultValue, value.ToString(CultureInfo.InvariantCulture), ConvertToUserReadableString(value));
        }

        public static void SetAndShowValue(DataResultValue dataResultValue, string value)
        {
            // A string that does not parse as an invariant number is used unchanged as its own
            // localized text.
            SetAndShowValue(dataResultValue, value, ConvertToUserReadableString(value));
        }

        public static void SetAndShowValue(DataResultValue dataResultValue, string value, string valueLocalized)
        {
            dataResultValue.TestXmlItem.NAMEDVALUE_VALUE = value;
            dataResultValue.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED = valueLocalized;
            dataResultValue.TestXmlItem.COMPLETETOSHOW = true;
            // SHOWTOUSER ends up equal to the return value, so items whose rule is not matched are
            // set to not shown.
            dataResultValue.TestXmlItem.SHOWTOUSER = ShownToUserIfAppropriate(dataResultValue);
        }

        /// <summary>
        /// Returns true for items whose ShowToUserWhen is Always, TestDone or Assigned; for those
        /// it marks the item complete and shown and calls Show. Other items are left untouched and
        /// false is returned.
        /// </summary>
        public static bool ShownToUserIfAppropriate(DataResultValue dataResultValue)
        {
            bool ShownToUser = false;

            if (dataResultValue.ItemDef.ShowToUserWhen == ShowToUserWhen.Always
                || dataResultValue.ItemDef.ShowToUserWhen == ShowToUserWhen.TestDone
                || dataResultValue.ItemDef.ShowToUserWhen == ShowToUserWhen.Assigned)
            {
                ShownToUser = true;
            }

            if (ShownToUser)
            {
                dataResultValue.TestXmlItem.COMPLETETOSHOW = true;
                dataResultValue.TestXmlItem.SHOWTOUSER = true;
                dataResultValue.TestXmlItem.Show();
            }

            return ShownToUser;
        }

        /// <summary>
        /// Converts strings such as "32,2" to "32.2", where the comma is assumed to be a decimal separator
        /// Input can be either instrument format or user format.
        /// </summary>
        public static double ConvertToDouble(string userEnteredString)
        {
            // With "32,2", a comma-decimal culture parses it to "32.2". Where it does not parse,
            // the text comes back unchanged and the Replace below turns the comma into a point, so
            // both paths give 32.2.
            string lcNumberString = ConvertToLCNumberString(userEnteredString);
            double returnValue;
            try
            {
                returnValue = Convert.ToDouble(lcNumberString == null ? null : lcNumberString.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
            catch
            {
                returnValue = double.NaN;
            }
            return returnValue;
        }

        /// <summary>
        /// Converts strings such as "32,2" to "32.2"
        /// </summary>
        public static string ConvertToLCNumberString(string userEnteredString)
        {
            double doubleResult;
            // NumberStyles.Float allows no group separators, so "1,000" fails where the comma is
            // only a thousands separator. The current culture is tried first, then the UI culture,
            // and a parsed value is returned in invariant form.
            if (double.TryParse(userEnteredString, NumberStyles.Float, CultureInfo.CurrentCulture, out doubleResult))
            {
                //current culture convert works
                return Convert.ToString(doubleResult, CultureInfo.InvariantCulture);
            }
            else if (double.TryParse(userEnteredString, NumberStyles.Float, CultureInfo.CurrentUICulture, out doubleResult))
            {
                //current UI culture convert works
                return Convert.ToString(doubleResult, CultureInfo.InvariantCulture);
            }
            else
            {
                //return what was given
                return userEnteredString;
            }
        }

        /// <summary>
        /// Converts strings such as "32.2" to "32,2"
        /// </summary>
        public static string ConvertToUserReadableString(double lcNumber)
        {
            // Always two decimals in the current culture, so 32.2 becomes "32.20" or "32,20".
            return String.Format(CultureInfo.CurrentCulture, "{0:0.00}", lcNumber);
        }

        /// <summary>
        /// Converts strings such as "32.2" to "32,2"
        /// </summary>
        public static string ConvertToUserReadableString(string lcNumberString)
        {
            return ConvertToUserReadableString(lcNumberString, "{0:0.00}");
        }

        /// <summary>
        /// Converts strings such as "32.2" to "32,2"
        /// </summary>
        public static string ConvertToUserReadableString(string lcNumberString, string format)
        {
            double result = 0.0;
            // The input must be in invariant form; text that does not parse is returned as is. A
            // null format falls back to two decimals.
            if (!double.TryParse(lcNumberString, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                //invariant culture convert failed, return what was given
                return lcNumberString;
            }

            return String.Format(CultureInfo.CurrentCulture, format ?? "{0:0.00}", result);
        }

    }
}
