/*
 * Builds and runs the main window: the constructor reads the command line, settings and folders,
 * wires the controller events and notes any start failure in CloseApp and closeReason. Screens are
 * created on first use, kept one per type in the screens cache and swapped in and out of
 * panelScreen by Show. The execution and UcLDTReview screens are instead rebuilt for each use by
 * Renew and Drop. Controller events that can arrive off the UI thread are marshalled through
 * InvokeOnUi. Closing first asks the shown config page and the navigation lock, then stops
 * background work, saves the settings and disposes the screens that are not on display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.BackgroundActivity;
using Agilent.InstrDiag.Controller.Consent;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.UIControls;
using Agilent.InstrDiag.UIControls.Consent;
using Agilent.InstrDiag.UIShared;
using Agilent.InstrDiag.UIShared.NotificationBar;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    /// <summary>
    /// The program's main window: the navigation on the left, the shown screen's headline with
    /// Back, Help and the sign-in buttons above it, the notification bar, the screen itself and a
    /// status line with the version. It loads the settings and the lab data when it is built
    /// (CloseApp tells whether that failed), asks for sign-in and consent when the core needs
    /// them, and disconnects and saves everything when it closes.
    /// Arguments: "-data &lt;folder&gt;" runs on the data folder given instead of the default one.
    /// </summary>
    public class DaidalosMainForm : Form, IMainForm
    {
        /// <summary>
        /// The window title, the status line and GetSoftwareVersionText all show this text
        /// unchanged.
        /// </summary>
        private readonly string versionText;
        /// <summary>
        /// One instance per screen type, reused each time that type is shown again; Drop takes an
        /// entry out and disposes it.
        /// </summary>
        private readonly Dictionary<Type, AppScreenBase> screens = new Dictionary<Type, AppScreenBase>();
        /// <summary>
        /// Stays empty unless the constructor fails; ShowCloseReason shows it.
        /// </summary>
        private string closeReason = string.Empty;
        private AppScreenBase currentScreen;
        /// <summary>
        /// Empty while navigation is allowed; otherwise it is the text shown in the status line and
        /// in the message that refuses closing the window.
        /// </summary>
        private string navigationDisabledReason = string.Empty;

        private Panel panelNav;
        private NavLabAdvisor navLabAdvisor;
        private NavBase navSystem;
        private Panel panelHeader;
        private Label lblHeadline;
        private Button btnBack;
        private Button btnHelp;
        private ContextMenuStrip helpMenu;
        private Button btnLogin;
        private Button btnProfile;
        private NotificationBar notificationBar;
        private Panel panelScreen;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblVersion;
        private ToolStripStatusLabel lblUser;
        private ToolStripStatusLabel lblNavigation;

        public DaidalosMainForm(string[] args, string versionText, int devBuild)
        {
            this.versionText = versionText;
            AppSet.DevBuild = devBuild;
            Globals.AppVersion = versionText;
            // The loop stops one short of the end so that args[i + 1] always exists, which means a
            // trailing "-data" with no folder is ignored. If "-data" appears more than once, the
            // last folder wins.
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i].Equals("-data", StringComparison.OrdinalIgnoreCase))
                {
                    AppSet.CommandlineDataFolder = args[i + 1];
                }
            }

            try
            {
                // The version is the part after the last space, so "A B C" gives "C". Text with no
                // space gives -1, and Substring(0) keeps the whole text.
                int space = versionText.LastIndexOf(' ');
                AppSet.Settings.AppVersion = versionText.Substring(space + 1);
                Globals.ReviewMode = AppSet.Settings.ReviewMode;
                if (Globals.ReviewMode && string.IsNullOrEmpty(AppSet.Settings.ReviewPath))
                {
                    // In ReviewMode with no path set, the path defaults to a "Review" folder under
                    // RootPath.
                    AppSet.Settings.ReviewPath = System.IO.Path.Combine(AppSet.Settings.RootPath, "Review");
                }
                // The crash handler writes its dumps there, and the logs screen reads results from there.
                System.IO.Directory.CreateDirectory(AppSet.Settings.DumpPath);
                System.IO.Directory.CreateDirectory(AppSet.Settings.LrsPath);
                System.IO.Directory.CreateDirectory(AppSet.Settings.AppDataPath);
                VisualStyle.CreateStyle();
                // The style must exist before InitializeComponent, because the controls take their
                // colours from VisualStyle when they are built.
                InitializeComponent();

                UIController.Instance.MainForm = this;
                UIController.Instance.FormOwner = this;
                UIController.Instance.ScreenRequested += NavigateToScreen;
                ConsentController.Instance.AskUserConsent += ConsentController_AskUserConsent;
                // The user can change off the UI thread, so the status line and buttons are
                // updated through InvokeOnUi.
                AuthController.Instance.CurrentUserChanged += (s, e) => InvokeOnUi(UpdateUser);

                // Loads the lab data, the instrument add-ons and the instruments' controls.
                INotifyPropertyChanged data = Data as INotifyPropertyChanged;
                if (data != null)
                {
                    data.PropertyChanged += (s, e) => InvokeOnUi(UpdateSystemNavigation);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the setup is logged and leaves the window constructed, with
                // CloseApp set to true and the message kept for ShowCloseReason.
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "UI", "The main window could not start", ex);
                CloseApp = true;
                closeReason = string.Format(Strings.ScreenInitializationExceptionWithMessage, ex.Message);
            }
        }

        #region Public members

        /// <summary>
        /// True when the program cannot run; ShowCloseReason tells the user why.
        /// </summary>
        public bool CloseApp { get; private set; }

        /// <summary>
        /// A process to start once the window has closed (the program itself, after an extension
        /// was installed).
        /// </summary>
        public ProcessStartInfo StartAfterShutdown { get; set; }

        /// <summary>
        /// The lab data: systems, groups, instruments and the selection.
        /// </summary>
        public IObserveData Data
        {
            get { return AppController.Instance.Data; }
        }

        /// <summary>
        /// The screen shown.
        /// </summary>
        public AppScreenBase CurrentScreen
        {
            get { return currentScreen; }
        }

        public void ShowCloseReason()
        {
            MessageBox.Show(closeReason, Strings.UncaughtExeption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Allows or forbids leaving the shown screen through the navigation; the reason is shown
        /// while it is forbidden.
        /// </summary>
        public void SetNavigation(bool enabled, string reason = null)
        {
            // A null reason becomes empty, so the status line never receives null.
            navigationDisabledReason = enabled ? string.Empty : (reason ?? string.Empty);
            navLabAdvisor.Enabled = enabled;
            navSystem.Enabled = enabled;
            lblNavigation.Text = navigationDisabledReason;
        }

        public bool NavigationEnabled
        {
            // Only navLabAdvisor is read; SetNavigation always sets both navigation parts
            // together.
            get { return navLabAdvisor.Enabled; }
        }

        /// <summary>
        /// Shows the screen of the given type; a screen is made once, on first use. The shown
        /// configuration page may keep the user where he is.
        /// </summary>
        public void ShowScreen(Type screenType)
        {
            // Asking for the shown type does nothing, so UpdateScreen and EnteringScreen are not
            // run a second time.
            if (currentScreen != null && currentScreen.GetType() == screenType)
            {
                return;
            }
            // A config page can refuse to be left, for example with unsaved input; the screen then
            // stays as it is.
            if (currentScreen is IConfigScreen)
            {
                bool canLeave = true;
                (currentScreen as IConfigScreen).LeavingScreen(ref canLeave);
                if (!canLeave)
                {
                    return;
                }
            }
            AppScreenBase screen;
            if (!screens.TryGetValue(screenType, out screen))
            {
                screen = CreateScreen(screenType);
                // Creation failed and has already been reported in the notification bar; the
                // current screen stays.
                if (screen == null)
                {
                    return;
                }
            }
            Show(screen);
        }

        public void ScreenHeadline(string headline)
        {
            lblHeadline.Text = headline;
        }

        /// <summary>
        /// Opens the test execution screen and starts the procedure in it.
        /// </summary>
        public void InitLDTExecution(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin, string helpName, string helpID)
        {
            // Renew disposes any earlier execution screen, so each run starts on a new instance.
            // Unlike ShowScreen, this path does not call LeavingScreen on a shown config page.
            UcLDTExecution execution = (UcLDTExecution)Renew(typeof(UcLDTExecution));
            Show(execution);
            execution.InitializeLDTExecution(system, instrument, device, plugin, helpName, helpID);
        }

        /// <summary>
        /// Opens the review screen for a result file (.lrs); false if the file cannot be shown.
        /// </summary>
        public bool InitLDTReview(string lrsPath)
        {
            UcLDTReview review = (UcLDTReview)Renew(typeof(UcLDTReview));
            Show(review);
            // On failure the new screen is left again through HideLDT, which also disposes it.
            if (!review.InitializeLDTReview(lrsPath))
            {
                HideLDT();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Leaves the review screen for the logs and results.
        /// </summary>
        public void HideLDT()
        {
            // The logs screen is shown first, so the UcLDTReview screen is no longer current when
            // Drop disposes it.
            ShowScreen(typeof(UcLogsResults));
            Drop(typeof(UcLDTReview));
        }

        public string GetSoftwareVersionText()
        {
            return versionText;
        }

        #endregion

        #region IMainForm

        public void NavigateToScreen(IScreenNavigationInfo sni)
        {
            ShowScreen(sni.Type);
            // The parameter is applied only when ShowScreen actually switched to the requested
            // type. If a config page refused to be left or creation failed, the parameter is
            // dropped.
            if (currentScreen != null && currentScreen.GetType() == sni.Type && currentScreen is INavigatableScreen)
            {
                (currentScreen as INavigatableScreen).ApplyNavigationParameter(sni.Param);
            }
        }

        public void ShowNotification(NotificationMessage message)
        {
            InvokeOnUi(() => notificationBar.ShowNotification(message));
        }

        public void RemoveNotification(NotificationMessage message)
        {
            InvokeOnUi(() => notificationBar.RemoveNotification(message));
        }

        public void RemoveNotifications(string tag)
        {
            InvokeOnUi(() => notificationBar.RemoveNotifications(tag));
        }

        /// <summary>
        /// The screens that the core names by id ("core.config.addons" and the like).
        /// </summary>
        private void NavigateToScreen(string screenId)
        {
            // For "core.config.addons" the parts are core, config and addons, so the page is
            // "addons" and UcConfig receives { "Extensions" }. Plain "core.config" or an unlisted
            // page passes no parameter. Ids that do not begin with core.config are ignored. The
            // key lookup is case-sensitive.
            string[] parts = screenId.Split('.');
            if (parts.Length >= 2 && parts[0] == "core" && parts[1] == "config")
            {
                string page = parts.Length > 2 ? parts[2] : string.Empty;
                Dictionary<string, string> pages = new Dictionary<string, string>
                {
                    { "addons", "Extensions" }, { "software", "Software" }, { "licenses", "License" }, { "contacts", "Trace" },
                    { "market", "Market" }, { "datasharing", "DataSharing" }, { "globalsettings", "GlobalSettings" }, { "about", "About" }
                };
                object[] param = pages.ContainsKey(page) ? new object[] { pages[page] } : new object[0];
                // The request can come from another thread, so navigation is run on the UI thread.
                InvokeOnUi(() => NavigateToScreen(new ScreenNavigationInfo(typeof(UcConfig), param)));
            }
        }

        private class ScreenNavigationInfo : IScreenNavigationInfo
        {
            public ScreenNavigationInfo(Type type, object[] param)
            {
                Type = type;
                Param = param;
            }

            public Type Type { get; private set; }

            public object[] Param { get; private set; }
        }

        #endregion

        #region Start and end

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            UpdateUser();
            UpdateSystemNavigation();
            // The start screen is shown before the login box, so the box opens over it.
            ShowScreen(typeof(UcLaaG));
            if (AuthController.Instance.Enabled && AuthController.Instance.CurrentUser == null)
            {
                ShowLogin();
            }
            // The data collection runs as the user last agreed; until asked, it runs and so asks.
            AppSet.Settings.HermesActive = UserSettings.GetInstance(null).Get("IsHermesAllowed", true);
            foreach (IActivityItem activity in new IActivityItem[] { new HelpMergeActivity(), new UpdateCheckActivity(), new HermesActivity() })
            {
                BackgroundController.Instance.EnqueueActivity(activity);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (currentScreen is IConfigScreen && e.CloseReason == CloseReason.UserClosing)
            {
                bool canLeave = true;
                (currentScreen as IConfigScreen).LeavingScreen(ref canLeave);
                // A config page that refuses to be left cancels a close by the user. Other close
                // reasons, such as shutdown, are not asked.
                e.Cancel = !canLeave;
            }
            // While navigation is locked, closing by the user is refused and the lock's reason is
            // shown.
            if (!NavigationEnabled && e.CloseReason == CloseReason.UserClosing)
            {
                MessageBox.Show(this, navigationDisabledReason, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Background activities are stopped before the instrument controller is disposed and
            // the settings are saved.
            BackgroundController.Instance.Stop();
            InstrController.Instance.Dispose();
            AppSet.Save();
            UIController.Instance.MainForm = null;
            UIController.Instance.ScreenRequested -= NavigateToScreen;
            ConsentController.Instance.AskUserConsent -= ConsentController_AskUserConsent;
            OnlineHelp.DeleteTempHelpFiles();
            // The screens not shown are no children of the window: they go here, with their
            // subscriptions to the lab data.
            foreach (AppScreenBase screen in new List<AppScreenBase>(screens.Values))
            {
                // Hidden screens were removed from panelScreen by Show but never disposed. The
                // shown screen is still a child of the panel and goes with the window.
                if (screen.Parent == null)
                {
                    screen.Dispose();
                }
            }
            if (StartAfterShutdown != null)
            {
                // The process is started last, after the settings have been saved.
                Process.Start(StartAfterShutdown);
            }
        }

        #endregion

        #region Screens

        private AppScreenBase CreateScreen(Type screenType)
        {
            AppScreenBase screen;
            try
            {
                // Activator wraps an exception from the screen's constructor in a
                // TargetInvocationException, so the catch below reports the inner exception when
                // there is one.
                screen = (AppScreenBase)Activator.CreateInstance(screenType);
                screen.Initialize(this);
                // A new screen receives these three changes once, in this order, before it is
                // first shown.
                foreach (ChangeType change in new[] { ChangeType.ApplicationLoaded, ChangeType.AppData, ChangeType.Some })
                {
                    screen.UpdateScreen(change);
                }
            }
            catch (Exception ex)
            {
                Exception inner = ex.InnerException ?? ex;
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "UI", "Screen " + screenType.Name + " could not be created", inner);
                ShowNotification(new NotificationMessage { Id = "screenInit", Message = string.Format(Strings.ScreenInitializationExceptionWithMessage, inner.Message), Severity = MessageSeverity.Error });
                return null;
            }
            screen.Dock = DockStyle.Fill;
            screen.PropertyChanged += Screen_PropertyChanged;
            // The screen is cached only after it was built without error, so a failed type is
            // attempted again on the next request.
            screens[screenType] = screen;
            return screen;
        }

        private void Show(AppScreenBase screen)
        {
            panelScreen.SuspendLayout();
            // Clear only detaches the previous screen; it stays in the cache, alive and still
            // subscribed, until it is shown again, dropped or disposed at close.
            panelScreen.Controls.Clear();
            panelScreen.Controls.Add(screen);
            screen.Visible = true;
            panelScreen.ResumeLayout();
            // The current screen is set before the UpdateScreen calls, so a Headline change raised
            // in them reaches lblHeadline.
            currentScreen = screen;
            lblHeadline.Text = screen.Headline;
            navLabAdvisor.SetSelected(screen.GetType());
            navSystem.SetSelected(screen.GetType());
            // Each time it is shown a screen brings its systems and the selected device up to date.
            screen.UpdateScreen(ChangeType.InitializeScreen);
            screen.UpdateScreen(ChangeType.System);
            screen.UpdateScreen(ChangeType.ShowDevice);
            if (screen is IConfigScreen)
            {
                (screen as IConfigScreen).EnteringScreen();
            }
            StatsController.Instance.IncrementCounter("Nav." + screen.GetType().Name);
        }

        /// <summary>
        /// A fresh screen of the type: the test execution and review screens serve one run or
        /// one file each.
        /// </summary>
        private AppScreenBase Renew(Type screenType)
        {
            // The old instance goes first, so the cache never holds two screens of the type.
            Drop(screenType);
            return CreateScreen(screenType);
        }

        private void Drop(Type screenType)
        {
            AppScreenBase old;
            if (screens.TryGetValue(screenType, out old))
            {
                screens.Remove(screenType);
                if (old == currentScreen)
                {
                    // Clearing currentScreen keeps ShowScreen, Back and Help from using a disposed
                    // screen.
                    currentScreen = null;
                }
                old.PropertyChanged -= Screen_PropertyChanged;
                old.Dispose();
            }
        }

        private void Screen_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Hidden screens stay subscribed, but only the shown screen's headline is displayed.
            if (sender == currentScreen && e.PropertyName == "Headline")
            {
                lblHeadline.Text = currentScreen.Headline;
            }
        }

        private void Nav_ShowScreen(object sender, Type screenType)
        {
            ShowScreen(screenType);
        }

        private void UpdateSystemNavigation()
        {
            ILabSystem system = Data.GetSelectedSystem();
            // The system links are hidden in ReviewMode and whenever no system is selected.
            navSystem.Visible = !Globals.ReviewMode && system != null;
            navSystem.Headline = system == null ? string.Empty : system.SysName;
        }

        #endregion

        #region Sign-in and consent

        private void UpdateUser()
        {
            IUser user = AuthController.Instance.CurrentUser;
            lblUser.Text = user == null ? string.Empty : user.DisplayName;
            btnLogin.Text = user == null ? "Log in" : "Log out";
            IAuthProviderProfileEditor editor = AuthController.Instance.CurrentProvider as IAuthProviderProfileEditor;
            // Profile is shown only when a user is signed in and the current provider both offers
            // an editor and lets this user change the profile.
            btnProfile.Visible = user != null && editor != null && editor.UserCanChangeProfile(user);
        }

        private void BtnLogin_Click(object sender, EventArgs e)
        {
            if (AuthController.Instance.CurrentUser == null)
            {
                ShowLogin();
            }
            else
            {
                AuthController.Instance.HandleLogout();
                if (AuthController.Instance.Enabled)
                {
                    // While access control is on, logging out reopens the login box at once, and
                    // that box cannot be closed without signing in.
                    ShowLogin();
                }
            }
        }

        /// <summary>
        /// The login box over the window; while access control is on, only a sign-in closes it.
        /// </summary>
        public OverlayWindow ShowLogin()
        {
            OverlayWindow olw = new OverlayWindow(this)
            {
                AllowClose = !AuthController.Instance.Enabled,
                Title = btnLogin.Text,
                PreferedWindowSize = new Size(420, 300),
            };
            LoginBox loginBox = new LoginBox(olw) { Dock = DockStyle.Fill };
            olw.Controls.Add(loginBox);
            olw.Show();
            return olw;
        }

        private void BtnProfile_Click(object sender, EventArgs e)
        {
            ShowProfileEditor();
        }

        /// <summary>
        /// The current provider's profile editor for the signed-in user.
        /// </summary>
        public OverlayWindow ShowProfileEditor()
        {
            IAuthProviderProfileEditor editor = AuthController.Instance.CurrentProvider as IAuthProviderProfileEditor;
            IUser user = AuthController.Instance.CurrentUser;
            if (editor == null || user == null)
            {
                // Null is returned when the provider has no profile editor or nobody is signed in.
                return null;
            }
            OverlayWindow olw = new OverlayWindow(this)
            {
                Title = btnProfile.Text,
                PreferedWindowSize = new Size(480, 360),
            };
            Control content = editor.GetProfileEditor(new ProfileEditorBox(olw), user);
            content.Dock = DockStyle.Fill;
            olw.Controls.Add(content);
            olw.Show();
            return olw;
        }

        private void ConsentController_AskUserConsent(ConsentController controller, AskUserConsentEventArgs e)
        {
            // The consent box is shown on the UI thread, and the user's answer goes back to the
            // controller that asked.
            InvokeOnUi(() => ConsentBox.ShowOverlay(this, e.ConsentInfo, (info, answer) => controller.StoreAnswer(info, answer.Answer), e.LastAnswer));
        }

        #endregion

        #region Layout

        private void InvokeOnUi(Action action)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the action and returns at once, so a caller on another thread
                // does not wait for it to run.
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            currentScreen?.BackClick();
        }

        private void BtnHelp_Click(object sender, EventArgs e)
        {
            helpMenu.Show(btnHelp, new Point(0, btnHelp.Height));
        }

        private void ShowHelp()
        {
            if (currentScreen != null)
            {
                OnlineHelp.ShowHelp(this, currentScreen.HelpFileName, currentScreen.HelpID, currentScreen);
            }
        }

        /// <summary>
        /// The export trace wizard over the window.
        /// </summary>
        public ConfigExportTraceDialog ShowExportTrace()
        {
            ConfigExportTraceDialog dialog = new ConfigExportTraceDialog(panelScreen);
            dialog.Show();
            return dialog;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                ShowHelp();
                // Returning true consumes F1, so no focused control handles it as well.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Docked controls are laid out starting from the one added last. The status strip
        /// therefore takes the bottom, panelNav the left edge above it, then come the header, the
        /// notification bar, and panelScreen fills the rest. For the same reason, btnHelp sits
        /// rightmost in the header and navLabAdvisor sits above navSystem.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Text = versionText;
            ClientSize = new Size(1024, 740);
            MinimumSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;
            KeyPreview = true;

            panelNav = new Panel { Dock = DockStyle.Left, Width = 200, BackColor = VisualStyle.Navigation.ColBack, AutoScroll = true };
            navLabAdvisor = new NavLabAdvisor { Dock = DockStyle.Top };
            navLabAdvisor.ShowScreen += Nav_ShowScreen;
            navSystem = new NavBase { Dock = DockStyle.Top, Visible = false };
            navSystem.Links.Add(new NavLink(Strings.navServiceDiagnostics, Properties.Resources.ServiceAndDiagnostics_24, typeof(UcDiagnostic), 1));
            navSystem.ShowScreen += Nav_ShowScreen;
            panelNav.Controls.Add(navSystem);
            panelNav.Controls.Add(navLabAdvisor);

            panelHeader = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = VisualStyle.InfoPanel.ColBack, ForeColor = VisualStyle.InfoPanel.ColText };
            lblHeadline = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, UseMnemonic = false, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold) };
            btnBack = new Button { Dock = DockStyle.Left, Width = 70, Text = Properties.Resources.btnBack, FlatStyle = FlatStyle.Flat };
            btnBack.Click += BtnBack_Click;
            btnHelp = new Button { Dock = DockStyle.Right, Width = 40, Image = Properties.Resources.Help_24, FlatStyle = FlatStyle.Flat };
            btnHelp.Click += BtnHelp_Click;
            helpMenu = new ContextMenuStrip();
            helpMenu.Items.Add(Strings.NavHelpTopics, null, (s, e) => ShowHelp());
            helpMenu.Items.Add("Export trace files...", null, (s, e) => ShowExportTrace());
            btnLogin = new Button { Dock = DockStyle.Right, Width = 80, FlatStyle = FlatStyle.Flat };
            btnLogin.Click += BtnLogin_Click;
            btnProfile = new Button { Dock = DockStyle.Right, Width = 80, Text = "Profile", FlatStyle = FlatStyle.Flat, Visible = false };
            btnProfile.Click += BtnProfile_Click;
            panelHeader.Controls.Add(lblHeadline);
            panelHeader.Controls.Add(btnBack);
            panelHeader.Controls.Add(btnProfile);
            panelHeader.Controls.Add(btnLogin);
            panelHeader.Controls.Add(btnHelp);

            notificationBar = new NotificationBar();
            panelScreen = new Panel { Dock = DockStyle.Fill };

            statusStrip = new StatusStrip();
            lblVersion = new ToolStripStatusLabel(versionText);
            lblUser = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleRight };
            lblNavigation = new ToolStripStatusLabel();
            statusStrip.Items.AddRange(new ToolStripItem[] { lblVersion, lblNavigation, lblUser });

            Controls.Add(panelScreen);
            Controls.Add(notificationBar);
            Controls.Add(panelHeader);
            Controls.Add(panelNav);
            Controls.Add(statusStrip);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
