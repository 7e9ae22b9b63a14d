/*
 * A WinForms panel that gathers contact details and inclusion choices for a system status report,
 * and supplies that report's templates, parameters and data. Text boxes, the combo box and the
 * check boxes write each change straight into application settings, and Initialize reads those
 * settings back when the panel is built. Reading ReportParameters calls UpdateReportData, which
 * replaces the shared reportDataSet; the hide flags are then worked out from that fresh data.
 * OnSubreportProcessing only reads reportDataSet, so the tables it hands out come from the last
 * refresh. Before any refresh the data set is empty and every table lookup returns null.
 */
namespace Agilent.InstrDiag.UI
{
    using Agilent.InstrDiag.Common;
    using Agilent.InstrDiag.Ctrl;
    using Agilent.InstrDiag.Properties;
    using Agilent.InstrDiag.Resources;
    using Agilent.InstrDiag.View.Screens;
    using Microsoft.Reporting.WinForms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    
    
    public partial class SystemReport : System.Windows.Forms.UserControl, ILabReport
    {
        
        /// <summary>
        /// Shared state: UpdateReportData replaces it as a whole, while ReportParameters and
        /// OnSubreportProcessing look tables up by name. DataSet.Tables[name] returns null for a
        /// missing table, so readers must allow for null until the first refresh.
        /// </summary>
        private System.Data.DataSet reportDataSet = new DataSet();

        private System.Windows.Forms.CheckBox cbPCInformation;
        private System.Windows.Forms.CheckBox cbActuals;
        private System.Windows.Forms.Label lblLogsAndResults;
        private System.Windows.Forms.Label lblComments;
        private System.Windows.Forms.ComboBox cbLogInfo;
        private System.Windows.Forms.TextBox tbComment;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.Label lblIncludedInfo;
        private System.Windows.Forms.TextBox tbPhone;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblContactInfo;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbCompany;
        private System.Windows.Forms.Label lblCompany;

        /// <summary>
        /// Dispose releases this container only when it is not null; nothing shown here assigns it.
        /// </summary>
        private IContainer components = null;
        

        #region constructors
        
        public SystemReport()
        {
            // Must run before Initialize, which fills, enables and hooks events on the controls
            // created here.
            this.InitializeComponent();
            this.Initialize();
        }

        #endregion

        /// <summary>
        /// The system the report is about; null means the selected system.
        /// </summary>
        public ILabSystem LabSystem { get; set; }

        /// <summary>
        /// A reference the report carries (the export's reference), passed to the report as "Reference".
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// What the comment box asks for, shown as its tool tip.
        /// </summary>
        public string HintForComments
        {
            // The hint lives only in the tool tip, so the getter returns whatever was last
            // attached to tbComment.
            get { return hintToolTip.GetToolTip(tbComment); }
            set { hintToolTip.SetToolTip(tbComment, value); }
        }

        /// <summary>
        /// A field initializer, so it runs before the constructor body and exists by the time
        /// HintForComments is first used.
        /// </summary>
        private readonly ToolTip hintToolTip = new ToolTip();
        
        #region ILabReport members

        /// <summary>
        /// Gets a string with the unique name of the report.
        /// </summary>
        public string ReportName
        {
            get
            {
                // Must match the key GetReportDefinition maps to the main template and the path
                // OnSubreportProcessing compares e.ReportPath against; changing one without the
                // others breaks the match.
                return "SubReportSystem";
            }
        }

        /// <summary>
        /// Gets a string with the user friendly name of the report that is to be used in the GUI.
        /// </summary>
        public string ReportUserName
        {
            get
            {
                // Localized text; UpdateReportData also passes it to CreateReport.
                return Strings.SystemReportGeneralTab;
            }
        }

        /// <summary>
        /// Gets the UserControl that is to be used to configure the report.
        /// If no configuration is needed return null.
        /// </summary>
        public Control ReportConfigurationUI
        {
            get
            {
                // The panel itself is the configuration UI, so the values the user enters here
                // feed the report directly.
                return this;
            }
        }

        /// <summary>
        /// Gets the list with the report parameters (defined in the RDLC template file) that will be passed to the report when it is executed.
        /// </summary>
        public List<LabReportParameter> ReportParameters
        {
            get
            {
                // Refreshes reportDataSet first, because the Error and Result flags below count
                // rows in the fresh tables.
                UpdateReportData();
                // Every value is a string, so flags arrive as "True" or "False". For example, a
                // system with one instrument gives HideInstrName "True", and an Error table with
                // zero rows gives HideAssociatedLogs "True". A null LabSystem falls back to the
                // selected system, the same fallback UpdateReportData leaves to CreateReport.
                return new List<LabReportParameter>
                {
                    new LabReportParameter("HideInstrName", ((LabSystem ?? AppController.Instance.Data.GetSelectedSystem()).SysInstruments.Count <= 1).ToString()),
                    new LabReportParameter("Reference", Reference ?? string.Empty),
                    new LabReportParameter("ReportExecutionTime", DateTime.Now.ToString(CultureInfo.CurrentCulture)),
                    new LabReportParameter("HideAssociatedLogs", (reportDataSet.Tables["Error"] == null || reportDataSet.Tables["Error"].Rows.Count == 0).ToString()),
                    new LabReportParameter("HideTestAndCalibrationResults", (reportDataSet.Tables["Result"] == null || reportDataSet.Tables["Result"].Rows.Count == 0).ToString()),
                    new LabReportParameter("HideEMFCounters", true.ToString()),
                    new LabReportParameter("HidePCInformation", (!cbPCInformation.Checked).ToString()),
                };
            }
        }

        /// <summary>
        /// Gets a report definition that is to be rendered.
        /// </summary>
        /// <param name="reportName">Name of the report definition.</param>
        /// <returns>The report to be rendered or null if the report is not defined in the add-on.</returns>
        public Stream GetReportDefinition(string reportName)
        {
            // The templates are embedded in this assembly, so the resource lookup uses the
            // executing assembly.
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceName = string.Empty;
            // Only four names map to templates, and they are compared case-sensitively. Any other
            // name leaves resourceName empty, and the method returns null. reportName must not be
            // null, since Equals is called on it.
            if (reportName.Equals("SubReportSystem"))
            {
                resourceName = "Agilent.InstrDiag.View.Screens.SystemReport.SubReportSystem.rdlc";
            }
            else if (reportName.Equals("SubReportResults"))
            {
                resourceName = "Agilent.InstrDiag.View.Screens.SystemReport.SubReportResults.rdlc";
            }
            else if (reportName.Equals("SubReportLogs"))
            {
                resourceName = "Agilent.InstrDiag.View.Screens.SystemReport.SubReportLogs.rdlc";
            }
            else if (reportName.Equals("SubReportModuleInfo"))
            {
                resourceName = "Agilent.InstrDiag.View.Screens.SystemReport.SubReportModuleInfo.rdlc";
            }

            if (!string.IsNullOrEmpty(resourceName))
            {
                // The manifest resource stream is read through an XmlReader, and the using block
                // closes the reader once the document is loaded.
                using (XmlReader xmlReader = XmlReader.Create(executingAssembly.GetManifestResourceStream(resourceName)))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(xmlReader);
                    // Localization returns a document, which replaces the loaded one so that only
                    // the localized template is saved.
                    xmlDocument = LabDeviceToolkit.Xml.Reporting.RDLCManipulator.LocalizeReportTemplate(xmlDocument, Agilent.InstrDiag.Properties.Resources.ResourceManager);
                    // The caller receives this stream and owns it from here on.
                    MemoryStream memoryStream = new MemoryStream();
                    xmlDocument.Save(memoryStream);
                    // Rewinds after Save, which leaves the position at the end; without this the
                    // report engine would read an empty template.
                    memoryStream.Position = 0;
                    return memoryStream;
                }
            }

            // Null tells the caller this panel defines no template by that name.
            return null;
        }

        /// <summary>
        /// This event fires every time the report contains a subreport since this add-on defines the report as a subreport.
        /// </summary>
        /// <param name="sender">Object that triggered the event.</param>
        /// <param name="e">Event arguments.</param>
        public void OnSubreportProcessing(object sender, AddonReportProcessingEventArgs e)
        {
            // Debug output only; it is compiled away in builds without the DEBUG symbol.
            System.Diagnostics.Debug.WriteLine("OnSubreportProcessing(" + e.ReportPath + ")");

            // The module info subreport gets no data sources here; the early return keeps it from
            // falling through to the checks below.
            if (e.ReportPath.Equals("SubReportModuleInfo"))
            {
                // It is not needed to add datasources here since they are already set before the report is executed.
                return;
            }

            // Add and fill the main report DataSources:
            if (e.ReportPath.Equals(this.ReportName))
            {              
                // The main report gets nine tables by reference. Each data source name must match
                // a data set name in the RDLC template. The "ReportInfo" table is exposed as
                // "StatusReportSchema_RepInfo", and a table missing from reportDataSet is passed
                // as null.
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_ContactInfo", reportDataSet.Tables["ContactInfo"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_PCInfo", reportDataSet.Tables["PCInfo"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_PCInstalledAgiProgs", reportDataSet.Tables["PCInstalledAgiProgs"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_LAInfo", reportDataSet.Tables["LAInfo"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_LAInstalledAddons", reportDataSet.Tables["LAInstalledAddons"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_RepInfo", reportDataSet.Tables["ReportInfo"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_Result", reportDataSet.Tables["Result"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_DRModule", reportDataSet.Tables["DRModule"]));
                e.DataSources.Add(new ReportDataSource("StatusReportSchema_Instrument", reportDataSet.Tables["Instrument"]));
                return;
            }

            // Add and fill the subreport DataSources:
            System.Diagnostics.Debug.WriteLine("LocalReport_SubreportProcessing(" + e.ReportPath + ")");
            // Paths other than the two cases below add no data sources.
            switch (e.ReportPath)
            {
                case "SubReportResults":
                    {
                        // The module id comes from the first value of the subreport parameter and
                        // is placed in a RowFilter expression. For example, id 3 gives
                        // "DRModule_Id =3", which keeps only the Result rows for module 3. ToTable
                        // copies them into a new table named to match the data source.
                        string ModuleID = e.Parameters["SRResults_ModuleID"].Values[0].ToString();

                        DataTable table = new DataView(reportDataSet.Tables["Result"], "DRModule_Id =" + ModuleID, null, DataViewRowState.CurrentRows).ToTable("StatusReportSchema_Result");
                        e.DataSources.Add(new ReportDataSource("StatusReportSchema_Result", table));
                        System.Diagnostics.Debug.WriteLine("    Table name: " + table.TableName);
                        System.Diagnostics.Debug.WriteLine(String.Format("    Number of data rows: {0}", table.Rows.Count));
                        break;
                    }

                case "SubReportLogs":
                    {
                        // Values[0] is already a string here. The same filtering is then applied
                        // to the Error table, so each module's log subreport sees only its own
                        // rows.
                        string ModuleID = e.Parameters["SRErrorHistory_ModuleID"].Values[0];

                        DataTable table = new DataView(reportDataSet.Tables["Error"], "DRModule_Id =" + ModuleID, null, DataViewRowState.CurrentRows).ToTable("StatusReportSchema_Error");
                        e.DataSources.Add(new ReportDataSource("StatusReportSchema_Error", table));
                        System.Diagnostics.Debug.WriteLine("    Table name: " + table.TableName);
                        System.Diagnostics.Debug.WriteLine(String.Format("    Number of data rows: {0}", table.Rows.Count));
                        break;
                    }
            }
        }

        #endregion

        #region private methods

        #region event handlers
        /// <summary>
        /// Any key press marks the title as modified in settings, whether or not the text actually
        /// changes.
        /// </summary>
        private void ReportName_KeyPress(object sender, KeyPressEventArgs e)
        {
            AppSet.Settings.StatusReportTitleModified = true;
        }

        private void Company_TextChanged(object sender, EventArgs e)
        {
            // Runs on each keystroke, so the stored company name always follows the text box as
            // typed.
            AppSet.Settings.CustomerCompanyName = tbCompany.Text;
        }

        private void Name_TextChanged(object sender, EventArgs e)
        {
            AppSet.Settings.StatusReportUserName = tbName.Text;
        }

        private void Phone_TextChanged(object sender, EventArgs e)
        {
            AppSet.Settings.StatusReportTelephoneNumber = tbPhone.Text;
        }

        private void Email_TextChanged(object sender, EventArgs e)
        {
            AppSet.Settings.StatusReportEMailAdress = tbEmail.Text;
        }

        private void LogInfo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the position in the list, not the enum value, so Initialize restores it by
            // index. The order in which Initialize adds the items must therefore stay fixed.
            AppSet.Settings.StatusReportIncludedData = cbLogInfo.SelectedIndex;
        }

        private void PCInformation_CheckedChanged(object sender, EventArgs e)
        {
            AppSet.Settings.StatusReportIncludePCInformation = (cbPCInformation.Checked == true);
        }

        private void Actuals_CheckedChanged(object sender, EventArgs e)
        {
            AppSet.Settings.StatusReportIncludeInstrumentActuals = (cbActuals.Checked == true);
        }
        #endregion

        #region
        /// <summary>
        /// Loads saved or contact values into the controls first and attaches the persisting
        /// handlers afterwards, so loading does not write back into settings.
        /// </summary>
        private void Initialize()
        {
            UIController uiController = UIController.Instance;

            // A current contact takes precedence. In that branch the name, e-mail and phone
            // handlers are never attached, so edits to those fields are not saved to settings.
            if (uiController.CurrentContact != null)
            {
                // Take user info from current contact
                tbName.Text = uiController.CurrentContact.Name;

                tbEmail.Text = uiController.CurrentContact.Mail;

                tbPhone.Text = uiController.CurrentContact.Phone;
            }
            else
            {
                // If not the basic product level
                if (AppSet.Settings.ProductLevel != ProductLevel.Basic)
                {
                    // Take user info from the settings
                    tbName.Text = AppSet.Settings.StatusReportUserName;

                    // These are settings-backed values; at the Basic product level the three
                    // fields keep their designer defaults.
                    tbEmail.Text = AppSet.Settings.StatusReportEMailAdress;

                    tbPhone.Text = AppSet.Settings.StatusReportTelephoneNumber;

                    // Attached only after the text is set; attaching first would write the loaded
                    // values straight back into settings.
                    this.tbName.TextChanged += new System.EventHandler(this.Name_TextChanged);
                    this.tbEmail.TextChanged += new System.EventHandler(this.Email_TextChanged);
                    this.tbPhone.TextChanged += new System.EventHandler(this.Phone_TextChanged);
                }
            }

            // Operators may not change the name
            if (uiController.SecurityLevel == SecurityLevel.None)
            {
                // At security level None the name box is disabled, whatever its source.
                tbName.Enabled = false;
            }

            // Take company info from the settings
            tbCompany.Text = AppSet.Settings.CustomerCompanyName;

            // Fill the log info choices
            cbLogInfo.Items.Clear();
            // The designer fills the list with plain strings. Clearing it and adding wrappers
            // means SelectedItem casts to LogInfoComboBoxItem in UpdateReportData, and ToString
            // supplies each item's displayed text.
            cbLogInfo.Items.Add(new LogInfoComboBoxItem(ReportDataCreator.LogInfoIncludeType.Last24HoursOfData));
            cbLogInfo.Items.Add(new LogInfoComboBoxItem(ReportDataCreator.LogInfoIncludeType.LastWeekOfData));
            cbLogInfo.Items.Add(new LogInfoComboBoxItem(ReportDataCreator.LogInfoIncludeType.LastMonthOfData));
            cbLogInfo.Items.Add(new LogInfoComboBoxItem(ReportDataCreator.LogInfoIncludeType.Last10TestsOfModuleAndLast50LogEntries));
            cbLogInfo.Items.Add(new LogInfoComboBoxItem(ReportDataCreator.LogInfoIncludeType.AllData));
            // The stored index must lie between -1 and 4. A value of -1 leaves nothing selected,
            // which UpdateReportData treats as AllData.
            cbLogInfo.SelectedIndex = AppSet.Settings.StatusReportIncludedData;
            cbLogInfo.SelectedIndexChanged += new EventHandler(this.LogInfo_SelectedIndexChanged);

            // Change the state of cbPCInformation according to the settings
            cbPCInformation.Checked = AppSet.Settings.StatusReportIncludePCInformation;
            // Hooked after Checked is restored, so the restore does not fire the settings write.
            cbPCInformation.CheckedChanged += new EventHandler(this.PCInformation_CheckedChanged);

            // Uses the selected system rather than LabSystem, so the actuals option reflects the
            // selected instrument even when the report targets another system.
            ILabSystem thisSystem = AppController.Instance.Data.GetSelectedSystem();
            var instr = thisSystem.SelectedInstr;
            // When the instrument status is NotAvailable, the box is disabled and keeps its
            // designer default (unchecked) instead of the saved choice.
            cbActuals.Enabled = instr.InstrStatus != Status.NotAvailable;
            if (cbActuals.Enabled)
            {
                cbActuals.Checked = AppSet.Settings.StatusReportIncludeInstrumentActuals;
            }

            cbActuals.CheckedChanged += new EventHandler(this.Actuals_CheckedChanged);
        }

        internal void UpdateReportData()
        {
            // Reads control values, so it must run on the UI thread. Invoke blocks the calling
            // thread until the recursive call has finished there.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    UpdateReportData();
                }));
            }
            else
            {
                // A fresh creator each time. Contact info is handed to it before CreateReport is
                // called on the same instance.
                ReportDataCreator reportDataCreator = new ReportDataCreator();
                reportDataCreator.CreateContactInfo(tbName.Text, tbCompany.Text, tbPhone.Text, tbEmail.Text, tbComment.Text);
                var logInfoItem = cbLogInfo.SelectedItem as LogInfoComboBoxItem;
                // Null when nothing is selected, for example after a stored index of -1; AllData
                // is then used.
                if (logInfoItem == null)
                {
                    // LabSystem may be null here and is passed on as is.
                    reportDataSet = reportDataCreator.CreateReport(AppController.Instance.Data, ReportUserName, ReportDataCreator.LogInfoIncludeType.AllData, LabSystem);
                }
                else
                {
                    reportDataSet = reportDataCreator.CreateReport(AppController.Instance.Data, ReportUserName, logInfoItem.IncludeType, LabSystem);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Pairs a log inclusion option with its localized label. The combo box displays ToString,
        /// while UpdateReportData reads IncludeType.
        /// </summary>
        private class LogInfoComboBoxItem
        {
            public LogInfoComboBoxItem(ReportDataCreator.LogInfoIncludeType includeType)
            {
                this.includeType = includeType;
            }

            public ReportDataCreator.LogInfoIncludeType IncludeType
            {
                get { return this.includeType; }
                set { this.includeType = value; }
            }

            public override string ToString()
            {
                switch (this.includeType)
                {
                    case ReportDataCreator.LogInfoIncludeType.Last24HoursOfData:
                        return Strings.LogInfoIncludeLast24HoursOfData;
                    case ReportDataCreator.LogInfoIncludeType.AllData:
                        return Strings.LogInfoIncludeAllData;
                    case ReportDataCreator.LogInfoIncludeType.Last10TestsOfModuleAndLast50LogEntries:
                        return Strings.LogInfoIncludeLast10TestsOfModuleAndLast50LogEntries;
                    case ReportDataCreator.LogInfoIncludeType.LastMonthOfData:
                        return Strings.LogInfoIncludeLastMonthOfData;
                    case ReportDataCreator.LogInfoIncludeType.LastWeekOfData:
                        return Strings.LogInfoIncludeLastWeekOfData;
                    default:
                        // Values without a localized string show the enum's own name.
                        return this.includeType.ToString();
                }
            }

            private ReportDataCreator.LogInfoIncludeType includeType;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true, and the base class
            // always gets its turn.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemReport));
            this.cbPCInformation = new System.Windows.Forms.CheckBox();
            this.cbActuals = new System.Windows.Forms.CheckBox();
            this.lblLogsAndResults = new System.Windows.Forms.Label();
            this.lblComments = new System.Windows.Forms.Label();
            this.cbLogInfo = new System.Windows.Forms.ComboBox();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.lblIncludedInfo = new System.Windows.Forms.Label();
            this.tbPhone = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblPhone = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblContactInfo = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.tbCompany = new System.Windows.Forms.TextBox();
            this.lblCompany = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbPCInformation
            // 
            resources.ApplyResources(this.cbPCInformation, "cbPCInformation");
            this.cbPCInformation.Checked = true;
            this.cbPCInformation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPCInformation.Name = "cbPCInformation";
            this.cbPCInformation.UseVisualStyleBackColor = true;
            // 
            // cbActuals
            // 
            resources.ApplyResources(this.cbActuals, "cbActuals");
            this.cbActuals.Name = "cbActuals";
            this.cbActuals.UseVisualStyleBackColor = true;
            this.cbActuals.CheckedChanged += new System.EventHandler(this.Actuals_CheckedChanged);
            // 
            // lblLogsAndResults
            // 
            resources.ApplyResources(this.lblLogsAndResults, "lblLogsAndResults");
            this.lblLogsAndResults.Name = "lblLogsAndResults";
            // 
            // lblComments
            // 
            resources.ApplyResources(this.lblComments, "lblComments");
            this.lblComments.Name = "lblComments";
            // 
            // cbLogInfo
            // 
            this.cbLogInfo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLogInfo.FormattingEnabled = true;
            this.cbLogInfo.Items.AddRange(new object[] {
            resources.GetString("cbLogInfo.Items"),
            resources.GetString("cbLogInfo.Items1"),
            resources.GetString("cbLogInfo.Items2"),
            resources.GetString("cbLogInfo.Items3"),
            resources.GetString("cbLogInfo.Items4")});
            resources.ApplyResources(this.cbLogInfo, "cbLogInfo");
            this.cbLogInfo.Name = "cbLogInfo";
            // 
            // tbComment
            // 
            resources.ApplyResources(this.tbComment, "tbComment");
            this.tbComment.Name = "tbComment";
            // 
            // tbEmail
            // 
            resources.ApplyResources(this.tbEmail, "tbEmail");
            this.tbEmail.Name = "tbEmail";
            // 
            // lblIncludedInfo
            // 
            resources.ApplyResources(this.lblIncludedInfo, "lblIncludedInfo");
            this.lblIncludedInfo.Name = "lblIncludedInfo";
            // 
            // tbPhone
            // 
            resources.ApplyResources(this.tbPhone, "tbPhone");
            this.tbPhone.Name = "tbPhone";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // lblPhone
            // 
            resources.ApplyResources(this.lblPhone, "lblPhone");
            this.lblPhone.Name = "lblPhone";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            // 
            // lblContactInfo
            // 
            resources.ApplyResources(this.lblContactInfo, "lblContactInfo");
            this.lblContactInfo.Name = "lblContactInfo";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // tbCompany
            // 
            resources.ApplyResources(this.tbCompany, "tbCompany");
            this.tbCompany.Name = "tbCompany";
            this.tbCompany.TextChanged += new System.EventHandler(this.Company_TextChanged);
            // 
            // lblCompany
            // 
            resources.ApplyResources(this.lblCompany, "lblCompany");
            this.lblCompany.Name = "lblCompany";
            // 
            // SystemReport
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbPCInformation);
            this.Controls.Add(this.cbActuals);
            this.Controls.Add(this.lblLogsAndResults);
            this.Controls.Add(this.lblComments);
            this.Controls.Add(this.cbLogInfo);
            this.Controls.Add(this.tbComment);
            this.Controls.Add(this.tbEmail);
            this.Controls.Add(this.lblIncludedInfo);
            this.Controls.Add(this.tbPhone);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblPhone);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblContactInfo);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbCompany);
            this.Controls.Add(this.lblCompany);
            this.Name = "SystemReport";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
