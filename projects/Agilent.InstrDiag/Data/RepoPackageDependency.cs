/*
 * Wraps one dependency node that names a required GUID and an inclusive version range;
 * RepoPackage.UnmetDependencies checks it against the running core or installed plugins.
 */
using Agilent.InstrDiag.Lax.Services;
using System;
using System.Xml;

namespace Agilent.InstrDiag.Data
{
    public class RepoPackageDependency
    {
        private XmlNode XmlDependency { get; set; }
        internal RepoPackageDependency(XmlNode node)
        {
            this.XmlDependency = node;
        }
        public Guid Guid { get { return new Guid(this.XmlDependency.Attributes["Guid"].InnerText); } }
        public string NiceName { get { return RepoHelpers.GetLocalized(this.XmlDependency, "name"); } }
        /// <summary>
        /// Bounds are normalized the same way as RepoPackage.Version, so both sides of a comparison
        /// use the same form.
        /// </summary>
        public Version MinVersion { get { return PackageInfo.NormalizeVersion(new Version(this.XmlDependency.Attributes["MinVersion"].InnerText)); } }
        public Version MaxVersion { get { return PackageInfo.NormalizeVersion(new Version(this.XmlDependency.Attributes["MaxVersion"].InnerText)); } }

        public override string ToString()
        {
            // Produces text of the form "Name (>=Min <=Max)", for example "Foo (>=1.2 <=1.5)".
            return NiceName +" (>="+ MinVersion.ToString() + " <=" + MaxVersion.ToString()+")";
        }
    }
}
