/*
 * Extends the WinForms report viewer so that a lab report object supplies the report definition,
 * display name, parameters and an optional configuration control, and so that zoom, printer and
 * page settings are kept in a user settings store. The constructor finds the viewer's built-in
 * toolbar by searching child controls, adds a second toolbar with a report-options button, and
 * hooks the base viewer's events. If no valid default printer exists, it covers the viewer with a
 * red message, disables both toolbars and shows a notification. Zoom mode and percent are cached
 * in fields on every zoom change and pushed back into the base viewer after refreshes, rendering
 * and some toolbar clicks. Assigning LabReport loads and renders the report, and assigning
 * UserSettings reloads zoom and page settings. When a configuration change is confirmed with OK,
 * rendering is cancelled, settings are saved and the report is rendered again.
 */
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.InstrDiag.Reporting
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using System.IO;
    using Agilent.InstrDiag.Common;
    using Agilent.InstrDiag.Resources;
    using Agilent.LabDeviceToolkit.Common;
    using Microsoft.Reporting.WinForms;
    using Agilent.InstrDiag.UI;
    using System.Drawing.Printing;
    using System.Collections.Generic;
    using ZedGraph;
    using System.Xml.Serialization;
    using Agilent.InstrDiag.Ctrl;
    using System.ComponentModel;
    using Label = System.Windows.Forms.Label;
    using Agilent.InstrDiag.UIShared.NotificationBar;
    public class LabReportViewer : ReportViewer, INotifyPropertyChanged, ILdtVisualStyleSupport
	{

		#region Fields

		protected ToolStrip reportViewerToolStrip;
		protected ToolStrip additionalToolStrip;
		protected ToolStripButton toolStripButtonEditReport;
        protected ToolStripButton toolStripButtonRefresh;
		protected IUserSettings userSettings;
        protected bool showExportToExcelButton;
        protected bool showExportToWordButton;
		/// <summary>
		/// When true, RaisePropertyChangedEvent only raises PropertyChanged for calls that pass
		/// force.
		/// </summary>
		protected bool suppressPropertyChangedEvents;
        private bool useDefaultReportOptionsDialog;
        protected ILabReport labReport;
        protected DisplayMode initialDisplayMode;
	    protected LdtVisualStyle visualStyle;
        /// <summary>
        /// Page settings last applied by LoadPageSettings or SavePrinterNameAndPageSettings;
        /// LoadReport applies them again before rendering.
        /// </summary>
        protected PageSettings pageSettings;

		/// <summary>
		/// Cached zoom state. The base viewer can lose its zoom during rendering or toolbar
		/// actions, so these values are written back to it after each such action.
		/// </summary>
		private ZoomMode zoomMode;
		private int zoomPercent;
		/// <summary>
		/// Control that hosts the options overlay; it defaults to the viewer itself.
		/// </summary>
		private Control overlayBoxParent;

	    #endregion

		#region Events

		/// <summary>
		/// A single instance is passed to ShowReportConfiguration and then to
		/// ReportConfigurationShown, so a DialogResult set by the first handler is visible to the
		/// second and to the viewer.
		/// </summary>
		public class ShowReportConfigurationEventArgs : EventArgs
		{
			private Control reportConfigurationUI;
			private DialogResult dialogResult;

			public ShowReportConfigurationEventArgs(Control reportConfigurationUI)
			{
				this.reportConfigurationUI = reportConfigurationUI;
			}
			public Control ReportConfigurationUI
			{
				get { return reportConfigurationUI; }
			}

			public DialogResult DialogResult
			{
				get { return dialogResult; }
				set { dialogResult = value; }
			}
		}
		public event EventHandler<ShowReportConfigurationEventArgs> ShowReportConfiguration;
		public event EventHandler<ShowReportConfigurationEventArgs> ReportConfigurationShown;
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion


		#region Properties
		/// <summary>
		/// Makes DisplayMode settable by sending writes through SetDisplayMode; reads come from the
		/// base viewer.
		/// </summary>
		public DisplayMode DisplayMode
		{
			get
			{
				return base.DisplayMode;
			}
			set
			{
				base.SetDisplayMode(value);
			}
		}

		public ILabReport LabReport
		{
			get
			{
				return labReport;
			}
			set
			{
				// Each assignment resets the viewer and loads the new report; null leaves the
				// viewer reset and empty.
				labReport = value;
				LoadReport(labReport);
			}
		}

        public bool UseDefaultReportOptionsDialog
        {
            get { return useDefaultReportOptionsDialog; }
            set { useDefaultReportOptionsDialog = value; }
        }

		public Control OverlayBoxParent
		{
			get { return overlayBoxParent; }
			set { overlayBoxParent = value; }
		}

		public bool ShowExportToExcelButton
		{
			get { return showExportToExcelButton; }
			set { showExportToExcelButton = value; }
		}

		/// <summary>
		/// Whether the PDF options are offered; this viewer has no PDF options button, so it only keeps the wish.
		/// </summary>
		public bool ShowPDFOptionsButton { get; set; }

		public bool ShowExportToWordButton
		{
			get { return showExportToWordButton; }
			set { showExportToWordButton = value; }
		}

		#endregion


        #region Constructors
        public LabReportViewer()
		{
            InitializeComponent();

            // ===================================================================
            // Note set all private fields to their default values here because 
            // the designer may instantiate the object without calling base Constructor.
            // If this happen Null Exception will be thrown.
            //
            this.overlayBoxParent = this;
            visualStyle = null;

			zoomMode = base.ZoomMode;
			zoomPercent = base.ZoomPercent;
			pageSettings = null;
			initialDisplayMode = DisplayMode.PrintLayout;
			// Default settings store, used until the UserSettings property replaces it.
			userSettings = Ctrl.UserSettings.GetInstance("Reporting.Options.Lab");
			showExportToExcelButton = false;
			showExportToWordButton = false;
			suppressPropertyChangedEvents = false;
			useDefaultReportOptionsDialog = true;

			base.ShowExportButton = true;
            
            // This is the first ToolStrip found in a depth-first search of child controls; it is
            // docked left so that the added toolbar can fill the space beside it.
            reportViewerToolStrip = FindReportViewerToolStrip(this);
            reportViewerToolStrip.AutoSize = true;
            reportViewerToolStrip.Dock = DockStyle.Left;
            reportViewerToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            reportViewerToolStrip.EnabledChanged += new EventHandler(reportViewerToolStrip_EnabledChanged);
            reportViewerToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(reportViewerToolStrip_ItemClicked);

            // Hook the "Export" button of Microsoft RV's toolbar in order to
            // control the visibility of its dropdown items
            for (int i = 0; i < reportViewerToolStrip.Items.Count; i++)
            {
                ToolStripItem tsi = reportViewerToolStrip.Items[i];

                // The Excel and Word entries are hidden or shown on every mouse-down, before the
                // dropdown opens, so later changes to the export flags take effect without
                // rebuilding the toolbar. The match uses each item's ToString, which returns the
                // item text.
                if(tsi.Name == "export")
                    tsi.MouseDown += delegate(object sender, MouseEventArgs e) {

                        // Cast the item to ToolStripDropDownButton and find excel, word in DropDownItems.
                        // Control.Visible (or Enabled) works fine!

                        ToolStripDropDownButton tsddb = (ToolStripDropDownButton)tsi;
                        foreach (ToolStripItem ddi in tsddb.DropDownItems)
                        {
                            switch (ddi.ToString())
                            {
                                case "Excel":
                                    ddi.Visible = showExportToExcelButton;
                                    break;
                                case "Word":
                                    ddi.Visible = showExportToWordButton;
                                    break;
                            }

                        }
                    };
            }


            // Create new ToolStrip for our application-specific buttons
            // RV is supplying a ToolStrip that has a strange item order so we make our own one.
            additionalToolStrip = new ToolStrip();
            // The added strip shares the built-in strip's parent. Dock Fill together with
            // BringToFront makes it dock last, so it takes the space left over after the
            // left-docked strip.
            additionalToolStrip.Parent = reportViewerToolStrip.Parent;
            additionalToolStrip.AutoSize = true;
            additionalToolStrip.Dock = DockStyle.Fill;
            additionalToolStrip.BringToFront();
            additionalToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            additionalToolStrip.GripStyle = reportViewerToolStrip.GripStyle;
            additionalToolStrip.GripMargin = reportViewerToolStrip.GripMargin;
            additionalToolStrip.ShowItemToolTips = reportViewerToolStrip.ShowItemToolTips;

            toolStripButtonEditReport = new ToolStripButton();
            toolStripButtonEditReport.Image = Agilent.InstrDiag.Properties.Resources.OptionsHS;
            toolStripButtonEditReport.ImageTransparentColor = System.Drawing.Color.Black;
            toolStripButtonEditReport.Name = "toolStripButtonEditReport";
            toolStripButtonEditReport.Size = new System.Drawing.Size(133, 22);
            toolStripButtonEditReport.Text = Agilent.InstrDiag.Properties.Resources.ReportOptionsToolbarButtonText;
            // Stays hidden until LoadReport finds that the report supplies a configuration
            // control.
            toolStripButtonEditReport.Visible = false;
            toolStripButtonEditReport.Click += new EventHandler(toolStripButtonEditReport_Click);
            additionalToolStrip.Items.Add(toolStripButtonEditReport);



			// These handlers keep the cached zoom in the base viewer and write printer and page
			// changes to the settings store.
			base.PageSettingsChanged += new EventHandler(LabReportViewer_PageSettingsChanged);
			base.ReportRefresh += new System.ComponentModel.CancelEventHandler(LabReportViewer_ReportRefresh);
			base.RenderingBegin += new System.ComponentModel.CancelEventHandler(LabReportViewer_RenderingBegin);
			base.RenderingComplete += new RenderingCompleteEventHandler(LabReportViewer_RenderingComplete);
			base.ZoomChange += new ZoomChangedEventHandler(LabReportViewer_ZoomChange);
			base.ViewButtonClick += new System.ComponentModel.CancelEventHandler(LabReportViewer_ViewButtonClick);
			base.PrintingBegin += new ReportPrintEventHandler(LabReportViewer_PrintingBegin);

           
            // With no valid default printer the viewer stays unusable. LoadReport and
            // ApplyVisualStyle make the same check and do nothing in that case.
            if (!IsDefaultPrinterValid())
            {
                // create cover panel
                var coverPanel = new Panel()
                                    {
                                        Dock = DockStyle.Fill,
                                        BackColor = Color.White
                                    };
                var coverLabel = new Label()
                                    {
                                        Text = Strings.ReportPrintingNoPrinterInstalled,
                                        Dock = DockStyle.Fill,
                                        TextAlign = ContentAlignment.MiddleCenter,
                                        ForeColor = Color.Red,
                                        Font = new Font(Font, FontStyle.Bold)
                                    };

                coverPanel.Controls.Add(coverLabel);
                coverPanel.Parent = this;

                //disable tool strip, needed to be done here because when creating this control all tool strip
                //buttons are not created (ToolStripButton.IsCreated == false)
                //above cover panel caused more trouble therefore disable manually
                coverPanel.BringToFront();
                // Disabling the built-in strip also runs reportViewerToolStrip_EnabledChanged,
                // which mirrors the state onto the added strip.
                additionalToolStrip.Enabled = false;
                reportViewerToolStrip.Enabled = false;


                // create notification bar message
                var notificationBar = new NotificationBar();
                notificationBar.Parent = this;

                var message = new NotificationMessage();
                message.Id = "noPrinterInstalled";
                message.Message = coverLabel.Text;
                message.Severity = MessageSeverity.Error;
                // no autohiding
                message.Timeout = 0;

                notificationBar.ShowNotification(message);
            }


        }
		void reportViewerToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			var name = e.ClickedItem.Name;

			switch (name)
			{
				// The "print" button is not handled as all info needed for the printing
				// is restored in the PrintingBegin event handler.
				// IF we add something here we need to carefully check if this isn't preventing the Printing
				// to be done properly!
				case "printPreview":
				case "refresh":
					// Print preview and refresh can reset the zoom, so the cached values are
					// written back.
					base.ZoomMode = zoomMode;
					base.ZoomPercent = zoomPercent;
					break;
				default:
					break;
			}
		}
		void LabReportViewer_ViewButtonClick(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		void LabReportViewer_PrintingBegin(object sender, Microsoft.Reporting.WinForms.ReportPrintEventArgs e)
		{
			// Passing true copies the printer picked for this print job into the page settings
			// before they are stored.
			SavePrinterNameAndPageSettings(true);
		}

		void LabReportViewer_ZoomChange(object sender, Microsoft.Reporting.WinForms.ZoomChangeEventArgs e)
		{
			// Cached so the zoom can be restored later. The values go into the settings store here
			// but are written out only by a later Save call.
			zoomPercent = e.ZoomPercent;
			zoomMode = e.ZoomMode;

			userSettings.Set<ZoomMode>("ReportingZoomMode", zoomMode);
			userSettings.Set<int>("ReportingZoomPercent", zoomPercent);
		}

		/// <summary>
		/// Since modifying the page settings with RV 9.0 toolbar additions
		/// causes the zoom setting to rest, I force it back to what it was
		/// before.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void LabReportViewer_RenderingComplete(object sender, Microsoft.Reporting.WinForms.RenderingCompleteEventArgs e)
		{

			base.ZoomMode = zoomMode;
			base.ZoomPercent = zoomPercent;
		}

		void LabReportViewer_RenderingBegin(object sender, CancelEventArgs e)
		{
		}

		#endregion


		#region General Public Methods

		void toolStripButtonEditReport_Click(object sender, EventArgs e)
		{
			// The button does nothing unless the current report has a configuration control.
			if (labReport != null && labReport.ReportConfigurationUI != null)
			{
				if (useDefaultReportOptionsDialog)
				{
					ShowReportOptions(labReport.ReportConfigurationUI);
				}
				else
				{
					// If nothing subscribes to ShowReportConfiguration, the click has no effect.
					// The subscriber is expected to show the control and set DialogResult before
					// returning, because the result is read right after the call.
					if (ShowReportConfiguration != null)
					{
						var eventArgs = new ShowReportConfigurationEventArgs(labReport.ReportConfigurationUI);
						ShowReportConfiguration(this, eventArgs);

						if (ReportConfigurationShown != null)
						{
							ReportConfigurationShown(this, eventArgs);
						}

						if (eventArgs.DialogResult == DialogResult.OK)
						{
							// Stops any render in progress, waiting with the largest timeout,
							// before the settings are saved and the report is rendered again.
							CancelRendering(Int32.MaxValue);

						    if (userSettings != null)
						    {
						        (userSettings as UserSettingsLegacy)?.Save();
						    }

							// Calls the base refresh, so page settings are not reloaded from the
							// store, unlike this class's public RefreshReport.
							base.RefreshReport();
						}
					}
				}
			}
		}

        /// <summary>
        /// Hides the base RefreshReport. Callers holding a LabReportViewer reference reload zoom
        /// and page settings from the store before rendering.
        /// </summary>
        public void RefreshReport()
        {
            RefreshReport(true);
        }

        protected void RefreshReport(bool doReloadPageSettings)
        {
            if (doReloadPageSettings)
            {
                LoadPageSettings();
            }

            base.RefreshReport();
        }

		protected void ShowReportOptions(Control reportConfigurationUI)
		{
			// The overlay is not modal. Its result is handled in overlayBox_CloseClick, not here.
			var overlayBox = new OverlayBox(overlayBoxParent);
			overlayBox.Headline.Text = string.Empty;

		    if (visualStyle != null)
		    {
                // Gives the configuration control the same visual style that ApplyVisualStyle gave
                // the viewer.
                visualStyle.ApplyVisualStyle(reportConfigurationUI);
		    }

		    overlayBox.HostedControl = reportConfigurationUI;
			overlayBox.CloseClick += new EventHandler(overlayBox_CloseClick);
			overlayBox.Show();

		}
		private void overlayBox_CloseClick(object sender, EventArgs e)
		{
			var overlayBox = sender as OverlayBox;
			if (overlayBox != null)
			{
				// Detaches the handler so a reused overlay box does not call it twice.
				overlayBox.CloseClick -= new EventHandler(overlayBox_CloseClick);
				var eventArgs = new ShowReportConfigurationEventArgs(overlayBox.HostedControl);
				// Only ReportConfigurationShown is raised on this path, with the result taken from
				// the overlay, so listeners see the same event as on the external path.
				eventArgs.DialogResult = overlayBox.DialogResult;
				if (ReportConfigurationShown != null)
				{
					ReportConfigurationShown(this, eventArgs);
				}
				if (eventArgs.DialogResult == DialogResult.OK)
				{
					CancelRendering(Int32.MaxValue);

					if (userSettings != null)
					{
					    (userSettings as UserSettingsLegacy)?.Save();
					}

					base.RefreshReport();
				}
			}
		}
		// ====================== ReportViewer UI ==========================================
		void LabReportViewer_ReportRefresh(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The base refresh can reset zoom, so the cached mode and percent are written back.
			base.ZoomMode = zoomMode;
			base.ZoomPercent = zoomPercent;

		}
		/// <summary>
		/// This event is handled to trigger saving the settings for the report to the user settings.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void LabReportViewer_PageSettingsChanged(object sender, EventArgs e)
		{
			// Passing false means the page settings decide the printer, not the reverse.
			SavePrinterNameAndPageSettings(false);
		}
		/// <summary>
		/// Reads the current page settings, makes the printer on them and on the viewer agree, and
		/// applies them again. If this succeeds, it stores the printer name and the page settings
		/// under a key per printer, then saves. For example, a valid printer named P1 is stored
		/// under ReportingPageSettings.P1; an invalid one is stored under
		/// ReportingPageSettings.Dummy. Any exception while reading or applying the settings skips
		/// storing altogether.
		/// </summary>
		public void SavePrinterNameAndPageSettings(bool updatePrinterSettings)
		{
			var printerSettings = base.PrinterSettings;
			string lastPrinterused = "Dummy";

			// The fallback name Dummy is kept when the current printer is not valid.
			if (printerSettings.IsValid)
				lastPrinterused = printerSettings.PrinterName;

			PageSettings pageSettings;

			try
			{
				pageSettings = base.GetPageSettings();

				// True: the viewer's current printer is attached to the page settings. False: the
				// viewer takes the printer that the page settings name.
				if (updatePrinterSettings)
				{
					pageSettings.PrinterSettings = printerSettings;
				}
				else
				{
					base.PrinterSettings = pageSettings.PrinterSettings;
				}

				this.pageSettings = pageSettings;

				base.SetPageSettings(pageSettings);

			}
			catch
			{
				pageSettings = null;
			}

			// We only want to store the PageSettings if they are from a valid Printer...
			if (pageSettings != null)
			{
				// Both the printer name and its page settings are written, so LoadPageSettings can
				// find the settings again through the last printer used.
				userSettings.Set<string>("ReportingLastPrinterUsed", lastPrinterused);
				userSettings.Set<PageSettings>(string.Format("ReportingPageSettings.{0}", lastPrinterused), pageSettings);

				(userSettings as UserSettingsLegacy)?.Save();
			}
		}
		/// <summary>
		/// From the UserSettings of this Report that have been seeded from the
		/// outside we restore the zoom and page settings.
		/// </summary>
		private void LoadPageSettings()
		{
            // With no settings store, the cached zoom and page settings stay as they are.
            if (userSettings != null)
            {
                // Defaults when nothing is stored: full-page zoom at 100 percent.
                zoomMode = userSettings.Get<ZoomMode>("ReportingZoomMode", ZoomMode.FullPage);
                zoomPercent = userSettings.Get<int>("ReportingZoomPercent", 100);

                var pageSettings = (PageSettings)null;
                var printerName = userSettings.Get<string>("ReportingLastPrinterUsed", "Dummy");

                // The stored printer is used only if it is not the Dummy fallback and is still
                // installed and valid.
                var printerIsInstalled = printerName != "Dummy" && IsPrinterValid(printerName);

                // need to check if pint manager is installed first
                // as creating PageSettings object without Print Manager will create an exception
                try
                {
                    // If neither the stored printer nor a default printer can be used, no page
                    // settings are built or applied.
                    if (printerIsInstalled || IsDefaultPrinterValid())
                    {
                        if (printerIsInstalled)
                        {
                            pageSettings = new PageSettings(new PrinterSettings() { PrinterName = printerName });
                            // Margins are in hundredths of an inch, so 50 on each side gives half
                            // an inch. These apply only when nothing is stored for the printer.
                            pageSettings.Margins = new Margins(50, 50, 50, 50);
                        }
                        else
                        {
                            pageSettings = new PageSettings();
                            pageSettings.Margins = new Margins(50, 50, 50, 50);
                        }

                        // The lookup key comes from the printer that actually resolved. For
                        // example, if the stored printer was uninstalled, the new PageSettings
                        // uses the default printer, and that printer's stored settings are read
                        // instead.
                        if (pageSettings.PrinterSettings.IsValid)
                            printerName = pageSettings.PrinterSettings.PrinterName;
                        else
                            printerName = "Dummy";


                        // The freshly built settings are the fallback, so stored settings win when
                        // they exist.
                        pageSettings = userSettings.Get<PageSettings>(string.Format("ReportingPageSettings.{0}", printerName), pageSettings);

                        if (pageSettings != null)
                        {
                            this.pageSettings = pageSettings;

                            base.SetPageSettings(pageSettings);
                            // The printer on the restored page settings becomes the viewer's
                            // printer as well.
                            base.PrinterSettings = pageSettings.PrinterSettings;
                        }
                    }
                }
                catch { }
            }   
		}

		/// <summary>
		/// Provides an interface to set/get the ToolStrip used to add
		/// custom buttons.
		/// </summary>
		public ToolStrip AdditionalToolStrip
		{
			get { return additionalToolStrip; }
			set { additionalToolStrip = value; }
		}
        /// <summary>
        /// Gets or sets an instance of Application Settings 
        /// </summary>
		public IUserSettings UserSettings
		{
			get { return userSettings; }
			set
			{
				// Replacing the store immediately restores zoom and page settings from it.
				userSettings = value;
				// Restore the original zoom/page settings used from the UserSettings instance
				LoadPageSettings();
			}
		}

		public DisplayMode InitialDisplayMode
		{
			get { return initialDisplayMode; }
			set { initialDisplayMode = value; }
		}

		#endregion

		#region Private Methods

		void reportViewerToolStrip_EnabledChanged(object sender, EventArgs e)
		{
			// Keeps the added toolbar's enabled state in step with the built-in one, including
			// when the constructor disables both.
			additionalToolStrip.Enabled = reportViewerToolStrip.Enabled;
		}

		void additionalToolStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
		{
		}

		void additionalToolStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
		{
		}

		/// <summary>
		/// Returns true at the first installed printer that is both valid and the default. An
		/// exception for one printer is ignored and the loop goes on, so a printer that fails to
		/// load counts as not valid. Returns false when no printers are installed.
		/// </summary>
		protected bool IsDefaultPrinterValid()
		{
            // NOTE: right now the assumption is, that if we have an installed Printer...
            // Spooler might be stopped (NOT manual!) but we still have Printers!
            foreach (String printerName in PrinterSettings.InstalledPrinters)
            {
                try
                {
                    var ps = new PrinterSettings();
                    ps.PrinterName = printerName;
                    if (ps.IsValid)
                    {
                        if (ps.IsDefaultPrinter)
                        {
                            return true;
                        }
                    }
                }
                catch { }
            }

			return false;
		}

		/// <summary>
		/// Needs an exact name match in the installed list before checking validity. A name that is
		/// not found, or a check that throws, gives false.
		/// </summary>
		protected bool IsPrinterValid(string printerName)
		{
			foreach (String pName in PrinterSettings.InstalledPrinters)
			{
				if (pName == printerName)
				{
					try
					{
						var ps = new PrinterSettings();
						ps.PrinterName = printerName;
						return ps.IsValid;
					}
					catch { }
				}
			}

			return false;
		}


		private void LoadReport(ILabReport labReport)
		{
            // Reset clears the previous definition and parameters, so a null report or a machine
            // without a default printer leaves an empty viewer.
            base.Reset();

		    if (labReport == null || !IsDefaultPrinterValid())
		    {
		    }
		    else
		    {
                var xml = new XmlDocument();

                // The definition is read into an XmlDocument, and only the root element's outer
                // XML is passed on, which leaves out any XML declaration.
                using (var reader = XmlReader.Create(labReport.GetReportDefinition(labReport.ReportName)))
                {
                    xml.Load(reader);
                }

                LocalReport.LoadReportDefinition(new StringReader(xml.DocumentElement.OuterXml));

                LocalReport.DisplayName = labReport.ReportUserName;


                // Each lab parameter becomes one viewer parameter carrying all its values.
                // SetParameters is skipped when there are none.
                if (labReport.ReportParameters != null && labReport.ReportParameters.Count > 0)
                {
                    var parameters = new List<ReportParameter>();
                    foreach (LabReportParameter parameter in labReport.ReportParameters)
                    {
                        parameters.Add(new ReportParameter(parameter.Name, parameter.Values.ToArray()));
                    }

                    if (parameters.Count > 0)
                    {
                        LocalReport.SetParameters(parameters);
                    }
                }

                // The options button appears only for reports that supply a configuration control.
                toolStripButtonEditReport.Visible = !(labReport.ReportConfigurationUI == null);

                // Page settings restored or saved earlier are applied before the first render.
                if (pageSettings != null)
                {

                    SetPageSettings(pageSettings);
                }
                base.RefreshReport();
            }


		}

		private string GetInternalReportName(string reportNamePrefix, string reportName)
		{
			return string.Format("{0}_{1}", reportNamePrefix, reportName);
		}

		/// <summary>
		/// Depth-first search that returns the first ToolStrip it finds, checking each child before
		/// that child's descendants. It returns null for a null control or when no ToolStrip
		/// exists.
		/// </summary>
		private ToolStrip FindReportViewerToolStrip(Control reportViewer)
		{
			// We need to find this toolstrip and put it in a
			// container that we surpress the Print item
			// This is done in a hackish manner by looking
			// for the first ToolStrip and grap expecting it be the only one.
		    if (reportViewer == null)
		    {
		        ToolStrip toolStrip = null;
		        return toolStrip;
		    }

		    foreach (Control c in reportViewer.Controls)
			{
				// Since the reportviewer has a ContainerControl as a child
				// using as and comparing for null would be unnecessary.
				if (c is ToolStrip)
				{
					return c as ToolStrip;
				}

				ToolStrip strip = FindReportViewerToolStrip(c);

				if (strip != null)
					return strip;
			}

			return null;
		}

		/// <summary>
		/// force overrides suppressPropertyChangedEvents, so the event is raised for a forced call
		/// even while suppression is on.
		/// </summary>
		protected void RaisePropertyChangedEvent(string propertyName, bool force)
		{
			if (force || !suppressPropertyChangedEvents)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			RaisePropertyChangedEvent(propertyName, false);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

	    public void ApplyVisualStyle(LdtVisualStyle visualStyle)
	    {
            // The style is stored even when it is not applied here, because ShowReportOptions uses
            // it later for configuration controls.
            this.visualStyle = visualStyle;
	        // The viewer is styled only when a default printer is valid.
	        if (this.visualStyle != null && IsDefaultPrinterValid())
	        {
	            this.visualStyle.ApplyVisualStyle(this);
	        }
	    }
		#endregion

		private class ExportToolStripItemWrapper : ToolStripItem
		{
			public ExportToolStripItemWrapper()
			{
			}
		}

		#region Designer-Generated Code
		private IContainer components = null;
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container when it exists, then lets the base viewer dispose
			// itself.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LabReportViewer
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "LabReportViewer";
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

        public SubreportProcessingEventHandler SubreportProcessing = null;
    }
}
