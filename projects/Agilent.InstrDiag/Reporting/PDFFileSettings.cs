using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIControls;
using Agilent.InstrDiag.Resources;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Reporting
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    /// <summary>
    /// User control (editor) for the user settings regarding PDF file creation
    /// </summary>
    public class PDFFileSettings : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// May be null; then ReadSettings and WriteSettings do nothing, and FolderPath falls back
        /// to the desktop.
        /// </summary>
        IUserSettings userSettings;
        LdtVisualStyle visualStyle;
        /// <summary>
        /// Remembered so the FixedPDFFileNameDefault setter can tell whether the text box still
        /// shows the old default.
        /// </summary>
        private string fixedPDFFileNameDefault;
        /// <summary>
        /// Handed to the folder dialog as UserSettingsBaseName; it stays empty when the
        /// one-argument constructor is used.
        /// </summary>
        private string userSettingsName;

        private GroupBox groupBox6;
        private RadioButton fixedFileNameRadioButton;
        private RadioButton autoGenerateRadioButton;
        private TextBox fixedFileNameTextBox;
        private Label label2;
        private Panel panel5;
        private GroupBox groupBox1;
        private RadioButton lastSaveFolderRadioButton;
        private RadioButton desktopRadioButton;
        private Label label4;
        private Button setDefaultFileNameButton;
        private Button setFixedFolderButton;
        private RadioButton fixedFolderRadioButton;
        private TextBox fixedFolderTextBox;
        private ErrorProvider errorProvider;
        private IContainer components = null;

        /// <summary>
        /// A not serializable resulting folder type variant of PDFFileSettings.
        /// </summary>
        public enum FolderType { Desktop, Fixed, AsLastTime }

        /// <summary>
        /// Create an instance
        /// </summary>
        public PDFFileSettings(IUserSettings userSettings)
        {
            this.userSettings = userSettings;
            userSettingsName = string.Empty;
            // Shared setup for both constructors; userSettings and userSettingsName must already
            // be assigned, because Initialize reads the settings and wires the dialog with that
            // name.
            Initialize();
        }

        /// <summary>
        /// Create an instance
        /// </summary>
        public PDFFileSettings(IUserSettings userSettings, string userSettingsName)
        {
            this.userSettings = userSettings;
            this.userSettingsName = userSettingsName;
            Initialize();
        }

        private void Initialize()
        {
            // Must run first: every control used below is created here.
            InitializeComponent();

            // The error icons sit left of the radio buttons rather than beside the text boxes, so
            // a message appears even while the text box is disabled.
            errorProvider.SetIconAlignment(fixedFileNameRadioButton, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetIconPadding(fixedFileNameRadioButton, 2);
            errorProvider.SetIconAlignment(fixedFolderRadioButton, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetIconPadding(fixedFolderRadioButton, 2);

            // Makes each button 3 pixels taller than its text box and aligns the tops, so button
            // and box line up as one row.
            setDefaultFileNameButton.Height = fixedFileNameTextBox.Height + 3;
            setDefaultFileNameButton.Top = fixedFileNameTextBox.Top;
            setFixedFolderButton.Height = fixedFolderTextBox.Height + 3;
            setFixedFolderButton.Top = fixedFolderTextBox.Top;

            // The backing field is still null here, so the setter leaves the text box alone; the
            // next step copies the default into the box explicitly.
            FixedPDFFileNameDefault = "'Agilent Lab Advisor' Application Independent Instrument Diagnostic.pdf";
            fixedFileNameTextBox.Text = FixedPDFFileNameDefault;
            fixedFolderTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // Starting state (fixed name, desktop folder), later overridden by whatever
            // ReadSettings finds.
            fixedFileNameRadioButton.Checked = true;
            desktopRadioButton.Checked = true;

            // Enables or disables the name editor as the fixed-name option changes and
            // revalidates. CheckFixedFileName clears the old error first, so leaving this option
            // also removes its icon.
            fixedFileNameRadioButton.CheckedChanged += (a, b) =>
                {
                    fixedFileNameTextBox.Enabled = fixedFileNameRadioButton.Checked;
                    setDefaultFileNameButton.Enabled = fixedFileNameRadioButton.Checked;
                    CheckFixedFileName();
                };
            fixedFileNameTextBox.TextChanged += (a, b) => CheckFixedFileName();

            fixedFolderRadioButton.CheckedChanged += (a, b) =>
            {
                bool enabled = fixedFolderRadioButton.Checked;
                fixedFolderTextBox.Enabled = enabled;
                setFixedFolderButton.Enabled = enabled;
                CheckFixedPdfFolderPath();
            };
            // CheckedChanged only fires on a change, so the starting enable state is set directly;
            // with the desktop option checked, the fixed-folder controls start disabled.
            fixedFolderTextBox.Enabled = fixedFolderRadioButton.Checked;
            setFixedFolderButton.Enabled = fixedFolderRadioButton.Checked;

            setFixedFolderButton.Click += (a, b) =>
            {
                FolderBrowserDialogEx dlg = new FolderBrowserDialogEx();
                // The dialog starts at the current fixed folder only if that folder exists;
                // otherwise it opens at its own default.
                if (!string.IsNullOrEmpty(fixedFolderTextBox.Text) && Directory.Exists(fixedFolderTextBox.Text))
                {
                    dlg.SelectedPath = fixedFolderTextBox.Text;
                }
                dlg.UserSettingsBaseName = userSettingsName;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The fixed folder text box is read-only, so this dialog (or ReadSettings) is
                    // the only way its path changes.
                    fixedFolderTextBox.Text = dlg.SelectedPath;
                    CheckFixedPdfFolderPath();
                }
            };
            setDefaultFileNameButton.Click += (a, b) =>
            {
                fixedFileNameTextBox.Text = FixedPDFFileNameDefault;
                CheckFixedFileName();
            };

            // Settings are loaded before validation, so the error icons reflect the stored values,
            // not the defaults.
            ReadSettings();
            CheckFixedPdfFolderPath();
            CheckFixedFileName();
            
            // Update visualStyle 
            ApplyVisualStyle(CurrentVisualStyle.VisualStyle);
        }

        /// <summary>
        /// Interface to user settings
        /// Call ReadSettings and WriteSettings appropriately when changing this property to an instance 
        /// </summary>
        public IUserSettings UserSettings 
        { 
            get { return this.userSettings; }
            // Reads the new store at once but does not write the old one; callers must call
            // WriteSettings first if they want to keep the current values.
            set { this.userSettings = value; ReadSettings(); }
        }

        /// <summary>
        /// Type of the save folder
        /// </summary>
        public PDFFileSettings.FolderType SaveFolderKind
        {
            get
            {
                // Desktop wins, then last-used folder; anything else counts as Fixed.
                if (this.desktopRadioButton.Checked)
                {
                    return FolderType.Desktop;
                }
                else if (this.lastSaveFolderRadioButton.Checked)
                {
                    return FolderType.AsLastTime;
                }
                else
                {
                    return FolderType.Fixed;
                }
            }
            set
            {
                // Radio buttons in the same group box uncheck each other, so checking one is
                // enough to switch the choice.
                switch (value)
                {
                    case FolderType.Desktop:
                        desktopRadioButton.Checked = true;
                        break;

                    case FolderType.AsLastTime:
                        lastSaveFolderRadioButton.Checked = true;
                        break;

                    case FolderType.Fixed:
                        fixedFolderRadioButton.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Indicates whether the generation of file name should be automatically or using the proposed value.
        /// </summary>
        public bool IsAutoGenerateFileName
        {
            get
            {
                return this.autoGenerateRadioButton.Checked;
            }
            // Setting false only unchecks the auto option; it does not check the fixed-name option
            // itself.
            protected set
            {
                this.autoGenerateRadioButton.Checked = value;
            }
        }

        /// <summary>
        /// Indicates whether the pdf file should be saved in the desktop.
        /// </summary>
        public bool IsSaveOnDesktop
        {
            get
            {
                return this.desktopRadioButton.Checked;
            }
            protected set
            {
                // Only toggles between desktop and last-used folder; passing false never selects
                // the fixed folder.
                this.desktopRadioButton.Checked = value;
                this.lastSaveFolderRadioButton.Checked = !this.desktopRadioButton.Checked;
            }
        }

        /// <summary>
        /// Indicates whether the pdf file should be saved in the proposed path.
        /// </summary>
        public bool IsSaveFolderPath
        {
            get
            {
                return this.lastSaveFolderRadioButton.Checked;
            }
            protected set
            {
                // Mirror of IsSaveOnDesktop: false falls back to the desktop option.
                this.lastSaveFolderRadioButton.Checked = value;
                this.desktopRadioButton.Checked = !this.lastSaveFolderRadioButton.Checked;
            }
        }

        /// <summary>
        /// The file name used for saving the PDF file, if auto-generation is disabled
        /// </summary>
        public string FixedPDFFileName
        {
            get
            {
                return this.fixedFileNameTextBox.Text;
            }
            set
            {
                this.fixedFileNameTextBox.Text = value;
            }
        }

        /// <summary>
        /// Changing the default also updates the text box, but only while the box still shows the
        /// previous default. Example: box "A.pdf", default "A.pdf", new default "B.pdf" gives box
        /// "B.pdf"; if the user typed "C.pdf" it stays.
        /// </summary>
        public string FixedPDFFileNameDefault
        {
            get
            {
                return fixedPDFFileNameDefault;
            }
            set
            {
                if (fixedFileNameTextBox.Text == fixedPDFFileNameDefault)
                {
                    fixedFileNameTextBox.Text = value;
                }
                fixedPDFFileNameDefault = value;
            }
        }

        public string FolderPath
        {
            get
            {
                // Each path falls back to the desktop: when the desktop option is checked, when
                // there is no store, or when the key is missing.
                if (desktopRadioButton.Checked)
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                if (this.userSettings == null)
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                if (lastSaveFolderRadioButton.Checked)
                    return userSettings.Get<string>("LastPdfFolderPath", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

                else
                    return userSettings.Get<string>("FixedPdfFolderPath", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            }
            set
            {
                // Always writes the last-used folder, whatever option is selected; without a store
                // the value is dropped.
                if (this.userSettings != null)
                    userSettings.Set<string>("LastPdfFolderPath", value);
            }
        }

        /// <summary>
        /// Read all settings and assign them to the controls
        /// </summary>
        public void ReadSettings()
        {
            if (this.userSettings == null)
                return;

            // Each missing key falls back to the current control state, except the fixed folder
            // and folder kind, which fall back to the desktop.
            this.fixedFileNameTextBox.Text = this.userSettings.Get<string>("FixedPDFFileName", this.fixedFileNameTextBox.Text);
            this.fixedFolderTextBox.Text = this.userSettings.Get<string>("FixedPdfFolderPath", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // Assigning true checks the auto radio button, which unchecks the fixed one and so
            // disables its editor through the CheckedChanged handler.
            this.IsAutoGenerateFileName = this.userSettings.Get<bool>("IsAutoGenerateFileName", this.IsAutoGenerateFileName);
            this.SaveFolderKind = this.userSettings.Get<FolderType>("SaveFolderKind", FolderType.Desktop);

        }

        /// <summary>
        /// Write all settings from the controls to user settings
        /// </summary>
        public void WriteSettings()
        {
            if (userSettings == null)
                return;

            userSettings.Set<string>("FixedPDFFileName", this.fixedFileNameTextBox.Text);
            userSettings.Set<string>("FixedPdfFolderPath", this.fixedFolderTextBox.Text);
            userSettings.Set<bool>("IsAutoGenerateFileName", this.IsAutoGenerateFileName);
            // ReadSettings restores the folder choice only from SaveFolderKind; this key is
            // written but not read back here.
            userSettings.Set<bool>("IsSaveOnDesktop", this.IsSaveOnDesktop);
            userSettings.Set<FolderType>("SaveFolderKind", SaveFolderKind);
        }

        /// <summary>
        /// Checks for completeness and validity of fixed file name
        /// </summary>
        /// <returns>True when valid</returns>
        private bool CheckFixedFileName()
        {
            // Cleared up front so a stale message disappears, including when the fixed-name option
            // is not selected.
            errorProvider.SetError(fixedFileNameRadioButton, string.Empty);

            if (fixedFileNameRadioButton.Checked)
            {
                try
                {
                    if (string.IsNullOrEmpty(fixedFileNameTextBox.Text))
                    {
                        errorProvider.SetError(fixedFileNameRadioButton, Strings.ErrorFileNameMayNotBeEmpty);
                        return false;
                    }

                    // GetTempFileName creates an empty file with a unique name; deleting it and
                    // creating a directory of the same name gives a fresh, empty folder to test
                    // in.
                    string tempFolder = string.Empty;
                    try
                    {
                        tempFolder = Path.GetTempFileName();
                        File.Delete(tempFolder);
                        Directory.CreateDirectory(tempFolder);
                    }
                    catch
                    {
                        // Temporary folder could not be created.
                        // The file name length cannot be determined. Do not check.
                        return true;
                    }

                    try
                    {
                        // Creates and closes an empty file with the typed name inside that folder.
                        // Invalid characters or a too-long path throw here, and the outer catch
                        // shows the message.
                        string testPdfFileName = string.Format("{0}\\{1}", tempFolder, fixedFileNameTextBox.Text);
                        using (StreamWriter writer = File.CreateText(testPdfFileName))
                        {
                        }
                    }
                    finally
                    {
                        try
                        {
                            // Removes the test folder and its file; cleanup errors are swallowed
                            // so they cannot replace the real validation result.
                            Directory.Delete(tempFolder, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception exce)
                {
                    // The framework's exception text becomes the error shown next to the radio
                    // button.
                    errorProvider.SetError(fixedFileNameRadioButton, exce.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks for completeness and validity of fixed pdf folder path
        /// </summary>
        /// <returns>True when valid</returns>
        private bool CheckFixedPdfFolderPath()
        {
            errorProvider.SetError(fixedFolderRadioButton, string.Empty);

            if (fixedFolderRadioButton.Checked)
            {
                try
                {
                    // Listing the folder serves as the check: an empty, missing or inaccessible
                    // path throws, and its message is shown.
                    Directory.GetFiles(fixedFolderTextBox.Text);
                }
                catch (Exception exce)
                {
                    errorProvider.SetError(fixedFolderRadioButton, exce.Message);
                    return false;
                }
            }
            return true;
        }

        #region ILdtVisualStyleSupport Members

        /// <summary>
        /// Apply supplied visual style for the Reporting control.
        /// </summary>
        /// <param name="visualStyle">The visual style to be applied.</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // A null style is stored but nothing is applied.
            this.visualStyle = visualStyle;

            // Changing the visual theme of this user control and all it's subsequent child controls.
            if (this.visualStyle != null)
                this.visualStyle.ApplyVisualStyle(this);
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the ErrorProvider, so it is disposed here along with the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFFileSettings));
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.setDefaultFileNameButton = new System.Windows.Forms.Button();
            this.fixedFileNameRadioButton = new System.Windows.Forms.RadioButton();
            this.autoGenerateRadioButton = new System.Windows.Forms.RadioButton();
            this.fixedFileNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.setFixedFolderButton = new System.Windows.Forms.Button();
            this.fixedFolderRadioButton = new System.Windows.Forms.RadioButton();
            this.fixedFolderTextBox = new System.Windows.Forms.TextBox();
            this.lastSaveFolderRadioButton = new System.Windows.Forms.RadioButton();
            this.desktopRadioButton = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox6.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.setDefaultFileNameButton);
            this.groupBox6.Controls.Add(this.fixedFileNameRadioButton);
            this.groupBox6.Controls.Add(this.autoGenerateRadioButton);
            this.groupBox6.Controls.Add(this.fixedFileNameTextBox);
            this.groupBox6.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // setDefaultFileNameButton
            // 
            resources.ApplyResources(this.setDefaultFileNameButton, "setDefaultFileNameButton");
            this.setDefaultFileNameButton.Name = "setDefaultFileNameButton";
            this.setDefaultFileNameButton.UseVisualStyleBackColor = true;
            // 
            // fixedFileNameRadioButton
            // 
            resources.ApplyResources(this.fixedFileNameRadioButton, "fixedFileNameRadioButton");
            this.fixedFileNameRadioButton.Checked = true;
            this.fixedFileNameRadioButton.Name = "fixedFileNameRadioButton";
            this.fixedFileNameRadioButton.TabStop = true;
            this.fixedFileNameRadioButton.UseVisualStyleBackColor = true;
            // 
            // autoGenerateRadioButton
            // 
            resources.ApplyResources(this.autoGenerateRadioButton, "autoGenerateRadioButton");
            this.autoGenerateRadioButton.Name = "autoGenerateRadioButton";
            this.autoGenerateRadioButton.UseVisualStyleBackColor = true;
            // 
            // fixedFileNameTextBox
            // 
            resources.ApplyResources(this.fixedFileNameTextBox, "fixedFileNameTextBox");
            this.fixedFileNameTextBox.Name = "fixedFileNameTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.setFixedFolderButton);
            this.groupBox1.Controls.Add(this.fixedFolderRadioButton);
            this.groupBox1.Controls.Add(this.fixedFolderTextBox);
            this.groupBox1.Controls.Add(this.lastSaveFolderRadioButton);
            this.groupBox1.Controls.Add(this.desktopRadioButton);
            this.groupBox1.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // setFixedFolderButton
            // 
            resources.ApplyResources(this.setFixedFolderButton, "setFixedFolderButton");
            this.setFixedFolderButton.Name = "setFixedFolderButton";
            this.setFixedFolderButton.UseVisualStyleBackColor = true;
            // 
            // fixedFolderRadioButton
            // 
            resources.ApplyResources(this.fixedFolderRadioButton, "fixedFolderRadioButton");
            this.fixedFolderRadioButton.Name = "fixedFolderRadioButton";
            this.fixedFolderRadioButton.UseVisualStyleBackColor = true;
            // 
            // fixedFolderTextBox
            // 
            resources.ApplyResources(this.fixedFolderTextBox, "textBox2");
            this.fixedFolderTextBox.Name = "textBox2";
            this.fixedFolderTextBox.ReadOnly = true;
            // 
            // lastSaveFolderRadioButton
            // 
            resources.ApplyResources(this.lastSaveFolderRadioButton, "lastSaveFolderRadioButton");
            this.lastSaveFolderRadioButton.Name = "lastSaveFolderRadioButton";
            this.lastSaveFolderRadioButton.UseVisualStyleBackColor = true;
            // 
            // desktopRadioButton
            // 
            resources.ApplyResources(this.desktopRadioButton, "desktopRadioButton");
            this.desktopRadioButton.Checked = true;
            this.desktopRadioButton.Name = "desktopRadioButton";
            this.desktopRadioButton.TabStop = true;
            this.desktopRadioButton.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // PDFFileSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.groupBox6);
            this.Name = "PDFFileSettings";
            resources.ApplyResources(this, "$this");
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
