// Stand-in (see Program.cs): the object store (ODF) of a module, where a control screen keeps
// objects such as the 2D-LC capillaries under their name key. Not a model of real hardware.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LicopModuleStandIn
{
    /// <summary>
    /// ODF:NEW 'volume','json' starts an object, ODF:ADDJSON 'json' adds to its text, ODF:CLOSE
    /// stores it in the volume under its NAMEKEY (replacing the object of that key);
    /// LIST "ODF:OBJECTDATA:volume|namekey" lists it as @'volume','json' (nothing for an unknown key).
    /// </summary>
    public abstract partial class StandInModule
    {
        private readonly Dictionary<string, Dictionary<string, string>> mOdf = new Dictionary<string, Dictionary<string, string>>();
        private string mOdfVolume;
        private StringBuilder mOdfObject;

        /// <summary>The JSON of the object under the name key in the volume; null if there is none.</summary>
        public string OdfObject(string volume, string nameKey)
        {
            lock (Sync)
            {
                Dictionary<string, string> objects;
                string json;
                return mOdf.TryGetValue(volume, out objects) && objects.TryGetValue(nameKey, out json) ? json : null;
            }
        }

        /// <summary>Stores the object in the volume under its name key.</summary>
        public void AddOdfObject(string volume, string json)
        {
            lock (Sync)
            {
                Match key = Regex.Match(json, "\"NAMEKEY\":\"([^\"]*)\"");
                if (!key.Success)
                    throw new System.ArgumentException(json);
                if (!mOdf.ContainsKey(volume))
                    mOdf[volume] = new Dictionary<string, string>();
                mOdf[volume][key.Groups[1].Value] = json;
            }
        }

        private string Odf(string header, string argument)
        {
            switch (header)
            {
                case "ODF:NEW":
                    int comma = argument.IndexOf("','", System.StringComparison.Ordinal);
                    if (comma < 0)
                        throw new System.ArgumentException(argument);
                    mOdfVolume = argument.Substring(0, comma).Trim('\'');
                    mOdfObject = new StringBuilder(argument.Substring(comma + 3).TrimEnd('\''));
                    return "";
                case "ODF:ADDJSON":
                    if (mOdfObject == null)
                        throw new System.InvalidOperationException();
                    mOdfObject.Append(argument.Trim('\''));
                    return "";
                case "ODF:CLOSE":
                    if (mOdfObject == null)
                        throw new System.InvalidOperationException();
                    string json = mOdfObject.ToString();
                    mOdfObject = null;
                    AddOdfObject(mOdfVolume, json);
                    return "";
                default:
                    return null;
            }
        }

        /// <summary>The values of an ODF list (ODF:OBJECTDATA:volume|namekey); null for another list.</summary>
        private IEnumerable<string> OdfValues(string name)
        {
            const string Prefix = "ODF:OBJECTDATA:";
            int bar = name.IndexOf('|');
            if (!name.StartsWith(Prefix, System.StringComparison.Ordinal) || bar < 0)
                return null;
            string volume = name.Substring(Prefix.Length, bar - Prefix.Length);
            string json = OdfObject(volume, name.Substring(bar + 1));
            return json == null ? Enumerable.Empty<string>() : new[] { "@'" + volume + "','" + json + "'" };
        }
    }
}
