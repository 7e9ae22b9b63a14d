/*
 * Builds an in-memory view of a repository XML document: it reads the localized nicename and tags,
 * then groups the package nodes into components by component GUID, linking each package and its
 * component both ways.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Agilent.InstrDiag.Data
{
    public class Repository
    {
        internal Repository(XmlDocument xmlDoc)
        {
            this.Components = new List<RepoComponent>();
            this.Nicename = RepoHelpers.GetLocalized(xmlDoc["repository"], "nicename");
            this.Tags = RepoHelpers.GetLocalized(xmlDoc["repository"], "tags");

            foreach (XmlNode xnode in xmlDoc["repository"]["packages"].ChildNodes)
            {
                // Only elements named package are used; other child nodes such as comments or
                // whitespace are skipped.
                if (xnode.Name == "package")
                {
                    RepoPackage pack = new RepoPackage(xnode);
                    // Linear search over the components built so far, so packages sharing a
                    // ComponentGuid end up in one component, kept in document order.
                    RepoComponent comp = this.Components.Find(c => c.Guid == pack.ComponentGuid);

                    if (comp == null)
                    {
                        comp = new RepoComponent();
                        this.Components.Add(comp);
                    }

                    // Connect everything
                    comp.RepoPackages.Add(pack);
                    // This back link lets a package reach its component and sibling packages.
                    pack.ParentComponent = comp;
                }
            }
        }
        public string Tags { get; internal set; }
        public string Nicename { get; internal set; }
        public List<RepoComponent> Components { get; internal set; }
    }
}
