/*
 * Hosts the LC control screen: an XML configuration builds the button panel, signals, actuals and
 * state machines, and a single LC driver is pushed into every child panel. The config arrives
 * through UI_UserConfigSet and the driver through UI_DataSourceSet, in either order.
 * ActivateScreen binds the panels only once a driver is stored, so whichever event comes last
 * completes the setup. Selecting a module in the grid narrows the button, state, label and counter
 * panels to that module. Replies from button-panel commands are appended to the reply panel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.DataConfig;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.UI.LC
{
	/// <summary>
	/// Control Screen Main component
	/// </summary>
	[Category("Controls"), ToolboxItem(true), ToolboxBitmap(typeof(ControlScreen), "Agilent.LabDeviceToolkit.LC.ControlScreen.ControlScreen.bmp")]
    [Description("Main control screen for LC devices.")]
	public partial class ControlScreen : ExternalUIBase
	{
		#region In Memory Data
        /// <summary>
        /// Current IO Module
        /// </summary>
		private IO.IxteVexDevDrv mLCDriver = null;
		/// <summary>
		/// Actuals
		/// </summary>
		private object mActuals = null;

		/// <summary>
		/// Replaced by a new parser on every config read; holds the groups, buttons, commands,
		/// signals, actuals and state machines that were parsed last.
		/// </summary>
		private ControlScreenParser mXmlParser = null;

		/// <summary>
		/// Applied to the module grid's visibility in ActivateScreen.
		/// </summary>
		private bool mModuleGridActive = true;

		private bool mCommandLineActive = true;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlScreen"/> class.
		/// </summary>
		public ControlScreen()
		{
			this.InitializeComponent();

			// Config and data source may arrive in either order; the handlers below cope with
			// both.
			this.UI_DataSourceSet += new EventHandler<ExternalUIBase.DataEventArgs>(this.ControlScreen_UI_DataSourceSet);
			this.UI_UserConfigSet += new EventHandler<ExternalUIBase.ConfigEventArgs>(this.ControlScreen_UI_UserConfigSet);
			this.UI_Activated += new EventHandler(ControlScreen_UI_Activated);
			this.UI_Released += new EventHandler(ControlScreen_UI_Released);

            this.UI_mTitle = "Control Screen";
            this.UI_mToolTipText = "External Control Screen";

			// Module selection drives the per-module filters of the other panels.
			this.mModuleGrid.SelectionChanged += new EventHandler<ModuleGrid.SelectionChangedEventArgs>(mModuleGrid_SelectionChanged);
			this.mModuleGrid.Visible = true;
			this.mModuleGrid.VisibleColumns[0] = true;
			this.mModuleGrid.VisibleColumns[1] = true;

			// Only button-panel sends are routed to the reply panel here.
			this.mButtonPanel.CommandSend += new EventHandler<CommandSendEventArgs>(this.CommandSendHandler);

		    // Overrides the designer value of true, so the counter panel lists every counter and
		    // not only active ones.
		    this.mCounterPanel.ShowActiveCountersOnly = false;
		}

        /// <summary>
        /// Reads the XML command set.
        /// </summary>
        /// <param name="doc">The doc.</param>
		private void ReadXMLCommandSet(System.Xml.XmlDocument doc)
		{
            
            // The document is written to memory and rewound to position 0 so the parser reads it
            // from the start. If saving throws (for example on a null document), the exception is
            // swallowed and the stream stays empty, so the first parse fails and the fallbacks
            // below are tried.
            Stream commandSetStream = new MemoryStream();
            try
            {
                doc.Save(commandSetStream);
                commandSetStream.Position = 0;
            }
            catch (Exception)
            {
            }            

            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			string[] names = myAssembly.GetManifestResourceNames();
			// This schema stream is passed to every parse attempt below.
			Stream schemaStream = myAssembly.GetManifestResourceStream("Agilent.LabDeviceToolkit.LC.Data.ControlScreenConfig_V2.xsd");
			this.mXmlParser = new ControlScreenParser(string.Empty);
            // Sources are tried in order: the supplied document, then ControlScreenConfig.xml in
            // the current directory, then the embedded default. If the last one tried fails, the
            // method returns and no panel is populated.
            if (!this.mXmlParser.ReadXMLCommandSet(commandSetStream, schemaStream,false))
            {
                if (File.Exists("ControlScreenConfig.xml")) { 
                    using (Stream commandFileStream = new FileStream("ControlScreenConfig.xml",FileMode.Open,FileAccess.Read))
                    {
                    if (!this.mXmlParser.ReadXMLCommandSet(commandFileStream, schemaStream,true))
                    {
                        Stream myStream = myAssembly.GetManifestResourceStream("Agilent.LabDeviceToolkit.LC.ControlScreen.ControlScreenConfig.xml");
                        if (!this.mXmlParser.ReadXMLCommandSet(myStream, schemaStream,false)) return;
                    }
                    }
                }
                else
                {
                    Stream myStream = myAssembly.GetManifestResourceStream("Agilent.LabDeviceToolkit.LC.ControlScreen.ControlScreenConfig.xml");
                    if (!this.mXmlParser.ReadXMLCommandSet(myStream, schemaStream,false)) return;
                }
            }

			// Panels are filled only after one of the sources has parsed successfully.
			if (this.mXmlParser.CommandLine)
			{
				this.mButtonPanel.ShowCommandLine();
			}

			foreach (GroupType group in this.mXmlParser.ButtonGroups)
			{
			    this.mButtonPanel.AddGroup(group.Title, group.ID, group.ParentGroupID, group.Priority, string.Empty, group.Collapsed);
			}

			foreach (CSButton button in this.mXmlParser.Buttons)
			{
				this.mButtonPanel.AddButton(button);
			}

			foreach (CSControlCmd cmd in this.mXmlParser.Commands)
			{
				this.mButtonPanel.AddCtrlCmd(cmd);
			}

			foreach (CSCustomControlCmd cmd in this.mXmlParser.CommandsCustom)
			{
				this.mButtonPanel.AddCtrlCmdCustom(cmd);
			}

			foreach (CSControlTextCmd cmd in this.mXmlParser.CommandsText)
			{
				this.mButtonPanel.AddCtrlTextCmd(cmd);
			}

			foreach (CSSignal signal in this.mXmlParser.Signals)
			{
				this.mSignalPanel.RegisterSignal(signal);
			}
			foreach (CSActual signal in this.mXmlParser.Actuals)
			{
				this.mActualPanel.RegisterActual(signal);
			}

			// Unlike the other parser collections, state machines are checked for null and empty
			// before they are registered.
			if (this.mXmlParser.StateMachines != null && this.mXmlParser.StateMachines.Count > 0)
			{
				this.mStatePanel.RegisterStateMachines(this.mXmlParser.StateMachines);
			}
		}

		/// <summary>
		/// Activates this instance.
		/// </summary>
		private void ActivateScreen()
		{
            // Returns when activation comes before any driver; ControlScreen_UI_DataSourceSet
            // calls this again once a driver arrives.
            if (this.mLCDriver == null) return;

            this.mSignalPanel.DeviceDriver = this.mLCDriver;
            this.mButtonPanel.DeviceDriver = this.mLCDriver;
			this.mActualPanel.DeviceDriver = this.mLCDriver;
			this.mStatePanel.DeviceDriver = this.mLCDriver;
		    this.mCounterPanel.DeviceDriver = this.mLCDriver;
		    this.mStateLabel.DeviceDriver = this.mLCDriver;
			this.mModuleGrid.DeviceDriver = this.mLCDriver;
			this.mModuleGrid.Modules = this.mLCDriver.Modules;
			this.mModuleGrid.Visible = this.mModuleGridActive;
		    // Picks the first module, or null when the driver has no modules. A null selection is
		    // ignored by mModuleGrid_SelectionChanged.
		    this.mModuleGrid.SelectedModule = this.mLCDriver.Modules.Count > 0 ? this.mLCDriver.Modules[0] : null;
            // Runs after all DeviceDriver assignments, so actuals and signals start with the
            // driver already set.
            this.mActualPanel.Activate();
            this.mSignalPanel.ActivateSignals();
        }

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
		private void DeactivateScreen()
        {
        }
        
        private void mModuleGrid_SelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs e)
		{
		    // A null selection leaves the previous filters and title in place.
		    if (e.SelectedModule == null) return;

		    this.mButtonPanel.SetFilter(e.SelectedModule);
		    this.mStatePanel.SetFilter(e.SelectedModule);
			this.mStateLabel.SetFilter(e.SelectedModule);
			this.mCounterPanel.Module = e.SelectedModule;
		    // The title shows the module type, e.g. "Device: " followed by the selected module's
		    // ModuleType.
		    this.gbDeviceInfo.Text = "Device: " + e.SelectedModule.ModuleType;
		}

		/// <summary>
		/// Commands the send handler.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CommandSendEventArgs"/> instance containing the event data.</param>
		private void CommandSendHandler(object sender, CommandSendEventArgs e)
		{
			// Only the reply data is shown; the event's second argument is not used here.
			this.mReplyPanel.AddReply(e.ReplyData);
		}

		private void ControlScreen_UI_Released(object sender, EventArgs e)
		{
			// DeactivateScreen has an empty body, so release leaves the driver and all panel
			// bindings in place.
			this.DeactivateScreen();
		}

		private void ControlScreen_UI_Activated(object sender, EventArgs e)
		{
			this.ActivateScreen();
		}

		private void ControlScreen_UI_UserConfigSet(object sender, ExternalUIBase.ConfigEventArgs e)
		{
			this.ReadXMLCommandSet(e.Config);
		}

		private void ControlScreen_UI_DataSourceSet(object sender, ExternalUIBase.DataEventArgs e)
		{
            // Only the first driver is accepted. Later data sources, and items that are not an
            // IxteVexDevDrv, are ignored.
            if (this.mLCDriver == null)
            {
                // An item that is not an IxteVexDevDrv gives null from the as-cast and is skipped.
                if ((e.Item as Agilent.LabDeviceToolkit.IO.IxteVexDevDrv) != null)
                {
                    this.mLCDriver = e.Item as Agilent.LabDeviceToolkit.IO.IxteVexDevDrv;

                    // When the screen is not yet active, binding is left to
                    // ControlScreen_UI_Activated.
                    if (this.Active)
                    {
                        this.ActivateScreen();
                    }
                }
            }
		}
	}
}
