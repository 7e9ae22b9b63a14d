/*
 * Holds one SQLite connection to SharedConfig.sqlite3 in the current DataShare folder. Instance
 * builds a new object whenever DataSharingController reports a different path, disposing the old
 * connection first. The constructor opens or creates the database only when the path is non-empty
 * and the folder exists; in every other case, and when opening fails, SQLiteConnection stays null,
 * so callers must check it.
 */
using Agilent.InstrDiag.Common;
using SQLite;
using System;
using System.IO;
using System.Linq;

namespace Agilent.InstrDiag.Controller
{
    public class SharedConfigController
    {
        private static object instanceLock = new object();
        private static SharedConfigController instance;
        /// <summary>
        /// The DataShare path the current instance was built for.
        /// </summary>
        private static string lastDataSharePath;
        /// <summary>
        /// The instance is rebuilt whenever the DataShare path changes, so callers always get the
        /// database on the current share; the old connection is closed when it is replaced.
        /// </summary>
        internal static SharedConfigController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    // An exact string comparison, so any change in spelling or case of the path
                    // rebuilds the instance.
                    if (instance == null || lastDataSharePath != DataSharingController.Instance.DataSharePath)
                    {
                        instance?.SQLiteConnection?.Dispose();
                        lastDataSharePath = DataSharingController.Instance.DataSharePath;
                        instance = new SharedConfigController();
                    }
                    return instance;
                }
            }
        }

        internal SQLiteConnection SQLiteConnection { get; } = null;

        private SharedConfigController()
        {
            if (!string.IsNullOrEmpty(DataSharingController.Instance.DataSharePath))
            {
                if (Directory.Exists(DataSharingController.Instance.DataSharePath))
                {
                    try
                    {
                        string path = Path.Combine(DataSharingController.Instance.DataSharePath, "SharedConfig.sqlite3");
                        // Asks SQLite for its serialized threading mode before the connection is
                        // opened.
                        SQLitePCL.raw.sqlite3_config((int)SQLite.SQLite3.ConfigOption.Serialized);
                        // Opens read-write and creates the file if it is missing, with full mutex
                        // and shared cache; the final true makes sqlite-net store DateTime values
                        // as ticks.
                        this.SQLiteConnection = new SQLite.SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache, true);
                        // Waits up to five seconds on a locked database before a command fails.
                        SQLiteConnection.BusyTimeout = TimeSpan.FromSeconds(5);


                    }
                    catch (Exception e)
                    {
                        // Logged under the plugin controller category; SQLiteConnection stays
                        // null.
                        FileLogger.Write(LogCategory.PLUGINCONTROLLER, LogLevel.Error, "Failed to open SharedConfig from sharepath " + DataSharingController.Instance.DataSharePath, e);
                    }
                }
            }
        }


    }

}
