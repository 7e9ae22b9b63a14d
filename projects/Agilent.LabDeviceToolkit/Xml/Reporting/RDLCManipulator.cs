namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
	using Microsoft.Reporting.WinForms;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Globalization;
	using System.Resources;
	using System.Text;
	using System.Xml;
	using System.IO;
	using System.Drawing.Printing;
	using Agilent.LabDeviceToolkit.Xml.Properties;

	/// <summary>
	/// Shared across the process: preprocessors registered here run, in registration order, on
	/// every template loaded through LoadReportResourceAsXmlDocument.
	/// </summary>
	public static class RDLCManipulator
	{
		private static List<ITemplatePreprocesor> preProcesors = new List<ITemplatePreprocesor>();

		#region Internal methods
		/// <summary>
		/// The XPath queries below need the "nm" prefix because report elements sit in the default
		/// namespace, which unprefixed XPath names never match.
		/// </summary>
		internal static XmlNamespaceManager CreateXmlNamespaceManager(XmlNameTable xmlNameTable)
		{
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlNameTable);
			xmlNamespaceManager.AddNamespace("nm", @"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			xmlNamespaceManager.AddNamespace("rd", @"http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			return xmlNamespaceManager;
		}

		/// <summary>
		/// Creates the element in the parent's owning document and appends it as the parent's last
		/// child. The prefix wins over a bare namespace; with neither, the element has no
		/// namespace.
		/// </summary>
		internal static XmlElement AppendChildElement(XmlElement parentNode, string prefix, string name, string namespaceURI)
		{
			XmlDocument xmldoc;
			if (parentNode == null)
			{
				xmldoc = new XmlDocument();
			}
			else
			{
				xmldoc = parentNode.OwnerDocument;
			}
			XmlElement elem;
			if (!(string.IsNullOrEmpty(prefix)))
			{
				elem = xmldoc.CreateElement(prefix, name, namespaceURI);
			}
			else
			{
				if (!(string.IsNullOrEmpty(namespaceURI)))
				{
					elem = xmldoc.CreateElement(name, namespaceURI);
				}
				else
				{
					elem = xmldoc.CreateElement(name);
				}
			}
			parentNode.AppendChild(elem);
			return elem;
		}
		#endregion

		#region Template preprocessors
		/// <summary>
		/// This one eases the creation of reports using the Microsoft ReportViewer outside of Visual Studios
		/// </summary>
		public static XmlDocument GetLocalizedReportTemplate(ResourceManager resourceManager, ResourceManager stringsResourceManager, string reportResourceName)
		{
			return LocalizeReportTemplate(LoadReportResourceAsXmlDocument(resourceManager, reportResourceName),
				stringsResourceManager);
		}

		/// <summary>
		/// This one eases the creation of reports using the Microsoft ReportViewer outside of Visual Studios
		/// </summary>
		public static XmlDocument LocalizeReportTemplate(XmlDocument ReportDocument, ResourceManager stringsResourceManager)
		{
			// Order matters: missing Style/FontFamily elements are added before the final loop, so
			// that loop also sets the font on the added ones.
			XmlNamespaceManager nm = CreateXmlNamespaceManager(ReportDocument.NameTable);
			List<string> StyleElements;
			string uiLanguage;

			// As we can have more than one, we can't just select the first element
			foreach (XmlNode documentNode in ReportDocument.DocumentElement.SelectNodes("//nm:Language", nm))
			{
				documentNode.InnerText = CultureInfo.CurrentUICulture.ToString();
			}

			// Replace text from .rdlc file with localized strings from resource files
			foreach (string localizableTextNodeName in new string[] { "Value", "ToolTip", "Label"})
			{
				foreach (XmlNode localizableElement in ReportDocument.DocumentElement.SelectNodes(
					string.Format(CultureInfo.InvariantCulture, "//nm:{0}[@rd:LocID]", localizableTextNodeName), nm))
				{
					// An empty LocID is skipped. A missing or empty resource string leaves the
					// template's own text in place.
					if (!(string.IsNullOrEmpty(localizableElement.Attributes["rd:LocID"].Value)))
					{
						// GetString throws InvalidCastException when the resource is not a string;
						// such an element keeps its text.
						try
						{
							string replacementValue = stringsResourceManager.GetString(localizableElement.Attributes["rd:LocID"].Value, CultureInfo.CurrentUICulture);
							if (!(string.IsNullOrEmpty(replacementValue)))
							{
								localizableElement.InnerText = replacementValue;
							}
						}
						catch (InvalidCastException)
						{
						}
					}
				}
			}

			StyleElements = new List<string>(new string[] { "Textbox", "Subtotal" });
			foreach (XmlNode reportItems in ReportDocument.DocumentElement.SelectNodes("//nm:ReportItems", nm))
			{
				foreach (XmlNode currentNode in reportItems.ChildNodes)
				{
					// Compares the unprefixed node name, so this matches only items written
					// without a prefix.
					if (StyleElements.Contains(currentNode.Name))
					{
						// The leading "//" searches the whole document and takes the first match
						// by Name, so item names are assumed unique across the report.
						string xmlPath = string.Format("//nm:{0}[@Name=\"{1}\"]/nm:Style", currentNode.Name, currentNode.Attributes["Name"].Value);
						XmlElement styleNode = currentNode.SelectSingleNode(xmlPath, nm) as XmlElement;
						// Check if a Style element exists within the child node
						if (styleNode == null)
						{
							styleNode = AppendChildElement(currentNode as XmlElement, null, "Style",
								@"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
						}
						xmlPath += @"/nm:FontFamily";
						// Check if a FontFamily element exists within the child node
						if (styleNode.SelectSingleNode(xmlPath, nm) == null)
						{
							AppendChildElement(styleNode, null, "FontFamily",
								@"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = "Arial";
						}
					}
				}
			}

			// Finally set the correct font face as we have PustSkript-Fonts which won´t work here
			uiLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			// Any language other than Japanese or Chinese gets Arial.
			string fontFace = "Arial"; // Just to make sure we have a fallback
			switch (uiLanguage)
			{
				case "ja":
					// as PGothic was seen to break hardcopy printing in some cases, we use the following logic to determine the appropriate font
					if (Environment.OSVersion.Version.Major > 5 && Environment.OSVersion.Version.Minor > 0) // Windows 7 and Windows Server 2008 R2
					{
						fontFace = "MS PGothic";
					}
					else
					{
						fontFace = "MS PGothic";
					}
					break;
				case "zh":
					fontFace = "SimSun";
					break;
			}

			// Overwrites every FontFamily, including fonts the template set explicitly.
			foreach (XmlNode fontFamilyNode in ReportDocument.DocumentElement.SelectNodes("//nm:FontFamily", nm))
			{
				fontFamilyNode.InnerText = fontFace;
			}
			return ReportDocument;
		}

		/// <summary>
		/// Loads an .rdlc document as localReport.ReportDefinition
		/// </summary>
		/// <param name="localReport">The report to load the definition into.</param>
		/// <param name="reportDocument">The main .rdlc</param>
		public static void LoadReportDefinition(LocalReport localReport, XmlDocument reportDocument)
		{
			LoadMainSubReportDefinition(localReport, reportDocument, "MAIN REPORT", true);
		}

		/// <summary>
		/// Loads an .rdlc document as localReport.LoadSubreportDefinition
		/// </summary>
		/// <param name="localReport">The report to load the sub report definition into.</param>
		/// <param name="subReportDocument">The sub report .rdlc</param>
		/// <param name="subReportName">
		/// The name of the sub report.
		/// The right value can be taken from the LoadSubreportEventArgs, i.e. e.ReportPath.
		/// </param>
		public static void LoadSubreportDefinition(LocalReport localReport, XmlDocument subReportDocument, string subReportName)
		{

			LoadMainSubReportDefinition(localReport, subReportDocument, subReportName, false);
		}

		private static void LoadMainSubReportDefinition(LocalReport localReport, XmlDocument subReportDocument, string subReportName, bool isMainReport)
		{
			// A null document loads nothing and leaves the report unchanged.
			if (subReportDocument != null)
			{
				using (StringReader subReportStringReader = new StringReader(subReportDocument.DocumentElement.OuterXml))
				{
					// ReportPath is cleared before the definition is loaded from the reader.
					if (isMainReport)
					{
						localReport.ReportPath = string.Empty; // Took this line from http://stackoverflow.com/questions/419117/unable-to-read-rdlc/419298#419298
						localReport.LoadReportDefinition(subReportStringReader);
					}
					else
					{
						localReport.LoadSubreportDefinition(subReportName, subReportStringReader);
					}
				}
			}
		}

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
		#endregion

		public static XmlDocument LoadReportResourceAsXmlDocument(ResourceManager resourceManager, string reportResourceName)
		{
			if (resourceManager == null)
			{
				throw new ArgumentException("Please supply a valid ResourceManager!");
			}
			string resource;
			// Looked up with the invariant culture, so templates are never taken from satellite
			// resources. The object must be a byte array, or the cast throws. It is decoded as
			// UTF-8, or by its byte order mark if present.
			object resourceObj = resourceManager.GetObject(reportResourceName, CultureInfo.InvariantCulture);
			if (resourceObj != null)
			{
				resource = new StreamReader(new MemoryStream((byte[])resourceObj), System.Text.Encoding.UTF8, true).ReadToEnd();
			}
			else
			{
				throw new InvalidOperationException("Can´t find Object " + reportResourceName + " in the ResourceManager " + resourceManager.BaseName);
			}
			if (string.IsNullOrEmpty(resource))
			{
				throw new InvalidOperationException("The report " + reportResourceName + " in the supplied ResourceManager " + resourceManager.BaseName + " is empty! Please supply a valid report!");
			}
			XmlDocument reportXmlDocument = new XmlDocument();
			reportXmlDocument.LoadXml(resource);
			// Preprocessors see the parsed template before localization when called through
			// GetLocalizedReportTemplate.
			foreach (ITemplatePreprocesor preProcesor in preProcesors)
			{
				preProcesor.Apply(reportResourceName, reportXmlDocument);
			}
			return reportXmlDocument;
		}

		/// <summary>
		/// This method changes the image pointed to by the name to the specified
		/// image.
		/// </summary>
		/// <param name="reportDoc"></param>
		/// <param name="name"></param>
		/// <param name="image"></param>
		public static void ChangeEmbeddedImage(XmlDocument reportDoc, string name, Image image)
		{
			// GetElementsByTagName matches the qualified name, so only unprefixed elements are
			// found. Every ImageData child of every matching image is replaced with PNG data in
			// base64.
			XmlNodeList nodes = reportDoc.GetElementsByTagName("EmbeddedImage");
			foreach (XmlNode node in nodes)
			{
				if (node.Attributes.GetNamedItem("Name") != null
					&& node.Attributes.GetNamedItem("Name").Value == name)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.Name == "ImageData")
						{
							MemoryStream stream = new MemoryStream();
							image.Save(stream, ImageFormat.Png);
							child.InnerText = Convert.ToBase64String(stream.ToArray());
						}
					}
				}
			}
		}

		/// <summary>
		/// This method replaces colors in the reports background and text.
		/// </summary>
		/// <param name="reportDoc"></param>
		/// <param name="search"></param>
		/// <param name="replace"></param>
		public static void ReplaceColor(XmlDocument reportDoc, string search, string replace)
		{
			// Plain substring replacement, so "Red" also changes "DarkRed". Expression text inside
			// Color elements is rewritten too.
			XmlNodeList foreColorNodes = reportDoc.GetElementsByTagName("Color");
			foreach (XmlNode node in foreColorNodes)
			{
				node.InnerText = node.InnerText.Replace(search, replace);
			}

			XmlNodeList backColorNodes = reportDoc.GetElementsByTagName("BackgroundColor");
			foreach (XmlNode node in backColorNodes)
			{
				node.InnerText = node.InnerText.Replace(search, replace);
			}
		}

		/// <summary>
		/// Gets the PageWidth
		/// </summary>
		/// <param name="reportDoc"></param>
		public static string GetPageWidth(XmlDocument reportDoc)
		{
			if (reportDoc != null)
			{
				// Only the first PageWidth is read; null means no document or no element.
				XmlNodeList nodes = reportDoc.GetElementsByTagName("PageWidth");
				if (nodes.Count > 0)
				{
					return nodes[0].InnerText;
				}
			}

			return null;
		}

		/// <summary>
		/// Sets or adds the page PageWidth
		/// </summary>
		/// <param name="reportDoc"></param>
		/// <param name="value"></param>
		public static void SetPageWidth(XmlDocument reportDoc, string value)
		{
			if (reportDoc != null)
			{
				XmlNodeList nodes = reportDoc.GetElementsByTagName("PageWidth");
				// If the <PageWidth> element exists simply set the value
				if (nodes.Count > 0)
				{
					// Only the first PageWidth is updated.
					nodes[0].InnerText = value;
				}
				else
				{
					nodes = reportDoc.GetElementsByTagName("DataSets");
					// if there´s no <PageWidth> element in the file we must create one. The first element after <PageWidth> is <Datasets>
					if (nodes.Count > 0)
					{
						// The new element is inserted as the preceding sibling of the first
						// DataSets element. Without DataSets, nothing is added.
						XmlElement elem = reportDoc.CreateElement("PageWidth", @"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
						nodes[0].ParentNode.InsertBefore(elem, nodes[0]);
						elem.InnerText = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets the page PageHeight
		/// </summary>
		/// <param name="reportDoc"></param>
		public static string GetPageHeight(XmlDocument reportDoc)
		{
			if (reportDoc != null)
			{
				// Only the first PageHeight is read; null means no document or no element.
				XmlNodeList nodes = reportDoc.GetElementsByTagName("PageHeight");
				if (nodes.Count > 0)
				{
					return nodes[0].InnerText;
				}
			}

			return null;
		}

		/// <summary>
		/// Sets the page PageHeight
		/// </summary>
		/// <param name="reportDoc"></param>
		/// <param name="value"></param>
		public static void SetPageHeight(XmlDocument reportDoc, string value)
		{
			if (reportDoc != null)
			{
				XmlNodeList nodes = reportDoc.GetElementsByTagName("PageHeight");
				// If the <PageHeight> element exists simply set the value
				if (nodes.Count > 0)
				{
					nodes[0].InnerText = value;
				}
				else
				{
					//if there´s no <PageHeight> element in the file we must create one. The first element after <PageHeigth> is <Datasets>, placed within <Report>
					nodes = reportDoc.GetElementsByTagName("Report");
					if (nodes.Count > 0)
					{
						// Appended as the last child of the first Report element. Without a Report
						// element, nothing is added.
						AppendChildElement(nodes[0] as XmlElement, null, "PageHeight",
							@"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = value;
					}
				}
			}
		}

		/// <summary>
		/// Update the report header and footer using the current pagelayout from the settings
		/// </summary>
		/// <param name="reportDoc"></param>
		public static void UpdateReportUsingPageSizeFromSettings(XmlDocument reportDoc)
		{
			//determine desired page size/heigth
			PageSettings pageSettings = ReportPageSetupDialog.GetPageSettings();
			// The PaperSize getter can throw, for example when no printer is available. The report
			// is then left unchanged.
			PaperSize paperSize = null;
			try
			{
				paperSize = pageSettings.PaperSize;
			}
			catch
			{
				return;
			}
			// A zero or negative paper dimension leaves the page size untouched.
			if ((null != paperSize) && (paperSize.Height * paperSize.Width > 0))
			{
				if (!pageSettings.Landscape)
				{
					// PaperSize is in hundredths of an inch, e.g. 850 x 1100 becomes "8.50in" x
					// "11.00in". The invariant culture keeps the decimal point. Landscape swaps
					// the two values.
					SetPageHeight(reportDoc, string.Format(CultureInfo.InvariantCulture, "{0:0.00}in", ((double)paperSize.Height) / 100));
					SetPageWidth(reportDoc, string.Format(CultureInfo.InvariantCulture, "{0:0.00}in", ((double)paperSize.Width) / 100));
				}
				else
				{
					SetPageHeight(reportDoc, string.Format(CultureInfo.InvariantCulture, "{0:0.00}in", ((double)paperSize.Width) / 100));
					SetPageWidth(reportDoc, string.Format(CultureInfo.InvariantCulture, "{0:0.00}in", ((double)paperSize.Height) / 100));
				}
			}
		}
	}
}
