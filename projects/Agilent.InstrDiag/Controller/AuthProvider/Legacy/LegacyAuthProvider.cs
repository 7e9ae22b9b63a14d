using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// Simple username/password/displayname authentication
    /// </summary>
    internal class LegacyAuthProvider : IAuthProvider, IAddon, IAuthProviderConfigurable, IAuthProviderCustomLoginControlProvider, IAuthProviderProfileEditor, INotifyPropertyChanged, IAuthProviderDataSharingAware
    {
        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        internal IUserSettings Settings { get; set; }
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyAuthProvider"/> class.
        /// </summary>
        /// <param name="authController">The AuthController.</param>
        public LegacyAuthProvider(AuthController authController)
        {
            Settings = UserSettings.GetSharedInstance("authentication.legacy");

            ConsiderContactStoreMigration(authController);
        }
#region IAddon Members

        /// <summary>
        /// Gets the AddonId.
        /// </summary>
        /// <value>The addon id.</value>
        public string AddonId { get => "legacyAuth"; }
        /// <summary>
        /// Gets the name of the addon.
        /// </summary>
        /// <value>The name of the addon.</value>
        public string AddonName { get => Strings.legacyAuthAddonName; }
        /// <summary>
        /// Gets the description of the addon.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get => Strings.legacyAuthAddonDescription; }
        /// <summary>
        /// Gets a value indicating whether [user manageable].
        /// </summary>
        /// <value><c>true</c> if [user manageable]; otherwise, <c>false</c>.</value>
        public bool UserManageable { get => true; }
        /// <summary>
        /// Gets a value indicating whether [needs initial configuration].
        /// </summary>
        /// <value><c>true</c> if [needs initial configuration]; otherwise, <c>false</c>.</value>
        public bool NeedsInitialConfiguration { get => true; }
        #endregion

        void ConsiderContactStoreMigration(AuthController authController)
        {
            if (!Settings.CanWrite)
            {
                FileLogger.Write(LogCategory.AUTHENTICATION, LogLevel.Warning, "Can´t migrate contact store as DataSharing is configured but datashare is offline! Will retry on next startup!");
            }
            else
            {
                if (!Settings.Get("contactStoreMigrationDone", false))
                {
                    try
                    {
                        ContactStoreMigrationHelper migration = new ContactStoreMigrationHelper(authController, this);
                        migration.PerformMigration();
                    }
                    catch (Exception e)
                    {
                        FileLogger.Write(LogCategory.Error, LogLevel.Error, "Failed to migrate contactstore!", e);
                    }
                    finally
                    {
                        Settings.Set("contactStoreMigrationDone", true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the configuration UI.
        /// </summary>
        /// <param name="box">The box.</param>
        /// <returns>Control.</returns>
        public Control GetConfigurationUI(IConfigurationEditorBox box)
        {
            return new Configuration(this);
        }

        /// <summary>
        /// Gets the user information.
        /// </summary>
        /// <param name="userUniqueIdentifier">The user unique identifier.</param>
        /// <returns>IUser.</returns>
        public IUser GetUserInformation(string userUniqueIdentifier)
        {
            List<User> userList = Settings.Get("users", new List<User>());
            return userList.Find(u => u.UserUniqueIdentifier == userUniqueIdentifier);
        }

        /// <summary>
        /// Sets the addon environment.
        /// </summary>
        /// <param name="environment">The environment.</param>
        public void SetAddonEnvironment(IAddonEnvironment environment)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow users to change their details]. This allows ordinary users to change their display name and other personal data. Administrator users may always change it
        /// </summary>
        /// <value><c>true</c> if [allow users to change details]; otherwise, <c>false</c>.</value>
        public bool AllowUsersToChangeTheirDetails
        {
            get
            {
                return Settings.Get("allow_users_to_change_details", true);
            }
            set
            {
                Settings.Set("allow_users_to_change_details", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [full traceability]. When true, MUST set username and password to login, admin can set new password for user account
        /// </summary>
        /// <value><c>true</c> if [full traceability]; otherwise, <c>false</c>.</value>
        public bool FullTraceability
        {
            get
            {
                return Settings.Get("full_traceability", false);
            }
            set
            {
                Settings.Set("full_traceability", value);
            }
        }

        /// <summary>
        /// Gets the login control.
        /// </summary>
        /// <param name="loginBox">The box.</param>
        /// <returns>AuthProviderCustomLoginControl.</returns>
        public AuthProviderCustomLoginControl GetLoginControl(ILoginBox loginBox)
        {
            return new LegacyLoginControl(this, loginBox);
        }

#region legacy methods

        /// <summary>
        /// Gets the users.
        /// </summary>
        /// <value>The users.</value>
        public IEnumerable<User> Users
        {
            get
            {
                lock(this)
                {
                    if (users == null)
                    {
                        users = Settings.Get("users", new List<User>());
                    }
                   return users;
                }
            }
        }

        private IEnumerable<User> users;

        /// <summary>
        /// Removes the user.
        /// </summary>
        /// <param name="user">The user.</param>
        public void RemoveUser(User user)
        {
            if(Settings.CanWrite)
            {
                var userList = Settings.Get("users", new List<User>());
                userList.RemoveAll(u => u.UserUniqueIdentifier == user.UserUniqueIdentifier);
                Settings.Set("users", userList);
                users = userList;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Users"));
            }
        }

        /// <summary>
        /// Adds the replace user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="triggerUpdate">if set to <c>true</c> [trigger update].</param>
        public void AddReplaceUser(User user, bool triggerUpdate = true)
        {
            if (Settings.CanWrite)
            {
                var userList = Settings.Get("users", new List<User>());
                userList.RemoveAll(u => u.UserUniqueIdentifier == user.UserUniqueIdentifier);
                userList.Add(user);
                Settings.Set("users", userList);
                users = userList;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Users"));
                if (triggerUpdate)
                    AuthController.Instance.TriggerUpdate();
            }
        }

#endregion legacy methods

        /// <summary>
        /// Checks whether the user provided is allowed to edit his status and profile details
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool UserCanChangeProfile(IUser user)
        {
            return true;
        }

        /// <summary>
        /// Gets the profile editor.
        /// </summary>
        /// <param name="box">The box.</param>
        /// <param name="user">The user.</param>
        /// <returns>Control.</returns>
        public Control GetProfileEditor(IProfileEditorBox box, IUser user)
        {
            return new UserProfile(this, box, user as User);
        }

        /// <summary>
        /// Called when [data share changed].
        /// </summary>
        public void HandleDataShareChanged()
        {
            Settings = Ctrl.UserSettings.GetSharedInstance("authentication.legacy");
            users = null;
        }
    }
}
