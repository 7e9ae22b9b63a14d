/*
 * Resolves the application's folder from the entry assembly's location and derives its standard
 * subfolders (common, data, help, log, tests) as DirectoryInfo objects held in static fields. The
 * paths are computed only when a Directories instance is constructed. Until then every folder
 * property returns null, and ApplicationPath returns the field initializer. Several properties
 * start out sharing one DirectoryInfo, but each has its own field, so a later setter changes only
 * that property.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace Agilent.LabDeviceToolkit
{
    public class Directories
    {
        /// <summary>
        /// Static, so each constructor call overwrites it for every caller, and later reads see the
        /// most recent computation.
        /// </summary>
        private static string sstrAppPath = "xxx";        
        private static DirectoryInfo sSystem;
        private static DirectoryInfo sHelp;
        private static DirectoryInfo sData;
        private static DirectoryInfo sExport;
        private static DirectoryInfo sResults;
        private static DirectoryInfo sTests;
        private static DirectoryInfo sTrace;
        private static DirectoryInfo sDevDrv;
        private static DirectoryInfo sDataHnd;

        public Directories()
        {
            sstrAppPath = global::System.IO.Path.GetDirectoryName(global::System.Reflection.Assembly.GetEntryAssembly().Location);

            // Trimmed so the concatenations below insert exactly one separator. For example, a
            // root result such as "C:\" becomes "C:", which then yields "C:\common".
            if (sstrAppPath.EndsWith(global::System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                sstrAppPath = sstrAppPath.Substring(0, sstrAppPath.Length - 1);
            }

            sSystem = new global::System.IO.DirectoryInfo(sstrAppPath + global::System.IO.Path.DirectorySeparatorChar + "common");                        
            // DevDrv and DataHnd start out as the very same DirectoryInfo object as System. Export
            // likewise shares Data's object, and Trace shares Results' object.
            sDevDrv = sSystem;
            sDataHnd = sSystem;

            sData = new global::System.IO.DirectoryInfo(sstrAppPath + global::System.IO.Path.DirectorySeparatorChar + "data");
            sExport = sData;

            sHelp = new global::System.IO.DirectoryInfo(sstrAppPath + global::System.IO.Path.DirectorySeparatorChar + "help");
            sResults = new global::System.IO.DirectoryInfo(sstrAppPath + global::System.IO.Path.DirectorySeparatorChar + "log");
            sTrace = sResults;
            sTests = new global::System.IO.DirectoryInfo(sstrAppPath + global::System.IO.Path.DirectorySeparatorChar + "tests");            
        }

        #region Properties
        /// <summary>
        /// Read-only, unlike the folder properties, which can each be redirected by assigning a new
        /// DirectoryInfo.
        /// </summary>
        public static string ApplicationPath
        {
            get { return sstrAppPath; }
        }
        public static DirectoryInfo System
        {
            get { return sSystem; }
            set { sSystem = value; }
        }
        public static DirectoryInfo Help
        {
            get { return sHelp; }
            set { sHelp = value; }
        }
        public static DirectoryInfo Data
        {
            get { return sData; }
            set { sData = value; }
        }
        public static DirectoryInfo Export
        {
            get { return sExport; }
            set { sExport = value; }
        }
        public static DirectoryInfo Results
        {
            get { return sResults; }
            set { sResults = value; }
        }
        public static DirectoryInfo Tests
        {
            get { return sTests; }
            set { sTests = value; }
        }
        public static DirectoryInfo Trace
        {
            get { return sTrace; }
            set { sTrace = value; }
        }
        public static DirectoryInfo DevDrv
        {
            get { return sDevDrv; }
            set { sDevDrv = value; }
        }
        public static DirectoryInfo DataHnd
        {
            get { return sDataHnd; }
            set { sDataHnd = value; }
        }
        #endregion
    }
}
