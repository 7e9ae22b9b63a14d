using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.AuthProvider.FSE
{
    /// <summary>
    /// Sign-in of service engineers with their personal service key, entered in its login control.
    /// A key is checked as a licence key (LicenseKey), and no key can be verified by this program,
    /// so this provider knows no user: every service key is refused.
    /// </summary>
    internal class FSEAuthProvider : IAuthProvider, IAuthProviderCustomLoginControlProvider
    {
        public string AddonId => "fseAuth";

        public string AddonName => Properties.Resources.AuthFSEAddonName;

        public string Description => Properties.Resources.AuthFSEAddonDescription;

        public bool UserManageable => false;

        public IUser GetUserInformation(string userUniqueIdentifier)
        {
            return null;
        }

        public void SetAddonEnvironment(IAddonEnvironment environment)
        {
        }

        public AuthProviderCustomLoginControl GetLoginControl(ILoginBox loginBox)
        {
            return new FSELoginControl(this);
        }
    }
}
