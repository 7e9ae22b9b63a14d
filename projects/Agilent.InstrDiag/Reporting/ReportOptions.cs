/*
 * Provides a user control that shows report settings as radio button groups and text boxes and
 * keeps them in step with an IUserSettings store. On construction, or when UserSettings is
 * assigned, ReadPropertySettings copies stored values into the controls. After that, changes to
 * the radio groups and text boxes are written straight back by event handlers, and the control
 * raises PropertyChanged with the name "ReportSettings". The parameterless constructor and the
 * UserSettings setter wrap the store in a TransactionalUserSettingsDecorator, so writes stay
 * pending until SaveSettings calls Commit. Report sections are kept as one integer of flags, built
 * from the group states and tested by the static IsReportSectionActive.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Reporting
{
  /// <summary>
  /// This class provides a controll for configuring report settings. 
  /// </summary>
  public class ReportOptions : UserControl, ILdtVisualStyleSupport, INotifyPropertyChanged
  {
    /// <summary>
    /// Last style passed to ApplyVisualStyle; may be null, in which case nothing is styled.
    /// </summary>
    private LdtVisualStyle visualStyle;
    /// <summary>
    /// Store that every handler reads from and writes to. It is wrapped in a transactional
    /// decorator only when set by the parameterless constructor or the UserSettings setter.
    /// </summary>
    private IUserSettings userSettings;
    /// <summary>
    /// True only while the UserSettings setter re-reads values, so the radio group handler ignores
    /// State changes it causes itself.
    /// </summary>
    private bool isReadingSettings;

    private GroupBox groupBox1;
    private CheckBox checkBoxSectionResults;
    private CheckBox checkBoxSectionTestSummary;
    private GroupBox groupBox2;
    private Panel panel1;
    private GroupBox groupBox3;
    private TextBox textBoxCustomCompanyName;
    private Panel panel2;
    private ReportOptionsRadioButtonGroup reportSectionSignals;
    private ReportOptionsRadioButtonGroup reportSectionLimits;
    private ReportOptionsRadioButtonGroup reportSectionResults;
    private ReportOptionsRadioButtonGroup testSuiteMultipleRuns;
    private ReportOptionsRadioButtonGroup reportSectionResultComment;
    private Panel panel3;
    private GroupBox groupBox4;
    private Panel panel4;
    private GroupBox groupBox5;
    private TextBox textBoxCustomReportTitle;
    private Label label3;
    private Label label1;
    private ReportOptionsRadioButtonGroup reportSectionSummary;
    private ReportOptionsRadioButtonGroup reportSectionSummaryIncludedItems;
    private ReportOptionsRadioButtonGroup reportSectionLogEntries;
    private ReportOptionsRadioButtonGroup reportSectionTables;
    private ReportOptionsRadioButtonGroup reportSectionSignature;
    private IContainer components = null;

    /// <summary>
    /// Constructor of the <see cref="ReportOptions"/> class.
    /// </summary>
    /// <param name="settings">userSettings object. This object
    /// must implement the <see cref="IUserSettings"/> interface.</param>
    public ReportOptions(IUserSettings settings)
    {
      // The given object is stored unwrapped, so writes go to it directly and SaveSettings commits
      // nothing unless it already is a TransactionalUserSettingsDecorator.
      userSettings = settings;
      Initialize();
    }

    /// <summary>
    /// Paramterless constructor.
    /// </summary>
    public ReportOptions()
    {
      // Wraps the shared settings instance for that key, so edits stay pending until SaveSettings.
      userSettings = new TransactionalUserSettingsDecorator(Agilent.InstrDiag.Ctrl.UserSettings.GetInstance("Reporting.Options.NotPassed"));
      Initialize();
    }

    private void Initialize()
    {
      // Controls must exist before styling and reading settings touch them.
      InitializeComponent();
      ApplyVisualStyle(CurrentVisualStyle.VisualStyle);
      // Reading runs before the handlers below are attached, so the State values it assigns are
      // not written back. The text boxes' TextChanged handlers are attached in
      // InitializeComponent, so filling them here does write their text back and raises
      // PropertyChanged.
      ReadPropertySettings();

      // register events.
      testSuiteMultipleRuns.PropertyChanged               += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionSignals.PropertyChanged                += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionLimits.PropertyChanged                 += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionResults.PropertyChanged                += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionResultComment.PropertyChanged          += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionSummaryIncludedItems.PropertyChanged   += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionSummary.PropertyChanged                += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);

      reportSectionTables.PropertyChanged                 += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionLogEntries.PropertyChanged             += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);
      reportSectionSignature.PropertyChanged              += new PropertyChangedEventHandler(reportOptionsRadioButtonGroup_PropertyChanged);


    }

    /// <summary>
    /// Save the current report setting. 
    /// </summary>
    public void SaveSettings()
    {
      // Only a decorator has pending changes to commit; an unwrapped store has already received
      // every write.
      if (userSettings is TransactionalUserSettingsDecorator)
      {
        ((TransactionalUserSettingsDecorator)userSettings).Commit();
      }
    }

    /// <summary>
    /// <see cref="UserSettings"/> for storing the report configuration
    /// </summary>
    public IUserSettings UserSettings
    {
      get 
      { 
        return userSettings; 
      }

      // Each assignment wraps the new value in a fresh decorator. Pending changes in the previous
      // decorator are not committed here.
      set
      {
        // decorate the user settings with a transational layer for delaying
        // changes until user confirms on the report options settings.
        userSettings = new TransactionalUserSettingsDecorator(value);

        // as we replace the user settings object do not forget to refesh all
        // property settings.
        isReadingSettings = true;
        try
        {
          // isReadingSettings suppresses the radio group handler during the re-read, and the
          // finally block clears it even if reading throws. The text box handlers do not check the
          // flag.
          ReadPropertySettings();
        }
        finally
        {
          isReadingSettings = false;
        }
      }
    }

    private void ReadPropertySettings()
    {
      // set up the defaults for Custom Company Name
      textBoxCustomCompanyName.Text = userSettings.Get("ReportingCustomCompanyName", "Agilent Technologies");

      // set up default value for Custom Report Title
      textBoxCustomReportTitle.Text = userSettings.Get("ReportingCustomReportTitle", ReportStrings.ReportPrintingHeaderTitle);


      // The stored minimum item count maps to three states: int.MaxValue gives Left, 0 gives
      // Right, and any other value gives Middle. For example, a stored 5 shows Middle and becomes
      // 2 the next time the handler writes settings.
      int summaryMinimum = userSettings.Get("ReportingSummaryMinimumItems", 2);
      if(summaryMinimum == int.MaxValue)
      {
        reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Left;
      }
      else if(summaryMinimum == 0)
      {
        reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Right;
      }
      else
      {
        reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Middle;
      }

      // initialize the user settings for section booleans
      SetRadioButtonGroupSelectionState(reportSectionResultComment,IsReportSectionActive(userSettings, ReportSection.ResultComment));
      SetRadioButtonGroupSelectionState(reportSectionResults,IsReportSectionActive(userSettings, ReportSection.NamedValues));
      SetRadioButtonGroupSelectionState(reportSectionLimits,IsReportSectionActive(userSettings, ReportSection.Limits));
      SetRadioButtonGroupSelectionState(reportSectionSignals,IsReportSectionActive(userSettings, ReportSection.Signals));

      SetRadioButtonGroupSelectionState(reportSectionTables,IsReportSectionActive(userSettings, ReportSection.Tables));
      SetRadioButtonGroupSelectionState(reportSectionLogEntries,IsReportSectionActive(userSettings, ReportSection.LogLines));
      SetRadioButtonGroupSelectionState(reportSectionSignature,IsReportSectionActive(userSettings, ReportSection.Signature));

      // determine test result mode
      if(userSettings.Get("ReportingLastResultID", -1) == -1)
      {
        testSuiteMultipleRuns.RadioButtonLeftText = ReportStrings.ReportPrintingResultLatestOnly;
        // Negated because Left means "only": a stored true gives isSelected false, which gives
        // Left. The handler writes Left back as true, so the mapping round-trips.
        SetRadioButtonGroupSelectionState(testSuiteMultipleRuns, !userSettings.Get("ReportingPrintLatestRunsOnly", true));
      }
      else
      {
        testSuiteMultipleRuns.RadioButtonLeftText = ReportStrings.ReportPrintingResultPreselectedOnly;
        SetRadioButtonGroupSelectionState(testSuiteMultipleRuns, !userSettings.Get("ReportingPrintCurrentRunOnly", true));
      }

      // determine summary mode
      SetRadioButtonGroupSelectionState(reportSectionSummaryIncludedItems, userSettings.Get("ReportingSummaryPrintAllItems", true));
    }

    /// <summary>
    /// Determines if a particular report section will be printed. This
    /// method reads the current setting from the user settings. Use this method
    /// for example, if the report engine has to know, if a specific section will
    /// be printed to the report.
    /// </summary>
    /// <param name="userSettings"><see cref="IUserSettings"/> object holding the currently
    /// configured report settings.</param>
    /// <param name="reportSection"><see cref="ReportSection"/> to check</param>
    /// <returns><see langword="true"/> if the report section is active, <see langword="false"/>
    /// otherwise.</returns>
    public static bool IsReportSectionActive(IUserSettings userSettings, ReportSection reportSection)
    {
      // The default applies when no value is stored.
      int activeSections = userSettings.Get("ReportingActiveSections", 1342);

      // True only if every bit of the section value is set. For example, a section value of 4 with
      // stored flags 6 gives 6 & 4 = 4, so it is active; with stored flags 3 it gives 0, so it is
      // inactive.
      return (activeSections & (int)reportSection) == (int)reportSection;
    }

    /// <summary>
    /// Null groups are skipped. true selects Middle and false selects Left, the same mapping the
    /// handler reads back through GetReportSection.
    /// </summary>
    private void SetRadioButtonGroupSelectionState(ReportOptionsRadioButtonGroup radioButtonGroup, bool isSelected)
    {
      if(radioButtonGroup != null)
      {
        if(isSelected)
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
    /// Returns the section's flag value when the group is on Middle, and 0 for any other state or a
    /// null group. The caller sums these values.
    /// </summary>
    private int GetReportSection(ReportOptionsRadioButtonGroup radioButtonGroup, ReportSection reportSection)
    {
      int result = 0;

      if (radioButtonGroup != null)
      {
        // check for a special case if we deal with the summary radio button group ...
        if(radioButtonGroup == this.reportSectionSummary)
        {
          // for the summary, a minimum item count of 0 prints the summary ...
          if(radioButtonGroup.State == ReportOptionsRadiogroupCheckState.Right)
          {
            result = 1;
          }
          // ... and so does a minimum item count of 2 ...
          else if(radioButtonGroup.State == ReportOptionsRadiogroupCheckState.Middle)
          {
            result = 1;
          }
          // ... and "no" overrules the entire summary result.
          else
          {
            result = 0;
          }
        }
        else
        {
          if (radioButtonGroup.State == ReportOptionsRadiogroupCheckState.Middle)
          {
            result = (int)reportSection;
          }
          else
          {
            result = 0;
          }
        }
      }

      return result;
    }

    private void reportOptionsRadioButtonGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any State change on any of the ten groups rewrites all of the keys below from the current
      // control states, not only the key for the group that changed.
      if(e.PropertyName.Equals("State") && !isReadingSettings)
      {
        // this method is called when the user changes any of the report settings. We read the
        // activate controls and store the result into the user settings.

        int activeReportSections = 0;

        // see how to determine the result count. This value must be stored into the settings
        // independant from other report settings.
        switch(reportSectionSummary.State)
        {

          // Left (never show the summary) is stored as int.MaxValue, and the summary adds nothing
          // to the flag total.
          case ReportOptionsRadiogroupCheckState.Left:
            UserSettings.Set("ReportingSummaryMinimumItems", int.MaxValue);
            activeReportSections = 0;
            break;

          case ReportOptionsRadiogroupCheckState.Middle:
            UserSettings.Set("ReportingSummaryMinimumItems", 2);
            // Middle and Right both add 1 to the flags, so the summary counts as active. They
            // differ only in the minimum item count, 2 or 0.
            activeReportSections = 1;
            break;

          case ReportOptionsRadiogroupCheckState.Right:
            UserSettings.Set("ReportingSummaryMinimumItems", 0);
            activeReportSections = 1;
            break;
        }

        // read the results from the report options. We must set the corresponding
        // bits in the ReportSection description to the value "1" for every option
        // that has been set to "true".
        activeReportSections += GetReportSection(reportSectionResultComment, ReportSection.ResultComment);
        // Adding works as a bitwise OR only as long as the flag values of these sections share no
        // bits with each other or with the 1 added for the summary.
        activeReportSections += GetReportSection(reportSectionResults, ReportSection.NamedValues);
        activeReportSections += GetReportSection(reportSectionLimits, ReportSection.Limits);
        activeReportSections += GetReportSection(reportSectionSignals, ReportSection.Signals);

        activeReportSections += GetReportSection(reportSectionTables, ReportSection.Tables);
        activeReportSections += GetReportSection(reportSectionLogEntries, ReportSection.LogLines);
        activeReportSections += GetReportSection(reportSectionSignature, ReportSection.Signature);


        // store the setting into the user settings.
        UserSettings.Set("ReportingActiveSections", activeReportSections);

        // set the latest / preselected option
        if(UserSettings.Get("ReportingLastResultID", -1) == -1)
        {
          // The same -1 test as in ReadPropertySettings picks the key. Left is stored as true,
          // which matches the negated read.
          UserSettings.Set("ReportingPrintLatestRunsOnly", testSuiteMultipleRuns.State == ReportOptionsRadiogroupCheckState.Left);
        }
        else
        {
          UserSettings.Set("ReportingPrintCurrentRunOnly", testSuiteMultipleRuns.State == ReportOptionsRadiogroupCheckState.Left);
        }

        // set the summary print option.
        UserSettings.Set("ReportingSummaryPrintAllItems", reportSectionSummaryIncludedItems.State == ReportOptionsRadiogroupCheckState.Middle);

        // Listeners get one notification per State change, after all keys have been written.
        if(PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("ReportSettings"));
        }
      }
    }



    private void textBoxCustomCompanyName_TextChanged(object sender, EventArgs e)
    {
      // Unlike the radio group handler, this one does not check isReadingSettings, so filling the
      // box from settings writes the same text back.
      UserSettings.Set("ReportingCustomCompanyName", textBoxCustomCompanyName.Text);
      if(PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs("ReportSettings"));
      }
    }

    private void textBoxCustomReportTitle_TextChanged(object sender, EventArgs e)
    {
      // Behaves like the company name handler: it writes on every keystroke and does not check
      // isReadingSettings.
      UserSettings.Set("ReportingCustomReportTitle", textBoxCustomReportTitle.Text);
      if(PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs("ReportSettings"));
      }
    }

    /// <summary>
    /// Applies the specified <see cref="LdtVisualStyle"/> to this control.
    /// </summary>
    /// <param name="visualStyle">LdtVisualStyle to use</param>
    public void ApplyVisualStyle(LdtVisualStyle visualStyle)
    {
      // The style is stored even when null, which leaves the control with its current look.
      this.visualStyle = visualStyle;
      if (this.visualStyle != null)
      {
        this.visualStyle.ApplyVisualStyle(this);
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Event get raised to notify the PropertyChanged event handler, 
    /// if &lt;ReportingOptions&gt; is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Only the components container is disposed here; child controls are released by the base
      // class.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Builds and lays out the child controls, with layout suspended until the end. The State
    /// values set here are only defaults: ReadPropertySettings overwrites them straight after,
    /// before the radio group handlers are attached.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportOptions));
      this.groupBox1 = new GroupBox();
      this.reportSectionSignature = new ReportOptionsRadioButtonGroup();
      this.reportSectionLogEntries = new ReportOptionsRadioButtonGroup();
      this.reportSectionTables = new ReportOptionsRadioButtonGroup();
      this.reportSectionSignals = new ReportOptionsRadioButtonGroup();
      this.reportSectionLimits = new ReportOptionsRadioButtonGroup();
      this.reportSectionResults = new ReportOptionsRadioButtonGroup();
      this.reportSectionResultComment = new ReportOptionsRadioButtonGroup();
      this.checkBoxSectionResults = new CheckBox();
      this.checkBoxSectionTestSummary = new CheckBox();
      this.groupBox2 = new GroupBox();
      this.testSuiteMultipleRuns = new ReportOptionsRadioButtonGroup();
      this.panel1 = new Panel();
      this.groupBox3 = new GroupBox();
      this.textBoxCustomCompanyName = new TextBox();
      this.label1 = new Label();
      this.panel2 = new Panel();
      this.panel3 = new Panel();
      this.groupBox4 = new GroupBox();
      this.reportSectionSummaryIncludedItems = new ReportOptionsRadioButtonGroup();
      this.reportSectionSummary = new ReportOptionsRadioButtonGroup();
      this.panel4 = new Panel();
      this.groupBox5 = new GroupBox();
      this.textBoxCustomReportTitle = new TextBox();
      this.label3 = new Label();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.reportSectionSignature);
      this.groupBox1.Controls.Add(this.reportSectionLogEntries);
      this.groupBox1.Controls.Add(this.reportSectionTables);
      this.groupBox1.Controls.Add(this.reportSectionSignals);
      this.groupBox1.Controls.Add(this.reportSectionLimits);
      this.groupBox1.Controls.Add(this.reportSectionResults);
      this.groupBox1.Controls.Add(this.reportSectionResultComment);
      this.groupBox1.Controls.Add(this.checkBoxSectionResults);
      this.groupBox1.Controls.Add(this.checkBoxSectionTestSummary);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.ForeColor = SystemColors.ControlText;
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // reportSectionSignature
      // 
      resources.ApplyResources(this.reportSectionSignature, "reportSectionSignature");
      this.reportSectionSignature.CaptionWidth = 128;
      this.reportSectionSignature.Name = "reportSectionSignature";
      this.reportSectionSignature.RadioButtonMiddlePosLeft = 264;
      this.reportSectionSignature.RadioButtonRightPosLeft = 408;
      this.reportSectionSignature.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // reportSectionLogEntries
      // 
      resources.ApplyResources(this.reportSectionLogEntries, "reportSectionLogEntries");
      this.reportSectionLogEntries.CaptionWidth = 128;
      this.reportSectionLogEntries.Name = "reportSectionLogEntries";
      this.reportSectionLogEntries.RadioButtonMiddlePosLeft = 264;
      this.reportSectionLogEntries.RadioButtonRightPosLeft = 408;
      this.reportSectionLogEntries.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // reportSectionTables
      // 
      resources.ApplyResources(this.reportSectionTables, "reportSectionTables");
      this.reportSectionTables.CaptionWidth = 128;
      this.reportSectionTables.Name = "reportSectionTables";
      this.reportSectionTables.RadioButtonMiddlePosLeft = 264;
      this.reportSectionTables.RadioButtonRightPosLeft = 408;
      this.reportSectionTables.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // reportSectionSignals
      // 
      resources.ApplyResources(this.reportSectionSignals, "reportSectionSignals");
      this.reportSectionSignals.CaptionWidth = 128;
      this.reportSectionSignals.Name = "reportSectionSignals";
      this.reportSectionSignals.RadioButtonMiddlePosLeft = 264;
      this.reportSectionSignals.RadioButtonRightPosLeft = 408;
      this.reportSectionSignals.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // reportSectionLimits
      // 
      resources.ApplyResources(this.reportSectionLimits, "reportSectionLimits");
      this.reportSectionLimits.CaptionWidth = 128;
      this.reportSectionLimits.Name = "reportSectionLimits";
      this.reportSectionLimits.RadioButtonMiddlePosLeft = 264;
      this.reportSectionLimits.RadioButtonRightPosLeft = 408;
      this.reportSectionLimits.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // reportSectionResults
      // 
      resources.ApplyResources(this.reportSectionResults, "reportSectionResults");
      this.reportSectionResults.CaptionWidth = 128;
      this.reportSectionResults.Name = "reportSectionResults";
      this.reportSectionResults.RadioButtonMiddlePosLeft = 264;
      this.reportSectionResults.RadioButtonRightPosLeft = 408;
      this.reportSectionResults.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // reportSectionResultComment
      // 
      resources.ApplyResources(this.reportSectionResultComment, "reportSectionResultComment");
      this.reportSectionResultComment.CaptionWidth = 128;
      this.reportSectionResultComment.Name = "reportSectionResultComment";
      this.reportSectionResultComment.RadioButtonMiddlePosLeft = 264;
      this.reportSectionResultComment.RadioButtonRightPosLeft = 408;
      this.reportSectionResultComment.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // checkBoxSectionResults
      // 
      resources.ApplyResources(this.checkBoxSectionResults, "checkBoxSectionResults");
      this.checkBoxSectionResults.Checked = true;
      this.checkBoxSectionResults.CheckState = CheckState.Checked;
      this.checkBoxSectionResults.Name = "checkBoxSectionResults";
      this.checkBoxSectionResults.UseVisualStyleBackColor = true;
      // 
      // checkBoxSectionTestSummary
      // 
      resources.ApplyResources(this.checkBoxSectionTestSummary, "checkBoxSectionTestSummary");
      this.checkBoxSectionTestSummary.Name = "checkBoxSectionTestSummary";
      this.checkBoxSectionTestSummary.UseVisualStyleBackColor = true;
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.testSuiteMultipleRuns);
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.ForeColor = SystemColors.ControlText;
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // testSuiteMultipleRuns
      // 
      resources.ApplyResources(this.testSuiteMultipleRuns, "testSuiteMultipleRuns");
      this.testSuiteMultipleRuns.CaptionWidth = 128;
      this.testSuiteMultipleRuns.Name = "testSuiteMultipleRuns";
      this.testSuiteMultipleRuns.RadioButtonMiddlePosLeft = 264;
      this.testSuiteMultipleRuns.RadioButtonRightPosLeft = 408;
      this.testSuiteMultipleRuns.State = ReportOptionsRadiogroupCheckState.Left;
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.textBoxCustomCompanyName);
      this.groupBox3.Controls.Add(this.label1);
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.ForeColor = SystemColors.ControlText;
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // textBoxCustomCompanyName
      // 
      resources.ApplyResources(this.textBoxCustomCompanyName, "textBoxCustomCompanyName");
      this.textBoxCustomCompanyName.Name = "textBoxCustomCompanyName";
      this.textBoxCustomCompanyName.TextChanged += new EventHandler(this.textBoxCustomCompanyName_TextChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // panel3
      // 
      resources.ApplyResources(this.panel3, "panel3");
      this.panel3.Name = "panel3";
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.reportSectionSummaryIncludedItems);
      this.groupBox4.Controls.Add(this.reportSectionSummary);
      resources.ApplyResources(this.groupBox4, "groupBox4");
      this.groupBox4.ForeColor = SystemColors.ControlText;
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.TabStop = false;
      // 
      // reportSectionSummaryIncludedItems
      // 
      resources.ApplyResources(this.reportSectionSummaryIncludedItems, "reportSectionSummaryIncludedItems");
      this.reportSectionSummaryIncludedItems.CaptionWidth = 128;
      this.reportSectionSummaryIncludedItems.Name = "reportSectionSummaryIncludedItems";
      this.reportSectionSummaryIncludedItems.RadioButtonMiddlePosLeft = 264;
      this.reportSectionSummaryIncludedItems.RadioButtonRightPosLeft = 408;
      this.reportSectionSummaryIncludedItems.State = ReportOptionsRadiogroupCheckState.Left;
      // 
      // reportSectionSummary
      // 
      resources.ApplyResources(this.reportSectionSummary, "reportSectionSummary");
      this.reportSectionSummary.CaptionWidth = 128;
      this.reportSectionSummary.Name = "reportSectionSummary";
      this.reportSectionSummary.RadioButtonMiddlePosLeft = 264;
      this.reportSectionSummary.RadioButtonRightPosLeft = 408;
      this.reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Middle;
      // 
      // panel4
      // 
      resources.ApplyResources(this.panel4, "panel4");
      this.panel4.Name = "panel4";
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.textBoxCustomReportTitle);
      this.groupBox5.Controls.Add(this.label3);
      resources.ApplyResources(this.groupBox5, "groupBox5");
      this.groupBox5.ForeColor = SystemColors.ControlText;
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.TabStop = false;
      // 
      // textBoxCustomReportTitle
      // 
      resources.ApplyResources(this.textBoxCustomReportTitle, "textBoxCustomReportTitle");
      this.textBoxCustomReportTitle.Name = "textBoxCustomReportTitle";
      this.textBoxCustomReportTitle.TextChanged += new EventHandler(this.textBoxCustomReportTitle_TextChanged);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // ReportOptions
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.panel3);
      this.Controls.Add(this.groupBox4);
      this.Controls.Add(this.panel4);
      this.Controls.Add(this.groupBox5);
      this.MinimumSize = new Size(548, 448);
      this.Name = "ReportOptions";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.groupBox4.ResumeLayout(false);
      this.groupBox5.ResumeLayout(false);
      this.groupBox5.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
