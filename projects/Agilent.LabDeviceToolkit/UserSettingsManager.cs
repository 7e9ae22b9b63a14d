/*
 * Stores per-context settings in an isolated-storage file through UserSettings, keyed as
 * context.name. Each operation either uses that storage or, when its event has a subscriber, hands
 * the work entirely to the handler. Values load lazily on the first Get, and Dispose writes them
 * back at process exit or finalization, only while modified is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Agilent.LabDeviceToolkit
{
    public class UserSettingsManager : IDisposable
    {
        /// <summary>
        /// Value is settable so a GetSetting handler can return its result through it; Context and
        /// Name arrive uncombined.
        /// </summary>
        public class SettingEventArgs : EventArgs
        {
            public string Context { get; private set; }
            public string Name { get; private set; }
            public object Value { get; set; }



            public SettingEventArgs(string context, string name, object value)
            {
                this.Context = context;
                this.Name = name;
                this.Value = value;
            }
        }

        private UserSettings userSettings;
        private bool modified, loaded;
        private Dictionary<string, object> settingValues = new Dictionary<string, object>();

        public event EventHandler<SettingEventArgs> SetSetting;
        public event EventHandler<SettingEventArgs> GetSetting;
        public event EventHandler Loading;
        public event EventHandler Saving;

        public UserSettingsManager()
        {
            modified = false;
            loaded = false;
            // The file is named after the executing assembly's file, e.g. Tool.dll gives
            // Tool.dll.usersettings.
            userSettings = new UserSettings(Path.GetFileName(Assembly.GetExecutingAssembly().Location) + ".usersettings", true);
            AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
        }

        private void OnProcessExit(object sender, EventArgs e)
        {
            this.Dispose();
        }

        ~UserSettingsManager()
        {
            this.Dispose();
        }

        /// <summary>
        /// Saves only when modified, then unhooks ProcessExit and suppresses finalization so the
        /// finalizer does not save again.
        /// </summary>
        public void Dispose()
        {
            if (modified)
            {

                Save();
            }
            AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
            GC.SuppressFinalize(this);
        }

        public void Set(string context, string name, object value)
        {
            // With a handler, the value is passed on unchanged and modified stays false, so
            // Dispose saves nothing for it.
            EventHandler<SettingEventArgs> handler = SetSetting;

            if (handler == null)
            {
                modified = true;
                name = GetFullName(context, name);
                userSettings.Set(name, value);
            }
            else
            {
                handler(null, new SettingEventArgs(context, name, value));
            }
        }

        public T Get<T>(string context, string name, T defaultValue)
        {
            if (!loaded)
            {
                // When a stored file exists, this reload replaces the in-memory data, dropping any
                // Set made before the first Get.
                Load();
            }

            EventHandler<SettingEventArgs> handler = GetSetting;

            if(handler == null)
            {
                name = GetFullName(context, name);

                object value;

                if (userSettings.Get(name, defaultValue, out value))
                {
                    // The stored object is cast directly, so a value of another type throws
                    // InvalidCastException.
                    return (T)value;
                }

                return defaultValue;
            }
            else
            {
                SettingEventArgs args = new SettingEventArgs(context, name, defaultValue);
                handler(null, args);
                // The handler receives defaultValue in Value and must leave a value castable to T
                // there.
                return (T)args.Value;
            }
        }

        public void Save()
        {
            EventHandler handler = Saving;

            if(handler == null)
            {
                userSettings.SaveSettings(true);
                modified = false;
            }
            else
            {
                // A handled save leaves modified set, so Dispose raises Saving again.
                handler(null, new EventArgs());
            }
        }

        public void Load()
        {
            loaded = true;

            EventHandler handler = Loading;

            if (handler == null)
            {
                userSettings.Reload(true);
                modified = false;
            }
            else
            {
                handler(null, new EventArgs());
            }
        }

        /// <summary>
        /// Created at type initialization; its constructor hooks ProcessExit, so the shared
        /// instance saves pending changes when the process exits.
        /// </summary>
        private static readonly UserSettingsManager instance = new UserSettingsManager();

        public static UserSettingsManager Default
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// A null or empty context becomes NoContext: ("Plot", "Color") gives Plot.Color, and
        /// (null, "Width") gives NoContext.Width.
        /// </summary>
        public string GetFullName(string context, string name)
        {
            if (string.IsNullOrEmpty(context))
            {
                context = "NoContext";
            }            

            return string.Format("{0}.{1}", context, name);
        }
    }
}
