/*
 * Upgrades an RDL/RDLC report definition to the schema version that the loaded
 * Microsoft.ReportViewer.Common assembly supports, using that assembly only through reflection.
 * The constructor picks an assembly, CurrentRDLVersion maps its full name to an RDLVersion, and
 * UpgradeToCurrentRDL reads the report's root xmlns to find the document's version. A matching or
 * unrecognised version returns the text unchanged. An RDL2005 or RDL2008 document goes through the
 * assembly's internal Upgrader type. Failures usually come back as an empty string rather than an
 * exception, and input streams must be seekable because they are rewound and re-read several
 * times.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Agilent.InstrDiag.Reporting
{
    class RDLCConverter
    {
        // RDL Object model is removed with Sql Server Report Service for 2012 so need to mannually load assembly related types
        private Assembly reportingCommonAssembly;
        const string reportingCommonAssemblyFullNameVS2012 =
            "Microsoft.ReportViewer.Common, Version=11.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
        const string reportingCommonAssemblyFullNameRDL2008 =
            "Microsoft.ReportViewer.Common, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

        private const string reportDefinitionNamespaceRDL2008 =
            "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
        private const string reportDefinitionNamespaceRDL2010 =
            "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
        private const string reportDefinitionNamespaceRDL2005 =
            "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";

        public enum RDLVersion
        {
            Unknown,
            RDL2005,
            RDL2008,
            RDL2010,
         };

        public RDLCConverter()
        {
            try
            {
                // Always using the latest version if exists
                try
                {
                    reportingCommonAssembly = Assembly.Load(reportingCommonAssemblyFullNameVS2012);
                }
                catch (Exception)
                {
                    reportingCommonAssembly = null;
                }
                // Only reached with null when the first load threw, since a successful
                // Assembly.Load returns an assembly.
                if (reportingCommonAssembly == null)
                {
                    reportingCommonAssembly = Assembly.Load(reportingCommonAssemblyFullNameRDL2008);
                }
            }
            catch (Exception)
            {
                reportingCommonAssembly = null;
                return;
            }
        }

        /// <summary>
        /// Unlike the default constructor, load failures here are not caught and propagate to the
        /// caller; a null or empty argument leaves the converter without an assembly.
        /// </summary>
        public RDLCConverter(string reportingCommonAssemblyFullNameOrFileName)
        {
            if (!string.IsNullOrEmpty(reportingCommonAssemblyFullNameOrFileName))
            {
                // An existing path is loaded from that file; any other text is treated as an
                // assembly display name.
                if (File.Exists(reportingCommonAssemblyFullNameOrFileName))
                    reportingCommonAssembly = Assembly.LoadFile(reportingCommonAssemblyFullNameOrFileName);
                else
                    reportingCommonAssembly = Assembly.Load(reportingCommonAssemblyFullNameOrFileName);
            }
            else
            {
                reportingCommonAssembly = null;
            }
        }
        
        public RDLVersion CurrentRDLVersion
        {
            get 
            {
                if(reportingCommonAssembly!=null)
                    return ConvertToRDLVersion(reportingCommonAssembly);
                return RDLVersion.Unknown;
            }
        }

        /// <summary>
        /// Returns the upgraded or unchanged report XML as a string, or an empty string when the
        /// input is not well-formed XML or an upgrade step fails. Reading the result through a
        /// StreamReader disposes it, which also closes the caller's stream.
        /// </summary>
        public string UpgradeToCurrentRDL(Stream reportDefinitionOld)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // Without a resolver, loading does not fetch DTDs or external entities that the
            // document refers to.
            xmlDocument.XmlResolver = null;
            using (Stream streamCopy = CopyStream(reportDefinitionOld))
            {
                try
                {
                    xmlDocument.Load(streamCopy);
                }
                catch
                {
                    return string.Empty;
                }
            }

            RDLVersion rdlVersion = GetRDLVersion(xmlDocument);
            // Also true when both are Unknown, for example a non-report document with no assembly
            // loaded, so the text is returned as-is.
            if (rdlVersion == CurrentRDLVersion)
            {
                // Parsing read a copy, but CopyStream moved the original's position to its end, so
                // it must be rewound before reading.
                reportDefinitionOld.Seek(0, SeekOrigin.Begin);
                using (StreamReader streamReader = new StreamReader(reportDefinitionOld))
                {
                    return streamReader.ReadToEnd();
                }
            }
            switch (rdlVersion)
            {
                case RDLVersion.RDL2005:
                    return UpgradeFromRDL2005(reportDefinitionOld);
                case RDLVersion.RDL2008:
                    return UpgradeFromRDL2008(reportDefinitionOld);
                // RDL2010, Unknown and any other value share the pass-through branch below.
                case RDLVersion.RDL2010:
                // RDL2010 has been removed from new RDL object model, but compatible with 2010.
                case RDLVersion.Unknown:
                // By default, consider it compatible with 2010, not upgrade at all.
                default:
                    reportDefinitionOld.Seek(0, SeekOrigin.Begin);
                    using (StreamReader streamReader = new StreamReader(reportDefinitionOld))
                    {
                        return streamReader.ReadToEnd();
                    }

            }
        }

        /// <summary>
        /// A null assembly or stream gives an empty string before any reflection is attempted.
        /// </summary>
        string UpgradeFromRDL2005(Stream reportDefinitionOld)
        {
            if (reportingCommonAssembly == null || reportDefinitionOld==null)
                return string.Empty;
            object upgrader = Get2005Upgrader();
            return Upgrade(reportDefinitionOld, upgrader);
        }

        /// <summary>
        /// Re-reads the stream to detect the version. If it finds RDL2005, it runs the 2005
        /// upgrader first and feeds that output into the 2008 upgrader.
        /// </summary>
        string UpgradeFromRDL2008(Stream reportDefinitionOld)
        {
            if (reportingCommonAssembly == null || reportDefinitionOld == null)
                return string.Empty;
            object upgrader = Get2008Upgrader();
            if (GetRDLVersion(reportDefinitionOld) == RDLVersion.RDL2005)
            {
                // The intermediate XML string is turned back into bytes with the system default
                // ANSI encoding before the second upgrade reads it.
                using (MemoryStream stuff = new MemoryStream(Encoding.Default.GetBytes(UpgradeFromRDL2005(reportDefinitionOld))))
                {
                    return Upgrade(stuff, upgrader);
                }
            }

            return Upgrade(reportDefinitionOld, upgrader);
        }

        bool HasReportDefinitionNamespace(XmlDocument xmlDocument, string reportDefinitionNamespace)
        {
            return GetReportDefinitionNamespace(xmlDocument) == reportDefinitionNamespace;
        }

        RDLVersion GetRDLVersion(Stream reportDefinition)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            using (Stream streamCopy = CopyStream(reportDefinition))
            {
                try
                {
                    xmlDocument.Load(streamCopy);
                }
                catch
                {
                    return RDLVersion.Unknown;
                }
            }
            return ConvertToRDLVersion(GetReportDefinitionNamespace(xmlDocument));
        }

        public RDLVersion GetRDLVersion(XmlDocument xmlDocument)
        {
            return ConvertToRDLVersion(GetReportDefinitionNamespace(xmlDocument));
        }

        /// <summary>
        /// Scans only the document's top-level nodes. For a root like &lt;Report
        /// xmlns="…/2008/01/reportdefinition"&gt; it returns that URI, which ConvertToRDLVersion
        /// maps to RDL2008.
        /// </summary>
        string GetReportDefinitionNamespace(XmlDocument xmlDocument)
        {
            foreach (XmlNode xmlNode in xmlDocument.ChildNodes)
            {
                // Compares the qualified name, so a prefixed root such as rd:Report is not
                // matched.
                if (xmlNode.Name == "Report")
                {
                    foreach (XmlAttribute attribute in xmlNode.Attributes)
                    {
                        if (attribute.Name == "xmlns")
                        {
                            return attribute.InnerText;
                        }
                    }
                    // Only the first Report node is examined; if it has no default xmlns
                    // attribute, the result is an empty string.
                    break;

                }
            }
            return string.Empty;

        }

        /// <summary>
        /// The full name must match exactly, including version and public key token; any other
        /// build maps to Unknown.
        /// </summary>
        RDLVersion ConvertToRDLVersion(Assembly reportingCommonAssembly)
        {
            switch (reportingCommonAssembly.FullName)
            {
                case "Microsoft.ReportViewer.Common, Version=8.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91":// VS2005
                    return RDLVersion.RDL2005;
                case "Microsoft.ReportViewer.Common, Version=9.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91":// VS2008
                    return RDLVersion.RDL2005;
                case "Microsoft.ReportViewer.Common, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91":// VS2010
                case reportingCommonAssemblyFullNameRDL2008:
                    return RDLVersion.RDL2008;
                case "Microsoft.ReportViewer.Common, Version=11.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91":// VS2012
                    return RDLVersion.RDL2010;
                default:
                    return RDLVersion.Unknown;
            }
        }

        /// <summary>
        /// An empty string, from a missing root or namespace, falls to Unknown.
        /// </summary>
        RDLVersion ConvertToRDLVersion(string reportDefinitionNamespace)
        {
            switch (reportDefinitionNamespace)
            {
                case reportDefinitionNamespaceRDL2005:
                    return RDLVersion.RDL2005;
                case reportDefinitionNamespaceRDL2008:
                    return RDLVersion.RDL2008;
                case reportDefinitionNamespaceRDL2010:
                    return RDLVersion.RDL2010;
                default:
                    return RDLVersion.Unknown;
            }
        }

        /// <summary>
        /// Returns a new MemoryStream holding all of the source's bytes, positioned at 0; the
        /// caller owns and disposes it.
        /// </summary>
        Stream CopyStream(Stream source)
        {
            MemoryStream memoryStream = new MemoryStream();
            // Setting Position throws on non-seekable streams, so every public entry point needs a
            // seekable input.
            source.Position = 0;
            byte[] bufferBackBuffer = new byte[32768];
            int bufferBackCharRead;
            // Copies in 32 KB chunks until Read returns 0, which means the end of the stream.
            while ((bufferBackCharRead = source.Read(bufferBackBuffer, 0, bufferBackBuffer.Length)) > 0)
            {
                memoryStream.Write(bufferBackBuffer, 0, bufferBackCharRead);
            }
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Returns the upgraded XML text. It returns an empty string if there is no upgrader, no
        /// matching Upgrade method, the call throws, or no serializer with a Deserialize(Stream)
        /// method is found.
        /// </summary>
        string Upgrade(Stream reportDefinitionOld, object upgrader)
        {
            if (upgrader != null)
            {
                // Looks for an Upgrade(Stream, Stream, bool) overload that may be public or not,
                // static or instance.
                MethodInfo upgradeMethodInfo = upgrader.GetType().GetMethod("Upgrade",
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic |
                    BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn, null,
                    new Type[3] { typeof(Stream), typeof(Stream), typeof(bool) }, new ParameterModifier[0]);
                if (upgradeMethodInfo != null)
                {
                    using (Stream streamCopy = CopyStream(reportDefinitionOld))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            try
                            {
                                // Exceptions thrown inside the reflected method arrive wrapped in
                                // TargetInvocationException and are caught by the bare catch
                                // below.
                                upgradeMethodInfo.Invoke(upgrader, new object[] { streamCopy, memoryStream, true });
                            }
                            catch
                            {
                                return string.Empty;
                            }

                            // The serializer and its Deserialize method are only looked up, not
                            // invoked; finding them decides whether the upgraded text is returned.
                            object rdlSerializer = GetRDLSerializer();
                            if (rdlSerializer != null)
                            {
                                MethodInfo serializeInfo = rdlSerializer.GetType()
                                   .GetMethod("Deserialize", new Type[1] { typeof(Stream) }, new ParameterModifier[0]);
                                if (serializeInfo != null)
                                {
                                    // The upgrader left the output stream positioned at its end,
                                    // so it is rewound before reading.
                                    memoryStream.Seek(0L, SeekOrigin.Begin);
                                    using (StreamReader streamReader = new StreamReader(memoryStream))
                                    {
                                        return streamReader.ReadToEnd();
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null when the assembly has no such type, which makes Upgrade return an empty
        /// string; this requires reportingCommonAssembly to be non-null.
        /// </summary>
        object Get2005Upgrader()
        {
            Type LatestUpgrader = reportingCommonAssembly.GetType("Microsoft.ReportingServices.RdlObjectModel2005.Upgrade.Upgrader");
            if (LatestUpgrader != null)
            {
                return reportingCommonAssembly.CreateInstance(LatestUpgrader.FullName);
            }
            return null;

        }

        object Get2008Upgrader()
        {
            Type LatestUpgrader = reportingCommonAssembly.GetType("Microsoft.ReportingServices.RdlObjectModel2008.Upgrade.Upgrader");
            if (LatestUpgrader != null)
            {
                return reportingCommonAssembly.CreateInstance(LatestUpgrader.FullName);
            }
            return null;

        }

        /// <summary>
        /// Like the upgrader getters, this expects a loaded assembly and returns null if the
        /// serializer type is absent.
        /// </summary>
        object GetRDLSerializer()
        {
            Type LatestRDLSerializer = reportingCommonAssembly.GetType("Microsoft.ReportingServices.RdlObjectModel.Serialization.RdlSerializer");
            if (LatestRDLSerializer != null)
            {
                return reportingCommonAssembly.CreateInstance(LatestRDLSerializer.FullName);
            }
            return null;

        }


    }




}
