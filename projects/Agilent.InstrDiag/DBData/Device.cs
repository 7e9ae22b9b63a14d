using System;
using System.ComponentModel;
using SQLite;

namespace Agilent.InstrDiag.DBData
{
    /// <summary>
    /// Maps to the "Devices" table; entries are looked up by the indexed type and serial number.
    /// LicenseCount starts at 1 both in new objects and as the column default, so rows created
    /// either way agree.
    /// </summary>
    [Table("Devices")]
    public class Device
    {
        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Add-On the device type is part of
        /// </summary>
        public string AddonType { get; set; }

        /// <summary>
        /// Gets or sets the device type
        /// </summary>
        [Indexed]
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the device serial number
        /// </summary>
        [Indexed]
        public string DeviceSerial { get; set; }

        /// <summary>
        /// Gets or sets the time when the device's data file data was uploaded/updated (in UTC)
        /// </summary>
        public DateTime LastUpdateUTC { get; set; }

        /// <summary>
        /// Gets or sets the hostname of the PC that currently contains the device's data file
        /// </summary>
        public string LastUploaderHostname { get; set; }

        /// <summary>
        /// Gets or sets the number of times a license is detected for this SN
        /// </summary>
        [NotNull]
        [DefaultValue(1)]
        public int LicenseCount { get; set; } = 1;

        /// <summary>
        /// Gets or sets a small description about the license status
        /// </summary>
        public DeviceLicenseStatus LicenseStatus { get; set; }
    }
}
