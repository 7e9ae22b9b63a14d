/*
 * Reads and rewrites a device's timetable, where each entry runs a command a given number of
 * minutes after run start. Entries fetches the TT listing and parses each AT: line; assigning
 * Entries deletes the whole table on the device and then sends one AT: command per entry.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    public class TimeTable
    {
        public class TimeTableEntry
        {
            public double MinutesSinceRunStart { get; set; }
            public string Command { get; set; }
            public string CommandParameters { get; set; }
            public override string ToString()
            {
                // Times use the invariant culture and two decimals, so 1.5 minutes with FLOW and
                // 0.5 prints "1.50: FLOW  0.5".
                return MinutesSinceRunStart.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ": " + Command + "  " + CommandParameters;
            }
        }
        ICL_BaseDevice device = null;
        /// <summary>
        /// E.g. "AT:FLOW 1.50,0.5" yields command FLOW, time 1.50 and parameter 0.5. The decimal
        /// part of the time and the parameters may be missing, as in "AT:STOP 5".
        /// </summary>
        private Regex TTLineParser = new Regex("AT:(?<command>[A-Za-z0-9_-]+) (?<time>[0-9]+(\\.[0-9]+)?)(,(?<parameter>.*))?", RegexOptions.IgnoreCase);

        public TimeTable(ICL_BaseDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// clears the timetable
        /// </summary>
        public void Clear()
        {
            device.SendCommand("AT:DEL");
        }
        /// <summary>
        /// read write
        /// timetable entries
        /// </summary>
        public List<TimeTableEntry> Entries
        {
            get
            {
                List<TimeTableEntry> retVal = new List<TimeTableEntry>();
                // A rejected query throws InvalidOperationException; an accepted reply without
                // list data gives an empty list, and only the first data block is read.
                Agilent.LabDeviceToolkit.IO.LCReplyData reply = device.SendCommand("LIST \"TT\"");
                // check if the reply was ok
                if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                    throw new System.InvalidOperationException("Query failed: " + reply.ToString());
                if (reply.AdditionalLabDeviceData is Agilent.LabDeviceToolkit.IO.LCListData)
                {
                    Agilent.LabDeviceToolkit.IO.LCListData listData = reply.AdditionalLabDeviceData as Agilent.LabDeviceToolkit.IO.LCListData;
                    if (listData.Data.Count > 0)
                    {
                        foreach (string lineAsObject in listData.Data[0].Values)
                        {
                            Match match = TTLineParser.Match(lineAsObject);
                            // Lines that do not match the AT: pattern are skipped rather than
                            // added empty.
                            if (!match.Success)
                                continue;
                            // CommandParameters stays null when the line has no comma after the
                            // time, which lets the setter write it back the same way.
                            retVal.Add(new TimeTableEntry()
                            {
                                MinutesSinceRunStart = double.Parse(match.Groups["time"].Value, System.Globalization.CultureInfo.InvariantCulture),
                                Command = match.Groups["command"].Value,
                                CommandParameters = match.Groups["parameter"].Success ? match.Groups["parameter"].Value : null
                            });
                        }
                    }
                }
                return retVal;
            }
            set
            {
                // A null list leaves the device untouched; an empty list just clears the table,
                // because Clear runs before any entry is sent.
                if (value != null)
                {
                    Clear();
                    foreach (TimeTableEntry entry in value)
                    {
                        // An entry of 1.234 minutes with command FLOW and parameters 0.5 is sent
                        // as "AT:FLOW 1.23,0.5", so times are rounded to two decimals.
                        device.SendCommand("AT:" + entry.Command + " " + entry.MinutesSinceRunStart.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + (entry.CommandParameters != null ? "," + entry.CommandParameters : ""));
                    }
                }
            }
        }

    }
}
