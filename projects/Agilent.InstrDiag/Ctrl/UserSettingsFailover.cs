/*
 * Combines two stores. Reads go to the primary and, when it throws, are logged and retried on the
 * failover store, while writes, GetAll and CanWrite use only the primary. Change events come only
 * from the primary and are re-raised with this object as sender.
 */
using Agilent.InstrDiag.Common;
using System;
using System.Collections.Generic;

namespace Agilent.InstrDiag.Ctrl
{
    public class UserSettingsFailover : IUserSettings
    {
        IUserSettings primaryInstance;
        IUserSettings failoverInstance;

        public UserSettingsFailover(IUserSettings primaryInstance, IUserSettings failoverInstance)
        {
            this.primaryInstance = primaryInstance ?? throw new ArgumentNullException(nameof(primaryInstance));
            this.failoverInstance = failoverInstance ?? throw new ArgumentNullException(nameof(failoverInstance));
            // Only the primary is subscribed, so changes on the failover store raise no event
            // here.
            this.primaryInstance.UserSettingChanged += (sender, e) => UserSettingChanged?.Invoke(this, e);
        }

        public bool CanWrite => primaryInstance.CanWrite;

        public event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;

        public void Dispose()
        {
            // Each Dispose has its own try block, so an exception from the primary still lets the
            // failover store be disposed.
            try
            {
                primaryInstance?.Dispose();
            }
            catch (Exception) { }
            try
            {
                failoverInstance?.Dispose();
            }
            catch (Exception) { }
        }

        [Obsolete("DO NOT USE!!")]
        public T Get<T>(string name)
        {
            throw new NotImplementedException("Do not use the obsolete getter without the default value parameter!");
        }

        public T Get<T>(string name, T defaultValue)
        {
            try
            {
                return primaryInstance.Get(name, defaultValue);
            }
            catch (Exception e)
            {
                Common.FileLogger.Write(LogCategory.Application, LogLevel.Error, "UserSettingsFailover, primary read failed, switching to failover instance!", e);
                // Any exception type triggers the fallback, and an exception from the failover
                // store reaches the caller.
                return failoverInstance.Get(name, defaultValue);
            }
        }

        public IDictionary< string, string> GetAll()
        {
            return primaryInstance.GetAll();
        }

        public void Set<T>(string name, T value)
        {
            // Writes are not copied to the failover store, and an exception here is not caught.
            primaryInstance.Set(name, value);
        }

        public bool ValueExists(string name)
        {
            try
            {
                return primaryInstance.ValueExists(name);
            }
            catch (Exception e)
            {
                Common.FileLogger.Write(LogCategory.Application, LogLevel.Error, "UserSettingsFailover, primary read failed, switching to failover instance!", e);
                return failoverInstance.ValueExists(name);
            }
        }
    }
}
