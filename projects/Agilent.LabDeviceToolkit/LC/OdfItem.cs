/*
 * Builds a tree of named values from JSON deserialized with JavaScriptSerializer, and groups such
 * trees by volume name for LC list replies. Each constructor runs Initialize, which classifies the
 * value and builds SubItems recursively, so a whole tree exists as soon as its root is created.
 * Sibling links among the children of a node, and among the top-level items of one parse, follow
 * the order in which the keys are enumerated. ParseODFString parses one JSON block.
 * ParseODFCommandReply and ParseODFCommandReply2 collect the blocks of a reply into lists keyed by
 * volume name; they differ in how they rebuild the blocks from the raw lines.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Agilent.LabDeviceToolkit.LC
{
    public class OdfItem
    {
        #region Fields

        /// <summary>
        /// False when the value is a Dictionary&lt;string, object&gt; or any array, the shapes
        /// JavaScriptSerializer gives for JSON objects and arrays; true otherwise, including for
        /// null.
        /// </summary>
        private bool isLeaf;
        private string volumeName;

        // actual objects data
        // i.e. "NAMEKEY"="SVOLCOMP"
        private string key;
        private object value;

        /// <summary>
        /// Never null: leaves get an empty dictionary.
        /// </summary>
        private Dictionary<string, OdfItem> subItems;

        /// <summary>
        /// Set for children by GetSubItems and for top-level items by ParseODFString; otherwise
        /// they keep whatever the constructor was given.
        /// </summary>
        private OdfItem previousSibling;
        private OdfItem nextSibling;

        #endregion Fields

        #region Properties

        public string Key
        {
            get
            {
                return key;
            }
        }

        public object Value
        {
            get
            {
                return value;
            }
        }

        public string VolumeName
        {
            get
            {
                return volumeName;
            }
        }

        public bool IsLeaf
        {
            get
            {
                return isLeaf;
            }
        }

        public OdfItem PreviousSibling
        {
            get
            {
                return previousSibling;
            }
        }

        public OdfItem NextSibling
        {
            get
            {
                return nextSibling;
            }
        }

        public Dictionary<string, OdfItem> SubItems
        {
            get
            {
                return subItems;
            }
        }

        public OdfItem(string key, object value)
        {
            Initialize(string.Empty, key, value, null, null);
        }

        public OdfItem(string volumeName, string key, object value)
        {
            Initialize(volumeName, key, value, null, null);
        }

        public OdfItem(string key, object value, OdfItem previousSibling, OdfItem nextSibling)
        {
            Initialize(string.Empty, key, value, previousSibling, nextSibling);
        }

        public OdfItem(string volumeName, string key, object value, OdfItem previousSibling, OdfItem nextSibling)
        {
            Initialize(volumeName, key, value, previousSibling, nextSibling);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes all the private fields with their default values.
        /// </summary>
        /// <param name="key">The "Name" of the OdfItem</param>
        /// <param name="value">The value of the OdfItem</param>
        /// <param name="previousSibling">Reference to the previous Sibling (or null)</param>
        /// <param name="nextSibling">Reference to the next Sibling (or null)</param>
        private void Initialize(string volumeName, string key, object value, OdfItem previousSibling, OdfItem nextSibling)
        {
            this.volumeName = volumeName;
            this.key = key;
            this.value = value;
            this.previousSibling = previousSibling;
            this.nextSibling = nextSibling;

            if (value == null)
            {
                isLeaf = true;
            }
            else
            {
                isLeaf = !(value is Dictionary<string, object>);
                if (isLeaf)
                {
                    Type valueType = value.GetType();
                    isLeaf = !valueType.IsArray;
                }
            }

            // Runs last because GetSubItems reads the isLeaf, key, value and volumeName values set
            // above.
            subItems = GetSubItems();
        }

        private Dictionary<string, OdfItem> GetSubItems()
        {
            var result = new Dictionary<string, OdfItem>();
            // Leaves return the empty dictionary. A non-leaf empty array also ends with no
            // children, so its ToString gives key=[].
            if (!isLeaf)
            {
                Dictionary<string, object> subDictionary = value as Dictionary<string, object>;
                if (subDictionary != null)
                {
                    foreach (string subKey in subDictionary.Keys)
                    {
                        // Each child is built with the same volumeName, so the recursion reaches
                        // every nested level.
                        result.Add(subKey, new OdfItem(volumeName, subKey, subDictionary[subKey]));
                    }
                }
                else
                {
                    object[] arr = value as object[];
                    if ((arr != null) && (arr.Length > 0))
                    {
                        // Arrays of several elements get keys formed as key plus index, e.g.
                        // "steps0" and "steps1". These children carry the parent's volumeName.
                        if (arr.Length > 1)
                        {
                            for (int i = 0; i < arr.Length; i++)
                            {
                                // Each child's own Key is the parent key, not the indexed one: a
                                // two-element array under steps gives entries steps0 and steps1
                                // whose items both report Key steps.
                                result.Add(string.Format("{0}{1}", key, i), new OdfItem(volumeName, key, arr[i]));
                            }
                        }
                        else
                        {
                            // A one-element array is flattened: the members of its single object
                            // become direct children of this item, while a single non-object
                            // element yields no children.
                            for (int i = 0; i < arr.Length; i++)
                            {
                                subDictionary = arr[i] as Dictionary<string, object>;
                                if (subDictionary != null)
                                {
                                    foreach (string subKey in subDictionary.Keys)
                                    {
                                        result.Add(subKey, new OdfItem(volumeName, subKey, subDictionary[subKey]));
                                    }
                                }
                            }
                        }
                    }
                }

                // Links neighbouring children in the order the dictionary yields its keys; for
                // children a, b and c, a.next is b, b.prev is a and b.next is c, while the first
                // has no previous sibling and the last no next.
                List<string> keys = new List<string>();
                keys.AddRange(result.Keys);

                for (int i = 1; i < keys.Count; i++)
                {
                    result[keys[i - 1]].nextSibling = result[keys[i]];
                    result[keys[i]].previousSibling = result[keys[i - 1]];
                }
            }

            return result;
        }

        /// <summary>
        /// Writes leaves as key=value and other items recursively as key=[child, child], e.g. a
        /// node p with leaves x=1 and y=2 gives p=[x=1, y=2].
        /// </summary>
        public override string ToString()
        {
            if (isLeaf)
            {
                // A leaf whose value is null, e.g. a JSON null, prints an empty value.
                return String.Format("{0}={1}", key, value);
            }
            else
            {
                string arrayString = string.Empty;
                foreach (OdfItem item in subItems.Values)
                {
                    arrayString += item.ToString();
                    arrayString += ", ";
                }

                // Removes the trailing separator; any commas or spaces at the end of the last
                // child's text are removed with it.
                arrayString = arrayString.TrimEnd(new[] { ',', ' ' });

                return string.Format("{0}=[{1}]", key, arrayString);
            }
        }

        public static List<OdfItem> ParseODFString(string json)
        {
            var result = new List<OdfItem>();

            string itemVolume;

            // Splits a header of the form @volume,json at the first comma only, so commas inside
            // the JSON stay; @db,'{"a":1,"b":2}' gives volume db and JSON {"a":1,"b":2}, with
            // single quotes trimmed from both parts.
            if (json.StartsWith("@"))
            {
                string[] odfTypes = json.Split(new char[] { ',' }, 2);
                itemVolume = odfTypes[0].Substring(1).Trim(new char[] { '\'' });
                if (odfTypes.Length > 1)
                {
                    json = odfTypes[1].Trim(new char[] { '\'' });
                }
                else
                {
                    json = string.Empty;
                }
            }
            else
            {
                // Text without the @ prefix, such as the {...} strings from
                // OdfFirmwareMultiLineDefParser, is filed under this volume.
                itemVolume = "default";
            }

            var javaSerializer = new JavaScriptSerializer();
            // A JSON array or scalar casts to null and gives an empty list; text that is not valid
            // JSON makes DeserializeObject throw, and that is not caught here.
            var dict = javaSerializer.DeserializeObject(json) as Dictionary<string, object>;
            if (dict != null)
            {
                foreach (string key in dict.Keys)
                {
                    result.Add(new OdfItem(itemVolume, key, dict[key]));
                }

                // Top-level members of one block become siblings in key order; separate blocks are
                // not linked to each other.
                for (int i = 1; i < result.Count; i++)
                {
                    result[i - 1].nextSibling = result[i];
                    result[i].previousSibling = result[i - 1];
                }
            }

            return result;
        }

        /// <summary>
        /// Parses Json output of "LIST "ODF:OBJECTDATA:[;[;[;[obj_id_list]]]]"" command
        /// </summary>
        /// <param name="json">LIST "ODF:OBJECT"" Json output</param>
        public static Dictionary<string, object> ParseJSON(string json)
        {
            var serializer = new JavaScriptSerializer();
            Dictionary<string, object> result;
            try
            {
                // Any deserialization exception gives an empty dictionary, while valid JSON that
                // is not an object gives null.
                result = serializer.DeserializeObject(json) as Dictionary<string, object>;
            }
            catch
            {
                return new Dictionary<string, object>();
            }

            return result;
        }

        /// <summary>
        /// Parses the result of the "LIST "ODF:OBJECTDATA:[;[;[;[obj_id_list]]]]"" command
        /// </summary>
        public static Dictionary<string, List<OdfItem>> ParseODFCommandReply(LCReplyData replyData)
        {
            return ParseODFCommandReply(replyData, (Action<List<OdfItem>>)null);
        }

        /// <summary>
        /// Parses the result of the "LIST "ODF:OBJECTDATA:[;[;[;[obj_id_list]]]]"" command
        /// </summary>
        public static Dictionary<string, List<OdfItem>> ParseODFCommandReply(LCReplyData replyData, Action<List<OdfItem>> itemsFoundCallback)
        {
            // Returns an empty dictionary when the reply is null or rejected, or carries no
            // LCListData.
            var result = new Dictionary<string, List<OdfItem>>();

            if (replyData != null && replyData.IsAcceptedCommand)
            {
                if (replyData.AdditionalLabDeviceData != null)
                {
                    var multilineData = replyData.AdditionalLabDeviceData as LCListData;
                    // try to get multiline option
                    if (multilineData != null)
                    {
                        foreach (var item in multilineData.Data)
                        {
                            // Prepare the String by reading previous lines if needed and working around leading spaces
                            string data = PrepareMultilineReply(item.Values.ToArray());

                            // Firmware starts a new JSon block here
                            if (data.Contains("@"))
                            {
                                // Each piece between '@' signs is re-prefixed and parsed as its
                                // own block, so one list entry can carry blocks for several
                                // volumes.
                                string[] jsons = data.Split(new char[] { '@' });
                                foreach (string json in jsons)
                                {
                                    var odfItemList = ParseODFString("@" + json);
                                    if (odfItemList.Count > 0)
                                    {
                                        if (itemsFoundCallback != null)
                                        {
                                            // The callback gets each non-empty block list before
                                            // merging. When that list is the first for its volume,
                                            // the same instance is stored, and later blocks of
                                            // that volume are appended to it.
                                            itemsFoundCallback(odfItemList);
                                        }

                                        string volumeName = odfItemList[0].volumeName;
                                        if (!result.ContainsKey(volumeName))
                                        {
                                            result.Add(volumeName, odfItemList);
                                        }
                                        else
                                        {
                                            result[volumeName].AddRange(odfItemList);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without an '@', the block goes under the default volume and the
                                // callback is not invoked.
                                var odfItemList = ParseODFString(data);
                                if (odfItemList.Count > 0)
                                {
                                    string volumeName = odfItemList[0].volumeName;
                                    if (!result.ContainsKey(volumeName))
                                    {
                                        result.Add(volumeName, odfItemList);
                                    }
                                    else
                                    {
                                        result[volumeName].AddRange(odfItemList);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the result of the "LIST "ODF:OBJECTDATA:[;[;[;[obj_id_list]]]]"" command
        /// </summary>
        public static Dictionary<string, List<OdfItem>> ParseODFCommandReply2(LCReplyData replyData)
        {
            var result = new Dictionary<string, List<OdfItem>>();
            // Unlike ParseODFCommandReply, this takes its blocks from the firmware multiline
            // parsers and parses each string whole, without splitting on '@'.
            var data = ConvertReplyToJSON(replyData);
            //just handle the parsing of the data here.
            foreach (string item in data)
            {
                var odfItemList = OdfItem.ParseODFString(item);
                if (odfItemList.Count > 0)
                {
                    string volumeName = odfItemList[0].VolumeName;
                    if (!result.ContainsKey(volumeName))
                    {
                        result.Add(volumeName, odfItemList);
                    }
                    else
                    {
                        result[volumeName].AddRange(odfItemList);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Extracts the ODF JSON data from the reply containing the ODFDATA value
        /// </summary>
        public static List<string> ConvertReplyToJSON(LCReplyData replyData)
        {
            var result = new List<string>();

            if (replyData != null && replyData.IsAcceptedCommand)
            {
                if (replyData.AdditionalLabDeviceData != null)
                {
                    var multilineData = replyData.AdditionalLabDeviceData as LCListData;
                    // try to get multiline option
                    if (multilineData != null)
                    {
                        // A list entry whose first value starts with '@' after trimming goes to
                        // OdfFirmwareMultiLineDefParser2, and anything else to
                        // OdfFirmwareMultiLineDefParser; an entry with no values takes the second
                        // path and yields nothing.
                        foreach (var item in multilineData.Data)
                        {
                            // Check if new Multiline parser can be used
                            if ((item.Values.Count > 0) && (item.Values[0].Trim().StartsWith("@")))
                            {
                                OdfFirmwareMultiLineDefParser2 dfp = new OdfFirmwareMultiLineDefParser2();
                                result.AddRange(dfp.Parse(item.Values.ToArray()));
                            }
                            else
                            {
                                OdfFirmwareMultiLineDefParser dfp = new OdfFirmwareMultiLineDefParser();
                                result.AddRange(dfp.Parse(item.Values.ToArray()));
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses strings in multiline reply and concats the Strings to parsable format
        /// Original one
        /// </summary>
        private static string PrepareMultilineReply(string[] lines)
        {
            // Rebuilds @volume,'json' blocks from continuation lines, e.g. lines @db,'{"a": and
            // '1}' give @db,'{"a":1}'. Lines before the first @ line are skipped.
            string data = string.Empty;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("@"))
                {
                    string[] parts = lines[i].Split(new char[] { ',' }, 2);
                    data += parts[0];
                    data += ",'";
                    if (parts.Length > 1)
                    {
                        data += parts[1].Trim(new char[] { '\'' });
                    }

                    i++;
                    while (i < lines.Length)
                    {
                        if (!lines[i].StartsWith("@"))
                        {
                            data += lines[i].Trim(new char[] { '\'' });
                            i++;
                        }
                        else
                        {
                            // Closes the current block and steps back, so the outer loop's
                            // increment lands on this next header again.
                            data += "'";
                            i--;
                            break;
                        }
                    }
                }
            }

            if (data.Length > 0)
            {
                // Closes the last block, whose inner loop ran out of lines without meeting another
                // header.
                data += "'";
            }

            return data;
        }
        #endregion Methods
    }
}
