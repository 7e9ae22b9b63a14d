/*
 * Lets the user pick a test set and one or more instruments, then hands both to the host through
 * the ConfigurationSet event. ReadLDTConfig finds an XML file that deserializes as LDT_CONFIG, in
 * the "common" subfolder of the root path or else in the root itself, and loads it twice: once as
 * an object and once as a DataSet. InitConfFileList passes that data to the instruments control
 * according to the flags in Globals.gAppConf, then calls GenerateTestSetGrid to list the test set
 * files. The start button handler validates the chosen test set, marks the selected instruments
 * and saves the configuration with StoreLDTConfig. These steps share the fields _confFile,
 * _confSaveFile and _rootPath, plus static values in Globals, so the loading methods must run
 * before the start button is used.
 */
namespace Agilent.LabDeviceToolkit
{

    using Agilent.LabDeviceToolkit.Xml;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Security;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.Globalization;
    using Agilent.LabDeviceToolkit.Drawing;
    using Agilent.LabDeviceToolkit.Windows.Forms;
    using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
    using System.Linq;

    /// <summary>
    /// A user control holding the test set grid and the instruments control. It implements the
    /// visual style interface, so the host can restyle it through ApplyVisualStyle.
    /// </summary>
    public class UIConfiguration : UserControl, Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        #region UIAPI Delegates


        /// <summary>
        /// Raised at the end of the start button handler with the deserialized test set and the
        /// selected instruments array; that array is null if the instruments control returned none.
        /// </summary>
        public event EventHandler<ConfigurationEventArgs> ConfigurationSet;
        /// <summary>
        /// Carries the "UsingAt" status text followed by the names of the instruments that were
        /// marked as selected.
        /// </summary>
        public event EventHandler<StatusTextEventArgs> SetStatusString;

        /// <summary>
        /// Used by ShowMessageDialog to re-invoke itself on the UI thread through Control.Invoke.
        /// </summary>
        private delegate DialogResult ShowMessageDialogCall(string title, UIMessageDialog.Icons icon, string text, UIMessageDialog.Buttons buttons);

        #endregion
        #region Private Data Variables 

        /// <summary>
        /// Name of the subfolder under the root path that is searched first for the configuration
        /// file.
        /// </summary>
        private const string _commonDirectory = "common";

        /// <summary>
        /// Set by ReadLDTConfig. It is the base for test set paths in the start button handler and
        /// in GenerateTestSetGrid.
        /// </summary>
        string _rootPath = string.Empty;
        /// <summary>
        /// In-memory configuration. StoreLDTConfig writes it back to disk, and the start button
        /// handler updates its SELECTED flags and LAST_CONFIGURATION_FILE.
        /// </summary>
        LDT_CONFIG _confFile;      
        /// <summary>
        /// The same configuration file read as a DataSet, so the instruments control can bind its
        /// grid to it.
        /// </summary>
        DataSet _confDataSet;
        /// <summary>
        /// Fallback save folder for StoreLDTConfig. It is used only when _confSaveFile is null.
        /// </summary>
        DirectoryInfo _confSaveDir;
        /// <summary>
        /// Preferred save target for StoreLDTConfig. ReadLDTConfig replaces it with the file it
        /// actually found.
        /// </summary>
        FileInfo _confSaveFile;        
        /// <summary>
        /// Starts as the relative name "common". ReadLDTConfig turns it into an absolute folder, or
        /// into the root path when the subfolder is missing.
        /// </summary>
        string _commonDirectoryPath = _commonDirectory;
        /// <summary>
        /// Reset to true at the start of each ValidateTestSetXML call. ValidationCallBack sets it
        /// to false on any schema message.
        /// </summary>
        bool _selectedXmlValid = true;
        /// <summary>
        /// Collects schema messages, one per line, for the warning dialog shown by
        /// ValidateTestSetXML.
        /// </summary>
        string _validationMessage = string.Empty;
        /// <summary>
        /// Connection string resolved in hidden-grid mode. It is also inserted into the status
        /// text.
        /// </summary>
        string _connString = string.Empty;

        #endregion

        #region Software Graphics Rendering Support

        /// <summary>
        /// Current style, returned by VisualStyle. The Disposed handler below unsubscribes from its
        /// StyleChanged event.
        /// </summary>
        private Windows.Forms.VisualStyles.LdtVisualStyle _visualStyle;
     
        #endregion Software Graphics Rendering Support

        public UIConfiguration()
        {
            // InitializeComponent places uxConfiguration inside a tab page. The next lines take
            // the tab control off this control and attach the panel directly instead.
            InitializeComponent();

            // Configuration view will be shown first.
            Controls.Remove(uxTaskTab);
            // Adding the panel here removes it from its tab page parent, because a control can
            // have only one parent.
            Controls.Add(uxConfiguration);
            // Moves the panel to the front of the z-order among this control's children.
            Controls.SetChildIndex(uxConfiguration, 0);

            // Detach handler on dispose.
            Disposed += (c, e) =>
            {
                // Unsubscribes so that the style object no longer holds a reference to this
                // disposed control.
                if (_visualStyle != null)
                    _visualStyle.StyleChanged -= OnThemeStyleChanged;
            };           
            
            // applying default visual style to get rid of 'disabled' designer state
            ApplyVisualStyle(LdtClassicVisualStyleFactory.Create());
        }

        #region Public Methods
        
        
        public void SetApplicationName(String name)
        {
            // The name is stored globally and used as the title of the message dialogs shown by
            // this control.
            Globals.gApplicationName = name;
            uxHeader.Text = name; // Update the LDT header name with the loaded test set name.
        }
        public void SetSINumber(int number)
        {
            Globals.gSINumber = number;
        } 
        public void SetApplicationVersion(String version)
        {
            Globals.gApplicationVersion = version;
        }

        public void SetUIConfiguration(AppConfiguration appConfiguration)
        {        
            // Stored globally. Almost every other method here reads Globals.gAppConf, so this must
            // be called before InitConfFileList or the start button.
            Globals.gAppConf = appConfiguration;
            // check for Datadirectory and use te General data directory for displaying the 
            // lastly chosen Testset.
            if (Globals.gAppConf.DataDirectory != null)
            {
                // The global directories are copied only when set, so any existing value survives
                // a configuration that leaves them null.
                Globals.gDataDirectory = Globals.gAppConf.DataDirectory;
            }
            if (Globals.gAppConf.ExportDirectory != null)
            {
                Globals.gExportDirectory = Globals.gAppConf.ExportDirectory;
            }            
        }

        #endregion

        public LDT_CONFIG ReadLDTConfig(String rootPath)
        {
            // Loads the configuration and resets the save target, as in the two-argument overload
            // with neverStoreConfig set to false.
            return ReadLDTConfig(rootPath, false);
        }

        /// <summary>
        /// Returns the deserialized configuration, or null on any failure. With neverStoreConfig
        /// set to true, the previous _confFile and save folder are kept until a file is found. With
        /// it false, both are reset first, so a later StoreLDTConfig writes to
        /// common\LDT_Config.xml even when no file was found. Missing paths and unreadable XML show
        /// a warning and may end the application.
        /// </summary>
        public LDT_CONFIG ReadLDTConfig (String rootPath, Boolean neverStoreConfig)
        {
            // With a null path the message is formatted with an empty placeholder, because
            // string.Format renders a null argument as empty.
            if (rootPath == null)
            {
                Globals.ShowMessageBox(FindForm(),
                                       string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCouldNotFindPath), rootPath),
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);

                // The exit happens only when the global flag allows it. Either way, the method
                // returns null.
                if (Globals.IsAllowedToCallApplicationExit)
                {
                    Application.Exit();
                }
                return null;
            }
            if (!Directory.Exists(rootPath))
            {
                Globals.ShowMessageBox(FindForm(),
                                       string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCouldNotFindPath), rootPath),
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);

                if (Globals.IsAllowedToCallApplicationExit)
                {
                    Application.Exit();
                }
                return null;
            }
            // Example: for a root of C:\LDT, the folder C:\LDT\common is used if it exists;
            // otherwise C:\LDT is used.
            _commonDirectoryPath = Path.Combine(rootPath, _commonDirectory);
            if (!Directory.Exists(_commonDirectoryPath))
            {
                _commonDirectoryPath = rootPath;
            }
            _rootPath = rootPath;
            if (!neverStoreConfig)
            {
                // A fresh empty configuration with an empty instrument array, so a save still
                // produces a valid file.
                _confFile = new LDT_CONFIG();
                _confFile.INSTRUMENTS = new INSTRUMENT[] { };
                _confSaveDir = new DirectoryInfo(_commonDirectoryPath);
                _confSaveFile = new FileInfo(Path.Combine(_confSaveDir.FullName, "LDT_Config.xml"));
            }

            // The chosen file may have any .xml name in that folder. It becomes the save target,
            // so later saves go back to the file that was read.
            FileInfo saveFile = GetConfigurationFile(_commonDirectoryPath);
            if (saveFile == null)
            {
                // No message is shown when no suitable file exists. The caller only sees the null
                // result.
                return null;
            }
            _confSaveFile = saveFile;
            XmlSerializer configFileSerializer = new XmlSerializer(typeof(LDT_CONFIG));
            FileStream fileStream = null;

            try
            {
                // FileShare.ReadWrite lets the file open even while another handle has it open for
                // writing.
                fileStream = saveFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                _confFile = configFileSerializer.Deserialize(fileStream) as LDT_CONFIG;
            }
            catch (InvalidOperationException ex)
            {
                // XmlSerializer reports content errors as an InvalidOperationException, and the
                // underlying XML error is in its inner exception.
                Globals.ShowMessageBox(FindForm(),
                    string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorProblemInXmlFile), saveFile.Name, ex.Message, ex.InnerException.Message),
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);
                if (Globals.IsAllowedToCallApplicationExit)
                {
                    Application.Exit();
                }
                return null;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            // Read the file into a dataset for GUI visualisation
            _confDataSet = new DataSet("LDT_CONFIG");
            // The first stream was fully consumed by the serializer, so the file is opened again
            // for the DataSet.
            _confDataSet.Locale = CultureInfo.CurrentUICulture;
            FileStream configFileStream = null;
            try
            {
                configFileStream = saveFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                _confDataSet.ReadXml(configFileStream);
            }
            catch (IOException ex)
            {
                // Only an IOException is caught here. Unlike the earlier failure paths, this one
                // exits without checking IsAllowedToCallApplicationExit.
                Globals.ShowMessageBox(FindForm(),
                    string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorProblemInXmlFile), saveFile.Name, ex.Message, ex.InnerException?.Message),
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);

                // its assumed that a broken LDT_Config.xml file is unable to recover. if such a failure occurs, the application shall exit as configuration is enabled
                Application.Exit();
                return null;
            }
            finally
            {
                if (configFileStream != null)
                {
                    configFileStream.Close();
                }
            }
            // At this point _confFile, _confDataSet and _confSaveFile all describe the same file.
            return _confFile;
        }

        /// <summary>
        /// Loads the configuration, feeds the instruments control in one of three modes, then
        /// builds the test set grid. It is also called again after each instrument configuration
        /// change. If loading fails, the instruments control still receives whatever _confFile and
        /// _confDataSet currently hold.
        /// </summary>
        public void InitConfFileList(String rootPath)
        {
            if (ReadLDTConfig(rootPath) != null)
            {
                if (Globals.gAppConf != null)
                {
                    if (Globals.gAppConf.SimpleInstrumentGrid)
                    {
                        // Simple mode takes priority over hidden mode when both flags are set.
                        controlInstruments.InitInstruments(_confFile, _confDataSet, true);
                    }
                    else if (Globals.gAppConf.HideInstrumentGrid)
                    {
                        String instrumentType = String.Empty;
                        String connProtocol = String.Empty;
                        // In hidden-grid mode the instrument is looked up by name, and the first
                        // match fills the connection string, type and protocol.
                        if (Globals.gAppConf.RequestedInstrumentName.Length > 0)
                        {
                            foreach (INSTRUMENT instr in _confFile.INSTRUMENTS)
                            {
                                if (instr.INSTRUMENT_NAME == Globals.gAppConf.RequestedInstrumentName)
                                {
                                    _connString = instr.CONNECTION_STRING;
                                    instrumentType = instr.INSTRUMENT_TYPE;
                                    connProtocol = instr.INSTRUMENT_PROTOCOL;
                                    break;
                                }
                            }
                        }
                        // Each non-empty command-line value overrides the value found by name.
                        // Example: an instrument with protocol P plus a ConnectionProtocolType of
                        // Q gives Q.
                        if (Globals.gAppConf.InstrumentConnectionString.Length > 0)
                        {
                            _connString = Globals.gAppConf.InstrumentConnectionString;
                        }
                        if (Globals.gAppConf.TypeOfLabDevice.Length > 0)
                        {
                            instrumentType = Globals.gAppConf.TypeOfLabDevice;
                        }
                        if (Globals.gAppConf.ConnectionProtocolType.Length > 0)
                        {
                            connProtocol = Globals.gAppConf.ConnectionProtocolType;
                        }
                        // All three values must be non-empty. Otherwise a warning explains whether
                        // the named instrument was missing or the parameters were incomplete, and
                        // the application exits.
                        if (_connString.Length > 0 && instrumentType.Length > 0 && connProtocol.Length > 0)
                        {
                            controlInstruments.InitInstruments(_connString, instrumentType, connProtocol);
                        }
                        else
                        {
                            if (Globals.gAppConf.RequestedInstrumentName.Length > 0)
                            {
                                Globals.ShowMessageBox(FindForm(),
                                   string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorCouldNotFindInstrument), Globals.gAppConf.RequestedInstrumentName),
                                   UIMessageDialog.Icons.WarningIcon,
                                   UIMessageDialog.Buttons.Ok);
                            }
                            else
                            {
                                Globals.ShowMessageBox(FindForm(),
                                    Strings.ErrorIncorrectCommandLineParamUsage,
                                   UIMessageDialog.Icons.WarningIcon,
                                   UIMessageDialog.Buttons.Ok);
                            }

                            Application.Exit();
                        }
                        // Collapses the instruments panel, because the instrument was already
                        // chosen from the command line.
                        uxConfigurationSelection.Panel2Collapsed = true;
                    }
                    else
                    {
                        controlInstruments.InitInstruments(_confFile, _confDataSet, false);
                    }
                }
                else
                {
                    controlInstruments.InitInstruments(_confFile, _confDataSet, false);
                }
            }
            else
            {
                controlInstruments.InitInstruments(_confFile, _confDataSet, false);
            }

            // A NullReferenceException raised anywhere in this block, for example from a null
            // Globals.gAppConf, falls back to a plain grid build.
            try
            {
                if (Globals.gAppConf.TestSetFile != null)
                {
                    // The grid is still generated while hidden, so the row matching the
                    // command-line file can supply the title and description labels.
                    if (Globals.gAppConf.HideTestSetGrid)
                    {
                        // There was a testset defined on command line, so we don't show the set
                        // We still have will however to generate a hidden grid to find the defined testset
                        // and show all available options
                        panelPreTestset.Visible = true;
                        gridConfigurations.Visible = false;
                        uxConfigurationSelection.SplitterDistance = panelPreTestset.Height;
                    }
                    GenerateTestSetGrid();
                    foreach (DataGridViewRow row in gridConfigurations.Rows)
                    {
                        // Matches on the end of the file name, and the first match wins. Example:
                        // a command-line file named "AMySet.xml" matches a row "MySet.xml".
                        if (Globals.gAppConf.TestSetFile.Name.EndsWith(Convert.ToString(row.Cells[1].Value, CultureInfo.InvariantCulture)))
                        {
                            gridConfigurations.CurrentCell = null; // To avoid turning row header arrow into edit mode.
                            row.Selected = true;
                            // Cell 2 holds the test set title and cell 6 its description,
                            // following the column order built in GenerateTestSetGrid.
                            labelTestSetFile.Text = string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.TestSetFilenameFormat), row.Cells[2].Value, Globals.gAppConf.TestSetFile.Name);
                            labelTestSetDesc.Text = Convert.ToString(row.Cells[6].Value, CultureInfo.CurrentUICulture);
                            break;
                        }
                    }
                }
                else
                {
                    GenerateTestSetGrid();
                }
            }
            catch (NullReferenceException)
            {
                GenerateTestSetGrid();
            }
        }

        #region UI Element Handlers

        /// <summary>
        /// Shows the text from Globals.GenerateAboutDialogText in a notice dialog.
        /// </summary>
        private void AboutToolStripMenuItem_ClickEventHandler(Object sender, EventArgs e)
        {
            Globals.ShowMessageBox(FindForm(),
                   Globals.GenerateAboutDialogText(),
                   UIMessageDialog.Icons.NoticeIcon,
                   UIMessageDialog.Buttons.Ok);

        }



        /// <summary>
        /// Resolves the test set, persists the instrument selection and raises ConfigurationSet. A
        /// command-line test set in hidden-grid mode is used directly; otherwise the selected grid
        /// row is validated and loaded. An invalid or unloadable file stops the handler before
        /// ConfigurationSet is raised.
        /// </summary>
        private void buttonGo_ClickEventHandler(object sender, EventArgs e)
        {
            // GenerateTestSetGrid is where this handler is attached again. Until that runs,
            // selection changes no longer update the instrument filter.
            gridConfigurations.SelectionChanged -= gridConfigurations_SelectionChangedEventHandler;
            INSTRUMENT[] instruments = null;
            TESTSET testset = null;

            string statusText = string.Empty;

            if (Globals.gAppConf != null && Globals.gAppConf.TestSetFile != null)
            {
                if (Globals.gAppConf.HideTestSetGrid)
                {
                    // ValidateTestSetXML has already shown any schema errors, so the else branch
                    // only returns.
                    if (ValidateTestSetXML(Globals.gAppConf.TestSetFile.FullName))
                    {
                        testset = TESTSET.DeSerializeTestsetXML(Globals.gAppConf.TestSetFile.FullName);
                        statusText = string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.UsingAt), Globals.gAppConf.TestSetFile.Name, _connString);

                        if (testset == null)
                        {
                            // there has to be a testset at this point.
                            ShowMessageDialog(Globals.gApplicationName,
                                              UIMessageDialog.Icons.WarningIcon,
                                              string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorLoadingTestsetFromFile), Globals.gAppConf.TestSetFile.FullName),
                                              UIMessageDialog.Buttons.Ok);
                            // we shall shutdown the automation due to the mentioned error case.
                            Application.Exit();
                            return;
                        }
                        
                    }
                    else
                    {
                        // The validation error has already been displayed so just return and give user opportunity
                        // to either overrule or change test set file.
                        return;
                    }
                }
            }

            // The selection is saved only when the control returns an array whose first entry is
            // set.
            instruments = controlInstruments.GetSelectedInstruments();
            if (instruments != null && instruments[0] != null)
            {
                // Records the command-line file name when there is one; otherwise it takes the
                // "TestSet" cell of the selected row.
                _confFile.LAST_CONFIGURATION_FILE = (Globals.gAppConf != null && Globals.gAppConf.TestSetFile != null) ? Globals.gAppConf.TestSetFile.Name : Convert.ToString(gridConfigurations.SelectedRows[0].Cells["TestSet"].Value, CultureInfo.InvariantCulture);
                statusText = string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.UsingAt), _confFile.LAST_CONFIGURATION_FILE, _connString);

                // Every configured instrument's SELECTED flag is recomputed from scratch. Matched
                // names are appended to the status text with no separator; for example, selecting
                // A and B gives "...AB".
                foreach (INSTRUMENT conf in _confFile.INSTRUMENTS)
                {
                    conf.SELECTED = false;

                    foreach (INSTRUMENT configInstr in instruments)
                    {
                        if (configInstr.INSTRUMENT_NAME == conf.INSTRUMENT_NAME)
                        {
                            conf.SELECTED = true;
                            statusText += conf.INSTRUMENT_NAME;
                            break;
                        }
                    }
                }
                // The configuration is written before the status event is raised, so handlers see
                // the saved state on disk.
                StoreLDTConfig();
                SetStatusString?.Invoke(sender, new StatusTextEventArgs(statusText));
            }

            // testset is still null when no command-line file was used, or when it was used
            // outside hidden-grid mode. In that case the grid row is loaded from the folder the
            // grid was built from: TestsDirectory under the root path, or TestsDirectory itself
            // when it is absolute.
            if (testset == null)
            {
                // the file either does exist or doesn't matter, we shall continue.
                if (ValidateTestSetXML(Path.Combine(_rootPath, Globals.gAppConf.TestsDirectory, gridConfigurations.SelectedRows[0].Cells["Testset"].Value?.ToString())))
                {
                    // Path.Combine returns the second part unchanged when it is rooted, so an
                    // absolute TestsDirectory ignores _rootPath.
                    testset = TESTSET.DeSerializeTestsetXML(Path.Combine(_rootPath, Globals.gAppConf.TestsDirectory, gridConfigurations.SelectedRows[0].Cells["Testset"].Value?.ToString()));
                    if (testset == null)
                    {
                        // there has to be a testset at this point.
                        ShowMessageDialog(Globals.gApplicationName,
                                          UIMessageDialog.Icons.WarningIcon,
                                          string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorLoadingTestsetFromFile), Globals.gAppConf.TestSetFile.FullName),
                                          UIMessageDialog.Buttons.Ok);
                        // we shall shutdown the automation due to the mentioned error case.
                        Application.Exit();
                        return;
                    }

                    // Ensures there is an object to record the last test set in, even if no
                    // configuration was ever loaded.
                    if (_confFile == null)
                    {
                        _confFile = new LDT_CONFIG();
                        _confFile.INSTRUMENTS = new INSTRUMENT[] { };
                    }
                    // Overwrites the name set above with the grid cell value. "as string" yields
                    // null if the cell is not a string.
                    _confFile.LAST_CONFIGURATION_FILE = gridConfigurations.SelectedRows[0].Cells["Testset"].Value as string;
                    StoreLDTConfig();
                }
                else
                {
                    return;
                }
                
            }

            // The instruments argument can be null when the instruments control returned none.
            if (ConfigurationSet != null)
            {
                ConfigurationSet(sender, new ConfigurationEventArgs(testset, instruments));
            }            
        }
        private void controlInstruments_SelectedInstrumentsValidEventHandler(object sender, IsValidEventArgs e)
        {
            // The start button is enabled only while the instruments control reports a valid
            // selection.
            uxConfigurationStartButton.Enabled = e.IsValid;
        }
        
        private void controlInstruments_ConfigurationDoneEventHandler(object sender, EventArgs e)
        {
            // Restores the test set panel and the start button that ConfigurationMode hid.
            uxConfigurationSelection.Panel1Collapsed = false;
            uxConfigurationStartButton.Visible = true;
        }

        private void controlInstruments_ConfigurationModeEventHandler(object sender, EventArgs e)
        {
            // While instruments are being edited, the test set panel and the start button are
            // hidden.
            uxConfigurationSelection.Panel1Collapsed = true;
            uxConfigurationStartButton.Visible = false;
        }

        /// <summary>
        /// Replaces the instrument list, saves it, and then reloads everything through
        /// InitConfFileList. That reload reads the file just written and rebuilds both grids.
        /// </summary>
        private void controlInstruments_InstrumentConfigChangedEventHandler(object sender, InstrumentsEventArgs e)
        {
            if (_confFile == null)
            {
                _confFile = new LDT_CONFIG();
            }            
            _confFile.INSTRUMENTS = e.Instruments;
            StoreLDTConfig();
            InitConfFileList(_rootPath);
        }
        private void ExitToolStripMenuItem_ClickEventHandler(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void gridConfigurations_SelectionChangedEventHandler(object sender, EventArgs e)
        {
            // Cell 0 is the hidden Reference column holding the TESTSET object. Its instrument
            // context filters the instruments control.
            if (gridConfigurations.SelectedRows.Count == 1)
            {
                controlInstruments.SetInstrumentFilter(((TESTSET)gridConfigurations.SelectedRows[0].Cells[0].Value).INSTRUMENTCONTEXT);
            }
        }

        private void ToolStripMenuItem1_ClickEventHandler(object sender, EventArgs e)
        {
            // Looks for a localized variant of help\LabDeviceToolkit.chm under the application
            // path. An empty result is treated as a missing help file.
            String helpHTMLfileName = TestSetGlobalization.GetLocalizedFileName(Globals.gApplicationPath + "\\help\\LabDeviceToolkit.chm");

            if (0 < helpHTMLfileName.Length)
            {
                Help.ShowHelp(null, helpHTMLfileName, HelpNavigator.Topic);
            }
            else
            {
                Globals.ShowMessageBox(FindForm(),
                                        Strings.ErrorCouldNotFindHelpfile,
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);
            }
            
        }

        private void UIConfiguration_HelpRequestedEventHandler(object sender, HelpEventArgs e)
        {
            // F1 requests take the same path as the help menu item.
            ToolStripMenuItem1_ClickEventHandler(sender, e);
        }

        private void UIConfiguration_LoadEventHandler(object sender, EventArgs e)
        {
            // Gives the start button the initial focus, so Enter starts the run.
            uxConfigurationStartButton.Select();
        }

        /// <summary>
        /// Scans the top level of the folder for *.xml files whose root element XmlSerializer can
        /// read as LDT_CONFIG. The loop does not stop at a match, so with several candidates the
        /// last one enumerated is returned. Files that cannot be opened or are not well formed are
        /// skipped, and null is returned when none match.
        /// </summary>
        private static FileInfo GetConfigurationFile(String path)
        {
            FileInfo ldtConfigFile = null;
            DirectoryInfo commonDirectory = new DirectoryInfo(path);
            var ispecz = new XmlSerializer(typeof(LDT_CONFIG));
            foreach (FileInfo testSetFile in commonDirectory.GetFiles("*.xml", SearchOption.TopDirectoryOnly))
            {
                // check if file is readable
                FileStream xmlFileStream = null;
                try
                {
                    xmlFileStream = testSetFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                catch (UnauthorizedAccessException)
                {
                    // skip to next file
                    continue;
                }
                catch (SecurityException)
                {
                    // skip to next file
                    continue;
                }
                catch (IOException)
                {
                    // skip to next file
                    continue;
                }

                // check if file contains valid content
                XmlTextReader reader = new XmlTextReader(xmlFileStream);
                // A null resolver stops the reader from loading external resources such as DTDs
                // while it probes the file.
                reader.XmlResolver = null;
                try
                {
                    // CanDeserialize only checks the root element, so a matching file may still
                    // fail to deserialize later in ReadLDTConfig.
                    if (ispecz.CanDeserialize(reader))
                    {
                        // if the file can be read, check for contents that are valid
                        ldtConfigFile = testSetFile;
                    }
                }
                catch (XmlException)
                {
                    // not well-formed before its root element: skip to next file
                }
                reader.Close();
                xmlFileStream.Close();
            }
            return ldtConfigFile;
        }

        /// <summary>
        /// Returns one entry per file matching the pattern, each mapped to the path that
        /// TestSetGlobalization.GetLocalizedFileName gives for it.
        /// </summary>
        private static FileInfo[] FindPossibleTestSetFiles(DirectoryInfo searchDirectory, String fileExtension)
        {
            FileInfo[] files = searchDirectory.GetFiles(fileExtension, SearchOption.TopDirectoryOnly);

            var returnFiles = new List<FileInfo>(files.Length);
            foreach (FileInfo rawFile in files)
            {
                returnFiles.Add(new FileInfo(TestSetGlobalization.GetLocalizedFileName(rawFile.FullName)));
            }
            return returnFiles.ToArray();
        }
        /// <summary>
        /// Fills the test set grid from every .xml, .lts and .lrs file in the tests directory, then
        /// reselects the last-used file or the first row. A missing directory or an empty directory
        /// shows a warning and exits. Files that do not deserialize are left out without any
        /// message.
        /// </summary>
        private void GenerateTestSetGrid()
        {
            // Example: with TestsDirectory "tests" and a root of C:\LDT, the folder is
            // C:\LDT\tests; "D:\sets" is used as is.
            DirectoryInfo testsetDir = Path.IsPathRooted(Globals.gAppConf.TestsDirectory) ? new DirectoryInfo(Globals.gAppConf.TestsDirectory) :
                new DirectoryInfo(Path.Combine(_rootPath, Globals.gAppConf.TestsDirectory));
            if (!testsetDir.Exists)
            {
                Globals.ShowMessageBox(FindForm(),
                                       string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorNoTestsDirectory), testsetDir.FullName),
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);

                Application.Exit();
                return;
            }

            FileInfo[] xmlTestSetFiles = FindPossibleTestSetFiles(testsetDir, "*.xml");
            FileInfo[] ltsTestSetFiles = FindPossibleTestSetFiles(testsetDir, "*.lts");
            FileInfo[] lrsTestSetFiles = FindPossibleTestSetFiles(testsetDir, "*.lrs");
            var testsetFiles = new List<FileInfo>(xmlTestSetFiles.Length + ltsTestSetFiles.Length + lrsTestSetFiles.Length);
            testsetFiles.AddRange(xmlTestSetFiles);
            testsetFiles.AddRange(ltsTestSetFiles);
            testsetFiles.AddRange(lrsTestSetFiles);
            if (testsetFiles.Count == 0)
            {
                Globals.ShowMessageBox(FindForm(),
                                       string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ErrorTestsetNotFound), testsetDir.FullName),
                                       UIMessageDialog.Icons.WarningIcon,
                                       UIMessageDialog.Buttons.Ok);

                Application.Exit();
                return;
            }
            
            // creating the datasource for the gridConfigurations
            DataTable dt = new DataTable("Configuration files");
            dt.Locale = CultureInfo.CurrentUICulture;
            // The column order is relied on by index elsewhere: 0 holds the TESTSET object, 1 the
            // file name, 2 the title, 3 the mode, 4 the supported instruments, 5 the test count
            // and 6 the description.
            dt.Columns.Add("Reference", typeof(TESTSET)).Caption = Strings.Reference;
            dt.Columns.Add("TestSet").Caption = Strings.TestSet;
            dt.Columns.Add("Title").Caption = Strings.Title;
            dt.Columns.Add("Mode").Caption = Strings.Mode;
            dt.Columns.Add("Supported Instruments").Caption = Strings.SupportedInstruments;
            dt.Columns.Add("Number of tests").Caption = Strings.NumberOfTests;
            dt.Columns.Add("Description").Caption = Strings.Description;
            // Last configured test set to be reconfigured.
            String lastUsedTestSet = null;

            foreach (FileInfo info in testsetFiles)
            {
                TESTSET testset = TESTSET.DeSerializeTestsetXML(info.FullName);
                if (testset != null)
                {
                    DataRow row = dt.NewRow();

                    // Fill in the instrument requirements field.
                    row[0] = testset;
                    row[1] = info.Name;
                    row[2] = testset.NAME;
                    row[3] = testset.INSTRUMENTCONTEXT.INSTRUMENTSET;
                    if (testset.INSTRUMENTCONTEXT.INSTRUMENTSET == INSTRUMENTSET.NONE)
                    {
                        row[4] = Strings.None;
                    }
                    // INSTRUMENTFILTER is null if INSTRUMENTSET.ANY, which is the default, so make an explicit check.
                    else if (testset.INSTRUMENTCONTEXT.INSTRUMENTFILTER == null)
                    {
                        row[4] = Strings.Any;
                    }
                    else
                    {
           	            // Joins the filter types with the divider only between items. Example: X,
           	            // Y and Z give X, divider, Y, divider, Z.
           	            StringBuilder builder = new StringBuilder();
                        for (int i = 0; i < testset.INSTRUMENTCONTEXT.INSTRUMENTFILTER.Length; i++)
                        {
                            builder.Append(testset.INSTRUMENTCONTEXT.INSTRUMENTFILTER[i].INSTRUMENT_TYPEFILTER);
                            if(i < testset.INSTRUMENTCONTEXT.INSTRUMENTFILTER.Length - 1)
                            {
                                builder.Append(Strings.FilterDivider);
                            }
                        }
                        row[4] = builder.ToString();
                    }
                    row[5] = CountDefinedTest(testset.Items);
                    row[6] = testset.DESCRIPTION;
                    dt.Rows.Add(row);

                    // Compares exact file names against the name saved as LAST_CONFIGURATION_FILE.
                    if ((_confFile != null) && (_confFile.LAST_CONFIGURATION_FILE == info.Name))
                    {
                        lastUsedTestSet = row[1] as String;
                    }
                }
            }
            gridConfigurations.DataSource = dt;

            // Change the names of the columns.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Assumes the grid generated its columns from the table in the same order.
                gridConfigurations.Columns[i].HeaderText = dt.Columns[i].Caption;
            }

            // Widths and visibility are set before sorting. The sort by column 1 orders the rows
            // by file name.
            InitTestSetGrid();
            // Sort on 2nd column.
            gridConfigurations.Sort(gridConfigurations.Columns[1], ListSortDirection.Ascending);
            // Deselect the focused record
            gridConfigurations.ClearSelection();
            gridConfigurations.CurrentCell = null; // To avoid turning row header arrow into edit mode.

            // Select the presumably last used test set.
            if (lastUsedTestSet != null)
            {
                // Selects the matching row and scrolls to it only when it is not already on
                // screen.
                foreach (DataGridViewRow row in gridConfigurations.Rows)
                {
                    // I know the column order here...
                    if (Convert.ToString(row.Cells[1].Value, CultureInfo.InvariantCulture) == lastUsedTestSet)
                    {
                        row.Selected = true;
                        if (row.Displayed)
                        {
                            break;
                        }
                        gridConfigurations.FirstDisplayedScrollingRowIndex = row.Index;
                        break;
                    }
                }
            }

            // If no record is available, select the first one.
            if (gridConfigurations.SelectedRows.Count == 0)
            {
                // After the sort, this is the alphabetically first file name.
                if (gridConfigurations.Rows.Count > 0)
                {
                    gridConfigurations.Rows[0].Selected = true;
                }
            }

            if (gridConfigurations.SelectedRows.Count > 0)
            {
                // Applies the selected row's instrument filter directly, because the selection
                // handler is attached only afterwards.
                controlInstruments.SetInstrumentFilter(((TESTSET)gridConfigurations.SelectedRows[0].Cells[0].Value).INSTRUMENTCONTEXT);
                controlInstruments.SetInstrumentFilter(((TESTSET)gridConfigurations.SelectedRows[0].Cells[0].Value).INSTRUMENTCONTEXT);
            }
            // Register this one after refreshing.
            gridConfigurations.SelectionChanged += new EventHandler(gridConfigurations_SelectionChangedEventHandler);
        }
        /// <summary>
        /// Counts tests recursively. Each TEST counts one, each TESTGROUP adds the count of its
        /// TEST array, and items of any other exact type are ignored. Example: a TEST, a group of
        /// two TESTs and one other item give 3.
        /// </summary>
        private static int CountDefinedTest(Object[] items)
        {
            int count = 0;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetType() == typeof(TEST))
                {
                    count++;
                }
                else if (items[i].GetType() == typeof(TESTGROUP))
                {
                    count += CountDefinedTest(((TESTGROUP)items[i]).TEST);
                }
            }
            return count;
        }

        /// <summary>
        /// Sets column layout by index. The Reference column is always hidden, and simple mode also
        /// hides mode, supported instruments and test count. The description column fills the
        /// remaining width.
        /// </summary>
        private void InitTestSetGrid()
        {
            gridConfigurations.Columns[0].Visible = false;
            gridConfigurations.Columns[1].Width = 150;
            gridConfigurations.Columns[2].Width = 150;
            if ((Globals.gAppConf != null) && Globals.gAppConf.SimpleTestsetGrid)
            {
                gridConfigurations.Columns[3].Visible = false;
                gridConfigurations.Columns[4].Visible = false;
                gridConfigurations.Columns[5].Visible = false;
            }
            else
            {
                gridConfigurations.Columns[3].Width = 150;
                gridConfigurations.Columns[4].Width = 150;
                gridConfigurations.Columns[5].Width = 100;
            }
            gridConfigurations.Columns[6].MinimumWidth = 150;
            gridConfigurations.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }


        /// <summary>
        /// Writes _confFile as XML to _confSaveFile, or else to LDT_Config.xml in _confSaveDir.
        /// When neither is set, nothing is written. FileMode.Create truncates any existing file,
        /// and exceptions from opening or serializing reach the caller.
        /// </summary>
        private void StoreLDTConfig()
        {
            if (_confFile == null)
            {
                _confFile = new LDT_CONFIG();
            }

            // Default to empty array as LDT_CONFIG.INSTRUMENTS will otherwise be serialized as null.
            // which is fine and valid for it to be null, but some consumers may attempt to access this property without null-checking first.
            var conf = _confFile;
            if (conf.INSTRUMENTS == null)
            {
                conf.INSTRUMENTS = new INSTRUMENT[] { };
            }


            String saveFileName = null;
            if (_confSaveFile != null)
                saveFileName = _confSaveFile.FullName;
            else if (_confSaveDir != null)
                saveFileName = Path.Combine(_confSaveDir.FullName, "LDT_Config.xml");
            else
            {
                return;
            }
            FileStream file = File.Open(saveFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LDT_CONFIG));
                serializer.Serialize(file, _confFile);
            }
            finally
            {
                file?.Dispose();
            }                        
        }
        /// <summary>
        /// Called for each schema message raised while ValidateTestSetXML reads a file. It marks
        /// the file invalid and appends the message.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            _selectedXmlValid = false;
            _validationMessage += e.Message + Environment.NewLine;
        }
        /// <summary>
        /// Validates a test set file against the schema and returns whether it is valid, showing
        /// the collected messages on failure. A file named LabDeviceToolkit_TestSet.xsd is used
        /// when present; otherwise the schemas built into TESTSET are used. If the file cannot be
        /// parsed as plain XML, it is read again through a GZip stream. An XmlException during that
        /// second read reaches the caller.
        /// </summary>
        bool ValidateTestSetXML(string fullName)
        {
            XmlSchemaSet schemaCollection = new XmlSchemaSet();

            FileStream fileStream = null;
            GZipStream zipFile = null;
            // A relative TestsDirectory is resolved against the application path here, not against
            // _rootPath as the grid does.
            var SchemaName = (Path.IsPathRooted(Globals.gAppConf.TestsDirectory) == true)
                                ? Path.Combine(Globals.gAppConf.TestsDirectory, "LabDeviceToolkit_TestSet.xsd")
                                : Path.Combine(Globals.gApplicationPath, Globals.gAppConf.TestsDirectory, "LabDeviceToolkit_TestSet.xsd");
            if (File.Exists(SchemaName))
            {
                schemaCollection.Add(null, SchemaName);
            }
            else
            {
                using (var testsetSchema = TESTSET.GetTestsetSchema())
                    schemaCollection.Add(null, XmlReader.Create(testsetSchema));
                using (var jalterixSpecificTestsetSchema = TESTSET.GetJalterixSpecificSchema())
                    schemaCollection.Add(null, XmlReader.Create(jalterixSpecificTestsetSchema));
            }

            var xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.ValidationType = ValidationType.Schema;
            xmlReaderSettings.Schemas = schemaCollection;
            xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

            XmlReader xmlReader = XmlReader.Create(fullName, xmlReaderSettings);
            _selectedXmlValid = true;
            _validationMessage = String.Empty;
            try
            {
                while (xmlReader.Read()) ;
                xmlReader.Close();
            }
            catch (XmlException)
            {
                // Treats the file as GZip-compressed XML and validates the decompressed content
                // with the same settings.
                fileStream = new FileStream(
                        fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite
                    );
                zipFile = new GZipStream(
                        fileStream, CompressionMode.Decompress
                    );
                xmlReader = XmlReader.Create(zipFile, xmlReaderSettings);
                while (xmlReader.Read()) ;
                xmlReader.Close();
                zipFile.Close();
                fileStream.Close();
            }

            if (!_selectedXmlValid)
            {
                ShowMessageDialog(Globals.gApplicationName,
                                    UIMessageDialog.Icons.WarningIcon,
                                     "The selected xml testset definition file (" + fullName + ") is invalid:" +
                                    Environment.NewLine + Environment.NewLine +
                                     _validationMessage,
                                    UIMessageDialog.Buttons.Ok);
            }
            return _selectedXmlValid;
        }

        /// <summary>
        /// Public entry point for the host to open the help file, taking the same path as the help
        /// menu.
        /// </summary>
        public void HelpRequestedByUser()
        {
            ToolStripMenuItem1_ClickEventHandler(this, new EventArgs());
        }



        /// <summary>
        /// Shows a modal message box centred on this control and returns the button the user
        /// pressed. Calls from other threads are marshalled to the UI thread first.
        /// </summary>
        private DialogResult ShowMessageDialog(string title, UIMessageDialog.Icons icon, string text, UIMessageDialog.Buttons buttons)
        {
            if (InvokeRequired)
            {
                return (DialogResult)Invoke(new ShowMessageDialogCall(ShowMessageDialog), new object[] { title, icon, text, buttons });
            }

            var messageWindow = new UIMessageDialog { Text = title };
            messageWindow.SetIcon(icon);
            messageWindow.SetText(text);
            messageWindow.SetButtons(buttons);
            messageWindow.ShowInTaskbar = false;
            messageWindow.StartPosition = FormStartPosition.CenterParent;
            messageWindow.ShowDialog(this);
            return messageWindow.DialogResult;
        }

        #endregion

        #region Software Graphics Rendering Support

        /// <summary>
        /// Stores the style and applies colours and fonts to this control and its children. A null
        /// style throws ArgumentNullException. The menu and header use the global font when their
        /// own font is null.
        /// </summary>
        public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            if (visualStyle == null)
                throw new ArgumentNullException(nameof(visualStyle));

            _visualStyle = visualStyle;
            SetBackColor(_visualStyle.Global.BackColor);
         
            _visualStyle.ApplyVisualStyle(this, true);

            panelMenu.Height = _visualStyle.Menu.Height;
            uxMenu.Font = _visualStyle.Menu.Font == null ? _visualStyle.Global.Font : _visualStyle.Menu.Font;
            uxHeader.Font = _visualStyle.Header.Font == null ? _visualStyle.Global.Font : _visualStyle.Header.Font;
            labelAutoTestSet.Font = _visualStyle.Global.Font;
            labelTestSetDesc.Font = _visualStyle.Global.Font;
            labelTestSetFile.Font = _visualStyle.Global.Font;

            gridConfigurations.Font = _visualStyle.Global.Font;
            // Headers are at least 23 pixels and rows at least 22. Example: a font height of 18.6
            // rounds to 19, which gives 23 and 22; a height of 30.4 gives 30 for both.
            gridConfigurations.ColumnHeadersHeight = Math.Max(Convert.ToInt32(_visualStyle.Global.Font.GetHeight()), 23);
            gridConfigurations.RowTemplate.Height = Math.Max(Convert.ToInt32(_visualStyle.Global.Font.GetHeight()), 22);
            // RowTemplate affects only new rows, so the existing rows are resized by hand.
            foreach (DataGridViewRow row in gridConfigurations.Rows)
            {
                row.Height = gridConfigurations.RowTemplate.Height;
            }      

            uxMenu.Refresh();
            uxHeader.Refresh();
        } 

        /// <summary>
        /// Applies one background colour to this control and to the panels and split container
        /// panes it uses.
        /// </summary>
        private void SetBackColor(Color color)
        {
            BackColor = color;
            uxConfiguration.BackColor = color;            
            uxConfigurationSelection.BackColor = color;
            uxConfigurationSelection.Panel1.BackColor = color;
            uxConfigurationSelection.Panel2.BackColor = color;
            uxConfigurationButtons.BackColor = color;
        }

        /// <summary>
        /// Only a change to the menu style triggers a refresh here. Other style components are
        /// ignored.
        /// </summary>
        private void OnThemeStyleChanged(object sender, StyleChangedEventArgs e)
        {
            // Only update own style if any particular for UIConfiguration changed.            
            if (e.StyleComponent is MenuStyle)
            {
                uxMenu.Refresh();
            }
        }

        /// <summary>
        /// Returns the style last passed to ApplyVisualStyle, which the constructor sets to the
        /// classic style.
        /// </summary>
        public LdtVisualStyle VisualStyle
        {
            get
            {
                return _visualStyle;
            }
        }
        #endregion Software Graphics Rendering Support
        private void MenuStrip1_Paint(object sender, PaintEventArgs e)
        {
            // Draws the menu strip with the current style through LdtMenuStripRenderer.
            LdtMenuStripRenderer.Render(sender as MenuStrip, e.Graphics, e.ClipRectangle, _visualStyle);
        }

        private void uxMenu_DoubleClick(object sender, EventArgs e)
        {                                   
        }

        /// <summary>
        /// Shows the command-line help text in an enlarged 600 by 250 dialog. It reads
        /// Globals.gAppConf, so SetUIConfiguration must have run first.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            var messageWindow = new UIMessageDialog { Text = "LDT commandline arguments" };
            messageWindow.SetIcon(UIMessageDialog.Icons.NoticeIcon);
            messageWindow.SetText(Globals.gAppConf.GetCommandLineArgsDescription());
            messageWindow.SetButtons(UIMessageDialog.Buttons.Ok);
            messageWindow.ShowInTaskbar = false;
            messageWindow.Width = 600;
            messageWindow.Height = 250;
            messageWindow.StartPosition = FormStartPosition.CenterParent;
            messageWindow.ShowDialog(this);
        }

        #region Component Designer generated code

        /// <summary>
        /// Container for components; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.SplitContainer uxConfigurationSelection;
        private System.Windows.Forms.DataGridView gridConfigurations;
        private UIInstruments controlInstruments;
        private System.Windows.Forms.Label labelAutoTestSet;
        private System.Windows.Forms.ToolStripMenuItem FileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ExitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AboutToolStripMenuItem;
        private System.Windows.Forms.Panel panelPreTestset;
        private System.Windows.Forms.Label labelTestSetFile;
        private System.Windows.Forms.TabControl uxTaskTab;
        private System.Windows.Forms.TabPage pageConfiguration;
        private System.Windows.Forms.TabPage TabPage2;
        private UIXMLLogExplorer UixmlLogExplorer1;
        private System.Windows.Forms.OpenFileDialog EnDecryptFileDialog;
        private System.Windows.Forms.Label labelTestSetDesc;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
        private LdtGlobalHeader uxHeader;
        private System.Windows.Forms.MenuStrip uxMenu;
        private System.Windows.Forms.Panel uxConfigurationButtons;
        private System.Windows.Forms.Button uxConfigurationStartButton;
        private System.Windows.Forms.Panel Panel2;
        private System.Windows.Forms.Panel uxConfiguration;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call, not when called from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls, loads their layout and text from resources, and wires the
        /// event handlers. The grid is read-only with single full-row selection, which the handlers
        /// rely on when they read SelectedRows[0]. Layout is suspended while the controls are built
        /// and resumed at the end.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIConfiguration));
            this.uxConfigurationSelection = new System.Windows.Forms.SplitContainer();
            this.panelPreTestset = new System.Windows.Forms.Panel();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.labelTestSetDesc = new System.Windows.Forms.Label();
            this.labelTestSetFile = new System.Windows.Forms.Label();
            this.labelAutoTestSet = new System.Windows.Forms.Label();
            this.gridConfigurations = new System.Windows.Forms.DataGridView();
            this.controlInstruments = new UIInstruments();
            this.uxConfigurationButtons = new System.Windows.Forms.Panel();
            this.uxConfigurationStartButton = new System.Windows.Forms.Button();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.uxMenu = new System.Windows.Forms.MenuStrip();
            this.FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.AboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxTaskTab = new System.Windows.Forms.TabControl();
            this.pageConfiguration = new System.Windows.Forms.TabPage();
            this.uxConfiguration = new System.Windows.Forms.Panel();
            this.TabPage2 = new System.Windows.Forms.TabPage();
            this.UixmlLogExplorer1 = new UIXMLLogExplorer();
            this.EnDecryptFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.uxHeader = new LdtGlobalHeader();
            this.uxConfigurationSelection.Panel1.SuspendLayout();
            this.uxConfigurationSelection.Panel2.SuspendLayout();
            this.uxConfigurationSelection.SuspendLayout();
            this.panelPreTestset.SuspendLayout();
            this.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridConfigurations)).BeginInit();
            this.uxConfigurationButtons.SuspendLayout();
            this.panelMenu.SuspendLayout();
            this.uxMenu.SuspendLayout();
            this.uxTaskTab.SuspendLayout();
            this.pageConfiguration.SuspendLayout();
            this.uxConfiguration.SuspendLayout();
            this.TabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxConfigurationSelection
            // 
            resources.ApplyResources(this.uxConfigurationSelection, "uxConfigurationSelection");
            this.uxConfigurationSelection.Name = "uxConfigurationSelection";
            // 
            // uxConfigurationSelection.Panel1
            // 
            this.uxConfigurationSelection.Panel1.Controls.Add(this.panelPreTestset);
            this.uxConfigurationSelection.Panel1.Controls.Add(this.gridConfigurations);
            resources.ApplyResources(this.uxConfigurationSelection.Panel1, "uxConfigurationSelection.Panel1");
            // 
            // uxConfigurationSelection.Panel2
            // 
            this.uxConfigurationSelection.Panel2.Controls.Add(this.controlInstruments);
            // 
            // panelPreTestset
            // 
            this.panelPreTestset.Controls.Add(this.Panel2);
            this.panelPreTestset.Controls.Add(this.labelAutoTestSet);
            resources.ApplyResources(this.panelPreTestset, "panelPreTestset");
            this.panelPreTestset.Name = "panelPreTestset";
            // 
            // Panel2
            // 
            this.Panel2.Controls.Add(this.labelTestSetDesc);
            this.Panel2.Controls.Add(this.labelTestSetFile);
            resources.ApplyResources(this.Panel2, "Panel2");
            this.Panel2.Name = "Panel2";
            // 
            // labelTestSetDesc
            // 
            resources.ApplyResources(this.labelTestSetDesc, "labelTestSetDesc");
            this.labelTestSetDesc.Name = "labelTestSetDesc";
            // 
            // labelTestSetFile
            // 
            resources.ApplyResources(this.labelTestSetFile, "labelTestSetFile");
            this.labelTestSetFile.Name = "labelTestSetFile";
            // 
            // labelAutoTestSet
            // 
            resources.ApplyResources(this.labelAutoTestSet, "labelAutoTestSet");
            this.labelAutoTestSet.Name = "labelAutoTestSet";
            // 
            // gridConfigurations
            // 
            this.gridConfigurations.AllowUserToAddRows = false;
            this.gridConfigurations.AllowUserToDeleteRows = false;
            this.gridConfigurations.AllowUserToResizeRows = false;
            this.gridConfigurations.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.gridConfigurations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            resources.ApplyResources(this.gridConfigurations, "gridConfigurations");
            this.gridConfigurations.MultiSelect = false;
            this.gridConfigurations.Name = "gridConfigurations";
            this.gridConfigurations.ReadOnly = true;
            this.gridConfigurations.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.gridConfigurations.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridConfigurations.ShowEditingIcon = false;
            // 
            // controlInstruments
            // 
            resources.ApplyResources(this.controlInstruments, "controlInstruments");
            this.controlInstruments.InstrumentSelectionMode = default(INSTRUMENTSET);
            this.controlInstruments.Name = "controlInstruments";
            this.controlInstruments.SimpleInstrumentGrid = false;
            this.controlInstruments.ConfigurationMode += new System.EventHandler(this.controlInstruments_ConfigurationModeEventHandler);
            this.controlInstruments.ConfigurationDone += new System.EventHandler(this.controlInstruments_ConfigurationDoneEventHandler);
            this.controlInstruments.SelectedInstrumentsValid += new System.EventHandler<IsValidEventArgs>(this.controlInstruments_SelectedInstrumentsValidEventHandler);
            this.controlInstruments.InstrumentConfigChanged += new System.EventHandler<InstrumentsEventArgs>(this.controlInstruments_InstrumentConfigChangedEventHandler);
            // 
            // uxConfigurationButtons
            // 
            this.uxConfigurationButtons.Controls.Add(this.uxConfigurationStartButton);
            resources.ApplyResources(this.uxConfigurationButtons, "uxConfigurationButtons");
            this.uxConfigurationButtons.Name = "uxConfigurationButtons";
            // 
            // uxConfigurationStartButton
            // 
            resources.ApplyResources(this.uxConfigurationStartButton, "uxConfigurationStartButton");
            this.uxConfigurationStartButton.Name = "uxConfigurationStartButton";
            this.uxConfigurationStartButton.Click += new System.EventHandler(this.buttonGo_ClickEventHandler);
            // 
            // panelMenu
            // 
            this.panelMenu.Controls.Add(this.uxMenu);
            resources.ApplyResources(this.panelMenu, "panelMenu");
            this.panelMenu.Name = "panelMenu";
            // 
            // uxMenu
            // 
            this.uxMenu.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.uxMenu, "uxMenu");
            this.uxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileToolStripMenuItem,
            this.HelpToolStripMenuItem});
            this.uxMenu.Name = "uxMenu";
            this.uxMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.uxMenu.Paint += new System.Windows.Forms.PaintEventHandler(this.MenuStrip1_Paint);
            this.uxMenu.DoubleClick += new System.EventHandler(this.uxMenu_DoubleClick);
            // 
            // FileToolStripMenuItem
            // 
            this.FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExitToolStripMenuItem});
            this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
            resources.ApplyResources(this.FileToolStripMenuItem, "FileToolStripMenuItem");
            // 
            // ExitToolStripMenuItem
            // 
            this.ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            resources.ApplyResources(this.ExitToolStripMenuItem, "ExitToolStripMenuItem");
            this.ExitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_ClickEventHandler);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.ToolStripMenuItem1,
            this.ToolStripSeparator1,
            this.AboutToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            resources.ApplyResources(this.HelpToolStripMenuItem, "HelpToolStripMenuItem");
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // ToolStripMenuItem1
            // 
            this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            resources.ApplyResources(this.ToolStripMenuItem1, "ToolStripMenuItem1");
            this.ToolStripMenuItem1.Click += new System.EventHandler(this.ToolStripMenuItem1_ClickEventHandler);
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            resources.ApplyResources(this.ToolStripSeparator1, "ToolStripSeparator1");
            // 
            // AboutToolStripMenuItem
            // 
            this.AboutToolStripMenuItem.Name = "AboutToolStripMenuItem";
            resources.ApplyResources(this.AboutToolStripMenuItem, "AboutToolStripMenuItem");
            this.AboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_ClickEventHandler);
            // 
            // uxTaskTab
            // 
            this.uxTaskTab.Controls.Add(this.pageConfiguration);
            this.uxTaskTab.Controls.Add(this.TabPage2);
            resources.ApplyResources(this.uxTaskTab, "uxTaskTab");
            this.uxTaskTab.Name = "uxTaskTab";
            this.uxTaskTab.SelectedIndex = 0;
            // 
            // pageConfiguration
            // 
            this.pageConfiguration.Controls.Add(this.uxConfiguration);
            resources.ApplyResources(this.pageConfiguration, "pageConfiguration");
            this.pageConfiguration.Name = "pageConfiguration";
            this.pageConfiguration.UseVisualStyleBackColor = true;
            // 
            // uxConfiguration
            // 
            this.uxConfiguration.Controls.Add(this.uxConfigurationSelection);
            this.uxConfiguration.Controls.Add(this.uxConfigurationButtons);
            resources.ApplyResources(this.uxConfiguration, "uxConfiguration");
            this.uxConfiguration.Name = "uxConfiguration";
            // 
            // TabPage2
            // 
            this.TabPage2.Controls.Add(this.UixmlLogExplorer1);
            resources.ApplyResources(this.TabPage2, "TabPage2");
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.UseVisualStyleBackColor = true;
            // 
            // UixmlLogExplorer1
            // 
            resources.ApplyResources(this.UixmlLogExplorer1, "UixmlLogExplorer1");
            this.UixmlLogExplorer1.Name = "UixmlLogExplorer1";
            // 
            // EnDecryptFileDialog
            // 
            resources.ApplyResources(this.EnDecryptFileDialog, "EnDecryptFileDialog");
            // 
            // uxHeader
            // 
            resources.ApplyResources(this.uxHeader, "uxHeader");
            this.uxHeader.Image = ((System.Drawing.Image)(resources.GetObject("uxHeader.Image")));
            this.uxHeader.Mode = default(LdtGlobalHeaderMode);
            this.uxHeader.Name = "uxHeader";
            this.uxHeader.TintBeginColor = System.Drawing.Color.Transparent;
            this.uxHeader.TintEnabled = false;
            this.uxHeader.TintEndColor = System.Drawing.Color.Transparent;
            this.uxHeader.TransitionEnabled = true;
            // 
            // UIConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.uxHeader);
            this.Controls.Add(this.uxTaskTab);
            this.Controls.Add(this.panelMenu);
            this.Name = "UIConfiguration";
            this.Load += new System.EventHandler(this.UIConfiguration_LoadEventHandler);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UIConfiguration_HelpRequestedEventHandler);
            this.uxConfigurationSelection.Panel1.ResumeLayout(false);
            this.uxConfigurationSelection.Panel2.ResumeLayout(false);
            this.uxConfigurationSelection.ResumeLayout(false);
            this.panelPreTestset.ResumeLayout(false);
            this.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridConfigurations)).EndInit();
            this.uxConfigurationButtons.ResumeLayout(false);
            this.panelMenu.ResumeLayout(false);
            this.panelMenu.PerformLayout();
            this.uxMenu.ResumeLayout(false);
            this.uxMenu.PerformLayout();
            this.uxTaskTab.ResumeLayout(false);
            this.pageConfiguration.ResumeLayout(false);
            this.uxConfiguration.ResumeLayout(false);
            this.TabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
