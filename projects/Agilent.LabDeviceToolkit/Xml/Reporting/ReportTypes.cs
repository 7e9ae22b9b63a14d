using System;
using System.Xml;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// The buttons a result report viewer shows. Default shows the viewer's own print, export and
    /// search buttons; ShowAll shows every button.
    /// </summary>
    [Flags]
    public enum ReportViewerOptions
    {
        PrintButton = 0x01,
        ExportButton = 0x02,
        SearchButton = 0x04,
        ShowCommentButton = 0x08,
        ShowExportToExcelButton = 0x10,
        ShowReportOptionsButton = 0x20,
        Default = PrintButton | ExportButton | SearchButton,
        ShowAll = Default | ShowCommentButton | ShowExportToExcelButton | ShowReportOptionsButton,
    }

    /// <summary>
    /// The sections of a result report; one bit each, so that the active sections combine in one
    /// number (Settings.ReportingActiveSections).
    /// </summary>
    public enum ReportSection
    {
        None = 0,
        Summary = 0x01,
        Default = 0x02,
        ResultComment = 0x04,
        NamedValues = 0x08,
        Limits = 0x10,
        Signals = 0x20,
        Steps = 0x40,
        Values = 0x80,
        Tables = 0x100,
        LogLines = 0x200,
        Signature = 0x400,
        ShowModuleInformation = 0x800,
    }

    /// <summary>
    /// The three states of a report option radio group.
    /// </summary>
    public enum ReportOptionsRadiogroupCheckState
    {
        Left,
        Middle,
        Right
    }

    /// <summary>
    /// The kind of a report limit; Unknown until the limit is copied from a LIMITRANGE,
    /// LIMITRELATIVE or LIMITVALUE.
    /// </summary>
    internal enum LimitType
    {
        Unknown,
        Range,
        Relative,
        Value,
    }

    /// <summary>
    /// Changes a report template before it is loaded.
    /// </summary>
    public interface ITemplatePreprocesor
    {
        /// <summary>
        /// Apply a change to the report template
        /// </summary>
        /// <param name="reportResourceName">name of the template resource</param>
        /// <param name="reportDocument">xml document of the applicable template</param>
        void Apply(string reportResourceName, XmlDocument reportDocument);
    }
}
