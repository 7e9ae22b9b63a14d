using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Lab report.
    /// </summary>
    public interface ILabReport
    {
        /// <summary>
        /// Name of the report.
        /// </summary>
        string ReportName { get; }
        /// <summary>
        /// Localized user visible name of the report.
        /// </summary>
        string ReportUserName { get; }

        /// <summary>
        /// Report parameter controls.
        /// </summary>
        List<LabReportParameter> ReportParameters { get; }

        /// <summary>
        /// Custom report configuration UI.
        /// </summary>
        Control ReportConfigurationUI { get; }

        /// <summary>
        /// Subreport processing callback.
        /// </summary>
        /// <param name="sender">Calling object.</param>
        /// <param name="e">Event data.</param>
        void OnSubreportProcessing(object sender, AddonReportProcessingEventArgs e);

        /// <summary>
        /// Loads report definition as XML stream.
        /// </summary>
        /// <param name="reportName">Report name.</param>
        /// <returns>Report definition stream.</returns>
        Stream GetReportDefinition(string reportName);
    }
}
