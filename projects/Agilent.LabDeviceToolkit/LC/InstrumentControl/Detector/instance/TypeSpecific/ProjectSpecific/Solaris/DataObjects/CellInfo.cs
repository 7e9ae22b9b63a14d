/*
 * Describes a flow cell as read from JSON with Newtonsoft.Json. Raw numeric fields are exposed
 * again as TimeSpan, DateTime and bool views, which are computed on each get. Properties without
 * JsonProperty map by their own names.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.DataObjects
{
    using System;
    using Newtonsoft.Json;

    public class CellInfo
    {
        public string ProductNumber { get; set; } = string.Empty;

        public string SerialNumber { get; set; } = string.Empty;

        public string SerialNumberCuvette { get; set; } = string.Empty;

        public int CellVolume { get; set; }

        [JsonProperty("exposureTime")]
        public long ExposureTimeSeconds { get; set; }

        /// <summary>
        /// Example: an ExposureTimeSeconds of 90 gives one minute and thirty seconds.
        /// </summary>
        [JsonIgnore]
        public TimeSpan ExposureTime
        {
            get { return TimeSpan.FromSeconds(this.ExposureTimeSeconds); }
        }

        [JsonProperty("manufacturingDate")]
        public ulong ManufacturingDateUnixTimeStamp { get; internal set; }

        /// <summary>
        /// The ulong is cast to long before conversion, and the DateTime returned is the UTC moment
        /// from DateTimeOffset with Kind Unspecified; it has no JsonIgnore, so it is also written
        /// when the object is serialized.
        /// </summary>
        public DateTime ManufacturingDate
        {
            get { return DateTimeOffset.FromUnixTimeSeconds((long)this.ManufacturingDateUnixTimeStamp).DateTime; }
        }

        [JsonProperty("operatingTimeTC")]
        public uint OperatingTimeTCSeconds { get; set; }

        [JsonIgnore]
        public TimeSpan OperatingTimeTC
        {
            get { return TimeSpan.FromSeconds(this.OperatingTimeTCSeconds); }
        }

        [JsonProperty("pressureLimit")]
        public int PressureLimitBar { get; set; }

        [JsonProperty("temperatureControlled")]
        public int TemperatureControlledInt { get; set; }

        /// <summary>
        /// Any nonzero raw value counts as true; like ManufacturingDate, it is also written on
        /// serialization.
        /// </summary>
        public bool TemperatureControlled
        {
            get { return this.TemperatureControlledInt != 0; }
        }

        /// <summary>
        /// Returns whatever DeserializeObject yields; members absent from the JSON keep their
        /// defaults, such as the empty strings.
        /// </summary>
        internal static CellInfo FromJsonString(string json)
        {
            return JsonConvert.DeserializeObject<CellInfo>(json);
        }
    }
}
