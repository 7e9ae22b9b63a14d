/*
 * Wraps one package node of a repository XML document and derives its identity, metadata,
 * dependency status and install state when asked. Every property reads the wrapped node again on
 * each access, so nothing is cached and malformed XML only shows up when a property is read.
 * Repository creates each instance and links it to a component through ParentComponent.
 * InstallState builds on Type, Version and ComponentGuid. For LAX packages it also uses
 * UnmetDependencies, which walks Dependencies and checks each range against the running core or
 * the installed plugins.
 */
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Lax.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Agilent.InstrDiag.Data
{
    public class RepoPackage
    {
        public enum PackageType
        {
            UNKNOWN,
            MSI,
            LAX,
            DOWNLOAD
        }

        /// <summary>
        /// Result of InstallState; NONE_PLUGIN_PACKAGE covers every package that is neither LAX nor
        /// carries an LA package GUID.
        /// </summary>
        public enum PackageInstallState
        {
            INSTALLABLE,
            INSTALLED,
            INCOMPATIBLE,
            NONE_PLUGIN_PACKAGE
        }

        /// <summary>
        /// Backing package node; every property reads from it on each access, so later edits to the
        /// node show up in later reads.
        /// </summary>
        private XmlNode XmlPackage { get; set; }
        /// <summary>
        /// Set by Repository when the package is grouped into a component; null until then.
        /// </summary>
        public RepoComponent ParentComponent { get; internal set; }

        internal RepoPackage(XmlNode node)
        {
            this.XmlPackage = node;
        }

        /// <summary>
        /// Read from the Guid attribute; Repository puts packages that share this value into one
        /// component.
        /// </summary>
        public Guid ComponentGuid { get { return new Guid(this.XmlPackage.Attributes["Guid"].InnerText); } }

        /// <summary>
        /// Identity for this particular package: it is computed from the component GUID, the
        /// version and the file, so the same three inputs always give the same value.
        /// </summary>
        public Guid GUID
        {
            get
            {
                // create a hash of Guid, Version and File
                using (var sha = SHA256.Create())
                {
                    // Version text and file name are joined with no separator, so for version text
                    // V and file F the hashed bytes are the GUID's 16 bytes followed by the UTF-8
                    // bytes of V immediately followed by F.
                    var combinedBytes = ComponentGuid.ToByteArray().Concat(Encoding.UTF8.GetBytes(Version.ToString() + File)).ToArray();
                    // SHA-256 yields 32 bytes; only the first 16 are kept because a Guid is built
                    // from exactly 16 bytes.
                    return new Guid(sha.ComputeHash(combinedBytes).Take(16).ToArray());
                }
            }
        }
        public string Name { get { return RepoHelpers.GetLocalized(this.XmlPackage, "name"); } }
        public string Description { get { return RepoHelpers.GetLocalized(this.XmlPackage, "description"); } }
        /// <summary>
        /// Passed through PackageInfo.NormalizeVersion, the same step RepoPackageDependency applies
        /// to its bounds.
        /// </summary>
        public Version Version { get { return PackageInfo.NormalizeVersion(new Version(this.XmlPackage.Attributes["Version"].InnerText)); } }
        /// <summary>
        /// The VersionFormat attribute is optional; when it is missing, an empty format string is
        /// passed to the formatter.
        /// </summary>
        public string NiceVersion { get { return RepoHelpers.VersionToNiceString(this.Version, this.XmlPackage.Attributes["VersionFormat"] != null ? this.XmlPackage.Attributes["VersionFormat"].InnerText : string.Empty); } }
        public PackageType Type
        {
            get
            {
                // Lower-cased first, so "MSI" and "msi" both map to MSI; any other text, including
                // empty, gives UNKNOWN.
                var t = this.XmlPackage["type"].InnerText.ToLowerInvariant();
                switch(t)
                {
                    case "msi": return PackageType.MSI;
                    case "lax": return PackageType.LAX;
                    case "download": return PackageType.DOWNLOAD;
                    default : return PackageType.UNKNOWN;
                }
            }
        }
        /// <summary>
        /// Returns null when there is no changelog element, instead of asking GetLocalized about a
        /// node that is absent.
        /// </summary>
        public string Changelog
        { get { return this.XmlPackage["changelog"]!=null? RepoHelpers.GetLocalized(this.XmlPackage, "changelog"):null; } }
        /// <summary>
        /// Falls back to the literal "nofilename" when the element is absent.
        /// </summary>
        public string DownloadFilename
        { get { return this.XmlPackage["downloadfilename"] != null ? RepoHelpers.GetLocalized(this.XmlPackage, "downloadfilename") : "nofilename"; } }
        public string File { get { return RepoHelpers.GetLocalized(this.XmlPackage, "file"); } }
        public string ImageFile { get { return RepoHelpers.GetLocalized(this.XmlPackage, "imagefile"); } }

        public List<RepoPackageDependency> Dependencies
        {
            get
            {
                List<RepoPackageDependency> ret = new List<RepoPackageDependency>();
                // A new list is built on each read from the children of the dependencies element,
                // so repeated reads parse the XML again.
                foreach (XmlNode node in this.XmlPackage["dependencies"].ChildNodes)
                {
                    ret.Add(new RepoPackageDependency(node));
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns a List of dependencies that are currently not fulfilled
        /// </summary>
        public List<RepoPackageDependency> UnmetDependencies
        {
            get
            {
                List<RepoPackageDependency> ret = new List<RepoPackageDependency>();

                // LA has no dependencies to other stuff
                if (UpdateController.IsLAPackageGUID(ComponentGuid)) return ret;

                foreach (RepoPackageDependency d in Dependencies)
                {
                    // The LA core is checked against the running core version, not looked up as a
                    // plugin.
                    if (d.Guid.Equals(UpdateController.LA_STABLE_CORE_GUID))
                    {
                        // Dependency for LA is just the core guid
                        if (UpdateController.LA_RUNNING_CORE_VERSION < d.MinVersion ||
                           UpdateController.LA_RUNNING_CORE_VERSION > d.MaxVersion)
                            ret.Add(d);
                    }
                    else
                    {
                        // Dependency for other packages might have a version range
                        PluginInfo pi = PluginController.Instance.GetPluginByGuid(d.Guid);
                        // A dependency on a plugin that is not installed is unmet, whatever its
                        // range.
                        if (pi == null) ret.Add(d);
                        else
                        {
                            // Both bounds are inclusive: with MinVersion 1.2 and MaxVersion 1.5,
                            // an installed 1.5 is met, while 1.6 or 1.1 is reported.
                            if (pi.Version < d.MinVersion || pi.Version > d.MaxVersion) ret.Add(d);
                        }
                    }
                }

                return ret;
            }
        }

        public PackageInstallState InstallState
        {
            get
            {
                // LAX is tested first, so a LAX package takes the plugin path even if its GUID is
                // also an LA package GUID.
                if(Type == PackageType.LAX)
                {
                    // If there is a plugin with the same guid and version installed, 'Installed' is returned
                    PluginInfo installedVersion = PluginController.Instance.GetPluginByGuid(ComponentGuid);
                    // Only an exact version match counts as installed; an older or newer installed
                    // plugin falls through to the dependency check, so an update can still be
                    // INSTALLABLE.
                    if (installedVersion != null && installedVersion.Version == Version) return PackageInstallState.INSTALLED;

                    // If not, we check the dependencies
                    if (UnmetDependencies.Count > 0) return PackageInstallState.INCOMPATIBLE;
                    else return PackageInstallState.INSTALLABLE;
                }
                else if(UpdateController.IsLAPackageGUID(ComponentGuid))
                {
                    // LA packages are matched against installation records, not the plugin list; a
                    // record counts only when it is present and both its GUID and version equal
                    // this package's.
                    foreach (LAInstallationInfo iinfo in UpdateController.GetLAInstallationInfos())
                    {
                        if (iinfo.Present && iinfo.PackageGuid.Equals(ComponentGuid) && iinfo.Version.Equals(this.Version))
                            return PackageInstallState.INSTALLED;
                    }
                    // If no present installation matches, including when the list is empty, the
                    // package is installable; dependencies are not checked on this path.
                    return PackageInstallState.INSTALLABLE;
                }
                else return PackageInstallState.NONE_PLUGIN_PACKAGE;
            }
        }
    }
}
