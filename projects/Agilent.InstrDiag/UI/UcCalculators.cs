/*
 * Lists the plug-in apps found in an "Apps" folder next to the executable and hosts one of them at
 * a time. When the application-loaded change arrives, UpdateScreen loads each IAppScreen plug-in
 * and filters it by product level, license keys and prerequisites. For each app that passes, it
 * builds an AppPanel and adds the panels to the landing panel in sorted order. The probed plug-in
 * instances are disposed; only their types are kept. Clicking a panel creates a fresh instance in
 * the display panel, and Back_Click tears it down and shows the list again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.UIControls;

namespace Agilent.InstrDiag.UI
{
	public class UcCalculators : AppScreenBase
	{
		/// <summary>
		/// Set only when a started app passes the license check, after Init and the CallbackEvent
		/// subscription. Every teardown path must Release it, unsubscribe, dispose it and null it.
		/// </summary>
		private Agilent.InstrDiag.Common.IAppScreen mActiveApp;
		#region Variables
		private System.Windows.Forms.Panel lvLanding;
		private Panel pCalcDisplay;
		private ImageList imageList1;
		private Button btnBack;
		private Label lblLicense;
		private System.ComponentModel.IContainer components = null;
		#endregion Variables

		#region CTOR - DTOR
		public UcCalculators()
		{
			// Required for UserControl Designer
			InitializeComponent();

			Headline = Resources.Strings.navApps;
		}

		public override void UpdateScreen(Ctrl.ChangeType type)
		{
			if (type == Ctrl.ChangeType.ApplicationLoaded)
			{
				AppSet.Save();

				// check wheather any apps are available
				string path = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Apps");
				if ( ! Directory.Exists(path) )
					return;

				List<AppPanel> AppList = new List<AppPanel>();
				// These instances are only read for metadata; a new instance is created later when
				// the app is started.
				List<IAppScreen> AppPlugins = Ctrl.FileController.Instance.LoadPlugin<IAppScreen>(path, string.Empty);
				foreach (IAppScreen app in AppPlugins)
				{
					try
					{
						// dont warn users for apps with higher license requirements
						bool levelAllowed = true;
						// Below these two levels, the app is dropped silently with no panel. Other
						// levels pass here and are checked again when the app starts.
						if ( app.ValidForLevel == ProductLevel.ServiceToolKit )
							if ( AppSet.Settings.ProductLevel < ProductLevel.ServiceToolKit )
								levelAllowed = false;
						if ( app.ValidForLevel == ProductLevel.OwenerEdition )
							if ( AppSet.Settings.ProductLevel < ProductLevel.OwenerEdition )
								levelAllowed = false;

						if ( levelAllowed )
						{
							// if the app has the correct license go ahead (check hidden licenses to override others
							if ( Ctrl.UIController.Instance.ContainsValidKey(app.ValidForProductNumbers) || AppSet.Settings.ProductLevel == ProductLevel.OwenerEdition )
							{
								// make sure all prerequisites are given
								if ( app.CheckPrerequisites(LabAddons.InstrumentAddons) == false )
								{
									(app as UserControl).Dispose();
									// The continue skips the Dispose at the end of the loop body,
									// so the instance is disposed here.
									continue;
								}

								// check for basic license display
								if ( AppSet.Settings.ProductLevel == ProductLevel.BasicEdition )
									if ( app.ValidForLevel == ProductLevel.AdvancedEdition )
										if ( ! app.ShowBuyHint )
											continue; // skip this App

								AppPanel panel = new AppPanel();
								panel.Name = app.AppName;
								panel.Dock = DockStyle.Top;
								panel.AppName = app.AppName;
								panel.AppIcon = app.Icon;
								panel.AppDesc = app.Description;
								panel.AppPrio = app.Priority;
								panel.AppType = app.GetType();
								// A priority of 1000000 or more keeps the panel hidden until Back
								// is clicked with Alt held.
								panel.Visible = (app.Priority < 1000000);
								panel.StartApp += new System.EventHandler(this.StartApp_Click);
								AppList.Add(panel);
							}
						}
						(app as UserControl).Dispose();
					}
					catch (Exception ex)
					{
						// A plug-in that throws is logged and left out, and the loop goes on with
						// the rest.
						FileLogger.Write(LogCategory.UI, LogLevel.Error, "UI", "Failed to load app: " + app.GetType().FullName, ex);
					}
				} // foreach

				// Sorts by priority, highest first; priorities 10 and 5 give 10 before 5. Equal
				// priorities compare p2 against p1, so names fall in reverse ordinal order.
				AppList.Sort(delegate(AppPanel p1, AppPanel p2)
				{
					if (p1.AppPrio < p2.AppPrio)
						return 1;
					else if (p1.AppPrio > p2.AppPrio)
						return -1;
					return String.CompareOrdinal(p2.AppName, p1.AppName);
				});
				foreach (AppPanel panel in AppList)
				{
					this.lvLanding.Controls.Add(panel);
				}
			}
		}
		public override void BackClick()
		{
			// Goes through the button so the same teardown as a user click runs.
			this.btnBack.PerformClick();
		}

		public override string HelpFileName
		{
			// With no app running, the screen's own help entry is used.
			get { if (mActiveApp != null) return mActiveApp.HelpName; else return "LabAdvisorUI";}
		}
		public override string HelpID
		{
			get { if (mActiveApp != null) return mActiveApp.HelpID; else return "UI_Apps_Descr.html"; }
		}

		protected override void Dispose(bool disposing)
		{
			// Same teardown as Back_Click; exceptions from the plug-in's Dispose are swallowed so
			// base disposal still runs.
			if (mActiveApp != null)
			{
				mActiveApp.Release();
				mActiveApp.CallbackEvent -= new EventHandler<AppCallEventArgs>(ActiveApp_CallbackEvent);
				try	{ if (mActiveApp is IDisposable) { (mActiveApp as IDisposable).Dispose(); } }
				catch {}
				finally { mActiveApp = null;}
			}
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion CTOR - DTOR

		#region Functions
		private void StartApp_Click(object sender, EventArgs e)
		{
			AppPanel panel = sender as AppPanel;
			try
			{
				// A new instance of the type stored on the panel is created for each start.
				UserControl ctrl = (UserControl)Activator.CreateInstance(panel.AppType);
				(ctrl as IAppScreen).DataStoragePath = AppSet.Settings.AppStoragePath;
				ctrl.Dock = DockStyle.Fill;
				pCalcDisplay.Controls.Add(ctrl);
				mApp.ScreenHeadline(Resources.Strings.navApps + " - " + panel.AppName);
				// The app is shown disabled with the license label when there is neither a valid
				// key nor OwenerEdition level or higher, or when the app needs a level above the
				// current one. A user at a lower level who opens a higher-level app that was
				// listed via ShowBuyHint ends up here.
				if (!(Ctrl.UIController.Instance.ContainsValidKey((ctrl as IAppScreen).ValidForProductNumbers) || AppSet.Settings.ProductLevel >= ProductLevel.OwenerEdition) || ((ctrl as IAppScreen).ValidForLevel > AppSet.Settings.ProductLevel))
				{
					ctrl.Enabled = false;
					this.lblLicense.Visible = true;
				}
				else
				{
					ctrl.Enabled = true;
					this.lblLicense.Visible = false;
					// Only enabled apps become active, so disabled ones never get Init or
					// callbacks.
					mActiveApp = ctrl as IAppScreen;
					mActiveApp.Init();
					mActiveApp.CallbackEvent += new EventHandler<AppCallEventArgs>(ActiveApp_CallbackEvent);
				}
				btnBack.Visible = true;
				pCalcDisplay.Visible = true;
				lvLanding.Visible = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(String.Format(System.Globalization.CultureInfo.CurrentUICulture, Resources.Strings.UcCalculatorUnkownErrorOccuredInApp, ex.Message), Resources.Strings.UcCalculatorAppError, MessageBoxButtons.OK);
				// On failure, the screen returns to the app list.
				Back_Click(btnBack, EventArgs.Empty);
				FileLogger.Write(LogCategory.UI, LogLevel.Error, "UI", "Failed to start app", ex);
			}
			// Counted even when starting the app failed.
			Controller.StatsController.Instance.IncrementCounter("Nav.App." + panel.AppType.ToString());
		}

		private void Back_Click(object sender, EventArgs e)
		{
			if (mActiveApp != null)
			{
				mActiveApp.Release();
				mActiveApp.CallbackEvent -= new EventHandler<AppCallEventArgs>(ActiveApp_CallbackEvent);
				try	{ if (mActiveApp is IDisposable) { (mActiveApp as IDisposable).Dispose(); } }
				catch {}
				finally { mActiveApp = null;}
			}

			// Holding Alt while going back reveals panels hidden by priority.
			if (ModifierKeys == Keys.Alt)
			{
				// make all hidden apps visible
				foreach (Control con in this.lvLanding.Controls)
				{
					if ((con is AppPanel) && !con.Visible)
						con.Visible = true;
				}
			}

			Headline = Resources.Strings.navApps;
			// Copies the controls before Clear, because Clear removes them without disposing them.
			// Each one is then disposed, and its errors are ignored.
			Control[] shownApps = new Control[pCalcDisplay.Controls.Count];
			pCalcDisplay.Controls.CopyTo(shownApps, 0);
			pCalcDisplay.Controls.Clear();
			foreach (Control shown in shownApps)
			{
				try { shown.Dispose(); }
				catch {}
			}
			lblLicense.Visible = false;
			btnBack.Visible = false;
			pCalcDisplay.Visible = false;
			lvLanding.Visible = true;
		}

		void ActiveApp_CallbackEvent(object sender, AppCallEventArgs e)
		{
			AppActions action = e.Action;
			object param = e.Parameter;

			switch (action)
			{
				case AppActions.AddSystem:
					// check if the system exists already
					if (param is string)
					{
						// The parameter must have exactly three comma-separated fields. "A,B,C"
						// becomes AddSystem("A", [A], [B], [C]), and other field counts are
						// ignored.
						string[] newSys = (param as string).Split(',');
						if (newSys.Length == 3)
						{
							foreach (ILabSystem sys in mApp.Data.GetSystemList())
							{
								foreach (ILabInstrument checkInstr in sys.SysInstruments)
								{
									// If any known instrument already has address B, nothing is
									// added.
									if (checkInstr.InstrAddress == newSys[1])
										return;
								}
							}
							Ctrl.AppController.Instance.AddSystem(newSys[0], new List<string> { newSys[0] }, new List<string> { newSys[1] }, new List<string> { newSys[2] });
						}
					}
					break;
				case AppActions.DisconnectSystems:
					// disconnect all remote systems
					Ctrl.InstrController ic = Ctrl.InstrController.Instance;
					foreach (ILabSystem sys in mApp.Data.GetSystemList())
					{
						// Only systems that are not offline are disconnected.
						if (sys.SysStatus != Status.Offline)
							ic.DisconnectSystem(sys.SysName, false);
					}
					break;
			}
		}
		#endregion Functions

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcCalculators));
			this.lvLanding = new System.Windows.Forms.Panel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.pCalcDisplay = new System.Windows.Forms.Panel();
			this.btnBack = new System.Windows.Forms.Button();
			this.lblLicense = new System.Windows.Forms.Label();
			this.BottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// BottomPanel
			// 
			this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(215)))), ((int)(((byte)(225)))));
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
			this.btnBack.Text = Properties.Resources.btnBack;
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
			// UcCalculators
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
