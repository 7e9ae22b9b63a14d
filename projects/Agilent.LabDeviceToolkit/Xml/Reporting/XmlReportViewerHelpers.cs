using System.Globalization;
using System.Threading;
using Microsoft.Reporting.WinForms;
using ZedGraph;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
	/// <summary>
	/// Background worker that reads a LocalReport's default page settings on a separate thread
	/// under US-English culture and signals a caller-supplied event when finished.
	/// </summary>
	internal class GetDefaultPageSettingsWorker : ReportingWorkerThreadBase
	{
		private LocalReport localReport;
		private ReportPageSettings pageSettings;

		//Manual reset event used to signal that the thread is done.
		private ManualResetEvent manualResetEvent;

		/// <summary>
		/// Null until DoWork has run, and also null when reading the settings failed.
		/// </summary>
		public ReportPageSettings PageSettings
		{
			get { return pageSettings;}
		}

		public GetDefaultPageSettingsWorker(System.ComponentModel.Component owner, ManualResetEvent manualResetEvent, LocalReport localReport)
			   : base(owner, new System.Globalization.CultureInfo("en-US"))
		{
			this.manualResetEvent = manualResetEvent;
			this.localReport = localReport;
		}

		protected override void DoWork()
		{
			// Any exception is swallowed and PageSettings becomes null, so callers must treat null
			// as "no settings available" rather than expect an error.
			try
			{
				pageSettings = localReport.GetDefaultPageSettings();
			}
			catch
			{
				pageSettings = null;
			}
			
			// The event is set after pageSettings is assigned, so a waiter that wakes on it sees
			// the final value; a null event means nobody waits.
			if (manualResetEvent != null)
			{
				manualResetEvent.Set();
			}
		}
	}

    /// <summary>
    /// Report settings.
    /// </summary>
    public class InitReportSettings
    {
        #region "Properties"
        /// <summary>
        /// Gets or sets the test id.
        /// </summary>
        public int TestID { get; set; }
        /// <summary>
        /// Gets or sets the result id.
        /// </summary>
        public int ResultID { get; set; }
        /// <summary>
        /// Gets or sets the print named values.
        /// </summary>
        public bool PrintNamedValues { get; set; }
        /// <summary>
        /// Gets or sets the print values.
        /// </summary>
        public bool PrintValues { get; set; }
        /// <summary>
        /// Gets or sets the print steps.
        /// </summary>
        public bool PrintSteps { get; set; }
        /// <summary>
        /// Gets or sets the print signals.
        /// </summary>
        public bool PrintSignals { get; set; }
        /// <summary>
        /// Gets or sets the report viewer options.
        /// </summary>
        public ReportViewerOptions ReportViewerOptions { get; set; } = ReportViewerOptions.Default;
        /// <summary>
        /// Gets or sets the parent panel.
        /// </summary>
        public System.Windows.Forms.Panel ParentPanel { get; set; }
        /// <summary>
        /// Gets or sets the visibility level.
        /// </summary>
        public int VisibilityLevel { get; set; }
        #endregion
    }
}
