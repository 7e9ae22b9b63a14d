/*
 * Lists the packages of a chosen download channel and offers one action per package. Choosing a
 * channel starts an asynchronous repository fetch whose callback marshals back to the UI thread to
 * fill the list, each row keeping its component in Tag. Selecting a row sets the action button
 * from the component's install state; clicking starts an asynchronous download that reports
 * progress in the state label and, on success, passes the file to the MSI installer or
 * StartLAXInstaller. Nothing is fetched until EnteringScreen first selects a channel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.UIShared.NotificationBar;
using Props = Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// The marketplace page of the configuration: the packages of a channel of the download
    /// server (software, documents and, for service engineers, service tools), each with what it
    /// offers (install, update, downgrade, installed). A package is downloaded and then installed
    /// by the extension installer.
    /// </summary>
    public class ConfigMarketplace : UserControl, IConfigScreen
    {
        private readonly DaidalosMainForm app;
        private readonly InstallerActions installer;
        private readonly ComboBox cbChannel = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 10), Width = 200, Name = "cbChannel" };
        private readonly ListView lvPackages = new ListView { Location = new Point(12, 40), Size = new Size(560, 260), View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false, Name = "lvPackages" };
        private readonly Button btnAction = new Button { Location = new Point(472, 308), Width = 100, Enabled = false, Name = "btnAction" };
        private readonly Label lblState = new Label { Location = new Point(12, 312), AutoSize = true, Name = "lblState" };

        public ConfigMarketplace(DaidalosMainForm app)
        {
            this.app = app;
            installer = new InstallerActions(app);
            lvPackages.Columns.Add("Name", 260);
            lvPackages.Columns.Add("Version", 100);
            lvPackages.Columns.Add("State", 180);
            cbChannel.Items.Add(new Channel("market", Props.Resources.MarketChannelNameSoftware));
            cbChannel.Items.Add(new Channel("documents", Props.Resources.MarketChannelNameDocuments));
            // The service tools channel is added only at the FSE product level or any higher
            // level.
            if (AppSet.Settings.ProductLevel >= ProductLevel.FSE)
            {
                cbChannel.Items.Add(new Channel("fse", Props.Resources.MarketChannelNameFSE));
            }
            Controls.AddRange(new Control[] { cbChannel, lvPackages, btnAction, lblState });
            cbChannel.SelectedIndexChanged += (s, e) => LoadChannel();
            lvPackages.SelectedIndexChanged += (s, e) => UpdateAction();
            btnAction.Click += Action_Click;
        }

        private class Channel
        {
            public Channel(string repository, string name)
            {
                Repository = repository;
                Name = name;
            }

            public string Repository { get; private set; }

            public string Name { get; private set; }

            /// <summary>
            /// The combo box displays items through ToString, so it shows the channel's name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        private RepoComponent SelectedComponent
        {
            get { return lvPackages.SelectedItems.Count == 0 ? null : lvPackages.SelectedItems[0].Tag as RepoComponent; }
        }

        private void LoadChannel()
        {
            Channel channel = cbChannel.SelectedItem as Channel;
            if (channel == null)
            {
                return;
            }
            lvPackages.Items.Clear();
            lblState.Text = Props.Resources.MarketLoadingMessage;
            // The callback can run on another thread; the check below drops the result when the
            // page is disposed or has no window handle, since BeginInvoke needs one.
            UpdateController.Instance.GetRepoAsync(channel.Repository, false, (status, repository) =>
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                BeginInvoke(new Action(() =>
                {
                    // A status other than OK is shown by its enum name; a null repository yields
                    // an empty list.
                    lblState.Text = status == UpdateController.WebRequestStatus.OK ? string.Empty : status.ToString();
                    foreach (RepoComponent component in repository == null ? new RepoComponent[0] : repository.Components.ToArray())
                    {
                        RepoPackage latest = component.LatestPackage;
                        // Components without a latest package get no row.
                        if (latest != null)
                        {
                            lvPackages.Items.Add(new ListViewItem(new[] { latest.Name, latest.NiceVersion, StateText(component) }) { Tag = component });
                        }
                    }
                }));
            });
        }

        /// <summary>
        /// Installed and updatable map directly; any other state offers downgrade when the
        /// component is downgradable, and install otherwise.
        /// </summary>
        private static string StateText(RepoComponent component)
        {
            switch (component.InstallState)
            {
                case RepoComponent.ComponentInstallState.INSTALLED:
                    return Props.Resources.ButtonMarketInstalled;
                case RepoComponent.ComponentInstallState.UPDATABLE:
                    return Props.Resources.ButtonMarketUpdate;
                default:
                    return component.IsDowngradable ? Props.Resources.ButtonMarketDowngrade : Props.Resources.ButtonMarketInstall;
            }
        }

        private void UpdateAction()
        {
            RepoComponent component = SelectedComponent;
            btnAction.Text = component == null ? string.Empty : StateText(component);
            // The button keeps the state text even when disabled, so an installed package shows
            // the installed label but cannot be acted on.
            btnAction.Enabled = component != null && component.InstallState != RepoComponent.ComponentInstallState.INSTALLED;
        }

        /// <summary>
        /// Downloads the package and hands it to the installer.
        /// </summary>
        private void Action_Click(object sender, EventArgs e)
        {
            RepoComponent component = SelectedComponent;
            if (component == null)
            {
                return;
            }
            // The button stays disabled during the download; UpdateAction in the completion
            // callback enables it again for whatever is then selected.
            btnAction.Enabled = false;
            lblState.Text = Props.Resources.ButtonMarketDownload;
            // Progress is a whole percentage by integer division, for example received 512 of
            // total 2048 gives 25 %; when total is zero or less the supplied message is shown
            // instead.
            UpdateController.Instance.DownloadUpdateAsync(component.LatestPackage,
                (ctx, received, total, message) => BeginInvoke(new Action(() => lblState.Text = total > 0 ? string.Format("{0} %", received * 100 / total) : message)),
                (ctx, status, filename, reason) => BeginInvoke(new Action(() =>
                {
                    lblState.Text = string.Empty;
                    UpdateAction();
                    // A failed download shows a failure notification and starts no installer.
                    if (status != UpdateController.WebRequestStatus.OK)
                    {
                        UpdateController.ShowFailureNotification(ctx, reason);
                    }
                    else if (ctx.Package.Type == RepoPackage.PackageType.MSI)
                    {
                        // MSI packages go to the MSI installer; every other package type goes to
                        // StartLAXInstaller.
                        installer.StartMSIInstaller(filename);
                    }
                    else
                    {
                        installer.StartLAXInstaller(filename);
                    }
                })));
        }

        public void EnteringScreen()
        {
            // Selecting the first channel raises SelectedIndexChanged and so LoadChannel; later
            // entries keep the chosen channel and do not reload it.
            if (cbChannel.SelectedIndex < 0 && cbChannel.Items.Count > 0)
            {
                cbChannel.SelectedIndex = 0;
            }
        }

        public void LeavingScreen(ref bool canLeave)
        {
        }
    }
}
