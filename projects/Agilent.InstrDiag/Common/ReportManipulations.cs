/*
 * Merges RDLC report definitions for a LocalReport by adding each included report as a Subreport
 * element of a host report and loading its definition, and those of its nested subreports, under
 * generated internal names. AddSubReportElement handles one MergedReport: it appends the Subreport
 * element, copies parameter values into it, and then hands the edited definition to
 * PrepareSubreports. PrepareSubreports renames each nested subreport's ReportName through the
 * caller's naming delegate, recurses if asked, and registers every definition with
 * LocalReport.LoadSubreportDefinition. All XPath queries use the "nm" prefix, which
 * CreateXmlNamespaceManager binds to the schema version found in each document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Reporting.WinForms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Drawing.Imaging;
using Agilent.InstrDiag;
using Agilent.LabDeviceToolkit;
using System.Globalization;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Static helpers for editing RDLC XML; the nested types carry per-report state between calls.
    /// </summary>
    internal class ReportManipulations
    {
        /// <summary>
        /// Pairs a report provider with a fresh GUID string; that string is the prefix for internal
        /// subreport names and, with hyphens removed, part of the generated Subreport element name.
        /// </summary>
        public class MergedReport
        {
            private string identifier;
            private ILabReport reportProvider;

            public MergedReport(ILabReport labReport)
            {
                reportProvider = labReport;
                identifier = Guid.NewGuid().ToString();
            }

            public string Identifier
            {
                get
                {
                    return identifier;
                }
            }
            public ILabReport ReportProvider
            {
                get
                {
                    return reportProvider;
                }
            }
        }

        /// <summary>
        /// Returns true only when the stream parses as XML and contains a Report element in one of
        /// the recognised RDLC namespaces. The stream is rewound to 0 after a successful load so
        /// the caller can read it again. Because that rewind sits inside the try, a stream that
        /// cannot seek also yields false.
        /// </summary>
        public static bool HasCorrectSchema(Stream report)
        {
            if (report == null)
                return false;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(report);
                report.Position = 0;
            }
            catch
            {
                return false;
            }
            // For an unrecognised namespace the manager binds "nm" to a URI with an empty version
            // segment, so this finds nothing and the method returns false.
            if (doc.SelectSingleNode("//nm:Report", ReportManipulations.CreateXmlNamespaceManager(doc)) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a prefix (a MergedReport identifier) and a report name to the name under which that
        /// definition is registered in the LocalReport.
        /// </summary>
        public delegate string GetInternalReportNameDelegate(string reportNamePrefix, string reportName);

        /// <summary>
        /// Returns the XML fragment that AddSubReportElement appends to the host's ReportItems. The
        /// fragment must add exactly one Subreport element in the report namespace, or the count
        /// check after it returns early.
        /// </summary>
        public delegate string GetSubreportXmlDelegate(int index, string subreportUserName, string subReportName, string reportName);

        /// <summary>
        /// Returns reportXml in every case, edited in place. The out stream is null on the early
        /// exits and holds the loaded definition when the call runs to the end. If the provider
        /// returns a null definition, the Subreport element is still added, but no definition is
        /// loaded and parameters are not copied.
        /// </summary>
        public static XmlDocument AddSubReportElement(LocalReport localReport, XmlDocument reportXml, MergedReport includedReport, GetInternalReportNameDelegate GetInternalReportName, GetSubreportXmlDelegate GetSubreportXml, out Stream subreport)
        {
            subreport = null;
            if (localReport == null)
            {
                System.Diagnostics.Debug.WriteLine("Error in AddSubReportElement(): LocalReport is null. Could not add subreport element");
                return reportXml;
            }
            if (includedReport == null)
            {
                System.Diagnostics.Debug.WriteLine("Error in AddSubReportElement(): Report xml is null. Could not add subreport element");
                return reportXml;
            }

            // The manager's "nm" namespace follows the host document's RDLC version, so the same
            // XPath strings work for 2005, 2008 and 2010 files.
            XmlNamespaceManager manager = CreateXmlNamespaceManager(reportXml);
            if (reportXml.SelectSingleNode("//nm:Report", manager) == null)
            {
                System.Diagnostics.Debug.WriteLine("Error in AddSubReportElement(): Invalid report xml supplied. Note: Only RDLC 2005, RDLC 2008 or RDLC 2010 is supported (see e.g. http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition/).");
                subreport = null;
                return reportXml;
            }

            XmlNode reportItems = reportXml.SelectSingleNode("//nm:Report/nm:Body/nm:ReportItems", manager);
            if (reportItems == null)
            {
                XmlNode body = reportXml.SelectSingleNode("//nm:Report/nm:Body", manager);
                if (body == null)
                {
                    System.Diagnostics.Debug.WriteLine("Error in AddSubReportElement(): Invalid report xml supplied (missing <Body> element). Could not add subreport element");
                    subreport = null;
                    return reportXml;
                }

                // The element is created in the Body's namespace URI so that later nm:ReportItems
                // and nm:Subreport queries match it.
                reportItems = body.AppendChild(body.OwnerDocument.CreateElement(null, "ReportItems", body.NamespaceURI));
            }

            XmlNodeList subreports = reportItems.SelectNodes(".//nm:Subreport", manager);
            int nextReportNumber;
            // Both branches give one more than the number of existing Subreport elements; for
            // example, two existing elements give number 3.
            if (subreports.Count > 0)
                nextReportNumber = subreports.Count + 1;
            else
                nextReportNumber = 1;

            try
            {
                subreport = includedReport.ReportProvider.GetReportDefinition(includedReport.ReportProvider.ReportName);
            }
            catch (Exception exc)
            {
                subreport = null;
                // The inner exception's message is logged when there is one, otherwise the outer
                // message.
                string logentry = string.Format(CultureInfo.InvariantCulture, "Exception while loading report definition \"{0}\" from \"{1}\":",
                    includedReport.ReportProvider.ReportName, includedReport.ReportProvider.GetType().FullName);
                logentry += Environment.NewLine;
                if (exc.InnerException != null)
                    logentry += exc.InnerException.Message;
                else
                    logentry += exc.Message;
                FileLogger.Write(LogCategory.Error, LogLevel.Verbose, "Reporting", logentry);
                System.Diagnostics.Debug.WriteLine(logentry);
                return reportXml;
            }

            string internalName = GetInternalReportName(includedReport.Identifier, includedReport.ReportProvider.ReportName);
            // For example, number 3 gives "subreport_" followed by the 32 hex digits of the
            // identifier and "_3".
            string subReportName = string.Format("subreport_{0}_{1}", includedReport.Identifier.Replace("-", string.Empty), nextReportNumber);
            string message = string.Format(CultureInfo.InvariantCulture, "Processing report definition \"{0}\" from \"{1}\", ",
                        includedReport.ReportProvider.ReportName, includedReport.ReportProvider.GetType().FullName)
                    + string.Format(CultureInfo.InvariantCulture, "internal report name \"{0}\", included as subreport \"{1}\"",
                    internalName, subReportName);
            System.Diagnostics.Debug.WriteLine(message);
            // Assigning InnerXml re-parses the whole ReportItems content, replacing its child
            // nodes with new ones; this is why the Subreport list is queried again below instead
            // of reusing earlier nodes.
            reportItems.InnerXml += GetSubreportXml(nextReportNumber, includedReport.ReportProvider.ReportUserName, subReportName, internalName);
            if (subreport == null)
            {
                subReportName = string.Empty;
                return reportXml;
            }

            subreports = reportItems.SelectNodes(".//nm:Subreport", manager);
            //Last element in subreports should be the 'include' the subreport
            XmlNode subreportNode;
            // The new element must be the last one and the count must have grown to
            // nextReportNumber; otherwise nothing is loaded.
            if (subreports.Count == nextReportNumber)
                subreportNode = subreports[subreports.Count - 1];
            else
                return reportXml; // Something went terribly wrong. Can only happen if the above XmlNode reportItems.AppendChild failed, or someone completely messes up the LocalReport

            XmlDocument subreportXml = new XmlDocument();
            // The definition is rewound before parsing, and again afterwards, because it may
            // already have been read.
            subreport.Position = 0;
            using (XmlReader reader = XmlReader.Create(subreport))
                subreportXml.Load(reader);
            subreport.Position = 0;
            XmlNamespaceManager subreportManager = CreateXmlNamespaceManager(subreportXml);

            // Parameters are only written into the Subreport element when the included definition
            // declares ReportParameters.
            XmlNodeList subreportParams = subreportXml.SelectNodes("//nm:Report/nm:ReportParameters/nm:ReportParameter", subreportManager);
            if (subreportParams.Count > 0)
            {
                // Parameter elements collect under one Parameters child, which is created only if
                // the Subreport element lacks it.
                XmlNode subreportParamsNode = subreportNode.SelectSingleNode("./nm:Parameters", manager);
                if (subreportParamsNode == null)
                    subreportParamsNode = subreportNode.AppendChild(subreportNode.OwnerDocument.CreateElement(null, "Parameters", subreportNode.NamespaceURI));

                List<LabReportParameter> providerParams = includedReport.ReportProvider.ReportParameters;
                if (providerParams == null)
                    providerParams = new List<LabReportParameter>();

                foreach (XmlNode reportParameterNode in subreportParams)
                {
                    // Provider parameters are matched to declared parameters by exact,
                    // case-sensitive Name equality.
                    LabReportParameter parameter = providerParams.Find(delegate(LabReportParameter p) { return (p.Name.Equals(reportParameterNode.Attributes["Name"].Value)); });
                    if (parameter == null)
                    {
                        // A parameter the provider does not supply is built from the definition's
                        // own ValidValues.
                        parameter = new LabReportParameter(reportParameterNode.Attributes["Name"].Value);
                        XmlNodeList parameterValues = reportParameterNode.SelectNodes("./nm:ValidValues/nm:ParameterValues", subreportManager);
                        // With no ValidValues, a single empty-string value is used so that the
                        // loop below still writes one Parameter element.
                        if (parameterValues.Count == 0)
                        {
                            //Hack: Add missing parameterValue to ouw parameter class
                            parameter.Values.Add(string.Empty);
                            System.Diagnostics.Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "Subreport \"{0}\":", internalName));
                            System.Diagnostics.Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "    Missing value for parameter \"{0}\"", parameter.Name));
                        }
                        else
                        {
                            foreach (XmlNode parameterValue in parameterValues)
                            {
                                // Collects every listed value in document order; the subreport
                                // receives the first of them.
                                XmlNodeList values = parameterValue.SelectNodes(".//nm:ParameterValue/nm:Value", subreportManager);
                                foreach (XmlNode value in values)
                                {
                                    parameter.Values.Add(value.InnerText);
                                }
                            }
                        }
                    }
                    else
                    {
                        //Reset values in the RDLC report so that caller wins
                        XmlNodeList parameterValues = reportParameterNode.SelectNodes("./nm:ValidValues/nm:ParameterValues", subreportManager);
                        // Provider values overwrite the definition's Value nodes by position,
                        // restarting at index 0 in each ParameterValues node. For example, with
                        // provider values [a, b] and three Value nodes, the first two become a and
                        // b and the third keeps its text.
                        foreach (XmlNode parameterValueNode in parameterValues)
                        {
                            XmlNodeList values = parameterValueNode.SelectNodes(".//nm:ParameterValue/nm:Value", subreportManager);
                            int valueIndex = 0;
                            foreach (XmlNode value in values)
                            {
                                if (valueIndex < parameter.Values.Count)
                                    value.InnerText = parameter.Values[valueIndex];
                                else
                                    break; //Something has gone wrong reading the report param!
                                valueIndex++;
                            }
                        }
                    }
                    // Only the first value is written: a subreport takes one Parameter element
                    // per Name.
                    foreach (string value in parameter.Values.Take(1))
                    {
                        // Each Parameter element is created in the Parameters node's namespace so
                        // that it sits in the report namespace.
                        XmlNode subreportParamNode = subreportParamsNode.AppendChild(subreportParamsNode.OwnerDocument.CreateElement(null, "Parameter", subreportParamsNode.NamespaceURI));
                        subreportParamNode.Attributes.Append(subreportParamNode.OwnerDocument.CreateAttribute("Name"));
                        subreportParamNode.Attributes["Name"].Value = reportParameterNode.Attributes["Name"].Value;
                        // Escape turns characters such as < and & into entities, so the value is
                        // stored as text inside Value and not parsed as markup.
                        subreportParamNode.InnerXml = string.Format(CultureInfo.InvariantCulture, "<Value>{0}</Value>", System.Security.SecurityElement.Escape(value));
                    }
                }
            }

            // The edited definition is saved to a new stream, which replaces the provider's stream
            // in the out parameter.
            subreport = new MemoryStream();
            subreportXml.Save(subreport);
            subreport.Position = 0;
            // Nested subreports of the included report are renamed and loaded first, using the
            // same identifier as prefix; the stream this returns is the one registered and handed
            // back to the caller.
            subreport = PrepareSubreports(includedReport.ReportProvider, includedReport.Identifier, subreport, localReport, true, GetInternalReportName);
            Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "Loading subreport definition into LocalReport: \"{0}\" (provided by \"{1}\")", internalName, includedReport.ReportProvider.GetType().FullName));
            localReport.LoadSubreportDefinition(internalName, subreport);

            return reportXml;
        }

        /// <summary>
        /// Returns the RDLC type
        /// </summary>
        /// <returns>Version of RDLC schema. Can be "2005/01", "2008/01" or "2010/01" or empty.</returns>
        public static string GetRDLCVersion(XmlDocument reportXml)
        {
            if (reportXml == null)
                return string.Empty;
            // Plain substring search over the whole document text, in the order 2005, 2008, 2010;
            // the first match wins, even if the URI appears somewhere other than the root
            // namespace.
            if (reportXml.InnerXml.IndexOf("http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition") > -1)
            {
                return "2005/01";
            }
            else if (reportXml.InnerXml.IndexOf("http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition") > -1)
            {
                return "2008/01";
            }
            else if (reportXml.InnerXml.IndexOf("http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition") > -1)
            {
                return "2010/01";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for a null input; otherwise returns a new stream positioned at 0 holding
        /// the report with rewritten ReportName values. The input stream is read to the end and not
        /// rewound.
        /// </summary>
        public static Stream PrepareSubreports(ILabReport reportProvider, string reportNamePrefix, Stream report, LocalReport localReport, bool recursive, GetInternalReportNameDelegate GetInternalReportName)
        {
            XmlDocument doc = new XmlDocument();
            if (report == null)
                return null;
            using (XmlReader reader = XmlReader.Create(report))
                doc.Load(reader);
            XmlNamespaceManager manager = CreateXmlNamespaceManager(doc);

            // Only Subreport elements inside the Body's ReportItems are handled, at any depth
            // below it.
            XmlNodeList subreports = doc.SelectNodes("//nm:Report/nm:Body/nm:ReportItems//nm:Subreport", manager);
            string definedName;
            string subreportName;
            SubreportDefinition subreportDef;
            foreach (XmlNode subreport in subreports)
            {
                definedName = subreport.Attributes["Name"].Value;
                subreportName = subreport.SelectSingleNode(".//nm:ReportName", manager).InnerText;
                // A ReportName that already starts with the prefix is treated as an internal name
                // and is neither looked up nor loaded again.
                if (subreportName.StartsWith(reportNamePrefix))
                {
                    //Fix reference to self Subreport: Gets prefix with guid in GetInternalReportName
                    continue;
                }

                // The provider is asked for each referenced definition by its name as written in
                // the report.
                subreportDef = new SubreportDefinition(definedName, subreportName, subreportName, reportProvider.GetReportDefinition(subreportName));
                // When the provider has no definition, the ReportName stays unchanged and nothing
                // is loaded for that subreport.
                if (subreportDef.ReportDefinition == null)
                    System.Diagnostics.Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "Failed to load report definition \"{0}\" from \"{1}\":", subreportName, reportProvider.GetType().FullName));
                else
                {
                    // The ReportName in the XML and the name used for LoadSubreportDefinition are
                    // set to the same internal name, so the rendered report can resolve the
                    // reference.
                    subreportName = GetInternalReportName(reportNamePrefix, subreportName);
                    subreport.SelectSingleNode(".//nm:ReportName", manager).InnerText = subreportName;
                    subreportDef.ReportName = subreportName;
                    if (recursive)
                        subreportDef.ReportDefinition = PrepareSubreports(reportProvider, reportNamePrefix, subreportDef.ReportDefinition, localReport, recursive, GetInternalReportName);
                    Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "Loading subreport definition into LocalReport: \"{0}\" (provided by \"{1}\")", subreportName, reportProvider.GetType().FullName));
                    localReport.LoadSubreportDefinition(subreportDef.ReportName, subreportDef.ReportDefinition);
                }
            }

            MemoryStream ret = new MemoryStream();
            doc.Save(ret);
            ret.Position = 0;
            return ret;
        }

        /// <summary>
        /// Uses the 2005/01 namespace when only a name table is available and no document to
        /// inspect.
        /// </summary>
        internal static XmlNamespaceManager CreateXmlNamespaceManager(XmlNameTable xmlNameTable)
        {
            return CreateXmlNamespaceManager(xmlNameTable, "2005/01");
        }

        internal static XmlNamespaceManager CreateXmlNamespaceManager(XmlDocument reportXml)
        {
            // For a null document, the returned manager binds neither "nm" nor "rd".
            if (reportXml == null)
                return new XmlNamespaceManager(new XmlDocument().NameTable);
            return CreateXmlNamespaceManager(reportXml.NameTable, GetRDLCVersion(reportXml));
        }

        internal static XmlNamespaceManager CreateXmlNamespaceManager(XmlNameTable xmlNameTable, string rdlcVersion)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlNameTable);
            // An empty rdlcVersion gives a URI with an empty version segment, which matches no
            // RDLC document.
            manager.AddNamespace("nm", string.Format(CultureInfo.InvariantCulture, "http://schemas.microsoft.com/sqlserver/reporting/{0}/reportdefinition", rdlcVersion));
            manager.AddNamespace("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            return manager;
        }

        /// <summary>
        /// Holds one subreport reference while PrepareSubreports works on it. Of its properties,
        /// only ReportName and ReportDefinition are read back there.
        /// </summary>
        private class SubreportDefinition
        {
            private string name = string.Empty;
            private string reportName = string.Empty;
            private string originalReportName = string.Empty;
            private Stream reportDefinition = null;

            public SubreportDefinition(string name, string reportName, string originalReportName, Stream reportDefinition)
            {
                this.name = name;
                this.reportName = reportName;
                this.originalReportName = originalReportName;
                ReportDefinition = reportDefinition;
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }
            public string ReportName
            {
                get
                {
                    return reportName;
                }
                set
                {
                    reportName = value;
                }
            }
            public string OriginalReportName
            {
                get
                {
                    return originalReportName;
                }
                set
                {
                    originalReportName = value;
                }
            }
            /// <summary>
            /// Each read rewinds the stream to 0, so a consumer such as LoadSubreportDefinition or
            /// a recursive PrepareSubreports call starts at the beginning even if the stream was
            /// read before.
            /// </summary>
            public Stream ReportDefinition
            {
                get
                {
                    if (reportDefinition != null)
                        reportDefinition.Position = 0;
                    return reportDefinition;
                }
                set
                {
                    reportDefinition = value;
                }
            }
        }
    }
}
