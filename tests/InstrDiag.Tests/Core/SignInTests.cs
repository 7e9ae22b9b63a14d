/*
 * Tests sign-in through the login controls of the auth providers, found in AuthController by
 * AddonId. They cover the legacy user-and-password provider, the service-key provider and the
 * Windows provider, and also saving a user while the settings store refuses writes. LoginBox
 * records the login-button state that a control sets. Login fills the userName and password boxes
 * by control name and calls the control's Login, which returns null on refusal. Audit effects are
 * checked by comparing AuditLogController's entry count before and after, and three tests undo
 * their changes to the provider or to AuthController at the end.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.Controller.AuthProvider.Legacy;
using Agilent.InstrDiag.Ctrl;
using Xunit;

namespace InstrDiag.Tests.Core
{
    [Collection(AppDataCollection.Name)]
    public class SignInTests
    {
        /// <summary>
        /// Only LoginButtonEnabled is recorded, in Enabled; visibility and PerformLogin are
        /// ignored.
        /// </summary>
        private class LoginBox : ILoginBox
        {
            public volatile bool Enabled;
            public bool LoginButtonEnabled { set { Enabled = value; } }
            public bool LoginButtonVisible { set { } }
            public void PerformLogin() { }
        }

        private static IAuthProviderCustomLoginControlProvider Provider(string id)
        {
            // Single requires exactly one registered provider with the given AddonId.
            return AuthController.Instance.Providers.OfType<IAuthProviderCustomLoginControlProvider>().Single(p => p.AddonId == id);
        }

        private static IUser Login(AuthProviderCustomLoginControl control, string user, string password, MessageBoxAnswerer answerer)
        {
            // Find searches nested controls, so the text boxes may sit anywhere inside the login
            // control.
            control.Controls.Find("userName", true).Single().Text = user;
            control.Controls.Find("password", true).Single().Text = password;
            return control.Login();
        }

        [Fact]
        public void MigratedContactSignsInWithItsPasswordAWrongOneIsRefusedAndAudited()
        {
            // full traceability: sign-in by user name and password
            UserSettings.GetSharedInstance("authentication.legacy").Set("full_traceability", true);
            var provider = Provider("legacyAuth");
            int auditedBefore = AuditLogController.Instance.Entries.Count;

            using (var control = provider.GetLoginControl(new LoginBox()))
            using (var answerer = new MessageBoxAnswerer())
            {
                // A wrong password for a known user and an unknown user are both refused, and each
                // refusal raises one message.
                Assert.Null(Login(control, AppDataFixture.Operator, "wrong", answerer));
                Assert.Null(Login(control, "nobody", AppDataFixture.OperatorPassword, answerer));
                Assert.Equal(2, answerer.Texts.Count);

                IUser user = Login(control, AppDataFixture.Operator, AppDataFixture.OperatorPassword, answerer);
                Assert.Equal(AppDataFixture.Operator, user.UserUniqueIdentifier);
                Assert.Contains(AuthController.GROUP_STANDARDUSER.Identifier, user.GroupIdentifiers);

                // Sets the signed-in user as current so that permissions are worked out from the
                // user's groups: a standard user may run tests but not manage licences.
                AuthController.Instance.Enabled = true;
                AuthController.Instance.SetCurrentUserAndProvider(provider, user);
                Assert.True(AuthController.Instance.HasPermission(AuthController.PERM_RUNTESTS));
                Assert.False(AuthController.Instance.HasPermission(AuthController.PERM_MANAGELICENSES));
                // The success entry is logged here without a user, so the identifier it gets comes
                // from the current user set just before.
                AuditLogController.Log(new LogData { Facility = "auth", Id = "loginSuccess", Severity = Severity.INFO, MessageLocalized = "signed in" });
            }

            var entries = AuditLogController.Instance.Entries.Skip(auditedBefore).ToList();
            // The two refusals are audited as failedLogin warnings, and the failed entries carry
            // no user identifier.
            Assert.Equal(new[] { "failedLogin", "failedLogin", "loginSuccess" }, entries.Select(e => e.MessageId));
            Assert.All(entries.Take(2), e => Assert.Equal((int)Severity.WARNING, e.Severity));
            Assert.Null(entries[0].UserIdentifier);
            Assert.Equal(AppDataFixture.Operator, entries[2].UserIdentifier);

            // Clears the current user and turns authentication off again so that later tests start
            // signed out.
            AuthController.Instance.SetCurrentUserAndProvider(null, null);
            AuthController.Instance.Enabled = false;
        }

        [Fact]
        public void ADeactivatedUserIsRefusedWhenSettingANewPassword()
        {
            // full traceability: the administrator let the user set a new password, then deactivated the account
            UserSettings.GetSharedInstance("authentication.legacy").Set("full_traceability", true);
            var provider = Provider("legacyAuth");
            // An inactive account that may still set a new password, which exercises the
            // new-password path for an inactive user.
            var leaver = new User { UserUniqueIdentifier = "leaver", DisplayName = "Leaver", Active = false, AllowToSetPassword = true };
            // AddReplaceUser and RemoveUser are reached by reflection; the finally block removes
            // the user even if an assert fails.
            provider.GetType().GetMethod("AddReplaceUser").Invoke(provider, new object[] { leaver, false });
            try
            {
                using (var answerer = new MessageBoxAnswerer())
                using (var form = new Form())
                using (var control = provider.GetLoginControl(new LoginBox()))
                {
                    form.Controls.Add(control);
                    form.Show();
                    Assert.Null(Login(control, "leaver", "n3w", answerer)); // asks to repeat the new password
                    control.Controls.Find("passwordConfirm", true).Single().Text = "n3w";
                    // With the confirmation typed correctly, the inactive user is still refused.
                    Assert.Null(Login(control, "leaver", "n3w", answerer));
                }
            }
            finally
            {
                provider.GetType().GetMethod("RemoveUser").Invoke(provider, new object[] { leaver });
            }
        }

        [Fact]
        public void AUserSavedWhileTheSettingsCannotBeWrittenIsRefusedAndNotAuditedAsCreated()
        {
            var provider = Provider("legacyAuth");
            var settings = provider.GetType().GetProperty("Settings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The provider's original settings are kept here and put back in the finally block.
            object before = settings.GetValue(provider);
            int auditedBefore = AuditLogController.Instance.Entries.Count;
            // A settings store on a temporary file with CanWrite false, so saving the user has to
            // fail.
            settings.SetValue(provider, new UserSettingsSQLite(System.IO.Path.GetTempFileName()) { CanWrite = false });
            try
            {
                using (var answerer = new MessageBoxAnswerer())
                using (var window = new Agilent.InstrDiag.UIShared.OverlayWindow(null))
                {
                    var user = new User { UserUniqueIdentifier = "newcomer", DisplayName = "Newcomer" };
                    // EditUser has a non-public constructor; it is given the new user, null, the
                    // provider and its overlay window.
                    window.Controls.Add((Control)Activator.CreateInstance(typeof(EditUser), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { user, null, provider, window }, null));
                    window.Show();
                    ((Button)window.Controls.Find("saveBtn", true).Single()).PerformClick();
                    // The failed save must raise exactly one message.
                    Assert.Single(answerer.Texts);
                }
            }
            finally
            {
                settings.SetValue(provider, before);
            }
            // Nothing may be audited, in particular not a user created.
            Assert.Equal(auditedBefore, AuditLogController.Instance.Entries.Count);
        }

        [Fact]
        public void AServiceKeyIsCheckedAsALicenceKeyAndAMadeUpOneIsRefusedWithItsText()
        {
            var provider = Provider("fseAuth");
            // The expected text is read from the same resources in the current UI culture, so the
            // assert follows the localisation.
            string invalid = new System.Resources.ResourceManager("Agilent.InstrDiag.Properties.Resources", typeof(AuthController).Assembly).GetString("AuthFSEKeyInvalid");
            using (var control = provider.GetLoginControl(new LoginBox()))
            using (var answerer = new MessageBoxAnswerer())
            {
                control.Controls.Find("key", true).Single().Text = "ABCD-1234-EFGH-5678";
                // A made-up key in the usual format must be refused, with the invalid-key text as
                // the only message.
                Assert.Null(control.Login());
                Assert.Contains(invalid, answerer.Texts.Single());
            }
        }

        [Fact]
        public void WindowsSignInFailsWhereTheWindowsIdentityCannotBeRead()
        {
            // Under Mono the current Windows identity has no SID and no groups: the NT provider
            // reports the failure, keeps its login button off and signs nobody in.
            var box = new LoginBox { Enabled = true };
            var provider = Provider("ntAuth");
            int auditedBefore = AuditLogController.Instance.Entries.Count;
            using (var answerer = new MessageBoxAnswerer())
            using (var form = new Form())
            using (var control = provider.GetLoginControl(box))
            {
                form.Controls.Add(control);
                form.Show();
                Assert.False(box.Enabled);
                // Pumps window messages for up to 1200 × 25 ms, about 30 seconds, until a message
                // box has been raised.
                for (int i = 0; i < 1200 && answerer.Texts.Count == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(25);
                }
                Assert.Single(answerer.Texts);
                Assert.False(box.Enabled);
                Assert.Null(control.Login());
            }
            // A failed Windows sign-in adds no audit entries.
            Assert.Equal(auditedBefore, AuditLogController.Instance.Entries.Count);
        }
    }
}
