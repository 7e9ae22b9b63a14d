using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// OPEN special requests related to outside data file (ODF).
    /// </summary>
    public class OdfHelpers
    {
        #region ODF JSON object helpers


        /// <summary>
        /// Post-process data received from LIST "ODF:" query.
        /// </summary>
        /// <param name="listData"></param>
        /// <returns></returns>
        public static List<string> PreprocessODFReply(LCListData listData)
        {
            // One reply can hold several objects. A value starting with "@" opens a new object and
            // all following values are appended to it. The object text is reset for each record,
            // so an object never spans two records.
            List<string> dataRecords = new List<string>();
            if (listData == null || listData.Data == null)
                return dataRecords;

            foreach (var record in listData.Data)
            {
                string oneJson = string.Empty;
                for (int ndx = 0; ndx < record.Values.Count; ndx++)
                {
                    if (record.Values[ndx].Trim().StartsWith("@"))
                    {
                        // Flush the object collected so far before the new "@" value replaces it.
                        if (!string.IsNullOrEmpty(oneJson))
                        {
                            dataRecords.Add(oneJson);
                        }
                        oneJson = record.Values[ndx].Trim();
                        // Keeps only the second non-empty piece around "','". Text before the
                        // first separator is dropped, and so is any text after a second one.
                        oneJson = oneJson.Split(new string[] { "','" }, StringSplitOptions.RemoveEmptyEntries )[1];
                        // Doubled single quotes are removed entirely, not turned into one quote.
                        oneJson = oneJson.Replace("''", string.Empty);
                        oneJson = oneJson.Trim(new char[] { '\'' });
                        continue;
                    }
                    // Continuation chunks are joined with no separator, so a chunk boundary inside
                    // a JSON string adds no characters.
                    oneJson += record.Values[ndx].Trim(new char[] { ' ', '\'' }).Replace("''", string.Empty);
                }
                // The last object of a record has no following "@" value to trigger its flush.
                if (!string.IsNullOrEmpty(oneJson))
                {
                    dataRecords.Add(oneJson);
                }
            }
            return dataRecords;
        }

        /// <summary>
        /// Send LIST "ODF:OBJECTDATA:" command and return the data as list of JSONs.
        /// </summary>
        /// <param name="deviceDriver"></param>
        /// <param name="module"></param>
        /// <param name="dbVolume"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static List<string> GetOdfObjectData(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume, string typeName)
        {
            if (deviceDriver == null || module == null)
                return new List<string>();

            // Volume and type name are separated by "||" here. The name-key query in
            // GetOdfObjectByNameKey uses a single "|".
            string odfCmd = string.Format("LIST \"ODF:OBJECTDATA:{0}||{1}\"", dbVolume, typeName);
            LCReplyData reply = deviceDriver.Send(module, odfCmd);
            // A missing, rejected or non-list reply gives an empty list, never null, so callers
            // can iterate without checks.
            if (reply == null || !reply.IsAcceptedCommand || reply.AdditionalLabDeviceData == null || !(reply.AdditionalLabDeviceData is LCListData))
                return new List<string>();

            return PreprocessODFReply( reply.AdditionalLabDeviceData as LCListData);
        }

        /// <summary>
        /// Send LIST "ODF:OBJECTS:" command and return the list of JSONs.
        /// </summary>
        /// <param name="deviceDriver"></param>
        /// <param name="module"></param>
        /// <param name="dbVolume"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static List<string> GetOdfObjects(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume, string typeName)
        {
            if (deviceDriver == null || module == null)
                return new List<string>();

            string odfCmd = string.Format("LIST \"ODF:OBJECTS:{0}||{1}\"", dbVolume, typeName);
            LCReplyData reply = deviceDriver.Send(module, odfCmd);
            if (reply == null || !reply.IsAcceptedCommand || reply.AdditionalLabDeviceData == null || !(reply.AdditionalLabDeviceData is LCListData))
                return new List<string>();

            return PreprocessODFReply(reply.AdditionalLabDeviceData as LCListData);
        }

        /// <summary>
        /// Send LIST "ODF:OBJECTDATA:" command and return the data as JSON. ODF:OBJECTDATA expected to return single object.
        /// </summary>
        /// <param name="deviceDriver"></param>
        /// <param name="module"></param>
        /// <param name="dbVolume"></param>
        /// <param name="nameKey"></param>
        /// <returns></returns>
        public static string GetOdfObjectByNameKey(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume, string nameKey)
        {
            if (deviceDriver == null || module == null)
                return string.Empty;

            string odfCmd = string.Format("LIST \"ODF:OBJECTDATA:{0}|{1}\"", dbVolume, nameKey);
            LCReplyData reply = deviceDriver.Send(module, odfCmd);
            if (reply == null || !reply.IsAcceptedCommand || reply.AdditionalLabDeviceData == null || !(reply.AdditionalLabDeviceData is LCListData))
                return string.Empty;

            List<string> dataRecords = PreprocessODFReply(reply.AdditionalLabDeviceData as LCListData);
            // Only the first object is returned. Any further objects in the reply are ignored.
            if (dataRecords.Count > 0)
            {
                return dataRecords[0];
            }

            return string.Empty;
        }

        /// <summary>
        /// returns the first ODF object that has NAMEKEY "nameKey"
        /// </summary>
        /// <param name="deviceDriver"></param>
        /// <param name="module"></param>
        /// <param name="dbVolume"></param>
        /// <param name="typeName"></param>
        /// <param name="nameKey"></param>
        /// <returns></returns>
        public static string FindOdfObjectByNameKey(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume, string typeName, string nameKey)
        {
            List<string> objectDataList = GetOdfObjectData(deviceDriver, module, dbVolume, typeName);
            foreach (string objectData in objectDataList)
            {
                // This is a text match, not JSON parsing. NAMEKEY must be the first key inside
                // .KEYS, with no whitespace. The closing quote stops "SimulatorControl" from
                // matching "SimulatorControl2".
                if (objectData.Contains(string.Format("{{\".KEYS\":{{\"NAMEKEY\":\"{0}\"", nameKey)))
                {
                    return objectData;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Add ODF JSON via ODF:NEW, ODF:ADDJSON, and ODF:CLOSE commands
        /// </summary>
        /// <param name="deviceDriver"></param>
        /// <param name="module"></param>
        /// <param name="dbVolume"></param>
        /// <param name="jsonOdfObjectData"></param>
        /// <returns></returns>
        public static LCReplyData AddOdfObjectData(IxteVexDevDrv deviceDriver, LC1100Module module, string dbVolume, string jsonOdfObjectData)
        {
            return SendCommands(deviceDriver, module, CreateOdfAddCommands(dbVolume, jsonOdfObjectData).ToArray() );
        }

        /// <summary>
        /// Splits the JSON into chunks of at most 80 characters: ODF:NEW with the volume and the
        /// first chunk, ODF:ADDJSON for each further chunk, then ODF:CLOSE. Example: 200 characters
        /// give NEW(80), ADDJSON(80), ADDJSON(40), CLOSE. Null or empty JSON gives no commands.
        /// </summary>
        public static List<string> CreateOdfAddCommands(string dbVolume, string jsonOdfObjectData )
        {
            List<string> addOdfCommands = new List<string>();
            if (!string.IsNullOrEmpty(jsonOdfObjectData))
            {
                if (jsonOdfObjectData.Trim().StartsWith("@"))
                {
                    // A raw reply value starting with "@" is reduced to the text after the first
                    // "','".
                    jsonOdfObjectData = jsonOdfObjectData.Trim().Split(new string[] { "','" }, StringSplitOptions.RemoveEmptyEntries)[1];
                }
                foreach (string cmd in SplitString(jsonOdfObjectData, 80))
                {
                    if (addOdfCommands.Count == 0)
                    {
                        addOdfCommands.Add(string.Format("ODF:NEW '{0}','{1}'", dbVolume, cmd));
                        continue;
                    }
                    addOdfCommands.Add(string.Format("ODF:ADDJSON '{0}'", cmd));
                }
                if (addOdfCommands.Count > 0)
                {
                    addOdfCommands.Add("ODF:CLOSE");
                }
            }
            return addOdfCommands;
        }

        #endregion (ODF JSON object helpers)


        #region Helper functions

        /// <summary>
        /// Send commands to the instrument and return the reply data from the last command.
        /// If there was an error, stop sending and return last data any available.
        /// </summary>
        /// <param name="deviceDriver"></param>
        /// <param name="module"></param>
        /// <param name="commands"></param>
        /// <returns></returns>
        public static LCReplyData SendCommands(IxteVexDevDrv deviceDriver, LC1100Module module, string[] commands )
        {
            // A fresh reply object is returned when nothing is sent.
            LCReplyData replyData = new LCReplyData();

            if (deviceDriver == null || module == null || commands == null || commands.Length == 0)
                return replyData;

            foreach (string command in commands)
            {
                if (string.IsNullOrEmpty(command))
                    continue;

                replyData = deviceDriver.Send(module, command);
                // Stops at the first rejected command and returns that reply. If ODF:ADDJSON is
                // rejected, ODF:CLOSE is never sent.
                if (!replyData.IsAcceptedCommand)
                    break;
            }

            return replyData;
        }

        private static IEnumerable<string> SplitString(string str, int maxLength)
        {
            // The last chunk holds the remainder. Example: 85 characters with maxLength 80 give 80
            // and 5. An empty string yields no chunks.
            for (int index = 0; index < str.Length; index += maxLength)
            {
                yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
            }
        }

        #endregion(Helper functions)

    }
}
