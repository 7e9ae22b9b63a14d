/*
 * Contracts for pluggable authentication providers. The base IAuthProvider is itself an IAddon and
 * looks up users by a unique identifier. Optional interfaces extend it with profile editing, a
 * configuration UI, a custom login control, logout handling and notification of data-share
 * changes. Groups carry a list of permissions and a built-in flag. IConfigurationEditorBox is
 * passed to the configuration UI so that the UI can close its box.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Common
{
    public interface IAuthGroup
    {
        string Identifier { get; }
        string Title { get; }
        IEnumerable<IAuthPermission> Permissions { get; }
        bool IsBuiltIn { get; }
    }

    public interface IAuthPermission
    {
        string Identifier { get; }
        string Description { get; }
    }

    public interface IConfigurationEditorBox
    {
        void Close();
    }

    public interface IAuthProvider: IAddon
    {
        IUser GetUserInformation(string userUniqueIdentifier);

        string AddonId { get; }
        string Description { get; }
        bool UserManageable { get; }
    }

    public interface IAuthProviderProfileEditor : IAuthProvider
    {
        /// <summary>
        /// Pairs with GetProfileEditor: this is a yes/no check for one user, and GetProfileEditor
        /// builds a Control for that user inside the given box.
        /// </summary>
        bool UserCanChangeProfile(IUser user);
        Control GetProfileEditor(IProfileEditorBox box, IUser user);
    }

    public interface IAuthProviderConfigurable : IAuthProvider
    {
        bool NeedsInitialConfiguration { get; }
        Control GetConfigurationUI(IConfigurationEditorBox box);
    }

    public interface IAuthProviderCustomLoginControlProvider : IAuthProvider
    {
        AuthProviderCustomLoginControl GetLoginControl(
            ILoginBox loginBox
        );
    }

    public interface IAuthProviderLogoutHandler : IAuthProvider
    {
        void HandleLogout(IUser user);
    }

    public interface IAuthProviderDataSharingAware : IAuthProvider
    {
        void HandleDataShareChanged();
    }
}
