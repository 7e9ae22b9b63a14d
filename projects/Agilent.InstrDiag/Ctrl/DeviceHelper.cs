/*
 * Converts between device IDs of the form "<type>:<serial>" and file names of the form
 * "<type>-<serial>.xml". GetDevFileName escapes each part with Encode so that neither part
 * contains '-' or any character listed by Path.GetInvalidFileNameChars. GetDevId(fileName) splits
 * on the '-' and undoes the escaping with Decode. '+' is the escape character and is doubled when
 * it appears literally. An escaped character is written as '+' plus two letters from 'a' to 'p'
 * that hold the high and low four bits of its code. For example, type "A-B" becomes "A+cnB", since
 * 45 = 2*16+13.
 */
using System;
using System.IO;
using Agilent.InstrDiag.Controller;
using System.Collections.Generic;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Ctrl
{
    public class DeviceHelper
    {
        /// <summary>
        /// return *-*.xml
        /// </summary>
        /// <returns></returns>
        public static string GetDevFilePattern()
        {
            return "*-*.xml";
        }

        public static string GetDevType(string devID)
        {
            // A null or empty ID gives an empty result, but any other ID without ':' throws.
            if(string.IsNullOrEmpty(devID)) return string.Empty;

            if (!devID.Contains(":"))
            {
                throw new System.Exception("Invalid Device ID format. The id need to be <type>:<serial>");
            }
            return devID.Split(':')[0];
        }

        public static string GetDevSerial(string devID)
        {
            if (string.IsNullOrEmpty(devID)) return string.Empty;

            if (!devID.Contains(":"))
            {
                throw new System.Exception("Invalid Device ID format. The id need to be <type>:<serial>");
            }
            // Split takes the second piece only, so for "A:B:C" the serial is "B".
            return devID.Split(':')[1];
        }

        /// <summary>
        /// Gets the deviceID from a filename - the filename is a full path
        /// </summary>
        /// <param name="fileName">Full path inkl. filename</param>
        public static string GetDevId(string fileName)
        {
            // Only the text after the last directory separator is checked, so a bare file name
            // works too.
            string[] parts = fileName.Split(Path.DirectorySeparatorChar);
            string lastPart = parts[parts.Length - 1];
            // The pattern is not anchored, so it only has to occur somewhere in the name, and its
            // '.' matches any character.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"[\w\s+]*[-][\w\s+]*.xml");
            if(!r.IsMatch(lastPart))
            {
                return string.Empty;
            }

            lastPart = lastPart.Replace(".xml", string.Empty);
            // Encoded parts hold no literal '-' because Encode writes it as "+cn". Index 1 exists
            // because the pattern required a '-'.
            string[] devIdParts = lastPart.Split('-');
            string[] devType = Decode('+', devIdParts[0]);
            string[] devSerial = Decode('+', devIdParts[1]);

            // Only the first decoded block of each part is used; for example, "ABC-123.xml" gives
            // "ABC:123".
            return GetDevId(devType[0], devSerial[0]);
        }

        /// <summary>
        /// Builds the deviceID from the device type and serial
        /// </summary>
        /// <param name="devType">Device Type e.g. ADFADFD</param>
        /// <param name="devSerial">the devices serial</param>
        public static string GetDevId(string devType, string devSerial)
        {
            return devType + ":" + devSerial;
        }

        /// <summary>Gets the device filename from the deviceID</summary>
        /// <param name="devId">the devices id!!! NOT filename</param>
        public static string GetDevFileName(string devId)
        {
            return GetDevFileName(GetDevType(devId), GetDevSerial(devId));
        }
        
        /// <summary>Gets the deviceID as filename</summary>
        /// <param name="devType">Device Type e.g. ADFADFD</param>
        /// <param name="devSerial">the devices serial</param>
        public static string GetDevFileName(string devType, string devSerial)
        {
            // ':' is rejected because it separates type and serial in the ID, and a part
            // containing it would not convert back to the same ID.
            if(devType.Contains(":") || devSerial.Contains(":"))
                throw new System.Exception("Invalid device type or serial, The character ':' is not allowed " +
                    devType + " / " + devSerial);
            
            return Encode('+', '-', System.IO.Path.GetInvalidFileNameChars(), devType) + "-" +
                Encode('+', '-', System.IO.Path.GetInvalidFileNameChars(), devSerial) + ".xml";
        }


        /// <summary>
        /// The escape and delimiter characters must both lie outside the forbidden set and differ
        /// from each other, or the method throws. Blocks after the first are joined by the escape
        /// plus the delimiter ("+-"); GetDevFileName always passes a single block.
        /// </summary>
        private static string Encode(char escapeChar, char delimiterChar, char[] forbiddenChars, params string[] textBlocks)
        {
            if (CharInLists(escapeChar, forbiddenChars, string.Empty))
            {
                throw new Exception("Invalid escape char: '" + escapeChar + "'");
            }
            if (CharInLists(delimiterChar, forbiddenChars, string.Empty) || delimiterChar == escapeChar)
            {
                throw new Exception("Invalid delimiter char: '" + delimiterChar + "'");
            }

            string retval = string.Empty;
            foreach (var textBlock in textBlocks)
            {
                if (!string.IsNullOrEmpty(retval)) // multiple blocks separate by delimiter
                {
                    retval += escapeChar;
                    retval += delimiterChar;
                }
                foreach (char c in textBlock)
                {
                    if (CharInLists(c, forbiddenChars, string.Empty) || c == delimiterChar)
                    {
                        retval += escapeChar;
                        // For example, '/' (47) becomes "+cp": 47/16 = 2 gives 'c', and 47%16 = 15
                        // gives 'p'.
                        retval += (char)((c / 16) + 'a');
                        retval += (char)((c % 16) + 'a');
                    }
                    else if (c == escapeChar)
                    {
                        retval += escapeChar;
                        retval += c;
                    }
                    else
                    {
                        retval += c;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns true when the character appears in either list; the callers shown pass an empty
        /// second list.
        /// </summary>
        private static bool CharInLists(char checkChar, char[] forbiddenChars, string forbiddenChars2)
        {
            foreach (var c in forbiddenChars)
            {
                if (c == checkChar) return true;
            }
            foreach (var c in forbiddenChars2)
            {
                if (c == checkChar) return true;
            }
            return false;
        }

        /// <summary>
        /// Reverses Encode. After a '+', another '+' is kept literally, and two letters 'a' to 'p'
        /// rebuild one character from its high and low four bits. Any other character closes the
        /// current block and is itself dropped.
        /// </summary>
        private static string[] Decode(char escapeChar, string encodedText)
        {
            List<string> retval = new List<string>();

            bool isDecoding = false;
            int delCode = -1;
            string tmpText = string.Empty;

            foreach (var c in encodedText)
            {
                if (isDecoding)
                {
                    isDecoding = false; // escape only valid for one char!
                    if (c == escapeChar)
                    {
                        tmpText += c; // just escape, use the char itself
                    }
                    else if (c >= 'a' && c <= 'p')
                    {
                        if (delCode == -1) // first char
                        {
                            delCode = c - 'a';
                            // Stays in escape mode so the next character is read as the low four
                            // bits.
                            isDecoding = true;  // wait for second char
                        }
                        else // second char
                        {
                            tmpText += (char)((delCode * 16) + c - 'a');
                            delCode = -1;
                        }
                    }
                    else
                    {
                        retval.Add(tmpText);            // the delimiter ends the block
                        tmpText = string.Empty;
                    }
                }
                else // not decoding - send "as is"
                {
                    if (c == escapeChar)
                    {
                        isDecoding = true;
                    }
                    else
                    {
                        tmpText += c;
                    }
                }
            }
            // An empty input still yields one empty block, so index [0] always exists for callers
            // such as GetDevId.
            if (!string.IsNullOrEmpty(tmpText) || retval.Count == 0)
            {
                retval.Add(tmpText); // add last or only block
            }
            return retval.ToArray();
        }
    }
}
