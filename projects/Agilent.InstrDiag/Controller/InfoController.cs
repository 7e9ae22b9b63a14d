/*
 * Combines system overview context menu entries from every enabled plugin of the info provider
 * type. It implements the same provider interface as the plugins, so callers ask it once and get
 * the merged list. The plugin instances are collected on first use and reused after that.
 */
using System.Collections.Generic;

using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller
{
    public class InfoController : ISystemOverviewContextMenuProvider
    {
        #region Singleton

        private static InfoController instance = null;
        private static object instanceLock = new object();

        public static InfoController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new InfoController();
                    }
                    return instance;
                }
            }
        }

        #endregion Singleton

        #region Internal lists for repetitive operations
        /// <summary>
        /// Built on first access and then kept, so plugins enabled or loaded afterwards are not
        /// included.
        /// </summary>
        private List<ISystemOverviewContextMenuProvider> soContextMenuProviders = null;

        private List<ISystemOverviewContextMenuProvider> SoContextMenuProviders
        {
            get
            {
                // Shares the singleton lock, so concurrent first calls build the list once.
                lock (instanceLock)
                {
                    if (soContextMenuProviders == null)
                    {
                        soContextMenuProviders = new List<ISystemOverviewContextMenuProvider>();
                        foreach (var plugin in PluginController.Instance.Plugins)
                        {
                            // A plugin contributes only if it is enabled and its type mask
                            // includes InfoProvider.
                            if (plugin.Enabled && plugin.HasTypeMask(PluginInfo.PluginType.InfoProvider))
                            {
                                soContextMenuProviders.AddRange(plugin.GetInstances<ISystemOverviewContextMenuProvider>());
                            }
                        }
                    }
                    return soContextMenuProviders;
                }
            }
        }
        #endregion

        #region Public interface

        #region ISystemOverviewContextMenuProvider

        /// <summary>
        /// Entries keep the order of plugins and of their own results; null results are skipped, so
        /// the return value is never null and is empty when no provider adds anything.
        /// </summary>
        public IEnumerable<IContextMenuEntry> GetDeviceContextMenuEntries(ILabInstrument instrument, ILabDevice device)
        {
            List<IContextMenuEntry> entries = new List<IContextMenuEntry>();
            foreach (var provider in SoContextMenuProviders)
            {
                var entriesToAdd = provider.GetDeviceContextMenuEntries(instrument, device);
                if (entriesToAdd != null) entries.AddRange(entriesToAdd);
            }
            return entries;
        }

        /// <summary>
        /// Works like the device variant, asking each provider with only the instrument.
        /// </summary>
        public IEnumerable<IContextMenuEntry> GetInstrumentContextMenuEntries(ILabInstrument instrument)
        {
            List<IContextMenuEntry> entries = new List<IContextMenuEntry>();
            foreach (var provider in SoContextMenuProviders)
            {
                var entriesToAdd = provider.GetInstrumentContextMenuEntries(instrument);
                if (entriesToAdd != null) entries.AddRange(entriesToAdd);
            }
            return entries;
        }

        #endregion ISystemOverviewContextMenuProvider
        #endregion
    }
}
