/*
 * Keeps named user settings as rows of one DataTable named UserSettings inside a DataSet. Each row
 * holds the name, the type name, the serialized value and, for a value first read with a default,
 * that default. LoadFrom picks the store (a binary file, a base64 string in the app settings, or
 * an XML file) and remembers it, so Save and the AutoSave paths in Set and Dispose write back to
 * the same place. Every read and write goes through GetTable, which finds or adds the table and
 * its four string columns, and locks on the instance.
 */
using Agilent.InstrDiag.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.Win32;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

namespace Agilent.InstrDiag.Ctrl
{
    #region Legacy

    /// <summary>
    /// A legacy implementation of user settings that is backed by a dataset.
    /// </summary>
    class UserSettingsLegacy : IUserSettings
    {
        /// <summary>
        /// The name of the single table, and also the name of the DataSet created when nothing is
        /// loaded.
        /// </summary>
        const string TABLE_NAME = "UserSettings";

        /// <summary>
        /// Set by the parameterless constructor, or replaced on each LoadFrom call.
        /// </summary>
        DataSet dataSet;
        /// <summary>
        /// When null, Save writes nothing for the two file formats; the appset format does not use
        /// it.
        /// </summary>
        string location = null;
        /// <summary>
        /// When true, Set saves after each change and Dispose saves pending changes.
        /// </summary>
        public bool AutoSave { get; set; } = true;
        Type[] nonBinaryTypes = new Type[] { typeof(int), typeof(bool) };
        UserSettingsStorageFormat storageFormat = UserSettingsStorageFormat.BINARY;

        private sealed class DataSetOnlyBinder : SerializationBinder
        {
            static readonly Type[] allowedTypes = { typeof(DataSet), typeof(Version), typeof(SerializationFormat), typeof(SchemaSerializationMode) };

            /// <summary>
            /// Resolves a type only when its full name matches one in allowedTypes; the assembly
            /// name is not compared. Any other type throws SerializationException, which ends the
            /// deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type t in allowedTypes)
                {
                    if (t.FullName == typeName)
                        return t;
                }
                throw new SerializationException("Unexpected type in user settings: " + typeName);
            }
        }

        public bool HasChanges
        {
            // True once any row is added or edited after loading. Save does not accept the
            // changes, so this stays true after a save.
            get { return dataSet.HasChanges(); }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public UserSettingsStorageFormat StorageFormat
        {
            get { return storageFormat; }
            set { storageFormat = value; }
        }

        public event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;


        /// <summary>
        /// Creates a new instance of the UserSetting class by loading the user setting XML file specified.
        /// </summary>
        /// <param name="location">The file to load.</param>
        public UserSettingsLegacy(UserSettingsStorageFormat storageFormat, string location)
        {
            // LoadFrom sets dataSet, storageFormat and location. A missing file or an empty appset
            // string gives an empty DataSet rather than an error.
            LoadFrom(storageFormat, location);
        }

        /// <summary>
        /// Creates a new instance of the UserSettings class.
        /// </summary>
        public UserSettingsLegacy()
        {
            // No location is set, so Save writes nothing until LoadFrom or Location supplies one.
            dataSet = new DataSet();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Saves only when there are pending changes and AutoSave is on. A failing save escapes
            // before the DataSet is disposed.
            if (AutoSave && dataSet.HasChanges())
            {
                try
                {
                    Save();
                }
                catch (Exception)
                {
                    throw;
                }
            }

            if (disposing)
            {
                try
                {
                    dataSet.Dispose();
                }
                catch { } // just shutting down; nothing can be done
            }
        }


        public bool CanWrite => true;

        /// <summary>
        /// Get the value of a user setting.
        /// </summary>
        public T Get<T>(string name)
        {
            // The instance itself is the lock, shared by every reading and writing method here.
            lock (this)
            {
                DataTable dataTable = GetTable(false);
                // If there is no table yet, none is created and the result is default(T), e.g. 0
                // for int or null for string.
                if (dataTable == null)
                    return default(T);

                // Single quotes are doubled for the Select filter, so the name a'b becomes Name =
                // 'a''b' and matches literally.
                string expression = $"Name = '{name?.Replace("'", "''")}'";
                var result = dataTable.Select(expression);
                if (result.Length > 0)
                {
                    // Only the first matching row is read, and its stored string is converted back
                    // into T by DeserializeValue.
                    return (T)UserSettings.DeserializeValue((string)result[0]["Value"], typeof(T));
                }
                return default(T);
            }
        }

        /// <summary>
        /// Get the value of a user setting.  If the specified user setting does not exist, 
        /// the default value provided is returned.
        /// </summary>
        public T Get<T>(string name, T defaultValue)
        {
            lock (this)
            {
                // Unlike Get(name), this creates the table, because a missing setting is written
                // as a new row.
                DataTable dataTable = GetTable(true);
                if (dataTable == null)
                    return defaultValue;

                string expression = $"Name = '{name?.Replace("'", "''")}'";
                var result = dataTable.Select(expression);
                if (result.Length > 0)
                {
                    var value = (T)UserSettings.DeserializeValue((string)result[0]["Value"], typeof(T));
                    return value;
                }
                else
                {
                    //Save it back as a default value
                    var row = dataTable.NewRow();
                    // The new row is neither saved nor announced by an event here; a later Save
                    // writes it, e.g. from Set or from Dispose with AutoSave.
                    row["Name"] = name;
                    // typeof(T).ToString() gives e.g. System.Int32 for int, which GetAll later
                    // resolves with Type.GetType.
                    row["Type"] = typeof(T).ToString();
                    row["Value"] = UserSettings.SerializeValue(defaultValue);
                    // Default is filled only here; Set never changes it.
                    row["Default"] = UserSettings.SerializeValue(defaultValue);
                    dataTable.Rows.Add(row);
                    return defaultValue;
                }
            }
        }

        public IDictionary<string, string> GetAll()
        {
            lock (this)
            {
                DataTable dataTable = GetTable(false);
                // Returns null, not an empty dictionary, when there is no table or the table has
                // no rows.
                if (dataTable == null)
                    return null;

                if (dataTable.Rows.Count > 0)
                {
                    IDictionary<string, string> scopeSettings = new Dictionary<string, string>();
                    foreach (DataRow r in dataTable.Rows)
                    {
                        try
                        {
                            // The value is read back as the type named in its Type column and
                            // re-serialized as JSON, so an int stored as System.Int32 comes out as
                            // e.g. 5. A later row with the same name overwrites an earlier one.
                            scopeSettings[(string)r["Name"]] = JsonConvert.SerializeObject(UserSettings.DeserializeValue((string)r["Value"], Type.GetType((string)r["Type"])));
                        }
                        catch (Exception e)
                        {
                            // A row that cannot be converted is logged and left out; the other
                            // rows are still returned.
                            FileLogger.Write(LogCategory.Application, LogLevel.Verbose, "Could not deserialize value from LegacyUserSettings: " + (string)r["Name"] + " Type: " + (string)r["Type"], e);
                        }
                    }
                    return scopeSettings;
                }

                return null;
            }
        }

        /// <summary>
        /// Loads settings from the current location (assumed default if unspecified).
        /// </summary>
        public void Load()
        {
            // Reloads from the format and place last given. If none was given, this uses binary
            // format and a null location, for which File.Exists is false, so an empty DataSet is
            // made.
            LoadFrom(storageFormat, location);
        }

        /// <summary>
        /// Loads settings from the specified location.
        /// </summary>
        /// <param name="fileName">The path to the file to load settings from.</param>
        public void LoadFrom(string fileName)
        {
            // A bare path is always read as a binary store.
            LoadFrom(UserSettingsStorageFormat.BINARY, fileName);
        }

        /// <summary>
        /// Loads settings from the specified location and storage format.
        /// </summary>
        public void LoadFrom(UserSettingsStorageFormat storageFormat, string location)
        {

            // Stored before reading, so that Save later writes in the same format to the same
            // place.
            this.storageFormat = storageFormat;
            this.location = location;

            switch (storageFormat)
            {
                case UserSettingsStorageFormat.BINARY:
                    // An existing file is read with the restricted binder; a missing file gives an
                    // empty DataSet instead.
                    if (File.Exists(location))
                    {
                        // Read in the file as a binary serialized store of a dataset.  Preserves numeric/boolean type naming.
                        using (FileStream fileStream = File.Open(location, FileMode.Open))
                        {
                            dataSet = new BinaryFormatter { Binder = new DataSetOnlyBinder() }.Deserialize(fileStream) as DataSet;
                        }
                    }
                    else
                    {
                        dataSet = new DataSet(TABLE_NAME);
                    }
                    break;
                case UserSettingsStorageFormat.BINARY_BASE64_APPSET:
                    // Read in a base64 encoded serialized store of the dataset from appsetting file UserSettings element.
                    if (!string.IsNullOrEmpty(AppSet.Settings.UserSettings))
                    {
                        // The string is base64 text of the same binary form that Save writes for
                        // this format.
                        byte[] rawdata = Convert.FromBase64String(AppSet.Settings.UserSettings);
                        using (MemoryStream memoryStream = new MemoryStream(rawdata, 0, rawdata.Length))
                        {
                            memoryStream.Write(rawdata, 0, rawdata.Length);
                            // The stream is rewound to the start before deserializing.
                            memoryStream.Position = 0;
                            dataSet = new BinaryFormatter { Binder = new DataSetOnlyBinder() }.Deserialize(memoryStream) as DataSet;
                        }
                    }
                    else
                    {
                        dataSet = new DataSet(TABLE_NAME);
                    }

                    break;

                case UserSettingsStorageFormat.XML:
                    // Read in the file as a flat xml representation of the dataset.  Will not preserve 
                    // numeric/boolean type naming.
                    dataSet = new DataSet(TABLE_NAME);
                    // The DataSet is made first, so a missing XML file leaves it empty. ReadXml
                    // then adds the table and columns found in the file.
                    if (File.Exists(this.location))
                    {                        
                        dataSet.ReadXml(this.location);
                    }
                    break;
            }
        }

 


        /// <summary>
        /// Writes out any changes made to the user setting file.
        /// </summary>
        public void Save()
        {
            // The file formats need a location, and without one Save returns silently. The appset
            // format writes whatever the location is.
            if (storageFormat != UserSettingsStorageFormat.BINARY_BASE64_APPSET && null == this.location) return;

            switch (storageFormat)
            {
                case UserSettingsStorageFormat.BINARY:
                    // FileMode.Create replaces any existing file with the whole DataSet.
                    using (FileStream fileStream = File.Open(location, FileMode.Create))
                    {
                        BinaryFormatter stream = new BinaryFormatter();
                        stream.Serialize(fileStream, dataSet);
                    }
                    break;
                case UserSettingsStorageFormat.BINARY_BASE64_APPSET:
                    MemoryStream memStr = new MemoryStream();
                    BinaryFormatter binStr = new BinaryFormatter();
                    binStr.Serialize(memStr, dataSet);
                    byte[] memArray = memStr.ToArray();
                    // The whole DataSet becomes one base64 string in AppSet.Settings.UserSettings,
                    // the source that LoadFrom reads for this format.
                    AppSet.Settings.UserSettings = Convert.ToBase64String(memArray);
                    break;

                case UserSettingsStorageFormat.XML:
                    FileStream outputStream = File.Open(location, FileMode.Create);
                    dataSet.WriteXml(outputStream);
                    outputStream.Close();
                    break;
            }
        }

        /// <summary>
        /// Set a user setting to an arbitrary value.
        /// </summary>
        public void Set<T>(string name, T value)
        {
            lock (this)
            {
                // Creates the table if needed, so Set works on a new or empty store.
                DataTable dataTable = GetTable(true);

                string filterExpression = $"Name = '{name?.Replace("'", "''")}'";
                var result = dataTable.Select(filterExpression);
                if (result.Length == 0)
                {
                    DataRow row = dataTable.NewRow();

                    row["Name"] = name;
                    row["Type"] = typeof(T).ToString();
                    row["Value"] = UserSettings.SerializeValue(value);

                    dataTable.Rows.Add(row);
                }
                else
                {
                    // An existing row keeps its Default. Value and Type are both replaced, so a
                    // setting stored as an int can be set again as a string.
                    result[0]["Value"] = UserSettings.SerializeValue(value);
                    result[0]["Type"] = typeof(T).ToString();
                }

                if (AutoSave)
                {
                    // The save runs while the lock is held, so a concurrent Set waits for the
                    // write to finish.
                    Save();
                }
            }
            // Raised after the lock is released and after any save.
            RaiseChangedEvent(name);
        }

        /// <summary>
        ///  Checks the existance of a setting
        /// </summary>
        public bool ValueExists(string scope, string name)
        {
            // Scope and name are joined with a dot, so scope ui and name width are looked up as
            // ui.width.
            return ValueExists(scope + "." + name);
        }
        public bool ValueExists(string name)
        {
            lock (this)
            {
                // Does not create the table; a missing table gives false.
                DataTable dataTable = GetTable(false);
                if (dataTable == null)
                    return false;

                string filterExpression = $"Name = '{name?.Replace("'", "''")}'";

                var result = dataTable.Select(filterExpression);
                return result.Length > 0;
            }
        }

        private void RaiseChangedEvent(string name)
        {
            RaiseChangedEvent(null, name);
        }

        private void RaiseChangedEvent(string scope, string name)
        {
            // The event arguments carry only the name; scope is not passed on.
            UserSettingChanged?.Invoke(this, new UserSettingChangedEventArgs(name));
        }

        private DataTable GetTable(bool doCreate)
        {
            DataTable dataTable;

            // Returns null only when the table is absent and doCreate is false.
            if (dataSet.Tables[TABLE_NAME] != null)
            {
                dataTable = dataSet.Tables[TABLE_NAME];
            }
            else
            {
                if (doCreate)
                {
                    dataTable = dataSet.Tables.Add(TABLE_NAME);
                }
                else
                {
                    return null;
                }
            }

            // Each of the four columns is added on every call if it is absent. A table read from
            // XML without a Default column therefore gets one before any row is read or written.
            if (!dataTable.Columns.Contains("Name"))
            {
                dataTable.Columns.Add("Name").DataType = typeof(string);
            }
            if (!dataTable.Columns.Contains("Default"))
            {
                dataTable.Columns.Add("Default").DataType = typeof(string);
            }
            if (!dataTable.Columns.Contains("Value"))
            {
                dataTable.Columns.Add("Value").DataType = typeof(string);
            }
            if (!dataTable.Columns.Contains("Type"))
            {
                dataTable.Columns.Add("Type").DataType = typeof(string);
            }

            return dataTable;
        }
    }
    #endregion
}
