/*
 * Reads the fields of one named tag on a device through text commands. Keys asks the device once
 * for the tag's field names and caches them. Every typed getter goes through TryGetString, which
 * checks the key against Keys and then fetches the value, and the numeric and array getters only
 * parse that string. A value that cannot be found or parsed gives false with a default out value.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    public class ICL_GenericTagTranceiver : ICL_ITagTranceiver
    {
        private ICL_BaseDevice device;
        string tagName;
        /// <summary>
        /// Null until the first successful field query; once filled it is never refreshed for the
        /// life of this instance.
        /// </summary>
        List<string> keyCache;
        internal ICL_GenericTagTranceiver(ICL_BaseDevice device, string tagName)
        {
            this.device = device;
            this.tagName = tagName;
        }

        public ICollection<string> Keys
        {
            get
            {
                if (this.keyCache == null)
                {
                    LCReplyData reply = this.device.SendCommand($"TAG:FIELDS? \"{this.tagName}\"");
                    // Either of these two reply codes yields an empty list that is not cached, so
                    // the next access queries the device again.
                    if (reply.Code == "00611" || reply.Code == "00610")
                    {
                        return new List<string>();
                    }
                    if (!reply.IsAcceptedCommand)
                    {
                        throw new NotSupportedException($"This device does not support the generic Tag interface!");
                    }
                    // Parameter 1 holds the comma-separated field names; "A, B" becomes "A" and
                    // "B" after trimming.
                    var splitted = reply.GetStringParam(1).Split(',');
                    for (int i = 0; i < splitted.Length; i++) splitted[i] = splitted[i].Trim();
                    this.keyCache = new List<string>(splitted);

                }
                return this.keyCache;
            }
        }

        /// <summary>
        /// May send the fields query and may throw NotSupportedException, so every getter below can
        /// throw instead of returning false when that query is rejected.
        /// </summary>
        public bool Contains(string which)
        {
            return this.Keys.Contains(which);
        }

        /// <summary>
        /// Parses every element of the whole value with the invariant culture; "1, 2,3" gives 1, 2
        /// and 3, while an element that is not an integer throws FormatException rather than
        /// returning false.
        /// </summary>
        public bool TryGetIntArray(string key, out int[] values)
        {
            if (TryGetStringArray(key, out string[] val))
            {
                int[] vals = new int[val.Length];
                for (int i = 0; i < val.Length; i++)
                {
                    vals[i] = int.Parse(val[i], System.Globalization.CultureInfo.InvariantCulture);
                }
                values = vals;
                return true;
            }
            else
            {
                values = null;
                return false;
            }
        }

        public bool TryGetStringArray(string key, out string[] values)
        {
            if (TryGetString(key, out string val, -1))
            {
                var splitted = val.Split(',');
                for (int i = 0; i < splitted.Length; i++) splitted[i] = splitted[i].Trim();
                values = splitted;
                return true;
            }
            else
            {
                values = null;
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as the other numeric getters: offset picks one comma-separated
        /// element as in TryGetString, and a missing key, a rejected query or unparsable text gives
        /// false with zero.
        /// </summary>
        public bool TryGetLong(string key, out long val, int offset = -1)
        {
            if (TryGetString(key, out string stringValue, offset))
            {
                if (long.TryParse(stringValue, out long parsedValue))
                {
                    val = parsedValue;
                    return true;
                }
                else
                {
                    val = 0L;
                    return false;
                }
            }
            else
            {
                val = 0L;
                return false;
            }
        }

        public bool TryGetULong(string key, out ulong val, int offset = -1)
        {
            if (TryGetString(key, out string stringValue, offset))
            {
                if (ulong.TryParse(stringValue, out ulong parsedValue))
                {
                    val = parsedValue;
                    return true;
                }
                else
                {
                    val = 0UL;
                    return false;
                }
            }
            else
            {
                val = 0UL;
                return false;
            }
        }

        public bool TryGetDouble(string key, out double val, int offset = -1)
        {
            if (TryGetString(key, out string stringValue, offset))
            {
                if (double.TryParse(stringValue, out double parsedValue))
                {
                    val = parsedValue;
                    return true;
                }
                else
                {
                    val = 0d;
                    return false;
                }
            }
            else
            {
                val = 0d;
                return false;
            }
        }

        public bool TryGetInt(string key, out int val, int offset = -1)
        {
            if (TryGetString(key, out string stringValue, offset))
            {
                if (int.TryParse(stringValue, out int parsedValue))
                {
                    val = parsedValue;
                    return true;
                }
                else
                {
                    val = 0;
                    return false;
                }
            }
            else
            {
                val = 0;
                return false;
            }
        }

        /// <summary>
        /// A key absent from Keys returns false without sending the value query. The value is reply
        /// parameter 3; offset -1 returns it whole and untrimmed, and any other offset splits on
        /// commas and trims the element, so "10, 20" gives "20" for offset 1 and false for offset
        /// 2.
        /// </summary>
        public bool TryGetString(string key, out string val, int offset = -1)
        {
            if (!this.Contains(key))
            {
                val = null;
                return false;
            }
            // Tag name and key are placed between quotes as they are.
            string cmd = $"TAG:GET? \"{this.tagName}\", \"{key}\"";
            LCReplyData reply = this.device.SendCommand(cmd);
            if (reply.IsAcceptedCommand)
            {
                string replyValue = reply.GetStringParam(3);
                if (offset == -1)
                {
                    val = replyValue;
                    return true;
                }
                else
                {
                    var splitted = replyValue.Split(',');
                    if (splitted.Length > offset)
                    {
                        val = splitted[offset].Trim();
                        return true;
                    }
                    else
                    {
                        val = null;
                        return false;
                    }
                }
            }
            else
            {
                val = null;
                return false;
            }
        }
    }
}
