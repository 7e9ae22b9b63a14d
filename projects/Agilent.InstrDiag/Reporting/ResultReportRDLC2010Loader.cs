using System.Globalization;
using System.Xml;
using Microsoft.Reporting.WinForms;

namespace Agilent.InstrDiag.Reporting
{
    /// <summary>
    /// Loads the templates of the result (.lrs) report into a local report: the tests report as
    /// the main report and the others as its sub-reports, all localized. The table chart is
    /// loaded once for each column count up to the largest table's ("ReportTableChartWith{n}Columns").
    /// </summary>
    public static class ResultReportRDLC2010Loader
    {
        private static readonly string[] SubReports = { "ReportSummary", "ReportLimits", "ReportNamedvalues", "ReportResults", "ReportSignals", "ReportSteps", "ReportTables", "ReportValues", "ReportLoglines" };

        public static void LocalizeAndAdoptReportTemplates(LocalReport localReport, int numberOfTableColumns)
        {
            localReport.ReportEmbeddedResource = null;
            ResultReportRDLC2010Manipulator.LoadReportDefinition(localReport, Template("ReportTests"));
            foreach (string name in SubReports)
            {
                ResultReportRDLC2010Manipulator.LoadSubreportDefinition(localReport, Template(name), name);
            }
            for (int columns = 1; columns <= numberOfTableColumns; columns++)
            {
                ResultReportRDLC2010Manipulator.LoadSubreportDefinition(localReport, Template("ReportTableChart"), string.Format(CultureInfo.InvariantCulture, "ReportTableChartWith{0}Columns", columns));
            }
        }

        private static XmlDocument Template(string name)
        {
            return ResultReportRDLC2010Manipulator.GetLocalizedReportTemplate(ReportResources.ResourceManager, ReportStrings.ResourceManager, name);
        }
    }
}
