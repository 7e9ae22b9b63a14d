using System;
using System.Collections.Generic;
using Agilent.InstrDiag.Common;
using System.Windows.Forms;
using System.IO;


namespace Agilent.InstrDiag.Reporting
{
    /// <summary>
    /// A report added to the Lab.
    /// </summary>
    class LabReport : ILabReport
    {
        /// <summary>
        /// Passed to ReportDefinitionRequired handlers, which supply the definition stream by
        /// setting ReportDefinition.
        /// </summary>
        public class ReportDefinitionRequiredEventArgs : EventArgs
        {
            private string reportName;
            private Stream reportDefinition;

            public ReportDefinitionRequiredEventArgs(string reportName)
            {
                this.reportName     = reportName;
                // Stays null unless a handler sets it, and null means no definition is available.
                this.reportDefinition = null;
            }

            public string ReportName
            {
                get { return this.reportName; }
            }

            public Stream ReportDefinition
            {
                get { return this.reportDefinition; }
                set { this.reportDefinition = value; }
            }
            
        }

        /// <summary>
        /// Raised by GetReportDefinition to obtain the definition stream for this report.
        /// </summary>
        public event EventHandler<ReportDefinitionRequiredEventArgs> ReportDefinitionRequired;

        /// <summary>
        /// Raised by OnSubreportProcessing so listeners can supply sub-report data.
        /// </summary>
        public event EventHandler<AddonReportProcessingEventArgs> SubreportProcessing;
        
        private string reportName;
        private string reportUserName;
        private List<LabReportParameter> reportParameters;
        private Control reportConfigurationUI;

        /// <summary>
        /// Create a new LabReport instance.
        /// </summary>
        /// <param name="reportName">Name of the report.</param>
        /// <param name="reportUserName">Report user name.</param>
        /// <param name="reportParameters">Report parameters</param>
        /// <param name="reportConfigurationUI">Report configuration UI</param>
        public LabReport(string reportName, string reportUserName, List<LabReportParameter> reportParameters, Control reportConfigurationUI)
        {
            this.reportName = reportName;
            this.reportUserName = reportUserName;
            this.reportParameters = reportParameters;
            this.reportConfigurationUI = reportConfigurationUI;
        }

        /// <summary>
        /// Create a new LabReport instance. The report configuration UI will be set to null
        /// which will be useful in instances where the reports are driven for ex. by the captures.
        /// </summary>
        /// <param name="reportName">Name of the report.</param>
        /// <param name="reportUserName">Report user name.</param>
        /// <param name="reportParameters">Report parameters</param>
        public LabReport(string reportName, string reportUserName, List<LabReportParameter> reportParameters)
        {
            this.reportName = reportName;
            this.reportUserName = reportUserName;
            // A null parameter list becomes an empty list, so ReportParameters is never null for
            // this constructor.
            if (reportParameters == null)
            {
                this.reportParameters = new List<LabReportParameter>();
            }
            else
            {
                this.reportParameters = reportParameters;
            }
            // No configuration panel, so ReportConfigurationUI returns null.
            this.reportConfigurationUI = null;
        }

        /// <summary>
        /// Create a new LabReport instance. The report parameters will be empty and the report
        /// configuration UI will be set to null which will be useful in instances where the
        /// reports are driven for ex. by the captures.
        /// </summary>
        /// <param name="reportName">Name of the report.</param>
        /// <param name="reportUserName">Report user name.</param>
        public LabReport(string reportName, string reportUserName)
        {
            this.reportName = reportName;
            this.reportUserName = reportUserName;
            // Starts with an empty parameter list so callers can read ReportParameters without a
            // null check.
            this.reportParameters = new List<LabReportParameter>();
            this.reportConfigurationUI = null;
        }

        /// <summary>
        /// Return the report definition stream supplied by the ReportDefinitionRequired handlers.
        /// </summary>
        /// <param name="reportName">Report Name.</param>
        /// <returns>A stream with the report definition or <B>null</B> if there is none.</returns>
        public System.IO.Stream GetReportDefinition(string reportName)
        {
            // With no handler attached, the result is null and no event args are created.
            if (this.ReportDefinitionRequired != null)
            {
                // The event args carry this report's own name.
                ReportDefinitionRequiredEventArgs e = new ReportDefinitionRequiredEventArgs(this.reportName);
                // All handlers share one args object, so a later handler sees an earlier handler's
                // stream and can replace it.
                ReportDefinitionRequired(this, e);
                // The stream is returned as set by the handlers, and the caller decides when to
                // dispose it.
                return e.ReportDefinition;
            }

            return null;
        }

        /// <summary>
        /// Triggers the SubreportProcessing event.
        /// </summary>
        /// <param name="sender">Object where the event is triggered.</param>
        /// <param name="e">Event arguments.</param>
        public void OnSubreportProcessing(object sender, AddonReportProcessingEventArgs e)
        {
            // Raising with no subscribers does nothing.
            if (this.SubreportProcessing != null)
            {
                // The caller's sender and args are passed on unchanged, so listeners see the
                // original source.
                this.SubreportProcessing(sender,e);
            }
        }

        /// <summary>
        /// Report configuration UI.
        /// </summary>
        public Control ReportConfigurationUI
        {
            get { return this.reportConfigurationUI; }
        }

        /// <summary>
        /// Report Name.
        /// </summary>
        public string ReportName
        {
            get { return this.reportName; }
        }

        /// <summary>
        /// Report Parameters.
        /// </summary>
        public List<LabReportParameter> ReportParameters
        {
            // The list itself is returned, so callers that change it change this report's
            // parameters.
            get { return this.reportParameters; }
        }


        public string ReportUserName
        {
            get { return this.reportUserName; }
        }
    }
}
