namespace Agilent.LabDeviceToolkit
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Information about a specific plug-in.
	/// </summary>
	/// <remarks>
	/// The <see cref="PlugInInfo"/> type captures basic information about the version of a 
	/// specific plug-in. This information includes the following.
	/// 
	/// <list type="Bullet">
	/// <item><description>Plug-In Name</description></item>
	/// <item><description>Plug-In Versions</description></item>
	/// </list>
	/// 
	/// The class is marked as serializable to allow for it to be sent across application domain
	/// boundaries or process boundaries for any IPC mechanism.
	/// </remarks>
	[Serializable]
	public class PlugInInfo : ICloneable
	{
		/// <summary>
		/// The friendly name of the plug-in.
		/// </summary>
		private string _name;

		/// <summary>
		/// A list of versions available for the plug-in.
		/// </summary>
		private List<PlugInVersionInfo> _versions;

		/// <summary>
		/// A flag indicating whether the available versions are ambiguous or not.
		/// </summary>
		private bool _isAmbiguous;

		/// <summary>
		/// Constructs a <see cref="PlugInInfo"/> object.
		/// </summary>
		public PlugInInfo()
		{
			// The list starts empty rather than null, so GetVersions, Clone and the ambiguity
			// check never have to test for a missing list.
			_versions = new List<PlugInVersionInfo>();
		}

		/// <summary>
		/// The friendly name of the plug-in.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Indicates whether the available versions are ambiguous.
		/// </summary>
		/// <remarks>
		/// Plug-Ins are considered ambiguous when one or more version attribute is
		/// identical to another attribute.  Ambiguous plug-ins cannot be instantiated
		/// and should be flagged as invalid.
		/// </remarks>
		public bool IsAmbiguous
		{
			get { return _isAmbiguous; }
		}

		/// <summary>
		/// Returns the versions of the plug-in known to the end user.
		/// </summary>
		/// <returns>A collection of version information.</returns>
		public PlugInVersionInfo[] GetVersions()
		{
			PlugInVersionInfo[] result = new PlugInVersionInfo[_versions.Count];

			for (int i = 0; i < _versions.Count; i++)
			{
				// Each entry is cloned, so callers can change the returned versions without
				// touching the sorted list or the ambiguity flag kept here.
				result[i] = _versions[i].Clone();
			}

			return result;
		}

		/// <summary>
		/// Adds a version to the list of versions for a plug-in.
		/// </summary>
		/// <param name="version">The version information to remember.</param>
		internal void AddVersion(PlugInVersionInfo version)
		{
			_versions.Add(version);
			// The list is sorted on every add, so the neighbour-only duplicate scan in
			// CheckIfAmbiguous and the "last entry is newest" choice in CreateInstance both stay
			// valid.
			_versions.Sort();
			// The flag is recomputed after each add, so it always describes the whole current set
			// rather than just the latest version.
			_isAmbiguous = CheckIfAmbiguous();
		}

		/// <summary>
		/// Indicates whether the versions contained in the plug-in are ambiguous with respect to one another.
		/// </summary>
		/// <returns>True if the versions are ambiguous, false if they are not.</returns>
		private bool CheckIfAmbiguous()
		{
			int versionlessCount = 0;

			foreach (PlugInVersionInfo info in _versions)
			{
				if (info.Version == null)
				{
					versionlessCount++;
				}
			}

			// quick wins
			if (versionlessCount > 1)
			{
				return true;
			}

			// A mix of versioned and unversioned entries is also treated as ambiguous, because the
			// unversioned one cannot be ordered against the others.
			if (versionlessCount < _versions.Count && versionlessCount > 0)
			{
				return true;
			}

			if (versionlessCount == 0)
			{
				// Sorting puts equal versions next to each other, so comparing neighbours is
				// enough; with 0 or 1 entries this loop does not run.
				for (int i = 0; i < _versions.Count - 1; i++)
				{
					if (_versions[i].Version == _versions[i + 1].Version)
					{
						return true;
					}
				}
			}

			// return false now because we couldn't find anything conflicting
			return false;
		}

		/// <summary>
		/// Clones the plug-in information.
		/// </summary>
		/// <returns>A clone of the object.</returns>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Clones the plug-in information.
		/// </summary>
		/// <returns>A clone of the object.</returns>
		public PlugInInfo Clone()
		{
			PlugInInfo result = new PlugInInfo();
			// Strings are immutable, so the name is shared as is, including when it is null.
			result._name = _name;
			result._isAmbiguous = _isAmbiguous;

			foreach (PlugInVersionInfo info in _versions)
			{
				result._versions.Add(info.Clone());
			}

			return result;
		}
	}
}
