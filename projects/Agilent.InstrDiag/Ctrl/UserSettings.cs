/*
 * Supplies the key-value stores behind user, shared and global settings, and converts setting
 * values to and from BinaryFormatter bytes or Base64 text. The global store is one SQLite file in
 * the application folder. It is created lazily under a lock, and on first creation it takes in any
 * legacy settings still kept in AppSet. Per-user and UI variants reuse that store with a key
 * prefix built from the signed-in user's identifier. Shared settings fall back to the same
 * prefixed store when data sharing is off. When sharing is on, they use a read-only local SQLite
 * copy, or a remote store with failover to that copy while the share is online.
 */
using System;
using System.IO;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// Carries the name of the setting that changed to handlers of UserSettingChanged.
    /// </summary>
    public class UserSettingChangedEventArgs : EventArgs
    {
        private string name;

        public UserSettingChangedEventArgs(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }

    public class UserSettingEntry
    {
        public Type Type;
        public string TypeStr;
        public string Name;
        public object Value;
    }

    public class UserSettings
    {
        public event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;
        /// <summary>
        /// Data-share path that the current remote store and failover pair were built for; a
        /// differing path makes GetSharedInstance rebuild them.
        /// </summary>
        static string lastRemotePath = "";

        /// <summary>
        /// Singleton pattern
        /// </summary>
        private static IUserSettings SingletonInstanceField = null;
        private static object instanceLock = new object();
        private static UserSettingsSQLite LocalSharedInstance = null;
        private static UserSettingsSQLite RemoteSharedInstance = null;
        private static UserSettingsFailover RemoteFailoverInstance = null;
        
        private static IUserSettings SingletonInstance
        {
            get
            {
                // The lock ensures that concurrent first callers create and migrate only one
                // SQLite store.
                lock (instanceLock)
                {
                    if (SingletonInstanceField == null)
                    {
                        var sqliteInstance = new UserSettingsSQLite(Path.Combine(AppSet.GetAppPath(), "UserSettings.sqlite3"));
                        SingletonInstanceField = sqliteInstance;
                        // Legacy settings still stored in AppSet trigger a one-time copy into the
                        // new SQLite file.
                        if (!String.IsNullOrEmpty(AppSet.Settings.UserSettings))
                        {
                            // the migration is only require once.. first time
                            var xmlInstance = new UserSettingsLegacy(UserSettingsStorageFormat.BINARY_BASE64_APPSET, null);


                            var all = xmlInstance.GetAll();
                            foreach (var entry in all)
                            {
                                // Entries whose key starts with "UpdateController" and entries
                                // with null values are not copied; each copied entry is stamped
                                // with the current UTC time.
                                if( !entry.Key.StartsWith( "UpdateController" )  && entry.Value != null  )
                                    sqliteInstance.SetRaw(entry.Key, entry.Value, DateTime.UtcNow);
                            }

                            // Clearing the legacy value makes the check above fail on later
                            // starts, so the copy never runs twice.
                            AppSet.Settings.UserSettings = null;
                        }
                    }
                    return SingletonInstanceField;
                }
            }
        }

        public static IUserSettings GetUserInstance(string root = null)
        {
            if (AuthController.Instance.CurrentUser != null)
            {
                // With a user whose identifier is u1 and root "grid", the prefix is
                // "core.settings.userspecific.u1.grid."; without a root it is
                // "core.settings.userspecific.u1".
                return GetInstance("core.settings.userspecific." + AuthController.Instance.CurrentUser?.UserUniqueIdentifier + (root != null ? "." + root + "." : ""));
            }
            else
            {
                return GetInstance("core.settings.ui" + (root != null ? "." + root + "." : ""));
            }
        }

        public static IUserSettings GetUserSharedInstance(string root = null)
        {
            if (AuthController.Instance.CurrentUser != null)
            {
                // Unlike GetUserInstance, the prefix always ends with a dot: for u1 and no root it
                // is "core.settings.userspecific.u1.", passed to GetSharedInstance as its root.
                return GetSharedInstance("core.settings.userspecific." + AuthController.Instance.CurrentUser?.UserUniqueIdentifier + "." + (root != null ? root + "." : ""));
            }
            else
            {
                return GetSharedInstance("core.settings.ui." + (root != null ? root + "." : ""));
            }
        }

        /// <summary>
        /// gets Application specific settings that are user settings but shared accross all users
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public static IUserSettings GetSharedInstance(string root = null)
        {
            // Without data sharing, shared settings live in the global store under the
            // "sharedSettings" prefix, optionally followed by "." and the root.
            if (!DataSharingController.Instance.DataSharingActive)
            {
                if( root != null) return GetInstance("sharedSettings." + root);
                return GetInstance("sharedSettings");
            }
            if (LocalSharedInstance == null)
            {
                LocalSharedInstance = new UserSettingsSQLite(Path.Combine(AppSet.GetAppPath(), "UserSettingsShared.sqlite3"));
                // The local shared copy is opened read-only.
                LocalSharedInstance.CanWrite = false;
            }
            // The remote store is used only while the share is online and the shared-config
            // controller holds an open SQLite connection; otherwise reads go to the local copy.
            if (DataSharingController.Instance.DataShareOnline && SharedConfigController.Instance.SQLiteConnection != null)
            {
                if (DataSharingController.Instance.DataSharePath != lastRemotePath)
                {
                    lastRemotePath = DataSharingController.Instance.DataSharePath;
                    RemoteSharedInstance = new UserSettingsSQLite(SharedConfigController.Instance.SQLiteConnection);
                    // The failover pair combines the remote store with the local copy as its
                    // fallback.
                    RemoteFailoverInstance = new UserSettingsFailover(RemoteSharedInstance, LocalSharedInstance);

                    // A background sync between the remote store and the local copy is queued only
                    // when the share path changes, not on every call.
                    var a = new Controller.BackgroundActivity.SharedUserSettingsSyncActivity(RemoteSharedInstance, LocalSharedInstance);
                    Controller.BackgroundActivity.BackgroundController.Instance.EnqueueActivity(a);
                }
                
                if( root == null) return RemoteFailoverInstance;

                return new UserSettingsChRootDecorator(RemoteFailoverInstance, root);
            }
            else
            {
                if (root == null) return LocalSharedInstance;

                return new UserSettingsChRootDecorator(LocalSharedInstance, root);
            }

        }

        /// <summary>
        /// The settings of this installation, the same for every user.
        /// </summary>
        public static IUserSettings GetGlobalInstance()
        {
            return GetInstance();
        }

        public static IUserSettings GetInstance(string root = null)
        {
            // Without a root, callers get the singleton itself; with one, each call returns a new
            // prefix decorator over it.
            if (root == null) return SingletonInstance;

            return new UserSettingsChRootDecorator(SingletonInstance, root);
        }

        internal static byte[] SerializeValueBinary(object obj)
        {
            // A null value serializes to null, so SerializeValue also returns null for it.
            if (obj == null) return null;

            using (var fs = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(fs, obj);
                return fs.ToArray();
            }
        }

        internal static string SerializeValue(object obj)
        {
            var binaryDump = SerializeValueBinary(obj);
            if (binaryDump == null) return null;
            return Convert.ToBase64String(SerializeValueBinary(obj));
        }

        internal static object DeserializeValueBinary(byte[] data, Type type)
        {
            // A null byte array or a null type yields null without deserializing.
            if (data == null || type == null) return null;

            using (MemoryStream fs = new MemoryStream(data, 0, data.Length))
            {
                fs.Write(data, 0, data.Length);
                fs.Position = 0;

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                return bf.Deserialize(fs);
            }
        }

        internal static object DeserializeValue(string base64String, Type type)
        {
            // Convert.FromBase64String throws on null or malformed Base64 text, so such input
            // never reaches the binary step.
            byte[] data = Convert.FromBase64String(base64String);
            return DeserializeValueBinary(data, type);
        }
    }
}
