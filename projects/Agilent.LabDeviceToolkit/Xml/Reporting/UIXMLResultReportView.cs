/*
 * Wraps a report viewer with a top toolbar of comment, options, page setup, print and print-layout
 * buttons. The constructor creates two binding sources and registers them as named report data
 * sources. RecreateReportViewer resets the viewer and registers them again. The dialog handlers
 * report only what changed, leaving the rebuilding of the report to listeners. The comment
 * button's caption follows whether the shared ReportComment setting is empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml.Properties;
using Microsoft.Reporting.WinForms;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// The result report viewer: the report of a RESULTSET with buttons to comment the report,
    /// choose its sections, set up the page and print. A change made through these buttons is
    /// raised as PropertyChanged ("Printing.ReportComment", "PrintingSections.All",
    /// "Printing.PageSize") so that the report's maker can renew the report.
    /// </summary>
    public class UIXMLResultReportView : ReportViewer, INotifyPropertyChanged
    {
        private readonly ToolStrip toolStripReport = new ToolStrip();
        private readonly ToolStripButton buttonComment = new ToolStripButton();
        private readonly ToolStripButton buttonOptions = new ToolStripButton(Strings.ReportOptionsToolbarButtonText);
        private readonly ToolStripButton buttonPageSetup = new ToolStripButton(Strings.ReportPageSetupButtonText);
        private readonly ToolStripButton buttonPrint = new ToolStripButton(Strings.ReportPrintButtonText);
        private readonly ToolStripButton buttonPrintLayout = new ToolStripButton(Strings.ReportPrintLayoutButtonText);

        public UIXMLResultReportView()
        {
            // Both binding sources must exist before AddDataSources runs, because the report data
            // sources are given these instances; callers fill them later through the public
            // properties.
            RESULTSETBindingSource = new BindingSource();
            TESTBindingSource = new BindingSource();
            AddDataSources();

            buttonComment.Click += (s, e) => EditComment();
            buttonOptions.Click += (s, e) => EditOptions();
            buttonPageSetup.Click += (s, e) => SetUpPage();
            buttonPrint.Click += (s, e) => Print();
            // CheckOnClick makes each click toggle Checked, and the CheckedChanged handler maps
            // checked to print layout and unchecked to the normal view.
            buttonPrintLayout.CheckOnClick = true;
            buttonPrintLayout.CheckedChanged += (s, e) => DisplayMode = buttonPrintLayout.Checked ? DisplayMode.PrintLayout : DisplayMode.Normal;
            toolStripReport.Items.AddRange(new ToolStripItem[] { buttonComment, buttonOptions, buttonPageSetup, buttonPrint, buttonPrintLayout });
            toolStripReport.Dock = DockStyle.Top;
            // Docked at the top inside the viewer's own controls, so the strip sits above the
            // report area.
            Controls.Add(toolStripReport);
            // Picks the add or edit caption from the stored comment before the control is first
            // shown.
            UpdateCommentButton();
        }

        /// <summary>
        /// Source of the report's RESULTSET data.
        /// </summary>
        public BindingSource RESULTSETBindingSource { get; private set; }

        /// <summary>
        /// Source of the report's TEST data.
        /// </summary>
        public BindingSource TESTBindingSource { get; private set; }

        public bool ShowCommentButton
        {
            get { return buttonComment.Visible; }
            set { buttonComment.Visible = value; }
        }

        public bool ShowReportOptionsButton
        {
            get { return buttonOptions.Visible; }
            set { buttonOptions.Visible = value; }
        }

        public bool ShowExportToExcelButton { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts over with a new report, for a changed page size; the data sources stay.
        /// </summary>
        public void RecreateReportViewer()
        {
            // Reset gives the viewer a fresh report, so the same two binding sources are
            // registered again afterwards; doing it the other way round would lose them.
            Reset();
            AddDataSources();
        }

        private void AddDataSources()
        {
            // The names must match the dataset names in the report definition for the report to
            // bind its data.
            LocalReport.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_RESULTSET", RESULTSETBindingSource));
            LocalReport.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_TEST", TESTBindingSource));
        }

        private void EditComment()
        {
            using (ReportEditCommentDialog dialog = new ReportEditCommentDialog())
            {
                // Only OK refreshes the caption and raises the change; cancelling leaves both
                // untouched.
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    UpdateCommentButton();
                    OnPropertyChanged("Printing.ReportComment");
                }
            }
        }

        private void UpdateCommentButton()
        {
            buttonComment.Text = string.IsNullOrEmpty(NonPersistantSettings.Default.ReportComment)
                ? Strings.ReportCommentToolbarButtonTextAdd : Strings.ReportCommentToolbarButtonTextEdit;
        }

        private void EditOptions()
        {
            using (ReportOptionsDialog dialog = new ReportOptionsDialog())
            {
                dialog.Text = Strings.ReportOptionsDialogTitle;
                // Apply raises the change while the dialog stays open. The handler is attached to
                // this dialog instance only and goes away with it.
                dialog.ApplyButtonPressed += (s, e) =>
                {
                    OnPropertyChanged("PrintingSections.All");
                    e.Handled = true;
                };
                // OK, or a dialog that reports Edited, raises the change once more on closing, so
                // an applied change can be raised twice; cancelling without edits raises nothing.
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK || dialog.Edited)
                    OnPropertyChanged("PrintingSections.All");
            }
        }

        private void SetUpPage()
        {
            if (ReportPageSetupDialog.ShowDialog(FindForm()) == DialogResult.OK)
                OnPropertyChanged("Printing.PageSize");
        }

        private void Print()
        {
            using (ReportPrinting printing = new ReportPrinting())
            {
                // Prints the current local report with the containing form as owner; the using
                // block disposes the printing helper afterwards.
                printing.PrintReport(LocalReport, FindForm(), true);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached; the sender is always this viewer.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
