/*
 * Shows a configuration screen: a list of icons, and a panel that displays the settings page for
 * the selected icon. UpdateScreen(ChangeType.Some) fills the list, styles it, attaches the
 * selection handlers and picks the first page. Each selection change goes through showSubScreen.
 * It first asks the current page whether it may be left, then swaps in the new page and calls
 * EnteringScreen on it. Most pages are created once, cached in fields and in toBeDisposed, and
 * reused; the data sharing picture and the workgroup settings page are rebuilt on every visit.
 * ApplyNavigationParameter lets other screens open a page by its key.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.Ctrl;
using System.ComponentModel.Design;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.UIShared;
using Agilent.InstrDiag.UIControls;
using Agilent.InstrDiag.Resources;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    public class UcConfig : AppScreenBase, IConfigScreen, INavigatableScreen
    {
        /// <summary>
        /// Cached pages: each stays null until its page is first shown, and is then reused and also
        /// listed in toBeDisposed.
        /// </summary>
        private ConfigSW configSoftware;
        private ConfigLicenses configLicenses;
        private ConfigContacts configContacts;
        private ConfigAppsAddons configExtensions;
        private ConfigMarketplace configMarket;
        private ConfigAbout configAbout;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panelConfig;
        private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnRemoveHW;
        private CustomUcList customUcList1;
        /// <summary>
        /// Owns imageList1 and btnRemoveHW, which InitializeComponent creates with this container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public UcConfig()
        {
            InitializeComponent();

            this.Headline = Strings.navConfiguration;

            // The initial help ID is the software page's, matching the default selection.
            mHelpName = "LabAdvisorUI";
            mHelpID = "UI_Configuration_Software_Descr.html";
        }

        public override void UpdateScreen(ChangeType type)
        {
            // Only ChangeType.Some builds the list; any other change type does nothing here.
            if (type == ChangeType.Some)
            {
                ConfigIcon itemConfigSW = new ConfigIcon(Strings.configSoftware, Agilent.InstrDiag.Properties.Resources.Software_Configuration_32,"Software");
                customUcList1.AddItem(itemConfigSW);

                ConfigIcon itemConfigLic = new ConfigIcon(Strings.configLicenses, Agilent.InstrDiag.Properties.Resources.Licenses_32,"License");
                customUcList1.AddItem(itemConfigLic);
                customUcList1.AddItem(new ConfigIcon(Strings.configAppsAddons, Agilent.InstrDiag.Properties.Resources.Extensions32,"Extensions"));
                customUcList1.AddItem(new ConfigIcon(Strings.configMarket, Agilent.InstrDiag.Properties.Resources.market_logo_32, "Market"));

                // The traceability page is offered only above the CE product level.
                if (AppSet.Settings.ProductLevel > ProductLevel.CE)
                {
                    customUcList1.AddItem(new ConfigIcon(Strings.configTraceability, Agilent.InstrDiag.Properties.Resources.Traceability_32,"Trace"));
                }

                // Both optional pages are switched on by global user settings and are hidden when
                // the key is absent, because the default is false.
                if (Agilent.InstrDiag.Ctrl.UserSettings.GetGlobalInstance().Get<bool>("labs.workgroupSettingsInConfig", false))
                {
                    customUcList1.AddItem(new ConfigIcon("Workgroup Settings", Agilent.InstrDiag.Properties.Resources.ServiceAndDiagnostics_24, "GlobalSettings"));
                }

                if (Agilent.InstrDiag.Ctrl.UserSettings.GetGlobalInstance().Get<bool>("labs.dataSharingInConfig", false))
                {
                    customUcList1.AddItem(new ConfigIcon("Data Sharing", Agilent.InstrDiag.Properties.Resources.DataSharing_32, "DataSharing"));
                }

                customUcList1.AddItem(new ConfigIcon(Strings.configAbout, Agilent.InstrDiag.Properties.Resources.About_32, "About"));

                ListItemStyle style = new ListItemStyle();
                style.BackColor = Color.White;
                style.BackColorSelected = VisualStyle.TreeHeader.ColSelected; 
                style.ForeColor = Color.Black;
                style.ForeColorSelected = Color.White;
                style.SeperatorColor = Color.White;

                customUcList1.DefaultItemStyle = style;
                // The handlers are attached before the first selection below, so that selection
                // can take the same path as a user click.
                customUcList1.ItemSelectionChanged += new EventHandler(CustomUcList1_ItemSelectionChanged);
                customUcList1.ItemSelectionChanging += new EventHandler<CanChangeEventArgs>(customUcList1_ItemSelectionChanging);
                
                // Globals.ShowLicenseScreen chooses whether the screen opens on licenses or on
                // software.
                if (Globals.ShowLicenseScreen)
                {
                    customUcList1.SetSelectedItem(itemConfigLic);
                }
                else
                {
                    customUcList1.SetSelectedItem(itemConfigSW);
                }
                
            }
        }

        
        /// <summary>
        /// Lets the shown page block a list change. tmp starts true, so a page that does not touch
        /// it allows the change. If the panel holds no IConfigScreen, CanChange stays as the list
        /// set it.
        /// </summary>
        private void customUcList1_ItemSelectionChanging(object sender, CanChangeEventArgs e)
        {
            if (this.panelConfig.Controls.Count > 0 && this.panelConfig.Controls[0] is IConfigScreen)
            {
                bool tmp = true;
                (this.panelConfig.Controls[0] as IConfigScreen).LeavingScreen(ref tmp);
                e.CanChange = tmp;
            }
        }

        /// <summary>
        /// Holds every cached page, so Dispose can release them and showSubScreen can skip them
        /// when it clears the panel.
        /// </summary>
        private List<IDisposable> toBeDisposed = new List<IDisposable>();
        protected override void Dispose(bool disposing)
        {
            // Cached pages are disposed only when disposing is true.
            if (disposing)
            {
                // Cached pages that are not currently in the panel are not released with it, so
                // each one is disposed here.
                foreach (IDisposable disposable in toBeDisposed)
                {
                    disposable.Dispose();
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void CustomUcList1_ItemSelectionChanged(object sender, EventArgs e)
        {
            // The ConfigIcon's Name is the page key that showSubScreen switches on.
            showSubScreen((customUcList1.SelectedItem as ConfigIcon).Name);
        }

        /// <summary>
        /// Swaps the panel content for the page with key name. An unknown key leaves the panel
        /// empty. updateSelection is true for navigation from outside, so the list is brought in
        /// line without re-entering this method.
        /// </summary>
        private void showSubScreen(string name, bool updateSelection = false)
        {
            // Only the first control in the panel is treated as the current page.
            Control previousPage = this.panelConfig.Controls.Count > 0 ? this.panelConfig.Controls[0] : null;
            this.panelConfig.Controls.Clear();
            // Pages created per visit (data sharing, workgroup settings) are disposed here once
            // removed; cached pages are kept alive for reuse.
            if (previousPage != null && !toBeDisposed.Contains(previousPage))
            {
                previousPage.Dispose();
            }
            // The remove button is reset to hidden and enabled on every switch; only the license
            // case shows it again.
            this.btnRemoveHW.Visible = false;
            this.btnRemoveHW.Enabled = true;
            // Each case appends its title after this prefix.
            this.Headline = Strings.navConfiguration + " - ";

            switch (name)
            {
                case "Software":
                    if (configSoftware == null)
                    {
                        configSoftware = new ConfigSW(mApp.Data);
                        toBeDisposed.Add(configSoftware);
                        configSoftware.Dock = DockStyle.Fill;
                    }
                    this.Headline += Strings.configSoftware;
                    panelConfig.Controls.Add(configSoftware);
                    mHelpID = "UI_Configuration_Software_Descr.html";
                    break;

                case "License":
                    if (configLicenses == null)
                    {
                        configLicenses = new ConfigLicenses(mApp);
                        toBeDisposed.Add(configLicenses);
                        configLicenses.Dock = DockStyle.Fill;
                    }
                    this.Headline += Strings.configLicenses;
                    panelConfig.Controls.Add(configLicenses);
                    mHelpID = "UI_Configuration_Licenses_Descr.html";

                    // Removing hardware stays enabled only if every system has status Removed; an
                    // empty system list leaves it enabled. Example: three systems, one not
                    // Removed, gives a disabled button.
                    foreach (ILabSystem system in mApp.Data.GetSystemList())
                    {
                        //if there is one inactive system we have to block the remove option
                        if (system.SysStatus != Common.Status.Removed)
                        {
                            this.btnRemoveHW.Enabled = false;
                            break;
                        }
                    }
                    this.btnRemoveHW.Visible = true;

                    break;

                case "Trace":
                    if (configContacts == null)
                    {
                        configContacts = new ConfigContacts(mApp);
                        toBeDisposed.Add(configContacts);
                        configContacts.Dock = DockStyle.Fill;
                    }
                    this.Headline += Strings.configTraceability;
                    panelConfig.Controls.Add(configContacts);
                    mHelpID = "UI_Configuration_Traceability_Descr.html";
                    break;

                case "Extensions":
                    if (configExtensions == null)
                    {
                        configExtensions = new ConfigAppsAddons(mApp,this);
                        toBeDisposed.Add(configExtensions);
                        configExtensions.Dock = DockStyle.Fill;
                    }
                    // A doubled ampersand in the resource text is the WinForms escape for a
                    // literal '&', so it is folded to one for the headline.
                    this.Headline += Strings.configAppsAddons.Replace("&&","&");
                    panelConfig.Controls.Add(configExtensions);
                    mHelpID = "UI_Configuration_Extensions_Descr.html";
                    break;

                case "Market":
                    if (configMarket == null)
                    {
                        configMarket = new ConfigMarketplace(mApp);
                        toBeDisposed.Add(configMarket);
                        configMarket.Dock = DockStyle.Fill;
                    }
                    this.Headline += Strings.configMarket;
                    panelConfig.Controls.Add(configMarket);
                    mHelpID = "UI_Configuration_Market_Descr.html";
                    break;
                case "DataSharing":
                    // A fixed 762x415 image at (5,5), not docked. A new one is built on each visit
                    // and disposed on the next switch.
                    PictureBox picDataSharing = new PictureBox();
                    picDataSharing.Image = global::Agilent.InstrDiag.Properties.Resources.datasharing_settings_mock;
                    picDataSharing.Size = new System.Drawing.Size(762, 415);
                    picDataSharing.Location = new Point(5, 5);
                    panelConfig.Controls.Add(picDataSharing);
                    break;
                case "GlobalSettings":
                    // Built anew on each visit and never cached. This case and data sharing leave
                    // mHelpID and the headline title as they were.
                    ConfigGlobalSettings configGlobalSettings = new ConfigGlobalSettings();
                    configGlobalSettings.Dock = DockStyle.Fill;
                    panelConfig.Controls.Add(configGlobalSettings);
                    break;
                case "About":
                    if (configAbout == null)
                    {
                        configAbout = new ConfigAbout();
                        toBeDisposed.Add(configAbout);
                        configAbout.Dock = DockStyle.Fill;
                    }
                    this.Headline += Strings.configAbout;
                    panelConfig.Controls.Add(configAbout);
                    mHelpID = "UI_Configuration_About_Descr.html";
                    break;                
            }

            // EnteringScreen is called only after the page is in the panel.
            if (this.panelConfig.Controls.Count > 0 &&
                this.panelConfig.Controls[0] is IConfigScreen)
            {
                (this.panelConfig.Controls[0] as IConfigScreen).EnteringScreen();
            }

            
            if (updateSelection)
            {
                // Detaching both handlers keeps SetSelectedItem from running showSubScreen again
                // or asking the freshly shown page whether it may be left. They are reattached
                // right after.
                this.customUcList1.ItemSelectionChanged -= (CustomUcList1_ItemSelectionChanged);
                this.customUcList1.ItemSelectionChanging -= (customUcList1_ItemSelectionChanging);
                foreach (CustomUcListItem i in customUcList1.Items)
                {
                    // Items are matched by ConfigIcon.Name; if none matches, the list selection
                    // stays as it was.
                    if (i.DisplayControl is ConfigIcon)
                    {
                        ConfigIcon item = i.DisplayControl as ConfigIcon;
                        if (item.Name == name)
                        {
                            customUcList1.SetSelectedItem(item);
                            break;
                        }
                    }
                }
                this.customUcList1.ItemSelectionChanged += (CustomUcList1_ItemSelectionChanged);
                this.customUcList1.ItemSelectionChanging += (customUcList1_ItemSelectionChanging);
            }

            // The counter key comes from the selected list item, e.g. "Nav.Config.License", not
            // from the name argument.
            StatsController.Instance.IncrementCounter("Nav.Config." + (customUcList1.SelectedItem as ConfigIcon).Name);
        }

        private void RemoveHW_Click(object sender, EventArgs e)
        {
            // Opened as a modal dialog owned by this screen.
            RemoveHWMod hwMod = new RemoveHWMod();
            hwMod.ShowDialog(this);
        }

        /// <summary>
        /// Nothing to do on entry; child pages get EnteringScreen from showSubScreen.
        /// </summary>
        public void EnteringScreen()
        {
        }

        /// <summary>
        /// Passes the question on to the shown page; with no IConfigScreen page, canLeave keeps the
        /// caller's value.
        /// </summary>
        public void LeavingScreen(ref bool canLeave)
        {
            if (this.panelConfig.Controls.Count > 0 &&
                this.panelConfig.Controls[0] is IConfigScreen)
            {
                (this.panelConfig.Controls[0] as IConfigScreen).LeavingScreen(ref canLeave);
            }
        }

        /// <summary>
        /// The bottom panel that also hosts the remove hardware button.
        /// </summary>
        public Panel ActionPanel
        {
            get { return this.BottomPanel; }
        }
        /// <summary>
        /// Disabling the list stops page switching by the user; ApplyNavigationParameter still
        /// works.
        /// </summary>
        public bool NavigationEnabled
        {
            get { return this.customUcList1.Enabled; }
            set { this.customUcList1.Enabled = value; }
        }

        /// <summary>
        /// Expects a page key as the first element, e.g. { "License" }. Null, empty or non-string
        /// input is ignored.
        /// </summary>
        public void ApplyNavigationParameter(object[] data)
        {
            if ((data != null) && (data.Length>0) && (data[0] is string))
            {
                this.showSubScreen((string)data[0], true);
            }
        }

        /// <summary>
        /// Builds the controls and layout. Each SetChildIndex call moves a control to index 0, so
        /// the final order is the list, then the panel, then BottomPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcConfig));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panelConfig = new System.Windows.Forms.Panel();
            this.btnRemoveHW = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.customUcList1 = new CustomUcList();
            this.BottomPanel.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.BottomPanel, "BottomPanel");
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
            this.BottomPanel.Controls.Add(this.btnRemoveHW);

            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Software_Configuration_32.png");
            this.imageList1.Images.SetKeyName(1, "Licenses_32.png");
            this.imageList1.Images.SetKeyName(2, "Traceability_32.png");
            this.imageList1.Images.SetKeyName(3, "About_32.png");

            resources.ApplyResources(this.panelConfig, "panelConfig");
            this.panelConfig.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelConfig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelConfig.Name = "panelConfig";

            this.btnRemoveHW.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnRemoveHW, "btnRemoveHW");
            this.btnRemoveHW.Name = "btnRemoveHW";
            this.btnRemoveHW.UseVisualStyleBackColor = true;
            this.btnRemoveHW.Click += new System.EventHandler(this.RemoveHW_Click);

            resources.ApplyResources(this.customUcList1, "customUcList1");
            this.customUcList1.BackColor = System.Drawing.Color.White;
            this.customUcList1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.customUcList1.DefaultItemStyle = null;
            this.customUcList1.MultiSelect = false;
            this.customUcList1.Name = "customUcList1";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customUcList1);
            this.Controls.Add(this.panelConfig);
            this.Name = "UcConfig";
            this.Controls.SetChildIndex(this.BottomPanel, 0);
            this.Controls.SetChildIndex(this.panelConfig, 0);
            this.Controls.SetChildIndex(this.customUcList1, 0);
            this.BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
