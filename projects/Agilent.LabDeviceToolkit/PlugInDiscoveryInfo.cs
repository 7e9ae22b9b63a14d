namespace Agilent.LabDeviceToolkit
{
	using System;

	/// <summary>
	/// Container class that relays information back from the plug-in scanner to the main loop.
	/// </summary>
	internal class PlugInDiscoveryInfo
	{
		/// <summary>
		/// The plug-in's name.
		/// </summary>
		private string _name;

		/// <summary>
		/// The plug-in's version information.
		/// </summary>
		private PlugInVersionInfo _version;

		/// <summary>
		/// Constructs a <see cref="PlugInDiscoveryInfo"/> object.
		/// </summary>
		internal PlugInDiscoveryInfo()
		{
			// Version is read-only, so the scanner fills in this single instance in place instead
			// of replacing it.
			_version = new PlugInVersionInfo();
		}

		/// <summary>
		/// The plug-in's friendly name.
		/// </summary>
		internal string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// The information about the version of the plug-in.
		/// </summary>
		internal PlugInVersionInfo Version
		{
			get { return _version; }
		}
	}
}
