/*
 * Turns RDLC report definitions held in resources into XmlDocuments, edits them and hands them to
 * a LocalReport. A report is read from a ResourceManager and every registered preprocessor runs on
 * it. LocalizeReportTemplate then rewrites language, designer-tagged text and fonts for the
 * current UI culture. Callers can also change embedded images, colors, page size or any
 * XPath-addressed value before LoadReportDefinition or LoadSubreportDefinition passes the root
 * element to the viewer. The preprocessor list is static and shared process-wide. XPath here uses
 * nm for the 2010 report definition namespace and rd for the designer namespace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Resources;
using Microsoft.Reporting.WinForms;

namespace Agilent.InstrDiag.Reporting
{
    public static class ResultReportRDLC2010Manipulator
    {
        /// <summary>
        /// Applied in registration order to each loaded report. Because it is a List, the same
        /// instance can be registered twice, and Remove drops only its first occurrence.
        /// </summary>
        private static List<ITemplatePreprocesor> preProcesors = new List<ITemplatePreprocesor>();
        /// <summary>
        /// Bound to the nm prefix. It is also passed when elements are created, so new elements
        /// join the report's namespace and match later nm: queries.
        /// </summary>
        private static string namespaceURI = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";

        /// <summary>
        /// Builds a new manager for the given name table. XPath 1.0 cannot match default-namespace
        /// elements by unprefixed names, so report queries must use nm: (for example
        /// //nm:FontFamily), and designer attributes must use rd:.
        /// </summary>
        internal static XmlNamespaceManager CreateXmlNamespaceManager(XmlNameTable xmlNameTable)
        {
            var xmlNamespaceManager = new XmlNamespaceManager(xmlNameTable);
            xmlNamespaceManager.AddNamespace("nm", namespaceURI);
            xmlNamespaceManager.AddNamespace("rd", @"http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            return xmlNamespaceManager;
        }
        /// <summary>
        /// Localize a report
        /// </summary>
        /// <param name="resourceManager">
        /// The ResourceManager, where the report resource is located
        /// </param>
        /// <param name="stringsResourceManager">
        /// The ResourceManager, where the localization data for the supplied report is located
        /// </param>
        /// <param name="reportResourceName">
        /// The Name of the report
        /// </param>
        /// <returns></returns>
        public static XmlDocument GetLocalizedReportTemplate(ResourceManager resourceManager, ResourceManager stringsResourceManager, String reportResourceName)
        {
            Debug.WriteLine("LocalizeReportTemplate(\"" + resourceManager.BaseName +
                            "\", \"" + stringsResourceManager.BaseName +
                            "\", \"" + reportResourceName +
                            "\")");
            // Preprocessors run inside the load, so they see the designer text and fonts before
            // localization overwrites them.
            XmlDocument ReportDocument = LoadReportResourceAsXmlDocument(resourceManager, reportResourceName);
            return LocalizeReportTemplate(ReportDocument, stringsResourceManager);
        }
        /// <summary>
        /// Localize a report
        /// </summary>
        /// <param name="ReportDocument">The report to be localized</param>
        /// <param name="stringsResourceManager">The ResourceManager a where the supplied report document is located</param>
        /// <returns>The Localized Report</returns>
        public static XmlDocument LocalizeReportTemplate(XmlDocument ReportDocument, ResourceManager stringsResourceManager)
        {
            XmlNode xmlNode;

            // Set language tag
            foreach (XmlNode xmlNode1 in ReportDocument.DocumentElement.SelectNodes("//nm:Language", CreateXmlNamespaceManager(ReportDocument.NameTable)))
            {
                xmlNode = xmlNode1;
                // Writes the culture name, for example "de-DE", into every Language element. Under
                // the invariant culture this writes an empty string.
                xmlNode.InnerText = CultureInfo.CurrentUICulture.ToString();
            }

            // Localize labels and values
            foreach (String LocElement in new String[] { "Value", "ToolTip", "Label" })
            {
                // Visits only Value, ToolTip and Label elements that carry an rd:LocID attribute.
                // The attribute value is the resource key, looked up for the current UI culture
                // with ResourceManager's usual fallback to parent and neutral resources.
                foreach (XmlNode xmlNode1 in ReportDocument.DocumentElement.SelectNodes(
                                                string.Format(CultureInfo.InvariantCulture, "//nm:{0}[@rd:LocID]", LocElement),
                                                CreateXmlNamespaceManager(ReportDocument.NameTable)))
                {
                    xmlNode = xmlNode1;
                    String aux = xmlNode.InnerText;
                    if (!string.IsNullOrEmpty(xmlNode.Attributes["rd:LocID"].Value))
                    {
                        // ResourceManager.GetString throws InvalidCastException when the key names
                        // a resource that is not a string; that element then keeps its text. Any
                        // other exception from the lookup propagates to the caller.
                        try
                        {
                            String localized = stringsResourceManager.GetString(
                                                    xmlNode.Attributes["rd:LocID"].Value,
                                                    CultureInfo.CurrentUICulture);
                            // A null or empty result keeps the designer text, so a key missing
                            // from the strings resources leaves the element unchanged.
                            if (!string.IsNullOrEmpty(localized))
                            {
                                xmlNode.InnerText = localized;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            // do nothing
                        }
                    }
                }
            }

            // Localize fonts and format fonts
            List<String> fontTags = new List<String>(new String[] { "Subtotal", "TextRun" });
            // Walks every element in the report namespace. Name is the qualified name, so only
            // unprefixed Subtotal and TextRun elements match. Each match gets a Style child and a
            // FontFamily inside it if these are missing, both created in the report namespace. The
            // Arial written here is overwritten by the culture font further down, so this pass
            // only ensures the element exists.
            foreach (XmlNode xmlNodeFromNode in ReportDocument.DocumentElement.SelectNodes("//nm:*", CreateXmlNamespaceManager(ReportDocument.NameTable)))
            {
                if (fontTags.Contains(xmlNodeFromNode.Name))
                {
                    XmlElement sNode = xmlNodeFromNode.SelectSingleNode("nm:Style", CreateXmlNamespaceManager(ReportDocument.NameTable)) as XmlElement;
                    if (sNode == null)
                    {
                        sNode = AppendChildElement(xmlNodeFromNode as XmlElement, null, "Style", namespaceURI);
                    }

                    XmlElement fontNode = sNode.SelectSingleNode("nm:FontFamily", CreateXmlNamespaceManager(ReportDocument.NameTable)) as XmlElement;

                    if (fontNode == null)
                    {
                        fontNode = AppendChildElement(sNode, null, "FontFamily", namespaceURI);
                    }
                    fontNode.InnerText = "Arial";
                }
            }

            // Set culture specific font families
            String language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // The font is chosen from the two-letter language code: "ja" gives MS PGothic, "zh"
            // gives SimSun for every Chinese culture (only the language part is compared), and
            // every other language gives Arial.
            String newFont = "Arial";

            // Set supported font for Japanese(ja) and Chinese(zh-cn).
            if (language == "ja")
            {
                if (Environment.OSVersion.Version.Major > 5 && Environment.OSVersion.Version.Minor > 0)
                {
                    newFont = "MS PGothic";
                }
                else
                {
                    newFont = "MS PGothic";
                }
            }
            else if (language == "zh")
                newFont = "SimSun";

            // Overwrites every FontFamily in the report, both those the designer set and those
            // added above, so one font applies throughout.
            foreach (XmlNode xmlNodeFromNode in ReportDocument.DocumentElement.SelectNodes("//nm:FontFamily", CreateXmlNamespaceManager(ReportDocument.NameTable)))
            {
                xmlNode = xmlNodeFromNode;
                xmlNode.InnerText = newFont;
            }

            return ReportDocument;
        }

        public static void LoadReportDefinition(LocalReport localReport, XmlDocument reportDocument)
        {
            // For the main report this name appears only in debug output.
            LoadMainSubReportDefinition(localReport, reportDocument, "MAIN REPORT", true);
        }

        public static void LoadSubreportDefinition(LocalReport localReport, XmlDocument subReportDocument, String subReportName)
        {
            LoadMainSubReportDefinition(localReport, subReportDocument, subReportName, false);
        }

        /// <summary>
        /// Serializes only the root element's OuterXml into the reader, so the XML declaration is
        /// not passed on. A null document does nothing. A subreport is registered under
        /// subReportName, the name under which LocalReport looks it up.
        /// </summary>
        private static void LoadMainSubReportDefinition(LocalReport localReport, XmlDocument subReportDocument, String subReportName, bool isMainReport)
        {
            Debug.WriteLine("LoadSubreportDefinition(\"" + subReportName + "\")");
            if (subReportDocument != null)
            {
                using (StringReader txtReader = new StringReader(subReportDocument.DocumentElement.OuterXml))
                {
                    if (isMainReport)
                    {
                        Debug.WriteLine("  Load \"" + subReportName + "\" as main report");
                        // Clears any file path so the LocalReport uses the definition read from
                        // the reader.
                        localReport.ReportPath = string.Empty;
                        localReport.LoadReportDefinition(txtReader);
                    }
                    else
                    {
                        Debug.WriteLine("  Load \"" + subReportName + "\" as subreport");
                        localReport.LoadSubreportDefinition(subReportName, txtReader);
                    }
                }
            }
        }

        /// <summary>
        /// Affects only reports loaded after this call; documents already loaded are not processed
        /// again.
        /// </summary>
        public static void RegisterTemplatePreprocesor(ITemplatePreprocesor Preprocesor)
        {
            preProcesors.Add(Preprocesor);
        }

        public static void UnregisterTemplatePreprocesor(ITemplatePreprocesor Preprocesor)
        {
            preProcesors.Remove(Preprocesor);
        }

        public static void ClearTemplatePreprocesor()
        {
            preProcesors.Clear();
        }               

        /// <summary>
        /// The resource is fetched with the invariant culture, so localized variants of the report
        /// resource are not used; text is localized later from the strings resources. A null
        /// manager throws ArgumentException, and a missing or empty resource throws
        /// InvalidOperationException. Malformed XML throws the XmlException from LoadXml.
        /// </summary>
        public static XmlDocument LoadReportResourceAsXmlDocument(ResourceManager resourceManager, String reportResourceName)
        {
            if (resourceManager == null)
                throw new ArgumentException("Please supply a valid ResourceManager!");

            string strRDLCReport;

            // First load the content of the resource as xml string
            var content = resourceManager.GetObject(reportResourceName, CultureInfo.InvariantCulture);
            if (content != null)
            {
               if (content is string)
               {
                  strRDLCReport = (string)content;
               }
               else
               {
                  // Any resource that is not a string is cast to byte[] and decoded as UTF-8,
                  // or by its byte order mark if present. Other types throw InvalidCastException.
                  strRDLCReport = new StreamReader(new MemoryStream((byte[])content), System.Text.Encoding.UTF8, true).ReadToEnd();
               }
            }
            else
            {
               throw new InvalidOperationException("Can´t find Object " + reportResourceName + " in the ResourceManager " + resourceManager.BaseName);
            }


            if (string.IsNullOrEmpty(strRDLCReport))
            {
                throw new InvalidOperationException("The report " + reportResourceName + 
                                                    " in the supplied ResourceManager " + resourceManager.BaseName + 
                                                    " is empty! Please supply a valid report!");
            }

            var ReportXmlDocument = new XmlDocument();
            ReportXmlDocument.LoadXml(strRDLCReport);

            // Each preprocessor receives the resource name, so it can target specific reports, and
            // it edits the document in place before the document is returned.
            foreach (ITemplatePreprocesor Preprocesor in preProcesors)
                Preprocesor.Apply(reportResourceName, ReportXmlDocument);

            return ReportXmlDocument;
        }

        /// <summary>
        /// The element is created through the parent's owner document so it can be appended to that
        /// parent. An explicit prefix takes precedence. Otherwise a namespace URI gives an
        /// unprefixed element in that namespace, which serializes without a prefix when it is the
        /// parent's default namespace. With neither, the element has no namespace and does not
        /// match nm: queries.
        /// </summary>
        internal static XmlElement AppendChildElement(XmlElement parentNode, string prefix, string name, string namespaceURI)
        {
            XmlDocument xmlDocument;
            if (parentNode == null)
            {
                xmlDocument = new XmlDocument();
            }
            else
            {
                xmlDocument = parentNode.OwnerDocument;
            }
            XmlElement xmlElement;
            if (!string.IsNullOrEmpty(prefix))
            {
                xmlElement = xmlDocument.CreateElement(prefix, name, namespaceURI);
            }
            else if (!string.IsNullOrEmpty(namespaceURI))
            {
                xmlElement = xmlDocument.CreateElement(name, namespaceURI);
            }
            else
            {
                xmlElement = xmlDocument.CreateElement(name);
            }
            parentNode.AppendChild(xmlElement);
            return xmlElement;
        }

        public static void ChangeEmbeddedImage(XmlDocument reportDoc, String name, Image image)
        {
            // GetElementsByTagName compares the qualified name, so it finds only unprefixed
            // EmbeddedImage elements, whatever their namespace. For every match whose Name
            // attribute equals name, all ImageData children are replaced by the image encoded as
            // PNG in Base64. With no match the document is unchanged.
            XmlNodeList nodeList = reportDoc.GetElementsByTagName("EmbeddedImage");
            foreach (XmlNode node in nodeList)
            {
                if ((node.Attributes.GetNamedItem("Name") != null)
                    && (node.Attributes.GetNamedItem("Name").Value == name))
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.Name == "ImageData")
                        {
                            MemoryStream stream = new MemoryStream();
                            image.Save(stream, ImageFormat.Png);
                            childNode.InnerText = Convert.ToBase64String(stream.ToArray());
                        }
                    }
                }
            }
        }

        public static void ReplaceColor(XmlDocument reportDoc, string search, string replace)
        {
            // Plain, case-sensitive substring replacement in the text of every Color and
            // BackgroundColor element. With search "Red" and replace "Blue", "DarkRed" also
            // becomes "DarkBlue", and matching text inside expressions is rewritten too.
            XmlNodeList nodeList = reportDoc.GetElementsByTagName("Color");
            foreach (XmlNode node in nodeList)
            {
                node.InnerText = node.InnerText.Replace(search, replace);
            }
            nodeList = reportDoc.GetElementsByTagName("BackgroundColor");
            foreach (XmlNode node in nodeList)
            {
                node.InnerText = node.InnerText.Replace(search, replace);
            }
        }

        /// <summary>
        /// Returns the text of the first PageWidth element in document order exactly as stored, for
        /// example "8.5in". Returns null when the document is null or has no PageWidth.
        /// </summary>
        public static string GetPageWidth(XmlDocument reportDoc)
        {
            if (reportDoc != null)
            {
                XmlNodeList nodeList = reportDoc.GetElementsByTagName("PageWidth");
                if (nodeList.Count > 0)
                {
                    return nodeList[0].InnerText;
                }
            }
            return null;
        }

        /// <summary>
        /// Overwrites the first PageWidth. If there is none, a new one in the report namespace is
        /// appended as the last child of the first Page element. With no Page element, or a null
        /// document, nothing changes. SetPageHeight below follows the same rules for PageHeight.
        /// </summary>
        public static void SetPageWidth(XmlDocument reportDoc, string value)
        {
            if (reportDoc != null)
            {
                XmlNodeList nodeList = reportDoc.GetElementsByTagName("PageWidth");
                if (nodeList.Count > 0)
                {
                    nodeList[0].InnerText = value;
                }
                else
                {
                    nodeList = reportDoc.GetElementsByTagName("Page");
                    if (nodeList.Count > 0)
                    {
                        XmlElement node = AppendChildElement(nodeList[0] as XmlElement, null, "PageWidth", namespaceURI);
                        node.InnerText = value;
                    }
                    else
                    {
                    }
                }
            }
        }

        public static string GetPageHeight(XmlDocument reportDoc)
        {
            if (reportDoc != null)
            {
                XmlNodeList nodeList = reportDoc.GetElementsByTagName("PageHeight");
                if (nodeList.Count > 0)
                {
                    return nodeList[0].InnerText;
                }
            }
            return null;
        }

        public static void SetPageHeight(XmlDocument reportDoc, string value)
        {
            if (reportDoc != null)
            {
                XmlNodeList nodeList = reportDoc.GetElementsByTagName("PageHeight");
                if (nodeList.Count > 0)
                {
                    nodeList[0].InnerText = value;
                }
                else
                {
                    nodeList = reportDoc.GetElementsByTagName("Page");
                    if (nodeList.Count > 0)
                    {
                        XmlElement node = AppendChildElement(nodeList[0] as XmlElement, null, "PageHeight", namespaceURI);
                        node.InnerText = value;
                    }
                    else
                    {
                    }
                }
            }
        }

        /// <summary>
        /// An empty attribute name and value turn off both the attribute match and the attribute
        /// write in the overload below.
        /// </summary>
        public static void SetValue(XmlDocument reportDoc, string xpath, string value)
        {
            // The namespace prefix used in the xpath expression is not important in this case.
            SetValue(reportDoc, xpath, value, string.Empty, string.Empty);
        }

        public static void SetValue(XmlDocument reportDoc, string xpath, string value, string attributeName, string attributeValue)
        {
            XmlNamespaceManager namespaceManager = CreateXmlNamespaceManager(reportDoc.NameTable);
            XmlNode node = reportDoc.SelectSingleNode(xpath, namespaceManager);

            if ((node != null) && (string.IsNullOrEmpty(attributeName) ||
                                    (node.Attributes[attributeName] != null &&
                                     node.Attributes[attributeName].Value.Equals(attributeValue))))
            {
                node.InnerText = value;
                if (!string.IsNullOrEmpty(attributeName) && node is XmlElement)
                {
                    ((XmlElement)node).SetAttribute(attributeName, attributeValue);
                }
            }
            else
            {
                XPathNavigator navigator = reportDoc.CreateNavigator();
                // Splits the path into cumulative steps. "nm:Report/nm:Page/nm:PageWidth" becomes
                // "nm:Report~/nm:Page~/nm:PageWidth", then the pieces "nm:Report", "/nm:Page" and
                // "/nm:PageWidth". out1 therefore grows to "nm:Report", then "nm:Report/nm:Page",
                // and finally the full path.
                string temp = xpath.Replace("/", "~/");
                string[] a = temp.Split(new char[] { '~' });
                string out1 = string.Empty;
                for (int i = 0; i < a.Length; i++)
                {
                    out1 += a[i];
                    node = reportDoc.SelectSingleNode(out1, namespaceManager);
                    if (node != null)
                    {
                        // The navigator stays on the deepest step matched so far, and a missing
                        // step is attached relative to it.
                        navigator = node.CreateNavigator();
                        // If we need an attribute and we are at the end of the xpath expression
                        // append an element with the appropriate attribute.
                        if (!string.IsNullOrEmpty(attributeName) && i == a.Length - 1)
                        {
                            string originalXpath = string.Format("{0}[@{1}='{2}']", out1, attributeName, attributeValue);
                            XmlNode node2 = reportDoc.SelectSingleNode(originalXpath, namespaceManager);
                            if (node2 == null)
                            {
                                // Inserts an empty element with the step's local name (the part
                                // after ':') right after the matched node, using that node's
                                // prefix and namespace. node then moves to the new sibling, so the
                                // value and attribute are written there and not into the existing
                                // node.
                                if (a[i].Contains(":"))
                                {
                                    navigator.InsertElementAfter(navigator.Prefix,
                                        a[i].Replace("/", "").Split(new char[] { ':' })[1],
                                        navigator.LookupNamespace(navigator.Prefix),
                                        string.Empty);
                                }
                                else
                                {
                                    navigator.InsertElementAfter(navigator.Prefix,
                                        a[i].Replace("/", ""),
                                        navigator.LookupNamespace(navigator.Prefix),
                                        string.Empty);
                                }
                                node = node.NextSibling;
                            }
                        }
                    }
                    else
                    {
                        // The step did not match, so an empty element with the step's local name
                        // is appended as the last child of the navigator's node. It takes that
                        // node's prefix and the namespace that LookupNamespace resolves for it.
                        if (a[i].Contains(":"))
                        {
                            navigator.AppendChildElement(navigator.Prefix,
                                a[i].Replace("/", "").Split(new char[] { ':' })[1],
                                navigator.LookupNamespace(navigator.Prefix),
                                string.Empty);
                        }
                        else
                        {
                            navigator.AppendChildElement(navigator.Prefix,
                                a[i].Replace("/", ""),
                                navigator.LookupNamespace(navigator.Prefix),
                                string.Empty);
                        }
                    }
                }

                // node is already set when the final step matched or a sibling was inserted.
                // Otherwise the full xpath is evaluated again now that the missing elements exist.
                if (node == null)
                {
                    node = reportDoc.SelectSingleNode(xpath, namespaceManager);
                }

                node.InnerText = value;
                if (!string.IsNullOrEmpty(attributeName) && node is XmlElement)
                {
                    ((XmlElement)node).SetAttribute(attributeName, attributeValue);
                }
            }
        }

        /// <summary>
        /// Same as the document overload, but xpath is evaluated relative to parent.
        /// </summary>
        public static void SetValue(XmlElement parent, string xpath, string value)
        {
            // The namespace prefix used in the xpath expression is not important in this case.
            SetValue(parent, xpath, value, string.Empty, string.Empty);
        }

        /// <summary>
        /// Same algorithm as the XmlDocument overload, with three differences: steps are evaluated
        /// relative to parent, new elements take the navigator node's own NamespaceURI, and nothing
        /// is written if the node still cannot be found after the walk.
        /// </summary>
        public static void SetValue(XmlElement parent, string xpath, string value, string attributeName, string attributeValue)
        {
            XmlNamespaceManager namespaceManager = CreateXmlNamespaceManager(parent.OwnerDocument.NameTable);
            XmlNode node = parent.SelectSingleNode(xpath, namespaceManager);

            if ((node != null) && (string.IsNullOrEmpty(attributeName) ||
                                    (node.Attributes[attributeName] != null &&
                                     node.Attributes[attributeName].Value.Equals(attributeValue))))
            {
                node.InnerText = value;
                if (!string.IsNullOrEmpty(attributeName) && node is XmlElement)
                {
                    ((XmlElement)node).SetAttribute(attributeName, attributeValue);
                }
            }
            else
            {
                XPathNavigator navigator = parent.CreateNavigator();
                string temp = xpath.Replace("/", "~/");
                string[] a = temp.Split(new char[] { '~' });
                string out1 = string.Empty;
                for (int i = 0; i < a.Length; i++)
                {
                    out1 += a[i];
                    node = parent.SelectSingleNode(out1, namespaceManager);
                    if (node != null)
                    {
                        navigator = node.CreateNavigator();
                        // If we need an attribute and we are at the end of the xpath expression
                        // append an element with the appropriate attribute.
                        if (!string.IsNullOrEmpty(attributeName) && i == a.Length - 1)
                        {
                            string originalXpath = string.Format("{0}[@{1}='{2}']", out1, attributeName, attributeValue);
                            XmlNode node2 = parent.SelectSingleNode(originalXpath, namespaceManager);
                            if (node2 == null)
                            {
                                if (a[i].Contains(":"))
                                {
                                    navigator.InsertElementAfter(navigator.Prefix,
                                        a[i].Replace("/", "").Split(new char[] { ':' })[1],
                                        navigator.NamespaceURI,
                                        string.Empty);
                                }
                                else
                                {
                                    navigator.InsertElementAfter(navigator.Prefix, 
                                        a[i].Replace("/", ""), 
                                        navigator.NamespaceURI,
                                        string.Empty);
                                }
                                node = node.NextSibling;
                            }
                        }
                    }
                    else
                    {
                        if (a[i].Contains(":"))
                        {
                            navigator.AppendChildElement(navigator.Prefix, 
                                a[i].Replace("/", "").Split(new char[] { ':'})[1],
                                navigator.NamespaceURI,
                                string.Empty);
                        }
                        else
                        {
                            navigator.AppendChildElement(navigator.Prefix, 
                                a[i].Replace("/", ""), 
                                navigator.NamespaceURI, 
                                string.Empty);
                        }
                    }

                }

                if (node == null)
                {
                    node = parent.SelectSingleNode(xpath, namespaceManager);
                }

                if (node != null)
                {
                    node.InnerText = value;
                    if (!string.IsNullOrEmpty(attributeName) && node is XmlElement)
                    {
                        ((XmlElement)node).SetAttribute(attributeName, attributeValue);
                    }
                }
            }
        }
    }
}
