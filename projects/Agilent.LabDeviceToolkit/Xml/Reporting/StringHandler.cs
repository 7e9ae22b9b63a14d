/*
 * Static helpers that the report types use to turn raw fields into display text. They choose
 * localized over plain strings, swap English number punctuation for the current UI culture's,
 * build the "started at" line from whichever parts are present, and shorten long strings with an
 * ellipsis in the middle.
 */
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    internal static class StringHandler
    {
        /// <summary>
        /// Only null triggers the fallback; an empty localized string is returned as it is.
        /// </summary>
        public static string TakeLocalizedIfNotNull(string localized, string unlocalized)
        {
            if( Object.ReferenceEquals(localized, null) )
                return unlocalized;
            return localized;
        }

        /// <summary>
        /// Localize an english decimal string. Logic:
        /// "." => Decimal Separator
        /// "-" => Negative Sign
        /// </summary>
        /// <param name="englishNumber"></param>
        /// <returns></returns>
        public static string LocalizeEnglishNumberString(string englishNumber)
        {
            if (String.IsNullOrEmpty(englishNumber))
                return englishNumber;

            // In a culture that uses ',' as the decimal separator, "-1.5" becomes "-1,5"; a
            // thousands ',' in the input is left untouched.
            string result = englishNumber.Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
            result = result.Replace("-", CultureInfo.CurrentUICulture.NumberFormat.NegativeSign);
            return result;
        }
        public static string GetStartedAtString(string startTime, string userName, string hostName, string softwareRevision)
        {
            string startedAt = "";

            // A start time is needed for any prefix. User and host pick the format, and when only
            // one of them is present it fills the two-parameter format.
            if (!String.IsNullOrEmpty(startTime) && !String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(hostName))
                startedAt = String.Format(CultureInfo.CurrentUICulture, Strings.ReportPrintingStartedAt3Param, startTime, userName, hostName);
            else if (!String.IsNullOrEmpty(startTime) && !String.IsNullOrEmpty(userName))
                startedAt = String.Format(CultureInfo.CurrentUICulture, Strings.ReportPrintingStartedAt2Param, startTime, userName);
            else if (!String.IsNullOrEmpty(startTime) && !String.IsNullOrEmpty(hostName))
                startedAt = String.Format(CultureInfo.CurrentUICulture, Strings.ReportPrintingStartedAt2Param, startTime, hostName);
            else if (!String.IsNullOrEmpty(startTime))
                startedAt = String.Format(CultureInfo.CurrentUICulture, Strings.ReportPrintingStartedAt1Param, startTime);

            // The revision is appended even when no start time produced a prefix.
            if (!String.IsNullOrEmpty(softwareRevision))
                startedAt += String.Format(CultureInfo.CurrentUICulture, Strings.ReportPrintingUsingSoftwareRevision, softwareRevision);

            return startedAt;
        }

        public static string LimitStringLength(string originalString, int maxLength)
        {
            if (String.IsNullOrEmpty(originalString))
                return originalString;

            if (originalString.Length <= maxLength)
                return originalString;
            else
            {
                // Splits maxLength - 3 characters between front and back, with any odd one going
                // to the front. Example: maxLength 10 gives lengthBack 3 and a front of 4, so a
                // 15-character string becomes 4 + "..." + 3 = 10 characters.
                int lengthBack = (maxLength - 3) / 2;
                string resultFront = originalString.Substring(0, maxLength - lengthBack - 3);
                string resultBack = originalString.Substring(originalString.Length - lengthBack, lengthBack);
                return resultFront + "..." + resultBack;
            }
        }
    }
}
