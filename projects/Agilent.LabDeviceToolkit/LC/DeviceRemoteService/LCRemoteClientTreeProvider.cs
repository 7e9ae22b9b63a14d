using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    /// <summary>
    /// Method to create a LC control client tree from an existing connections
    /// </summary>
    public class LCRemoteClientTreeProvider
    {

        /// <summary>
        /// Get the current modules tree from the Instrument level service
        /// </summary>
        /// <param name="devDrv">LC device driver for instrument from which info will be obtained.</param>
        /// <returns></returns>
        public static RemoteServiceTreeItemList GetRemoteServiceTree(IxteVexDevDrv devDrv)
        {
            // A null driver yields null rather than an empty list, so callers must check for both.
            if (devDrv == null)
                return null;

            RemoteServiceTreeItemList remoteClientItem = new RemoteServiceTreeItemList();
            foreach (LC1100Module module in devDrv.Modules)
            {
                // Every module becomes a root item, including modules that also appear below as
                // children of another module.
                IRemoteService remoteService = new LCRemoteService(devDrv, module);
                RemoteServiceTreeItem clusterItem = new RemoteServiceTreeItem(null, remoteService);
                AddChildNodes(clusterItem, remoteService, devDrv);
                remoteClientItem.Add(clusterItem);
            }

            return remoteClientItem;
        }

        /// <summary>
        /// Recursive method to add child nodes to the tree based on the module(parent) item.
        /// </summary>
        /// <param name="parent">The parent cluster item.</param>
        /// <param name="remoteService">The IRemoteService for the parent node.</param>
        private static void AddChildNodes(RemoteServiceTreeItem parent, IRemoteService remoteService, IxteVexDevDrv devDrv)
        {
            if (parent == null || remoteService == null)
                return;

            IRemoteService childRemoteService = null;
            LC1100Module childModule = null;
            // Only service types that also appear in ConfiguredServers are expanded; types with no
            // configured servers add no children.
            foreach (string serverType in remoteService.RemoteServices)
            {
                if (remoteService.ConfiguredServers.ContainsKey(serverType))
                {
                    foreach (string configServer in remoteService.ConfiguredServers[serverType])
                    {
                        // look for module assignments
                        if (!configServer.Contains(":"))
                            continue;
                        
                        //Check for circularity in module to module assignment
                        RemoteServiceTreeItem parentItem = parent;
                        bool isValid = false;
                        // Walks up from the parent to the root; if the configured server already
                        // appears on that path, adding it would repeat an ancestor, so it is
                        // skipped.
                        while (parentItem != null)
                        {
                            if (parentItem.UniqueIdentifier.Equals(configServer)) 
                            {
                                isValid = true;
                                break;
                            }

                            parentItem = parentItem.Parent;
                        }

                        if (isValid == true)
                            continue;

                        // Also skips empty entries and a server pointing back at its own service.
                        if (!string.IsNullOrEmpty(configServer) && !configServer.Equals(remoteService.UniqueIdentifier)) // avoid self-loop
                        {
                            // Need to resolve if service is used by another module in the system.
                            childModule = FindModule(devDrv, configServer);
                            // If the server matches a module in the driver, the child is built
                            // from that module so that module's own assignments are expanded in
                            // turn; otherwise it is built from the server string alone.
                            if (childModule != null)
                            {
                                // The server may be used by another module.
                                childRemoteService = new LCRemoteService(devDrv, childModule);
                            }
                            else
                            {
                                childRemoteService = new LCRemoteService(devDrv, configServer);
                            }

                            // The child is created with its parent but not added here, so linking
                            // it into the tree must happen in the RemoteServiceTreeItem
                            // constructor.
                            RemoteServiceTreeItem childItem = new RemoteServiceTreeItem(parent, childRemoteService);
                            AddChildNodes(childItem, childRemoteService, devDrv);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find module from the collection of modules in the device driver.
        /// </summary>
        /// <param name="devDrv">LC device driver containing module(s)</param>
        /// <param name="moduleUniqueIdentifier">A module's unique identifier (DA, PDK, SEMx)</param>
        /// <returns></returns>
        private static LC1100Module FindModule(IxteVexDevDrv devDrv, string moduleUniqueIdentifier)
        {
            if (devDrv == null)
                return null;

            // Matching is exact and case-sensitive; the first module with an equal identifier
            // wins.
            foreach (LC1100Module module in devDrv.Modules.ToArray())
            {
                if (module.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
                    return module;
            }

            return null;
        }
    }
}
