using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// ODF object data consist of .KEYS and fields. The supported fields are specifec by child classes via Initialize.
    /// ODF object data example:
    /// {".KEYS":{"NAMEKEY":"SimulatorControl2","TYPENAME":"SimulatorControl","dbvolume":"","objectid":0,"usercookie":""},
    ///         "addr1":16, "addr2":60, "interface":"LAN", "mode":"Instrument", "odfstorage":"DataFile", "portnums1":"22", "serial":"141205833"}
    /// </summary>
    public class OdfObjectData
    {

        #region Properties

        /// <summary>
        /// Gets and sets the ODF ".KEYS" "NAMEKEY".
        /// </summary>
        public string NameKey { get; set; }

        /// <summary>
        /// Gets and sets the ODF ".KEYS" "TYPENAME". Text contents of TYPENMAME key are predefined by firmware and available as ODF JSON Reference.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Gets and sets the ODF ".KEYS" "objectid".
        /// </summary>
        public string ObjectID { get; set; }

        /// <summary>
        /// Gets and sets the ODF ".KEYS" "dbvolume".
        /// </summary>
        public string DBVolume { get; set; }

        /// <summary>
        /// Gets and sets the ODF ".KEYS" "usercookie".
        /// </summary>
        public string UserCookie { get; set; }

        /// <summary>
        /// Gets and sets the flag indicating if JSON was deserialized successfully.
        /// </summary>
        public bool InitializationSucceeded { get; protected set; }

        #endregion (Properties)


        #region Construction and initialization

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OdfObjectData()
        {
            Reset();
        }

        /// <summary>
        /// Optional constructor with only deserialized JSON.
        /// </summary>
        /// <param name="json"></param>
        public OdfObjectData(string json)
        {
            // Reset first so that any field a failed parse does not reach stays empty.
            Reset();

            Initialize(json);
        }

        /// <summary>
        /// Assigns JSON to a new initialized object.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public virtual bool AssignJson(string json)
        {
            // Resetting drops the values of any previously assigned JSON.
            Reset();

            return Initialize(json);
        }

        #endregion (Construction)


        #region Serialize/deserialize

        /// <summary>
        /// Create json encoded for ODF commands from the object
        /// </summary>
        /// <returns>JSON encoded for ODF commands</returns>
        public virtual string ToOdfJson()
        {
            // Doubled braces are literal braces. A numeric ObjectID is written unquoted, as a JSON
            // number as in the class example, an empty one as 0, otherwise as a quoted string. The
            // other keys are quoted, escaped strings. Only the .KEYS section is produced.
            long objectIdNumber;
            string objectIdJson = string.IsNullOrEmpty(ObjectID) ? "0" : long.TryParse(ObjectID, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out objectIdNumber)
                ? objectIdNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : JsonConvert.ToString(ObjectID);
            string keySection = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{{\".KEYS\":{{\"NAMEKEY\":{0},\"TYPENAME\":{1},\"dbvolume\":{2},\"objectid\":{3},\"usercookie\":{4}}}}}",
                JsonConvert.ToString(NameKey), JsonConvert.ToString(TypeName), JsonConvert.ToString(DBVolume), objectIdJson, JsonConvert.ToString(UserCookie));
            return keySection;
        }

        #endregion (Serialize/deserialize)


        #region Implements Initialize, IsEquivalent

        /// <summary>
        /// Initialize all field to empty.
        /// </summary>
        public virtual void Reset()
        {
            this.NameKey = string.Empty;
            this.TypeName = string.Empty;
            this.ObjectID = string.Empty;
            this.DBVolume = string.Empty;
            this.UserCookie = string.Empty;
            this.InitializationSucceeded = false;
        }

        /// <summary>
        /// Assigns properties to specified values and sets InitializationSucceeded if no error occurs.
        /// </summary>
        protected virtual bool Initialize(string json)
        {
            try
            {
                this.odfObject = JsonConvert.DeserializeObject<JToken>(json);
                // First is the first property, which must be ".KEYS", and container.First is its
                // key object. Null or empty JSON deserializes to null, so the dereference below
                // throws and the catch reports failure.
                JToken container = this.odfObject == null ? null : this.odfObject.First;

                string value = string.Empty;

                // the parent is always key container
                InitializationSucceeded = GetValueFromToken(container.First, "NAMEKEY", out value, string.Empty);
                NameKey = value;
                // Success needs both NAMEKEY and TYPENAME. dbvolume, objectid and usercookie are
                // optional and default to empty.
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken(container.First, "TYPENAME", out value, string.Empty);
                TypeName = value;
                // SelectToken is case-sensitive, so keys must match the casing shown: NAMEKEY in
                // upper case, dbvolume in lower case.
                GetValueFromToken(container.First, "dbvolume", out value, string.Empty);
                DBVolume = value;
                GetValueFromToken(container.First, "objectid", out value, string.Empty);
                // A numeric objectid is converted to text, for example 0 becomes "0".
                ObjectID = value;
                GetValueFromToken(container.First, "usercookie", out value, string.Empty);
                UserCookie = value;
            }
            catch
            {
                // Any parse or conversion error reports failure. Fields assigned before the error
                // keep their values.
                this.InitializationSucceeded = false;
            }

            return InitializationSucceeded;
        }
        /// <summary>
        /// The parsed document is kept so derived classes can read fields beyond .KEYS.
        /// </summary>
        protected JToken odfObject;

        // helper to find value of the specified element, returning default or true if value was found
        protected bool GetValueFromToken<T>(JToken parent, string path, out T value, T defaultValue)
        {
            if (parent == null)
            {
                value = defaultValue;
                return false;
            }

            JToken token = parent == null ? null : parent.SelectToken(path);
            if (token == null)
            {
                value = defaultValue;
                return false;
            }

            // Convert.ChangeType needs a convertible token. A nested object or array throws, and
            // Initialize catches that.
            value = (T)Convert.ChangeType(token, typeof(T));
            return true;
        }

        #endregion (Implements Initialize, IsEquivalent)		

    }

}
