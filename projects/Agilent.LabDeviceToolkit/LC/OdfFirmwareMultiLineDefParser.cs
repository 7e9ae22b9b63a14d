/*
 * Turns the lines of a firmware ODF list reply into one JSON object string per package, and splits
 * long strings into quoted chunks for sending. Parse walks the lines once. A line containing the
 * jsondata marker is cleaned and queued as body text. Any other line is a package header: it first
 * flushes the previous header and its queued bodies through ConcatOdfPackageData, then becomes the
 * current header via CreateOdfPackageHeader. Format is independent of Parse and depends only on
 * MultiLineMaxLength, which must be set to a positive value before it is called.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.LabDeviceToolkit.LC
{
    internal class OdfFirmwareMultiLineDefParser
    {
        private const string JSON_DATA_ID = "jsondata,";
        private const char FW_DELIMITER = '\'';
        private const char JSON_DELIM = '"';

        public IEnumerable<string> Parse(IEnumerable<string> multilineOdfData)
        {
            List<string> parsedData = new List<string>();
            List<string> data = new List<string>();
            bool foundParsedOdfPackage = false;

            string item;
            string odfPackageHeader = string.Empty;

            foreach (string entry in multilineOdfData)
            {
                item = NormalizeDataString(entry);

                bool isJsonDataHead = item.Contains(JSON_DATA_ID);
                if (isJsonDataHead)
                {
                    item = NormalizeJsonDataString(item);
                    data.Add(item);
                    foundParsedOdfPackage = false;
                }
                else
                {
#pragma warning disable
                    // Body lines met before the first header are not flushed here; they stay in
                    // data and end up in the first header's package. From the second header on,
                    // the previous package is emitted, e.g. lines H1, B1, H2, B2 give {H1,B1} here
                    // and {H2,B2} after the loop.
                    if (odfPackageHeader != string.Empty | foundParsedOdfPackage)
#pragma warning restore
                    {
                        var foundOdfPackageData = ConcatOdfPackageData(odfPackageHeader, data);
                        parsedData.Add(foundOdfPackageData);
                        data.Clear();
                    }

                    odfPackageHeader = CreateOdfPackageHeader(item);
                    foundParsedOdfPackage = true;
                }
            }

            // Emits the last package. A header with no body lines still yields {header}, and no
            // input lines at all give an empty result.
            if ((data.Count > 0) | foundParsedOdfPackage)
            {
                item = ConcatOdfPackageData(odfPackageHeader, data);
                parsedData.Add(item);
            }

            return parsedData;
        }

        /// <param name="header">
        /// Example: @VolumeName, ObjectName, ObjectType, InternalUid, ('HiPp_Jetstream')
        /// or: @db, hipp_jetstream, method, 0, ('HiPp_Jetstream')
        /// </param>
        private static string CreateOdfPackageHeader(string header)
        {
            // With the parameter's example "@db, hipp_jetstream, method, 0, ('HiPp_Jetstream')"
            // this gives volumeName "@DB", objectName "hipp_jetstream", objectType "METHOD",
            // internalUid "0" and crc "('HIPP_JETSTREAM')". Missing fields become empty strings,
            // and empty entries from doubled commas are dropped, which shifts later fields left.
            string[] items = header.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder sb = new StringBuilder();

            //("@volumeName":"default")
            string volumeName = items.Length > 0 ? items[0].Trim().ToUpperInvariant() : string.Empty;

            //("objectType":"method")
            string objectType = items.Length > 2 ? items[2].Trim().ToUpperInvariant() : string.Empty;
            string internalUid = items.Length > 3 ? items[3].Trim().ToUpperInvariant() : string.Empty;
            string crc = items.Length > 4 ? items[4].Trim().ToUpperInvariant() : string.Empty;
            string objectName = items.Length > 1 ? items[1].Trim() : string.Empty;

            sb.AppendFormat("{1}volumeName{1}:{1}{0}{1},", volumeName, JSON_DELIM);
            sb.AppendFormat("{1}objectName{1}:{1}{0}{1},", objectName, JSON_DELIM);
            sb.AppendFormat("{1}objectType{1}:{1}{0}{1},", objectType, JSON_DELIM);
            sb.AppendFormat("{1}internalUid{1}:{1}{0}{1},", internalUid, JSON_DELIM);
            sb.AppendFormat("{1}crc{1}:{1}{0}{1}", crc, JSON_DELIM);

            return sb.ToString();
        }

        private static string ConcatOdfPackageData(string headerItem, IEnumerable<string> data)
        {
            var dataBuiler = new StringBuilder();
            var resultBuilder = new StringBuilder();

            foreach (var item in data)
            {
                dataBuiler.Append(item);
            }

            resultBuilder.Append("{");
            resultBuilder.Append(headerItem);

            // Drops the body's leading '{' and its last character, the closing brace of the body
            // object, so body members join the header members in one object: header h with body
            // {"a":1} gives {h,"a":1}.
            if (dataBuiler.Length > 0)
            {
                resultBuilder.Append(",");

                if (dataBuiler[0] == '{')
                    dataBuiler.Remove(0, 1);

                dataBuiler.Remove(dataBuiler.Length - 1, 1);

                resultBuilder.Append(dataBuiler);
            }

            resultBuilder.Append("}");

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Cuts the text into pieces of at most MultiLineMaxLength characters, each wrapped in
        /// single quotes, e.g. "abcdefg" with length 3 gives 'abc', 'def' and 'g'; empty input
        /// gives an empty list.
        /// </summary>
        public IEnumerable<string> Format(string nonMultiLineData)
        {
            int i = 0;
            List<string> result = new List<string>();
            while (i < nonMultiLineData.Length)
            {
                int dataRemaining = (nonMultiLineData.Length - i);
                int maxLength = dataRemaining > MultiLineMaxLength ? MultiLineMaxLength : dataRemaining;
                result.Add(string.Format("{0}{1}{0}", FW_DELIMITER, nonMultiLineData.Substring(i, maxLength)));
                i += maxLength;
            }

            return result;
        }

        public int MultiLineMaxLength { get; set; }

        private static string NormalizeDataString(string str)
        {
            return str.Trim(new[] { ' ' });
        }

        /// <summary>
        /// Removes every occurrence of the marker, then surrounding double quotes and spaces, e.g.
        /// jsondata, "{"a":1}" becomes {"a":1}.
        /// </summary>
        private static string NormalizeJsonDataString(string str)
        {
            str = str.Replace(JSON_DATA_ID, string.Empty).Trim();
            str = str.Trim(new[] { JSON_DELIM });
            str = str.Trim(new[] { ' ' });
            return str;
        }
    }
}
