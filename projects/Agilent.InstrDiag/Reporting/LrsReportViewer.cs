/*
 * Shows a local report for one test set and rebuilds it whenever its inputs change. Setting
 * TestSet, TestId or ResultId replaces the LrsReportDataProvider. That provider supplies the data
 * sources, parameters, display name, column count and subreport data that RenderReport loads into
 * LocalReport. Two toolbar buttons open a comment dialog and a report options dialog. Both buttons
 * cancel any running render first and do nothing while IsDefaultPrinterValid returns false. Option
 * changes come back through the ReportConfigurationShown event, which saves them and renders again
 * only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Agilent.InstrDiag.Properties;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.Ctrl;
using SignalCollection = Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION;
using XSignal = Agilent.LabDeviceToolkit.Xml.SIGNAL;

namespace Agilent.InstrDiag.Reporting
{
    using Resources = Agilent.InstrDiag.Properties.Resources;
    public class LrsReportViewer : LabReportViewer
    {
        private ToolStripButton toolStripButtonEnterComment;
        private TESTSET testSet;
        private int testId;
        private int resultId;
        /// <summary>
        /// Current source of report data, null whenever TestSet is null; it is replaced, never
        /// updated in place, on each change to TestSet, TestId or ResultId.
        /// </summary>
        private LrsReportDataProvider reportDataProvider;
        /// <summary>
        /// Options control kept from the toolbar click until
        /// LrsReportViewer_ReportConfigurationShown learns how the dialog closed; null otherwise.
        /// </summary>
        private ReportOptions reportOptionsUI;
        private System.ComponentModel.IContainer components = null;

        public LrsReportViewer()
        {
            InitializeComponent();

            // The same settings key is handed to every new data provider, so the dialogs and the
            // report read options stored under one name.
            UserSettings = Ctrl.UserSettings.GetInstance("Reporting.Options.Lrs");

            // Both ids stay -1 until the caller sets them; each provider built by the property
            // setters takes whatever values are current.
            testId = -1;
            resultId = -1;

            // The options button opens ReportOptions; its result arrives through the
            // ReportConfigurationShown handler registered at the end of the constructor.
            toolStripButtonEditReport = new ToolStripButton();
            toolStripButtonEditReport.Image = Resources.OptionsHS;
            toolStripButtonEditReport.ImageTransparentColor = Color.Black;
            toolStripButtonEditReport.Name = "toolStripButtonEditReport";
            toolStripButtonEditReport.Size = new Size(133, 22);
            toolStripButtonEditReport.Text = ReportStrings.ReportOptionsToolbarButtonText;
            toolStripButtonEditReport.Click += new EventHandler(toolStripButtonEditReport_Click);
            AdditionalToolStrip.Items.Add(toolStripButtonEditReport);

            toolStripButtonEnterComment = new ToolStripButton();
            toolStripButtonEnterComment.Image = Resources.EditInformationHS;
            toolStripButtonEnterComment.ImageTransparentColor = Color.Magenta;
            toolStripButtonEnterComment.Name = "toolStripButtonEnterComment";
            toolStripButtonEnterComment.Size = new Size(105, 22);
            toolStripButtonEnterComment.Text = ReportStrings.ReportCommentToolbarButtonTextEdit;
            toolStripButtonEnterComment.Click += new EventHandler(toolStripButtonEnterComment_Click);
            AdditionalToolStrip.Items.Add(toolStripButtonEnterComment);

            ReportConfigurationShown += new EventHandler<ShowReportConfigurationEventArgs>(LrsReportViewer_ReportConfigurationShown);
        }

        public TESTSET TestSet
        {
            get { return testSet; }
            set
            {
                testSet = value;
                // The old provider is unhooked from SubreportProcessing before it is dropped, so a
                // provider built for older ids never fills subreports; RenderReport hooks the new
                // one.
                if (reportDataProvider != null)
                {
                    LocalReport.SubreportProcessing -= reportDataProvider.LocalReport_SubreportProcessing;
                    reportDataProvider = null;
                }
                // Without a test set no provider exists and RenderReport only resets the viewer,
                // so the ids may be set first. Each setter renders again, so setting all three
                // properties renders three times.
                if (testSet != null)
                {
                    reportDataProvider = new LrsReportDataProvider(Ctrl.UserSettings.GetInstance("Reporting.Options.Lrs"), testSet, testId, resultId);
                }
                RenderReport();
            }
        }

        public int ResultId
        {
            get { return resultId; }
            set
            {
                // Same replace-and-render steps as TestSet, with the new result id passed to the
                // provider.
                resultId = value;
                if (reportDataProvider != null)
                {
                    LocalReport.SubreportProcessing -= reportDataProvider.LocalReport_SubreportProcessing;
                    reportDataProvider = null;
                }
                if (testSet != null)
                {
                    reportDataProvider = new LrsReportDataProvider(Ctrl.UserSettings.GetInstance("Reporting.Options.Lrs"), testSet, testId, resultId);
                }
                RenderReport();
            }
        }

        public int TestId
        {
            get { return testId; }
            set
            {
                // Same replace-and-render steps as TestSet, with the new test id passed to the
                // provider.
                testId = value;
                if (reportDataProvider != null)
                {
                    LocalReport.SubreportProcessing -= reportDataProvider.LocalReport_SubreportProcessing;
                    reportDataProvider = null;
                }
                if (testSet != null)
                {
                    reportDataProvider = new LrsReportDataProvider(Ctrl.UserSettings.GetInstance("Reporting.Options.Lrs"), testSet, testId, resultId);
                }
                RenderReport();
            }
        }

        private void RenderReport()
        {
            // Any render still running is cancelled, with the longest possible timeout, before the
            // definition and data sources are swapped out.
            this.CancelRendering(int.MaxValue);

            // Nothing renders while the default printer check fails; the provider stays in place
            // for the next call.
            if (!IsDefaultPrinterValid())
                return;

            if (reportDataProvider != null)
            {
                // An empty data source list means no report has been loaded yet; this chooses
                // SetDisplayMode for the first load and RefreshReport for later ones.
                bool initialLoad = LocalReport.DataSources.Count == 0;

                LocalReport.DataSources.Clear();
                Reset();

                LocalReport.SubreportProcessing += reportDataProvider.LocalReport_SubreportProcessing;

                // Templates are localized and sized to the provider's widest table before the data
                // sources and parameters are applied to them.
                ResultReportRDLC2010Loader.LocalizeAndAdoptReportTemplates(LocalReport, reportDataProvider.MaxNumberOfTableColumns);

                foreach (ReportDataSource rds in reportDataProvider.ReportDataSources)
                    LocalReport.DataSources.Add(rds);
                try
                {
                    // Any exception from SetParameters is swallowed, so the display name is still
                    // set and the report renders with the data sources already added.
                    LocalReport.SetParameters(reportDataProvider.ReportParameters);
                }
                catch
                {
                }
                LocalReport.DisplayName = reportDataProvider.DisplayName;

                // Stored page settings, when present, are applied again on every render.
                if (pageSettings != null)
                    SetPageSettings(pageSettings);

                if (initialLoad)
                    SetDisplayMode(InitialDisplayMode);
                else
                    RefreshReport(true);
            }
            else
            {
                Reset();
            }
        }

        private void toolStripButtonEnterComment_Click(object sender, EventArgs e)
        {
            this.CancelRendering(int.MaxValue);

            if (!IsDefaultPrinterValid())
                return;

            // The comment dialog works on the same userSettings as the options dialog.
            ReportEditCommentDialog commentDialog = new ReportEditCommentDialog(userSettings);
            if (visualStyle != null) // dialog to blend-in with configurations, match with overall look
                visualStyle.ApplyVisualStyle(commentDialog);

            if (DialogResult.OK == commentDialog.ShowDialog())
            {
                // use test's default report comment's string length to determine the toolstrip button label
                if (string.IsNullOrEmpty(ReportEditCommentDialog.ReportCommentDefault))
                    toolStripButtonEnterComment.Text = ReportStrings.ReportCommentToolbarButtonTextAdd;
                else
                    toolStripButtonEnterComment.Text = ReportStrings.ReportCommentToolbarButtonTextEdit;

                // tooltip button has Edit or Add, button name stays to avoid affecting store data
                toolStripButtonEnterComment.ToolTipText = toolStripButtonEnterComment.Text;

                RaisePropertyChangedEvent("Printing.ReportComment"); // needed for report personalization of test report comment to work
                RenderReport();
            }
        }

        private void toolStripButtonEditReport_Click(object sender, EventArgs e)
        {
            this.CancelRendering(int.MaxValue);

            if (!IsDefaultPrinterValid())
                return;

            // A new options control is made for each click and kept in reportOptionsUI, so the
            // close event can save it.
            reportOptionsUI = new ReportOptions(userSettings);
            reportOptionsUI.UserSettings = userSettings;
            ShowReportOptions(reportOptionsUI);
        }

        private void LrsReportViewer_ReportConfigurationShown(object sender, ShowReportConfigurationEventArgs e)
        {
            // OK saves the options into userSettings and renders again. Any other result drops the
            // control without saving and leaves the current report unchanged.
            if (e.DialogResult == DialogResult.OK)
            {
                if (reportOptionsUI != null)
                {
                    reportOptionsUI.SaveSettings();
                    reportOptionsUI = null;
                }

                RenderReport();
            }
            else
            {
                reportOptionsUI = null;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LrsReportViewer));
            this.SuspendLayout();

            resources.ApplyResources(this, "$this"); // needed for Arabic layout
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "overlayBoxParent";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
