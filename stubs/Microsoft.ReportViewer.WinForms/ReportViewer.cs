// Stand-in for the Microsoft Report Viewer control (Microsoft.Reporting.WinForms), which cannot be
// had here. It keeps what the program gives a report (definitions, parameters, data sources) and
// raises the sub-report event with them, but renders no report: the viewer shows the report's name
// and the renderer yields no pages. Only the members that the program calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode
    {
        Normal,
        PrintLayout,
    }

    public enum ZoomMode
    {
        Percent,
        FullPage,
        PageWidth,
    }

    public enum Severity
    {
        Warning,
        Error,
    }

    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public delegate void RenderingCompleteEventHandler(object sender, RenderingCompleteEventArgs e);

    public delegate void ZoomChangedEventHandler(object sender, ZoomChangeEventArgs e);

    public delegate void ReportPrintEventHandler(object sender, ReportPrintEventArgs e);

    public sealed class RenderingCompleteEventArgs : EventArgs
    {
        internal RenderingCompleteEventArgs(Warning[] warnings)
        {
            Warnings = warnings;
        }

        public Warning[] Warnings { get; private set; }
    }

    public sealed class ZoomChangeEventArgs : EventArgs
    {
        internal ZoomChangeEventArgs(ZoomMode zoomMode, int zoomPercent)
        {
            ZoomMode = zoomMode;
            ZoomPercent = zoomPercent;
        }

        public ZoomMode ZoomMode { get; private set; }

        public int ZoomPercent { get; private set; }
    }

    public sealed class ReportPrintEventArgs : System.ComponentModel.CancelEventArgs
    {
        internal ReportPrintEventArgs(PrinterSettings printerSettings)
        {
            PrinterSettings = printerSettings;
        }

        public PrinterSettings PrinterSettings { get; private set; }
    }

    /// <summary>A message of the renderer.</summary>
    public sealed class Warning
    {
        public string Code { get; internal set; }

        public string Message { get; internal set; }

        public Severity Severity { get; internal set; }
    }

    /// <summary>A named data set handed to a report.</summary>
    public sealed class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        public ReportDataSource this[string name]
        {
            get
            {
                foreach (ReportDataSource source in this)
                {
                    if (source.Name == name)
                        return source;
                }
                return null;
            }
        }
    }

    public sealed class ReportParameterCollection : Collection<ReportParameter>
    {
        public ReportParameterCollection(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
                Add(parameter);
        }

        /// <summary>The parameter of that name, or null.</summary>
        public ReportParameter this[string name]
        {
            get
            {
                foreach (ReportParameter parameter in this)
                {
                    if (parameter.Name == name)
                        return parameter;
                }
                return null;
            }
        }
    }

    /// <summary>A named report parameter with its values.</summary>
    public sealed class ReportParameter
    {
        public ReportParameter()
        {
            Values = new List<string>();
        }

        public ReportParameter(string name) : this()
        {
            Name = name;
        }

        public ReportParameter(string name, string value) : this(name)
        {
            Values.Add(value);
        }

        public ReportParameter(string name, string[] values) : this(name)
        {
            Values.AddRange(values);
        }

        public string Name { get; set; }

        public List<string> Values { get; private set; }

        public bool Visible { get; set; } = true;
    }

    /// <summary>A parameter as a sub-report receives it.</summary>
    public sealed class ReportParameterInfo
    {
        public string Name { get; private set; }

        public IList<string> Values { get; private set; }

        public static explicit operator ReportParameterInfo(ReportParameter parameter)
        {
            return new ReportParameterInfo { Name = parameter.Name, Values = parameter.Values.AsReadOnly() };
        }
    }

    /// <summary>Paper size and margins of a report.</summary>
    public sealed class ReportPageSettings
    {
        internal ReportPageSettings(PaperSize paperSize, Margins margins, bool isLandscape)
        {
            PaperSize = paperSize;
            Margins = margins;
            IsLandscape = isLandscape;
        }

        public PaperSize PaperSize { get; private set; }

        public Margins Margins { get; private set; }

        public bool IsLandscape { get; private set; }
    }

    public sealed class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs(string reportPath, IEnumerable<ReportParameter> parameters)
        {
            ReportPath = reportPath;
            Parameters = new ReportParameterCollection(parameters);
            DataSources = new ReportDataSourceCollection();
        }

        public string ReportPath { get; private set; }

        public ReportParameterCollection Parameters { get; private set; }

        public ReportDataSourceCollection DataSources { get; private set; }
    }

    /// <summary>
    /// A report processed locally: its definition, sub-report definitions, parameters and data.
    /// </summary>
    public sealed class LocalReport
    {
        private readonly Dictionary<string, string> subreports = new Dictionary<string, string>();
        private readonly Dictionary<string, ReportParameter> parameters = new Dictionary<string, ReportParameter>();

        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        public string DisplayName { get; set; }

        public string ReportPath { get; set; }

        public string ReportEmbeddedResource { get; set; }

        public bool EnableExternalImages { get; set; }

        public ReportDataSourceCollection DataSources { get; private set; }

        /// <summary>The main report definition (RDLC XML) last loaded.</summary>
        internal string ReportDefinition { get; private set; }

        public event SubreportProcessingEventHandler SubreportProcessing;

        public void LoadReportDefinition(TextReader report)
        {
            ReportDefinition = report.ReadToEnd();
        }

        public void LoadReportDefinition(Stream report)
        {
            LoadReportDefinition(new StreamReader(report));
        }

        public void LoadSubreportDefinition(string reportName, TextReader report)
        {
            subreports[reportName] = report.ReadToEnd();
        }

        public void LoadSubreportDefinition(string reportName, Stream report)
        {
            LoadSubreportDefinition(reportName, new StreamReader(report));
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
                this.parameters[parameter.Name] = parameter;
        }

        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        /// <summary>
        /// Always gives a portrait A4 page (827 by 1169 hundredths of an inch) with the margins of
        /// a new PageSettings, whatever the loaded definition says; the library's LocalReport takes
        /// paper size, margins and orientation from the report definition.
        /// </summary>
        public ReportPageSettings GetDefaultPageSettings()
        {
            PageSettings settings = new PageSettings();
            return new ReportPageSettings(new PaperSize("A4", 827, 1169), settings.Margins, false);
        }

        /// <summary>
        /// Asks the program for the data of every loaded sub-report and renders no pages.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            // Only raises SubreportProcessing once for each loaded sub-report definition, each
            // time with all parameters set on the main report, and ignores the format, device info
            // and createStream; the library's renderer processes the report and writes its output
            // in the requested format through the callback.
            foreach (string name in new List<string>(subreports.Keys))
                SubreportProcessing?.Invoke(this, new SubreportProcessingEventArgs(name, new List<ReportParameter>(parameters.Values)));
            warnings = new Warning[0];
        }

        /// <summary>
        /// Returns an empty array for any format, unlike the library's method, which returns the
        /// report rendered in that format.
        /// </summary>
        public byte[] Render(string format)
        {
            Warning[] warnings;
            Render(format, null, (n, e, enc, m, s) => new MemoryStream(), out warnings);
            return new byte[0];
        }

        internal void Refresh()
        {
            Warning[] warnings;
            Render("Image", null, null, out warnings);
        }
    }

    /// <summary>
    /// The viewer control: a tool strip and a page that names the report.
    /// </summary>
    public class ReportViewer : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly Label page = new Label();
        private PageSettings pageSettings = new PageSettings();

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            LocalReport.SubreportProcessing += (s, e) => SubreportProcessing?.Invoke(s, e);
            page.Dock = DockStyle.Fill;
            page.BackColor = Color.White;
            page.TextAlign = ContentAlignment.MiddleCenter;
            toolStrip.Dock = DockStyle.Top;
            Controls.Add(page);
            Controls.Add(toolStrip);
        }

        public LocalReport LocalReport { get; private set; }

        public DisplayMode DisplayMode { get; set; }

        public ZoomMode ZoomMode { get; set; }

        public int ZoomPercent { get; set; } = 100;

        public PrinterSettings PrinterSettings { get; set; } = new PrinterSettings();

        public bool ShowExportButton { get; set; } = true;

        public bool ShowPrintButton { get; set; } = true;

        public bool ShowFindControls { get; set; } = true;

        public bool ShowParameterPrompts { get; set; } = true;

        public bool ShowRefreshButton { get; set; } = true;

        public bool ShowStopButton { get; set; } = true;

        public event EventHandler PageSettingsChanged;

        public bool ShowToolBar
        {
            get { return toolStrip.Visible; }
            set { toolStrip.Visible = value; }
        }

        public event SubreportProcessingEventHandler SubreportProcessing;

        public event System.ComponentModel.CancelEventHandler ReportRefresh;

        public event System.ComponentModel.CancelEventHandler RenderingBegin;

        public event RenderingCompleteEventHandler RenderingComplete;

        public event ZoomChangedEventHandler ZoomChange;

        public event System.ComponentModel.CancelEventHandler ViewButtonClick;

        public event ReportPrintEventHandler PrintingBegin;

        /// <summary>
        /// Only records the mode; the library's control also redraws the report in the chosen
        /// layout.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
        }

        public void RefreshReport()
        {
            System.ComponentModel.CancelEventArgs refresh = new System.ComponentModel.CancelEventArgs();
            ReportRefresh?.Invoke(this, refresh);
            System.ComponentModel.CancelEventArgs begin = new System.ComponentModel.CancelEventArgs();
            RenderingBegin?.Invoke(this, begin);
            if (refresh.Cancel || begin.Cancel)
                return;
            // Runs synchronously and only puts DisplayName on the page, and RenderingComplete
            // always carries no warnings; the library's control processes and draws the report in
            // the background before it raises that event.
            LocalReport.Refresh();
            page.Text = LocalReport.DisplayName;
            RenderingComplete?.Invoke(this, new RenderingCompleteEventArgs(new Warning[0]));
        }

        /// <summary>
        /// Does nothing in this stub, where no rendering runs in the background; the library's
        /// control stops a rendering in progress.
        /// </summary>
        public void CancelRendering(int millisecondsTimeout)
        {
        }

        public void Reset()
        {
            LocalReport = new LocalReport();
            LocalReport.SubreportProcessing += (s, e) => SubreportProcessing?.Invoke(s, e);
            page.Text = string.Empty;
        }

        public PageSettings GetPageSettings()
        {
            return pageSettings;
        }

        public void SetPageSettings(PageSettings pageSettings)
        {
            this.pageSettings = pageSettings;
            PageSettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
