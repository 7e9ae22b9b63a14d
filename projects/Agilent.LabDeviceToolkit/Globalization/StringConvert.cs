/*
 * Converts numbers between user-culture text and invariant text. Input is parsed in the current
 * culture and then in the current UI culture, and output is formatted in the current culture.
 */
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Globalization
{
	public static class StringConvert
	{
		#region Regional Augmentation Methods
		public static Double ToDouble(string userEnteredString)
		{
			String lcNumberString = ToLCNumberString(userEnteredString);
			try
			{
				return Convert.ToDouble(lcNumberString, CultureInfo.InvariantCulture);
			}
			catch
			{ /* intentionally left blank */ }
			// Any conversion failure yields NaN instead of an exception.
			return Double.NaN;
		}

		public static string ToLCNumberString(this string userEnteredString)
		{
			Double number;
			// Under a de-DE culture, "1,5" parses as 1.5 and comes back as "1.5".
			if (Double.TryParse(userEnteredString, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
			{
				//  input string is in user's culture format
				return Convert.ToString(number, CultureInfo.InvariantCulture);
			}
			if (Double.TryParse(userEnteredString, NumberStyles.Float, CultureInfo.CurrentUICulture, out number))
			{
				// input string is in culture format
				return Convert.ToString(number, CultureInfo.InvariantCulture);
			}
			// Input that parses in neither culture is returned unchanged.
			return userEnteredString;
		}

		public static string ToUserReadableString(string lcNumberString)
		{
			return ToUserReadableString(lcNumberString, "0.00");
		}

		public static string ToUserReadableString(string lcNumberString, string format)
		{
			double lcNumber = 0;
			if (!double.TryParse(lcNumberString, NumberStyles.Float, CultureInfo.InvariantCulture, out lcNumber))
			{
				// Text that is not an invariant number is returned as given.
				return lcNumberString;
			}
			return ToUserReadableString(lcNumber, format);
		}
	
		public static string ToUserReadableString(double number, string format)
		{
			// A format of "0.00" becomes "{0:0.00}", so 3.14159 prints as "3.14", or as "3,14"
			// under de-DE.
			format = "{0:" + format + "}";
			return string.Format(CultureInfo.CurrentCulture, format, number);
		}

		#endregion
	}
}
