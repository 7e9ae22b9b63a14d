/*
 * Keeps each setting as one row of a SQLite table keyed by name, with the value serialized as JSON
 * by Json.NET and a UTC time stamp. Set serializes the value, stores it with InsertOrReplace and
 * then raises UserSettingChanged. Get deserializes the JSON back into the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// User settings in a SQLite table: one row a name, the value as JSON, with the time of its
    /// last change. With CanWrite false, Set leaves the table as it is.
    /// </summary>
    public class UserSettingsSQLite : IUserSettings
    {
        [Table("UserSettings")]
        private class Row
        {
            /// <summary>
            /// Name is the primary key, so writing a name that already exists replaces its row
            /// instead of adding one.
            /// </summary>
            [PrimaryKey]
            public string Name { get; set; }

            public string Value { get; set; }

            public DateTime TimeStampUTC { get; set; }
        }

        private readonly SQLiteConnection con;
        /// <summary>
        /// True only for a connection this class opened from a path, so Dispose closes only
        /// connections it opened.
        /// </summary>
        private readonly bool ownsConnection;

        public event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;

        public UserSettingsSQLite(string dbPath)
            : this(new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache, true))
        {
            ownsConnection = true;
        }

        public UserSettingsSQLite(SQLiteConnection con)
        {
            this.con = con;
            // Creates the table if it does not exist, so a new database file works at once.
            con.CreateTable<Row>();
        }

        public bool CanWrite { get; set; } = true;

        public IDictionary<string, string> GetAll()
        {
            // Values are returned as the stored JSON text, e.g. 5 for an int or "abc", with its
            // quotes, for a string.
            return con.Table<Row>().ToList().ToDictionary(r => r.Name, r => r.Value);
        }

        public T Get<T>(string name)
        {
            return Get(name, default(T));
        }

        public T Get<T>(string name, T defaultValue)
        {
            Row row = con.Find<Row>(name);
            // A missing row or a null value gives defaultValue, and nothing is written back.
            return row == null || row.Value == null ? defaultValue : JsonConvert.DeserializeObject<T>(row.Value);
        }

        public void Set<T>(string name, T value)
        {
            if (!CanWrite)
                return;
            SetRaw(name, JsonConvert.SerializeObject(value), DateTime.UtcNow);
            UserSettingChanged?.Invoke(this, new UserSettingChangedEventArgs(name));
        }

        /// <summary>
        /// Stores a value that is already JSON, with its time stamp.
        /// </summary>
        public void SetRaw(string name, string value, DateTime timeStampUTC)
        {
            // Unlike Set, this ignores CanWrite and raises no event.
            con.InsertOrReplace(new Row { Name = name, Value = value, TimeStampUTC = timeStampUTC });
        }

        public void ClearAll()
        {
            // Removes every row without raising UserSettingChanged.
            con.DeleteAll<Row>();
        }

        public bool ValueExists(string name)
        {
            return con.Find<Row>(name) != null;
        }

        public void Dispose()
        {
            if (ownsConnection)
                con.Dispose();
        }
    }
}
