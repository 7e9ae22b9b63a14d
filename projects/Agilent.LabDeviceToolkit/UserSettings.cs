using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Data;


namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Holds name/value settings as rows of one "Settings" table in a DataSet, read from and
    /// written to either a plain file or per-user isolated storage.
    /// </summary>
    internal class UserSettings
    {
        /// <summary>
        /// Replaced with a new DataSet on every load, so DataRow references taken before a load no
        /// longer belong to it.
        /// </summary>
        private System.Data.DataSet settingsData;
        private string fileName;

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Gets collection of setting names.
        /// </summary>
        /// <value>The names.</value>
        public List<string> Names
        {
            get { return GetNames(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettings"/> class that
        /// stores the settings in a file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public UserSettings(string fileName)
        {
            this.fileName = fileName;
            // A missing file is not an error here; it leaves an empty "Settings" table.
            LoadSettings(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettings"/> class that
        /// stores file in isolated storage.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="useIsolatedStorage">if set to <c>true</c> [use isolated storage].</param>
        public UserSettings(string fileName, bool useIsolatedStorage)
        {
            this.fileName = fileName;
            LoadSettings(useIsolatedStorage);
        }

        public override string ToString()
        {
            if (settingsData != null)
                return ConvertToText(settingsData.Tables["Settings"]);
            return base.ToString();
        }

        /// <summary>
        /// Adds a new item, or updates the item by that name if it is already present.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="value">Value of setting.</param>
        public void Set(string name, object value)
        {
            // Single quotes are doubled so a name such as O'Brien becomes 'O''Brien' in the
            // filter; otherwise the quote would end the literal early.
            DataRow[] existingRows = settingsData.Tables["Settings"].Select(string.Format("Name = '{0}'", name?.Replace("'", "''")));

            if (existingRows.Length > 0)
            {
                // Only the first match is changed; Set never adds a second row for a name already
                // present.
                existingRows[0]["Value"] = value;
            }
            else
            {
                DataRow row = settingsData.Tables["Settings"].NewRow();
                row["Name"] = name;
                row["Value"] = value;
                settingsData.Tables["Settings"].Rows.Add(row);
            }
        }

        /// <summary>
        /// Same add-or-update as the object overload; a double argument binds here instead.
        /// </summary>
        public void Set(string name, double value)
        {
            DataRow[] existingRows = settingsData.Tables["Settings"].Select(string.Format("Name = '{0}'", name?.Replace("'", "''")));

            if (existingRows.Length > 0)
            {
                existingRows[0]["Value"] = value;
            }
            else
            {
                DataRow row = settingsData.Tables["Settings"].NewRow();
                row["Name"] = name;
                row["Value"] = value;
                settingsData.Tables["Settings"].Rows.Add(row);
            }
        }

        /// <summary>
        /// Gets a setting value.
        /// If setting is not found it will return a defualt value.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>Setting value as a type of default value.</returns>
        public object Get(string name, object defaultValue)
        {
            DataRow[] rows = settingsData.Tables["Settings"].Select(string.Format("Name = '{0}'", name?.Replace("'", "''")));

            if (rows.Length > 0)
            {
                // The value is returned as stored in the Value column.
                return rows[0]["Value"];
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets the setting value.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if setting was found, otherwise false.</returns>
        public bool Get(string name, object defaultValue, out object value)
        {
            DataRow[] rows = settingsData.Tables["Settings"].Select(string.Format("Name = '{0}'", name?.Replace("'", "''")));
            // Lets a caller tell a stored value that equals the default apart from a missing one.
            bool settingExists = rows.Length > 0;

            if (settingExists)
            {
                value = rows[0]["Value"];
            }
            else
            {
                value = defaultValue;
            }

            return settingExists;
        }

        /// <summary>
        /// This will refresh the settings data with that contained in the file
        /// or isolated storage. This overwrites any changes that were made
        /// since last load/save.
        /// </summary>
        public void Reload()
        {
            Reload(false);
        }

        public void Reload(bool useIsolatedStorage)
        {
            // When the source does not exist, the in-memory settings stay as they are, including
            // unsaved changes.
            if (!useIsolatedStorage)
            {
                if (File.Exists(fileName))
                    LoadSettings(useIsolatedStorage);
            }
            else
            {
                if (FileExistsInIsolatedStorage(fileName))
                    LoadSettings(useIsolatedStorage);
            }

            Debug.WriteLine("Settings file does not exist.");
        }

        /// <summary>
        /// Save settings to a File or isolated storage.
        /// </summary>
        public void SaveSettings(bool useIsolatedStorage)
        {
            if (settingsData != null)
            {
                if (!useIsolatedStorage)
                {
                    try
                    {
                        // The schema is written with the data, so a later ReadXml can restore the
                        // column definitions.
                        settingsData.WriteXml(fileName, XmlWriteMode.WriteSchema);
                    }
                    catch
                    {
                        throw;
                    }
                }
                else
                    SaveInIsolatedStorage();
            }
        }

        /// <summary>
        /// Adds only when the name is absent; an existing value is left untouched and false is
        /// returned.
        /// </summary>
        protected bool Create(string name, object value)
        {
            if (!ValueExists(name))
            {
                Set(name, value);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Always starts from a new DataSet, so changes not yet saved are lost. The table is
        /// defined before reading, so an empty or missing source still gives a usable empty
        /// "Settings" table.
        /// </summary>
        private void LoadSettings(bool useIsolatedStorage)
        {
            settingsData = new DataSet();
            // Keeps comparisons in Select filters independent of the user's locale.
            settingsData.Locale = CultureInfo.InvariantCulture;
            // DataSetName is the root element of the XML, so changing it affects how files already
            // saved are read.
            settingsData.DataSetName = "Tables";
            // Every other member finds the table by this name; it is also the element name of each
            // row in the XML.
            DataTable settingsTable = settingsData.Tables.Add("Settings");
            DataColumn col0 = settingsTable.Columns.Add("Name");
            col0.DataType = typeof(System.String);
            DataColumn col1 = settingsTable.Columns.Add("Value");
            col1.DataType = typeof(System.Object);

            if (!useIsolatedStorage)
            {
                if (File.Exists(fileName))
                {
                    settingsData.ReadXml(fileName);
                }
            }
            else
            {
                ReadFromIsolatedStorage();
            }
        }
        private void ReadFromIsolatedStorage()
        {
            // Assembly plus User scope: the store is separate for each user and for each calling
            // assembly identity.
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null))
            {
                // GetFileNames is used as an existence test for the one file name.
                string[] storedFiles = iso.GetFileNames(fileName);

                if (storedFiles != null)
                {
                    if (storedFiles.Length > 0)
                    {
                        IsolatedStorageFileStream stream = new IsolatedStorageFileStream(fileName, FileMode.Open, iso);
                        // Disposing the reader also closes the isolated storage stream.
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            settingsData.ReadXml(reader);
                        }
                    }
                }
            }
        }

        private bool FileExistsInIsolatedStorage(string fileName)
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null))
            {
                string[] storedFiles = iso.GetFileNames(this.fileName);

                if (storedFiles != null)
                    return (storedFiles.Length > 0);
                else
                    return false;
            }
        }

        private void SaveInIsolatedStorage()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null))
            {
                // FileMode.Create truncates an existing file, so the whole DataSet replaces the
                // earlier content.
                IsolatedStorageFileStream stream = new IsolatedStorageFileStream(fileName, FileMode.Create, iso);
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    // Written without the schema, unlike the plain file path.
                    settingsData.WriteXml(writer);
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Converts the data table to name=value text lines.
        /// </summary>
        /// <returns>Data table in text format.</returns>
        private string ConvertToText(DataTable table)
        {
            // One line per row, columns joined by "=", e.g. Name "Dev.Port" with Value 5 gives
            // "Dev.Port=5"; a DBNull value gives "Dev.Port=".
            StringBuilder text = new StringBuilder();

            foreach (DataRow row in table.Rows)
            {
                for (int n = 0; n < table.Columns.Count; n++)
                {
                    if (n != 0)
                        text.Append("=");

                    text.Append(row[table.Columns[n]]);
                }

                text.AppendLine();
            }

            return text.ToString();
        }

        /// <summary>
        /// Returns a new list on each call; changing it does not change the settings. A DBNull name
        /// becomes a null entry.
        /// </summary>
        private List<string> GetNames()
        {
            List<string> names = new List<string>();

            foreach (DataRow row in settingsData.Tables["Settings"].Rows)
            {
                names.Add(row["Name"] as string);
            }

            return names;
        }

        private bool ValueExists(string name)
        {
            // Same quote doubling as in Set, so lookups and updates match the same rows.
            return (settingsData.Tables["Settings"].Select(string.Format("Name = '{0}'", name?.Replace("'", "''"))).Length > 0);
        }
    }
}
