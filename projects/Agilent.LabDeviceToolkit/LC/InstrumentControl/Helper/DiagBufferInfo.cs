/*
 * Formats one diagnostic or list buffer read from an LC module as text for a report file. ToString
 * picks a long block (header, one line per record, trailer) when a diag or list record is present,
 * or else a single short line. Record lines can have chosen comma-separated columns expanded from
 * epoch seconds to readable times. For error buffers the instrument is asked for an English event
 * description. The properties are set by the caller before ToString; Module is needed for the
 * short line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    /// <summary>
    /// Wraps an action so that disposing the returned object, for example at the end of a using
    /// block, runs it.
    /// </summary>
    internal class CallBackDisposable : IDisposable
    {
        private readonly Action action;
        public static IDisposable Create(Action action) => new CallBackDisposable(action);
        private CallBackDisposable(Action action)
        {
            this.action = action;
        }
        public void Dispose() => this.action.Invoke();
    }

    public class DiagBufferInfo
    {
        private const string cstrFileTextHeader = "===============================================================================";
        private const string cstrFileTextCRLF = "\r\n";
        private const string cstrFileTextEmptyBuffer = "no entries available";
        private const string cstrFileTextModule = "Module:             ";
        private const string cstrFileTextFWRev = "FW Rev: ";
        private const string cstrFileTextDiagBuffer = "Diagnostic Buffer:  ";
        private const string cstrFileTextListBuffer = "Listing:            ";
        private const string cstrFileTextMaxEntries = "Maximum Entries:    ";
        private const string cstrFileTextNoInfo = "NoInfo";
        private const string cstrFileTextAddInfo = "Additional Info:    ";
        private const string cstrFileTextTimestamp = "Time of last Entry: ";

        public DiagBufferInfo()
        {
            this.NameShort = "";
            this.NameLong = "";
            // A value of -1 leaves the "Maximum Entries" line out of the header.
            this.MaxLines = -1;
            this.IsOptionalList = false;

            this.Module = null;
            this.Instrument = null;
            this.DiagData = null;
            this.DateTimeColumns = null;
            this.ListData = null;
        }

        public string NameShort { get; set; }
        public string NameLong { get; set; }
        public int MaxLines { get; set; }
        public bool IsOptionalList { get; set; }

        public IO.LC1100Module Module { get; set; }
        public ICL_Instrument Instrument { get; set; }

        public IO.LCDiagDataRecord DiagData { get; set; }
        public List<Int32> DateTimeColumns { get; set; }
        public IO.LCListDataRecord ListData { get; set; }

        public bool DiagDataAvailable { get { return this.DiagData != null; } }
        public bool ListDataAvailable { get { return this.ListData != null; } }

        /// <summary>
        /// Diag data wins when both records are set, and list data is then ignored. The short form,
        /// used when neither record is set, reads Module without a null check, so Module must be
        /// assigned.
        /// </summary>
        public override string ToString()
        {
            bool bIsLongFormat = this.DiagDataAvailable || this.ListDataAvailable;
            StringBuilder sb = this.GetDiagBufferInfoHeader(bIsLongFormat);
            bool bHasDiagDataLines = false;

            if (bIsLongFormat)
            {
                if (this.DiagDataAvailable)
                {
                    foreach (string strDiagLine in this.DiagData.Values)
                    {
                        sb.Append(this.ConvertLine(strDiagLine));
                        sb.Append(cstrFileTextCRLF);
                        bHasDiagDataLines = true;
                    }
                }
                else if (this.ListDataAvailable)
                {
                    foreach (string strListLine in this.ListData.Values)
                    {
                        sb.Append(this.ConvertLine(strListLine));
                        sb.Append(cstrFileTextCRLF);
                        bHasDiagDataLines = true;
                    }
                }
            }

            // Each long block ends with blank lines so that several buffers can be concatenated
            // into one file; an empty buffer prints the placeholder text instead of records.
            if (bIsLongFormat)
            {
                if (bHasDiagDataLines)
                {
                    sb.Append(cstrFileTextCRLF); // empty line
                    sb.Append(cstrFileTextCRLF); // extra separator lines between entries
                }
                else
                {
                    sb.Append(cstrFileTextEmptyBuffer);
                    sb.Append(cstrFileTextCRLF);
                    sb.Append(cstrFileTextCRLF);
                    sb.Append(cstrFileTextCRLF);
                }
            }
            else
            {
                sb.Append(cstrFileTextCRLF);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Long form example: a rule line, "Diagnostic Buffer:  ERR - long name", a blank line,
        /// module and firmware line, optional max/info/timestamp lines, then a closing rule and a
        /// blank line.
        /// </summary>
        private StringBuilder GetDiagBufferInfoHeader(bool bLong)
        {
            StringBuilder sb = new StringBuilder();

            if (bLong)
            {
                sb.Append(cstrFileTextHeader);
                sb.Append(cstrFileTextCRLF);
                // The label depends only on DiagDataAvailable, so list data is labelled
                // "Listing:".
                sb.Append(this.DiagDataAvailable ? cstrFileTextDiagBuffer : cstrFileTextListBuffer);
                sb.Append(this.NameShort);

                if (this.NameLong.Length > 0)
                {
                    sb.Append(" - ");
                    sb.Append(this.NameLong);
                }

                sb.Append(cstrFileTextCRLF);
                sb.Append(cstrFileTextCRLF);

                if (this.Module != null)
                {
                    sb.Append(cstrFileTextModule);
                    sb.Append(this.Module.ModuleUniqueIdentifier);
                    sb.Append(" ");
                    sb.Append(cstrFileTextFWRev);
                    sb.Append(this.Module.ModuleFWRevision);
                    sb.Append(" ");
                    sb.Append(this.Module.ModuleFWRevisionBuild);
                }

                if (this.MaxLines > -1)
                {
                    sb.Append(cstrFileTextCRLF);
                    sb.Append(cstrFileTextMaxEntries);
                    sb.Append(this.MaxLines.ToString());
                }

                if (this.DiagDataAvailable)
                {
                    string strBufferInfo = this.DiagData.Info.Trim();
                    // The literal "NoInfo" counts as no information and is not printed.
                    if (strBufferInfo.Length > 0 && strBufferInfo != cstrFileTextNoInfo)
                    {
                        sb.Append(cstrFileTextCRLF);
                        sb.Append(cstrFileTextAddInfo);
                        sb.Append(strBufferInfo);
                    }

                    // Zero means no entry time is recorded; the value is treated as seconds since
                    // 1970.
                    if (this.DiagData.TimeOfLastEntry > 0)
                    {
                        sb.Append(cstrFileTextCRLF);
                        sb.Append(cstrFileTextTimestamp);
                        sb.Append(this.ConvertTimeString(this.DiagData.TimeOfLastEntry.ToString()));
                    }
                }

                sb.Append(cstrFileTextCRLF);
                sb.Append(cstrFileTextHeader);
                sb.Append(cstrFileTextCRLF);
                sb.Append(cstrFileTextCRLF);
            }
            else
            {
                sb.Append(this.Module.ModuleUniqueIdentifier);
                sb.Append(": ");
                sb.Append(this.NameShort);

                if (this.NameLong.Length > 0)
                {
                    sb.Append(" - ");
                    sb.Append(this.NameLong);
                }
            }

            return sb;
        }

        /// <summary>
        /// A string that fails to parse as int leaves 0, which gives "1970-01-01 00:00:00".
        /// Example: "86400" gives "1970-01-02 00:00:00". No time zone conversion is done.
        /// </summary>
        private string ConvertTimeString(string strSecondsSince1970)
        {
            int nSecondsSince1970;
            int.TryParse(strSecondsSince1970, out nSecondsSince1970);

            DateTime dtim = new DateTime(1970, 1, 1);
            dtim = dtim.AddSeconds(nSecondsSince1970);

            return dtim.ToString("yyyy") + "-"
                + dtim.ToString("MM") + "-"
                + dtim.ToString("dd") + " "
                + dtim.ToString("HH") + ":"
                + dtim.ToString("mm") + ":"
                + dtim.ToString("ss");
        }

        /// <summary>
        /// Without DateTimeColumns the line is returned unchanged, and the error lookup below is
        /// skipped too.
        /// </summary>
        private string ConvertLine(string strLine)
        {
            if (this.DateTimeColumns == null)
            {
                return strLine;
            }

            StringBuilder sb = new StringBuilder();
            string[] strParts = strLine.Split(',');

            for (int i = 0; i < strParts.Length; i++)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                string strPart = strParts[i];

                // Column numbers are 1-based. Example: with columns [2], "5,1700,abc" becomes
                // "5,1700 [1970-01-01 00:28:20],abc".
                if (this.DateTimeColumns.Contains(i + 1))
                {
                    sb.Append(strPart);
                    sb.Append(" [");
                    sb.Append(this.ConvertTimeString(strPart));
                    sb.Append("]");
                }
                else
                {
                    sb.Append(strPart);
                }
            }

            // Look up meanings for errors
            if (this.NameShort.Equals("ERR") || this.NameShort.Equals("ERR2"))
            {
                if (this.Instrument != null)
                {
                    // ERR and ERR2 lines pass the 2nd and 3rd fields as lookup keys, with "" for a
                    // missing field.
                    string strErrorText = this.Instrument.LookupDescriptionEnglish(IO.IxteVexDevDrv.LookupTypes.Events,
                        strParts.Length > 1 ? strParts[1] : "", strParts.Length > 2 ? strParts[2] : "");

                    if (!string.IsNullOrEmpty(strErrorText))
                    {
                        sb.Append(" ['");
                        sb.Append(strErrorText);
                        sb.Append("']");
                    }
                }
            }
            else if (this.NameShort.Equals("THERMOSTATERR"))
            {
                if (this.Instrument != null)
                {
                    // Thermostat errors use only the 2nd field, with "0" as the second key.
                    string strErrorText = this.Instrument.LookupDescriptionEnglish(IO.IxteVexDevDrv.LookupTypes.Events,
                        strParts.Length > 1 ? strParts[1] : "", "0");

                    if (!string.IsNullOrEmpty(strErrorText))
                    {
                        sb.Append(" ['");
                        sb.Append(strErrorText);
                        sb.Append("']");
                    }
                }
            }

            return sb.ToString();
        }
    }
}
