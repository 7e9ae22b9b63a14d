/*
 * Reads and writes comma-separated text files of strings, numbers and headers. Reading splits each
 * line on commas into rows, transposes rows into columns, or returns one chosen line, optionally
 * parsed as doubles. Most methods report success as a bool and put failure text in an out string
 * instead of throwing. Line exports join each row, after an optional header line, and write them
 * through WriteListToCSVFile. Column exports transpose arrays into columns and either overwrite
 * the file or widen its existing lines, working from a backup copy. Numeric overloads first
 * convert values to invariant-culture strings and then reuse the string overloads.
 */
namespace Agilent.JALTERIX.Utilities.Csv
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class CSVHandling
    {
        /// <summary>
        /// Returns false with a message naming the path when no file exists there; the import
        /// methods call this first, so a missing file gives this message rather than an exception
        /// text.
        /// </summary>
        public static bool ExistDefinedFile(string path, out string errorMessage)
        {
            errorMessage = "";
            if (!File.Exists(path))
            {
                errorMessage = "File Handler: '" + path + "' does not exist.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// An existing directory counts as success and is left alone; any exception from creating
        /// it is swallowed and turned into a false result with a message.
        /// </summary>
        public static bool CreatePathIfNotExist(string path, out string errorMessage)
        {
            errorMessage = "";
            if (!Directory.Exists(path))
            {
                try { Directory.CreateDirectory(path); }
                catch
                {
                    errorMessage = "File Handler: '" + path + "': creation failed";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps the array overload and copies each row into a List; rows read before a failure are
        /// still returned alongside the false result.
        /// </summary>
        public static bool ImportValuesFromCSVLines(string path, out List<List<string>> data, out string errorMessage)
        {
            List<string[]> list = new List<string[]>();
            data = new List<List<string>>();
            bool result = ImportValuesFromCSVLines(path, out list, out errorMessage);
            foreach (var item in list)
            {
                data.Add(new List<string>(item));
            }
            return result;
        }

        /// <summary>
        /// Reads every line to the end of the file, empty lines included, and splits each one on
        /// every comma with no quote handling, so the line ",x" yields two fields, the first one
        /// empty.
        /// </summary>
        public static bool ImportValuesFromCSVLines(string path, out List<string[]> valueLines, out string errorMessage)
        {
            bool result = true;
            errorMessage = "";
            valueLines = new List<string[]>();

            if (false == ExistDefinedFile(path, out errorMessage)) return false;

            StreamReader fileStream = null;

            try
            {	// Open your file
                fileStream = new StreamReader(path);
                bool endOfFile = false;
                while (!endOfFile)
                {
                    // Read file
                    string line = fileStream.ReadLine();
                    if (line == null)
                        endOfFile = true;
                    else
                    {
                        valueLines.Add(line.Split(','));
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                return false;
            }

            fileStream.Close();
            fileStream.Dispose();
            fileStream = null;
            return result;
        }

        public static bool ImportValuesFromCSVLines(string path, int lineNumber, out string line, out string errorMessage)
        {
            return ImportValuesFromCSVLines(path, lineNumber, System.Text.Encoding.UTF8, out line, out errorMessage);
        }

        public static bool ImportValuesFromCSVLines(string path, int lineNumber, System.Text.Encoding encoding, out string line, out string errorMessage)
        {
            bool result = true;
            errorMessage = "";
            line = "";

            if (false == ExistDefinedFile(path, out errorMessage)) return false;

            StreamReader fileStream = null;

            try
            {	// Open your file
                fileStream = new StreamReader(path, encoding);
                for (int i = 0; i < lineNumber; i++)
                {
                    // Read file
                    line = fileStream.ReadLine();
                    if (String.IsNullOrEmpty(line))
                    {
                        errorMessage = "File Handler: '" + path + "' line=" + (i+1).ToString() + " does not exist.";
                        result = false;
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                return false;
            }

            fileStream.Close();
            fileStream.Dispose();
            fileStream = null;
            return result;
        }

        public static bool ImportValuesFromCSVLines(string path, out string line, out string errorMessage)
        {
            return ImportValuesFromCSVLines(path, System.Text.Encoding.UTF8, out line, out errorMessage);
        }

        public static bool ImportValuesFromCSVLines(string path, System.Text.Encoding encoding, out string line, out string errorMessage)
        {
            return ImportValuesFromCSVLines(path, 1, encoding, out line, out errorMessage);
        }

        /// <summary>
        /// Parses each field with the invariant culture and NumberStyles.Number, which allows a
        /// sign, surrounding spaces and a '.' decimal point but no exponent: "1.5, -2" gives {1.5,
        /// -2}, while "1e3" or an empty field fails, and the message names the 1-based column.
        /// </summary>
        public static bool ImportValuesFromCSVLines(string path, int lineNumber, out double[] data, out string errorMessage)
        {
            data = null;

            string valueLine;
            if (false == ImportValuesFromCSVLines(path, lineNumber, out valueLine, out errorMessage))
                return false;

            string[] valueLineItems = valueLine.Split(',');
            data = new double[valueLineItems.Length];
            for (int column = 0; column < valueLineItems.Length; column++)
            {
                if (false == double.TryParse(valueLineItems[column], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out data[column]))
                {
                    errorMessage = "File Handler: '" + path + "': " + (column+1).ToString() + ".Value in line=" + lineNumber.ToString() + " is no double.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Parses the first line of the file.
        /// </summary>
        public static bool ImportValuesFromCSVLines(string path, out double[] data, out string errorMessage)
        {
            data = null;

            return ImportValuesFromCSVLines(path, 1, out data, out errorMessage);
        }

        /// <summary>
        /// Reads rows until the first empty line or the end of the file, pads short rows with empty
        /// strings up to the widest row, then transposes them: rows "a,b" and "c" become the
        /// columns {a, c} and {b, ""}. A missing file returns false with an empty errorString.
        /// </summary>
        public static bool ImportValuesFromCSVColumns(string filename, out List<List<string>> csvColumns, out string errorString)
        {
            csvColumns = new List<List<string>>();
            errorString = string.Empty;
            if (!File.Exists(filename))
            {
                return false;
            }
            List<List<string>> csvLines = new List<List<string>>();
            int numMaxColumns = 0;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                StreamReader sr = new StreamReader(fs);
                string line = sr.ReadLine();
                while (!string.IsNullOrEmpty(line))
                {
                    List<string> items = new List<string>(line.Split(','));
                    csvLines.Add(items);
                    if (items.Count > numMaxColumns)
                    {
                        numMaxColumns = items.Count;
                    }
                    line = sr.ReadLine();
                }
            }
            foreach (var item in csvLines)
            {
                for (int i = item.Count; i < numMaxColumns; i++)
                {
                    item.Add(string.Empty);
                }
            }
            for (int colum = 0; colum < numMaxColumns; colum++)
            {
                csvColumns.Add(new List<string>());
                for (int line = 0; line < csvLines.Count; line++)
                {
                    csvColumns[colum].Add(csvLines[line][colum]);
                }
            }
            return true;
        }

        /// <summary>
        /// Counts lines up to the first empty line, not including it, so a blank line in the middle
        /// stops the count.
        /// </summary>
        public static bool GetNumberOfLinesInCVSFile(string path, out int lineNum, out string errorMessage)
        {
            bool result = true;
            errorMessage = "";
            lineNum = 0;

            if (false == ExistDefinedFile(path, out errorMessage)) return false;

            StreamReader fileStream = null;

            try
            {	// Open your file
                fileStream = new StreamReader(path);
                bool endOfFile = false;
                while (!endOfFile)
                {
                    // Read file
                    string line = fileStream.ReadLine();
                    if (string.IsNullOrEmpty(line)) endOfFile = true;
                    else
                    {
                        lineNum++;
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
                return false;
            }

            fileStream.Close();
            fileStream.Dispose();
            fileStream = null;
            return result;
        }

        /// <summary>
        /// Same check-and-create as CreatePathIfNotExist; it differs only in the message wording
        /// and in setting errorMessage after the check.
        /// </summary>
        public static bool CreateDirectory(string path, out string errorMessage)
        {
            if (!Directory.Exists(path))
            {
                try { Directory.CreateDirectory(path); }
                catch
                {
                    errorMessage = "File Handler: '" + path + "': create directory failed";
                    return false;
                }
            }
            errorMessage = "";
            return true;
        }

        #region ExportCSV
        /// <summary>
        /// Each header array pairs with one data array; the numbers become invariant-culture
        /// strings and the string overload does the rest.
        /// </summary>
        public static bool ExportValuesToCSVColumns(string fileName, List<string[]> headerList, List<int[]> dataList, bool append, out string errorMessage)
        {
            return ExportValuesToCSVColumns(fileName, headerList, ConvertList(dataList), append, out errorMessage);
        }

        /// <summary>
        /// Wraps a single header and data column into one-element lists.
        /// </summary>
        public static bool ExportValuesToCSVColumns(string fileName, string[] header, int[] data, bool append, out string errorMessage)
        {
            List<string[]> headerList = new List<string[]>();
            headerList.Add(header);
            List<int[]> dataList = new List<int[]>();
            dataList.Add(data);
            return ExportValuesToCSVColumns(fileName, headerList, dataList, append, out errorMessage);
        }

        public static bool ExportValuesToCSVColumns(string fileName, List<string[]> headerList, List<double[]> dataList, bool append, out string errorMessage)
        {
            return ExportValuesToCSVColumns(fileName, headerList, ConvertList(dataList), append, out errorMessage);
        }

        public static bool ExportValuesToCSVColumns(string fileName, string[] header, double[] data, bool append, out string errorMessage)
        {
            List<string[]> headerList = new List<string[]>();
            headerList.Add(header);
            List<double[]> dataList = new List<double[]>();
            dataList.Add(data);
            return ExportValuesToCSVColumns(fileName, headerList, dataList, append, out errorMessage);
        }

        /// <summary>
        /// Each header array is put in front of its data array to form one column, so the header
        /// {"Time"} with data {"1","2"} becomes the column Time, 1, 2.
        /// </summary>
        public static bool ExportValuesToCSVColumns(string fileName, List<string[]> headerList, List<string[]> dataList, bool append, out string errorMessage)
        {
            //header und dataliste sollten die gleiche Anzahl an elementen haben.
            if (headerList.Count != dataList.Count)
            {
                errorMessage = "Different length of header and data list";
                return false;
            }
            List<string[]> completeList = new List<string[]>();
             //header und daten mergen
            for (int i = 0; i < headerList.Count; i++)
            {
                List<string> readList = new List<string>();
                foreach (var header in headerList[i])
                {
                    readList.Add(header);
                }
                foreach (var data in dataList[i])
                {
                    readList.Add(data);
                }
                completeList.Add(readList.ToArray());
            }
            return ExportValuesToCSVColumns(fileName, completeList, append, out errorMessage);
        }

        public static bool ExportValuesToCSVColumns(string fileName, string[] header, string[] data, bool append, out string errorMessage)
        {
            List<string[]> headerList = new List<string[]>();
            headerList.Add(header);
            List<string[]> dataList = new List<string[]>();
            dataList.Add(data);
            return ExportValuesToCSVColumns(fileName, headerList, dataList, append, out errorMessage);
        }

        /// <summary>
        /// Treats each array as one column and builds row k from the k-th element of every array,
        /// joined by commas, leaving an empty cell where an array is shorter: {"h","1","2"} and
        /// {"g","3"} give "h,g", "1,3" and "2,". The number of rows is the length of the longest
        /// array.
        /// </summary>
        public static bool ExportValuesToCSVColumns(string fileName, List<string[]> dataList, bool append, out string errorMessage)
        {
            int maxLength = 0;
            List<string> fileOutput = new List<string>();
            foreach (var line in dataList)
            {
                if (line.Length > maxLength)
                    maxLength = line.Length;
            }

            for (int linePos = 0; linePos < maxLength; linePos++)
            {
                string outLine = string.Empty;
                foreach (var line in dataList)
                {
                    if (line.Length <= linePos)
                    {
                        outLine += ",";
                    }
                    else
                    {
                        outLine += line[linePos] + ",";
                    }
                }
                outLine = outLine.Remove(outLine.Length - 1); //letztes Komma herausnehmen
                fileOutput.Add(outLine);
            }
            return CSVHandling.ExportValuesToCSVColumns(fileName, fileOutput.ToArray(), append, out errorMessage);
        }

        /// <summary>
        /// Adds ".csv" when the name has no extension, copies any existing file to
        /// "&lt;name&gt;_Back&lt;ext&gt;" beside it, then rewrites the target. Without append, or
        /// without that copy, the lines are written unchanged. With append, each new line is
        /// attached to the right of the matching old line, read from the copy. The copy is deleted
        /// only after success, so a failed write leaves it in place.
        /// </summary>
        public static bool ExportValuesToCSVColumns(string fileName, string[] data, bool append, out string errorMessage)
        {
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                fileName += ".csv";
            }

            //sollen die daten an vorhandene daten angefügt werden? Sicherheitskopie, falls das ganze schief geht.
            string fileReadBackupName = string.Empty;
            StreamReader fileStreamRead;
            StreamWriter fileStreamWrite;

            //kopiere die zu öffnende Datei, falls vorhanden
            try
            {
                fileReadBackupName = Path.GetFileNameWithoutExtension(fileName) + "_Back" + Path.GetExtension(fileName);
                fileReadBackupName = Path.Combine(Path.GetDirectoryName(fileName), fileReadBackupName);
                if (File.Exists(fileName))
                {
                    File.Copy(fileName, fileReadBackupName, true);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToString();
                return false;
            }

            fileStreamRead = null;
            fileStreamWrite = null;

            try
            {
                // Opening with append set to false truncates the target, which is why the old
                // content has to be read back from the copy and not from the file.
                fileStreamWrite = new StreamWriter(fileName, false);
                if (!File.Exists(fileReadBackupName) || !append)
                {   //die Daten unverändert rausschreiben
                    foreach (var item in data)
                    {
                        fileStreamWrite.WriteLine(item.ToString());
                    }
                    fileStreamWrite.Close();
                }
                else
                {
                    fileStreamRead = new StreamReader(fileReadBackupName);
                    string line = fileStreamRead.ReadLine();
                    int itemCount = 0;
                    // itemCount is the number of fields in the first old line; it pads rows where
                    // the old file has run out, keeping the new values in their own column.
                    if (!string.IsNullOrEmpty(line))
                        itemCount = line.Split(',').Length;

                    // Old lines "a,b" and "c,d" with the new lines "1", "2" and "3" give "a,b,1",
                    // "c,d,2" and ",,3".
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (string.IsNullOrEmpty(line))
                        {   //die unrelevanten Daten aus der vorhandenen CSV-Datei werden mit Kommas aufgefüllt.
                            string addItems = string.Empty;
                            for (int x = 0; x < itemCount; x++)
                            {
                                addItems += ",";
                            }
                            fileStreamWrite.WriteLine(addItems + data[i].ToString());
                        }
                        else
                        {
                            fileStreamWrite.WriteLine(line + "," + data[i].ToString());
                        }
                        line = fileStreamRead.ReadLine(); // Nächste Zeile einlesen
                    }

                    // Old lines beyond the new data get one comma per field of data[0], so with
                    // data {"x,y"} an old line "e,f" past the new data becomes "e,f,,".
                    while (line != null)
                    {
                        string addValue = string.Empty;
                        string[] values = data[0].Split(',');
                        for (int i = 0; i < values.Length; i++)
                        {
                            addValue += ",";
                        }
                        line += addValue;
                        fileStreamWrite.WriteLine(line);
                        line = fileStreamRead.ReadLine();
                    }
                    fileStreamWrite.Close();
                }
            }
            catch (Exception ex)
            {
                if (fileStreamRead != null)
                    fileStreamRead.Close();
                if (fileStreamWrite != null)
                {
                    // Closing flushes again and can fail the same way; the failure is already reported.
                    try
                    {
                        fileStreamWrite.Close();
                    }
                    catch (IOException)
                    {
                    }
                }
                errorMessage = ex.ToString();
                return false;
            }

            fileStreamWrite.Close();
            if (fileStreamRead != null)
            {
                fileStreamRead.Close();
                fileStreamRead.Dispose();
            }

            if (File.Exists(fileReadBackupName))
            {
                // File Löschen
                File.Delete(fileReadBackupName);
            }

            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Returns the actual time in format: yyyy-MM-dd-HH-mm-ss
        /// </summary>
        public static string GetTimeStamp()
        {
            // Uses local time with fixed-width fields, largest unit first, so the stamps sort as
            // text in time order and contain only digits and hyphens.
            return string.Format(DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
        }
        #endregion ExportCSV
        /// <summary>
        /// Formats with the invariant culture so a double always uses '.' as its decimal point;
        /// under a culture with a decimal comma, 1.5 would become "1,5" and split into two fields.
        /// </summary>
        private static List<string[]> ConvertList(List<double[]> dataList)
        {
            List<string[]> returnList = new List<string[]>();
            foreach (double[] item in dataList)
            {
                List<string> temp = new List<string>();
                foreach (double valueSingle in item)
                {
                    temp.Add(valueSingle.ToString(CultureInfo.InvariantCulture));
                }
                returnList.Add(temp.ToArray());
            }
            return returnList;
        }

        /// <summary>
        /// Same conversion for integers, independent of the current culture.
        /// </summary>
        private static List<string[]> ConvertList(List<int[]> dataList)
        {
            List<string[]> returnList = new List<string[]>();
            foreach (int[] item in dataList)
            {
                List<string> temp = new List<string>();
                foreach (int valueSingle in item)
                {
                    temp.Add(valueSingle.ToString(CultureInfo.InvariantCulture));
                }
                returnList.Add(temp.ToArray());
            }
            return returnList;
        }

        public static bool ExportValuesToCSVLines(string fileName, string[] header, List<int[]> dataList, bool append, out string errorMessage)
        {
            return ExportValuesToCSVLines(fileName, header, ConvertList(dataList), append, out errorMessage);
        }

        public static bool ExportValuesToCSVLines(string fileName, string[] header, List<double[]> dataList, bool append, out string errorMessage)
        {
            return ExportValuesToCSVLines(fileName, header, ConvertList(dataList), append, out errorMessage);
        }

        public static bool ExportValuesToCSVLines(string fileName, string[] header, List<string[]> valueLines, bool append, out string errorMessage)
        {
            return ExportValuesToCSVLines(fileName, header, valueLines, append, Encoding.UTF8, out errorMessage);
        }

        /// <summary>
        /// Builds the header line, if any, and one comma-joined line per row in memory, then writes
        /// them all in one pass with the given encoding; fileName is passed by ref so that a ".csv"
        /// added by the check is also used for the write.
        /// </summary>
        public static bool ExportValuesToCSVLines(string fileName, string[] header, List<string[]> valueLines, bool append, Encoding encoding, out string errorMessage)
        {
            List<string> itemList;
            if (!CheckFilenameAndAddHeader(out itemList, ref fileName, header, append, out errorMessage))
            {
                return false;
            }

            foreach (var row in valueLines)
            {
                string line = string.Empty;
                foreach (var value in row)
                {
                    line += value + ",";
                }
                line = line.Remove(line.Length - 1); //letztes Komma herausnehmen
                itemList.Add(line);
            }
            WriteListToCSVFile(itemList, fileName, append, encoding);
            return true;
        }

        /// <summary>
        /// Adds ".csv" to a name without an extension, creates the file if it is absent, and puts
        /// the header line into itemList only when not appending. A file that did not exist gets
        /// the header even if append was requested, while an existing file with append set gets
        /// none, so headers are not repeated.
        /// </summary>
        private static bool CheckFilenameAndAddHeader(out List<string> itemList, ref string fileName, string[] header, bool append, out string errorMessage)
        {
            errorMessage = string.Empty;
            itemList = new List<string>();
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                fileName += ".csv";
            }

            if (!File.Exists(fileName))
            {
                try
                {
                    // Open your file
                    FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    fs.Close();
                }
                catch
                {
                    errorMessage = string.Format(CultureInfo.InvariantCulture, "Could not create file '{0}'", fileName);
                    return false;
                }
                append = false; //alles überscheiben
            }

            if (false == append && header != null)
            {
                string head = string.Empty;
                foreach (var value in header)
                {
                    head += value + ",";
                }
                head = head.Remove(head.Length - 1); //letztes Komma herausnehmen
                itemList.Add(head);
            }
            return true;
        }

        public static void WriteListToCSVFile(List<string> itemList, string fileName, bool append)
        {
            WriteListToCSVFile(itemList, fileName, append, Encoding.UTF8);
        }

        /// <summary>
        /// With append set, the lines are added at the end of an existing file; otherwise its
        /// content is replaced. Exceptions from opening or writing reach the caller, unlike in the
        /// bool-returning methods.
        /// </summary>
        public static void WriteListToCSVFile(List<string> itemList, string fileName, bool append, Encoding encoding)
        {
            // Open your file
            StreamWriter fileStream = new StreamWriter(fileName, append, encoding);
            foreach (string item in itemList)
            {
                fileStream.WriteLine(item);
            }
            fileStream.Close();
        }
    }
}
