using System.Collections.Generic;
using System.IO;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// Moves the contacts of the old contact store (ContactStore.xml in the data folder) to the
    /// legacy provider's users: name, mail, phone, active state and password; admins join the
    /// admin group, the others the standard users. A missing store gives its default contact.
    /// </summary>
    internal class ContactStoreMigrationHelper
    {
        private readonly AuthController authController;
        private readonly LegacyAuthProvider provider;

        public ContactStoreMigrationHelper(AuthController authController, LegacyAuthProvider provider)
        {
            this.authController = authController;
            this.provider = provider;
        }

        public void PerformMigration()
        {
            ContactStore store = ContactStore.Deserialize(Path.Combine(AppSet.GetAppPath(), "ContactStore.xml"), false);
            foreach (Contact contact in store.Contacts)
            {
                User user = new User
                {
                    UserUniqueIdentifier = contact.Name,
                    DisplayName = contact.Name,
                    EMail = contact.Mail ?? "",
                    Phone = contact.Phone ?? "",
                    Active = contact.Active,
                    GroupIdentifiers = new List<string> { (contact.Admin ? AuthController.GROUP_ADMIN : AuthController.GROUP_STANDARDUSER).Identifier }
                };
                user.SetPassword(contact.Password ?? "");
                provider.AddReplaceUser(user, false);
            }
        }
    }
}
