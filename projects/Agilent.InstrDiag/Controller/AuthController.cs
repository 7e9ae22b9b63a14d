/*
 * Keeps one lazily created instance that holds the authentication providers, the groups and the
 * permission catalogue, and decides what the logged-in user may do. The constructor fills the
 * groups, then the permissions, then the providers. The admin group is handed the controller's own
 * Permissions list object, so it holds whatever initPermissions puts there later. User-defined
 * groups are stored in the shared "authentication" settings and are appended after the two
 * built-in groups each time initGroups runs. Login and logout change CurrentUser and
 * CurrentProvider and raise CurrentUserChanged; InGroup and HasPermission read that state, and
 * while authentication is disabled every permission check passes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;

using Agilent.InstrDiag.Common;

using Agilent.InstrDiag.Controller.Auth;

using Ctrl = Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Controller.AuthProvider.Legacy;
using Agilent.InstrDiag.Controller.AuthProvider.NT;
using Agilent.InstrDiag.Controller.AuthProvider.FSE;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.Controller
{
    public class AuthController : INotifyPropertyChanged
    {
        #region Singleton

        private static object instanceLock = new object();
        private static AuthController instance;

        public static AuthController Instance
        {
            get
            {
                // Both the null check and the construction run under the lock, so concurrent first
                // callers share one instance and the constructor runs inside the lock.
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new AuthController();
                    }
                    return instance;
                }
            }
        }

        #endregion Singleton

        #region Built-in Permissions

        /// <summary>
        /// Permission checks compare these by Identifier string, not by reference, so a permission
        /// object read back from settings with the same identifier matches.
        /// </summary>
        public static IAuthPermission PERM_FWUPGRADE { get; } = new Permission { Identifier = "fwupgrade" };

        public static IAuthPermission PERM_RUNTESTS { get; } = new Permission { Identifier = "runtests" };

        public static IAuthPermission PERM_RUNCALIBRATIONS { get; } = new Permission { Identifier = "runcalibrations" };

        public static IAuthPermission PERM_RUNTOOLS { get; } = new Permission { Identifier = "runtools" };

        public static IAuthPermission PERM_INSTRUMENTCONTROLSCREEN { get; } = new Permission { Identifier = "useinstrumentcontrolscreen" };

        public static IAuthPermission PERM_MANAGEADDONS { get; } = new Permission { Identifier = "manageaddons" };

        public static IAuthPermission PERM_MANAGEAUTH { get; } = new Permission { Identifier = "manageauth" };

        public static IAuthPermission PERM_MANAGEDATASHARING { get; } = new Permission { Identifier = "managedatasharing" };

        public static IAuthPermission PERM_MANAGEEMFS { get; } = new Permission { Identifier = "manageemfs" };

        public static IAuthPermission PERM_VIEWOWNAUDITTRAIL { get; } = new Permission { Identifier = "viewownaudittrail" };

        public static IAuthPermission PERM_VIEWFOREIGNAUDITTRAIL { get; } = new Permission { Identifier = "viewforeignaudittrail" };

        public static IAuthPermission PERM_MANAGELICENSES { get; } = new Permission { Identifier = "managelicenses" };

        public static IAuthPermission PERM_BACKUP { get; } = new Permission { Identifier = "backup" };

        #endregion Built-in Permissions

        #region Built-in Groups

        /// <summary>
        /// Starts with an empty list; initGroups replaces it with the controller's Permissions
        /// list, and HasPermission grants admins every permission before looking at lists anyway.
        /// </summary>
        public static IAuthGroup GROUP_ADMIN { get; } = new BuiltInGroup { Identifier = "admin", Permissions = new List<IAuthPermission>() };

        /// <summary>
        /// A fixed array of eight permissions; manageauth, managedatasharing,
        /// viewforeignaudittrail, managelicenses and backup are left out.
        /// </summary>
        public static IAuthGroup GROUP_STANDARDUSER { get; } = new BuiltInGroup { Identifier = "standarduser", Permissions = new IAuthPermission[] { PERM_FWUPGRADE, PERM_RUNTESTS, PERM_RUNCALIBRATIONS, PERM_RUNTOOLS, PERM_INSTRUMENTCONTROLSCREEN, PERM_MANAGEADDONS, PERM_MANAGEEMFS, PERM_VIEWOWNAUDITTRAIL } };

        #endregion Built-in Groups

        #region Events and extended property changed callbacks

        /// <summary>
        /// Raised with null event arguments on a changed login, after any group add or removal, and
        /// from TriggerUpdate.
        /// </summary>
        public event EventHandler CurrentUserChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events and extended property changed callbacks

        #region Settings

        /// <summary>
        /// Fetched again on every access rather than kept in a field.
        /// </summary>
        private Ctrl.IUserSettings Settings => Ctrl.UserSettings.GetSharedInstance("authentication");

        #endregion Settings

        #region Properties

        public List<IAuthProvider> Providers { get; } = new List<IAuthProvider>();

        public List<IAuthGroup> Groups { get; } = new List<IAuthGroup>();

        public List<IAuthPermission> Permissions { get; } = new List<IAuthPermission>();

        public IAuthProvider CurrentProvider { get; private set; } = null;

        public IUser CurrentUser { get; private set; } = null;

        #endregion Properties

        #region Initialization

        /// <summary>
        /// The order matters: initGroups assigns the Permissions list to the admin group before
        /// initPermissions fills it, which works because both refer to the same list object.
        /// </summary>
        private AuthController()
        {
            initGroups();
            initPermissions();
            initProviders();
        }

        private void initProviders()
        {
            Providers.Add(new LegacyAuthProvider(this));
            Providers.Add(new NTAuthProvider());
            Providers.Add(new FSEAuthProvider());
        }

        private void initGroups()
        {
            // initGroups runs again after group edits and data-sharing changes; without clearing,
            // groups would pile up as duplicates.
            Groups.Clear();
            (GROUP_ADMIN as BuiltInGroup).Permissions = Permissions;
            Groups.Add(GROUP_ADMIN);
            Groups.Add(GROUP_STANDARDUSER);
            Groups.AddRange(Settings.Get("groups", new List<UserDefinedGroup>()));
        }

        private void initPermissions()
        {
            Permissions.Clear();
            Permissions.AddRange(new IAuthPermission[] { PERM_FWUPGRADE, PERM_INSTRUMENTCONTROLSCREEN, PERM_MANAGEADDONS, PERM_MANAGEAUTH, PERM_MANAGEDATASHARING, PERM_MANAGEEMFS, PERM_RUNCALIBRATIONS, PERM_RUNTESTS, PERM_RUNTOOLS, PERM_VIEWFOREIGNAUDITTRAIL, PERM_VIEWOWNAUDITTRAIL, PERM_MANAGELICENSES, PERM_BACKUP });
        }

        #endregion Initialization

        #region Settings

        public bool Enabled
        {
            // Defaults to false when unset, and a false value makes HasPermission allow
            // everything.
            get { return Settings.Get("enabled", false); }
            // The write is silently dropped when the settings are read-only.
            set { if (Settings.CanWrite) Settings.Set("enabled", value); }
        }

        /// <summary>
        /// A provider counts only if it is enabled and user-manageable; non-manageable providers
        /// are always enabled but fail the second test.
        /// </summary>
        public bool AnyUserConfigurableProverEnabled => Providers.Any(p => IsProviderEnabled(p) && p.UserManageable);

        public IEnumerable<IAuthProvider> EnabledProviders => Providers.Where(p => IsProviderEnabled(p));

        #endregion Settings

        #region User handling

        /// <summary>
        /// The event fires only when the user or provider reference actually changes, but the
        /// tracking and log lines below run on every call.
        /// </summary>
        public void SetCurrentUserAndProvider(IAuthProvider provider, IUser user)
        {
            if (CurrentUser != user || CurrentProvider != provider)
            {
                CurrentProvider = provider;
                CurrentUser = user;
                if (CurrentUserChanged != null) CurrentUserChanged(this, null);
            }

            if (provider != null && user != null)
            {
                Controller.StatsController.Instance.TrackEvent("Core.Auth.Login", new { Provider = provider?.AddonId });
                // Groups are matched by identifier; identifiers the user carries that name no
                // known group are ignored.
                var userGroups = Groups.Where((g) => user.GroupIdentifiers.Contains(g.Identifier));
                var userPermissions = userGroups.SelectMany((ug) => ug.Permissions);
                FileLogger.Write(LogCategory.SETTINGS, LogLevel.Information, String.Format("Login performed with provider {0} as user: {1} in groups: [{2}] with permissions: [{3}]", provider.AddonId, user, String.Join(",", userGroups.Select((ug) => ug.Identifier + "|" + ug.Title)), String.Join(",", userPermissions.Select((up) => up.Identifier))));
            }
            else
            {
                // Passing null for either the provider or the user is treated and logged as a
                // logout.
                FileLogger.Write(LogCategory.SETTINGS, LogLevel.Information, "Logout performed!");
            }
        }

        #endregion User handling

        #region Provider states

        private string getUniqueIdOfProvider(IAuthProvider provider)
        {
            // The namespace-qualified runtime type name forms the settings key, so all instances
            // of one provider type share a single enabled flag.
            return provider.GetType().ToString();
        }

        public bool IsProviderEnabled(IAuthProvider provider)
        {
            // Providers that are not user-manageable are always enabled, whatever EnableProvider
            // or DisableProvider stored for them.
            if (!provider.UserManageable) return true;
            else return Settings.Get("providers.enabled." + getUniqueIdOfProvider(provider), false);
        }

        public void EnableProvider(IAuthProvider provider)
        {
            Settings.Set("providers.enabled." + getUniqueIdOfProvider(provider), true);
        }

        public void DisableProvider(IAuthProvider provider)
        {
            Settings.Set("providers.enabled." + getUniqueIdOfProvider(provider), false);
        }

        #endregion Provider states

        #region Group handling

        /// <summary>
        /// Replaces by identifier: any stored group with the same Identifier is removed and the new
        /// one appended, so a replaced group moves to the end. Groups is then reloaded from
        /// settings and both events fire so permission-dependent views re-check; with read-only
        /// settings nothing happens.
        /// </summary>
        public void AddReplaceGroup(UserDefinedGroup group)
        {
            if (Settings.CanWrite)
            {
                var groupsSet = Settings.Get("groups", new List<UserDefinedGroup>());
                groupsSet.RemoveAll((g) => g.Identifier == group.Identifier);
                groupsSet.Add(group);
                Settings.Set("groups", groupsSet);
                initGroups();
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Groups"));
                if (CurrentUserChanged != null) CurrentUserChanged(this, null);
            }
        }

        /// <summary>
        /// If no stored group has that identifier the list is saved unchanged, but the reload and
        /// both events still happen.
        /// </summary>
        public void RemoveGroup(UserDefinedGroup group)
        {
            if (Settings.CanWrite)
            {
                var groupsSet = Settings.Get("groups", new List<UserDefinedGroup>());
                groupsSet.RemoveAll((g) => g.Identifier == group.Identifier);
                Settings.Set("groups", groupsSet);
                initGroups();
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Groups"));
                if (CurrentUserChanged != null) CurrentUserChanged(this, null);
            }
        }

        public bool InGroup(IAuthGroup group)
        {
            // Returns false whenever authentication is disabled, even for groups the user belongs
            // to, unlike HasPermission which then returns true.
            if (!Enabled || CurrentUser == null) return false;
            return CurrentUser.GroupIdentifiers.Contains(group.Identifier);
        }

        /// <summary>
        /// Checks in order: disabled allows everything, no user denies, admin allows, otherwise any
        /// of the user's groups must list a permission with the same Identifier.
        /// </summary>
        public bool HasPermission(IAuthPermission perm)
        {
            if (!Enabled) return true;
            if (CurrentUser == null) return false;
            if (InGroup(GROUP_ADMIN)) return true;

            foreach (var group in Groups.Where(g => CurrentUser.GroupIdentifiers.Contains(g.Identifier)))
            {
                if (group.Permissions.Any(p => p.Identifier == perm.Identifier)) return true;
            }

            return false;
        }

        #endregion Group handling

        #region External event handling

        /// <summary>
        /// Reloads groups, lets data-sharing-aware providers react, logs the current user out, then
        /// raises CurrentUserChanged. The logout raises the event only if someone was logged in;
        /// TriggerUpdate makes sure it is raised in every case.
        /// </summary>
        public void HandleDataSharingChanged()
        {
            initGroups();
            foreach (var provider in Providers)
            {
                if (provider is IAuthProviderDataSharingAware)
                {
                    ((provider as IAuthProviderDataSharingAware)).HandleDataShareChanged();
                }
            }
            SetCurrentUserAndProvider(null, null);
            TriggerUpdate();
        }

        public void TriggerUpdate()
        {
            if (CurrentUserChanged != null) CurrentUserChanged(this, null);
        }

        #endregion External event handling

        #region Public interface

        /// <summary>
        /// Unlike SetCurrentUserAndProvider(null, null), this writes an audit entry, lets the
        /// provider handle the logout and always raises CurrentUserChanged.
        /// </summary>
        public void HandleLogout()
        {
            AuditLogController.Log(new AuditLog.LogData() { Facility = "auth", Id = "logout", MessageLocalized = Agilent.InstrDiag.Properties.Resources.AuthUserLoggedOut, Severity = AuditLog.Severity.INFO });
            FileLogger.Write(LogCategory.SETTINGS, LogLevel.Information, "Logout performed!");
            if (CurrentProvider != null && CurrentProvider is IAuthProviderLogoutHandler)
            {
                (CurrentProvider as IAuthProviderLogoutHandler).HandleLogout(CurrentUser);
            }
            // Cleared only after the provider's handler ran, so the handler still receives the
            // outgoing user.
            CurrentProvider = null;
            CurrentUser = null;
            TriggerUpdate();
        }

        #endregion Public interface
    }
}
