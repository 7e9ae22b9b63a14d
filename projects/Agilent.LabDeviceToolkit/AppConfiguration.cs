/*
 * Builds the application's start-up settings. The constructor records the executable's folder,
 * publishes it to Globals and picks data, export and log folders, either beside the executable or
 * under the per-user application data path. ParseCommandLineArgs walks the argument list once,
 * setting flags and values, and records failures in Valid and InValidDescription. Option /ofmode
 * reruns folder selection with a reset so those folders move into the application folder. Option
 * /xcode converts a testset file between plain xml and LRS form through the TESTSET serializers
 * and calls Application.Exit on success.
 */
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;

namespace Agilent.LabDeviceToolkit
{
    public class AppConfiguration : IVisibilityAware
    {

        /// <summary>
        /// Static, so every instance writes to the same "LDTCore" trace source.
        /// </summary>
        internal static TraceSource trace = new TraceSource("LDTCore");

        /// <summary>
        /// Set by the constructor. The three subfolder setters resolve their relative names against
        /// it, so it must hold the real path before they are assigned.
        /// </summary>
        public string ApplicationPath { get; set; } = string.Empty;

        /// <summary>
        /// Folder names relative to ApplicationPath. The setters leave them empty when the folder
        /// does not exist there.
        /// </summary>
        string driversDirectory;
        string datahandlerDirectory;
        string testsDirectory;

        /// <summary>
        /// The three append flags are set only by /am, /amr, /aml and /amt. The last flag is set
        /// only by /ofmode, and MayCreateSubfolders reads it.
        /// </summary>
        bool _appendTracing;
        bool _appendLoglines;
        bool _appendResults;
        bool _logIntoApplicationDirectory;

        /// <summary>
        /// The order here matters: Globals.gApplicationPath must be filled before SetDirectories,
        /// because the data and log paths are built from it.
        /// </summary>
        public AppConfiguration(){
            trace.TraceInformation(String.Format("{0}: AppConfiguration - Locked and loaded", DateTime.Now));

            FileInfo fiExecutable = new FileInfo(System.Windows.Forms.Application.ExecutablePath);
            ApplicationPath = fiExecutable.Directory.FullName;

            // StartupPath may end with a separator. Trimming it keeps later concatenation
            // single-separated; for example, "C:\App\" becomes "C:\App", and the data folder
            // becomes "C:\App\data".
            string fullDirName = System.Windows.Forms.Application.StartupPath;
            if (fullDirName.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullDirName = fullDirName.Substring(0, fullDirName.Length - 1);
            }
            Globals.gApplicationPath = fullDirName;

            // A reset of false only fills folders that are still null in Globals, so choices
            // already made there are kept.
            SetDirectories(false);
        }

        /// <summary>
        /// With reset false, only null Globals folders are filled; with reset true, all three are
        /// rebuilt. Missing data and log folders are created on disk, and the export folder is
        /// pointed at the same DirectoryInfo as the data folder.
        /// </summary>
        void SetDirectories(bool reset){
            // Computed once per call, so the data and log folders follow the same decision.
            bool mayCreateSubfolders = MayCreateSubfolders();

            if (Globals.gDataDirectory == null || reset){
                if (mayCreateSubfolders){
                    Globals.gDataDirectory = new DirectoryInfo(Globals.gApplicationPath + Path.DirectorySeparatorChar + "data");
                }else{
                    // Per-user fallback when MayCreateSubfolders returns false, for example when a
                    // non-administrator runs the executable without /ofmode.
                    Globals.gDataDirectory = new DirectoryInfo(System.Windows.Forms.Application.UserAppDataPath + Path.DirectorySeparatorChar + "data");
                }

                if (!Globals.gDataDirectory.Exists){
                    Globals.gDataDirectory.Create();
                }
            }

            if (Globals.gExportDirectory == null || reset){
                // The export folder reuses the data folder's object instead of getting a folder of
                // its own.
                Globals.gExportDirectory = Globals.gDataDirectory;
            }

            if (Globals.gLogDirectory == null || reset){
                if (mayCreateSubfolders){
                    Globals.gLogDirectory = new DirectoryInfo(Globals.gApplicationPath + Path.DirectorySeparatorChar + "log");
                }else{
                    Globals.gLogDirectory = new DirectoryInfo(System.Windows.Forms.Application.UserAppDataPath + Path.DirectorySeparatorChar + "log");
                }

                if (!Globals.gLogDirectory.Exists){
                    Globals.gLogDirectory.Create();
                }
            }
        }

        public string InstrumentConnectionString { get; set; } = string.Empty;
        public string TypeOfLabDevice { get; set; } = string.Empty;
        public string ConnectionProtocolType { get; set; } = string.Empty;

        /// <summary>
        /// Holds the message of the latest failing argument; each later failure overwrites the
        /// earlier text.
        /// </summary>
        public string InValidDescription { get; private set; } = string.Empty;
        public string RequestedInstrumentName { get; private set; } = string.Empty;

        public bool SimpleLogin { get; set; }

        public FileInfo TestSetFile { get; set; }

        public bool AskUserAboutControllerDisconnect { get; set; }
        public bool AutoQuitAfterTestrun { get; set; }
        public bool AutoQuitAfterSuccessfulTestrun { get; set; }
        public bool AutoStartTestset { get; set; }

        /// <summary>
        /// True when at least one argument was passed, even if none of them was recognised.
        /// </summary>
        public bool CommandLineArgsSpecified { get; private set; }

        /// <summary>
        /// Filled only by /d and /e, and null after a missing folder is named there. These
        /// properties are separate from Globals.gDataDirectory and gExportDirectory, which
        /// SetDirectories fills.
        /// </summary>
        public DirectoryInfo DataDirectory { get; set; }
        public DirectoryInfo ExportDirectory { get; set; }

        public string DriverDirectory { 
            get{
                return driversDirectory;
            }
            set{
                driversDirectory = value;
                // Path.Combine returns the value itself when it is rooted, so an absolute path is
                // checked as is. A relative name such as "drivers" is checked as
                // "<ApplicationPath>\drivers". A null value makes Path.Combine throw.
                if (!Directory.Exists(Path.Combine(ApplicationPath, value))){
                    driversDirectory = string.Empty;
                }
            }
        }

        public string DatahandlerDirectory {
            get{
                return datahandlerDirectory;
            }
            set{
                datahandlerDirectory = value;
                if (!Directory.Exists(Path.Combine(ApplicationPath, value))){
                    datahandlerDirectory = string.Empty;
                }
            }
        }

        /// <summary>
        /// The /f option falls back to a file under this folder, so this should be assigned before
        /// ParseCommandLineArgs runs.
        /// </summary>
        public string TestsDirectory {
            get{
                return testsDirectory;
            }
            set{
                testsDirectory = value;
                if (!Directory.Exists(Path.Combine(ApplicationPath, value))){
                    testsDirectory = string.Empty;
                }
            }
        }

        public bool GetConnectionFromUser { get; private set; }
        public bool HideInstrumentGrid { get; private set; }
        public bool HideResultTab { get; private set; }
        public bool HideTestSetGrid { get; private set; }
        public bool SimpleInstrumentGrid { get; private set; }
        public bool SimpleTestsetGrid { get; private set; }
        /// <summary>
        /// Set true at the start of parsing and only ever set false inside the loop, so one failing
        /// argument leaves the whole configuration invalid.
        /// </summary>
        public bool Valid { get; private set; }
        public bool ViewLogMode { get; private set; }

        public bool AppendTracing { get { return _appendTracing; } }
        public bool AppendLoglines { get { return _appendLoglines; } }
        public bool AppendResults { get { return _appendResults; } }
        public bool LogIntoApplicationDirectory { get { return _logIntoApplicationDirectory; } }

        /// <summary>
        /// Returns true when the running executable's path ends with "LabDeviceToolkit.exe" (a
        /// case-sensitive comparison) and the current Windows user is in the Administrators role,
        /// or when /ofmode has already set LogIntoApplicationDirectory. Otherwise it returns false.
        /// </summary>
        bool MayCreateSubfolders(){
            if (System.Windows.Forms.Application.ExecutablePath.EndsWith("LabDeviceToolkit.exe")){
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                if (new WindowsPrincipal(identity).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator)){
                    return true;
                }
            }

            if (LogIntoApplicationDirectory){
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a fixed literal that is separate from the switch in ParseCommandLineArgs, so a
        /// new option has to be added in both places.
        /// </summary>
        public string GetCommandLineArgsDescription(){
            string usage = @"LDT command line arguments:

filename		Open the given file in the log viewer
/i		Instrument connection string e.g. IP address
/f file.xml		Testset file to be loaded (*.xml,*.lrs,*.lts)
/s		Simple login (don't show the LDT login screen)
/t instrtype	Instrument type e.g. IxteVex
/p protocol	Instrument connection protocol e.g. NETLICOP
/v		Start LDT in log viewer mode
/c		Enable asking the user to enter the connection information
/w		Ask the user if another control software has disconnected from
		the instrument
/ht		Hide the test selection grid
/hts		Show a simplified test selection grid
/hi		Hide the instrument selection grid
/hip		Show a simplified instrument selection grid
/hv		Hide the result tab if available
/xcode file.lrs	Convert the given .lrs file to plain xml
/d directory	Set the data directory
/e directory	Set the export directory
/n instrname	Specify the instrument name of the instrument to connect to
/a		Auto start the test set
/q		Auto quit after the test run was finished, no matter if tests passed of railed
/qpr		Auto quit after the test run was finished with status Passed or Done
/am		Append Mode, keeps all existing data (loglines, tracing and results)
		if a *.lrs file was loaded as testset
/amr		Append Mode, keeps the existing results if a *.lrs file was loaded
		as testset
/aml		Append Mode, keeps the existing loglines if a *.lrs file was loaded
		as testset
/amt		Append Mode, keeps the existing tracing messages if a *.lrs file was
		loaded as testset
/ofmode		Order Fulfilment mode, store logfiles in log folder in application directory";

            return usage;
        }

        /// <summary>
        /// Each argument is lowercased for matching. Options that take a value advance i so the
        /// loop skips the consumed element. An empty collection yields Valid with
        /// CommandLineArgsSpecified false and nothing else changed.
        /// </summary>
        public void ParseCommandLineArgs(ReadOnlyCollection<string> commandLineArgs){

            // Registers this instance globally before any option runs, so code reached from here
            // sees it through Globals.gAppConf.
            Globals.gAppConf = this; // make sure the config object is the global one

            if (commandLineArgs.Count > 0){
                CommandLineArgsSpecified = true;
                Valid = true;

                for (int i = 0; i < commandLineArgs.Count; i++){
                    // Only this lowercased copy is matched against the switch. Values read through
                    // commandLineArgs[i] keep their original case, but the default branch uses the
                    // lowercased text as a path.
                    string arg = commandLineArgs[i].ToLowerInvariant();

                    FileInfo fi;
                    string fileName;

                    switch (arg){
                            case "/i":
                                // This check makes sure a next element exists. With Count 2, "/i"
                                // at index 0 passes (0 < 1), and index 1 becomes the value. "/i"
                                // as the last argument fails (1 < 1 is false). The value is taken
                                // as is, even if it starts with "/".
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    InstrumentConnectionString = commandLineArgs[i];
                                }else{
                                    Valid = false;
                                    InValidDescription = "Missing value for command line parameter /I";
                                }
                                break;

                            case "/f":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;

                                    fileName = commandLineArgs[i];
                                    fi = new FileInfo(fileName);

                                    // When the path does not exist as given, a leading backslash
                                    // is ensured and the file is looked up under the tests folder.
                                    // For example, "set.xml" becomes ApplicationPath + "\" +
                                    // testsDirectory + "\set.xml".
                                    if (!fi.Exists){
                                        if (!fileName.StartsWith("\\")){
                                            fileName = "\\" + fileName;
                                        }

                                        try{
                                            // FileInfo throws NotSupportedException for some
                                            // malformed paths, such as a colon inside the name. In
                                            // that case fi keeps the first, missing FileInfo, and
                                            // the check below reports the file as not found.
                                            fi = new FileInfo(ApplicationPath + "\\" + testsDirectory + fileName);
                                        }catch(NotSupportedException){
                                        }

                                        if (fi == null || !fi.Exists){
                                            Valid = false;
                                            InValidDescription = "Could not find xml configuration file " + fileName;
                                            // Leaves the switch before TestSetFile is assigned, so
                                            // any value from an earlier argument stays.
                                            break;
                                        }
                                    }

                                    TestSetFile = fi;
                                }else{
                                    Valid = false;
                                    InValidDescription = "Missing value for command line parameter /F";
                                }
                                break;

                            case "/s":
                                SimpleLogin = true;
                                break;

                            case "/t":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    TypeOfLabDevice = commandLineArgs[i];
                                }else{
                                    Valid = false;
                                    InValidDescription = "Missing value for command line parameter /T";
                                }
                                break;

                            case "/p":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    ConnectionProtocolType = commandLineArgs[i];
                                }else{
                                    Valid = false;
                                    InValidDescription = "Missing value for command line parameter /P";
                                }
                                break;

                            // ViewLogMode is set even when no file follows. A following element is
                            // always consumed as the file name, tried first as given and then
                            // under ApplicationPath\log. If both fail, TestSetFile is cleared.
                            case "/v":
                                ViewLogMode = true;
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    fileName = commandLineArgs[i];
                                    fi = new FileInfo(fileName);
                                    if (!fi.Exists){
                                        fi = new FileInfo(ApplicationPath + "\\log\\" + fileName);
                                        if (!fi.Exists){
                                            TestSetFile = null;
                                            break;
                                        }else{
                                            TestSetFile = fi;
                                        }
                                    }else{
                                        TestSetFile = fi;
                                    }
                                }
                                break;

                            case "/c":
                                GetConnectionFromUser = true;
                                break;

                            case "/w":
                                AskUserAboutControllerDisconnect = true;
                                break;

                            case "/ht":
                                HideTestSetGrid = true;
                                break;

                            case "/hts":
                                SimpleTestsetGrid = true;
                                break;

                            case "/hi":
                                HideInstrumentGrid = true;
                                break;

                            case "/hip":
                                SimpleInstrumentGrid = true;
                                break;

                            case "/hv":
                                HideResultTab = true;
                                break;

                            // On success the conversion runs during parsing, and Application.Exit
                            // is called. The loop still goes on through the remaining arguments.
                            // The lookup order matches /v: first as given, then under
                            // ApplicationPath\log.
                            case "/xcode":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;

                                    fileName = commandLineArgs[i];
                                    fi = new FileInfo(fileName);

                                    if (!fi.Exists){
                                        fi = new FileInfo(ApplicationPath + "\\log\\" + fileName);
                                        if (fi.Exists){
                                            if (EnDecryptFiles(fi)){
                                                System.Windows.Forms.Application.Exit();
                                            }else{
                                                Valid = false;
                                                InValidDescription = "Could not (de)serialize file " + fileName;
                                            }
                                        }else{
                                            Valid = false;
                                            InValidDescription = "Could not find file " + fileName;
                                        }
                                    }else{
                                        if (EnDecryptFiles(fi)){
                                            System.Windows.Forms.Application.Exit();
                                        }else{
                                            Valid = false;
                                            InValidDescription = "Could not (de)serialize file " + fileName;
                                        }
                                    }
                                }
                                break;

                            // The folder must already exist, because it is not created here. A
                            // missing folder leaves the property null and marks the configuration
                            // invalid.
                            case "/d":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    fileName = commandLineArgs[i];
                                    DataDirectory = new DirectoryInfo(fileName);
                                    if (!DataDirectory.Exists){
                                        DataDirectory = null;
                                        Valid = false;
                                        InValidDescription = "Could not find data directory " + fileName;
                                    }
                                }
                                break;

                            case "/e":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    fileName = commandLineArgs[i];
                                    ExportDirectory = new DirectoryInfo(fileName);
                                    if (!ExportDirectory.Exists){
                                        ExportDirectory = null;
                                        Valid = false;
                                        InValidDescription = "Could not find export directory " + fileName;
                                    }
                                }
                                break;

                            case "/n":
                                if (i < commandLineArgs.Count - 1){
                                    i = i + 1;
                                    RequestedInstrumentName = commandLineArgs[i];
                                }else{
                                    Valid = false;
                                    InValidDescription = "Missing value for command line parameter /N";
                                }
                                break;

                            case "/a":
                                AutoStartTestset = true;
                                break;

                            case "/q":
                                AutoQuitAfterTestrun = true;
                                break;

                            case "/qpr":
                                AutoQuitAfterSuccessfulTestrun = true;
                                break;

                            // The single-flag variants below can be combined; "/amr /aml" keeps
                            // results and loglines but not tracing.
                            case "/am":
                                _appendLoglines = true;
                                _appendResults = true;
                                _appendTracing = true;
                                break;

                            case "/amr":
                                _appendResults = true;
                                break;

                            case "/aml":
                                _appendLoglines = true;
                                break;

                            case "/amt":
                                _appendTracing = true;
                                break;

                            // The flag must be set before SetDirectories so that
                            // MayCreateSubfolders returns true. The reset then rebuilds the data,
                            // export and log folders under gApplicationPath and creates them if
                            // needed.
                            case "/ofmode":
                                _logIntoApplicationDirectory = true;
                                SetDirectories(true);
                                break;

                            // An unrecognised argument ending in .lrs or .lts opens view mode with
                            // that file, looked up as given and then under ApplicationPath\log.
                            // Every other unknown argument is ignored without an error.
                            default:
                                if (arg.ToUpper(CultureInfo.InvariantCulture).EndsWith(".LRS")
                                    || arg.ToUpper(CultureInfo.InvariantCulture).EndsWith(".LTS")){

                                    ViewLogMode = true;
                                    fi = new FileInfo(arg);
                                    if (!fi.Exists){
                                        fi = new FileInfo(ApplicationPath + "\\log\\" + arg);
                                        if (!fi.Exists){
                                            TestSetFile = null;
                                        }else{
                                            TestSetFile = fi;
                                        }
                                    }else{
                                        TestSetFile = fi;
                                    }
                                }
                                break;
                        }
                }
            }else{
                CommandLineArgsSpecified = false;
                Valid = true;
            }
        }

        /// <summary>
        /// Converts LRS and LTS testsets to plain xml
        /// or plain xml to LRS testsets
        /// </summary>
        bool EnDecryptFiles(FileInfo file){

            // Every input is read with DeSerializeTestsetXML, and the output is written next to
            // it. An .xml file becomes .lrs through SerializeToFile. An .lts or .lrs file becomes
            // .xml through SerializeToXMLFile; for example, "Run.LRS" gives "Run.xml". The method
            // returns false for any other extension or when deserialization returns null.
            TESTSET testset = null;

            // The extension is compared in lower case to pick the direction. Only the final
            // extension of the name is replaced, whatever its case.
            string fileName = file.Name.ToLowerInvariant();

            if (fileName.EndsWith(".xml")){
                testset = TESTSET.DeSerializeTestsetXML(file.FullName);
                if (testset != null){
                    testset.SerializeToFile(file.DirectoryName, Path.ChangeExtension(file.Name, ".lrs"));
                    return true;
                }
            }else{
                if (fileName.EndsWith(".lts")){
                    testset = TESTSET.DeSerializeTestsetXML(file.FullName);
                    if (testset != null){
                        testset.SerializeToXMLFile(file.DirectoryName, Path.ChangeExtension(file.Name, ".xml"));
                        return true;
                    }
                }else{
                    if (fileName.EndsWith(".lrs")){
                        testset = TESTSET.DeSerializeTestsetXML(file.FullName);
                        if (testset != null){
                            testset.SerializeToXMLFile(file.DirectoryName, Path.ChangeExtension(file.Name, ".xml"));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Public setter with an internal getter; nothing in this class reads it.
        /// </summary>
        public int VisibilityLevel { internal get; set; }
    }
}
