using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Parser for replies whose first line starts with '@'. Each '@' line begins a new object; its
    /// body follows the first single quote, and continuation lines are appended as they are.
    /// </summary>
    internal class OdfFirmwareMultiLineDefParser2
    {
        private const char FW_DELIMITER = '\'';
        private const char FW_PARANTHESIS = '"';

        /// <summary>
        /// Parses the multiline OdfData
        /// </summary>
        public IEnumerable<string> Parse(IEnumerable<string> multilineOdfData)
        {
            List<string> parsedData = new List<string>();
            List<string> data = new List<string>();
            bool isFirstHeader = false;

            string item;
            foreach (string entry in multilineOdfData)
            {
                item = NormalizeDataString(entry);

                bool isHeader = CheckIsHeader(item);
                if (isHeader)
                {
                    // Everything before the first header, if any, is merged into the first object,
                    // because data is only flushed on the second and later headers.
                    if (isFirstHeader)
                    {
                        var foundOdfPackageData = ConcatOdfPackageData(data);
                        parsedData.Add(foundOdfPackageData);
                        data.Clear();
                    }
                    else
                    {
                        isFirstHeader = true;
                    }

                    // Header lines keep only the text after their second-or-later single quote, so
                    // the JSON body starts there.
                    item = CutOffHeaderInfo(item);
                }

                item = NormalizeJsonDataString(item);
                data.Add(item);
            }

            // Always emits the last accumulated object.
            if ((data.Count > 0))
            {
                item = ConcatOdfPackageData(data);
                parsedData.Add(item);
            }

            return parsedData;
        }

        /// <summary>
        /// Formats the nonmultiline data to the multi line format necessary to send data to the module,
        /// which is limited in the data size.
        /// </summary>
        /// <param name="nonMultiLineData">Data to format</param>
        public IEnumerable<string> Format(string nonMultiLineData)
        {
            int i = 0;
            List<string> result = new List<string>();
            while (i < nonMultiLineData.Length)
            {
                int dataRemaining = (nonMultiLineData.Length - i);
                int maxLength = dataRemaining > MultiLineMaxLength ? MultiLineMaxLength : dataRemaining;

                // make sure we are not cutting off the data in the middle of a '"' id pair
                maxLength = CheckDoubleQuoteParanthesis(nonMultiLineData, i, maxLength);

                var item = string.Format("{0}{1}{0}", FW_DELIMITER, nonMultiLineData.Substring(i, maxLength));
                result.Add(item);
                i += maxLength;
            }

            return result;
        }

        public int MultiLineMaxLength { get; set; }

        /// <summary>
        /// Returns a length that ends just before the unclosed quote when the window leaves
        /// a quote open. Example: window "ab"c with max 3 has one open quote at the end, so the
        /// length becomes 0 because no text precedes that quote. That zero throws, because the next loop
        /// pass could not advance.
        /// </summary>
        private static int CheckDoubleQuoteParanthesis(string data, int startIdx, int dataLength)
        {
            bool open = false;

            int endIndex = startIdx;
            for (int i = startIdx; i < startIdx + dataLength; i++)
            {
                char item = data[i];
                if (item == FW_PARANTHESIS)
                {
                    if (!open)
                    {
                        open = true;
                        endIndex = i;
                    }
                    else
                    {
                        open = false;
                        endIndex = i + 1;
                    }
                }
            }

            if (open)
            {
                dataLength = endIndex - startIdx;
            }

            if (dataLength == 0)
            {
                throw new ArgumentException("OdfFirmwareMultiLineDefParser2.CheckDoubleQuoteParanthesis(..) failed. Unable to format segment because MultiLineMaxLength is to small");
            }

            return dataLength;
        }

        private static string ConcatOdfPackageData(IEnumerable<string> data)
        {
            var result = new StringBuilder();
            foreach (var item in data)
            {
                result.Append(item);
            }

            return result.ToString();
        }

        /// <summary>
        /// Trims the string and removes parenthesis "
        /// </summary>
        private static string NormalizeDataString(string str)
        {
            // Trims spaces first, then double quotes, so a quote hidden behind a space survives.
            return str.Trim(new[] { ' ' }).Trim(new[] { FW_PARANTHESIS });
        }

        /// <summary>
        /// Trims the spaces and ' special characters.
        /// </summary>
        private static string NormalizeJsonDataString(string str)
        {
            // When no single quote is present, IndexOf gives -1, so idx is 0 and the whole string
            // is kept.
            int idx = str.IndexOf(FW_DELIMITER) + 1;
            return str.Substring(idx).Trim(new[] { FW_DELIMITER, ' ' });
        }

        /// <summary>
        /// Checks if the string is the header definition.
        /// </summary>
        private static bool CheckIsHeader(string data)
        {
            return data.StartsWith("@");
        }

        /// <summary>
        /// Cuts off the "@VolumeName,ObjectName,ObjectType,Uid, infos from the FW data tag.
        /// </summary>
        /// <param name="headerItem">Header String (e.g. {@VolumeName,ObjectName,ObjectType,Uid,'{"...")</param>
        /// <returns>Substring beginning with with '{". (e.g '{"...")</returns>
        public string CutOffHeaderInfo(string headerItem)
        {
            // Searches from index 2, skipping the "@" and at least one character. When no quote is
            // found, -1 + 1 returns the whole header.
            int firstDelimiter = headerItem.IndexOf(FW_DELIMITER, 2);
            return headerItem.Substring(firstDelimiter + 1);
        }
    }
}
