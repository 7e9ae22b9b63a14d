/*
 * Holds the choices for a trace export and turns them into one zip file. ExportTraceConfiguration
 * loads its defaults from stored user settings and application settings, builds the report list of
 * the selected system and its instruments on first use, and filters that list through per-report
 * switches. SetUserSettings writes the choices back. ExportTraceController renders the combined
 * status report into PDF bytes and a DataSet, and CreateZipFile then starts a background thread
 * that writes the contact text, report, system information, logs, trace, device, result and extra
 * files into the target zip. Progress and outcome reach the caller only through the callback,
 * which the worker thread calls for file creation and for the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Reporting;
using Ionic.Zip;
using Microsoft.Reporting.WinForms;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// What the export trace wizard puts into its zip file: the system, the parts to export, the
    /// contact, the target file and a reference that names the export. The choices are kept in
    /// the user settings ("Export.Trace") between runs.
    /// </summary>
    public class ExportTraceConfiguration
    {
        /// <summary>
        /// Every Get in the constructor passes its own default, which applies when nothing was
        /// stored under that key.
        /// </summary>
        private readonly IUserSettings settings = UserSettings.GetInstance("Export.Trace");
        /// <summary>
        /// Only reports switched through SetActive have an entry; a report missing from the map
        /// counts as active. Keys are report instances, so a switch applies to that object only.
        /// </summary>
        private readonly Dictionary<ILabReport, bool> activeReports = new Dictionary<ILabReport, bool>();
        /// <summary>
        /// Cache of the report list; null means the SystemReportProviders getter builds it again on
        /// the next read.
        /// </summary>
        private List<ILabReport> systemReportProviders;
        private ILabSystem selectedSystem;

        public ExportTraceConfiguration()
        {
            DateTime now = DateTime.Now;
            // The reference is the machine name, a hyphen and the local time as yyyyMMdd-HHmmss.
            // The invariant culture keeps the digits independent of the user's locale, and the
            // same text goes into TargetFileName below.
            Reference = string.Format(CultureInfo.InvariantCulture, "{0}-{1:yyyyMMdd-HHmmss}", Environment.MachineName, now);
            selectedSystem = AppController.Instance.Data.GetSelectedSystem();
            IsExportSystemReport = settings.Get("IsExportSystemReport", true);
            IsExportResultFiles = settings.Get("IsExportResultFiles", true);
            IsExportDeviceFiles = settings.Get("IsExportDeviceFiles", true);
            IsExportSystemInformation = settings.Get("IsExportSystemInformation", true);
            IsExportLabAdvisorLogsAndDumps = settings.Get("IsExportLabAdvisorLogsAndDumps", true);
            IsExportLicopTrace = settings.Get("IsExportLicopTrace", true);
            // The target directory defaults to the desktop; the file name is never stored, so each
            // run gets a new one from its own reference.
            TargetDirectory = settings.Get("TargetDirectory", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            TargetFileName = "LabAdvisorTrace_" + Reference + ".zip";
            OtherFiles = new List<string>();
            // Every value of the InformationType enum starts out selected.
            SystemInformationTypes = new List<SystemInformationReader.InformationType>((SystemInformationReader.InformationType[])Enum.GetValues(typeof(SystemInformationReader.InformationType)));
            // Stored contact data comes first; otherwise the application settings supply it, with
            // null turned into an empty string.
            ContactName = settings.Get("ContactName", AppSet.Settings.StatusReportUserName ?? string.Empty);
            ContactCompany = settings.Get("ContactCompany", AppSet.Settings.CustomerCompanyName ?? string.Empty);
            ContactPhone = settings.Get("ContactPhone", AppSet.Settings.StatusReportTelephoneNumber ?? string.Empty);
            ContactEmail = settings.Get("ContactEmail", AppSet.Settings.StatusReportEMailAdress ?? string.Empty);
            // The comment always starts empty, and SetUserSettings does not store it.
            ContactComment = string.Empty;
        }

        public string Reference { get; private set; }

        /// <summary>
        /// CreateSystemReport passes this text as the status report's Reference parameter and to
        /// the SystemReport.
        /// </summary>
        public string ReferenceFormatted
        {
            get { return string.Format(CultureInfo.CurrentCulture, "Lab Advisor trace {0}", Reference); }
        }

        public string ReferenceFormattedInvariant
        {
            get { return string.Format(CultureInfo.InvariantCulture, "Lab Advisor trace {0}", Reference); }
        }

        /// <summary>
        /// The system whose device, result and trace files and report are exported; a change
        /// makes the report providers anew.
        /// </summary>
        public ILabSystem SelectedSystem
        {
            get { return selectedSystem; }
            set
            {
                selectedSystem = value;
                systemReportProviders = null;
            }
        }

        public bool IsExportSystemReport { get; set; }

        public bool IsExportResultFiles { get; set; }

        public bool IsExportDeviceFiles { get; set; }

        public bool IsExportSystemInformation { get; set; }

        public bool IsExportLabAdvisorLogsAndDumps { get; set; }

        public bool IsExportLicopTrace { get; set; }

        public string TargetDirectory { get; set; }

        public string TargetFileName { get; set; }

        public string TargetFileNamePath
        {
            // Null parts become empty strings, because Path.Combine throws on null; WriteZip
            // creates the directory part before it saves.
            get { return Path.Combine(TargetDirectory ?? string.Empty, TargetFileName ?? string.Empty); }
        }

        /// <summary>
        /// Further files the user added.
        /// </summary>
        public List<string> OtherFiles { get; private set; }

        /// <summary>
        /// The sections of the system information file.
        /// </summary>
        public List<SystemInformationReader.InformationType> SystemInformationTypes { get; private set; }

        public string ContactName { get; set; }

        public string ContactCompany { get; set; }

        public string ContactPhone { get; set; }

        public string ContactEmail { get; set; }

        public string ContactComment { get; set; }

        /// <summary>
        /// The reports of the export: the system report and those of the selected system's
        /// instrument add-ons.
        /// </summary>
        public List<ILabReport> SystemReportProviders
        {
            get
            {
                if (systemReportProviders == null)
                {
                    // The system report always comes first, even with no system selected, in which
                    // case its LabSystem is null.
                    systemReportProviders = new List<ILabReport> { new SystemReport { LabSystem = SelectedSystem } };
                    // Without a selected system the loop runs over an empty array, and the list
                    // holds the system report alone.
                    foreach (ILabInstrument instrument in SelectedSystem == null ? new ILabInstrument[0] : SelectedSystem.SysInstruments.ToArray())
                    {
                        // Only instruments whose control implements ILabReportProvider and returns
                        // a non-null Reports list add entries, in the order the provider gives
                        // them.
                        ILabReportProvider provider = instrument.Control as ILabReportProvider;
                        if (provider != null && provider.Reports != null)
                        {
                            foreach (ILabReport report in provider.Reports)
                            {
                                // Reports that know about systems are pointed at the selected
                                // system before they are handed out.
                                if (report is ILabReportSystemAware)
                                {
                                    ((ILabReportSystemAware)report).LabSystem = SelectedSystem;
                                }
                                systemReportProviders.Add(report);
                            }
                        }
                    }
                }
                return systemReportProviders;
            }
        }

        /// <summary>
        /// The reports that go into the export: all but those switched off.
        /// </summary>
        public IEnumerable<ILabReport> ActiveSystemReports
        {
            // The filter runs again on each enumeration, so a later SetActive changes the result.
            // Example: with reports r1, r2 and r3 and SetActive(r2, false), r1 and r3 remain.
            get { return SystemReportProviders.Where(r => !activeReports.ContainsKey(r) || activeReports[r]); }
        }

        public void SetActive(ILabReport report, bool active)
        {
            activeReports[report] = active;
        }

        public SystemReport FindSystemReport()
        {
            // Searches every provider, active or not, and returns null when the list holds no
            // SystemReport; CreateSystemReport checks for that.
            return SystemReportProviders.OfType<SystemReport>().FirstOrDefault();
        }

        /// <summary>
        /// Keeps the choices for the next export.
        /// </summary>
        public void SetUserSettings()
        {
            // When the store cannot be written, nothing is saved and no error is raised.
            if (!settings.CanWrite)
            {
                return;
            }
            settings.Set("IsExportSystemReport", IsExportSystemReport);
            settings.Set("IsExportResultFiles", IsExportResultFiles);
            settings.Set("IsExportDeviceFiles", IsExportDeviceFiles);
            settings.Set("IsExportSystemInformation", IsExportSystemInformation);
            settings.Set("IsExportLabAdvisorLogsAndDumps", IsExportLabAdvisorLogsAndDumps);
            settings.Set("IsExportLicopTrace", IsExportLicopTrace);
            // Nulls are saved as empty strings. TargetFileName, OtherFiles, the information types
            // and the comment are not saved.
            settings.Set("TargetDirectory", TargetDirectory ?? string.Empty);
            settings.Set("ContactName", ContactName ?? string.Empty);
            settings.Set("ContactCompany", ContactCompany ?? string.Empty);
            settings.Set("ContactPhone", ContactPhone ?? string.Empty);
            settings.Set("ContactEmail", ContactEmail ?? string.Empty);
        }
    }

    /// <summary>
    /// Writes the export trace zip file of a configuration: the system report, the system
    /// information, the program's logs and dumps, the instruments' trace files, the device and
    /// result files of the system, the contact and the user's other files. The zip is written on
    /// a worker thread; the callback hears of the preparation, the file creation and the end.
    /// </summary>
    public class ExportTraceController
    {
        public enum CreateZipProgressState
        {
            Idle,
            Preparation,
            FileCreation
        }

        public class CreateZipProgressEventArgs : EventArgs
        {
            public CreateZipProgressEventArgs(CreateZipProgressState state, bool isSucceeded, string message)
            {
                State = state;
                IsSucceeeded = isSucceeded;
                Message = message;
            }

            public CreateZipProgressState State { get; private set; }

            /// <summary>
            /// True only on the final Idle event of a zip that was saved; the Preparation and
            /// FileCreation events always carry false.
            /// </summary>
            public bool IsSucceeeded { get; private set; }

            /// <summary>
            /// Why the export failed, or what went wrong in an export that succeeded.
            /// </summary>
            public string Message { get; private set; }
        }

        private readonly ExportTraceConfiguration configuration;
        /// <summary>
        /// Set by GetReportViewer; CreateSystemReport gives it the status report only if it exists.
        /// </summary>
        private LabReportViewer viewer;
        /// <summary>
        /// Also serves as the sign that a report was built: CreateZipFile builds again while it is
        /// null, WriteZip adds the report only when it is set, and a failed build sets it back to
        /// null.
        /// </summary>
        private DataSet systemReportData;
        /// <summary>
        /// PDF bytes of the last rendered status report.
        /// </summary>
        private byte[] systemReportDocument;

        public ExportTraceController(ExportTraceConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// A viewer for the report preview, or null if none can be made.
        /// </summary>
        public LabReportViewer GetReportViewer()
        {
            // Each call replaces the stored viewer, so CreateSystemReport updates only the latest
            // one; a construction error is logged rather than thrown.
            try
            {
                viewer = new LabReportViewer { Dock = System.Windows.Forms.DockStyle.Fill };
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "UI", "The report viewer could not be created", ex);
                viewer = null;
            }
            return viewer;
        }

        /// <summary>
        /// Builds the system report from the active reports: each one is a sub-report of the
        /// status report, and its data is gathered as the renderer asks for it. The viewer shows it.
        /// </summary>
        public bool CreateSystemReport(out string message)
        {
            // On failure the method returns false with the exception text in message; on success
            // systemReportDocument holds the PDF and systemReportData the tables gathered while
            // rendering.
            message = string.Empty;
            try
            {
                // ToList fixes the active set once, so the definition, the parameters and the
                // sub-report lookups all use the same reports in the same order.
                List<ILabReport> reports = configuration.ActiveSystemReports.ToList();
                SystemReport systemReport = configuration.FindSystemReport();
                if (systemReport != null)
                {
                    systemReport.LabSystem = configuration.SelectedSystem;
                    systemReport.Reference = configuration.ReferenceFormatted;
                }
                // The SubReports parameter lists the names of the active reports in order.
                LabReport statusReport = new LabReport("StatusReport", Strings.SystemReportDefaultTitle, new List<LabReportParameter>
                {
                    new LabReportParameter("Reference", configuration.ReferenceFormatted),
                    new LabReportParameter("SubReports", reports.Select(r => r.ReportName).ToArray())
                });
                // The definition is generated when requested, from the template plus one Subreport
                // element for each active report.
                statusReport.ReportDefinitionRequired += (s, e) => e.ReportDefinition = StatusReportDefinition(reports);
                DataSet data = new DataSet("StatusReport");
                statusReport.SubreportProcessing += (s, e) =>
                {
                    // A request goes to the report named by its path, or else to the first report
                    // that can supply a definition for that path; a path that matches neither is
                    // ignored.
                    ILabReport report = reports.Find(r => r.ReportName == e.ReportPath) ?? reports.Find(r => r.GetReportDefinition(e.ReportPath) != null);
                    report?.OnSubreportProcessing(s, e);
                };

                // The PDF is rendered separately by a LocalReport built from the same status
                // report.
                LocalReport localReport = new LocalReport();
                // Parsing and passing on the root element's OuterXml drops anything before the
                // root element, such as the XML declaration.
                using (XmlReader reader = XmlReader.Create(statusReport.GetReportDefinition(statusReport.ReportName)))
                {
                    XmlDocument definition = new XmlDocument();
                    definition.Load(reader);
                    localReport.LoadReportDefinition(new StringReader(definition.DocumentElement.OuterXml));
                }
                localReport.DisplayName = statusReport.ReportUserName;
                List<ReportParameter> parameters = new List<ReportParameter>();
                foreach (ILabReport report in reports)
                {
                    // Each active report supplies its sub-report definition under its own name,
                    // matching the ReportName elements that StatusReportDefinition writes.
                    localReport.LoadSubreportDefinition(report.ReportName, report.GetReportDefinition(report.ReportName));
                    parameters.AddRange(report.ReportParameters.Select(p => new ReportParameter(p.Name, p.Values.ToArray())));
                }
                // The status report's parameters follow those of the sub-reports, and all of them
                // go in one SetParameters call.
                parameters.AddRange(statusReport.ReportParameters.Select(p => new ReportParameter(p.Name, p.Values.ToArray())));
                localReport.SetParameters(parameters);
                // During rendering, each sub-report request is turned into the lab report event
                // form: its parameters become a map keyed by name, where a later duplicate name
                // wins, and the status report's handler above fills the data sources.
                localReport.SubreportProcessing += (s, e) =>
                {
                    Dictionary<string, LabReportParameter> values = new Dictionary<string, LabReportParameter>();
                    foreach (ReportParameter p in e.Parameters)
                    {
                        values[p.Name] = new LabReportParameter(p.Name, p.Values.ToArray());
                    }
                    statusReport.OnSubreportProcessing(s, new AddonReportProcessingEventArgs(e.ReportPath, e.DataSources, values));
                    // Each filled table is copied once into data under its data source name; later
                    // requests with the same name are skipped, so a sub-report rendered several
                    // times adds only its first table.
                    foreach (ReportDataSource source in e.DataSources)
                    {
                        DataTable table = source.Value as DataTable;
                        if (table != null && !data.Tables.Contains(source.Name))
                        {
                            DataTable copy = table.Copy();
                            copy.TableName = source.Name;
                            data.Tables.Add(copy);
                        }
                    }
                };
                Warning[] warnings;
                MemoryStream document = new MemoryStream();
                // The renderer gets the same MemoryStream for every stream it asks for, so the
                // buffer holds all of the PDF output.
                localReport.Render("PDF", null, (name, extension, encoding, mimeType, willSeek) => document, out warnings);
                systemReportDocument = document.ToArray();
                systemReportData = data;

                // The preview shows the LabReport itself, not the rendered PDF bytes.
                if (viewer != null)
                {
                    viewer.LabReport = statusReport;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Clearing the data below makes the next CreateZipFile build the report again.
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "UI", "The system report could not be created", ex);
                message = ex.Message;
                systemReportData = null;
                return false;
            }
        }

        /// <summary>
        /// The status report: a title, the reference and the active reports one after the other.
        /// </summary>
        private static Stream StatusReportDefinition(List<ILabReport> reports)
        {
            // The template is read from a resource embedded in this assembly.
            using (Stream template = typeof(ExportTraceController).Assembly.GetManifestResourceStream("Agilent.InstrDiag.View.Screens.SystemReport.StatusReport.rdlc"))
            {
                XmlDocument definition = new XmlDocument();
                definition.Load(template);
                XmlNamespaceManager ns = new XmlNamespaceManager(definition.NameTable);
                // The prefix r is bound to the template's default namespace so the XPath finds its
                // elements; new elements are created in that same namespace.
                ns.AddNamespace("r", definition.DocumentElement.NamespaceURI);
                XmlNode items = definition.SelectSingleNode("//r:Body/r:ReportItems", ns);
                // Sub-reports stack down the body, each 1 cm high and 18 cm wide: the first at
                // 1cm, each next one 1.2 cm lower. The invariant culture writes the decimal point
                // as a dot.
                double top = 1.0;
                foreach (ILabReport report in reports)
                {
                    XmlElement subreport = definition.CreateElement("Subreport", definition.DocumentElement.NamespaceURI);
                    subreport.SetAttribute("Name", report.ReportName);
                    foreach (string[] child in new[] { new[] { "ReportName", report.ReportName }, new[] { "Top", top.ToString(CultureInfo.InvariantCulture) + "cm" }, new[] { "Height", "1cm" }, new[] { "Width", "18cm" } })
                    {
                        XmlElement element = definition.CreateElement(child[0], definition.DocumentElement.NamespaceURI);
                        element.InnerText = child[1];
                        subreport.AppendChild(element);
                    }
                    items.AppendChild(subreport);
                    top += 1.2;
                }
                // The stream is rewound so the reader starts at the beginning; the caller owns it.
                MemoryStream stream = new MemoryStream();
                definition.Save(stream);
                stream.Position = 0;
                return stream;
            }
        }

        /// <summary>
        /// Starts writing the zip file; false if it cannot start. With createSystemReport the
        /// system report is built first (when it is exported).
        /// </summary>
        public bool CreateZipFile(bool createSystemReport, Action<CreateZipProgressEventArgs> callback)
        {
            // A null callback becomes an empty action, so the calls below need no null checks.
            callback = callback ?? (a => { });
            callback(new CreateZipProgressEventArgs(CreateZipProgressState.Preparation, false, string.Empty));
            string message = string.Empty;
            // The report is built again on request, or when no earlier build left its data;
            // otherwise the data from the preview build is reused. A failed build is reported as
            // Idle with its message, and no thread starts.
            if (configuration.IsExportSystemReport && (createSystemReport || systemReportData == null))
            {
                if (!CreateSystemReport(out message))
                {
                    callback(new CreateZipProgressEventArgs(CreateZipProgressState.Idle, false, message));
                    return false;
                }
            }
            // The contact text is built on the calling thread before the worker starts, from the
            // configuration values at that moment.
            string contact = ContactText();
            // A background thread does not keep the process alive, so exiting can cut an export
            // short. The method returns true once the thread has started, before the zip exists.
            Thread worker = new Thread(() => WriteZip(callback, contact)) { IsBackground = true, Name = "ExportTrace" };
            worker.Start();
            return true;
        }

        /// <summary>
        /// Writes one "Label: value" line per field in a fixed order; a null value leaves just the
        /// label.
        /// </summary>
        private string ContactText()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("Reference: " + configuration.Reference);
            text.AppendLine("Name: " + configuration.ContactName);
            text.AppendLine("Company: " + configuration.ContactCompany);
            text.AppendLine("Phone: " + configuration.ContactPhone);
            text.AppendLine("E-mail: " + configuration.ContactEmail);
            text.AppendLine("Comment: " + configuration.ContactComment);
            return text.ToString();
        }

        /// <summary>
        /// Runs on the worker thread. Optional steps that fail, and missing files, are collected in
        /// problems and reported in the success message; any other exception ends the export and is
        /// reported as a failure. The temp folder is deleted in every case.
        /// </summary>
        private void WriteZip(Action<CreateZipProgressEventArgs> callback, string contact)
        {
            List<string> problems = new List<string>();
            // A folder named by a new GUID keeps the temporary files of separate exports apart.
            string temp = Path.Combine(Path.GetTempPath(), "ExportTrace_" + Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(temp);
                callback(new CreateZipProgressEventArgs(CreateZipProgressState.FileCreation, false, string.Empty));
                using (ZipFile zip = new ZipFile())
                {
                    // Lets the zip library store entry names as Unicode where they need it.
                    zip.UseUnicodeAsNecessary = true;
                    zip.AddEntry("ContactInformation.txt", contact, Encoding.UTF8);
                    ILabSystem system = configuration.SelectedSystem;
                    // The report goes in only after a successful build; the PDF entry is left out
                    // if no bytes were rendered, while the data set is always written with its
                    // schema.
                    if (configuration.IsExportSystemReport && systemReportData != null)
                    {
                        if (systemReportDocument != null && systemReportDocument.Length > 0)
                        {
                            zip.AddEntry("SystemReport.pdf", systemReportDocument);
                        }
                        StringWriter xml = new StringWriter();
                        systemReportData.WriteXml(xml, XmlWriteMode.WriteSchema);
                        zip.AddEntry("SystemReport.xml", xml.ToString(), Encoding.UTF8);
                    }
                    if (configuration.IsExportSystemInformation)
                    {
                        zip.AddEntry("SystemInformation.txt", SystemInformationReader.Read(configuration.SystemInformationTypes), Encoding.UTF8);
                    }
                    if (configuration.IsExportLabAdvisorLogsAndDumps)
                    {
                        // Logs are first exported into a zip inside the temp folder; if that
                        // export fails or writes no file, the entry is left out and any exception
                        // text goes into problems.
                        string traceZip = Path.Combine(temp, "LabAdvisorLogs.zip");
                        Run(problems, () => FileController.Instance.ExportTraceData(traceZip));
                        if (File.Exists(traceZip))
                        {
                            zip.AddFile(traceZip, string.Empty);
                        }
                    }
                    if (configuration.IsExportLicopTrace && system != null)
                    {
                        foreach (ILabInstrument instrument in system.SysInstruments)
                        {
                            ITraceFileProvider provider = instrument.Control as ITraceFileProvider;
                            // Only instruments with at least one active trace configuration get a
                            // folder, stored as Trace/ plus the instrument name with invalid file
                            // name characters replaced; the folder is added even if the provider
                            // failed.
                            if (provider != null && provider.TraceFileConfigurations.Any(c => c.IsActive))
                            {
                                string folder = Path.Combine(temp, "Trace", Safe(instrument.InstrName));
                                Directory.CreateDirectory(folder);
                                Run(problems, () => provider.DoProvideTraceFiles(folder));
                                zip.AddDirectory(folder, Path.Combine("Trace", Safe(instrument.InstrName)));
                            }
                        }
                    }
                    if (system != null && (configuration.IsExportDeviceFiles || configuration.IsExportResultFiles))
                    {
                        foreach (ILabInstrument instrument in system.SysInstruments)
                        {
                            foreach (ILabDevice device in instrument.InstrDevList)
                            {
                                // Device files are found in the instrument's DataPath by a name
                                // prefix from DeviceHelper; an instrument whose data folder is not
                                // set or does not exist adds none.
                                if (configuration.IsExportDeviceFiles && !string.IsNullOrEmpty(((Data.InstrumentType)instrument).DataPath) && Directory.Exists(((Data.InstrumentType)instrument).DataPath))
                                {
                                    foreach (string file in Directory.GetFiles(((Data.InstrumentType)instrument).DataPath, DeviceHelper.GetDevFileName(device.Type, device.Serial) + "*"))
                                    {
                                        AddFile(zip, problems, file, Path.Combine("Devices", Safe(instrument.InstrName)));
                                    }
                                }
                                if (configuration.IsExportResultFiles)
                                {
                                    foreach (ILogResult result in device.Results.Where(r => !string.IsNullOrEmpty(r.FilePath)))
                                    {
                                        // Relative result paths are resolved against the LrsPath
                                        // setting.
                                        string file = Path.IsPathRooted(result.FilePath) ? result.FilePath : Path.Combine(AppSet.Settings.LrsPath, result.FilePath);
                                        // Results of all instruments share one Results folder, and
                                        // AddFile keeps only the first of two files with the same
                                        // name.
                                        AddFile(zip, problems, file, "Results");
                                    }
                                }
                            }
                        }
                    }
                    foreach (string file in configuration.OtherFiles)
                    {
                        AddFile(zip, problems, file, "OtherFiles");
                    }
                    // The target directory is created first, in case it does not exist yet.
                    Directory.CreateDirectory(Path.GetDirectoryName(configuration.TargetFileNamePath));
                    zip.Save(configuration.TargetFileNamePath);
                }
                // Success carries the problems joined one per line, or an empty message when there
                // were none.
                callback(new CreateZipProgressEventArgs(CreateZipProgressState.Idle, true, string.Join(Environment.NewLine, problems)));
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "UI", "The export trace file could not be written", ex);
                callback(new CreateZipProgressEventArgs(CreateZipProgressState.Idle, false, ex.Message));
            }
            finally
            {
                try
                {
                    // An IOException while deleting the temp folder is ignored, because the
                    // callback has already reported the outcome.
                    Directory.Delete(temp, true);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// A missing file is recorded by its path in problems and skipped. Example: a path ending
        /// in a.log with folder Results gives the entry Results/a.log, and a second a.log from
        /// another path is then skipped.
        /// </summary>
        private static void AddFile(ZipFile zip, List<string> problems, string file, string folder)
        {
            if (!File.Exists(file))
            {
                problems.Add(file);
                return;
            }
            // The entry name uses forward slashes so the ContainsEntry lookup compares it in the
            // zip's own form.
            string entry = Path.Combine(folder, Path.GetFileName(file)).Replace('\\', '/');
            if (!zip.ContainsEntry(entry))
            {
                zip.AddFile(file, folder);
            }
        }

        /// <summary>
        /// Runs one optional step and turns any exception into a problems line holding its message,
        /// so one failing step does not end the export.
        /// </summary>
        private static void Run(List<string> problems, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                problems.Add(ex.Message);
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in file names with '_'; for example "A/B"
        /// becomes "A_B".
        /// </summary>
        private static string Safe(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }
    }
}
