using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Agilent.LabDeviceToolkit.Data
{
    /// <summary>
    /// Helper class for the building and parsing CSV file rows.
    /// </summary>
    public static class CsvRowFormatter
    {
        /// <summary>
        /// Parses a regular series of characters within a CSV file delimited by a comma
        /// into an array of columns.
        /// </summary>
        /// <param name="data">File row to split up.</param>
        /// <returns>Array of columns; empty when the data is null or empty.</returns>
        public static string[] Parse(string data)
        {
            if(String.IsNullOrEmpty(data))
            {
                return new string[] {};
            }

            // The row is first split at every comma, and quoted fields are then joined again. For
            // example, a,"b,c",d splits into a | "b | c" | d and is rebuilt as a | b,c | d.
            string[] segments = data.Split(',');
            List<string> output = new List<string>();
            string quote = '"'.ToString();

            for(int i = 0; i < segments.Length; i++)
            {
                if (segments[i].StartsWith(quote))
                {
                    StringBuilder value = new StringBuilder();
                    value.Append(segments[i].Substring(1));

                    int index = -1;
                    int lastIndex = 0;

                    do
                    {
                        // A doubled quote stands for one literal quote and is reduced to a single
                        // quote. A lone quote closes the field, and the scan goes on from the next
                        // character.
                        index = value.ToString().IndexOf('"', lastIndex);

                        if (index >= 0)
                        {
                            // A doubled quote is kept as one quote, and the loop goes on looking
                            // for the closing quote.
                            if (index < value.Length - 1 && value[index + 1] == '"')
                            {
                                value.Remove(index, 1);
                                lastIndex = index + 1;
                                index = -1;
                            }
                            else
                            {
                                // This removes the closing quote and leaves the loop. Any text
                                // after the closing quote stays in the value.
                                value.Remove(index, 1);
                            }
                        }
                        else
                        {
                            value.Append(',');
                            // The comma removed by Split is added back before the next segment is
                            // appended. A quoted field with no closing quote runs past the last
                            // segment and throws IndexOutOfRangeException.
                            value.Append(segments[++i]);
                        }
                    } while (index < 0);

                    output.Add(value.ToString());
                }
                else
                {
                    output.Add(segments[i]);
                }
            }

            return output.ToArray();
        }

        /// <summary>
        /// Builds a string data using proper CSV format.
        /// </summary>
        /// <param name="columnData">Column data to use within the CSV file row.</param>
        /// <returns>CSV file row; null when the columnData is null.</returns>
        public static string Build(params string[] columnData)
        {
            if(columnData == null)
            {
                return null;
            }

            StringBuilder rowBuilder = new StringBuilder();
            bool isFirst = true;

            foreach(string column in columnData)
            {
                // A separator is written before every field but the first, so an empty first
                // field still keeps its column. A null element throws NullReferenceException.
                if(!isFirst)
                {
                    rowBuilder.Append(',');
                }
                isFirst = false;

                // A field is quoted only if it holds a quote or a comma, and quotes inside it are
                // doubled. For example, say "hi" becomes "say ""hi""".
                bool hasEscapeChar = column.IndexOf('"') >= 0;
                bool hasSeperator = column.IndexOf (',') >= 0;

                if (hasEscapeChar || hasSeperator)
                {
                    rowBuilder.Append('"');
                }

                if (!hasEscapeChar)
                {
                    rowBuilder.Append (column);
                }
                else
                {
                    rowBuilder.Append (column.Replace("\"", "\"\""));
                }

                if (hasEscapeChar || hasSeperator)
                {
                    rowBuilder.Append('"');
                }
            }

            return rowBuilder.ToString();
        }
    }
}
