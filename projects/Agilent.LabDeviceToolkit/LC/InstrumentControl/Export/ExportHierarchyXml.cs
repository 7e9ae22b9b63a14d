/*
 * Turns the class-to-module mapping tree into an XML document. GetClassHierarchy creates the root
 * element from the tree's root node, then XmlRekursiveExport walks the children depth first and
 * gives each named node an element named after it. SetTreeNodeProp gives every element a ValidFor
 * attribute and optional Methods and Properties lists, and nested nodes go inside a Children
 * element.
 */
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Export
{
    public static class ExportHierarchyXml
    {
        public static XmlDocument GetClassHierarchy()
        {
            var doc = new XmlDocument();
            var itreeModulMappings = ModuleMapping.PopulateICL_ClassesInTree(true);
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement(itreeModulMappings.Value.Name));
            // The declaration is created first but inserted only after the root exists, so it
            // still ends up ahead of the document element.
            doc.InsertBefore(xmldecl, doc.DocumentElement);
            SetTreeNodeProp(itreeModulMappings, root, doc);
            // SetTreeNodeProp runs before this, so Methods and Properties precede Children; the
            // root always gets a Children element, even when the tree has no children.
            XmlNode childRoot = root.AppendChild(doc.CreateElement("Children"));
            XmlRekursiveExport(doc, childRoot, itreeModulMappings);
            return doc;
        }
        private static void XmlRekursiveExport(XmlDocument doc, XmlNode nodeElement, System.Collections.Generic.SimpleTreeNode<ICL_Class2ModuleMapping> parentTreeNode)
        {
            foreach (var child in parentTreeNode.Children)
            {
                XmlNode newChildNodeElement = null;

                // A child with an empty name and no children of its own produces nothing in the
                // output.
                if (!string.IsNullOrEmpty(child.Value.Name))
                {
                    newChildNodeElement = nodeElement.AppendChild(doc.CreateElement(child.Value.Name));
                    SetTreeNodeProp(child, newChildNodeElement, doc);
                }
                if (child.Children.Count > 0)
                {
                    // A child with an empty name but children of its own has no element,
                    // so its children are placed under the current element instead.
                    XmlNode childChildNode = newChildNodeElement != null
                        ? newChildNodeElement.AppendChild(doc.CreateElement("Children"))
                        : nodeElement;
                    XmlRekursiveExport(doc, childChildNode, child);
                }
            }
        }
        /// <summary>
        /// Each Methods or Properties entry becomes an element whose text is the entry's Call
        /// value; an empty or null list adds no element at all.
        /// </summary>
        private static void SetTreeNodeProp(System.Collections.Generic.SimpleTreeNode<ICL_Class2ModuleMapping> treeObject, XmlNode xmlNodeToSet, XmlDocument doc)
        {
            XmlAttribute attribute = doc.CreateAttribute("ValidFor");
            attribute.Value = treeObject.Value.ValidFor;
            xmlNodeToSet.Attributes.Append(attribute);

            if (treeObject.Value.Methods != null && treeObject.Value.Methods.Count > 0)
            {
                XmlElement methodsNode = doc.CreateElement("Methods");
                foreach (var method in treeObject.Value.Methods)
                {
                    XmlElement xmlMethod = methodsNode.AppendChild(doc.CreateElement("Method")) as XmlElement;
                    xmlMethod.InnerText = method.Call;

                }
                xmlNodeToSet.AppendChild(methodsNode);
            }
            if (treeObject.Value.Properties != null && treeObject.Value.Properties.Count > 0)
            {
                XmlElement properties = doc.CreateElement("Properties");
                foreach (var property in treeObject.Value.Properties)
                {
                    XmlElement xmlprperty = properties.AppendChild(doc.CreateElement("Property")) as XmlElement;
                    xmlprperty.InnerText = property.Call;

                }
                xmlNodeToSet.AppendChild(properties);
            }
        }
    }
}
