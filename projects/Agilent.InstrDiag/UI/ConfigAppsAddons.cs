/*
 * Shows the main application and every loaded plugin as rows of a grid, and lets the user install
 * a package file, enable or disable, remove or update the selected one, and choose how often
 * updates are checked. The constructor loads the check frequency from user settings and the update
 * repository from cache, then builds the grid with UpdatePackageList. Each row's Tag holds a
 * PackageItem whose State flags combine the plugin controller's live state with repository data. A
 * selection change stores that item in selectedPackage, which the button handlers and the detail
 * box read. Repository refreshes and update downloads run asynchronously and return to the UI
 * thread through Invoke, and the abort button uses the shared dlContext.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.InstrDiag.Controller;
using System.Drawing;
using Agilent.InstrDiag.Lax.Services;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using Agilent.InstrDiag.Common;
using System.Xml.Serialization;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.UIShared.NotificationBar;
using Agilent.InstrDiag.UIShared;
using System.Threading;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Resources;

namespace Agilent.InstrDiag.UI
{
	using Strings = Agilent.InstrDiag.Resources.Strings;
	using Resources = global::Agilent.InstrDiag.Properties.Resources;

	public partial class ConfigAppsAddons : UserControl, IConfigScreen
	{
		/// <summary>
		/// Represents the two update frequncy options
		/// </summary>
		private class UpdateFrequencyItem
		{
			/// <summary>
			/// What is shown in the box
			/// </summary>
			public string Text { get; set; }
			/// <summary>
			/// for how many days after a succesful check the check be skipped (-1: never)
			/// </summary>
			public int FrequencyDays { get; set; }

			/// <summary>
			/// The combo box shows items through ToString, so returning Text makes each option
			/// display its label.
			/// </summary>
			public override string ToString()
			{
				return Text;
			}
		}

		/// <summary>
		/// Creates a grey/transparent panel to cover the package list
		/// </summary>
		private class SeeThroughPanel : Panel
		{
			public SeeThroughPanel()
			{
			}

			/// <summary>
			/// The extended transparent style makes the controls beneath paint first, so the
			/// translucent fill from OnPaint lies over the grid instead of hiding it.
			/// </summary>
			protected override CreateParams CreateParams
			{
				get
				{
					// http://msdn.microsoft.com/en-us/library/system.windows.forms.createparams.aspx

					CreateParams newParams = base.CreateParams;
					newParams.ExStyle |= 0x20;  // WS_EX_TRANSPARENT
					return newParams;
				}
			}

			/// <summary>
			/// Alpha 50 of 255 on black gives a light gray tint, so the grid stays visible behind
			/// the loading icon.
			/// </summary>
			protected override void OnPaint( PaintEventArgs e )
			{
				// The brush is created on every paint and disposed after use.
				using ( var brush = new SolidBrush( Color.FromArgb( 50, 0, 0, 0 ) ) )
					e.Graphics.FillRectangle( brush, ClientRectangle );
			}
		}

		/// <summary>
		/// Bit flags for package states
		/// </summary>
		[Flags]
		private enum PackageState : uint
		{
			/// <summary>
			/// Flags combine by OR: INSTALLED|DISABLED|UPDATABLE is 1 + 4 + 8 = 13. UpdateInfo
			/// always sets INSTALLED, adds at most one plugin-state flag from its switch, and may
			/// then add UPDATABLE and UPDATE_INCOMPATIBLE.
			/// </summary>
			INSTALLED   = 1 << 0,
			ENABLED     = 1 << 1,
			DISABLED    = 1 << 2,
			UPDATABLE   = 1 << 3,
			LOADFAILED  = 1 << 4,
			INCOMPATIBLE= 1 << 5,
			UPDATE_INCOMPATIBLE = 1 << 6,
			TOBEDISABLED = 1 << 7,
			TOBEENABLED = 1 << 8
		}

		/// <summary>
		/// Holds information about an AddOn package (LAX or MSI)
		/// </summary>
		private class PackageItem
		{
			public PackageItem()
			{
			}

			/// <summary>
			/// Takes image and description from the package info when there is one; otherwise the
			/// item gets the preinstalled description and no image.
			/// </summary>
			public PackageItem(PluginInfo pi, Agilent.InstrDiag.Data.Repository repo)
			{
				Guid = pi.GUID;
				Text = pi.Name;
				Version = pi.Version.ToString();
				Folder = pi.Folder;

                if (pi.PackageInfo != null)
                {
                    Image = pi.PackageInfo.Image;
                    Description = pi.PackageInfo.GetDescription(System.Globalization.CultureInfo.CurrentUICulture);
                }
                else
                {
                    Description = Strings.AddonsPreinstalledAddonDescription;
                }

				// An App plugin can be neither disabled nor uninstalled, and its DLLName is the
				// first entry of DllPath.
				if ((pi.Type & PluginInfo.PluginType.App) != 0)
				{
				    Type = Strings.AddonTypeApp;
					IsDisableable = false;
					DLLName = pi.DllPath[ 0 ];
					IsUninstallable = false;
				}
				// Because this check runs after the App check, a plugin whose type has both App
				// and Instrument or Screen bits ends up with the add-on values. It can be
				// uninstalled only when its package info gives a file name.
				if ( ( pi.Type & 
					( PluginInfo.PluginType.Instrument |
					  PluginInfo.PluginType.Screen ) ) != 0 )
				{
				    Type = Strings.AddonTypeAddon;
					IsDisableable = true;
                    DLLName = pi.PackageInfo != null ? pi.PackageInfo.FileName : null;
					if ( DLLName == null )
						IsUninstallable = false;
					else
						IsUninstallable = true;
                    // An incompatible add-on turns red; the blacklist message, when present, is
                    // preferred over the generic incompatibility text.
                    if (!pi.IsCompatibleWithLabAdvisorVersion)
                    {
                        ForeColor = AgilentUIColor.StatusRed;

                        if (pi.BlackListMessage != null)
                        {
                            HoverMessage = pi.BlackListMessage;
                        }
                        else
                        {
                            HoverMessage = String.Format(Strings.PluginDisabledIncompatible, pi.Name, Strings.navConfiguration);
                        }
                    }
                    // A load failure overwrites any incompatibility hover text set above, so the
                    // crash message wins when both apply.
                    if (pi.State == PluginInfo.PluginState.LOADFAILED)
                    {
                        HoverMessage = string.Format(Strings.PluginDisabledCrash, pi.Name);
                        ForeColor = AgilentUIColor.StatusRed;
                    }
				}

				// UpdateInfo runs last and sets ForeColor to blue when an update exists, so an
				// incompatible add-on that is also updatable is shown blue, not red.
				UpdateInfo( repo );
			}

			/// <summary>
			/// Update information from the update repo
			/// </summary>
			public void UpdateInfo(Agilent.InstrDiag.Data.Repository repo)
			{
				// Assigning instead of OR-ing drops flags from an earlier call, so the method can
				// be called again with a newer repository without leaving stale flags.
				State = PackageState.INSTALLED; // implied, reset all other
				// The state is read from the plugin controller by Guid, not from the PluginInfo
				// passed in; when no plugin has this Guid, no plugin-state flag is added.
				var pluginInfo = PluginController.Instance.GetPluginByGuid(Guid);

				if (pluginInfo != null)
				{
					switch (pluginInfo.State)
					{
						case PluginInfo.PluginState.DISABLED: State |= PackageState.DISABLED; break;
						case PluginInfo.PluginState.ENABLED: State |= PackageState.ENABLED; break;
						case PluginInfo.PluginState.INCOMPATIBLE: State |= PackageState.INCOMPATIBLE; break;
						case PluginInfo.PluginState.LOADFAILED: State |= PackageState.LOADFAILED; break;
						case PluginInfo.PluginState.TOBEDISABLED: State |= PackageState.TOBEDISABLED; break;
						case PluginInfo.PluginState.TOBEENABLED: State |= PackageState.TOBEENABLED; break;
					}
				}

				// Without a repository no update flags are set and the color stays as it was.
				if (repo != null)
				{
					// is there an update available?
					var comp = repo.Components.Find((RepoComponent c) => c.Guid.Equals(Guid));
					if (comp != null)
					{
						if (comp.InstallState == RepoComponent.ComponentInstallState.UPDATABLE) // older version installed
						{
							State |= PackageState.UPDATABLE;
							ForeColor = AgilentUIColor.StatusBlue;
						}

						if (comp.LatestPackage.InstallState == RepoPackage.PackageInstallState.INCOMPATIBLE) // cant update due to incompabile version
						{
							State |= PackageState.UPDATE_INCOMPATIBLE;
						}
					}
				}
			}

			public Guid Guid { get; set; }
			public string Text { get; set; }
			public string Type { get; set; }
			public string Version { get; set; }
			public string Folder { get; set; }
			public string DLLName { get; set; }
			public bool IsUninstallable { get; set; }
			public bool IsDisableable { get; set; }
			public Color ForeColor { get; set; }
			public string HoverMessage { get; set; }
			public PackageState State { get; set; }
			public Image Image { get; set; }
			public string Description { get; set; }

			/// <summary>
			/// Labels are joined with a bare comma in the fixed order below; INSTALLED and ENABLED
			/// add nothing, so an enabled plugin with no update shows an empty status.
			/// DISABLED|UPDATABLE yields the disabled label, a comma and the updatable label.
			/// </summary>
			public string StatusText
			{
				get
				{
					List<String> statusTexts = new List<string>();

					if ((State & PackageState.DISABLED) != 0)
						statusTexts.Add( Strings.AddonDisabled );
					if ( ( State & PackageState.INCOMPATIBLE ) != 0 )
                        statusTexts.Add(Strings.AddonIncompatible);
					if ( ( State & PackageState.LOADFAILED ) != 0 )
						statusTexts.Add(Strings.AddonLoadFailed);
					if ( ( State & PackageState.TOBEENABLED ) != 0 )
						statusTexts.Add(Strings.AddonToBeEnabled);
					if ( ( State & PackageState.TOBEDISABLED ) != 0 )
						statusTexts.Add(Strings.AddonToBeDisabled);
					if ( ( State & PackageState.UPDATABLE ) != 0 )
						statusTexts.Add(Strings.AddonUpdatable);
					if ( ( State & PackageState.UPDATE_INCOMPATIBLE ) != 0 )
						statusTexts.Add(Strings.AddonUpdateIncompatible);

					return String.Join( ",", statusTexts.ToArray() );
				}
			}

			/// <summary>
			/// True when either UPDATABLE or INCOMPATIBLE is set; UpdatePackageList gives such rows
			/// the shared bold font.
			/// </summary>
			public bool IsBold
			{
				get
				{ // highlight everything that is updatable or not compatible
					if ( ( State & ( PackageState.UPDATABLE | PackageState.INCOMPATIBLE ) ) != 0 )
						return true;
					else
						return false;
				}
			}

			/// <summary>
			/// Absolute path to Extension's Log file
			/// </summary>
			public string ExtensionLogFile { get; set; }
		}

		DaidalosMainForm app;
		UcConfig configControl;
		Agilent.InstrDiag.Data.Repository repo;
		InstallerActions installerActions = null;

		/// <summary>
		/// Objects created by this control that Dispose must release; UpdatePackageList adds the
		/// bold font here.
		/// </summary>
		private List<object> toBeDisposed = new List<object>();
		/// <summary>
		/// Settings group shared under the "updateChecker" name; this control writes
		/// doCheckIsUserDefined, checkFrequencyDays and nextCheck.
		/// </summary>
		private IUserSettings updateCheckerPrefs = UserSettings.GetInstance("updateChecker");
		/// <summary>
		/// Set by the selection handler and read by updateButtons, updateDetailBox and the button
		/// handlers.
		/// </summary>
		private PackageItem selectedPackage = null;
		/// <summary>
		/// The overlay and loading icon are both non-null only while showLoading is in effect.
		/// </summary>
		private SeeThroughPanel grayLoadingBG;
		private LoadingIcon loadingIcon;
		/// <summary>
		/// Created once, on the first bold row, and reused for every later bold row and rebuild.
		/// </summary>
		private Font boldFont = null;
		/// <summary>
		/// Holds the running update download so the abort button can cancel it.
		/// </summary>
		UpdateController.UpdateDownloadContext dlContext = null;

		/// <summary>
		/// InitializeComponent has to run before label1 is set. The cached repository may be null,
		/// and then no update flags appear until the user searches for updates.
		/// </summary>
		public ConfigAppsAddons(DaidalosMainForm app, UcConfig configControl)
		{
			installerActions = new InstallerActions(app);
			InitializeComponent();
			this.app = app;
			this.configControl = configControl;
			this.label1.Text = Strings.configAppsAddons;

			// Opening this screen clears any pending "updateInfo" notification.
			UIController.Instance.RemoveNotificationsById("updateInfo");

			this.repo = UpdateController.Instance.GetRepoFromCache( "update" );

			// Initialize the combo box to the current value from the user-settings
			this.frequencyChooser.Items.Add( new UpdateFrequencyItem() { Text = Resources.UpdateCheckFrequencyNever, FrequencyDays = -1 } );
			this.frequencyChooser.Items.Add( new UpdateFrequencyItem() { Text = Resources.UpdateCheckFrequencyOnStart, FrequencyDays = 0 } );
			this.frequencyChooser.Items.Add( new UpdateFrequencyItem() { Text = Resources.UpdateCheckFrequencyDaily, FrequencyDays = 1 } );
			this.frequencyChooser.Items.Add( new UpdateFrequencyItem() { Text = Resources.UpdateCheckFrequencyWeekly, FrequencyDays = 7 } );
			this.frequencyChooser.Items.Add(new UpdateFrequencyItem() { Text = Resources.UpdateCheckFrequencyMonthly, FrequencyDays = 30 } );

			// A user-chosen frequency is restored by matching FrequencyDays; if no item matches
			// the stored number, nothing is selected. Otherwise the default is weekly (index 3) at
			// product level CE or higher, and never (index 0) below.
			if (updateCheckerPrefs.Get<bool>("doCheckIsUserDefined", false))
			{
                foreach (UpdateFrequencyItem item in this.frequencyChooser.Items)
				{
					if (item.FrequencyDays == updateCheckerPrefs.Get<int>("checkFrequencyDays", 0))
					{
						this.frequencyChooser.SelectedItem = item;
						break;
					}
				}
			}
			else
			{
                if (AppSet.Settings.ProductLevel >= ProductLevel.CE)
                {
                    this.frequencyChooser.SelectedIndex = 3; // weekly
                }
                else
                {
                    this.frequencyChooser.SelectedIndex = 0; // never
                }
			}

			// The handler is attached only after the initial selection, so setting the default in
			// code neither writes settings nor marks the choice as user-defined.
			this.frequencyChooser.SelectedValueChanged += new EventHandler(frequencyChooser_SelectedValueChanged);

			UpdatePackageList();
		}

		/// <summary>
		/// user changed the update check frequency
		/// </summary>
		void frequencyChooser_SelectedValueChanged(object sender, EventArgs e)
		{
			// Marks the choice as user-defined so the constructor restores it next time, stores
			// the chosen days, and resets nextCheck to DateTime.MinValue.
			updateCheckerPrefs.Set<bool>("doCheckIsUserDefined", true);
			updateCheckerPrefs.Set<int>("checkFrequencyDays", (this.frequencyChooser.SelectedItem as UpdateFrequencyItem).FrequencyDays);
			updateCheckerPrefs.Set<DateTime>("nextCheck", DateTime.MinValue);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}

			// Objects in toBeDisposed are disposed whatever the value of disposing, and the list
			// is then set to null.
			foreach ( var obj in this.toBeDisposed )
			{
				if ( obj is IDisposable )
					( obj as IDisposable ).Dispose();
			}
			this.toBeDisposed = null;

			base.Dispose( disposing );
		}

		#region #### Plugin Management ####
		/// <summary>
		/// Rebuilds every row from scratch: the main application entry plus each plugin, sorted by
		/// display name. The selection is restored by row index, not by package, so after a rebuild
		/// the same index may hold a different package if the list changed.
		/// </summary>
		void UpdatePackageList()
		{
			int currentRow = 0;

			if ( this.packageList.CurrentCell != null )
				currentRow = this.packageList.CurrentCell.RowIndex;

			// Rows are rebuilt rather than updated, so the PackageItem objects in the old Tags are
			// replaced by new ones.
			this.packageList.Rows.Clear();

			List<PackageItem> lstPackages = new List<PackageItem>();

			// hardcoded entry for Lab Advisor itself
			var laPackage = new PackageItem();
			laPackage.Guid = new Guid( "{c921df57-aa2e-47a3-b478-d19ffcde3f38}" ); // GUID of Daidalos project assembly
			laPackage.Text = AppSet.Settings.AppNameShort;
			laPackage.Type = Strings.AddonTypeMain;
			laPackage.Version = AppSet.Settings.AppVersion;
			laPackage.IsUninstallable = false;
			laPackage.IsDisableable = false;
			laPackage.HoverMessage = Strings.ConfigAppsMainApplicationHint;
			laPackage.Image = Resources.application_icon_64;
			laPackage.Description = Strings.AddonsLabAdvisorDescription;
			
			// Without a repository UpdateInfo is not called, State stays 0 with not even
			// INSTALLED, so the main entry has an empty status and is not bold.
			if (this.repo != null)
			{
				laPackage.UpdateInfo(this.repo);
			}

			lstPackages.Add( laPackage );

			foreach ( PluginInfo pluginInfo in PluginController.Instance.Plugins )
			{
				lstPackages.Add( new PackageItem( pluginInfo, this.repo ) );
			}

			// Ordered with string.CompareTo, which compares by culture, so the main entry lands
			// among the plugins by its name, not at the top.
			lstPackages.Sort( new Comparison<PackageItem>( delegate( PackageItem item1, PackageItem item2 )
			{
				return item1.Text.CompareTo( item2.Text );
			} ) );

			foreach ( var item in lstPackages )
			{
				var row = new DataGridViewRow();
				row.Tag = item;
				// The cell values must follow the grid's column order: name, version, type,
				// status.
				row.CreateCells( this.packageList, item.Text, item.Version, item.Type, item.StatusText );

				// add new styles
				row.DefaultCellStyle = new DataGridViewCellStyle();
				row.DefaultCellStyle.ForeColor = item.ForeColor;
				if ( item.IsBold )
				{
					if ( this.boldFont == null )
					{
						this.boldFont = new Font( SystemFonts.DefaultFont, FontStyle.Bold );
						this.toBeDisposed.Add( this.boldFont );
					}
					row.DefaultCellStyle.Font = this.boldFont;
				}

				this.packageList.Rows.Add( row );
			}
            // The guard bounds currentRow by Rows.Count, so when the list shrinks (e.g.
            // after a package is removed) and the old row index no longer exists, no row is
            // restored; it also runs updateButtons, which reads selectedPackage.
            if (currentRow < packageList.Rows.Count)
            {
                packageList.CurrentCell = packageList.Rows[currentRow].Cells[0];
                updateButtons();
            }
		}

		/// <summary>
		/// The file name is cleared and the dialog starts at My Computer on every use, and an
		/// earlier invalid-package notification is removed before the new attempt.
		/// </summary>
		private void ExtensionsList_AddItemClicked(object sender, EventArgs e)
		{
			openFileDialog.Filter = Strings.openFileDialogFilter;
			openFileDialog.FileName = String.Empty;
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);

            UIController.Instance.RemoveNotificationsById("laxInvalid");

			// Launch LAX installation
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The package is checked before any install: a valid one starts the installer and
				// the grid is rebuilt, and an invalid one gets a persistent error notification and
				// a log entry with the reason.
				PackageInfo info = PackageInstaller.GetPackageInfo(openFileDialog.FileName);

				if (info.IsValid)
				{
					installerActions.StartLAXInstaller(openFileDialog.FileName);

					UpdatePackageList();
				}
				else
				{
                    UIController.Instance.ShowNotification(new NotificationMessage()
                    {
                        Id = "laxInvalid",
                        Message = Strings.AddonScreenLaxInvalidNotification,
                        Severity = MessageSeverity.Error,
                        Timeout = 0 // stays until closed
                    });
					FileLogger.Write( LogCategory.System, LogLevel.Information, String.Format( "Attempt to install an invalid LAX file. Package invalid reason: \"{0}\"", info.PackageInvalidReason ) );
				}
			}
		}
		#endregion

		/// <summary>
		/// The early return keeps repeated calls from stacking overlays. The overlay copies the
		/// grid's bounds and is anchored on all sides so it resizes with the grid.
		/// </summary>
		private void showLoading()
		{
			// already showing?
			if (this.grayLoadingBG != null || this.loadingIcon != null)
				return;

			// prepare see-trough panel
			this.grayLoadingBG = new SeeThroughPanel();
			this.grayLoadingBG.Location = this.packageList.Location;
			this.grayLoadingBG.Size = this.packageList.Size;
			this.grayLoadingBG.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			this.Controls.Add(this.grayLoadingBG);
			this.grayLoadingBG.BringToFront();

			// add loading icon
			this.loadingIcon = new LoadingIcon();
            this.loadingIcon.Size = new System.Drawing.Size(64, 64);
			// Centers the 64×64 icon on the grid: a grid at (10, 40) sized 400×300 puts the icon
			// at (10 + 200 − 32, 40 + 150 − 32) = (178, 158).
			this.loadingIcon.Location = new Point(this.packageList.Location.X + this.packageList.Width / 2 - 32, this.packageList.Location.Y + this.packageList.Height / 2 - 32);
			this.loadingIcon.Anchor = AnchorStyles.None;

			this.Controls.Add(this.loadingIcon);
			this.loadingIcon.BringToFront();
		}

		/// <summary>
		/// Both fields go back to null after disposal, which lets showLoading pass its guard and
		/// show the overlay again.
		/// </summary>
		private void hideLoading()
		{
			this.Controls.Remove(this.grayLoadingBG);
			this.Controls.Remove(this.loadingIcon);
			if (this.grayLoadingBG != null)
				this.grayLoadingBG.Dispose();
			this.grayLoadingBG = null;
			if (this.loadingIcon != null)
				this.loadingIcon.Dispose();
			this.loadingIcon = null;
		}

		/// <summary>
		/// user asked for update check
		/// </summary>
		private void searchUpdateBtn_Click(object sender, EventArgs e)
		{
			// The overlay stays until the callback runs; both of the callback's branches hide it
			// through Invoke, so controls are changed on the UI thread.
			this.showLoading();
			UpdateController.Instance.GetRepoAsync( "update", true, delegate ( UpdateController.WebRequestStatus status, Repository repo )
			{
				if ( status == UpdateController.WebRequestStatus.OK )
				{
					this.Invoke( new Action( delegate()
					{
						// A successful fetch replaces the repository that UpdatePackageList and
						// updateBtn_Click read, then the rebuild shows any new update flags.
						this.repo = repo;
						this.hideLoading();
						// add update icon if there is an update
						this.UpdatePackageList();
                        UIController.Instance.RemoveStatusMsg("updateUnreachable");
					} ) );
				}
				else
				{
					this.Invoke( new Action( delegate()
					{
						this.hideLoading();
                        // The earlier "updateUnreachable" message is removed first so at most one
                        // is shown; the new one stays for 7000 ms.
                        UIController.Instance.RemoveStatusMsg("updateUnreachable");
                        UIController.Instance.ShowStatusMsg("Updateserver can´t be reached. Please make sure you are connected to the internet!",
									Agilent.InstrDiag.Common.Interfaces.NotificationSeverity.ERROR, 7000, "updateUnreachable");
					} ) );
				}
			} );
		}

		#region #### IConfigScreen ####
		public void EnteringScreen()
		{

		}

		/// <summary>
		/// Leaving is always allowed; the invalid-package notification is cleared so it does not
		/// stay on other screens.
		/// </summary>
		public void LeavingScreen( ref bool canLeave )
		{
			canLeave = true;
            UIController.Instance.RemoveNotificationsById("laxInvalid");
		}
		#endregion

		/// <summary>
		/// All three buttons start disabled and are enabled only by the state checks below, so
		/// nothing carries over from the previous selection.
		/// </summary>
		private void updateButtons()
		{
			removeBtn.Enabled = false;
			updateBtn.Enabled = false;
			stateToggleBtn.Enabled = false;

			if ( selectedPackage.IsUninstallable )
				removeBtn.Enabled = true;

			if ( ( selectedPackage.State & PackageState.INCOMPATIBLE ) != 0 )
			{
				stateToggleBtn.Image = Resources.plugin_disabled;
				stateToggleBtn.Text = Resources.ButtonMarketIncompatible;
				stateToggleBtn.Enabled = false;
			}
			else if ( selectedPackage.IsDisableable )
			{
				stateToggleBtn.Enabled = true;
				// Shows Enable for a disabled plugin with no pending enable, and also for a
				// pending disable, which the click then reverts. ENABLED|TOBEDISABLED therefore
				// shows Enable.
				if  ( (  ( selectedPackage.State & PackageState.DISABLED ) != 0
						&& ( selectedPackage.State & PackageState.INCOMPATIBLE ) == 0
						&& ( selectedPackage.State & PackageState.TOBEENABLED ) == 0 )
					||  ( selectedPackage.State & PackageState.TOBEDISABLED ) != 0 ) // must not be disabler/incompatible and not flaged with todisabled or toenabled
                    {
                        stateToggleBtn.Image = Resources.plugin;
						stateToggleBtn.Text = Strings.Enable;
                    }
                // Shows Disable for an enabled plugin with no pending disable, or for a pending
                // enable. When neither test matches, for example INSTALLED|LOADFAILED alone, the
                // button keeps the image and text it had before.
                if (((selectedPackage.State & PackageState.ENABLED) != 0
						&& ( selectedPackage.State & PackageState.TOBEDISABLED) == 0 )
					|| (selectedPackage.State & PackageState.TOBEENABLED) != 0	)   // must be enabled and not flaged with todisabled or toenabled
                    {
                        stateToggleBtn.Image = Resources.plugin_disabled;
						stateToggleBtn.Text = Strings.Disable;
                    }
			}
			else
			{
				stateToggleBtn.Image = Resources.plugin;
				stateToggleBtn.Enabled = false;
				stateToggleBtn.Text = Strings.Enabled;
			}

			// The update button reacts only to UPDATABLE; UPDATE_INCOMPATIBLE does not change it.
			if ( ( selectedPackage.State & PackageState.UPDATABLE ) != 0 )
				updateBtn.Enabled = true;

			if ( selectedPackage.IsUninstallable )
				removeBtn.Enabled = true;
		}

		/// <summary>
		/// Removing any earlier "pleaseRestart" notification first keeps only one on screen; it
		/// closes after 10000 ms.
		/// </summary>
		private void showPleaseRestartMessage()
		{			
			UIController.Instance.RemoveNotificationsById("pleaseRestart");
			UIController.Instance.ShowNotification(
				new NotificationMessage()
				{
					Id = "pleaseRestart",
					Message = Strings.AddonEnableChanged,
					Severity = MessageSeverity.Warning,
					Timeout = 10000,
					ActionButtons = new ActionButton[]
					{
						new ActionButton()
						{
							Text = Resources.AddonsRestartLabAdvisor,
							Callback = delegate( NotificationMessage result )
							{
								// The restart action has the entry assembly started after shutdown
								// and then closes the main form.
								app.StartAfterShutdown = new ProcessStartInfo(Assembly.GetEntryAssembly().Location);
								app.Close();
							}
						}
					}
				}
			);
		}

		/// <summary>
		/// Uses the same tests as updateButtons, so the action always matches the button label.
		/// UpdateInfo sets at most one plugin-state flag, so at most one of the two branches runs,
		/// and State does not change between them.
		/// </summary>
		private void stateToggleBtn_Click( object sender, EventArgs e )
		{
			if ( ( ( ( selectedPackage.State & PackageState.DISABLED ) != 0 )
					&& ( selectedPackage.State & PackageState.INCOMPATIBLE ) == 0
					&& ( selectedPackage.State & PackageState.TOBEENABLED ) == 0 )
				||  ( selectedPackage.State & PackageState.TOBEDISABLED ) != 0 ) // must not be disabled/incompatible
			{
				// No restart prompt when only a pending disable is being undone, since the running
				// state does not change.
				if ( ( selectedPackage.State & PackageState.TOBEDISABLED ) == 0 )
					showPleaseRestartMessage();
				PluginController.Instance.EnablePlugin( selectedPackage.Guid );
			}

			if ( ( ( selectedPackage.State & PackageState.ENABLED ) != 0
					&& ( selectedPackage.State & PackageState.TOBEDISABLED ) == 0 )
				|| ( selectedPackage.State & PackageState.TOBEENABLED ) != 0	)   // must be enabled
			{
				// Likewise, undoing a pending enable shows no restart prompt.
				if ( ( selectedPackage.State & PackageState.TOBEENABLED ) == 0 )
					showPleaseRestartMessage();
				PluginController.Instance.DisablePlugin( selectedPackage.Guid );
			}

			// The rebuild reads the new plugin state, redraws the status text and refreshes the
			// buttons through updateButtons.
			UpdatePackageList();
		}

		private void addonsList_SelectionChanged( object sender, EventArgs e )
		{
			// The grid allows one full row at a time, so the first selected cell gives the row; an
			// empty selection leaves selectedPackage and the buttons unchanged.
			if ( this.packageList.SelectedCells.Count > 0 )
			{
				var row = this.packageList.Rows[ this.packageList.SelectedCells[ 0 ].RowIndex ];
				this.selectedPackage = row.Tag as PackageItem;

				this.updateButtons();
				this.updateDetailBox();
			}
		}

		private void updateDetailBox()
		{
			// Packages without their own image, such as preinstalled ones, show the generic Apps
			// icon.
			this.addonPicture.Image = this.selectedPackage.Image == null
				? Resources.Apps_24
				: this.selectedPackage.Image;

			this.addonName.Text = this.selectedPackage.Text;
			this.addonVersion.Text = this.selectedPackage.Version.ToString();
			this.addonDescription.Text = this.selectedPackage.Description;
		}

		private void removeBtn_Click( object sender, EventArgs e )
		{
			// Removal goes through the installer actions by Guid; the grid is not rebuilt here.
			installerActions.RemovePackage(selectedPackage.Guid);
		}

		private void updateBtn_Click( object sender, EventArgs e )
		{
			// Without a repository there is no package to download, so the click does nothing.
			if ( this.repo == null )
				return;

			RepoPackage package = this.repo.Components.Find((RepoComponent c) => c.Guid == this.selectedPackage.Guid).LatestPackage;

            // Hide navigation
            this.app.SetNavigation(false, string.Empty);
			this.configControl.NavigationEnabled = false;

            // prevent the user from interacting with the app
            this.packageList.Enabled = false;

            // make the content area look like everything is disabled
            this.packageList.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.packageList.DefaultCellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
            this.packageList.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.packageList.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.GrayText;

            // prevent the user from interacting with the app
            this.addButton.Enabled = false;
            this.searchUpdateBtn.Enabled = false;

            infoProgressBar1.CustomText = Resources.ProgressMarketStarting;
			this.actionButtonsPanel.Visible = false;
			this.progressBarPanel.Visible = true;

			this.dlContext = UpdateController.Instance.DownloadUpdateAsync( package, delegate ( UpdateController.UpdateDownloadContext ctx, long received, long total, string msg )
			{
				this.Invoke( new Action( delegate()
				{
					// Percentage from bytes: 5242880 received of 10485760 total gives 0.5 × 100 =
					// 50.
					this.infoProgressBar1.Value = (int) ( ( (double) received / (double) total ) * 100 );

                    if (msg != null)
                    {
                        this.infoProgressBar1.CustomText = msg;
                    }
                    else
                    {
                        // Sizes are shown in MiB (1048576 bytes): the same example reads "50.0",
                        // "5.00" and "10.00"; a message from the controller replaces this text.
                        this.infoProgressBar1.CustomText = String.Format( Resources.ProgressMarketDownloading,
                            ( ( (double) received / (double) total ) * 100 ).ToString( "F1" ), ( received / 1048576.0 ).ToString( "F2" ), ( total / 1048576.0 ).ToString( "F2" ) );
                    }
				} ) );
			}, delegate ( UpdateController.UpdateDownloadContext ctx, UpdateController.WebRequestStatus status, string filename, UpdateController.DownloadFailReason failReason )
			{
				this.Invoke( new Action( delegate()
				{
					// The UI is restored whatever the status; only OK installs, and only FAILED
					// shows a failure notification.
					this.progressBarPanel.Visible = false;
					this.actionButtonsPanel.Visible = true;

            // Show navigation
            this.app.SetNavigation(true, string.Empty);
			this.configControl.NavigationEnabled = true;

            // Allow user to interact again
            this.packageList.Enabled = true;

            // make the content area look right
            this.packageList.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            this.packageList.DefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.packageList.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            this.packageList.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;

            // Allow user to interact again
            this.addButton.Enabled = true;
            this.searchUpdateBtn.Enabled = true;

					// The downloaded file is passed to the installer matching the package type; a
					// type other than LAX or MSI is not installed.
					if ( status == UpdateController.WebRequestStatus.OK )
					{
						// depending on the type, install it
						switch ( ctx.Package.Type )
						{
							case RepoPackage.PackageType.LAX:
								installerActions.StartLAXInstaller(filename);
								break;
							case RepoPackage.PackageType.MSI:
								installerActions.StartMSIInstaller(filename);
								break;
						}
					}
					else if ( status == UpdateController.WebRequestStatus.FAILED )
					{
						UpdateController.ShowFailureNotification( ctx, failReason );
					}
				} ) );
			} );
		}

		private void abrtDwnldBtn_Click( object sender, EventArgs e )
		{
			// Asks the controller to abort only when a download was started, then forgets the
			// context.
			if ( this.dlContext != null )
			{
				UpdateController.Instance.AbortAsyncDownload( this.dlContext );
			}
			this.dlContext = null;
		}
	}
}
