using System.Windows.Forms;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Login control that an auth provider puts into the login box.
    /// </summary>
    public class AuthProviderCustomLoginControl : UserControl
    {
        /// <summary>
        /// Logs in with what the user entered; null when the login fails.
        /// </summary>
        public virtual IUser Login()
        {
            return null;
        }
    }
}
