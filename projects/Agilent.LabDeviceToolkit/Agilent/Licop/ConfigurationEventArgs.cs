using System;

namespace Agilent.Licop
{
	/// <summary>
	/// Class of the configuration event arguments
	/// </summary>
	public class ConfigurationEventArgs : EventArgs
	{
		/// <summary>
		/// Create new instance of <see cref="ConfigurationEventArgs"/>
		/// </summary>
		public ConfigurationEventArgs(string[] newIds, string[] removedIds, string[] currentIds)
		{
			// The arrays are stored as given; the Has and Num properties dereference them, so
			// passing null makes those properties throw.
			this.NewModuleIdentifiers = newIds;
			this.RemovedModuleIdentifiers = removedIds;
			this.CurrentModuleIdentifiers = currentIds;
		}

        /// <summary>
        /// A list of new module identifier addresses
        /// </summary>
        public String[] NewModuleIdentifiers { get; private set; }

        /// <summary>
        /// A list of removed module identifier addresses
        /// </summary>
        public String[] RemovedModuleIdentifiers { get; private set; }

        /// <summary>
        /// A list of all current module identifier addresses
        /// </summary>
        public String[] CurrentModuleIdentifiers { get; private set; }

        /// <summary>
        /// Flag indicating if the event has any removed modules
        /// </summary>
        public bool HasRemovedModules { get { return this.RemovedModuleIdentifiers.Length > 0; } }

        /// <summary>
        /// Flag indicating if the event has any new modules
        /// </summary>
        public bool HasNewModules { get { return this.NewModuleIdentifiers.Length > 0; } }

		/// <summary>
		/// Number of available modules
		/// </summary>
		public int NumModules { get { return this.CurrentModuleIdentifiers.Length; } }
	}
}
