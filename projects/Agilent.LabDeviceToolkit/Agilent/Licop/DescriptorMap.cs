using System.Collections.Generic;

namespace Agilent.Licop {
    /// <summary>
    /// Thread-safe dictionary for saving available modules
    /// and their channels.
    /// </summary>
    internal class DescriptorMap {
        /// <summary>
        /// Instance lock.
        /// </summary>
        private object mLock;

        /// <summary>
        /// Module map.
        /// </summary>
        Dictionary<ModuleDescriptor, List<ChannelDescriptor>> mDescriptors;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorMap"/> class.
        /// </summary>
        public DescriptorMap() {
            // One lock guards the dictionary only. The channel lists passed to Add or the indexer,
            // and returned by TryGetValue or the indexer, are the same instances and are not
            // copied.
            mLock = new object();
            mDescriptors = new Dictionary<ModuleDescriptor, List<ChannelDescriptor>>();
        }

        /// <summary>
        /// Removes all modules and their channels.
        /// </summary>
        public void Clear() {
            lock(mLock) {
                mDescriptors.Clear();
            }
        }

        /// <summary>
        /// Gets the amount of module/channel-list pairs.
        /// </summary>
        public int Count {
            get {
                lock(mLock) {
                    return mDescriptors.Count;
                }
            }
        }

        /// <summary>
        /// Adds the module and its channel-list pair to the dictionary.
        /// </summary>
        /// <param name="module">Module descriptor.</param>
        /// <param name="channels">Channel list.</param>
        public void Add(ModuleDescriptor module, List<ChannelDescriptor> channels) {
            lock(mLock) {
                // A module whose Identifier is already present makes Dictionary.Add throw
                // ArgumentException. The indexer setter replaces the entry instead.
                mDescriptors.Add(module, channels);
            }
        }

        /// <summary>
        /// Removes the specified module and its channels from the dictionary.
        /// </summary>
        /// <param name="module">Module to remove.</param>
        /// <returns><b>true</b> if the module was found and removed from the dictionary.</returns>
        public bool Remove(ModuleDescriptor module) {
            lock(mLock) {
                return mDescriptors.Remove(module);
            }
        }

        /// <summary>
        /// Retrieves a list of modules in the dictionary.
        /// </summary>
        /// <returns>List of modules.</returns>
        public List<ModuleDescriptor> GetModules() {
            lock(mLock) {
                // The copy is a snapshot, so callers can iterate it while other threads change the
                // map.
                return new List<ModuleDescriptor>(mDescriptors.Keys);
            }
        }

        /// <summary>
        /// Filters out new modules from the specified module list.
        /// </summary>
        /// <param name="modules">List to compare.</param>
        /// <returns>Filtered list of modules.</returns>
        public List<ModuleDescriptor> GetNewModules(List<ModuleDescriptor> modules) {
            lock(mLock) {
                // The result is the input minus the known modules. For example, input [A, B, C]
                // with map {A} gives [B, C]. Remove drops only the first match, so an input
                // listing B twice keeps one B.
                List<ModuleDescriptor> newModules = new List<ModuleDescriptor>(modules);
                foreach(ModuleDescriptor module in mDescriptors.Keys) {
                    newModules.Remove(module);
                }
                return newModules;
            }
        }

        /// <summary>
        /// Filters out removed modules from the specified module list.
        /// </summary>
        /// <param name="modules">List to compare.</param>
        /// <returns>Filtered list of modules.</returns>
        public List<ModuleDescriptor> GetRemovedModules(List<ModuleDescriptor> modules) {
            lock(mLock) {
                // The result is the known modules minus the input. For example, map {A, B} with
                // input [B, C] gives [A].
                List<ModuleDescriptor> removedModules = new List<ModuleDescriptor>(mDescriptors.Keys);
                foreach(ModuleDescriptor module in modules) {
                    removedModules.Remove(module);
                }
                return removedModules;
            }
        }

        /// <summary>
        /// Determines whether the specified module is in the dictionary.
        /// </summary>
        /// <param name="module">Module to find.</param>
        /// <returns><b>true</b> if the specified module is found in the dictionary.</returns>
        public bool ContainsKey(ModuleDescriptor module) {
            lock(mLock) {
                return mDescriptors.ContainsKey(module);
            }
        }

        /// <summary>
        /// Gets the channel list for the specified module.
        /// </summary>
        /// <param name="module">Module to find.</param>
        /// <param name="channels">Channel list.</param>
        /// <returns><b>true</b> if the module was found.</returns>
        public bool TryGetValue(ModuleDescriptor module, out List<ChannelDescriptor> channels) {
            lock(mLock) {
                return mDescriptors.TryGetValue(module, out channels);
            }
        }

        /// <summary>
        /// Gets or sets the channel list for the specified module.
        /// </summary>
        /// <param name="module">Module descriptor to find.</param>
        /// <returns>List of channels.</returns>
        public List<ChannelDescriptor> this[ModuleDescriptor module] {
            get {
                lock(mLock) {
                    // A module not in the map throws KeyNotFoundException; use TryGetValue to
                    // probe.
                    return mDescriptors[module];
                }
            }
            set {
                lock(mLock) {
                    mDescriptors[module] = value;
                }
            }
        }
    }
}
