using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    /// <summary>
    /// A Windows user: its SID identifies it, and its groups are the program's groups that the
    /// provider's group mappings give for the user's Windows groups.
    /// </summary>
    public class NTUser : IUser
    {
        public string UserUniqueIdentifier { get; private set; }

        public string DisplayName { get; private set; }

        public IEnumerable<string> GroupIdentifiers { get; private set; }

        internal static NTUser FromWindowsIdentity(NTAuthProvider provider, WindowsIdentity identity)
        {
            HashSet<string> sids = new HashSet<string>((identity.Groups ?? new IdentityReferenceCollection()).Select(g => g.Value));
            return new NTUser
            {
                UserUniqueIdentifier = identity.User?.Value ?? identity.Name,
                DisplayName = identity.Name,
                GroupIdentifiers = provider.GroupMappings.Where(m => sids.Contains(m.NTGroupSID)).Select(m => m.LAGroupIdentifier).Distinct().ToList()
            };
        }

        /// <summary>
        /// The user of a stored SID; its groups are not known without its logon, so it has none.
        /// </summary>
        internal static NTUser FromUniqueIdentifier(NTAuthProvider provider, string userUniqueIdentifier)
        {
            string name = userUniqueIdentifier;
            try
            {
                name = new SecurityIdentifier(userUniqueIdentifier).Translate(typeof(NTAccount)).Value;
            }
            catch (System.SystemException)
            {
            }
            return new NTUser { UserUniqueIdentifier = userUniqueIdentifier, DisplayName = name, GroupIdentifiers = new List<string>() };
        }
    }
}
