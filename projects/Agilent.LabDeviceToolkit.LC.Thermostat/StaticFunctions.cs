using System;
using Agilent.LabDeviceToolkit.LC.Data;
using System.Windows.Forms;
using System.Globalization;
using Convert = System.Convert;

namespace Agilent.LabDeviceToolkit.LC.Thermostat
{
    /// <summary>
    /// Static helpers that write test result values into DataResultValue items and turn numbers
    /// between the user's culture and the invariant culture.
    /// </summary>
    class StaticFunctions
    {
        public static void SetAndShowValue(DataResultValue dataResultValue, double value) // when you would rather supply a double
        {
            SetAndShowValue(dataResultValue, value.ToString(CultureInfo.InvariantCulture), ConvertToUserReadableString(value));
        } // end SetAndShowValue()

        public static void SetAndShowValue(DataResultValue dataResultValue, string value) // with an string value (as opposed to a number) when there is no need for a localized value
        {
            SetAndShowValue(dataResultValue, value, ConvertToUserReadableString(value));
        }// end SetAndShowValue()


        public static void SetAndShowValue(DataResultValue dataResultValue, string value, string valueLocalized) // when want to set both the regular and localized values
        {
            // set the value
            dataResultValue.TestXmlItem.NAMEDVALUE_VALUE = value;
            dataResultValue.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED = valueLocalized;
            dataResultValue.TestXmlItem.COMPLETETOSHOW = true;
            // ShownToUserIfAppropriate may call Show() itself, so for an always-shown item Show()
            // runs twice in this method.
            dataResultValue.TestXmlItem.SHOWTOUSER = ShownToUserIfAppropriate(dataResultValue);

            if (dataResultValue.TestXmlItem.SHOWTOUSER)
            {
                dataResultValue.TestXmlItem.Show();
            }
        } // end SetAndShowValue()

        /// <summary>
        /// Returns true only for LotrDebugOnly, Always and AlwaysOpenInNewView; in those cases it
        /// also sets the flags and shows the item.
        /// </summary>
        public static bool ShownToUserIfAppropriate(DataResultValue dataResultValue)
        {
            bool shown = false;

            // some settings indicate that the result should be shown regardless of what the value is
            if (dataResultValue.ItemDef.ShowToUserWhen == ShowToUserWhen.OnDemand ||
                dataResultValue.ItemDef.ShowToUserWhen == ShowToUserWhen.Always ||
                dataResultValue.ItemDef.ShowToUserWhen == ShowToUserWhen.Assigned)
            {
                shown = true;
            }

            if (shown)
            {
                dataResultValue.TestXmlItem.COMPLETETOSHOW = true;
                dataResultValue.TestXmlItem.SHOWTOUSER = true;
                dataResultValue.TestXmlItem.Show();

            }
            return shown;

        } // end ShownToUserIfAppropriate()

        public static double ConvertToDouble(string userEnteredString)
        {
            // A string that parses in neither culture comes back unchanged, so the invariant parse
            // below may fail.
            string validNumberString = ConvertToLCNumberString(userEnteredString);
            double d;
            try
            {
                d = Convert.ToDouble(validNumberString, CultureInfo.InvariantCulture);
            }
            catch
            {
                // An unparsable entry yields NaN instead of an exception, so callers must check
                // for NaN.
                d = Double.NaN;
            }
            return d;


        } // end ConvertToDouble()

        public static string ConvertToLCNumberString(string userEnteredString) // transforms user entered string to a number in the invariant culture
        {
            double result;

            // is it a valid number in the current culture?
            // NumberStyles.Float (and not NumberStyles.Number) is used so that exponents are accepted as well.
            if (Double.TryParse(userEnteredString, NumberStyles.Float, CultureInfo.CurrentCulture, out result)) // current culture succeeds
            {
                return Convert.ToString(result, CultureInfo.InvariantCulture);
            }
            else if (Double.TryParse(userEnteredString, NumberStyles.Float, CultureInfo.CurrentUICulture, out result)) // whoops, this one works
            {
                return Convert.ToString(result, CultureInfo.InvariantCulture);
            }
            else
            {
                return userEnteredString;
            }
        } // end ConvertToLCNumberString()


         public static string ConvertToUserReadableString(double lcNumber)
        {
            // Always two decimals in the current culture, e.g. 37.456 becomes "37.46", or "37,46"
            // under a comma-decimal culture.
            string sLocalized = string.Format(CultureInfo.CurrentCulture, "{0:0.00}", lcNumber);
            return sLocalized;
        }// end ConvertToUserReadableString() 


        public static string ConvertToUserReadableString(string lcNumberString)
        {
            return ConvertToUserReadableString(lcNumberString, "{0:0.00}");
        }// end ConvertToUserReadableString()

        public static string ConvertToUserReadableString(string lcNumberString, string format)
        {
            double lcNumber = 0;
            // Input is expected in invariant form; text that does not parse is returned as given.
            if (!Double.TryParse(lcNumberString, NumberStyles.Float, CultureInfo.InvariantCulture, out lcNumber))
            {
                return lcNumberString;
            }
            // The format argument is not used; output is always "0.00".
            string sLocalized = string.Format(CultureInfo.CurrentCulture, "{0:0.00}", lcNumber);
            return sLocalized;
        }// end ConvertToUserReadableString()


    }
}
