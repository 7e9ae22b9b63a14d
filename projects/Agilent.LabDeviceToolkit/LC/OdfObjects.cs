/*
 * Queries a module's ODF object data through an IxteVexDevDrv driver and turns the list replies
 * into OdfItem trees grouped by volume name. A query sends a LIST command for the stored module;
 * an accepted reply goes through ConvertReplyToJSON, which picks one of the two firmware multiline
 * parsers per list entry, and then through ParseODFCommandReply2, which parses each block with
 * OdfItem.ParseODFString. GetCachedObjects keeps the first full result in objects, and the
 * name-key lookups read that cache before sending a targeted query. The driver and module given at
 * construction are called directly, so both must be non-null for a query to work.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Represents the object data sent by the Module over the command "LIST "ODF:OBJECTDATA".
    /// </summary>
    public class OdfObjects
    {
        #region Fields
        protected IxteVexDevDrv deviceDriver;
        protected LC1100Module module;
        /// <summary>
        /// True only when both the driver and the module were non-null at construction.
        /// </summary>
        protected bool initialized;

        /// <summary>
        /// Volume name that the instance ParseODFString gives its items; the two-argument
        /// constructor uses "default".
        /// </summary>
        protected string dbVolume;

        /// <summary>
        /// Cache filled only by GetCachedObjects and reset by Initialize; null means not loaded
        /// yet.
        /// </summary>
        protected Dictionary<string, List<OdfItem>> objects;
        #endregion Fields

        #region Constructors

        public OdfObjects(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            Initialize(deviceDriver, module, "default");
        }

        public OdfObjects(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume)
        {
            Initialize(deviceDriver, module, dbVolume);
        }

        #endregion Constructors

        #region Properties

        public bool Initialized
        {
            get
            {
                return initialized;
            }
        }

        #endregion Properties

        #region Methods

        protected void Initialize(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume)
        {
            this.initialized = false;
            this.deviceDriver = deviceDriver;
            this.module = module;
            this.dbVolume = dbVolume;
            this.objects = null;

            // A missing driver or module leaves initialized false, but the given values are still
            // stored.
            if ((deviceDriver == null) || (module == null))
            {
                return;
            }

            this.initialized = true;
        }

        /// <summary>
        /// Gets a Dictionary of all the ODFObjects from the module.
        /// </summary>
        public Dictionary<string, List<OdfItem>> GetObjects()
        {
            // Asks for all objects; a null or rejected reply gives an empty dictionary.
            LCReplyData replyData = this.deviceDriver.Send(this.module, "LIST \"ODF:OBJECTDATA\"");
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                var odfItems = ParseODFCommandReply2(replyData);
                return odfItems;
            }

            return new Dictionary<string, List<OdfItem>>();
        }

        /// <summary>
        /// Gets a cached Dictionary of all the ODFObjects from the module. If the ODFObjects are not present a new query
        /// for the ODFObjects will be started.
        /// </summary>
        public Dictionary<string, List<OdfItem>> GetCachedObjects()
        {
            if (objects == null)
            {
                // An empty result is cached too, so the module is not queried again while the
                // cache is set.
                objects = GetObjects();
            }

            return objects;
        }

        /// <summary>
        /// Gets a Dictionary of the Object types requested.
        /// </summary>
        /// <param name="typeName">The Type name of the Object (e.g "PROCDATA")</param>
        public Dictionary<string, List<OdfItem>> GetObjects(string typeName)
        {
            // For example, typeName PROCDATA sends LIST "ODF:OBJECTS:||PROCDATA".
            LCReplyData replyData = this.deviceDriver.Send(this.module, string.Format("LIST \"ODF:OBJECTS:||{0}\"", typeName));
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                var odfItems = ParseODFCommandReply2(replyData);
                return odfItems;
            }

            return new Dictionary<string, List<OdfItem>>();
        }

        /// <summary>
        /// Gets a Dictonary ofObject data of ODFObject with with id "objectID"
        /// </summary>
        /// <param name="objectID">Object Id of object to be requested</param>
        public Dictionary<string, List<OdfItem>> GetObjectData(int objectID)
        {
            // For example, id 5 sends LIST "ODF:OBJECTDATA:|||5".
            LCReplyData replyData = this.deviceDriver.Send(this.module, string.Format("LIST \"ODF:OBJECTDATA:|||{0}\"", objectID));
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                var odfItems = ParseODFCommandReply2(replyData);
                return odfItems;
            }

            return new Dictionary<string, List<OdfItem>>();
        }

        /// <summary>
        /// Looks for an item with a NAMEKEY child whose value, as a string, equals nameKey, and
        /// returns its objectid child as a string, or an empty string when none is found. Keys
        /// match case-sensitively.
        /// </summary>
        public string GetObjectIdByNameKey(string dbVolume, string nameKey)
        {
            var odfObjectData = GetCachedObjects();
            if(odfObjectData != null)
            {
                // Searches every volume in key order. Find takes only the first NAMEKEY match in
                // each volume, and if that match has no objectid, the search moves on to the next
                // volume.
                if(string.IsNullOrEmpty(dbVolume))
                {
                    foreach(var key in odfObjectData.Keys)
                    {
                        var odfObject = odfObjectData[key].Find(temp =>
                            temp.SubItems.ContainsKey("NAMEKEY") && Convert.ToString(temp.SubItems["NAMEKEY"].Value) == nameKey);

                        if (odfObject != null && odfObject.SubItems.ContainsKey("objectid"))
                            return Convert.ToString(odfObject.SubItems["objectid"].Value);
                    }
                }
                else
                {
                    // Searches only the given volume; an unknown volume gives an empty string.
                    if(odfObjectData.ContainsKey(dbVolume))
                    {
                        var odfObject = odfObjectData[dbVolume].Find(temp =>
                            temp.SubItems.ContainsKey("NAMEKEY") && Convert.ToString(temp.SubItems["NAMEKEY"].Value) == nameKey);

                        if (odfObject != null && odfObject.SubItems.ContainsKey("objectid"))
                            return Convert.ToString(odfObject.SubItems["objectid"].Value);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets a list ofObject data of ODFObject with with id "nameKey"
        /// </summary>
        /// <param name="nameKey">Object Id of object to be requested</param>
        public List<string> GetObjectDataByNameKey(string dbVolume, string nameKey)
        {
            var result = new List<string>();
            LCReplyData replyData;
            // An unknown name key gives an empty id, and the query is still sent as LIST
            // "ODF:OBJECTDATA:|||".
            var objectId = GetObjectIdByNameKey(dbVolume, nameKey);
            replyData = this.deviceDriver.Send(this.module, string.Format("LIST \"ODF:OBJECTDATA:|||{0}\"", objectId));

            if (replyData != null && replyData.IsAcceptedCommand)
            {
                if (replyData.AdditionalLabDeviceData != null)
                {
                    var multilineData = replyData.AdditionalLabDeviceData as LCListData;
                    if (multilineData != null)
                    {
                        foreach (var item in multilineData.Data)
                        {
                            // Collects the raw value lines of every list entry in order, without
                            // parsing.
                            result.AddRange(item.Values);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a Dictionary of all the ODFObjects from the module as JSOn list.
        /// </summary>
        public List<string> GetJSONObjects()
        {
            // Same query as GetObjects, but stops at the JSON strings instead of building OdfItem
            // trees.
            var replyData = this.deviceDriver.Send(this.module, "LIST \"ODF:OBJECTDATA\"");
            return ConvertReplyToJSON(replyData);
        }

        public List<OdfItem> ParseODFString(string json)
        {
            var result = new List<OdfItem>();

            var javaSerializer = new JavaScriptSerializer();
            var dict = javaSerializer.DeserializeObject(json) as Dictionary<string, object>;
            if (dict != null)
            {
                foreach (string key in dict.Keys)
                {
                    result.Add(new OdfItem(dbVolume, key, dict[key]));
                }
            }

            return result;
        }

        /// <summary>
        /// Extract json ODF strings from the reply
        /// </summary>
        public List<string> ConvertReplyToJSON(LCReplyData replyData)
        {
            // Picks the parser the same way as OdfItem.ConvertReplyToJSON: entries starting with
            // '@' go to OdfFirmwareMultiLineDefParser2, and all others to
            // OdfFirmwareMultiLineDefParser.
            var result = new List<string>();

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
                            // Check if new Multiline parser can be used
                            if((item.Values.Count > 0) && (item.Values[0].Trim().StartsWith("@")))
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
        /// Parses the result of the "LIST "ODF:OBJECTDATA:[;[;[;[obj_id_list]]]]"" command
        /// </summary>
        public Dictionary<string, List<OdfItem>> ParseODFCommandReply2(LCReplyData replyData)
        {
            var result = new Dictionary<string, List<OdfItem>>();
            List<string> jsonData;

            jsonData = ConvertReplyToJSON(replyData);

            //just handle the parsing of the data here.
            foreach (string item in jsonData)
            {
                // Strings from OdfFirmwareMultiLineDefParser start with '{', so they land under
                // "default"; the header's volume survives only as the item keyed volumeName.
                var odfItemList = OdfItem.ParseODFString(item);
                if (odfItemList.Count > 0)
                {
                    string volumeName = odfItemList[0].VolumeName;
                    // Later blocks of a volume are appended to the first list stored for it.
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
        /// Parses the result of the "LIST "ODF:OBJECTDATA:[;[;[;[obj_id_list]]]]"" command
        /// </summary>
        public Dictionary<string, List<OdfItem>> ParseODFCommandReply(LCReplyData replyData)
        {
            // Instead of using ConvertReplyToJSON, this joins the first parser's packages with
            // commas and splits that text on '@'.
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
                            string data = PrepareMultilineReply(item.Values.ToArray(), this.dbVolume);

                            // Firmware starts a new JSon block here
                            if (data.Contains("@"))
                            {
                                // Each piece is re-prefixed with '@', so OdfItem.ParseODFString
                                // reads the text up to its first comma as the volume name.
                                string[] jsons = data.Split(new char[] { '@' });
                                foreach (string json in jsons)
                                {
                                    var odfItemList = OdfItem.ParseODFString("@" + json);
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
                            }
                            else
                            {
                                // Without an '@', the whole joined text, e.g. {p1},{p2} for two
                                // packages, is handed over as one JSON value.
                                var odfItemList = OdfItem.ParseODFString(data);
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
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses strings in multiline reply and concats the Strings to parsable format
        /// </summary>
        private static string PrepareMultilineReply(string[] lines, string dbVolume)
        {
            // Every list entry passes through OdfFirmwareMultiLineDefParser only; its packages are
            // joined with commas, and an entry with no lines gives an empty string.
            OdfFirmwareMultiLineDefParser odfFwMlDefParser = new OdfFirmwareMultiLineDefParser();
            return string.Join(",", odfFwMlDefParser.Parse(lines).ToArray());
        }

        protected List<string> GetObjectData()
        {
            // Raw lines of LIST "ODF:OBJECTDATA", with no parsing.
            return QueryListValues("ODF:OBJECTDATA");
        }

        protected List<string> QueryListValues(string listIdentifier)
        {
            var result = new List<string>();

            // Flattens the values of every list entry in order; a null, rejected or non-list reply
            // gives an empty list.
            LCReplyData replyData = this.deviceDriver.Send(this.module, string.Format("LIST \"{0}\"", listIdentifier));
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
                            foreach (var value in item.Values)
                            {
                                result.Add(value);
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion Methods
    }
}
