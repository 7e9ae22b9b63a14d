/*
 * Implements the Windows (NT) authentication add-on, handing itself to the login control,
 * configuration editor and profile editor it creates and to NTUser lookups. Its persistent state,
 * the profile-change flag and the group mapping list, lives in the shared "authentication.nt"
 * settings instance, which Configuration also opens, so every instance reads and writes the same
 * values. The add-on environment and data-share notifications reach empty handlers and change
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;

using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    class NTAuthProvider : IAuthProvider, IAddon, IAuthProviderCustomLoginControlProvider, IAuthProviderConfigurable, IAuthProviderProfileEditor, INotifyPropertyChanged, IAuthProviderDataSharingAware
    {
        internal IUserSettings Settings
        {
            get
            {
                // Now using a shared instance with Authentication Manager to maintain the data across the different instances
                return Ctrl.UserSettings.GetSharedInstance("authentication.nt");
            }
        }

        #region IAddon

        public string AddonId
        {
            get
            {
                return "ntAuth";
            }
        }

        public string AddonName
        {
            get
            {
                return Properties.Resources.AuthNTAddonName;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.AuthNTAddonDescription;
            }
        }

        public bool UserManageable
        {
            get
            {
                return true;
            }
        }

        public bool NeedsInitialConfiguration
        {
            get
            {
                return true;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public Control GetConfigurationUI(IConfigurationEditorBox box)
        {
            // An account name whose domain part is the machine name, such as "LAB01\admin" on machine LAB01,
            // is taken as a local account. Such users get NotInDomainMessage instead of the
            // mapping editor.
            if(WindowsIdentity.GetCurrent().Name.Split('\\')[0].Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                return new NotInDomainMessage();
            }
            else
            {
                return new Configuration(this, box);
            }
        }

        public IUser GetUserInformation(string userUniqueIdentifier)
        {
            // Turning a stored unique identifier back into a user is left entirely to NTUser.
            return NTUser.FromUniqueIdentifier(this, userUniqueIdentifier);
        }

        public void SetAddonEnvironment(IAddonEnvironment environment)
        {
            
        }

        public AuthProviderCustomLoginControl GetLoginControl(ILoginBox loginBox)
        {
            return new NTLoginControl(this, loginBox);
        }

        #region Profile
        public bool AllowUsersToChangeTheirDetails
        {
            get
            {
                // Defaults to true when the setting was never stored, so users may edit their
                // details until the option is switched off.
                return Settings.Get<Boolean>("allow_users_to_change_details", true);
            }

            set
            {
                Settings.Set<Boolean>("allow_users_to_change_details", value);
            }
        }

        public bool UserCanChangeProfile(IUser user)
        {
            // Every user gets the same answer; the user argument is not consulted.
            return AllowUsersToChangeTheirDetails;
        }

        public Control GetProfileEditor(IProfileEditorBox box, IUser user)
        {
            // The cast yields null for a user that is not an NTUser, and ProfileEditor receives
            // that null.
            return new ProfileEditor(this, box, user as Controller.AuthProvider.NT.NTUser);
        }
        #endregion

        internal List<GroupMapping> GroupMappings
        {
            get
            {
                // An empty list is the default when nothing is stored; Configuration saves by
                // assigning a whole new list through the setter rather than by editing the
                // returned one.
                return Settings.Get<List<GroupMapping>>("group_mappings", new List<GroupMapping>());
            }

            set
            {
                Settings.Set<List<GroupMapping>>("group_mappings", value);
            }
        }

        public void HandleDataShareChanged()
        {
            
        }
    }
}
