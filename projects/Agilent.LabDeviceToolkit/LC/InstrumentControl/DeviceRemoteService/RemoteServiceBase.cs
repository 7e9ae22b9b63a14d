/*
 * Tracks which remote services a device offers and, per service, its possible, configured and
 * missing partner servers, plus lists of not-ready and configurable services. Refresh throttles
 * reloads, and UpdateLists then calls six overridable hooks in a fixed order. In this base class
 * every hook is empty, so derived classes fill the protected collections and the public properties
 * only expose them. The partner getters refresh just the list they read before flattening it
 * across services. SetConfiguration and ClearConfiguration return message strings and are meant to
 * be overridden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService
{
    public class RemoteServiceBase : IRemoteService, INotifyPropertyChanged, IRemoteServiceDeviceInfo, IRemoteServiceSetConfiguration
    {
        /// <summary>
        /// Identifier passed in by the constructor and returned unchanged by UniqueIdentifier.
        /// </summary>
        protected string _uniqueIdentifier = "";
        /// <summary>
        /// Starts at DateTime.MinValue, so the first Refresh always passes the 500 ms check.
        /// </summary>
        private DateTime LastRefresh { get; set; }
        /// <summary>
        /// Service names that drive the order and scope of the partner lists and of
        /// EnsureRemoteServiceKeysExist.
        /// </summary>
        protected List<string> _remoteServices = new List<string>();
        protected Dictionary<string, List<string>> _possibleServers = new Dictionary<string, List<string>>();
        /// <summary>
        /// Keyed by service name; each entry keeps the server together with its Index, which
        /// ConfiguredServers drops.
        /// </summary>
        protected Dictionary<string, List<RemoteServiceServer>> _configuredServers = new Dictionary<string, List<RemoteServiceServer>>();
        /// <summary>
        /// An empty list under a service key means nothing is missing; IsAvailable depends on this.
        /// </summary>
        protected Dictionary<string, List<string>> _missingServers = new Dictionary<string, List<string>>();
        protected List<string> _notReadyRemoteServices = new List<string>();
        protected List<string> _configurableRemoteServices = new List<string>();
        /// <summary>
        /// Optional display names; LookupServiceUserName falls back to the raw service name.
        /// </summary>
        protected Dictionary<string, string> _remoteServicesUserNames = new Dictionary<string, string>();

        public RemoteServiceBase(string uniqueIdentifier)
        {
            _uniqueIdentifier = uniqueIdentifier;
        }
        /// <summary>
        /// True only when the service has an entry and that entry lists no missing servers; an
        /// unknown service reports false, not true.
        /// </summary>
        public virtual bool IsAvailable(string serviceName)
        {
            List<string> missing;
            return _missingServers.TryGetValue(serviceName, out missing) && missing.Count == 0;
        }

        /// <summary>
        /// Reloads at most once per 500 ms; calls that come sooner keep the existing lists.
        /// </summary>
        public virtual void Refresh()
        {
            if ((DateTime.UtcNow - LastRefresh).TotalMilliseconds > 500)
            {
                UpdateLists();
            }
        }

        protected virtual void UpdateRemoteServicesList()
        { }

        protected virtual void UpdatePossibleServersList()
        { }

        protected virtual void UpdateConfiguredServersList()
        { }

        protected virtual void UpdateMissingServersList()
        { }

        protected virtual void UpdateNotReadyRemoteServicesList()
        { }

        protected virtual void UpdateConfigurableRemoteServicesList()
        { }

        
        /// <summary>
        /// The timestamp is taken before the hooks run, so a reload that throws still blocks
        /// retries for 500 ms.
        /// </summary>
        protected virtual void UpdateLists()
        {
            LastRefresh = DateTime.UtcNow;
            UpdateRemoteServicesList();
            UpdatePossibleServersList();
            UpdateConfiguredServersList();
            UpdateMissingServersList();
            UpdateNotReadyRemoteServicesList();
            UpdateConfigurableRemoteServicesList();
        }

        /// <summary>
        /// Adds an empty list for each known service that has no key, so IsAvailable can report
        /// true for it; keys that are already present are left alone.
        /// </summary>
        protected virtual void EnsureRemoteServiceKeysExist(Dictionary<string, List<string>> list)
        {
            foreach (var remoteService in _remoteServices)
            {
                if (!list.ContainsKey(remoteService))
                {
                    list.Add(remoteService, new List<string>());
                }
            }
        }

        /// <summary>
        /// Reloads only the configured list, then collects servers in _remoteServices order.
        /// Services without an entry are skipped and duplicates are kept, so one server used by two
        /// services appears twice.
        /// </summary>
        protected virtual List<string> GetConfiguredPartners()
        {
            var pList = new List<string>();
            UpdateConfiguredServersList();
            foreach (var rs in _remoteServices)
            {
                if (_configuredServers.ContainsKey(rs))
                {
                    foreach (var configurations in _configuredServers[rs])
                    {
                        pList.Add(configurations.Server);
                    }
                }
            }
            return pList.ToList();
        }

        /// <summary>
        /// Same pattern as GetConfiguredPartners, over the missing-server lists.
        /// </summary>
        protected virtual List<string> GetMissingPartners()
        {
            var pList = new List<string>();
            UpdateMissingServersList();
            foreach (var rs in _remoteServices)
            {
                if (_missingServers.ContainsKey(rs))
                {
                    pList.AddRange(_missingServers[rs]);
                }
            }
            return pList;
        }

        public List<string> ConfiguredPartners
        {
            get { return GetConfiguredPartners(); }
        }

        public List<string> MissingPartners
        {
            get { return GetMissingPartners(); }
        }

        public string UniqueIdentifier
        {
            get
            {
                return _uniqueIdentifier;
            }
        }

        public List<string> RemoteServices
        {
            get
            {
                return _remoteServices;
            }
        }

        public Dictionary<string, List<string>> PossibleServers
        {
            get
            {
                return _possibleServers;
            }
        }

        /// <summary>
        /// Builds a new dictionary on every get, with the server names only; changes to it do not
        /// reach _configuredServers.
        /// </summary>
        public Dictionary<string, List<string>> ConfiguredServers
        {
            get
            {
                var list = new Dictionary<string, List<string>>();
                foreach (var kvp in ConfiguredServersIndexed)
                {
                    list.Add(kvp.Key, kvp.Value.Select(i => i.Server).ToList());
                }
                return list;
            }
        }

        /// <summary>
        /// Unlike ConfiguredServers, this returns the live backing dictionary.
        /// </summary>
        public Dictionary<string, List<RemoteServiceServer>> ConfiguredServersIndexed
        {
            get
            {
                return _configuredServers;
            }
        }

        public Dictionary<string, List<string>> MissingServers
        {
            get
            {
                return _missingServers;
            }
        }

        public List<string> NotReadyRemoteServices
        {
            get
            {
                return _notReadyRemoteServices;
            }
        }

        /// <summary>
        /// Example: with no entry for "X", this returns "X".
        /// </summary>
        public virtual string LookupServiceUserName(string serviceName)
        {
            if (_remoteServicesUserNames.ContainsKey(serviceName))
            {
                return _remoteServicesUserNames[serviceName];
            }
            return serviceName;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Name => "";

        /// <summary>
        /// A new 1x1 bitmap is created on every read.
        /// </summary>
        public virtual Image Picture => new Bitmap(1, 1);

        public virtual Color StatusColor => Color.FromKnownColor(KnownColor.Control);

        public virtual string StatusText => "";

        public List<string> ConfigurableRemoteServices => _configurableRemoteServices;

        /// <summary>
        /// The base rejects services that are not listed as configurable. For the others it returns
        /// the "implementation missing" text, so a real change needs an override.
        /// </summary>
        public virtual string SetConfiguration(string serviceName, string serverUniqueIdentifiers)
        {
            if (!_configurableRemoteServices.Contains(serviceName))
            {
                return Strings.RemoteServiceIllegalAttemptToConfigure;
            }

            return string.Format(Strings.RemoteServiceImplementationMissing, serviceName);
        }

        public virtual string ClearConfiguration(string serviceName)
        {
            if (!_configurableRemoteServices.Contains(serviceName))
            {
                return Strings.RemoteServiceIllegalAttemptToConfigure;
            }

            return string.Format(Strings.RemoteServiceImplementationMissing, serviceName);
        }
    }

    /// <summary>
    /// Index defaults to 1 when not set.
    /// </summary>
    public class RemoteServiceServer
    {
        public int Index { get; set; } = 1;
        public string Server { get; set; }
    }
}
