/*
 * Lists the enabled app plugins as panels on a landing list and hosts one app at a time in a
 * display panel. UpdateScreen builds throwaway instances of every app to read their metadata and
 * check the product level and key, turns each allowed app into an AppPanel holding only its type,
 * and then disposes the instance. Clicking a panel creates a fresh instance, moves any old storage
 * file into the plugin's own folder, and shows the app. The app is only stored in mActiveApp,
 * initialised and wired to callbacks when the licence check passes. ShowLanding and Dispose both
 * tear down the active app, and the help properties defer to it while it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;

using System.Management;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared;
using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Resources;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    public class UcApps : AppScreenBase, INavigatableScreen, IOnlineHelpResolver
    {
        /// <summary>
        /// Set only for an app that passed the licence check in StartApp_Click, so it stays null on
        /// the landing list and while an unlicensed app is shown disabled; the help properties fall
        /// back to their defaults in both cases.
        /// </summary>
        internal IAppScreen mActiveApp = null;

        public UcApps()
        {
            InitializeComponent();
            Headline = Strings.navApps;
        }

        private Panel lvLanding;
        private ImageList imageList1;
        private Panel pCalcDisplay;
        private Button btnBack;
        private Label lblLicense;
        private Panel bottomControlsPanel;


		
        /// <summary>
        /// Only ChangeType.AppData rebuilds the list; the panels already in lvLanding are
        /// disposed before the new set is added.
        /// </summary>
        public override void UpdateScreen(ChangeType type)
        {

            // Any other change type leaves the list as it is.
            if (type == ChangeType.AppData)
            {
                AppSet.Save();
                List<IAppScreen> apps = new List<IAppScreen>();
                Dictionary<IAppScreen, PluginInfo> pluginInfos = new Dictionary<IAppScreen, PluginInfo>();
                //load app code
                foreach (PluginInfo info in PluginController.Instance.Plugins)
                {
                    if (info.HasTypeMask(PluginInfo.PluginType.App) && info.Enabled)
                    {
                        // Plugins without a DLL path are skipped before any instance is created.
                        if (info.DllPath == null || info.DllPath.Count == 0) continue;
                        var appsFromPlugin = info.GetInstances<IAppScreen>();
                        foreach (IAppScreen app in appsFromPlugin) {
                            // Maps each instance back to its plugin, because the panel must carry
                            // the PluginInfo whose folder later names the app's storage directory.
                            pluginInfos[app] = info;
                        }
                        apps.AddRange(appsFromPlugin);
                    }
                }

                List<AppPanel> appPanels = new List<AppPanel>();

                foreach (IAppScreen app in apps)
                {
                    try
                    {
                        // Apps marked Evaluation, FE or ReverseEngineering need a settings level
                        // at least that high, and other app levels pass that part. Separately, a
                        // valid key for the app's product numbers is required unless the level is
                        // exactly FE. A user at any other level without a key is filtered out
                        // here.
                        bool allowed = !(app.ValidForLevel == ProductLevel.Evaluation && AppSet.Settings.ProductLevel < ProductLevel.Evaluation)
                            && !(app.ValidForLevel == ProductLevel.FE && AppSet.Settings.ProductLevel < ProductLevel.FE)
                            && !(app.ValidForLevel == ProductLevel.ReverseEngineering && AppSet.Settings.ProductLevel < ProductLevel.ReverseEngineering)
                            && (UIController.Instance.ContainsValidKey(app.ValidForProductNumbers) || AppSet.Settings.ProductLevel == ProductLevel.FE);

                        if (allowed)
                        {
                            // do not show any app dependent on adddOn instrument if we do not have the addons installed
                            if (!app.CheckPrerequisites(LabAddons.InstrumentAddons)) { (app as UserControl).Dispose(); continue; }
                            // A Basic user does not see a Complete app unless the app asks for the
                            // buy hint.
                            if (AppSet.Settings.ProductLevel == ProductLevel.Basic && app.ValidForLevel == ProductLevel.Complete && !app.ShowBuyHint) continue;

                            AppPanel ap = new AppPanel();
                            ap.Name = app.AppName;
                            ap.Dock = DockStyle.Top;
                            ap.AppName = app.AppName;
                            ap.AppIcon = app.Icon;
                            ap.AppDesc = app.Description;
                            ap.AppPrio = app.Priority;
                            ap.AppType = app.GetType();
                            // Apps with a priority of 1000000 or more get a hidden panel, which
                            // ShowLanding reveals when Alt is held.
                            ap.Visible = app.Priority < 1000000;
                            ap.PluginInfo = pluginInfos[app];

                            if (app is IAppScreenRestricted) {
                                ap.Active = (app as IAppScreenRestricted).Active;
                                ap.GrayOutReason = (app as IAppScreenRestricted).GrayOutReason;
                            }

                            // The panel keeps only the type and plugin info, because the instance
                            // is disposed right after this; StartApp_Click creates a new one.
                            ap.StartApp += new EventHandler(StartApp_Click);
                            appPanels.Add(ap);
                        }
                        (app as UserControl).Dispose();
                    }
                    catch (Exception e)
                    {
                        // A failing app is logged and left out, and the remaining apps still load.
                        FileLogger.Write(LogCategory.Info, LogLevel.Error, "UI", "Failed to load app: " + app.GetType().FullName, e);
                    }
                }

                // Sorts by descending priority, then by reverse ordinal name. For example,
                // priorities 10 and 5 put 10 first, and at equal priority "B" comes before "A".
                appPanels.Sort(delegate(AppPanel p1, AppPanel p2)
                {
                    if (p1.AppPrio < p2.AppPrio) return 1;
                    if (p1.AppPrio > p2.AppPrio) return -1;
                    return String.CompareOrdinal(p2.AppName, p1.AppName);
                });
                // Disposing a child removes it from lvLanding.Controls, so the count drops each
                // pass until the loop ends; a foreach would change the collection while walking
                // it.
                while (lvLanding.Controls.Count > 0)
                {
                    lvLanding.Controls[0].Dispose();
                }
                foreach (AppPanel p in appPanels)
                {
                    lvLanding.Controls.Add(p);
                }
            }
        }

		/// <summary>
		/// Back navigation from the host leads to the same teardown as the back button.
		/// </summary>
		public override void BackClick() {
			ShowLanding();
		}
		
		public override string HelpFileName
        {
            get
            {
                // The help file and ID come from the running app, or from the list defaults when
                // no app is active.
                if (mActiveApp != null) {
                    return (mActiveApp).HelpName;
                }
                return "LabAdvisorUI";
            }
        }

        public override string HelpID
        {
            get
            {
                if (mActiveApp != null)
                { 
                    return (mActiveApp).HelpID;
                                 
                }
                return "UI_Apps_Descr.html";
            }
        }

		/// <summary>
		/// Without an active app the array is empty. An app that resolves its own help supplies the
		/// paths; otherwise the single path is the app assembly's folder relative to the
		/// executable's folder, so "&lt;exe dir&gt;\Apps\Foo" becomes "Apps\Foo". A folder outside
		/// the executable's folder is returned in full.
		/// </summary>
		public string[] HelpSearchPaths {
            get {
                if (mActiveApp != null) {
                    if (mActiveApp is IOnlineHelpResolver) {
                        return (mActiveApp as IOnlineHelpResolver).HelpSearchPaths;
                    }

                    // default behavior
                    return new string[] {
                        Path.GetDirectoryName(mActiveApp.GetType().Assembly.Location).Replace(Path.GetDirectoryName(Application.ExecutablePath) + "\\", "")
                    };
                }
                else {
                    return new string[] { };
                }
            }
        }
		
        /// <summary>
        /// Repeats ShowLanding's teardown of the active app, so an app still open when the screen
        /// goes away is released and unhooked. Errors thrown by the app's own Dispose are
        /// swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (mActiveApp != null)
            {
                mActiveApp.Release();
                mActiveApp.CallbackEvent -= new EventHandler<AppCallEventArgs>(ActiveApp_CallbackEvent);
                try {
                    if (mActiveApp is IDisposable) {
                        ((IDisposable)mActiveApp).Dispose();
                    }

                } catch {}
                mActiveApp = null;
            }


            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void StartApp_Click(object sender, EventArgs e)
        {
            AppPanel ap = sender as AppPanel;
            try
            {
                // Uses the stored type, so the app needs a public parameterless constructor; a
                // failure here lands in the outer catch and returns to the list.
                UserControl uc = (UserControl)Activator.CreateInstance(ap.AppType);
                // The last segment of the plugin folder picks the migration case below and names
                // the app's storage directory.
                string sAppFolderName = Path.GetFileName(ap.PluginInfo.Folder);
                string oldDataPath = Path.Combine(AppSet.Settings.RootPath, "AppStorage");
                string newDataPath = Path.Combine(AppSet.Settings.AddonStoragePath, sAppFolderName);
                // Nothing happens if the directory already exists.
                Directory.CreateDirectory(newDataPath);

                try
                {
                    // For three known folder names, one file is moved from the shared AppStorage
                    // folder into the plugin's folder. Any existing target is deleted first
                    // because File.Move throws when the destination exists; deleting a missing
                    // file does not throw.
                    switch (sAppFolderName)
                    {
                        case "CommonApps":
                            #region Migration for RelaxApp
                            if (File.Exists(Path.Combine(oldDataPath, "RelaxData.txt")))
                            {
                                File.Delete(Path.Combine(newDataPath, "RelaxData.txt"));
                                File.Move(Path.Combine(oldDataPath, "RelaxData.txt"), Path.Combine(newDataPath, "RelaxData.txt"));
                            }
                            #endregion
                            break;
                            
                        case "RelayServiceApp":
                            #region Migration for RelayServiceApp
                            if (File.Exists(Path.Combine(oldDataPath, "LARelayServiceApp.txt")))
                            {
                                File.Delete(Path.Combine(newDataPath, "LARelayServiceApp.txt"));
                                File.Move(Path.Combine(oldDataPath, "LARelayServiceApp.txt"), Path.Combine(newDataPath, "LARelayServiceApp.txt"));
                            }
                            #endregion
                            break;
                        case "IxteVex-CE":
                            #region Migration for CalApp
                            if (File.Exists(Path.Combine(oldDataPath, "DiagInfoData.txt")))
                            { File.Delete(Path.Combine(newDataPath, "DiagInfoData.txt"));
                                File.Move(Path.Combine(oldDataPath, "DiagInfoData.txt"), Path.Combine(newDataPath, "DiagInfoData.txt"));
                            }
                            #endregion
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failed migration is only logged, and the app still starts with the new
                    // storage path.
                    FileLogger.Write(LogCategory.Info, LogLevel.Warning, "Automatic migration of AppStorage failed", ex);
                }

                (uc as IAppScreen).DataStoragePath = newDataPath;

                uc.Dock = DockStyle.Fill;
                pCalcDisplay.Controls.Clear();
                pCalcDisplay.Controls.Add(uc);
                mApp.ScreenHeadline(Strings.navApps + " - " + ap.AppName);

                // The app is shown but disabled, with the licence label, when there is no valid
                // key and the level is below FE, or when the app needs a higher level than the
                // settings give. Unlike the list filter, any level of FE or above counts here. A
                // disabled app is never stored in mActiveApp, so it gets no Init and no callbacks.
                if (!(
                    UIController.Instance.ContainsValidKey((uc as IAppScreen).ValidForProductNumbers)
                    ||
                    AppSet.Settings.ProductLevel >= ProductLevel.FE)
                    ||
                    (uc as IAppScreen).ValidForLevel > AppSet.Settings.ProductLevel)
                {
                    uc.Enabled = false;
                    lblLicense.Visible = true;
                }
                else {
                    uc.Enabled = true;
                    lblLicense.Visible = false;
                    mActiveApp = uc as IAppScreen;
                    // Init runs only after the app is enabled and recorded as active.
                    mActiveApp.Init();

                    if (mActiveApp != null) {
                        mActiveApp.CallbackEvent += new EventHandler<AppCallEventArgs>(ActiveApp_CallbackEvent);
                        var appWithControls = mActiveApp as IAppScreenBottomControlsProvider;
                        if (appWithControls != null) {
                            var controls = appWithControls.BottomControls;
                            if (controls != null) {
                                foreach (var control in controls) {
                                    // Buttons take the back button's height and top so they line
                                    // up with it. Other controls are clamped to the panel's height
                                    // and centred: in a 40-pixel panel, a 30-pixel control gets
                                    // top 5, and a 50-pixel control becomes 40 high with top 0.
                                    if (control is Button) {
                                        // replace buttons (scaling, style)
                                        ((Button)control).Height = btnBack.Height;
                                        ((Button)control).Top = btnBack.Top;
                                    } else {                                        
                                        control.Height = Math.Min(control.Height, bottomControlsPanel.ClientSize.Height);                                                
                                        // always center in resulting client space
                                        control.Top = (bottomControlsPanel.ClientSize.Height - control.Height) / 2;
                                    }
                                    bottomControlsPanel.Controls.Add(control);
                                }
                                // The panel appears only when the app supplied at least one
                                // control.
                                bottomControlsPanel.Visible = controls.Count > 0;
                            } else {
                                bottomControlsPanel.Visible = false;
                            }
                        }
                    }
                    
                    

                }
                // The display panel replaces the list whether the app was enabled or shown
                // disabled.
                btnBack.Visible = true;
                pCalcDisplay.Visible = true;
                lvLanding.Visible = false;

            }
            catch (Exception ex)
            {
                // Any failure in starting the app is logged and shown to the user, and ShowLanding
                // disposes whatever was placed in the display panel.
                FileLogger.Write(LogCategory.Info, LogLevel.Error, "UI", "Failed to start app", ex);
                MessageBox.Show(String.Format(CultureInfo.CurrentUICulture, Strings.UcCalculatorUnkownErrorOccuredInApp, ex.Message),
                    Resources.Strings.UcCalculatorAppError, MessageBoxButtons.OK);
                ShowLanding();
            }

            // Runs on both the success and the failure path, after the try.
            StatsController.Instance.TrackNavigation(@"Apps", ap.AppType.ToString());
        }

        void Back_Click(object sender, EventArgs e)
        {
            ShowLanding();
        }

        void ShowLanding()
        {
            
            // Clears the bottom controls first, so the next app starts with an empty panel.
            bottomControlsPanel.Controls.Clear();
            bottomControlsPanel.Visible = false;
            if (mActiveApp != null)
            {
                mActiveApp.Release();
                mActiveApp.CallbackEvent -= new EventHandler<AppCallEventArgs>(ActiveApp_CallbackEvent);
                try
                {
                    if (mActiveApp is IDisposable)
                    {
                        ((IDisposable)mActiveApp).Dispose();
                    }
                }
                catch { }
                mActiveApp = null;
            }
            // Holding Alt while returning reveals the hidden high-priority panels until
            // UpdateScreen rebuilds the list.
            if (Control.ModifierKeys == Keys.Alt)
            {
                foreach (Control c in lvLanding.Controls)
                {
                    if (c is AppPanel)
                    {
                        if (!c.Visible)
                        {
                            c.Visible = true;
                        }
                    }
                }
            }
            Headline = Strings.navApps;
            // The controls are copied out before Clear, so they can still be disposed after they
            // leave the panel; errors from disposing them are ignored.
            Control[] shownApps = new Control[pCalcDisplay.Controls.Count];
            pCalcDisplay.Controls.CopyTo(shownApps, 0);
            pCalcDisplay.Controls.Clear();
            foreach (Control shown in shownApps)
            {
                try { shown.Dispose(); }
                catch { }
            }
            lblLicense.Visible = false;
            btnBack.Visible = false;
            pCalcDisplay.Visible = false;
            lvLanding.Visible = true;
            
            
        }

        private void ActiveApp_CallbackEvent(object sender, AppCallEventArgs e)
        {
            switch (e.Action)
            {
                case AppActions.AddSystem:
                    // expecting data to be a list of system every element has the following format systemname,IPaddress,systemtype
                    
                    if (e.Parameter is string)
                    {

                        // The parameter must be "name,address,type" with exactly three fields;
                        // other strings and non-string parameters are ignored. The handler returns
                        // early if any instrument of any system already has that address.
                        // Otherwise it adds a system named after the first field with one
                        // instrument, so "A,B,C" adds system A with instrument A at address B of
                        // type C.
                        string[] vars = (e.Parameter as string).Split(new char[] { ',' });
                        if (vars.Length != 3) break;

                        foreach (var sys in mApp.Data.GetSystemList())
                        {
                            foreach (var instrument in sys.SysInstruments)
                            {
                                if (instrument.InstrAddress == vars[1])
                                {
                                    return;
                                }
                            }
                        }

                        var appController = AppController.Instance;
                        appController.AddSystem(vars[0], new List<string> { vars[0] }, new List<string> { vars[1] }, new List<string> { vars[2] });
                    }
                    break;
                // Every system whose status is anything other than Used is disconnected.
                case AppActions.DisconnectSystems:
                    var ctrl = InstrController.Instance;

                    foreach (var sys in mApp.Data.GetSystemList())
                    {
                        if (sys.SysStatus != Status.Used)
                    {
                            ctrl.DisconnectSystem(sys.SysName, false);
                    }
                    }
                    break;
                case AppActions.ShowLandingPage:
                    ShowLanding();
                    break;
            
            }
            
        }
		       

        public void ApplyNavigationParameter(object[] data)
        {
            // If the first element is not a Type, type is null and no panel matches, since each
            // AppType comes from GetType(). ShowLanding tears down any running app before the
            // matching panel is clicked.
            var type = data[0] as Type;
            // try to find a matching app
            foreach (Control c in lvLanding.Controls)
            {
                if (c is AppPanel)
                {
                    AppPanel p = c as AppPanel;
                    if (p.AppType == type)
                    {
                        ShowLanding();
                        p.PerformClick();
                    }
                }
            }
        }
        /// <summary>
        /// Holds designer components such as imageList1, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcApps));
            this.lvLanding = new System.Windows.Forms.Panel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pCalcDisplay = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.lblLicense = new System.Windows.Forms.Label();
            this.bottomControlsPanel = new System.Windows.Forms.Panel();
            this.BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // BottomPanel
            // 
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(215)))), ((int)(((byte)(225)))));
            this.BottomPanel.Controls.Add(this.bottomControlsPanel);
            this.BottomPanel.Controls.Add(this.btnBack);
            // 
            // lvLanding
            // 
            resources.ApplyResources(this.lvLanding, "lvLanding");
            this.lvLanding.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lvLanding.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvLanding.Name = "lvLanding";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pCalcDisplay
            // 
            resources.ApplyResources(this.pCalcDisplay, "pCalcDisplay");
            this.pCalcDisplay.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pCalcDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pCalcDisplay.Name = "pCalcDisplay";
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.Text = Agilent.InstrDiag.Properties.Resources.btnBack;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.Back_Click);
            // 
            // lblLicense
            // 
            resources.ApplyResources(this.lblLicense, "lblLicense");
            this.lblLicense.BackColor = System.Drawing.Color.White;
            this.lblLicense.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLicense.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblLicense.Name = "lblLicense";
            // 
            // bottomControlsPanel
            // 
            resources.ApplyResources(this.bottomControlsPanel, "bottomControlsPanel");
            this.bottomControlsPanel.Name = "bottomControlsPanel";
            // 
            // UcApps
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.lvLanding);
            this.Controls.Add(this.pCalcDisplay);
            this.Name = "UcCalculators";
            this.Controls.SetChildIndex(this.pCalcDisplay, 0);
            this.Controls.SetChildIndex(this.lvLanding, 0);
            this.Controls.SetChildIndex(this.BottomPanel, 0);
            this.Controls.SetChildIndex(this.lblLicense, 0);
            this.BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
		
    }
}
