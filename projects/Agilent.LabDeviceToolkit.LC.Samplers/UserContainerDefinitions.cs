/*
 * Turns JSON container definitions into ODF command lists and reads name keys and volumes out of
 * them. Definitions come either as text or, through GetAddCommands and GetNameKeyAndUserName, from
 * a resource looked up by name. CreateAddCommands sends the first line in ODF:NEW and each later
 * line in ODF:ADDJSON. FindSubstring pulls the first quoted value after a key, and SplitOdfNameKey
 * separates a leading name key from a user name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Class that provides JSON-based definition of user container types.
    /// </summary>
    class UserContainerDefinitions
    {
        public static List<string> GetAddCommands(string dbVolume, string containerDefinitionName)
        {
            // A missing resource gives null, which CreateAddCommands turns into an empty list.
            var addJson = Samplers.UserContainerDefinitionsFromODF.ResourceManager.GetString(containerDefinitionName);
            return CreateAddCommands(dbVolume, addJson);
        }

        public static List<string> CreateAddCommands(string dbVolume, string containerDefinition)
        {
            var odfCommandList = new List<string>();
            if (!string.IsNullOrEmpty(containerDefinition))
            {
                // Removes this literal text wherever it occurs, before splitting into lines.
                containerDefinition = containerDefinition.Replace("@'a2psamplerafracorack',", "");
                // Each newline character is a separator and empty entries are dropped, so CRLF
                // pairs and blank lines produce no commands.
                var lines = containerDefinition.Split(System.Environment.NewLine.ToCharArray().ToArray(), System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {            
                    if (odfCommandList.Count == 0)
                    {
                        // Only the first line names the volume. Lines are inserted as they are,
                        // without added quotes.
                        odfCommandList.Add(string.Format("ODF:NEW '{0}',{1}", dbVolume, line));
                    }
                    else
                    {
                        odfCommandList.Add($"ODF:ADDJSON {line}");
                    }
                }

                // CLOSE is added only after at least one line, so empty input gives an empty list.
                if (odfCommandList.Count > 0)
                {
                    odfCommandList.Add("ODF:CLOSE");
                }
            }
            return odfCommandList;
        }

        /// <summary>
        /// Returns false with all outputs empty when no non-empty NAMEKEY value is found. A
        /// resource with the same name plus _UserName, when non-empty, overrides the user name.
        /// </summary>
        public static bool GetNameKeyAndUserName(string containerDefinitionName, out string odfNameKey, out string nameKey, out string userName)
        {
            var containerDefinition = Samplers.UserContainerDefinitionsFromODF.ResourceManager.GetString(containerDefinitionName);
            if (FindSubstring(containerDefinition, "\"NAMEKEY\":\"", "\"", out odfNameKey) == false)
            {
                nameKey = string.Empty;
                userName = string.Empty;
                return false;
            }
            SplitOdfNameKey(odfNameKey, out nameKey, out userName);
            var res = Samplers.UserContainerDefinitionsFromODF.ResourceManager.GetString(containerDefinitionName + "_UserName");
            if (!string.IsNullOrEmpty(res))
            {
                userName = res;
            }
            return true;
        }

        public static bool GetDBVolume(string containerDefinition, out string dbVolume)
        {
            return FindSubstring(containerDefinition, "\"dbvolume\":\"", "\"", out dbVolume);
        }

        private static bool FindSubstring(string containerDefinition, string startToken, string endToken, out string substring )
        {
            substring = string.Empty;
            if( !string.IsNullOrEmpty(containerDefinition) && containerDefinition.Contains(startToken))
            {
                int start = containerDefinition.IndexOf(startToken, 0) + startToken.Length;
                // Searching from start means a closing quote right after the start token is
                // found, so an empty value gives end equal to start and returns false.
                int end = containerDefinition.IndexOf(endToken, start);
                if( end > start)
                {
                    substring = containerDefinition.Substring(start, end - start);
                    return true;
                }
            }
            return false;
        }


        public static void SplitOdfNameKey(string odfNameKey, out string nameKey, out string userName)
        {
            if (!string.IsNullOrEmpty(odfNameKey))
            {
                var tokens = odfNameKey.Split(new char[] { ' ' });
                // Example: "G1-A Deep Plate" gives name key G1-A and user name Deep Plate. Without
                // a leading G token containing a hyphen, both outputs are the whole string.
                if (tokens.Length > 1 && tokens[0].StartsWith("G") && tokens[0].Contains("-"))
                {
                    nameKey = tokens[0];
                    // Removing the first token plus one space keeps the rest verbatim, including
                    // any further spaces.
                    userName = odfNameKey.Remove(0, nameKey.Length + 1);
                }
                else
                {
                    nameKey= odfNameKey;
                    userName = nameKey;
                }
            }
            else
            {
                nameKey = string.Empty;
                userName = string.Empty;
            }
        }
    }
}
