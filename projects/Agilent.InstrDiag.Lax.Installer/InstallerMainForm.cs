/*
 * Runs one install, update or removal of an extension package described by a parameter dictionary,
 * shows the package details and progress in one window, and reports the outcome through the
 * process exit code. Form1_Load checks the mandatory parameters, optionally waits on a background
 * thread for another process to exit, and then PerformActions looks at the subject path and picks
 * a mode through the Initialize*Mode methods, which load details and decide whether OK is enabled.
 * Pressing OK, or silent mode, runs the matching Perform* method on a worker thread while the
 * close box and both buttons are disabled. PackageInstaller progress events arrive on that worker
 * thread; exit codes are set at once, and the UI changes are marshalled through the Invoke
 * helpers. The fields subject, mode and packageInfo are shared by the UI thread and the worker,
 * and PerformUpdate rewrites subject and mode for a while during its run.
 */
using System;
using System.Windows.Forms;
using Agilent.InstrDiag.Lax.Services;
using System.Threading;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Agilent.InstrDiag.Lax.Installer
{
    public partial class InstallerMainForm : Form
    {
        /// <summary>
        /// Never null after the main constructor: a null argument is replaced by an empty
        /// dictionary, so later ContainsKey checks need no null test.
        /// </summary>
        private Dictionary<string, string>   parameters;                // Install parameters
        private string                       extensionPath;             // path of folder beneath EDWSample directory folder (e.g. IO)
        private string                       extensionDataPath;         // path of folder beneath Evidence_Definition data folder (e.g. IO)
        /// <summary>
        /// Set by LoadPackageDetails or InitializeDeinstallationMode and reset to null when the
        /// package is not usable; PerformUpdate and TerminateRunningExecutables read it on the
        /// worker thread.
        /// </summary>
        private PackageInfo                  packageInfo;               // Installation info structure
        /// <summary>
        /// Either a package file or an installed extension directory; PerformActions chooses the
        /// mode from which of the two exists. PerformUpdate points it at the installed directory
        /// for a while and then restores it.
        /// </summary>
        private string                       subject;                   // Subject of current operation, i.e. package file path
        private string                       subjectHintPath;           // Hint of path, ignored if subject contains value
        /// <summary>
        /// Comes from the "Password" parameter or from the password dialog, and is handed to every
        /// PackageInstaller call that reads the package.
        /// </summary>
        private string                       password;                  // password for protected packages
        /// <summary>
        /// Read by packageInstaller_Progress to map a Finished event to an exit code, so
        /// PerformUpdate switches it around each step of an update.
        /// </summary>
        private ModeType                     mode;                      // Installation/Deinstallation
        /// <summary>
        /// Stays null when the "LabAdvisorVersion" parameter is empty, and EnsureVersionMatch then
        /// allows the operation without a version check.
        /// </summary>
        private Version                      labAdvisorVersion = null;  // LabAdvisor version used as install condition
        /// <summary>
        /// Holds the menu handle returned by GetSystemMenu, as an int, to match the P/Invoke
        /// declarations at the end of the class.
        /// </summary>
        private int                          systemMenuHandle = 0;      // handle to system menu (needed by Windows API)
        private bool                         cancelAllowed = true;      // memorize whether cancel is allowed
        /// <summary>
        /// Set to true only by EnsureVersionMatch after a version match, by
        /// InitializeDeinstallationMode, or by a Cancelled progress event; PerformActions reads it
        /// to decide whether silent mode may start the operation by itself.
        /// </summary>
        private bool                         okAllowed = false;         // memorize whether ok is allowed
        /// <summary>
        /// Becomes true only when the "Silent" parameter equals "true", ignoring case; it then
        /// makes PerformActions press OK and makes okButton_Click close the form after success.
        /// </summary>
        private bool                         silent = false;            // memorize whether installer works in silent mode => see -DoInstallSilent

        /// <summary>
        /// Update is a composite mode: PerformUpdate runs a deinstallation and then an
        /// installation, setting mode to the matching value for each step so that progress events
        /// are mapped to exit codes correctly.
        /// </summary>
        private enum ModeType
        {
            Installation,
            Deinstallation,
            Update
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameters">Install parameters</param>
        public InstallerMainForm(Dictionary<string, string> parameters)
        {
            // InitializeComponent must run first, because the lines below read this.Size and the
            // designer creates every control used later.
            InitializeComponent();

            // we need to bring this window to foreground; if Lab Advisor is closed for installation/deinstallation, there is
            // another window that is now foreground that will otherwise have taken focus away.
            Activate();

            if (parameters != null)
            {
                this.parameters = parameters;
            }
            else
            {
                this.parameters = new Dictionary<string, string>();
            }

            // Taking the designed size as the minimum lets the window grow, which the size grip
            // allows, but never shrink below its layout.
            this.MinimumSize = this.Size;

            packageInfo       = null;
            subject           = String.Empty;
            subjectHintPath   = String.Empty;
            // Installation is always the default as is when installer is launched by LabAdvisor or by double clicking on a lxg file
            mode = ModeType.Installation;

            // The key lookup is checked first, because the indexer would throw for a missing key.
            if (this.parameters.ContainsKey("Silent") && (this.parameters["Silent"].ToLowerInvariant()=="true"))
            {
                silent = true;
            }

            // Starts from Ok so that a run which closes without doing anything still leaves a
            // defined exit code; later steps overwrite it.
            SetExitCode(ExitCodes.Ok);
        }

        // dummy constructor for designer
        public InstallerMainForm()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // All four keys must be present for any action. If one is missing, only a hint and
            // ParameterError are set, PerformActions is never called, and the OK button keeps its
            // designer state.
            this.Text = Strings.Title;

            // Mandatory Parameters supplied?
            //    There is no further file to install or no specific file to install
            if (!( 
                    (this.parameters.ContainsKey("InstallationDirectory")) && 
                    (this.parameters.ContainsKey("DataDirectory")) && 
                    (this.parameters.ContainsKey("LabAdvisorVersion")) &&
                    this.parameters.ContainsKey("Subject")
                  )
                )
            {
                headerLabel.Text = this.Text;
                headerLabel.Visible = true;
                descriptionBox.Text = Strings.PleaseInstallExtensionsFromWithinLabAdvisor;
                SetExitCode(ExitCodes.ParameterError);
            }
            else
            {
                // The keys were checked just above, so these indexer reads cannot throw; Password
                // and SubjectHintPath are optional and are read only when present.
                extensionPath     = this.parameters["InstallationDirectory"];
                extensionDataPath = this.parameters["DataDirectory"];
                if (this.parameters.ContainsKey("Password"))
                {
                    password = this.parameters["Password"];
                }
                subject           = this.parameters["Subject"];

                // The subject exists but we need to make sure we have access to it
                string path = System.IO.Path.GetDirectoryName(subject);
                // Touches the folder of the subject before Directory.Exists or File.Exists in
                // PerformActions inspect it.
                OSHelper.TryToAccessDirectory(path);

                if (this.parameters.ContainsKey("SubjectHintPath"))
                {
                    subjectHintPath   = this.parameters["SubjectHintPath"];
                }
                if (this.parameters.ContainsKey("WaitForPid"))
                {
                    int waitForPid;
                    // A WaitForPid value that will not parse, such as "abc", is ignored, and
                    // PerformActions runs at once instead of waiting.
                    if (Int32.TryParse(this.parameters["WaitForPid"], out waitForPid))
                    {
                        // The wait runs on a background thread; after it, PerformActions is
                        // invoked on the UI thread, so in this branch the load handler returns
                        // before any mode is chosen.
                        WaitForProcessExit(waitForPid, 10000);
                    }
                    else
                    {
                        PerformActions();
                    }
                }
                else
                {
                    PerformActions();
                }
            }
        }

        /// <summary>
        /// Picks the mode: an existing directory means removal; an existing package file means
        /// removal if the file itself is installed, update if the same major version is installed,
        /// otherwise installation. For example, 2.3 installed with package 2.5 gives update, and
        /// package 3.0 gives a fresh installation.
        /// </summary>
        private void PerformActions()
        {
            // The directory test comes first, so a subject that names an installed extension
            // folder always leads to deinstallation.
            if (Directory.Exists(subject))
            {
                InitializeDeinstallationMode();
            }
            else if (File.Exists(subject))
            {
                // Protected package without supplied password => ask the user
                if (String.IsNullOrEmpty(password) && PackageInstaller.IsPasswordRequired(subject))
                {
                    PasswordDlg passwordDlg = new PasswordDlg();
                    // Closing the password dialog without OK returns with no mode set up, so
                    // okAllowed stays false and silent mode does not start anything.
                    if (passwordDlg.ShowDialog(this) == DialogResult.OK)
                    {
                        password = passwordDlg.Password;
                    }
                    else
                    {
                        return;
                    }
                }

                PackageInfo subjectPackageInfo = PackageInstaller.GetPackageInfo(subject, password);
                if (subjectPackageInfo.IsValid)
                {
                    PackageInfo installedPackageInfo;
                    // installedPackageInfo is filled by IsAlreadyInstalled and is read below only
                    // when the call returns true.
                    if (PackageInstaller.IsAlreadyInstalled(subjectPackageInfo, extensionPath, password, subjectPackageInfo.ExtensionTarget, out installedPackageInfo))
                    {
                        if (subjectPackageInfo.IsInstalled)
                        {
                            // Package is already installed, we suggest to deinstall
                            // Note: if the perm location and the installe location are the same then when do not go in here because 
                            // the IsInstalled does not take in ap the file in the same place it is installed
                            // Therefore if you install a package from the perm location it will always figure it is a new install.
                            InitializeDeinstallationMode();
                        }
                        else
                        {
                            // another version of package is already installed - update
                            if (subjectPackageInfo.ExtensionVersion.Major.Equals(installedPackageInfo.ExtensionVersion.Major))
                            {
                                // Only the major version parts are compared, so 1.2 over 1.9
                                // counts as an update, while 2.0 over 1.9 takes the installation
                                // path.
                                InitializeUpdateMode();
                            }
                            else
                            {
                                // we do not want to update across versions
                                InitializeInstallationMode();
                            }
                        }
                    }
                    else
                    {
                        // Package is not yet installed, we suggest to install
                        InitializeInstallationMode();
                    }
                }
                else
                {
                    // An unreadable package sets only an error text here; the exit code keeps its
                    // earlier value.
                    titleLabel.Text = Strings.ErrorGeneral;
                    descriptionBox.Text = string.Empty;
                    SetError(Strings.ErrorInvalidPackageFile);
                }
            }
            else
            {
                titleLabel.Text = Strings.ErrorGeneral;
                descriptionBox.Text = string.Empty;
                SetError(String.Format(Strings.ErrorSubjectNotFound, subject));
            }

            // okAllowed is true only if the mode setup above succeeded, so silent mode never
            // starts an operation that failed validation. The call runs the handler directly on
            // the UI thread.
            if (okAllowed && silent)
            {
                // User attribute '-DoInstallSilent' was supplied => start installation now automatically
                okButton_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Enables OK when no required version was given or when the package's allowed range
        /// contains it. It reads packageInfo, so it has to run after LoadPackageDetails.
        /// </summary>
        private void EnsureVersionMatch()
        {
            // Check for LabAdvisor version
            if (this.parameters.ContainsKey("LabAdvisorVersion" ) && 
                !String.IsNullOrEmpty(this.parameters["LabAdvisorVersion"]))
            {
                try
                {
                    this.labAdvisorVersion = new Version(this.parameters["LabAdvisorVersion"]);
                }
                catch
                {
                    this.SetError(Strings.ErrorLabAdvisorVersionNotDefinedCorrectly);
                    this.SetExitCode(ExitCodes.InstallationFailed);
                    return;
                }
            }

            // Entitled to install?
            if ((this.labAdvisorVersion == null) || this.packageInfo.LabAdvisorVersion.IsMatch(this.labAdvisorVersion))
            {
                this.okAllowed = true;
                this.okButton.Enabled = true;
            }
            else
            {
                this.SetError(Strings.ErrorLabAdvisorVersionDoesntMatch);
                this.SetExitCode(ExitCodes.InstallationFailed);
            }
        }

        private void LoadPackageDetails()
        {
            // The package is read a second time with the current password, and the result replaces
            // any earlier packageInfo.
            this.packageInfo = PackageInstaller.GetPackageInfo(subject, password);
            if (this.packageInfo.IsValid)
            {
                headerLabel.Text = Strings.YouVeSelectedFollowingLabAdvisorExtensionForInstallation;
                headerLabel.Visible = true;
                Image icon = PackageInstaller.GetPackageIcon(subject);
                if (icon != null)
                {
                    // if the icon is too large, resize the picture box
                    if (icon.Width > pictureBox1.ClientSize.Width)
                    {
                        pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    }
                    else
                    {
                        pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
                    }
                }
                // A null icon is assigned as well, which clears any earlier image.
                pictureBox1.Image = icon;

                titleLabel.Text = this.packageInfo.Title;
                descriptionBox.Text = this.packageInfo.Description;
                ShowDetails(this.packageInfo);

                if (packageDetailsView.Items.Count > 0)
                {
                    // A ColumnHeader width of -2 makes WinForms size the column to fit its header
                    // and contents; it is applied only when ShowDetails added rows.
                    packageDetailsView.Columns[0].Width = -2;
                    packageDetailsView.Columns[1].Width = -2;
                }
            }
            else
            {
                SetError(Strings.ErrorInvalidPackageFile);
                SetExitCode(ExitCodes.InstallationFailed);
                this.packageInfo = null;
            }
        }

        /// <summary>
        /// The Initialize*Mode methods set mode and the OK caption before loading details, so the
        /// caption is right even if the package then turns out to be invalid.
        /// </summary>
        private void InitializeInstallationMode()
        {
            mode = ModeType.Installation;
            okButton.Text = Strings.OkButtonTextInstall;
            LoadPackageDetails();
            EnsureVersionMatch();
        }

        /// <summary>
        /// Same as installation apart from mode and the caption; the removal and reinstallation
        /// happen later in PerformUpdate.
        /// </summary>
        private void InitializeUpdateMode()
        {
            mode = ModeType.Update;

            okButton.Text = Strings.OkButtonTextUpdate;
            LoadPackageDetails();
            EnsureVersionMatch();
        }

        private void InitializeDeinstallationMode()
        {
            mode = ModeType.Deinstallation;

            okButton.Text = Strings.OkButtonTextRemove;
            // Removal needs IsInstalled rather than IsValid, and takes the image from the package
            // info instead of reading an icon from the subject.
            this.packageInfo = PackageInstaller.GetPackageInfo(subject, password);
            if (this.packageInfo.IsInstalled)
            {
                headerLabel.Text = Strings.YouVeSelectedFollowingLabAdvisorExtensionForDeinstallation;
                headerLabel.Visible = true;
                pictureBox1.Image = this.packageInfo.Image;

                titleLabel.Text = this.packageInfo.Title;
                descriptionBox.Text = this.packageInfo.Description;
                ShowDetails(this.packageInfo);

                if (packageDetailsView.Items.Count > 0)
                {
                    packageDetailsView.Columns[0].Width = -2;
                    packageDetailsView.Columns[1].Width = -2;
                }
                // Removal skips EnsureVersionMatch, so OK is enabled whatever the host version.
                this.okAllowed = true;
                okButton.Enabled = true;
            }
            else
            {
                SetError(Strings.ErrorInvalidPackageFile);
                SetExitCode(ExitCodes.DeinstallationFailed);
                this.packageInfo = null;
            }
        }


        /// <summary>
        /// The close box, both buttons and okAllowed are turned off first, so the operation cannot
        /// be started twice or the form closed while the worker runs.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            DisableFormClose();
            cancelAllowed = false;
            cancelButton.Enabled = false;
            okAllowed = false;
            okButton.Enabled = false;

            // A captured local: the worker writes it and the UI callback posted afterwards reads
            // it.
            bool success = false;
            System.Threading.Thread t = new System.Threading.Thread( 
                delegate() 
                {
                    // mode is read when the worker starts; PerformUpdate may change it during its
                    // own run.
                    switch (this.mode)
                    {
                        case ModeType.Installation:
                            success = PerformInstallation(false);
                            break;
                        case ModeType.Deinstallation:
                            success = PerformDeinstallation();
                            break;
                        case ModeType.Update:
                            success =  PerformUpdate();
                            break;
                    }
                    cancelAllowed = true;
                    // Re-enabling has to happen on the UI thread. Cancel is enabled before
                    // PerformClick, because a disabled button ignores PerformClick and FormClosing
                    // refuses to close while Cancel is disabled.
                    this.BeginInvoke(
                        new MethodInvoker( 
                            delegate()
                            {
                                cancelButton.Enabled = true;
                                EnableFormClose();
                                if (success && this.silent)
                                {
                                    // In silent mode a successful run closes the form by itself,
                                    // which also runs the optional subject cleanup in FormClosing.
                                    cancelButton.PerformClick();
                                }
                            }
                        ));
                }
                );

            t.Start();
        }

        /// <summary>
        /// Returns false only when DoInstall throws; a normal return counts as success, and the
        /// Installed exit code comes from the Finished progress event.
        /// </summary>
        private bool PerformInstallation(bool isUpdateInstallation)
        {
            bool success = true;

            // A missing HelpDirectory is passed as an empty string; IQProductsDirectory decides
            // which constructor overload is used.
            string helpDirectory = (parameters.ContainsKey("HelpDirectory")) ? parameters["HelpDirectory"] : String.Empty;

            PackageInstaller pi;
            if (parameters.ContainsKey("IQProductsDirectory"))
            {
                pi = new PackageInstaller(extensionPath, extensionDataPath,parameters["IQProductsDirectory"], helpDirectory);
            }
            else
            {
                pi = new PackageInstaller(extensionPath, extensionDataPath, helpDirectory);
            }

            // The password must be set before DoInstall so that a protected package can be opened.
            pi.Password = password;

            // Ensure update is printed through installer's UI
            pi.Progress += new EventHandler<PackageInstaller.ProgressArgs>(packageInstaller_Progress);

            try
            {
                // An update installs over the remains of the previous version without destroying
                // them. A fresh install refuses a target folder that holds unexpected files.
                pi.DoInstall(subject, false, false, (isUpdateInstallation) ?
                                                        PackageInstaller.FileUnexpectedHandling.Ignore :
                                                        PackageInstaller.FileUnexpectedHandling.Exception);
            }
            catch (Exception exp)
            {
                // SetError posts itself to the UI thread, and the message box is shown through
                // DoInvoke, which blocks this worker until the user closes it.
                SetError(Strings.ErrorInstallationFailed);
                SetExitCode(ExitCodes.InstallationFailed);
                DoInvoke(new MethodInvoker(
                    delegate()
                    {
                        MessageBox.Show(this, exp.Message,
                           Application.ProductName,
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                    })
                );
                // The installation attempt seems to have been transactional, so it should 
                // leave everything intact
                success = false;
            }
            finally
            {
                // Removing a new delegate for the same handler detaches the one added above,
                // because delegates with equal target and method compare equal.
                pi.Progress -= new EventHandler<PackageInstaller.ProgressArgs>(packageInstaller_Progress);
            }
            return success;
        }

        /// <summary>
        /// Running on the worker thread, this asks the user about processes still using files from
        /// the installation log; a refusal is reported as a cancelled run and false.
        /// </summary>
        private bool PerformDeinstallation()
        {
            bool success = true;

            if (!this.TerminateRunningExecutables())
            {
                // User cancel selection instead of terminating running processes.
                // We need to simulate progress cancellation without a packageinstaller running it.
                packageInstaller_Progress(this, new PackageInstaller.ProgressArgs(0, PackageInstaller.ProgressArgs.StateType.Cancelled));
                this.EnableFormClose();
                return false;
            }

            // Removal passes an empty string where installation passes the help directory.
            PackageInstaller pi = new PackageInstaller(extensionPath, extensionDataPath, "");

            // Ensure update is printed through installers UI
            pi.Progress += new EventHandler<PackageInstaller.ProgressArgs>(packageInstaller_Progress);

            try
            {
                // A subject ending in ".lxg", in any case, is a package file; anything else is an
                // installed extension directory and uses the overload with an extra empty string
                // argument.
                if (this.subject.ToLower().EndsWith(".lxg"))
                {
                    pi.DoDeinstall(this.subject, false, false);
                }
                else
                {
                    pi.DoDeinstall(this.subject, string.Empty, false, false);
                }
            }
            catch (Exception exp)
            {
                SetError(Strings.ErrorDeinstallationFailed);
                SetExitCode(ExitCodes.DeinstallationFailed);
                MessageBox.Show(this, exp.Message,
                        Application.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                success = false;
            }
            finally
            {
                pi.Progress -= new EventHandler<PackageInstaller.ProgressArgs>(packageInstaller_Progress);
            }
            return success;
        }

        /// <summary>
        /// Runs deinstallation and then installation, and reads Environment.ExitCode, which
        /// packageInstaller_Progress sets on Finished, to learn whether the removal completed.
        /// Returns true only when both steps succeed.
        /// </summary>
        private bool PerformUpdate()
        {
            string package = this.subject;
            // For example, extensionPath "C:\Ext" and ExtensionTarget "IO" give "C:\Ext\IO", which
            // does not end in ".lxg", so the removal uses the directory overload.
            this.subject = Path.Combine(this.extensionPath,this.packageInfo.ExtensionTarget);

            try
            {
                // First major step: deinstall current version
                this.mode = ModeType.Deinstallation;
                // Setting mode to Deinstallation first makes the Finished event write
                // ExitCodes.Deinstalled, which the check below depends on.
                if (!PerformDeinstallation())
                {
                    throw new Exception("Deinstallation failed");
                }
            }
            catch
            {
                // On failure, subject and mode are restored and UpdateFailed is set, so the exit
                // code check below skips the installation step.
                this.subject = package;
                this.mode = ModeType.Update;
                SetMessage(Strings.ErrorUpdateFailed);
                SetExitCode(ExitCodes.UpdateFailed);
            }

            // Basically we need the case that the deinstall process has ended 
            // just the deinstall as no file was uninstalled to go any further
            if (Environment.ExitCode == (int)ExitCodes.Deinstalled)
            {
                // subject must name the package file again before installing; the true argument
                // makes DoInstall ignore unexpected files left in the target folder.
                this.subject = package;
                try
                {
                    // Second major step: install the new version
                    // Must be a transaction, otherwise we leave the system in an undefined state
                    this.mode = ModeType.Installation;
                    if (!PerformInstallation(true))
                    {
                        throw new Exception("Installation failed");
                    }
                }
                catch // do not notify the user, it is detrimental here and will come after the subsequent destructive update
                {
                    this.mode = ModeType.Update;
                    SetMessage(Strings.ErrorUpdateFailed);
                    SetExitCode(ExitCodes.UpdateFailed);
                    return false;
                }
                // mode goes back to Update after both steps, and the exit code is overwritten from
                // Installed to Updated.
                this.mode = ModeType.Update;
                SetMessage(Strings.MessageUpdateSuccessful);
                SetExitCode(ExitCodes.Updated);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closing goes through InstallerMainForm_FormClosing, which refuses while Cancel is
        /// disabled.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ShowDetails(PackageInfo packageInfo)
        {
            // DoInvoke is synchronous, so when called from a worker the rows exist by the time
            // this method returns.
            if (this.InvokeRequired) // Do update UI soley from main thread => does not like to do that from worker threads...
            {
                DoInvoke( new MethodInvoker(
                    delegate()
                    {
                        ShowDetails(packageInfo);
                    }));
            }
            else
            {
                // The list is cleared before the null check, so a null packageInfo leaves an empty
                // list, and the Items.Count checks elsewhere skip column sizing.
                packageDetailsView.Items.Clear();

                // in some cases to attempt to paint after the view was abandoned, so we return gracefully
                if (packageInfo == null) return;

                ListViewItem locationItem = packageDetailsView.Items.Add(Strings.DetailsLocation);
                // A hint path, when given, is shown in place of the real subject, while the
                // tooltip always holds the real subject path.
                if (String.IsNullOrEmpty(subjectHintPath))
                {
                    locationItem.SubItems.Add(this.AbbreviateIfRequired(subject));
                }
                else
                {
                    locationItem.SubItems.Add(this.AbbreviateIfRequired(subjectHintPath));
                }
                locationItem.ToolTipText = this.subject;

                packageDetailsView.Items.Add(Strings.DetailsExtensionVersion).
                                    SubItems.Add(packageInfo.GetExtensionVersionFormatted(CultureInfo.CurrentUICulture));
                
                // The third row shows the allowed range of host versions through a format string,
                // with the range's Minimum and Maximum as the two arguments.
                packageDetailsView.Items.Add(Strings.DetailsRequiredLabAdvisorVersion).
                                    SubItems.Add(String.Format(Strings.DetailsRequiredLabAdvisorVersionFormat,packageInfo.LabAdvisorVersion.Minimum.ToString(),
                                                                                                               packageInfo.LabAdvisorVersion.Maximum.ToString()));
            }
        }

        /// <summary>
        /// Trims leading characters until "..." plus the rest fits the value column. For example,
        /// with 200 pixels available and a 320-pixel path, characters are dropped one at a time,
        /// starting after the first two, until the measured width is 200 or less.
        /// </summary>
        private string AbbreviateIfRequired(string text)
        {
            // Need SingleLine, right-to-left paths don't render correctly with default settings
            Size rtr = new Size(packageDetailsView.Columns[1].Width - 6, 23);
            // The box is the value column width minus 6 by 23 pixels; only the measured width is
            // used.
            int pixels = TextRenderer.MeasureText(text,this.Font, rtr, TextFormatFlags.SingleLine).Width;
            
            // is the path longer than what is displayed, then we need to abbreviate it
            if ((text.Length > 2) && (rtr.Width < pixels))
            {
                // Path to be abbreviated
                string lastPath = text.Remove(0, 2);
                // Each pass removes one character and measures again, so the cost grows with the
                // length of the text.
                while (rtr.Width < pixels)
                {
                    lastPath = lastPath.Remove(0, 1);
                    pixels = TextRenderer.MeasureText("..." + lastPath, this.Font, rtr, TextFormatFlags.SingleLine).Width;

                    // Termination decision (for robustness)
                    if (lastPath.Length == 0)
                    {
                        break;
                    }
                }
                text = "..." + lastPath;
            }
            return text;
        }

        /// <summary>
        /// The handler detaches itself while it runs, because setting a column width and refilling
        /// the list could raise Resize again; it reattaches afterwards even when an exception was
        /// swallowed.
        /// </summary>
        private void packageDetailsView_Resize(object sender, EventArgs e)
        {
            packageDetailsView.Resize -= new EventHandler(packageDetailsView_Resize);
            try
            {
                if (packageDetailsView.Items.Count > 0)
                {
                    // The value column takes the rest of the client width; for example, a
                    // 400-pixel client with a 120-pixel key column gives 280. ShowDetails then
                    // abbreviates again for the new width.
                    packageDetailsView.Columns[1].Width = packageDetailsView.ClientSize.Width - packageDetailsView.Columns[0].Width;
                    ShowDetails(this.packageInfo);
                }
            }
            catch { }
            packageDetailsView.Resize += new EventHandler(packageDetailsView_Resize);
        }

        /// <summary>
        /// Posts itself to the UI thread with BeginInvoke and returns without waiting. On the UI
        /// thread it shows the text in red with the error provider icon; an empty text hides the
        /// label.
        /// </summary>
        private void SetError(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(
                    delegate()
                    {
                        SetError(text);
                    }
                ));
            }
            else
            {
                errorLabel.Text = text;
                errorLabel.Visible = !String.IsNullOrEmpty(text);
                errorLabel.ForeColor = Color.Red;
                this.errorProvider.SetIconAlignment(errorLabel, ErrorIconAlignment.MiddleLeft);
                this.errorProvider.SetError(errorLabel, text);
            }
        }

        /// <summary>
        /// The green counterpart of SetError: it clears the error icon first and reuses the same
        /// label, so a later message replaces an earlier error.
        /// </summary>
        private void SetMessage(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(
                    delegate()
                    {
                        SetMessage(text);
                    }
                ));
            }
            else
            {
                this.errorProvider.SetError(errorLabel, "");
                errorLabel.Text = text;
                errorLabel.Visible = !String.IsNullOrEmpty(text);
                errorLabel.ForeColor = Color.Green;
            }
        }

        /// <summary>
        /// Environment.ExitCode becomes the process exit code and also serves as shared state that
        /// PerformUpdate reads.
        /// </summary>
        private void SetExitCode(ExitCodes exitCode)
        {
            Environment.ExitCode = (int)exitCode;
        }

        /// <summary>
        /// Ensure this component does no longer run while the executable loaded by old package is removed
        /// </summary>
        /// <param name="pid">Process id of run-time (usually ClientWindow)</param>
        /// <param name="timeout">Timeout in milliseconds</param>
        private void WaitForProcessExit(int pid, int timeout)
        {
            // Posted with BeginInvoke, so the caption changes once the UI thread handles its
            // queue, while the wait starts right away.
            this.BeginInvoke(new MethodInvoker(
                delegate()
                {
                    this.titleLabel.Text = Strings.WaitingForTermination;
                }
            ));

            Thread t = new Thread(new ParameterizedThreadStart(terminationWaitWorker));

            // The process id and timeout travel as a boxed object array, unpacked in the same
            // order by terminationWaitWorker.
            t.Start(new object [] {pid, timeout});
        }

        /// <summary>
        /// Waits at most the given number of milliseconds for the process, then hands control back
        /// to PerformActions on the UI thread.
        /// </summary>
        private void terminationWaitWorker(object data)
        {
            int pid = (int)(((object[])data)[0]);
            int timeout = (int)(((object[])data)[1]);
            try
            {
                // GetProcessById throws when no process has that id, so a process that has already
                // ended ends up in the catch below.
                Process p = Process.GetProcessById(pid);
                p.WaitForExit(timeout);
            }
            catch (Exception)
            {
                // if the process is no longer available then we assume it died
            }
            finally
            {
                // Placed in finally so that PerformActions runs exactly once whether the process
                // exited, the wait timed out, or the lookup failed.
                this.Invoke(new MethodInvoker(PerformActions));
            }
        }

        /// <summary>
        /// Returns true when there is no package info, no installation log, no running executable,
        /// or when the dialog ends with anything other than Cancel.
        /// </summary>
        private bool TerminateRunningExecutables()
        {
            if ((this.packageInfo != null) && (packageInfo.InstallationLog != null))
            {
                List<Process> processes = PackageInstaller.GetRunningExecutables(this.packageInfo.InstallationLog.FileNames);
                if (processes.Count > 0)
                {
                    TerminateProcesses dlg = new TerminateProcesses(processes);
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Clearing the selection at once keeps the details list from showing any row as selected.
        /// </summary>
        private void packageDetailsView_SelectedIndexChanged(object sender, EventArgs e)
        {
            packageDetailsView.SelectedItems.Clear();
        }

        /// <summary>
        /// Closing is refused while Cancel is disabled, which is the case during a running
        /// operation. On an allowed close, either "-DoDeleteSubjectDirectory" removes the subject's
        /// whole folder or "-DoDeleteSubject" removes just the subject file; the directory option
        /// wins when both are present.
        /// </summary>
        private void InstallerMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DoInvoke(new MethodInvoker(
                    delegate()
                    {
                        InstallerMainForm_FormClosing(sender,e);
                    }
                ));
            }
            else
            {
                // cancel if not allowed
                e.Cancel = !this.cancelButton.Enabled;

                if (!e.Cancel)
                {
                    if (parameters.ContainsKey("-DoDeleteSubjectDirectory"))
                    {
                        string directory = Path.GetDirectoryName(subject);
                        if (Directory.Exists(directory))
                        {
                            string[] files = null;

                            // Each entry first has its attributes set to Normal, which clears
                            // read-only, and any failure is ignored; the recursive delete that
                            // follows removes whatever is left, subfolders included.
                            files = Directory.GetFileSystemEntries(directory);

                            if (files != null)
                            {
                                foreach (string file in files)
                                {
                                    try
                                    {
                                        File.SetAttributes(file, FileAttributes.Normal);
                                        File.Delete(file);
                                    }
                                    catch
                                    {
                                        // Something went wrong, ignore
                                    }
                                }
                            }
                            try
                            {
                                Directory.Delete(directory, true);
                            }
                            catch
                            {
                                // Something went wrong, ignore
                            }
                        }
                    }
                    else if (parameters.ContainsKey("-DoDeleteSubject"))
                    {
                        if (File.Exists(subject))
                        {
                            try
                            {
                                // Attributes are reset first because File.Delete fails on a
                                // read-only file; any failure leaves the file in place without
                                // notice.
                                File.SetAttributes(subject, FileAttributes.Normal);
                                File.Delete(subject);
                            }
                            catch
                            {
                                // Something went wrong, ignore
                            }
                        }
                    }
                }            
            }
        }

        /// <summary>
        /// Posts the call without waiting, and only when the form has a handle and is not disposed;
        /// a dispose that happens in between is swallowed.
        /// </summary>
        private void DoBeginInvoke(MethodInvoker method)
        {
            if (this.IsHandleCreated && !this.IsDisposed){ 
                try
                {
                    this.BeginInvoke(method);
                }
                catch (System.ObjectDisposedException){}; // if main form was closed in the meantime there is nothing to worry about 
            }
        }

        /// <summary>
        /// Same guards as DoBeginInvoke, but the caller is blocked until the UI thread has run the
        /// delegate.
        /// </summary>
        private void DoInvoke(MethodInvoker method)
        {
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                try
                {
                    this.Invoke(method);
                }
                catch (System.ObjectDisposedException) { }; // if main form was closed in the meantime there is nothing to worry about 
            }
        }

        /// <summary>
        /// Runs on the thread that raised the event. Exit codes and cancel flags are set right
        /// here, so PerformUpdate can read the Deinstalled code on the worker as soon as
        /// PerformDeinstallation returns; only the control updates are marshalled.
        /// </summary>
        private void packageInstaller_Progress(object sender, PackageInstaller.ProgressArgs e)
        {
            if (e.State == PackageInstaller.ProgressArgs.StateType.Finished)
            {
                // In Update mode no exit code is set here; PerformUpdate sets Updated or
                // UpdateFailed itself.
                if (mode == ModeType.Installation)
                {
                    SetExitCode(ExitCodes.Installed);
                }
                else if (mode == ModeType.Deinstallation)
                {
                    SetExitCode(ExitCodes.Deinstalled);
                }
            }

            // A cancelled operation may be retried or closed
            if (e.State == PackageInstaller.ProgressArgs.StateType.Cancelled)
            {
                this.cancelAllowed = true;
                this.okAllowed     = true;
            }

            if (this.InvokeRequired)
            {
                DoBeginInvoke(new MethodInvoker(
                    delegate()
                    {
                        packageInstaller_ProgressUI(sender, e);
                    }
                ));
            }
            else
            {
                packageInstaller_ProgressUI(sender, e);
            }
        }

        private void packageInstaller_ProgressUI(object sender, PackageInstaller.ProgressArgs e)
        {
            switch (e.State)
            {
                case PackageInstaller.ProgressArgs.StateType.Started:
                    progressBar.Visible = true;
                    break;
                case PackageInstaller.ProgressArgs.StateType.Running:
                    // The value must lie within the bar's Minimum to Maximum range, otherwise
                    // WinForms throws ArgumentOutOfRangeException.
                    progressBar.Value = e.Progress;
                    break;
                case PackageInstaller.ProgressArgs.StateType.Cancelled:
                    progressBar.Value = e.Progress;
                    progressBar.Visible = false;
                    // After a cancellation both buttons work again, so the user can retry with OK
                    // or close the window.
                    cancelButton.Enabled = true;
                    okButton.Enabled = true;
                    break;
                case PackageInstaller.ProgressArgs.StateType.Failed:
                    progressBar.Visible = false;
                    break;
                case PackageInstaller.ProgressArgs.StateType.Finished:
                    progressBar.Visible = false;
                    // The Cancel caption changes to the "done" text, and the same button then
                    // closes the form.
                    cancelButton.Text = Strings.CancelButtonTextDone;
                    if (mode == ModeType.Installation)
                    {
                        SetMessage(Strings.MessageInstallationSuccessful);
                    }
                    else if (mode == ModeType.Deinstallation)
                    {
                        SetMessage(Strings.MessageDeinstallationSuccessful);
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks for the window's own copy of the system menu and removes the item at position 6 by
        /// position; the Handle property forces the window handle to exist.
        /// </summary>
        private void DisableFormClose()
        {
            systemMenuHandle = GetSystemMenu(Handle, false);
            DeleteMenu(systemMenuHandle, 6, 0x0400 /*MF_BYPOSITION*/);
        }

        /// <summary>
        /// Passing true to GetSystemMenu asks Windows to restore the default window menu, which
        /// brings back the item removed by DisableFormClose.
        /// </summary>
        private void EnableFormClose()
        {
            systemMenuHandle = GetSystemMenu(Handle, true);
            DeleteMenu(systemMenuHandle, 6, 0x0400 /*MF_BYPOSITION*/);
        }

        
        // Dll import to disable the close button in the title bar
        [DllImport("user32", EntryPoint = "GetSystemMenu")]
        private static extern int GetSystemMenu(IntPtr hWnd, bool bRevert);
        /// <summary>
        /// The menu handle is marshalled as an int, matching systemMenuHandle and the GetSystemMenu
        /// declaration above.
        /// </summary>
        [DllImport("user32", EntryPoint = "DeleteMenu")]
        private static extern bool DeleteMenu(int hMenu, int uPosition, int uFlags);
    }
}
