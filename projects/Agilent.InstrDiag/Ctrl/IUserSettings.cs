/*
 * Declares a disposable, typed key-value settings store that raises an event when a setting
 * changes, reports whether it can be written, and returns all settings as string pairs; a second
 * enum names the storage formats.
 */
namespace Agilent.InstrDiag.Ctrl
{
    using System;
    using System.Collections.Generic;

    public interface IUserSettings : IDisposable
    {
        event EventHandler<UserSettingChangedEventArgs> UserSettingChanged;

        bool CanWrite { get; }

        IDictionary<string, string> GetAll();
        [Obsolete("DO NOT USE THIS IS NOT IMPLEMENTED IN ALL PROVIDERS!")]
        T Get<T>(string name);
        T Get<T>(string name, T defaultValue);
        void Set<T>(string name, T value);
        bool ValueExists(string name);
    }

    /// <summary>
    /// Declared order gives BINARY 0 through SQLITE 3.
    /// </summary>
    public enum UserSettingsStorageFormat
    {
        BINARY,
        BINARY_BASE64_APPSET,
        XML,
        SQLITE
    }
}
