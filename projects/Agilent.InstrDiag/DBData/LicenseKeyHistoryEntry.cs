using System;
using Agilent.InstrDiag.Controller.Licensing;
using SQLite;

namespace Agilent.InstrDiag.DBData
{
    /// <summary>
    /// One row per add or remove of a license key; Key, timestamp and action together identify an
    /// event.
    /// </summary>
    [Table("LicenseKeyHistory")]
    public class LicenseKeyHistoryEntry
    {
        private string key;

        /// <summary>
        /// Gets or sets the ID
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the license key
        /// </summary>
        [Column("LicenseKey")]
        public string Key
        {
            get => key;
            set
            {
                LicenseKey license = new LicenseKey(value);
                if (license.KeyIsValid == false)
                {
                    throw new InvalidOperationException("The passed key isn´t valid!");
                }
                // Stores the normalized text from LKToString rather than the raw input, so equal
                // keys compare equal in Equals and in the database. Invalid keys throw here,
                // including when sqlite-net loads a stored row.
                key = license.LKToString();
            }
        }

        /// <summary>
        /// Gets or sets a timestamp when the event occured (Added, Deleted)
        /// </summary>
        public DateTime TimeStampUTC { get; set; }

        /// <summary>
        /// Gets or sets the action that occured
        /// </summary>
        public LicenseKeyAction Action { get; set; }

        /// <summary>
        /// Gets the license key object
        /// </summary>
        [Ignore]
        public LicenseKey LicenseKey => new LicenseKey(Key);

        /// <summary>
        /// Equality uses Key, TimeStampUTC and Action only; Id is ignored, so a stored row equals
        /// an unsaved entry for the same event.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is LicenseKeyHistoryEntry)
            {
                LicenseKeyHistoryEntry other = obj as LicenseKeyHistoryEntry;
                return (other.Key == this.Key && other.TimeStampUTC.Equals(this.TimeStampUTC) && other.Action == this.Action);
            }
            else
            {
                return false;
            }
        }
    }
}
