/*
 * Lets the user pick which report sections print, how the summary and repeated test runs are
 * handled, and a custom company name and report title, keeping all of it in
 * Properties.Settings.Default. The constructor builds the controls, applies the current visual
 * style, loads the settings into the controls and only then subscribes to the radio groups. After
 * that, any State change in a radio group rebuilds the section mask and the related settings from
 * every group at once. Each text box writes only its own setting. Every change raises
 * PropertyChanged with the name ReportSettings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// UI for customization of Reports.
    /// </summary>
    public partial class ReportOptions : UserControl, ILdtVisualStyleSupport, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the style last passed to ApplyVisualStyle, which may be null.
        /// </summary>
        private LdtVisualStyle mVisualStyle = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReportOptions()
        {
            InitializeComponent();
            ApplyVisualStyle(CurrentVisualStyle.VisualStyle);
            // Settings are loaded before the radio-group handlers are attached below, so setting
            // each State here does not run the write-back handler, which would rebuild and
            // overwrite the stored sections halfway through loading. The text boxes already have
            // their TextChanged handlers from InitializeComponent, so filling them writes the same
            // text back.
            ReadPropertySettings();
            // All groups share one handler, which rereads every group rather than only the sender,
            // so a new group must be subscribed here and added to that handler and to
            // ReadPropertySettings.
            testSuiteMultipleRuns.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionSignals.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionLimits.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionResults.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionResultComment.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionSummaryIncludedItems.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionSummary.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionTables.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionLogEntries.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSectionSignature.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
            reportSummaryShowModuleIdentifiers.PropertyChanged += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
        }

        private void ReadPropertySettings()
        {
            // ************************* CUSTOMIZATION *************************************
            this.textBoxCustomCompanyName.Text = Properties.Settings.Default.ReportingCustomCompanyName;
            this.textBoxCustomReportTitle.Text = Properties.Settings.Default.ReportingCustomReportTitle;

            // ************************* SUMMARY *************************************
            if (Properties.Settings.Default.ReportingSummaryMinimumItems == Int32.MaxValue)
                reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Left;
            else if (Properties.Settings.Default.ReportingSummaryMinimumItems == 0)
                reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Right;
            else
                reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Middle;

            // ************************* SECTIONS *************************************
            SetRadioButtonGroupSelectionState(reportSectionResultComment, IsReportSectionActive(ReportSection.ResultComment));
            // Like the ResultComment row above, each row loads Middle when its section's bit is
            // set in ReportingActiveSections and Left when it is clear.
            SetRadioButtonGroupSelectionState(reportSectionResults, IsReportSectionActive(ReportSection.NamedValues));
            SetRadioButtonGroupSelectionState(reportSectionLimits, IsReportSectionActive(ReportSection.Limits));
            SetRadioButtonGroupSelectionState(reportSectionSignals, IsReportSectionActive(ReportSection.Signals));
            SetRadioButtonGroupSelectionState(reportSectionTables, IsReportSectionActive(ReportSection.Tables));
            SetRadioButtonGroupSelectionState(reportSectionLogEntries, IsReportSectionActive(ReportSection.LogLines));
            SetRadioButtonGroupSelectionState(reportSectionSignature, IsReportSectionActive(ReportSection.Signature));
            SetRadioButtonGroupSelectionState(reportSummaryShowModuleIdentifiers, IsReportSectionActive(ReportSection.ShowModuleInformation));
            // An ID of -1 selects the latest-runs setting and caption, and any other value selects
            // the current-run ones. The caption is fixed here once, but the handler checks the ID
            // again on every change.
            if (Properties.Settings.Default.ReportingLastResultID == -1)
            {
                testSuiteMultipleRuns.RadioButtonLeftText = Strings.ReportPrintingResultLatestOnly;
                // This is inverted: a true setting loads Left, which matches the handler, since
                // the handler stores true for Left.
                SetRadioButtonGroupSelectionState(testSuiteMultipleRuns, !Properties.Settings.Default.ReportingPrintLatestRunsOnly);
            }
            else
            {
                testSuiteMultipleRuns.RadioButtonLeftText = Strings.ReportPrintingResultPreselectedOnly;
                SetRadioButtonGroupSelectionState(testSuiteMultipleRuns, !Properties.Settings.Default.ReportingPrintCurrentRunOnly);
            }
            // This is not inverted: true loads Middle, and the handler stores true only for
            // Middle.
            SetRadioButtonGroupSelectionState(reportSectionSummaryIncludedItems, Properties.Settings.Default.ReportingSummaryPrintAllItems);
        }

        /// <summary>
        /// Returns whether the passed Report-Section is selected to be printed in Report.
        /// </summary>
        /// <param name="reportSection"></param>
        public static bool IsReportSectionActive(ReportSection reportSection)
        {
            // True only when every bit of the section value is set in the mask. For example, a
            // mask of 6 and a section value of 4 give 6 & 4 = 4, which is true, while a value of 1
            // gives 0, which is false. A section value of 0 always returns true.
            return (Properties.Settings.Default.ReportingActiveSections & (int)reportSection) == (int)reportSection;
        }

        /// <summary>
        /// Maps true to Middle and false to Left and never chooses Right. A null group is ignored.
        /// </summary>
        private void SetRadioButtonGroupSelectionState(ReportOptionsRadioButtonGroup radioButtonGroup, bool isSelected)
        {
            if (radioButtonGroup != null)
            {
                if (isSelected)
                {
                    radioButtonGroup.State = ReportOptionsRadiogroupCheckState.Middle;
                }
                else
                {
                    radioButtonGroup.State = ReportOptionsRadiogroupCheckState.Left;
                }
            }
        }

        /// <summary>
        /// For groups other than reportSectionSummary, returns the section's value when the group
        /// is in Middle and 0 for Left, Right or a null group, so the handler can add the results
        /// into one mask.
        /// </summary>
        private int GetReportSection(ReportOptionsRadioButtonGroup radioButtonGroup, ReportSection reportSection)
        {
            int value = 0;
            if (radioButtonGroup != null)
            {
                if (radioButtonGroup == this.reportSectionSummary)
                {
                    if (radioButtonGroup.State == ReportOptionsRadiogroupCheckState.Right)
                        value = (int)ReportSection.Summary;
                    else if (radioButtonGroup.State == ReportOptionsRadiogroupCheckState.Middle)
                        value = (int)ReportSection.Summary;
                    else
                        value = 0;
                }
                else
                {
                    if (radioButtonGroup.State == ReportOptionsRadiogroupCheckState.Middle)
                        value = (int)reportSection;
                    else
                        value = 0;
                }
            }
            return value;
        }

        private void reportOptionsRadioButtonGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes rebuild the settings, and other property names are ignored.
            if (e.PropertyName.Equals("State"))
            {
                // The mask is rebuilt from every group, not just the sender, and replaces
                // ReportingActiveSections whole, so any bit these groups do not produce is
                // cleared.
                int reportSections = 0;
                switch (reportSectionSummary.State)
                {
                    case ReportOptionsRadiogroupCheckState.Left:
                        // Left hides the summary: the minimum item count becomes Int32.MaxValue
                        // and no Summary flag is added.
                        Properties.Settings.Default.ReportingSummaryMinimumItems = Int32.MaxValue;
                        reportSections = 0;
                        break;
                    // On load, any stored minimum other than Int32.MaxValue or 0 shows as Middle.
                    // For example, a stored 5 loads as Middle and becomes 2 the next time any
                    // radio group changes.
                    case ReportOptionsRadiogroupCheckState.Middle:
                        Properties.Settings.Default.ReportingSummaryMinimumItems = 2;
                        reportSections = (int)ReportSection.Summary;
                        break;
                    case ReportOptionsRadiogroupCheckState.Right:
                        Properties.Settings.Default.ReportingSummaryMinimumItems = 0;
                        reportSections = (int)ReportSection.Summary;
                        break;
                }

                // The values are summed, which gives the same mask as OR only while each section
                // owns a distinct bit, as the & test in IsReportSectionActive also assumes.
                reportSections += GetReportSection(reportSectionResultComment, ReportSection.ResultComment);
                reportSections += GetReportSection(reportSectionResults, ReportSection.NamedValues);
                reportSections += GetReportSection(reportSectionLimits, ReportSection.Limits);
                reportSections += GetReportSection(reportSectionSignals, ReportSection.Signals);
                reportSections += GetReportSection(reportSectionTables, ReportSection.Tables);
                reportSections += GetReportSection(reportSectionLogEntries, ReportSection.LogLines);
                reportSections += GetReportSection(reportSectionSignature, ReportSection.Signature);
                reportSections += GetReportSection(reportSummaryShowModuleIdentifiers, ReportSection.ShowModuleInformation);
                Properties.Settings.Default.ReportingActiveSections = reportSections;

                // Writes the same run setting that the load chose for the current ID; the Left
                // position stores true.
                if (Properties.Settings.Default.ReportingLastResultID == -1)
                    Properties.Settings.Default.ReportingPrintLatestRunsOnly = (testSuiteMultipleRuns.State == ReportOptionsRadiogroupCheckState.Left);
                else
                    Properties.Settings.Default.ReportingPrintCurrentRunOnly = (testSuiteMultipleRuns.State == ReportOptionsRadiogroupCheckState.Left);
                Properties.Settings.Default.ReportingSummaryPrintAllItems = (reportSectionSummaryIncludedItems.State == ReportOptionsRadiogroupCheckState.Middle);

                // Listeners get the single name ReportSettings for any change and must reread the
                // settings they need.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ReportSettings"));
            }
        }

        private void textBoxCustomCompanyName_TextChanged(object sender, EventArgs e)
        {
            // Each edit stores the whole current text and notifies listeners, as the title box
            // does too.
            Properties.Settings.Default.ReportingCustomCompanyName = textBoxCustomCompanyName.Text;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("ReportSettings"));
        }

        private void textBoxCustomReportTitle_TextChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.ReportingCustomReportTitle = textBoxCustomReportTitle.Text;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("ReportSettings"));
        }

        #region ILdtVisualStyleSupport Members

        /// <summary>
        /// Applies the passed visual style to this control.
        /// </summary>
        /// <param name="visualStyle"></param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // The style is stored even when it is null, but only a non-null style is applied, so
            // passing null keeps the current look.
            mVisualStyle = visualStyle;
            if (mVisualStyle != null)
                mVisualStyle.ApplyVisualStyle(this);
        }

        #endregion // ILdtVisualStyleSupport Members

        /// <summary>
        /// Triggerd whenever a property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
