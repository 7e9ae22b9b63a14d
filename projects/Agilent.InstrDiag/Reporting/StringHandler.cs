/*
 * String helpers for report text: choosing between localized and plain strings, formatting numbers
 * for the culture, building the started-at line, and shortening long strings with an ellipsis.
 */
using System;

namespace Agilent.InstrDiag.Reporting
{
    internal static class StringHandler
    {
        /// <summary>
        /// Only null triggers the fallback; an empty localized string is returned unchanged.
        /// </summary>
        public static string TakeLocalizedIfNotNull(string localized, string unlocalized)
        {
            if (null == localized)
            {
                return unlocalized;
            }
            else
                return localized;
        }

        /// <summary>
        /// Replaces every '.' with the decimal separator and every '-' with the negative sign of
        /// RESULTSET.Culture, so "-1.5" becomes "-1,5" where that culture uses a comma. All other
        /// characters are left untouched.
        /// </summary>
        public static string LocalizeEnglishNumberString(string englishNumber)
        {
            if (string.IsNullOrEmpty(englishNumber))
            {
                return englishNumber;
            }
            else
                return englishNumber.Replace(".", RESULTSET.Culture.NumberFormat.NumberDecimalSeparator).Replace("-", RESULTSET.Culture.NumberFormat.NegativeSign);
        }

        public static string GetStartedAtString(string startTime, string userName, string hostName, string softwareRevision)
        {
            string localizedStringAdditiveStarted = "";

            object[] arguments;
            // Uses the richest format that the non-empty values allow. When only one of user name
            // and host name can go with the time, user name wins, and both two-value cases share
            // one format. Without a start time the result is empty except for any revision part.
            if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(hostName))
            {
                arguments = new object[] { startTime, userName, hostName };
                localizedStringAdditiveStarted = string.Format(RESULTSET.Culture, ReportStrings.ReportPrintingStartedAt3Param, arguments);
            }
            else if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(userName))
            {
                arguments = new object[] { startTime, userName };
                localizedStringAdditiveStarted = string.Format(RESULTSET.Culture, ReportStrings.ReportPrintingStartedAt2Param, arguments);
            }
            else if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(hostName))
            {
                arguments = new object[] { startTime, hostName };
                localizedStringAdditiveStarted = string.Format(RESULTSET.Culture, ReportStrings.ReportPrintingStartedAt2Param, arguments);
            }
            else if (!string.IsNullOrEmpty(startTime))
            {
                arguments = new object[] { startTime };
                localizedStringAdditiveStarted = string.Format(RESULTSET.Culture, ReportStrings.ReportPrintingStartedAt1Param, arguments);
            }

            if (!string.IsNullOrEmpty(softwareRevision))
            {
                arguments = new object[] { softwareRevision };
                localizedStringAdditiveStarted += string.Format(RESULTSET.Culture, ReportStrings.ReportPrintingUsingSoftwareRevision, arguments);
            }
            return localizedStringAdditiveStarted;
        }

        /// <summary>
        /// Limit the length of a string. The original string will be returned, if
        /// its length lower than maxLength. Otherwise, part of the string will be
        /// replaced by '...' so the length of returned string is maxLength.
        /// </summary>
        public static string LimitStringLength(string originalString, int maxLength)
        {
            if (string.IsNullOrEmpty(originalString) || originalString.Length <= maxLength)
            {
                return originalString;
            }
            else
            {
                // When maxLength - 3 is odd, the head is one char longer than the tail. For a
                // 20-char string and maxLength 10, the tail is (10-3)/2 = 3 chars and the head
                // 10-3-3 = 4, giving 4 + 3 + 3 = 10 chars.
                int replceStrLength = (maxLength - 3) / 2; //"..." has three chars
                string startString = originalString.Substring(0, maxLength - replceStrLength - 3); 
                string endString = originalString.Substring(originalString.Length - replceStrLength, replceStrLength);
                return startString + "..." + endString;
            }           
        }
    }
}
