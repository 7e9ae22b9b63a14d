/*
 * Keeps the user's report options between runs through ApplicationSettingsBase, where each
 * property reads and writes its value through the base indexer under a key string that must match
 * the property name. Settings.Default is the single shared instance. The report creator reads
 * these values on every print and refresh, and writes the title, first-run flag, last result ID
 * and run filter. NonPersistantSettings keeps the report comment in memory for the running process
 * only.
 */
using System.Configuration;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Xml.Properties
{
    /// <summary>
    /// The user's result-report settings: sections, titles, page and printer, and the report window.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance, so every caller that goes through Default shares one
        /// thread-safe set of values.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// At the start of every print this value is copied into
        /// NonPersistantSettings.ReportComment, so each new report starts with this comment.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ReportCommentDefault
        {
            get { return (string)this["ReportCommentDefault"]; }
            set { this["ReportCommentDefault"] = value; }
        }

        /// <summary>
        /// The active ReportSection bits; by default every section but Steps and Values.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("3903")]
        public int ReportingActiveSections
        {
            get { return (int)this["ReportingActiveSections"]; }
            set { this["ReportingActiveSections"] = value; }
        }

        /// <summary>
        /// The same placeholder rules as the title apply: exactly "{UniqueID}" becomes a generated
        /// ID, and "{{UniqueID}}" prints as "{UniqueID}".
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ReportingCustomCompanyName
        {
            get { return (string)this["ReportingCustomCompanyName"]; }
            set { this["ReportingCustomCompanyName"] = value; }
        }

        /// <summary>
        /// The title is also the report's display name whenever the result set's own name is null
        /// or empty.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ReportingCustomReportTitle
        {
            get { return (string)this["ReportingCustomReportTitle"]; }
            set { this["ReportingCustomReportTitle"] = value; }
        }

        /// <summary>
        /// When this is true, the first ReportCreator seeds the custom title from the localized
        /// header and then sets this flag to false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ReportingInitialCall
        {
            get { return (bool)this["ReportingInitialCall"]; }
            set { this["ReportingInitialCall"] = value; }
        }

        /// <summary>
        /// PrintResults stores the caller's ResultID here before it turns any negative value into
        /// -1 or -2.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("-1")]
        public int ReportingLastResultID
        {
            get { return (int)this["ReportingLastResultID"]; }
            set { this["ReportingLastResultID"] = value; }
        }

        [UserScopedSetting]
        public PageSettings ReportingPageSettings
        {
            get { return (PageSettings)this["ReportingPageSettings"]; }
            set { this["ReportingPageSettings"] = value; }
        }

        [UserScopedSetting]
        public PrinterSettings ReportingPrinterSettings
        {
            get { return (PrinterSettings)this["ReportingPrinterSettings"]; }
            set { this["ReportingPrinterSettings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ReportingPrintCurrentRunOnly
        {
            get { return (bool)this["ReportingPrintCurrentRunOnly"]; }
            set { this["ReportingPrintCurrentRunOnly"] = value; }
        }

        /// <summary>
        /// When this is true, a negative ResultID becomes -2 and only the last result of each test
        /// is copied. When it is false, the ID becomes -1 and all results are copied.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ReportingPrintLatestRunsOnly
        {
            get { return (bool)this["ReportingPrintLatestRunsOnly"]; }
            set { this["ReportingPrintLatestRunsOnly"] = value; }
        }

        /// <summary>
        /// Summary data is bound only when at least this many tests were copied. With the default
        /// of 2, a report with one test gets an empty summary.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public int ReportingSummaryMinimumItems
        {
            get { return (int)this["ReportingSummaryMinimumItems"]; }
            set { this["ReportingSummaryMinimumItems"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ReportingSummaryPrintAllItems
        {
            get { return (bool)this["ReportingSummaryPrintAllItems"]; }
            set { this["ReportingSummaryPrintAllItems"] = value; }
        }

        [UserScopedSetting]
        public Point ReportingViewLocation
        {
            get { return (Point)this["ReportingViewLocation"]; }
            set { this["ReportingViewLocation"] = value; }
        }

        [UserScopedSetting]
        public Size ReportingViewSize
        {
            get { return (Size)this["ReportingViewSize"]; }
            set { this["ReportingViewSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public FormWindowState ReportingViewWindowState
        {
            get { return (FormWindowState)this["ReportingViewWindowState"]; }
            set { this["ReportingViewWindowState"] = value; }
        }
    }

    /// <summary>
    /// Report settings kept for the running program only.
    /// </summary>
    internal sealed class NonPersistantSettings
    {
        /// <summary>
        /// This instance is created once and is never saved, so its values are lost when the
        /// program exits.
        /// </summary>
        private static readonly NonPersistantSettings defaultInstance = new NonPersistantSettings();

        public static NonPersistantSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The comment printed in the report being made.
        /// </summary>
        public string ReportComment { get; set; }
    }
}
