/*
 * Lists the diagnostic buffers and listings that each instrument module offers, fetches their
 * content on demand and formats it as text for a custom user control. DiagBuffers hooks the
 * automation events. On initialization it creates the UI and subscribes to protocol events; on
 * activation and on every protocol event it queries each module, rebuilds the buffer list and
 * hands it to the UI. Each entry is a DiagBufferInfo: UpdateDiagData fills its diagnostic or list
 * record and scans diagnostic rows for columns that look like timestamps, and ToString renders a
 * header plus converted lines. NumEditHelper separately binds a text box to a bounded, formatted
 * number with error-provider feedback.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    /// <summary>
    /// Binds one TextBox to a numeric value between mMin and mMax, shows it with mFormatStr and
    /// rejects out-of-range input during validation.
    /// </summary>
    class NumEditHelper
    {
        TextBox mTbx;
        ErrorProvider mErrProv;
        double mMax, mMin;
        double mValue;
        String mFormatStr;
        /// <summary>
        /// Assigning Value already writes the formatted text. The Validating handler attached here
        /// stays until RemoveNumEditHelper detaches it. A negative icon padding equal to the icon's
        /// width places the error icon over the text box's right edge instead of beside it.
        /// </summary>
        public NumEditHelper(TextBox tbx, ErrorProvider errProv, double value, double min, double max, String formatStr)
        {
            this.mErrProv = errProv;
            this.mTbx = tbx;
            this.mMax = max;
            this.mMin = min;
            this.mFormatStr = formatStr;
            this.Value = value;
            mTbx.Text = Value.ToString(mFormatStr);
            mTbx.Validating+=new System.ComponentModel.CancelEventHandler(Validating);
            mErrProv.SetIconPadding(mTbx, -mErrProv.Icon.Width);
        }
        /// <summary>
        /// Removal works even with a newly created delegate, because delegates for the same method
        /// on the same instance compare equal.
        /// </summary>
        public void RemoveNumEditHelper()
        {
            mTbx.Validating -= new System.ComponentModel.CancelEventHandler(Validating);
        }
        /// <summary>
        /// Clears any earlier error, then accepts text that parses as a double (current culture)
        /// and lies in the inclusive range, rewriting it in the display format. Anything else shows
        /// the allowed range and cancels, which keeps focus in the box. With range 0 to 100 and
        /// format "0.0", the input "150" shows "Allowed range: 0.0...100.0".
        /// </summary>
        void Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mErrProv.SetError(mTbx, "");
            double temp;
            if (Double.TryParse(mTbx.Text, out temp))
            {
                if (temp >= mMin && temp <= mMax)
                {
                    Value = temp;
                    mTbx.Text = Value.ToString(mFormatStr);
                    return;
                }
            }
            mErrProv.SetError(mTbx, String.Format("Allowed range: {0:" + mFormatStr+ "}...{1:" + mFormatStr + "}", mMin, mMax));
            e.Cancel = true;
        }

        /// <summary>
        /// The setter has no range check and always rewrites the text box, so values set in code
        /// appear immediately even outside mMin..mMax.
        /// </summary>
        public double Value 
        {
            get
            {
                return mValue;
            }
            set
            { 
                mValue = value;
                mTbx.Text = mValue.ToString(mFormatStr);
            }
        }
    }
    public class DiagBuffers : LCBase, ICustomUI
    {
        /// <summary>
        /// This stays null until the automation's Initializing event. The Activated and
        /// protocol-event handlers dereference it, so Initializing has to run first.
        /// </summary>
        private DiagBuffersUI mUI;

        //--------------------------------------------------------------------------------------------//
        // Constructor                                                                                //
        //--------------------------------------------------------------------------------------------//
        #region Contructor

        public DiagBuffers() :base()
        {
            mUI = null;
            Automation.Initializing += new EventHandler(Automation_Initializing);
            Automation.Activated += new EventHandler(Automation_Activated);
            IsTest = false; // never run this plug-in in a standard test sequence
        }
        void Automation_Initializing(object sender, EventArgs e)
        {
            // The protocol-event subscription is added only after mUI exists, so that handler
            // never sees a null UI.
            mUI = new DiagBuffersUI(this);
            mUI.Init();
            OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnProtocolEvent);
        }
        void Automation_Activated(object sender, EventArgs e)
        {
            mUI.UpdateUI(BuildBuffersList());
        }
        #endregion
        #region ICustomUI Members

        public UserControl CustomUI
        {
            get 
            {
                return mUI; 
            }
        }

        #endregion

        //--------------------------------------------------------------------------------------------//
        // Instrument events handling                                                                 //
        //--------------------------------------------------------------------------------------------//
        #region Instrument events handling

        void Instrument_OnProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            // Any protocol event triggers the same full rebuild as activation, including a round
            // of commands to every module.
            mUI.UpdateUI(BuildBuffersList());
        }

        #endregion
        /// <summary>
        /// Builds the list module by module. Modules with the DI unit add one non-optional entry
        /// per value of the LS record returned by DIAG:LIST "LS". Modules with the LI unit add the
        /// fixed listings HOME, SYS and TT; if they also have RAWD, they add LICENSES, COSY:* and
        /// one COSY:n per numbered entry. Rejected replies, or replies carrying another data type,
        /// add nothing.
        /// </summary>
        private List<DiagBufferInfo> BuildBuffersList()
        {
            List<DiagBufferInfo> Result = new List<DiagBufferInfo>();
            foreach (LC1100Module Module in Instrument.Modules)
            {
                if (Module.HasCU("DI"))
                {
                    LCReplyData reply = Instrument.SendCommand(Module, "DIAG:LIST \"LS\"");
                    if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCDiagData)
                    {
                        LCDiagData diags = (LCDiagData)reply.AdditionalLabDeviceData;
                        if (diags.Data != null)
                            foreach (LCDiagDataRecord rec in diags.Data)
                            {
                                if (rec.Item == "LS")
                                {
                                    foreach (String s in rec.Values)
                                    {
                                        Result.Add(CreateDiagBufferInfo(s, Module, false));
                                    }

                                }
                            }
                    }
                }

                if (Module.HasCU("LI"))
                {
                    Result.Add(CreateDiagBufferInfo("HOME", Module, true));
                    Result.Add(CreateDiagBufferInfo("SYS", Module, true));
                    Result.Add(CreateDiagBufferInfo("TT", Module, true));

                    if (Module.HasCU("RAWD")) // there seem to be no license and CO entries on non-sample-cfg-CUs
                    {
                        Result.Add(CreateDiagBufferInfo("LICENSES", Module, true));
                        Result.Add(CreateDiagBufferInfo("COSY:*", Module, true));

                        LCReplyData reply1 = Instrument.SendCommand(Module, "LIST \"COSY:*\"");
                        if (reply1.IsAcceptedCommand && reply1.AdditionalLabDeviceData != null && reply1.AdditionalLabDeviceData is LCListData)
                        {
                            LCListData cos = (LCListData)reply1.AdditionalLabDeviceData;
                            if (cos.Data != null)
                                foreach (LCListDataRecord rec in cos.Data)
                                {
                                    if (rec.Item == "COSY:*")
                                    {
                                        foreach (String s in rec.Values)
                                        {
                                            // save only the CO-numbers with valid entries
                                            int coNr = 0;
                                            // Only entries that parse to a positive integer become
                                            // listings: the values "0", "3" and "A" add just
                                            // "COSY:3".
                                            if (Int32.TryParse(s, out coNr) && coNr > 0)
                                                Result.Add(CreateDiagBufferInfo("COSY:" + s, Module, true));
                                        }
                                    }
                                }
                        }
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// The descriptor is split on commas. The first field becomes NameShort, and only when
        /// there are exactly three fields does the third become MaxLines: "ERR,x,200" gives ERR
        /// with 200 lines, while "HOME" keeps MaxLines at -1. NameLong is looked up by name and
        /// module type, in the list-buffer table for optional lists and in the diagnostic-buffer
        /// table otherwise.
        /// </summary>
        private DiagBufferInfo CreateDiagBufferInfo(String strBufferInfo, LC1100Module Module, bool bOptionalList)
        {
            DiagBufferInfo Result = new DiagBufferInfo();
            Result.OptionalList = bOptionalList;
            Result.Instrument = Instrument;
            Result.Module = Module;

            String[] BufferInfo = strBufferInfo.Split(new char[] { ',' });
            Result.NameShort = BufferInfo[0];

            if (BufferInfo.Length == 3)
            {
                Result.MaxLines = Convert.ToInt32(BufferInfo[2]);
            }

            Result.NameLong = Instrument.LookupDescriptionEnglish(Result.OptionalList ? IxteVexDevDrv.LookupTypes.ListBuffers : IxteVexDevDrv.LookupTypes.DiagBuffers, Result.NameShort, Module.ModuleType);

            return Result;
        }
        /// <summary>
        /// Both records are cleared first, so a missing unit, an empty NameShort or a rejected
        /// command leaves the entry without data, and ToString then falls back to its one-line
        /// form. Only the first record of a reply is kept. Diagnostic data is then scanned for
        /// timestamp columns; list data is not scanned, so list entries keep DateTimeColumns null.
        /// </summary>
        internal void UpdateDiagData(DiagBufferInfo BufferInfo)
        {
            BufferInfo.DiagData = null;
            BufferInfo.ListData = null;
            LCReplyData reply;
            if (BufferInfo.OptionalList)
            {
                if (BufferInfo.Module.HasCU("LI") && BufferInfo.NameShort.Length > 0)
                {
                    reply = Instrument.SendCommand(BufferInfo.Module, "LIST \"" + BufferInfo.NameShort + "\"");
                    if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                    {
                        LCListData lists = (LCListData)reply.AdditionalLabDeviceData;
                        if (lists.Data != null && lists.Data.Count > 0)
                        {
                            BufferInfo.ListData = lists.Data[0];
                        }
                    }
                }
            }
            else
            {
                if (BufferInfo.Module.HasCU("DI") && BufferInfo.NameShort.Length > 0)
                {
                    reply = Instrument.SendCommand(BufferInfo.Module, "DIAG:LIST \"" + BufferInfo.NameShort + "\"");
                    if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCDiagData)
                    {
                        LCDiagData diags = (LCDiagData)reply.AdditionalLabDeviceData;
                        if (diags.Data != null && diags.Data.Count > 0)
                        {
                            BufferInfo.DiagData = diags.Data[0];
                            CheckOnDateTimeColumns(BufferInfo);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks at no more than the first three rows and marks 1-based columns. A column stays
        /// positive while every integer it shows exceeds 100000000. It turns negative as soon as
        /// one smaller integer appears and can never become positive again. Non-integer cells are
        /// ignored.
        /// </summary>
        private void CheckOnDateTimeColumns(DiagBufferInfo BufferInfo)
        {
            BufferInfo.DateTimeColumns = null;
            List<int> SuspectedColumns = new List<int>();

            for (int NrLine = 0; NrLine < 3 && NrLine < BufferInfo.DiagData.Values.Count; NrLine++)
            {
                // Lines with less than 10 entries might have been read over a GPIB bus.
                // These lines might be wrong!
                // chekcing the first 3 entries should be enough
                String[] Line = BufferInfo.DiagData.Values[NrLine].Split(new char[] { ',' });
                for (int Col = 1; Col <= Line.Length; Col++)
                {
                    int value = 0;
                    if (Int32.TryParse(Line[Col-1], out value))
                    {
                        if (value > 100000000)
                        {
                            if (!SuspectedColumns.Contains(Col) && !SuspectedColumns.Contains(-Col))
                                SuspectedColumns.Add(Col);
                        }
                        else
                        {
                            if (!SuspectedColumns.Contains(-Col))
                                SuspectedColumns.Add(-Col);
                            if (SuspectedColumns.Contains(Col))
                                SuspectedColumns.Remove(Col);

                        }
                    }
                }
            }
            // The list, negatives included, is stored only if it holds at least one positive
            // column; ConvertLine looks up positive numbers only, so negatives have no effect.
            // Rows "1600000000,5" and "1600000100,200000000" give [1,-2], so only column 1 is
            // shown as a time.
            if (SuspectedColumns.Count > 0)
            {
                // check, if any positive Values (>100000000) are found
                // Values themself with 0-'len(value)' don't allow a content check!
                bool ContentFound = false;
                foreach (int i in SuspectedColumns)
                {
                    if (i > 0)
                    {
                        ContentFound = true;
                        break;
                    }
                }
                if (ContentFound == true)
                    BufferInfo.DateTimeColumns = SuspectedColumns;
            }
        }
    }
    /// <summary>
    /// Describes one buffer or listing of a module and renders it as report text; the constants are
    /// the report's fixed labels and separators.
    /// </summary>
    internal class DiagBufferInfo
    {
        const String cstrFileTextHeader = "===============================================================================";
        const String cstrFileTextCRLF = "\r\n";
        const String cstrFileTextEmptyBuffer = "no entries available";
        const String cstrFileTextModule = "Module:             ";
        const String cstrFileTextFWRev = "FW Rev: ";
        const String cstrFileTextDiagBuffer = "Diagnostic Buffer:  ";
        const String cstrFileTextListBuffer = "Listing:            ";
        const String cstrFileTextMaxEntries = "Maximum Entries:    ";
        const String cstrFileTextNoInfo = "NoInfo";
        const String cstrFileTextAddInfo = "Additional Info:    ";
        const String cstrFileTextTimestamp = "Time of last Entry: ";

        public String NameShort;
        public String NameLong;
        public int MaxLines;
        public bool OptionalList;
        public LC1100Module Module;
        public LCBase.InstrumentControl Instrument;
        public LCDiagDataRecord DiagData;
        public List<int> DateTimeColumns;
        public LCListDataRecord ListData;
        public DiagBufferInfo()
        {
            NameShort = "";
            NameLong = "";
            // -1 means no maximum was reported; the header prints the maximum only when it is
            // above -1.
            MaxLines = -1;
            OptionalList = false;
            Module = null;
            Instrument = null;
            DiagData = null;
            DateTimeColumns = null;
            ListData = null;
        }
        public bool DiagDataAvailable
        {
            get
            {
                return DiagData != null;
            }
        }
        public bool ListDataAvailable
        {
            get
            {
                return ListData != null;
            }
        }
        /// <summary>
        /// Uses the long report form when either record is present, preferring diagnostic data.
        /// Each value becomes one converted line, and a record with no values prints "no entries
        /// available". Without data the result is only the one-line header, which reads Module, so
        /// Module must be non-null in that case.
        /// </summary>
        public override string ToString()
        {

            bool bLong = DiagDataAvailable || ListDataAvailable;
            String s = GetDiagBufferInfoHeader(bLong);
            bool bEntryFound = false;
            if (bLong)
            {
                if (DiagDataAvailable)
                {
                    foreach (String LongString in DiagData.Values)
                    {
                            s = s + ConvertLine(LongString) + cstrFileTextCRLF;
                            bEntryFound = true;
                    }
                }
                else if (ListDataAvailable)
                {
                    foreach (String LongString in ListData.Values)
                    {
                            s = s + ConvertLine(LongString) + cstrFileTextCRLF;
                            bEntryFound = true;
                    }

                }
            }
            if (bLong)
            {
                if (bEntryFound)
                {
                    s += cstrFileTextCRLF;
                    s += cstrFileTextCRLF;
                }
                else
                {
                    s += cstrFileTextEmptyBuffer;
                    s += cstrFileTextCRLF;
                    s += cstrFileTextCRLF;
                    s += cstrFileTextCRLF;
                }
            }
            else
            {
                s += cstrFileTextCRLF;
            }
            return s;
        }
        /// <summary>
        /// The long form holds a banner, the buffer kind and name, and the module identity with
        /// firmware revision and build. It adds the maximum entries, any info other than empty or
        /// "NoInfo", and the last-entry time if positive, then a closing banner. The short form is
        /// "&lt;id&gt;: NAME - long name".
        /// </summary>
        String GetDiagBufferInfoHeader(bool bLong)
        {
            String result = "";
            if (bLong)
            {
                result += cstrFileTextHeader;
                result += cstrFileTextCRLF;
                result += DiagDataAvailable ? cstrFileTextDiagBuffer : cstrFileTextListBuffer;
                result += NameShort;
                if (NameLong.Length > 0)
                {
                    result += " - ";
                    result += NameLong;
                }
                result += cstrFileTextCRLF;
                result += cstrFileTextCRLF;
                if (Module != null)
                {
                    result += cstrFileTextModule;
                    result += Module.ModuleUniqueIdentifier;
                    result += " ";
                    result += cstrFileTextFWRev;
                    result += Module.ModuleFWRevision;
                    result += " ";
                    result += Module.ModuleFWRevisionBuild;
                }
                if (MaxLines > -1)
                {
                    result += cstrFileTextCRLF;
                    result += cstrFileTextMaxEntries;
                    result += MaxLines.ToString();
                }
                if (DiagDataAvailable)
                {
                    String diagInfo = DiagData.Info.Trim();
                    if (diagInfo.Length > 0 && diagInfo != cstrFileTextNoInfo)
                    {
                        result += cstrFileTextCRLF;
                        result += cstrFileTextAddInfo;
                        result += diagInfo;
                    }
                    if (DiagData.TimeOfLastEntry > 0)
                    {
                        result += cstrFileTextCRLF;
                        result += cstrFileTextTimestamp;
                        result += ConvertTimeString(DiagData.TimeOfLastEntry.ToString());
                    }
                }
                result += cstrFileTextCRLF;
                result += cstrFileTextHeader;
                result += cstrFileTextCRLF;
                result += cstrFileTextCRLF;
            }
            else
            {
                result += Module.ModuleUniqueIdentifier;
                result += ": ";
                result += NameShort;
                if (NameLong.Length > 0)
                {
                    result += " - ";
                    result += NameLong;
                }
            }
            return result;

        }
        /// <summary>
        /// Treats the text as seconds added to 1970-01-01, with no time-zone conversion; text that
        /// does not parse as an int counts as 0. "86400" gives "1970-01-02 00:00:00".
        /// </summary>
        String ConvertTimeString(String strSecondsSince1970)
        {
            int d;
            d = 0;
            Int32.TryParse(strSecondsSince1970, out d);
            DateTime result = new DateTime(1970, 1, 1);
            result = result.AddSeconds(d);
            return result.ToString("yyyy") + "-" + result.ToString("MM") + "-" + result.ToString("dd") + " " + result.ToString("HH") + ":" + result.ToString("mm") + ":" + result.ToString("ss");
        }
        /// <summary>
        /// Returns the line unchanged when no timestamp columns were found, which also skips the
        /// ERR lookup below. Otherwise it rebuilds the line field by field and appends a bracketed
        /// date after each timestamp field. With column 1 marked, "86400,7" becomes "86400
        /// [1970-01-02 00:00:00],7".
        /// </summary>
        String ConvertLine(String strLine)
        {
            if (DateTimeColumns == null)
                return strLine;
            String result = "";
            String[] LongSplit = strLine.Split(new char[] { ',' });
            for (int longStringCt = 0; longStringCt < LongSplit.Length; longStringCt++)
            {
                if (result.Length > 0)
                    result += ",";
                String longStringSub = LongSplit[longStringCt];
                if (DateTimeColumns.Contains(longStringCt + 1))
                {

                    result += longStringSub;
                    result += " [";
                    result += ConvertTimeString(longStringSub);
                    result += "]";
                }
                else
                {
                    result += longStringSub;
                }
            }
            // For the ERR buffer, rows with at least three fields get an event description looked
            // up from the second and third fields; a non-empty description is appended inside ['
            // '].
            if (NameShort.Equals("ERR") && Instrument != null && LongSplit.Length > 2)
            {
                String errInfo = Instrument.LookupDescriptionEnglish(IxteVexDevDrv.LookupTypes.Events, LongSplit[1], LongSplit[2]);
                if (!String.IsNullOrEmpty(errInfo))
                {
                    result += " ['";
                    result += errInfo;
                    result += "']";
                }
            }

            return result;
        }
    }
}
