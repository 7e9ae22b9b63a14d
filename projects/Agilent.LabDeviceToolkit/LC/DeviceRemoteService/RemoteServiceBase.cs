using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
	/// <summary>
	/// Base implementation of the IRemoteService interface.
	/// </summary>
	public class RemoteServiceBase : IRemoteService, INotifyPropertyChanged, IRemoteServiceDeviceInfo, IRemoteServiceSetConfiguration
	{
		// Change notification
		#region INotfiyPropertyChanged members

		/// <summary>
		/// Indicates that a property of the component has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised to cause the PropertyChanged event to be fired.
		/// </summary>
		/// <param name="propertyName"></param>
		protected void RaisePropertyChanged(string propertyName)
		{
			// With no subscribers the change notice is dropped silently; subscribers are called
			// synchronously on the thread that raised it.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		/// <summary>
		/// Base implementation of the IRemoteService interface.
		/// </summary>
		/// <param name="uniqueIdentifier"></param>
		public RemoteServiceBase(string uniqueIdentifier)
		{
			// The identifier is stored exactly as passed, so a null argument replaces the
			// empty-string default and UniqueIdentifier then returns null.
			this._uniqueIdentifier = uniqueIdentifier;
		}

		protected string _uniqueIdentifier = "";
		/// <summary>
		///  Translates the this remote service instance into a string (by returning it unique identifier).
		/// </summary>
		/// <returns></returns>
		public string UniqueIdentifier
		{
			get { return _uniqueIdentifier; }
		}

		protected List<String> _remoteServices = new List<string>();
		/// <summary>
		/// List of remote finders exposed by this service.  If this service is an entry in a
		/// client configuration it will "hide" these services.  In the UI only the
		/// possible, missing and configured servers specific to this service (with respect to
		/// the client configuration) will listed.
		/// 
		/// More commonly used for configuring a client agent.
		/// </summary>
		public List<String> RemoteServices
		{
			// This returns the live list, not a copy. Callers that add or remove entries change
			// what EnsureRemoteServiceKeysExist and the partner getters walk over.
			get { return _remoteServices; }
		}

		protected Dictionary<String, List<String>> _possibleServers = new Dictionary<string, List<string>>();
		
		/// <summary>
		/// List available remote services for each remote service exposed
		/// by this service.  Partner finders should add entries in this
		/// property for the finders they want to discover other partners for.
		/// 
		/// More commonly used for configuring a server to run instruments.
		/// 
		/// </summary>
		public Dictionary<String, List<string>> PossibleServers
		{
			get { return _possibleServers; }
		}

		protected Dictionary<String, List<String>> _configuredServers = new Dictionary<string, List<string>>();
		/// <summary>
		/// List available remote services that are configured for this remote service.
		/// 
		/// More commonly used for configuring a server to run instruments.
		/// 
		/// </summary>
		public Dictionary<String, List<string>> ConfiguredServers
		{
			get { return _configuredServers; }
		}

		protected Dictionary<String, List<String>> _missingServers = new Dictionary<string, List<string>>();
		/// <summary>
		/// List missing remote services for each remote service exposed
		/// by this service.  Partner finders should add entries in this
		/// property for the finders they want to discover partners for.
		/// 
		/// More commonly used for configuring a server to run instruments.
		/// 
		/// A missing remote service is a service that is listed in COnfiguredServers
		/// that cannot be discovered by the remote service discovery mechanism.
		/// </summary>
		public Dictionary<String, List<String>> MissingServers
		{
			get { return _missingServers; }
		}

		protected List<string> _notReadyRemoteServices = new List<String>();
		/// <summary>
		/// List of remote services this service has found but that are not
		/// ready (entered into the Registry, but online).
		/// 
		/// This property gets refreshed with performing a RemoteServiceDiscovery().
		/// </summary>
		public List<string> NotReadyRemoteServices
		{
			get { return _notReadyRemoteServices; }
		}

		protected List<string> _configurableRemoteServices = new List<string>();
		/// <summary>
		/// List of the remote services that may be configured through this service.
		/// </summary>
		public List<string> ConfigurableRemoteServices
		{
			get { return _configurableRemoteServices; }
		}

	
		/// <summary>
		/// The partners this finder can discover and connect to.
		/// </summary>
		public List<string> ConfiguredPartners
		{
			get
			{
				// Each read re-runs UpdateConfiguredServersList and builds a fresh flattened list.
				// Reading it is not free, and edits to the result never reach ConfiguredServers.
				return GetConfiguredPartners();
			}
		}

		/// <summary>
		/// The partners this finder cannot find.
		/// </summary>
		public List<string> MissingPartners
		{
			get
			{
				// Each read re-runs UpdateMissingServersList and builds a new list. Changes made
				// to the returned list are not written back to MissingServers.
				return GetMissingPartners();
			}
		}

		protected Dictionary<string, String> _remoteServicesUserNames = new Dictionary<string, string>();
		/// <summary>
		/// Looks up the user name for a service name.
		/// </summary>
		/// <param name="serviceName"></param>
		/// <returns></returns>
		public virtual string LookupServiceUserName(string serviceName)
		{
			// When no display name is registered, the raw service name is returned unchanged, so
			// callers always get a non-null label for a non-null key. A null key throws
			// ArgumentNullException from the dictionary lookup.
			if (_remoteServicesUserNames.ContainsKey(serviceName))
				return _remoteServicesUserNames[serviceName];
			else
				return serviceName;
		}

		// Abstract UI properties
		/// <summary>
		/// Name
		/// </summary>
		public virtual string Name
		{
			get { return ""; }
		}

		/// <summary>
		/// Picture
		/// </summary>
		public virtual Image Picture
		{
			// Every read allocates a new 1x1 placeholder bitmap. The caller receives a separate
			// disposable image each time.
			get { return new Bitmap(1, 1); }
		}

		/// <summary>
		/// StatusColor
		/// </summary>
		public virtual Color StatusColor
		{
			// The default is the system control colour, so a subclass that reports no status
			// blends in with the form background.
			get { return Color.FromKnownColor(KnownColor.Control); }
		}

		/// <summary>
		/// StatusText
		/// </summary>
		public virtual string StatusText
		{
			get { return ""; }
		}

		/// <summary>
		/// True if this service can be detected.  Remote servers may be created
		/// and destroyed leading to unavailable services.
		/// </summary>
		/// <param name="serviceName"></param>
		/// <returns></returns>
		public virtual bool IsAvailable(string serviceName)
		{
			List<String> missing;
			return _missingServers.TryGetValue(serviceName, out missing) && missing.Count == 0;
		}

		/// <summary>
		/// Triggers updating the lists in the interface.  Each list is scheduled to be
		/// recalculated through a "post update" thread.  This method should be called when you have
		/// changed a list (for example adding or removing a RemoteService) or have changed something
		/// that requires a update in one or more lists (such as an IP address change or a machine name change).
		/// Even if no lists have changed the lists will be refereshed which will result in them being up to date.
		/// This method is typically called through a service discovery convenience method
		/// such as RemoteServiceDiscovery().
		/// </summary>
		public virtual void Refresh()
		{
			// All six updates run synchronously on the calling thread, in the order fixed by
			// UpdateLists. Refresh returns only after the last one has finished.
			this.UpdateLists();
			return;
		}

		/// <summary>
		/// Updates the remote services list.
		/// Use this.RaisePropertyChanged("RemoteServices") if this list has changed.
		/// </summary>
		protected virtual void UpdateRemoteServicesList()
		{
		}

		/// <summary>
		/// Updates the possible servers list.  If true be sure to call 
		/// this.EnsureRemoteSErviceKeysExist( this.PossibleServers ), 
		/// after updating the list, if the List may only be partially fleshed out by
		/// subclasses.  This method may take the name of a remote service and return
		/// the user name for that list (see the ServiceConfigurator remote services 
		/// section for examples).
		/// Use this.RaisePropertyChanged("PossibleServers") if this list has changed.
		/// </summary>
		protected virtual void UpdatePossibleServersList()
		{
		}

		/// <summary>
		/// Updates the configured servers list.  If true be sure to call 
		/// this.EnsureRemoteSErviceKeysExist( this.ConfiguredServers ), 
		/// after updating the list, if the List may only be partially fleshed out by
		/// subclasses.
		/// Use this.RaisePropertyChanged("ConfiguredServers") if this list has changed.
		/// </summary>
		protected virtual void UpdateConfiguredServersList()
		{
		}

		/// <summary>
		/// Updates the missing servers list.  If true be sure to call 
		/// this.EnsureRemoteSErviceKeysExist( this.MissingServers ), 
		/// after updating the list, if the List may only be partially fleshed out by
		/// subclasses.
		/// Use this.RaisePropertyChanged("MissingServers") if this list has changed.
		/// </summary>
		protected virtual void UpdateMissingServersList()
		{
		}

		/// <summary>
		/// Updates the NotReadyRemoteServices.
		/// Use this.RaisePropertyChanged("NotReadyRemoteServices") if this list has changed.
		/// </summary>
		protected virtual void UpdateNotReadyRemoteServicesList()
		{
		}

		/// <summary>
		/// Updates the ConfigurableRemoteServices.
		/// Use this.RaisePropertyChanged("ConfigurableRemoteServices") if this list has changed.
		/// </summary>
		protected virtual void UpdateConfigurableRemoteServicesList()
		{
		}

		/// <summary>
		/// Updates the lists.
		/// </summary>
		protected virtual void UpdateLists()
		{
			// The remote services list is refreshed first because the later updates key their
			// dictionaries by it, and EnsureRemoteServiceKeysExist reads it. Moving it later would
			// let those lists be filled against a stale set of services.
			UpdateRemoteServicesList();
			UpdatePossibleServersList();
			UpdateConfiguredServersList();
			UpdateMissingServersList();
			UpdateNotReadyRemoteServicesList();
			UpdateConfigurableRemoteServicesList();
		}

		/// <summary>
		/// This method assures that entries exist for every remote service.
		/// Call this method after updating a list if the list may only be partially
		/// fleshed out by the update list method.
		/// </summary>
		/// <param name="list"></param>
		protected virtual void EnsureRemoteServiceKeysExist(Dictionary<string, List<string>> list)
		{
			// Keys are only ever added, each with a new empty list. Existing lists are left
			// untouched, and keys for services no longer in RemoteServices are never removed. For
			// example, with RemoteServices = {A, B} and list = {A: [x]}, the result is {A: [x], B:
			// []}.
			foreach (string remoteService in _remoteServices)
			{
				if (!list.ContainsKey(remoteService))
				{
					list.Add(remoteService, new List<string>());
				}
			}
		}

		/// <summary>
		/// Returns the partners this service finder can discover and connect to.
		/// </summary>
		/// <returns></returns>
		protected virtual List<string> GetConfiguredPartners()
		{
			// Only keys that also appear in RemoteServices contribute, and they are taken in
			// RemoteServices order. For example, with RemoteServices = {A, B} and configured = {A:
			// [s1], B: [s2, s1], C: [s3]}, the result is [s1, s2, s1]. Duplicates are kept, and C
			// is ignored.
			List<string> configured = new List<string>();
			UpdateConfiguredServersList();
			foreach (string remoteServiceName in _remoteServices)
			{
				if (_configuredServers.ContainsKey(remoteServiceName))
				{
					foreach (string remoteService in _configuredServers[remoteServiceName])
					{
						configured.Add(remoteService);
					}
				}
			}
			return configured;
		}

		/// <summary>
		/// Returns  the partners this finder cannot find.
		/// </summary>
		/// <returns></returns>
		protected virtual List<string> GetMissingPartners()
		{
			// This follows the same rule as GetConfiguredPartners. Keys outside RemoteServices are
			// skipped, RemoteServices order is kept, and a server missing under two services
			// appears twice.
			List<string> missing = new List<string>();
			UpdateMissingServersList();
			foreach (string remoteServiceName in _remoteServices)
			{
				if (_missingServers.ContainsKey(remoteServiceName))
				{
					missing.AddRange(_missingServers[remoteServiceName]);
				}
			}
			return missing;
		}
	#region IRemoteServiceSetConfiguration Members

	/// <summary>
	/// Set the LabRADServers for the given set of remote services.
	/// </summary>
	/// <param name="serviceName"></param>
	/// <param name="serverUniqueIdentifiers"></param>
	/// <returns></returns>
	public virtual string SetConfiguration(string serviceName, string serverUniqueIdentifiers)
	{
		// If it is not configurable give an error
		if (!(_configurableRemoteServices.Contains(serviceName)))
			return Strings.RemoteServiceIllegalAttemptToConfigure;

		// Otherwise give an internal error
		return string.Format(Strings.RemoteServiceImplementationMissing, serviceName);
	}

	/// <summary>
	/// Clears the set configuration for the given service.
	/// </summary>
	/// <param name="serviceName"></param>
	/// <returns></returns>
	public virtual string ClearConfiguration(string serviceName)
	{
		// If it is not configurable give an error
		if (!(_configurableRemoteServices.Contains(serviceName)))
			return Strings.RemoteServiceIllegalAttemptToConfigure;

		// Otherwise give an internal error
		return string.Format(Strings.RemoteServiceImplementationMissing, serviceName);
	}

	#endregion
}
}
