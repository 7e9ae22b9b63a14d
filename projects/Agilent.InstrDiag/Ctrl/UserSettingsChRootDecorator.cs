/*
 * Puts a fixed root and a dot in front of every setting name before passing it to the wrapped
 * store. With root "Main", Set("Width", 3) writes "Main.Width".
 */
using System;

namespace Agilent.InstrDiag.Ctrl
{
    public class UserSettingsChRootDecorator :  AbstractUserSettingsDecorator
    {
        string root;

        public UserSettingsChRootDecorator(IUserSettings userSettings, string root) : base(userSettings)
        {
            this.root = root;
        }

        /// <summary>
        /// This event is redeclared here, so listeners get the events raised by Set on this object,
        /// carrying the unprefixed name and this decorator as sender.
        /// </summary>
        public override event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;

        private string calculateKey(string name)
        {
            return root + "." + name;
        }
        private string calculateKey(string scope, string name)
        {
            return root + "." + scope + "." + name;
        }

        public override bool ValueExists(string name)
        {
            // Existence is checked only under the prefixed key.
            return us.ValueExists(calculateKey(name));
        }

        private void RaiseChangedEvent(string name)
        {
            if (UserSettingChanged != null)
            {
                UserSettingChanged(this, new UserSettingChangedEventArgs(name));
            }
        }

        public override T Get<T>(string name, T defaultValue)
        {
            T tmp = us.Get<T>(calculateKey(name), defaultValue);
            return tmp;
        }

        public override void Set<T>(string name, T value)
        {
            us.Set<T>(calculateKey(name), value);
            RaiseChangedEvent(name);
        }
    }
}
