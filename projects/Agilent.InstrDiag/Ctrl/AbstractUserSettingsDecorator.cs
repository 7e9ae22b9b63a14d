/*
 * Wraps another IUserSettings and passes CanWrite, ValueExists, the defaulted Get, Set, GetAll and
 * Dispose straight to it, so subclasses override only the members they change. Change events from
 * the wrapped store are re-raised through this object's own event.
 */
using System;
using System.Collections.Generic;

namespace Agilent.InstrDiag.Ctrl
{
    public abstract class AbstractUserSettingsDecorator : IUserSettings
    {
        protected IUserSettings us = null;
        public AbstractUserSettingsDecorator(IUserSettings xmasTree)
        {
            us = xmasTree;
            // Subscribing here dereferences the argument, so a null store fails at construction
            // with a NullReferenceException.
            us.UserSettingChanged += new EventHandler<UserSettingChangedEventArgs>(us_UserSettingChanged);
        }

        public virtual event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;

        private void us_UserSettingChanged(object sender, UserSettingChangedEventArgs e)
        {
            // The original sender is passed on, so handlers see the wrapped store, not this
            // decorator.
            UserSettingChanged?.Invoke(sender, e);
        }

        #region IUserSettings Member

        public virtual bool CanWrite
        {
            get { return us.CanWrite; }
        }

        public virtual bool ValueExists(string name)
        {
            return us.ValueExists(name);
        }

        public virtual T Get<T>(string name)
        {
            return default(T);
        }

        public virtual T Get<T>(string name, T defaultValue)
        {
            return us.Get<T>(name, defaultValue);
        }

        public virtual void Set<T>(string name, T value)
        {
            us.Set<T>(name, value);
        }

        public virtual IDictionary<string, string> GetAll()
        {
            return us.GetAll();
        }

        public virtual void Dispose()
        {
            // Disposing the decorator also disposes the wrapped store.
            us.Dispose();
        }

        #endregion
    }
}
