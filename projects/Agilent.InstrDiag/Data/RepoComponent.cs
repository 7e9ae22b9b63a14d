using System.Collections.Generic;
using Agilent.InstrDiag.Properties;
using System;
using System.Linq;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Common;


namespace Agilent.InstrDiag.Data
{
    /// <summary>
    /// This class is quite similar to RepoPackage. But in general a Component can have multiple packages (which means different versions) but one
    /// component has only one general meaning. E.g. a diagnostic plugin is a Component with serveral packages and indepdent of the version
    /// it still the same plugin. This is used for the updateUI to have one item per plugin and other component type instead of multiple
    /// lines with the same GUID.
    /// </summary>
    public class RepoComponent
    {
        /// <summary>
        /// The IntallState tells if the component is not installed, installed or if an update is available
        /// </summary>
        public enum ComponentInstallState { INSTALLABLE, INSTALLED, UPDATABLE }

        /// <summary>
        /// Constructor creates empty list for Packages
        /// </summary>
        internal RepoComponent()
        {
            // Callers must add at least one package before reading Guid, Type, LatestPackage or
            // InstallState, which all index RepoPackages[0].
            RepoPackages = new List<RepoPackage>();
        }

        /// <summary>
        /// List of packages in the repository that belong to this component. 
        /// </summary>
        public List<RepoPackage> RepoPackages { get; private set; }

        /// <summary>
        /// Guid of the component which is equale to the guid of all packges belonging to this component
        /// </summary>
        public Guid Guid
        {
            // Taken from the latest package; all packages of a component are expected to share it.
            get { return LatestPackage.ComponentGuid; }
        }

        /// <summary>
        /// Are Updates for this component possible for the Updat UI. Not used for now.
        /// </summary>
        public bool IsUpgradable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Are Downgrades for this component possible for the Updat UI. Plugins are not downgradable. All other might depending on the future.
        /// </summary>
        public bool IsDowngradable
        {
            get
            {
                // LA packages report false; any other GUID reports true.
                return ! UpdateController.IsLAPackageGUID(this.Guid);
            }
        }

        /// <summary>
        /// The Version of the component on the system
        /// </summary>
        public Version InstalledVersion
        {
            get
            {
                if( Type == RepoPackage.PackageType.LAX )
                {
                    // LAX components report the version of the plugin found by this GUID, or null
                    // if there is none.
                    PluginInfo plugin = PluginController.Instance.GetPluginByGuid(this.Guid);
                    if (plugin != null)
                        return plugin.Version;
                    else
                        return null;
                }
                else if( UpdateController.IsLAPackageGUID(this.Guid) )
                {
                    // Find the installed package with matching GUID
                    foreach( LAInstallationInfo ii in UpdateController.GetLAInstallationInfos() )
                        if( ii.Present && ii.PackageGuid.Equals(Guid) )
                            return ii.Version;
                    // Not found
                    return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the a package with the highest version number from the RepoPackages. In general it does not matter as the packages are
        /// of the same component (see class description). But for an update the latest package is needed. 
        /// </summary>
        public RepoPackage LatestPackage
        {
            get
            {
                // The strict > keeps the first of several packages that share the highest version.
                RepoPackage LatestPackage = RepoPackages[0];
                foreach (RepoPackage item in RepoPackages)
                {
                    if (item.Version > LatestPackage.Version)
                        LatestPackage = item;
                }
                return LatestPackage;
            }
        }

        /// <summary>
        /// The type can be: LA, LAX or History. 
        /// </summary>
        public RepoPackage.PackageType Type
        {
            get
            {
                return LatestPackage.Type;
            }
        }

        /// <summary>
        /// Returns the state that the update ui shows in case the component is not installed, is installed or an update is available, or case not
        /// installed but a component that has this component as prerequisite is installed, so this component needs to be upgraded.
        /// </summary>
        public ComponentInstallState InstallState
        {
            get
            {
                // InstalledVersion is recomputed on every read, including each comparison below.
                if (InstalledVersion == null)
                    return ComponentInstallState.INSTALLABLE;

                // System.Version treats an unset part as -1, so installed 1.2 is lower than 1.2.0
                // and shows UPDATABLE.
                if (InstalledVersion < LatestPackage.Version)
                    return ComponentInstallState.UPDATABLE;

                if (InstalledVersion == LatestPackage.Version)
                    return ComponentInstallState.INSTALLED;

                // An installed version newer than the latest package falls through to INSTALLABLE.
                return ComponentInstallState.INSTALLABLE;
            }
        }
    }
}
