using System.Configuration;
using Agilent.LabDeviceToolkit.Xml.Properties;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// Wraps the generated class Settings.
    /// </summary>
    public class ReportSettings
    {
        private bool modified;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSettings"/> class.
        /// </summary>
        private ReportSettings()
        {
            modified = false;
            // Any change made through Settings.Default marks the settings as modified. Only the
            // IsModified setter clears the flag again.
            Settings.Default.SettingChanging += new SettingChangingEventHandler(
                delegate(object sender, SettingChangingEventArgs e)
                {
                    if (modified == false)
                    {
                        modified = true;
                    }
                });
        }

        internal static ReportSettings Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A null handler is ignored, so callers need not check for one.
        /// </summary>
        internal static void AssignEventHandler(SettingChangingEventHandler eventHandler)
        {
            if (eventHandler == null) return;
            Settings.Default.SettingChanging += eventHandler;
        }
        /// <summary>
        /// Assigns the event handler.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        public static void AssignEventHandler(SettingsLoadedEventHandler eventHandler)
        {
            if (eventHandler == null) return;
            Settings.Default.SettingsLoaded += eventHandler;
        }
        /// <summary>
        /// Assigns the event handler.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        public static void AssignEventHandler(SettingsSavingEventHandler eventHandler)
        {
            if (eventHandler == null) return;
            Settings.Default.SettingsSaving += eventHandler;
        }

        internal static void UnassignEventHandler(SettingChangingEventHandler eventHandler)
        {
            if (eventHandler == null) return;
            Settings.Default.SettingChanging -= eventHandler;
        }
        /// <summary>
        /// Unassigns the event handler.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        public static void UnassignEventHandler(SettingsLoadedEventHandler eventHandler)
        {
            if (eventHandler == null) return;
            Settings.Default.SettingsLoaded -= eventHandler;
        }
        /// <summary>
        /// Unassigns the event handler.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        public static void UnassignEventHandler(SettingsSavingEventHandler eventHandler)
        {
            if (eventHandler == null) return;
            Settings.Default.SettingsSaving -= eventHandler;
        }

        /// <summary>
        /// Callers can reset this flag, for example after saving, so later changes are tracked
        /// again.
        /// </summary>
        internal static bool IsModified
        {
            get { return instance.modified; }
            set { instance.modified = value; }
        }
        /// <summary>
        /// Returns true if no setting has been modified and the settings still hold their initial values.
        /// </summary>
        /// <value><c>true</c> if [has default values]; otherwise, <c>false</c>.</value>
        public static bool HasDefaultValues
        {
            get { 
                // Both conditions must hold: nothing has changed in this session, and no stored
                // option has ever been set through these properties.
                if (instance.modified == false && Settings.Default.ReportingInitialCall)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the report comment template.
        /// </summary>
        /// <value>The report comment template.</value>
        public static string ReportCommentTemplate
        {
            get { 
                return Settings.Default.ReportCommentDefault; 
            }
            set { 
                Settings.Default.ReportCommentDefault = value; 
                // Once any option is assigned, the stored settings no longer count as the initial
                // values. This applies even if the same value is assigned again.
                Settings.Default.ReportingInitialCall=false;
            }
        }
        /// <summary>
        /// Gets or sets the custom name of the company.
        /// </summary>
        /// <value>The custom name of the company.</value>
        public static string CustomCompanyName
        {
            get { 
                return Settings.Default.ReportingCustomCompanyName; 
            }
            set { 
                Settings.Default.ReportingCustomCompanyName = value; 
                Settings.Default.ReportingInitialCall=false;
            }
        }

        /// <summary>
        /// Gets or sets the custom title of the report.
        /// </summary>
        /// <value>The custom report title.</value>
        public static string CustomReportTitle
        {
            get { 
                return Settings.Default.ReportingCustomReportTitle; 
            }
            set { 
                Settings.Default.ReportingCustomReportTitle = value; 
                Settings.Default.ReportingInitialCall=false;
            }
        }
        /// <summary>
        /// Reloads the settings from the backing store.
        /// </summary>
        public static void Reload()
        {
            Settings.Default.Reload();
        }

        /// <summary>
        /// Resets the specified settings values with their default values.
        /// </summary>
        public static void Reset()
        {
            // After Reset, ReportingInitialCall goes back to its default value, which
            // HasDefaultValues depends on.
            Settings.Default.Reset();
        }

        /// <summary>
        /// Stores the current values of the settings.
        /// </summary>
        public static void Save()
        {
            Settings.Default.Save();
        }

        /// <summary>
        /// This is created once, on first use of the class, so the SettingChanging handler is
        /// registered only once.
        /// </summary>
        private static readonly ReportSettings instance = new ReportSettings();
    }
}
