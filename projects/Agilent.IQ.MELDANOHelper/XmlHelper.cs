using System;
using System.Xml;

namespace Agilent.IQ.MELDANOHelper
{
    /// <summary>
    /// This class implements helper methods for any extensions
    /// written by MELDANO customers.
    /// </summary>
    public static class XmlHelper 
    {
        /// <summary>
        /// Gets the xml inner text of the matching document node element.
        /// </summary>
        /// <param name="xmlFile">The path of the XML file</param>
        /// <param name="nodeXPath">The XmlNode XPath expression</param>
        /// <returns>The xml inner text of the matching document node element or null if no match was found</returns>
        public static string GetNodeInnerText(String xmlFile, String nodeXPath)
        {
            if  ( String.IsNullOrEmpty  (xmlFile) || 
                    String.IsNullOrEmpty(nodeXPath) )
            {
                return null ;
            }

            // Create the XML source document object.
            XmlDocument xmlSource = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlSource.XmlResolver = null;

            // Load the XML document.
            xmlSource.Load(xmlFile);

            XmlNode  root  = xmlSource.DocumentElement;
            // The XPath is evaluated against the root element, so relative paths start at the
            // root. Only the first match is used.
            XmlNode  node  = root.SelectSingleNode(nodeXPath);

            if (node != null)
            {
                string  innerText  = node.InnerText ;
                return  innerText ;
            }
            return  null ;
        }

    }
}
