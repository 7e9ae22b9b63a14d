using System;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Resources;
using Agilent.LabDeviceToolkit.Windows.Forms;
using VisualStyles = Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.Reporting;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Loads a stored result file, shows it in an LdtTestReview, and opens the report for the
    /// selected test or for the whole set.
    /// </summary>
    public class UcLDTReview : AppScreenBase
    {
        #region Private Members
        /// <summary>
        /// If a lrs is given directly, this value is set, otherwise it's the currently selected
        /// result from log viewer.
        /// </summary>
        private string mTestSetPathName = String.Empty;

        /// <summary>
        /// This holds the initial test set.
        /// </summary>
        private TESTSET mTestSet;

        /// <summary>
        /// Our visual log viewer box.
        /// </summary>
        private LdtTestReview uiLogViewer;

        // Designer controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Panel pExec;
        private System.Windows.Forms.Button btnPrintAll;

        #endregion


        #region Constructor
        /// <summary>
        /// UcResultViewer to handle the LRS - LDT log & result files.
        /// </summary>
        public UcLDTReview()
        {
            InitializeComponent();

            Headline = ""; // This is done in properties window - no "Log & Result Viewer" 
            // Drops the reference to the loaded test set when the screen is disposed.
            this.Disposed += delegate
            {
                if (mTestSet != null)
                {
                    mTestSet = null;
                }
            };
        }
        #endregion



        #region Public Methods
        /// <summary>
        /// Initializes the LDT Result Review.\n
        /// If the given LrsPath exists, it's used.\n
        /// Otherwise the showing is aborted and the log viewer shown.\n
        /// </summary>
        public bool InitializeLDTReview(string strTestSetPathName)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Verbose, "UI", "Logs & Results Review Result");

            // TestSetMode - the LDT sample is started with a Lrs
            if (File.Exists(strTestSetPathName))
            {
                // A missing file leads back to the logs and results screen. A file that does not
                // deserialize returns false without navigating.
                mTestSetPathName = strTestSetPathName;
                mTestSet = TESTSET.DeSerializeTestsetXML(mTestSetPathName);
                if (mTestSet == null)
                    return false;

                // The log part is shown only at product level 3 or higher.
                mTestSet.SHOWLOG = AppSet.Settings.ProductLevel >= ProductLevel.Level_3;
                // To show all test sequences is not a product level question, 
                // because we have both possible costumer kinds at level 3.


                // Create Our LogViewer box and fill it with content
                uiLogViewer = new LdtTestReview(mTestSet, string.Empty);
                pExec.Controls.Add(uiLogViewer);
                uiLogViewer.ApplyVisualStyle(VisualStyles.CurrentVisualStyle.VisualStyle);
                uiLogViewer.Dock = DockStyle.Fill;

                // Make button explicit, Print Test Set?, Print Log and Print All visible
                if (mTestSet.Tests.Length > 1)
                    btnPrintAll.Visible = true;
                else if (mTestSet.Tests.Length == 1 && mTestSet.Tests[0].RESULTS.Length > 1)
                    btnPrintAll.Visible = true;


                // Lab9 - Btn Back / Close has to be always visible - also in Diagnostic_menuXml
                btnBack.BringToFront();
                // Print All is now visible for more than one test, or for one test with more than
                // one result. Otherwise it keeps its designer setting. A single test is assumed to
                // have a non-null RESULTS.
                return true;
            }

            // No test set file available - back to the logs & results screen
            mApp.ShowScreen(typeof(UcLogsResults));
            return false;
        }
        #endregion


        #region Private Methods


        /// <summary>
        /// Event method for when back button is pressed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Back leaves the review.
            mApp.HideLDT();
        }

        /// <summary>
        /// Shows the report viewer for the given test set in an overlay box.
        /// </summary>
        /// <param name="headline">The headline of the overlay box.</param>
        /// <param name="testSet">The test set to show.</param>
        /// <param name="testId"></param>
        /// <param name="resultId"></param>
        private void ShowReportViewer(string headline, TESTSET testSet, int testId, int resultId)
        {
            OverlayBox overlayBox;
            using (new WaitCursor())
            {
                overlayBox = new OverlayBox(this.Parent);
                var viewer = new Reporting.LrsReportViewer();
                overlayBox.CloseButton.Text = Properties.Resources.btnBack;
                overlayBox.OkButton.Visible = false;
                overlayBox.Headline.Text = headline;

                viewer.ApplyVisualStyle(VisualStyles.CurrentVisualStyle.VisualStyle);
                viewer.OverlayBoxParent = overlayBox;
                viewer.ResultId = resultId;
                viewer.TestId = testId;
                viewer.TestSet = testSet;
                overlayBox.HostedControl = viewer;
            }

            overlayBox.Show();
        }

        /// <summary>
        /// Requires a successful InitializeLDTReview, since uiLogViewer is created there. Without a
        /// selected test, this prints the whole set, the same as Print All.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Test Protocoll (individual log with every test st. results of one)
            if (uiLogViewer.SelectedTest != null)
                ShowReportViewer(uiLogViewer.SelectedTest.NameForLocalizedUI, mTestSet, uiLogViewer.SelectedTest.Id, uiLogViewer.SelectedResultIndex);

            // Test Protocoll (one individual log)
            else
                ShowReportViewer(String.Empty, mTestSet, -1, -1);

        }

        private void btnPrintAll_Click(object sender, EventArgs e)
        {
            // Test Report (all single test log into one)
            ShowReportViewer(String.Empty, mTestSet, -1, -1);

        }

        #endregion


        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcLDTReview));
            this.btnBack = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.pExec = new System.Windows.Forms.Panel();
            this.btnPrintAll = new System.Windows.Forms.Button();
            this.BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // BottomPanel
            // 
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
            this.BottomPanel.Controls.Add(this.btnPrintAll);
            this.BottomPanel.Controls.Add(this.btnPrint);
            this.BottomPanel.Controls.Add(this.btnBack);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.Text = Properties.Resources.btnBack;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // pExec
            // 
            resources.ApplyResources(this.pExec, "pExec");
            this.pExec.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pExec.Name = "pExec";
            // 
            // btnPrintAll
            // 
            resources.ApplyResources(this.btnPrintAll, "btnPrintAll");
            this.btnPrintAll.Name = "btnPrintAll";
            this.btnPrintAll.UseVisualStyleBackColor = true;
            this.btnPrintAll.Click += new System.EventHandler(this.btnPrintAll_Click);
            // 
            // UcLDTReview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pExec);
            this.Name = "UcLDTReview";
            this.Controls.SetChildIndex(this.BottomPanel, 0);
            this.Controls.SetChildIndex(this.pExec, 0);
            this.BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
