/*
 * Shows every firmware-updatable instrument of the listed systems as a tree. Each top-level node
 * holds an FWUHeader with connect and update buttons, and its first child node hosts the
 * instrument's update control. Legacy IFwUpdate controls report through separate events and are
 * created when the tree is built. IFwUpdateControl controls report through PropertyChanged and are
 * created only when a node is checked or connected. Before an update control connects, systems
 * already connected that share its address or a device are disconnected and kept in
 * systemsThatNeedToBeReconnected under that control until it goes offline or fails, while
 * connectedControls decides whether navigation and the group tabs are locked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Globalization;
using System.Drawing;
using System.IO.Ports;

using System.Windows.Forms;

using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UI;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Resources;

using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.InstrDiag.UIShared;


namespace Agilent.InstrDiag.UI
{
	using Strings = Agilent.InstrDiag.Resources.Strings;
	public partial class UcFWUpdate : AppScreenBase
	{		        
        /// <summary>
        /// Holds every update control placed in a child node by LoadUpdateControl or
        /// ApplyUpdateControl. ClearUpdateControls detaches and disposes each one, and
        /// btnSetFolder_Click pushes a new firmware folder to each one.
        /// </summary>
        private List<System.Windows.Forms.Control> updateControls = new List<System.Windows.Forms.Control>();
        /// <summary>
        /// Holds the update controls that BtnConnect_Click has called Connect on. Entries are
        /// removed on connect failure or disconnect, and SetNavigationLockState reads this list to
        /// decide the lock.
        /// </summary>
        private List<System.Windows.Forms.Control> connectedControls = new List<System.Windows.Forms.Control>();
        /// <summary>
        /// Maps an instrument name to the system that contains it, for instruments the application
        /// already had connected or connecting when InitializeTree last ran. Connecting an update
        /// control looks here to find systems it must disconnect first.
        /// </summary>
        private Dictionary<string, ILabSystem> systemsAlreadyConnectedInLabAdvisor = new Dictionary<string, ILabSystem>();
        /// <summary>
        /// Keyed by the update control object. Each value lists the systems that were disconnected
        /// to free that control's connection, and ReconnectSystems reconnects them when the control
        /// reports Offline or a failed connection.
        /// </summary>
        private Dictionary<object, List<ILabSystem>> systemsThatNeedToBeReconnected = new Dictionary<object, List<ILabSystem>>();
        /// <summary>
        /// Snapshot of the serial port names, taken in InitializeTree. IsCOMPort compares against
        /// this snapshot, so ports that appear later are not recognised until the tree is rebuilt.
        /// </summary>
        private List<string> comPortNames = new List<string>();
        /// <summary>
        /// Taken inside the delegate that HandleConnectionStateChanged posts with BeginInvoke,
        /// around the switch on the new connection state.
        /// </summary>
        private object connectionChangedLock = new object(); 

		public UcFWUpdate()
		{
			InitializeComponent();
						
			// These help defaults are restored by instrNode_HelpRequested whenever no update
			// control supplies its own help.
			Headline = Strings.navFirmwareUpdate;
			mHelpName = "LabAdvisorUI";
			mHelpID = "UI_FirmwareUpdate_Descr.html";

            // When system groups are hidden, the tab strip is hidden and the instrument tree grows
            // by the tab panel's height to fill the freed space. For example, a 40 pixel panel
            // makes the tree 40 pixels taller.
            pSysGroups.Visible = Globals.ShowSysGroups;
            if (!Globals.ShowSysGroups)
            {
                ctInstruments.Height += pSysGroups.Height;
            }
		}

        /// <summary>
        /// Update controls are detached and disposed, and instrument handlers removed, on both the
        /// disposing and the finalizer path. Only the designer container depends on disposing being
        /// true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Besides disposing the controls, this disconnects any IFwUpdateControl that is still
            // Connected.
            ClearUpdateControls();
            UnassignInstrumentPropertyChanged();

            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            
			base.Dispose(disposing);			
        }
		
		public override void UpdateScreen(ChangeType type)
		{
			// We must use the "InitializeScreen" event to update the screen, 
			// since its enabled-state is changed after the prev screen has unloaded!
			// UpdateScreen is called when this type of event occurs.
			if(type == ChangeType.InitializeScreen)
			{
                // An empty folder setting is replaced by the application's startup folder, and
                // that value is stored back into the settings.
                if (string.IsNullOrEmpty(AppSet.Settings.FWUpdatePath))
                {
                    AppSet.Settings.FWUpdatePath = Application.StartupPath;
                }

				// The label shows the stored folder through the localized format string.
				lblDefPath.Text = string.Format(CultureInfo.CurrentUICulture, Strings.UcFWUpdateDefaultFirmwareFolder, AppSet.Settings.FWUpdatePath);

                // The selected system decides which group tab starts selected. When its group is
                // found, the handler call below builds the tree for that tab at once, and
                // InitializeTree runs again after the loop.
                ILabSystem labSystem = mApp.Data.GetSelectedSystem();
                List<string> systemGroups = mApp.Data.GetSystemGroups();
                // Tabs are rebuilt from the current group list each time the screen is
                // initialized.
                tcGroups.Clear();
                foreach (string systemGroup in systemGroups)
                {
                    tcGroups.AddTab(systemGroup, systemGroup);
                    if (labSystem != null && labSystem.SysGroup == systemGroup)
                    {
                        tcGroups.SelectedTabID = systemGroup;
                        tcGroups_SelectedIndexChanged(this, new EventArgs());
                    }
                }

                // Later tab selections rebuild the tree through tcGroups_SelectedIndexChanged.
                tcGroups.TabSelectionChanged += tcGroups_SelectedIndexChanged;

                                
                InitializeTree();
			}
		}


        /// <summary>
        /// Looks for the top-level node whose Tag is the same instrument object, compared by
        /// reference. Returns null for a null instrument, when no node matches, or when the node's
        /// display control is not an FWUHeader.
        /// </summary>
        private FWUHeader FindHeader(ILabInstrument instr)
        {
            if (instr == null)
            {
                return null;
            }

            CustomUCTreeNode node = ctInstruments.Nodes.Find(delegate(CustomUCTreeNode temp)
            {
                return temp.Tag == instr;
            });

            if (node == null)
            {
                return null;
            }

            FWUHeader head = node.DisplayControl as FWUHeader;

            return head;
        }


        /// <summary>
        /// The update control's Tag holds the instrument name, the same value InitializeTree gives
        /// the node's Name. The tree is looked up by that string, and there is no null guard here.
        /// </summary>
        private FWUHeader FindHeader(IFwUpdate control)
        {
            CustomUCTreeNode node = ctInstruments.Find((control as Control).Tag.ToString());

            FWUHeader head = node.DisplayControl as FWUHeader;

            return head;
        }


        /// <summary>
        /// Uses the same name lookup as the IFwUpdate overload, but returns null for a null control
        /// or when no node is found.
        /// </summary>
        private FWUHeader FindHeader(IFwUpdateControl control)
        {
            if (control == null)
            {
                return null;
            }

            CustomUCTreeNode node = ctInstruments.Find((control as Control).Tag.ToString());

            if (node != null)
            {
                return node.DisplayControl as FWUHeader;
            }

            return null;
        }


        /// <summary>
        /// Walks up the parent chain from the header to the first CustomUCTreeNode ancestor.
        /// Returns null when there is no such ancestor.
        /// </summary>
        private CustomUCTreeNode FindTreeNode(FWUHeader instrHead)
        {
            Control control = instrHead.Parent;

            while (control != null && !(control is CustomUCTreeNode))
            {
                control = control.Parent;
            }

            return control as CustomUCTreeNode;
        }


        /// <summary>
        /// Initializes the tree, create the update controls, add tree nodes and assign all events.
        /// </summary>
        private void InitializeTree()
        {
            // The connected-systems map and the COM port snapshot are refreshed before the tree is
            // rebuilt. PrepareSystemsThatAreAlreadyConnected and IsCOMPort then see the current
            // state.
            systemsAlreadyConnectedInLabAdvisor.Clear();
            comPortNames.Clear();
            comPortNames.AddRange(SerialPort.GetPortNames());

            // Before the old nodes are disposed, handlers are removed from each node's first
            // child. IFwUpdateControl children lose PropertyChanged, and any other non-null child
            // is treated as a legacy IFwUpdate. Placeholder children have no display control and
            // are skipped.
            foreach (CustomUCTreeNode item in ctInstruments.Nodes)
            {
                if (item.Nodes.Count > 0 && item.Nodes[0].DisplayControl != null)
                {                
                    if (item.Nodes[0].DisplayControl is IFwUpdateControl)
                    {
                        IFwUpdateControl control = item.Nodes[0].DisplayControl as IFwUpdateControl;
                        control.PropertyChanged -= new PropertyChangedEventHandler(fwUpdateControl_PropertyChanged);
                    }
                    else
                    {
                        IFwUpdate control = item.Nodes[0].DisplayControl as IFwUpdate;
                        control.Connecting -= new EventHandler(fwUpdateCtrl_Connecting);
                        control.Connected -= new EventHandler(fwUpdateCtrl_Connected);
                        control.ConnectFailed -= new EventHandler(fwUpdateCtrl_ConnectFailed);
                        control.Disconnecting -= new EventHandler(fwUpdateCtrl_Disconnecting);
                        control.Disconnected -= new EventHandler(fwUpdateCtrl_Disconnected);
                        control.ReadyForUpdate -= new EventHandler(fwUpdateCtrl_ReadyForUpdate);
                        control.NotReadyForUpdate -= new EventHandler(fwUpdateCtrl_NotReadyForUpdate);
                        control.StatusMessage -= new EventHandler<MessageEventArgs>(fwUpdateCtrl_StatusMessage);
                        control.Progress -= new EventHandler<IntEventArgs>(fwUpdateCtrl_Progess);
                        control.PreferredHeightChanged -= new EventHandler<IntEventArgs>(fwUpdateCtrl_PreferedHeightChanged);
                    }
                }
            }

            // Old nodes are disposed first. ClearUpdateControls then detaches, disconnects if
            // needed, and disposes the controls collected in updateControls.
            ctInstruments.DisposeNodes();
            ctInstruments.Refresh();
            ClearUpdateControls();

            // Suspend drawing.
            ControlHelper.SuspendDrawing(ctInstruments);
            // Layout and drawing stay suspended while every node is added, and both are resumed
            // after the final CollapseAll.
            ctInstruments.SuspendLayout();

            List<ILabInstrument> instruments = mApp.Data.GetInstrList();
            List<ILabSystem> systems = new List<ILabSystem>();
            // Clear() doesn't clean the CustomButton's "private var hov".
            // So instruments will flash. This seemingly-redundant statement will
            // reset the CustomButton's hov var (see CustomButton.SelectionColor,
            // CustomButton.Clear(), and CustomButton.OnPaint() ).
            ctInstruments.SelectionColor = Definitions.COLOR_SYSTEM_SELECT;

            // With system groups shown, only the systems in the selected tab are listed. Otherwise
            // every system is listed.
            if (AppSet.Settings.ShowSystemGroups)
            {
                systems = mApp.Data.GetSystemsInGroup(tcGroups.SelectedTabID);
            }
            else
            {
                systems = mApp.Data.GetSystemList();
            }

            foreach (ILabSystem system in systems)
            {
                foreach (ILabInstrument instr in system.SysInstruments)
                {
                    // An instrument counts as connected in the application when its status orders
                    // before Offline or is Connecting. Dictionary.Add throws if two such
                    // instruments share the same InstrName.
                    if (instr.InstrStatus < Status.Offline || instr.InstrStatus == Status.Connecting)
                    {
                        systemsAlreadyConnectedInLabAdvisor.Add(instr.InstrName, system);
                    }

                    // Both instrument handlers are removed before instr_PropertyChanged is
                    // attached again, so rebuilding the tree leaves a single subscription per
                    // instrument. For a standard event, removing a handler that was never attached
                    // does nothing.
                    instr.PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChanged);
                    instr.PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);

                    // Provider-based instruments get only a header and a placeholder child here.
                    // Their real IFwUpdateControl is created later by CreateFirmwareUpdateControl,
                    // when the node is checked or its connect button is clicked.
                    if (instr.Control is IFWUpdateControlProvider)
                    {
                        FWUHeader fwUpdateHeader = new FWUHeader(instr);
                        fwUpdateHeader.HeaderName = instr.InstrName;
                        // The header's connect and update buttons both route back to this screen,
                        // which finds the node again by the button's Tag.
                        fwUpdateHeader.ConnectClick += new EventHandler(BtnConnect_Click);
                        fwUpdateHeader.UpdateClick += new EventHandler(BtnUpdate_Click);
                        // A synthetic InstrStatus change syncs the new header with the
                        // instrument's current status. An instrument that is already connecting
                        // therefore shows progress at once.
                        HandleInstrumentPropertyChanged(fwUpdateHeader, instr, new PropertyChangedEventArgs("InstrStatus"), true);
                        instr.PropertyChanged += new PropertyChangedEventHandler(instr_PropertyChanged);

                        CustomUCTreeNode instrNode = new CustomUCTreeNode();
                        ctInstruments.AddNode(instrNode);

                        instrNode.DisplayControl = fwUpdateHeader;
                        instrNode.Name = instr.InstrName;
                        instrNode.Tag = instr;
                        instrNode.SeperatorColor = Color.LightGray;
                        // CheckedChanged drives lazy creation of the update control.
                        // LoadUpdateControl and ApplyUpdateControl remove it again once a control
                        // exists.
                        instrNode.CheckedChanged += new EventHandler(instrNode_CheckedChanged);
                        instrNode.HelpRequested += new HelpEventHandler(instrNode_HelpRequested);
                        instrNode.CollapseNode(true);

                        // Without a child the node would show no expand sign.
                        CreateSubTreeNode(instrNode);
                    }
                    else
                    {
                        // Legacy instruments create their IFwUpdate control at once. An instrument
                        // whose control returns null, or something that is not a WinForms Control,
                        // gets no node at all.
                        IFwUpdate updateCtrl = instr.Control.CreateFwUpdateControl();
                        if (updateCtrl == null || !(updateCtrl is System.Windows.Forms.Control))
                        {
                            continue;
                        }

                        (updateCtrl as Control).Tag = instr.InstrName;
                        // Each new control starts with the folder currently stored in the
                        // settings.
                        updateCtrl.FirmwarePath = AppSet.Settings.FWUpdatePath;

                        FWUHeader fwUpdateHeader = new FWUHeader(instr);
                        fwUpdateHeader.HeaderName = instr.InstrName;
                        fwUpdateHeader.ConnectClick += new EventHandler(BtnConnect_Click);
                        fwUpdateHeader.UpdateClick += new EventHandler(BtnUpdate_Click);
                        HandleInstrumentPropertyChanged(fwUpdateHeader, instr, new PropertyChangedEventArgs("InstrStatus"), true);
                        instr.PropertyChanged += new PropertyChangedEventHandler(instr_PropertyChanged);

                        CustomUCTreeNode instrNode = new CustomUCTreeNode();
                        ctInstruments.AddNode(instrNode);

                        instrNode.DisplayControl = fwUpdateHeader;
                        instrNode.Name = instr.InstrName;
                        instrNode.Tag = instr;
                        instrNode.SeperatorColor = Color.LightGray;
                        instrNode.CheckedChanged += new EventHandler(instrNode_CheckedChanged);
                        instrNode.HelpRequested += new HelpEventHandler(instrNode_HelpRequested);
                        instrNode.CollapseNode(true);

                        // Subscribes the legacy events and hosts the control in the node's first
                        // child.
                        LoadUpdateControl(instrNode, updateCtrl);
                    }
                }
            }
            // Collapse the tree view.
            ctInstruments.CollapseAll();

            // Resume layout logic.
            ctInstruments.ResumeLayout();

            // Resume drawing.
            ControlHelper.ResumeDrawing(ctInstruments, true);
        }


        /// <summary>
        /// Normal instrument status handler. It passes true, so the header's Status text is also
        /// updated while the connection state changes.
        /// </summary>
        private void instr_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ILabInstrument instr = sender as ILabInstrument;
            FWUHeader fwUpdateHeader = FindHeader(instr);

            if (fwUpdateHeader != null)
            {
                HandleInstrumentPropertyChanged(fwUpdateHeader, instr, e, true);
            }
        }


        /// <summary>
        /// Attached by BtnConnect_Click while an update control disconnects, and removed again by
        /// ReconnectSystems. It passes false, so status changes update the header's progress
        /// without overwriting its Status text.
        /// </summary>
        private void instr_PropertyChangedAfterReconnect(object sender, PropertyChangedEventArgs e)
        {
            ILabInstrument instr = sender as ILabInstrument;

            FWUHeader fwUpdateHeader = FindHeader(instr);
            if (fwUpdateHeader != null)
            {
                HandleInstrumentPropertyChanged(fwUpdateHeader, instr, e, false);
            }
        }


        /// <summary>
        /// Only the InstrStatus property is handled, and the header keeps its own
        /// DisplayedInstrumentStatus to pair the start and end of a connection. For example,
        /// Connecting stores Connecting and shows progress. A later non-connecting status finds
        /// Connecting stored, records the new status and hides progress. A status change while
        /// nothing connecting was stored leaves the header untouched.
        /// </summary>
        private void HandleInstrumentPropertyChanged(FWUHeader instrHead, ILabInstrument instr, PropertyChangedEventArgs e, bool showBusyOnOtherScreen)
        {
            if (instrHead == null || instr == null)
            {
                return;
            }

            // Events can arrive off the UI thread. The call is replayed on the header's thread,
            // where InvokeRequired is false. If the header has no handle yet, the event is
            // dropped.
            if (instrHead.InvokeRequired)
            {
                if (instrHead.IsHandleCreated)
                {
                    instrHead.Invoke((MethodInvoker)delegate
                    {
                        HandleInstrumentPropertyChanged(instrHead, instr, e, showBusyOnOtherScreen);
                    });
                }

                return;
            }

            switch (e.PropertyName)
            {
                case "InstrStatus":
                    {
                        // This is to suppress the disconnect status message once reconnect is selected,
                        // while the instrument may be in use by other screens
                        switch (instr.InstrStatus)
                        {
                            case Status.Connecting:
                            case Status.RE_CONNECTING:
                                instrHead.DisplayedInstrumentStatus = instr.InstrStatus;
                                instrHead.ShowConnectionProgress = true;
                                if (showBusyOnOtherScreen)
                                {
                                    instrHead.Status = Strings.FWUpdateInstrConnectionStateChanging;
                                }
                                break;
                            default:
                                // Progress is cleared only when the header last showed a
                                // connecting state. An unrelated status change therefore never
                                // hides progress started elsewhere.
                                if (instrHead.DisplayedInstrumentStatus == Status.Connecting ||
                                    instrHead.DisplayedInstrumentStatus == Status.RE_CONNECTING)
                                {
                                    instrHead.DisplayedInstrumentStatus = instr.InstrStatus;
                                    instrHead.ShowConnectionProgress = false;
                                    if (showBusyOnOtherScreen)
                                    {
                                        instrHead.Status = Strings.FWUpdateUnlocked;
                                    }
                                }
                                break;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Routes IFwUpdateControl property changes by name to the matching handler. Any other
        /// property name is ignored.
        /// </summary>
        private void fwUpdateControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ProposedSize":
                    HandleProposedSizeChanged(sender as IFwUpdateControl);
                    break;

                case "StatusMessage":
                    HandleStatusMessageChanged(sender as IFwUpdateControl);
                    break;

                case "Progress":
                    HandleProgressChanged(sender as IFwUpdateControl);
                    break;

                case "State":
                    HandleStateChanged(sender as IFwUpdateControl);
                    break;

                case "ConnectionState":
                    HandleConnectionStateChanged(sender as IFwUpdateControl);
                    break;

                default:
                    break;
            }
        }
        #region System reconnect logic
        /// <summary>
        /// The list for a control is created on its first use. Duplicates are not filtered here,
        /// and PrepareSystemsThatAreAlreadyConnected avoids them by checking system names within
        /// one call.
        /// </summary>
        private void AddSystemToBeReconnected(object fwUpdateControl, ILabSystem labSystem)
        {
            if (!systemsThatNeedToBeReconnected.ContainsKey(fwUpdateControl))
            {
                systemsThatNeedToBeReconnected.Add(fwUpdateControl, new List<ILabSystem>());
            }
            systemsThatNeedToBeReconnected[fwUpdateControl].Add(labSystem);
        }
        private void RemoveSystemToBeReconnected(object fwUpdateControl)
        {
            if (systemsThatNeedToBeReconnected.ContainsKey(fwUpdateControl))
            {
                systemsThatNeedToBeReconnected.Remove(fwUpdateControl);
            }
        }
        /// <summary>
        /// Two devices count as the same only when both type and serial match. For example, type
        /// "A" with serial "7" gives "A:7".
        /// </summary>
        private string GetUniqueIdentifier(string type, string serialNumber)
        {
            return string.Format("{0}:{1}", type, serialNumber);
        }
        /// <summary>
        /// Compares every device of the first instrument with every device of the second and stops
        /// at the first identifier match. A null instrument gives false.
        /// </summary>
        private bool AreSharingAtLeastOneDevice(ILabInstrument instrument1, ILabInstrument instrument2)
        {
            if (instrument1 == null || instrument2 == null)
            {
                return false;
            }
            string identifier;
            foreach (ILabDevice device in instrument1.InstrDevList)
            {
                identifier = GetUniqueIdentifier(device.Type, device.Serial);
                foreach (ILabDevice device2 in instrument2.InstrDevList)
                {
                    if (identifier == GetUniqueIdentifier(device2.Type, device2.Serial))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True when any instrument of the system shares a device with the given instrument. A null
        /// argument gives false.
        /// </summary>
        private bool AreSharingAtLeastOneDevice(ILabSystem system, ILabInstrument instrument)
        {
            if (system == null || instrument == null)
            {
                return false;
            }
            foreach (ILabInstrument instr in system.SysInstruments)
            {
                if (AreSharingAtLeastOneDevice(instr, instrument))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks every instrument pair across the two systems and stops at the first shared
        /// device. A null system gives false.
        /// </summary>
        private bool AreSharingAtLeastOneDevice(ILabSystem system1, ILabSystem system2)
        {
            if (system1 == null || system2 == null)
            {
                return false;
            }
            foreach (ILabInstrument instr1 in system1.SysInstruments)
            {
                foreach (ILabInstrument instr2 in system2.SysInstruments)
                {
                    if (AreSharingAtLeastOneDevice(instr1, instr2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Decides whether the system already uses the given address. A COM address matches only a
        /// COM address of the same name, ignoring case. Any other address is resolved through DNS,
        /// and the system matches when any of its resolved addresses equals any resolved address of
        /// the target. A null system or an empty address gives false.
        /// </summary>
        private bool ContainsInstrumentAddress(ILabSystem labSystem, string instrumentAdress)
        {
            if (labSystem == null || string.IsNullOrEmpty(instrumentAdress)) 
            {
                return false;
            }
            ILabInstrument instrument;
            IPHostEntry host1, host2;            
            // COM addresses never go to DNS, and a system's COM instruments are skipped in the DNS
            // pass below.
            if (IsCOMPort(instrumentAdress))
            {
                foreach (ILabInstrument abc in labSystem.SysInstruments)
                {
                    instrument = abc;
                    if (IsCOMPort(instrument.InstrAddress) && string.Equals(instrument.InstrAddress, instrumentAdress, StringComparison.InvariantCultureIgnoreCase)) // assume COMs can have same capitalisation
                    {
                        return true;
                    }
                }
                return false;
            }
            try
            {
                // If the target cannot be resolved, no system can match, so the method returns
                // false.
                host1 = Dns.GetHostEntry(instrumentAdress);
            }
            catch // Note that IO InstrumentAdresses wont get found here
            {
                return false;
            }

            // Dont use Dns.GetHostAddresses(InstrumentAdress);
            // we may only have the name (not IP address) and Lab Advisor may only have IP adress (or visa verses)
            // Dns.GetHostEntry(..) gets all IP addresses associated with an instrument adress
            foreach (ILabInstrument abc in labSystem.SysInstruments)
            {
                instrument = abc;
                if (!IsCOMPort(instrument.InstrAddress))
                {
                    try
                    {
                        // A system instrument that fails to resolve is skipped, and the search
                        // moves on to its next instrument.
                        host2 = Dns.GetHostEntry(instrument.InstrAddress);
                    }
                    catch // sim instruments and IO (non-LAN) instruments wont work
                    {
                        host2 = null;
                    }
                    if (host2 != null)
                    {
                        // Every resolved address of the system instrument is compared with every
                        // resolved address of the target. One equal pair is enough.
                        for (int ai = 0; ai < host2.AddressList.Length; ai++)
                        {
                            for (int bi = 0; bi < host1.AddressList.Length; bi++)
                            {
                                if (host2.AddressList[ai].Equals(host1.AddressList[bi]))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// Compares the address with the port snapshot, ignoring case. A null or unknown address
        /// finds no entry, so the result is false.
        /// </summary>
        private bool IsCOMPort(string instrumentAddress)
        {
            return !string.IsNullOrEmpty(comPortNames.Find(delegate(string text)
            {
                return string.Equals(text, instrumentAddress, StringComparison.InvariantCultureIgnoreCase);
            }));
        }
        /// <summary>
        /// Runs when a control goes Offline or fails to connect. Systems still pending for this
        /// control that share a device with a system pending for another control are moved to that
        /// control's list first. For example, control A holds S1 and control B holds S2, and S1
        /// shares a device with S2. When A finishes, S1 moves to B, so nothing is reconnected now
        /// and both come back when B finishes.
        /// </summary>
        private void ReconnectSystems(IFwUpdateControl fwUpdateControl)
        {
            List<ILabSystem> systemsToMove = new List<ILabSystem>();
            if (systemsThatNeedToBeReconnected.ContainsKey(fwUpdateControl))
            {
                foreach (object otherFwUpdateControl in systemsThatNeedToBeReconnected.Keys)
                {
                    systemsToMove.Clear();
                    foreach (ILabSystem labSystem in systemsThatNeedToBeReconnected[otherFwUpdateControl])
                    {
                        foreach (ILabSystem otherLabSystem in systemsThatNeedToBeReconnected[fwUpdateControl])
                        {
                            if (AreSharingAtLeastOneDevice(labSystem, otherLabSystem))
                            {
                                systemsToMove.Add(otherLabSystem);
                            }
                        }
                    }
                    // A moved system is removed from this control's list and added to the other
                    // list only if it is not already there.
                    if (systemsToMove.Count > 0)
                    {
                        foreach (ILabSystem labSystemToMove in systemsToMove)
                        {
                            systemsThatNeedToBeReconnected[fwUpdateControl].Remove(labSystemToMove);
                            if (!systemsThatNeedToBeReconnected[otherFwUpdateControl].Contains(labSystemToMove))
                            {
                                systemsThatNeedToBeReconnected[otherFwUpdateControl].Add(labSystemToMove);
                            }
                        }
                    }
                }
                // Each remaining system's instruments are switched back from
                // instr_PropertyChangedAfterReconnect to instr_PropertyChanged before
                // ConnectSystem is called. The control's entry is then removed, so a second call
                // does nothing.
                InstrController instrCtrl = InstrController.Instance;

                foreach (ILabSystem abc in systemsThatNeedToBeReconnected[fwUpdateControl])
                {
                    ILabSystem labSystem = abc;
                    foreach (ILabInstrument instrument in labSystem.SysInstruments)
                    {
                        instrument.PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChanged);
                        instrument.PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);
                        instrument.PropertyChanged += new PropertyChangedEventHandler(instr_PropertyChanged);
                    }
                    instrCtrl.ConnectSystem(labSystem.SysName);
                }
                RemoveSystemToBeReconnected(fwUpdateControl);
            }
        }
        #endregion
        /// <summary>
        /// The control and its node grow or shrink together. For example, a proposed height of 200
        /// with a vertical margin of 6 gives 206 for both.
        /// </summary>
        private void HandleProposedSizeChanged(IFwUpdateControl fwUpdateControl)
        {
            FWUHeader fwUpdateHeader = FindHeader(fwUpdateControl);

            if (fwUpdateHeader != null)
            {
                CustomUCTreeNode instrNode = FindTreeNode(fwUpdateHeader);

                // Nothing is resized until the header's node has a first child with a display
                // control.
                if (instrNode != null && instrNode.Nodes.Count > 0 && instrNode.Nodes[0].DisplayControl != null)
                {
                    CustomUCTreeNode updateCtrlNode = instrNode.Nodes[0];

                    (fwUpdateControl as Control).Height = fwUpdateControl.ProposedSize.Height + updateCtrlNode.Margin.Vertical;
                    updateCtrlNode.Height = (fwUpdateControl as Control).Height;
                }            
            }
        }


        /// <summary>
        /// Mirrors the control's status message into the header. A null control is ignored.
        /// </summary>
        private void HandleStatusMessageChanged(IFwUpdateControl fwUpdateControl)
        {
            if (fwUpdateControl == null)
            {
                return;
            }

            FWUHeader fwUpdateHeader = FindHeader(fwUpdateControl);
            fwUpdateHeader.Status = fwUpdateControl.StatusMessage;
        }


        /// <summary>
        /// Mirrors the control's progress value into the header. A null control is ignored.
        /// </summary>
        private void HandleProgressChanged(IFwUpdateControl fwUpdateControl)
        {
            if (fwUpdateControl == null)
            {
                return;
            }

            FWUHeader fwUpdateHeader = FindHeader(fwUpdateControl);

            fwUpdateHeader.Progress = fwUpdateControl.Progress;
        }


        /// <summary>
        /// Sets the header buttons for the new update state. Offline also reconnects the systems
        /// freed for this control, ReadyForUpdate enables the update button, and Selfupdate
        /// disables both buttons. Every handled state recomputes the navigation lock, and unknown
        /// states change nothing.
        /// </summary>
        private void HandleStateChanged(IFwUpdateControl fwUpdateControl)
        {
            if (fwUpdateControl == null)
            {
                return;
            }

            FWUHeader fwUpdateHeader = FindHeader(fwUpdateControl);         
            CustomUCTreeNode instrNode = FindTreeNode(fwUpdateHeader);

            System.Diagnostics.Debug.Assert(instrNode != null);
            if (instrNode == null)
            {
                return;
            }

            switch (fwUpdateControl.State)
            {
                case FwUpdateState.Offline:  // Show connection in porgress
                    fwUpdateHeader.BtnConnectEnabled = true;
                    ReconnectSystems(fwUpdateControl);
                    fwUpdateHeader.BtnUpdate.Enabled = false;
                    SetNavigationLockState();
                    break;

                case FwUpdateState.Busy:  // Update is in progress
                    fwUpdateHeader.BtnConnectEnabled = true;
                    fwUpdateHeader.BtnUpdate.Enabled = false;
                    SetNavigationLockState();
                    break;

                case FwUpdateState.ReadyForUpdate:   // Ready for update, Instrument can't be connected until MD is initialise
                    fwUpdateHeader.BtnConnectEnabled = true;
                    fwUpdateHeader.BtnUpdate.Enabled = true;
                    SetNavigationLockState();
                    break;

                case FwUpdateState.Selfupdate:
                    fwUpdateHeader.BtnConnectEnabled = false;
                    fwUpdateHeader.BtnUpdate.Enabled = false;
                    SetNavigationLockState();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Header changes are posted to this control's UI thread with BeginInvoke. Inside,
        /// DisplayedFirmwareUpdateConnectionStatus holds the state shown last. Comparing it with
        /// the new state lets repeated notifications skip the progress changes, and it is updated
        /// after the switch.
        /// </summary>
        private void HandleConnectionStateChanged(IFwUpdateControl fwUpdateControl)
        {
            if (fwUpdateControl == null)
            {
                return;
            }

            FWUHeader instrHead = FindHeader(fwUpdateControl);         
            CustomUCTreeNode instrNode = FindTreeNode(instrHead);

            System.Diagnostics.Debug.Assert(instrNode != null);
            if (instrNode == null)
            {
                return;
            }

            this.BeginInvoke((MethodInvoker)delegate()
            {
                lock (connectionChangedLock)
                {
                    switch (fwUpdateControl.ConnectionState)
                    {
                        case InstrumentConnectionState.Connected:
                            instrHead.IsConnected = true;
                            if (instrHead.DisplayedFirmwareUpdateConnectionStatus != fwUpdateControl.ConnectionState)
                            {
                                instrHead.ShowConnectionProgress = false;
                            }
                            // A connected control keeps its connect button usable for
                            // disconnecting, except during self-update.
                            instrHead.BtnConnectEnabled = fwUpdateControl.State != FwUpdateState.Selfupdate;
                            instrNode.ExpandNode(true);
                            break;

                        case InstrumentConnectionState.Connecting:
                            if (instrHead.DisplayedFirmwareUpdateConnectionStatus != fwUpdateControl.ConnectionState)
                            {
                                SetNavigationLockState();
                            }
                            break;

                        case InstrumentConnectionState.ConnectionFailed:
                            // The status text is saved before IsConnected changes and written back
                            // afterwards, so the failure message stays visible.
                            string status = instrHead.Status;
                            instrHead.IsConnected = false;
                            if (instrHead.DisplayedFirmwareUpdateConnectionStatus != fwUpdateControl.ConnectionState)
                            {
                                instrHead.ShowConnectionProgress = false;
                            }
                            // Dropping the failed control from connectedControls lets
                            // SetNavigationLockState release the lock.
                            connectedControls.Remove(fwUpdateControl as Control);
                            instrHead.BtnConnectEnabled = fwUpdateControl.State != FwUpdateState.Selfupdate;
                            instrHead.Status = status;
                            instrNode.ExpandNode(true);
                            // A failed connection returns the systems that were disconnected to
                            // free its address.
                            ReconnectSystems(fwUpdateControl);
                            break;

                        case InstrumentConnectionState.Disconnected:
                            HandleConnectionDisconnected(fwUpdateControl, instrHead);
                            if (instrHead.DisplayedFirmwareUpdateConnectionStatus != fwUpdateControl.ConnectionState)
                            {
                                instrHead.ShowConnectionProgress = false;
                            }
                            break;

                        case InstrumentConnectionState.Disconnecting:
                            if (instrHead.DisplayedFirmwareUpdateConnectionStatus != fwUpdateControl.ConnectionState)
                            {
                            }
                            break;
                    }
                    instrHead.DisplayedFirmwareUpdateConnectionStatus = fwUpdateControl.ConnectionState;
                    SetNavigationLockState();
                }
            });
        }


        /// <summary>
        /// A null header is looked up from the control, and the method returns if none is found.
        /// Systems are not reconnected here. HandleStateChanged does that when the state becomes
        /// Offline.
        /// </summary>
        private void HandleConnectionDisconnected(IFwUpdateControl fwUpdateControl, FWUHeader instrHead)
        {
            if (fwUpdateControl == null)
            {
                return;
            }

            if (instrHead == null)
            {
                instrHead = FindHeader(fwUpdateControl);
            }

            if (instrHead == null)
            {
                return;
            }

           
                instrHead.IsConnected = false;
                // Removing the control lets the navigation lock be recomputed without it.
                connectedControls.Remove(fwUpdateControl as Control);
                SetNavigationLockState();
                instrHead.BtnConnectEnabled = true;
           
        }


        /// <summary>
        /// Called from Dispose. Rebuilds the same system list as InitializeTree and removes both
        /// instrument handlers. A null list leaves the handlers in place.
        /// </summary>
        private void UnassignInstrumentPropertyChanged()
        {
            List<ILabSystem> systems = new List<ILabSystem>();

            // Clear() doesn't clean the CustomButton's "private var hov".
            // So instruments will flash. This seemingly-redundant statement will
            // reset the CustomButton's hov var (see CustomButton.SelectionColor,
            // CustomButton.Clear(), and CustomButton.OnPaint() ).
            ctInstruments.SelectionColor = Definitions.COLOR_SYSTEM_SELECT;

            // The system list must be the same one InitializeTree used, or some subscriptions
            // would stay attached.
            if (AppSet.Settings.ShowSystemGroups)
            {
                systems = mApp.Data.GetSystemsInGroup(tcGroups.SelectedTabID);
            }
            else
            {
                systems = mApp.Data.GetSystemList();
            }

            if (systems == null)
            {
                return;
            }

            foreach (ILabSystem system in systems)
            {
                foreach (ILabInstrument instr in system.SysInstruments)
                {
                    instr.PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChanged);
                    instr.PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);
                }
            }
        }


        /// <summary>
        /// Empties updateControls by disposing each control. Legacy controls lose all their event
        /// handlers. An IFwUpdateControl first loses PropertyChanged, so its Disconnect no longer
        /// reaches fwUpdateControl_PropertyChanged, and a still Connected control is disconnected
        /// and its header updated directly. Header click handlers and instrument handlers are
        /// removed where the header is found.
        /// </summary>
        private void ClearUpdateControls()
        {
            foreach (Control control in updateControls)
            {
                if (control is IFwUpdate)
                {
                    IFwUpdate updateCtrl = control as IFwUpdate;
                    updateCtrl.Connecting -= new EventHandler(fwUpdateCtrl_Connecting);
                    updateCtrl.Connected -= new EventHandler(fwUpdateCtrl_Connected);
                    updateCtrl.ConnectFailed -= new EventHandler(fwUpdateCtrl_ConnectFailed);
                    updateCtrl.Disconnecting -= new EventHandler(fwUpdateCtrl_Disconnecting);
                    updateCtrl.Disconnected -= new EventHandler(fwUpdateCtrl_Disconnected);
                    updateCtrl.ReadyForUpdate -= new EventHandler(fwUpdateCtrl_ReadyForUpdate);
                    updateCtrl.NotReadyForUpdate -= new EventHandler(fwUpdateCtrl_NotReadyForUpdate);
                    updateCtrl.StatusMessage -= new EventHandler<MessageEventArgs>(fwUpdateCtrl_StatusMessage);
                    updateCtrl.Progress -= new EventHandler<IntEventArgs>(fwUpdateCtrl_Progess);
                    updateCtrl.PreferredHeightChanged -= new EventHandler<IntEventArgs>(fwUpdateCtrl_PreferedHeightChanged);
                }
                else if (control is IFwUpdateControl)
                {
                    IFwUpdateControl updateCtrl = control as IFwUpdateControl;
                    updateCtrl.PropertyChanged -= new PropertyChangedEventHandler(fwUpdateControl_PropertyChanged);

                    // A connected control is disconnected before disposal, and
                    // HandleConnectionDisconnected is called directly because PropertyChanged was
                    // already detached.
                    if (updateCtrl.ConnectionState == InstrumentConnectionState.Connected)
                    {
                        updateCtrl.Disconnect();
                        HandleConnectionDisconnected(updateCtrl, null);
                    }

                    // The header can only be found while the control's node still exists in
                    // ctInstruments.
                    FWUHeader instrHead = FindHeader(updateCtrl);

                    if (instrHead != null)
                    {
                        CustomUCTreeNode instrNode = FindTreeNode(instrHead);

                        if (instrHead != null)
                        {
                            instrHead.ConnectClick -= new EventHandler(BtnConnect_Click);
                            instrHead.UpdateClick -= new EventHandler(BtnUpdate_Click);

                            if (instrNode.Tag != null && instrNode.Tag is ILabInstrument)
                            {
                                (instrNode.Tag as ILabInstrument).PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChanged);
                                (instrNode.Tag as ILabInstrument).PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);
                            }
                        }
                    }
                }

                // Every control in the list is disposed, whatever its type.
                control.Dispose();
            }

            updateControls.Clear();
        }


        /// <summary>
        /// With no connected controls, navigation and the group tabs are enabled. Any connected
        /// legacy IFwUpdate locks them. A connected IFwUpdateControl locks them only while it is
        /// self-updating or still connecting. For example, one idle Connected IFwUpdateControl
        /// leaves navigation free, but adding a connected IFwUpdate locks it.
        /// </summary>
        private void SetNavigationLockState()
        {
            if (connectedControls.Count == 0)
            {
                mApp.SetNavigation(true, string.Empty);
                tcGroups.Enabled = true;
            }
            else
            {
                bool isLocked = false;

                foreach (Control control in connectedControls)
                {
                    if (control is IFwUpdate)
                    {
                        isLocked = true;
                        break;
                    }
                    else if (control is IFwUpdateControl)
                    {
                        if ((control as IFwUpdateControl).State == FwUpdateState.Selfupdate || 
                            (control as IFwUpdateControl).ConnectionState == InstrumentConnectionState.Connecting)
                        {
                            isLocked = true;
                            break;
                        }
                    }
                }

                if (isLocked)
                {
                    // Disabling the tabs stops a tab change from rebuilding the tree while the
                    // lock holds.
                    tcGroups.Enabled = false;
                    mApp.SetNavigation(false, Strings.UcFWUpdateNavDisabled);
                }
                else
                {
                    mApp.SetNavigation(true, string.Empty);
                    tcGroups.Enabled = true;
                }
            }
        }
        

        /// <summary>
        /// Hosts a legacy IFwUpdate control. The node's CheckedChanged handler is removed because
        /// the control already exists. All ten events are subscribed, the control joins
        /// updateControls, and a new non-selectable child node takes the control's current height.
        /// A null control or one that is not a WinForms Control only loses the CheckedChanged
        /// handler.
        /// </summary>
        private void LoadUpdateControl(CustomUCTreeNode instrNode, IFwUpdate fwUpdate)
        {
            instrNode.CheckedChanged -= new EventHandler(instrNode_CheckedChanged);

            if (fwUpdate == null || !(fwUpdate is System.Windows.Forms.Control))
            {
                return;
            }

            fwUpdate.Connecting += new EventHandler(fwUpdateCtrl_Connecting);
            fwUpdate.Connected += new EventHandler(fwUpdateCtrl_Connected);
            fwUpdate.ConnectFailed += new EventHandler(fwUpdateCtrl_ConnectFailed);
            fwUpdate.Disconnecting += new EventHandler(fwUpdateCtrl_Disconnecting);
            fwUpdate.Disconnected += new EventHandler(fwUpdateCtrl_Disconnected);
            fwUpdate.ReadyForUpdate += new EventHandler(fwUpdateCtrl_ReadyForUpdate);
            fwUpdate.NotReadyForUpdate += new EventHandler(fwUpdateCtrl_NotReadyForUpdate);
            fwUpdate.StatusMessage += new EventHandler<MessageEventArgs>(fwUpdateCtrl_StatusMessage);
            fwUpdate.Progress += new EventHandler<IntEventArgs>(fwUpdateCtrl_Progess);
            fwUpdate.PreferredHeightChanged += new EventHandler<IntEventArgs>(fwUpdateCtrl_PreferedHeightChanged);

            updateControls.Add(fwUpdate as Control);

            CustomUCTreeNode updateCtrlNode = new CustomUCTreeNode();
            instrNode.AddNode(updateCtrlNode);

            updateCtrlNode.IsSelectable = false;
            updateCtrlNode.Height = (fwUpdate as Control).Height;

            if (fwUpdate is IFwUpdateControl)
            {
                (fwUpdate as IFwUpdateControl).BackColor = updateCtrlNode.BackColor;
            }

            updateCtrlNode.DisplayControl = fwUpdate as Control;

            if (fwUpdate is IFwUpdateControl)
            {
                (fwUpdate as IFwUpdateControl).BackColor = updateCtrlNode.BackColor;
            }

            updateCtrlNode.SeperatorColor = Color.LightGray;

            (fwUpdate as Control).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;           
        }


        /// <summary>
        /// Same as the legacy overload, but it subscribes to PropertyChanged only. The height is
        /// the control's ProposedSize height plus the node's vertical margin.
        /// </summary>
        private void LoadUpdateControl(CustomUCTreeNode instrNode, IFwUpdateControl fwUpdateControl)
        {
            instrNode.CheckedChanged -= new EventHandler(instrNode_CheckedChanged);

            if (fwUpdateControl == null || !(fwUpdateControl is System.Windows.Forms.Control))
            {
                return;
            }

            fwUpdateControl.PropertyChanged += new PropertyChangedEventHandler(fwUpdateControl_PropertyChanged);

            updateControls.Add(fwUpdateControl as Control);

            CustomUCTreeNode updateCtrlNode = new CustomUCTreeNode();
            instrNode.AddNode(updateCtrlNode);

            updateCtrlNode.IsSelectable = false;
            (fwUpdateControl as Control).Height = fwUpdateControl.ProposedSize.Height + updateCtrlNode.Margin.Vertical;
            updateCtrlNode.Height = (fwUpdateControl as Control).Height;

            fwUpdateControl.BackColor = updateCtrlNode.BackColor;

            updateCtrlNode.DisplayControl = fwUpdateControl as Control;
            fwUpdateControl.BackColor = updateCtrlNode.BackColor;

            updateCtrlNode.SeperatorColor = Color.LightGray;

            (fwUpdateControl as Control).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }


        /// <summary>
        /// Hosts an IFwUpdateControl created lazily. The node's first child is reused when one
        /// exists, such as the placeholder from CreateSubTreeNode, and a new child is made
        /// otherwise. The control is made visible at the end, because CreateFirmwareUpdateControl
        /// hid it.
        /// </summary>
        private void ApplyUpdateControl(CustomUCTreeNode instrNode, IFwUpdateControl fwUpdateControl)
        {
            instrNode.CheckedChanged -= new EventHandler(instrNode_CheckedChanged);

            if (fwUpdateControl == null || !(fwUpdateControl is System.Windows.Forms.Control))
            {
                return;
            }

            fwUpdateControl.PropertyChanged += new PropertyChangedEventHandler(fwUpdateControl_PropertyChanged);

            updateControls.Add(fwUpdateControl as Control);

            CustomUCTreeNode updateCtrlNode;
            if (instrNode.Nodes.Count == 0)
            {
                updateCtrlNode = new CustomUCTreeNode();
            }
            else
            {
                updateCtrlNode = instrNode.Nodes[0];
            }
            instrNode.AddNode(updateCtrlNode);

            updateCtrlNode.IsSelectable = false;
            (fwUpdateControl as Control).Height = fwUpdateControl.ProposedSize.Height + updateCtrlNode.Margin.Vertical;
            // The node height is computed from the same ProposedSize formula as the control
            // height.
            updateCtrlNode.Height = fwUpdateControl.ProposedSize.Height + updateCtrlNode.Margin.Vertical;

            fwUpdateControl.BackColor = updateCtrlNode.BackColor;

            updateCtrlNode.DisplayControl = fwUpdateControl as Control;
            fwUpdateControl.BackColor = updateCtrlNode.BackColor;

            updateCtrlNode.SeperatorColor = Color.LightGray;

            (fwUpdateControl as Control).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            (fwUpdateControl as Control).Visible = true;
        }



        /// <summary>
        /// This is to create a redundant sub-node so that the instrument node can show the tree-plus sign.
        /// </summary>
        /// <param name="instrNode"></param>
        private void CreateSubTreeNode(CustomUCTreeNode instrNode)
        {
            // The placeholder gets a fixed 20 pixel height, has no display control, and cannot be
            // selected. HasFirmwareUpdateControl returns false while it is the only child.
            CustomUCTreeNode emptyNode = new CustomUCTreeNode();
            emptyNode.IsSelectable = false;
            emptyNode.Height = 20;
            emptyNode.SeperatorColor = Color.LightGray;
            instrNode.AddNode(emptyNode);
        }


        /// <summary>
        /// Creates the handle on demand so that BeginInvoke can be used. If there is still no
        /// handle, the work is dropped and null is returned.
        /// </summary>
        private IAsyncResult DoBeginInvoke(MethodInvoker methodInvoker)
        {
            if (!IsHandleCreated)
            {
                CreateControl();
            }
            if (IsHandleCreated)
            {
                return BeginInvoke(methodInvoker);
            }
            return null;
        }


        /// <summary>
        /// The clicked button's Tag is used as the node key, like the update control's Tag. The
        /// update starts through FirmwareUpdate or DoFirmwareUpdate according to the control type,
        /// and nothing happens when the node has no control yet.
        /// </summary>
        private void BtnUpdate_Click(Object sender, EventArgs e)
        {
            Button btn = sender as Button;

            CustomUCTreeNode instrNode = ctInstruments.Find(btn.Tag.ToString());
            if (instrNode.Nodes.Count > 0 && instrNode.Nodes[0].DisplayControl != null)  
            {
                if (instrNode.Nodes[0].DisplayControl is IFwUpdate)
                {
                    IFwUpdate control = instrNode.Nodes[0].DisplayControl as IFwUpdate;
                    control.FirmwareUpdate();
                }
                else if (instrNode.Nodes[0].DisplayControl is IFwUpdateControl)
                {
                    IFwUpdateControl control = instrNode.Nodes[0].DisplayControl as IFwUpdateControl;
                    control.DoFirmwareUpdate();
                }
            }
        }
        /// <summary>
        /// Finds every recorded connected system that uses the update address or shares a device
        /// with the instrument. Each one is disconnected and recorded for reconnection under
        /// updateCtrl. The map's values can hold one system several times, once per connected
        /// instrument, and the name list keeps each system to a single disconnect. The header shows
        /// progress around each DisconnectSystem call.
        /// </summary>
        private void PrepareSystemsThatAreAlreadyConnected(string updateAddress, ILabInstrument instrument, object updateCtrl)
        {
            if (string.IsNullOrEmpty(updateAddress)) // if port has no address, would have to be the receiving instrument that was opened in LA
            {
                return;
            }
            List<string> systemsToDisconnect = new List<string>();
            InstrController instrCtrl = InstrController.Instance;
            ILabSystem labSystem;
            //find system that is connected to this update controls address
            foreach (ILabSystem item in systemsAlreadyConnectedInLabAdvisor.Values)
            {
                labSystem = item;
                if (ContainsInstrumentAddress(labSystem, updateAddress) && (!systemsToDisconnect.Contains(labSystem.SysName)))
                {
                    systemsToDisconnect.Add(labSystem.SysName);
                    AddSystemToBeReconnected(updateCtrl, labSystem);
                }
                // check for this update controls instruments addresses    
                else
                {
                    if (AreSharingAtLeastOneDevice(labSystem, instrument) && (!systemsToDisconnect.Contains(labSystem.SysName)))
                    {
                        systemsToDisconnect.Add(labSystem.SysName);
                        AddSystemToBeReconnected(updateCtrl, labSystem);
                    }
                }
            }
            //once found disconnect
            // fairly naive method. Will work well for instruments with only one address (for FW update)
            // becareful if more than systems found to disconnect as some may get left disconnected!
            FWUHeader fwUpdateHeader = FindHeader(updateCtrl as IFwUpdateControl);
            // The IFwUpdateControl overload gives null for a control that fails that cast, so a
            // legacy control is found by the second lookup.
            if (fwUpdateHeader == null)
            {
                fwUpdateHeader = FindHeader(updateCtrl as IFwUpdate);
            }
            foreach (string sysname in systemsToDisconnect)
            {
                if (fwUpdateHeader != null)
                {
                    fwUpdateHeader.ShowConnectionProgress = true;
                }
                instrCtrl.DisconnectSystem(sysname, true);
                if (fwUpdateHeader != null)
                {
                    fwUpdateHeader.ShowConnectionProgress = false;
                }
            }

        }
        /// <summary>
        /// Toggles the instrument's update connection. The connect button is disabled and progress
        /// shown, both instrument handlers are removed, and the update control is created if
        /// missing. A connected control is then disconnected. An unconnected control first frees
        /// conflicting systems, then connects and joins connectedControls.
        /// </summary>
        private void BtnConnect_Click(Object sender, EventArgs e)
        {
            Button btnConnect = sender as Button;
            string instrTag = btnConnect.Tag.ToString();

            CustomUCTreeNode instrNode = ctInstruments.Find(instrTag);
            FWUHeader fwUpdateHeader = instrNode.DisplayControl as FWUHeader;
            if (fwUpdateHeader != null)
            {
                fwUpdateHeader.BtnConnectEnabled = false; // disable connect button
                fwUpdateHeader.ShowConnectionProgress = true; // show progress bar
            
            }

            if (instrNode.Tag != null && instrNode.Tag is ILabInstrument)
            {
                (instrNode.Tag as ILabInstrument).PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChanged);
                (instrNode.Tag as ILabInstrument).PropertyChanged -= new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);
            }

            // Provider-based instruments may still have only the placeholder child, so their
            // control is created before it is used.
            if (!HasFirmwareUpdateControl(instrNode))
            {
                CreateFirmwareUpdateControl(instrNode);
            }

            if (instrNode.Nodes.Count > 0 && instrNode.Nodes[0].DisplayControl != null)
            {
                if (instrNode.Nodes[0].DisplayControl is IFwUpdate)
                {
                    // For legacy controls the button text decides the direction.
                    // isConnectingToFWUpdate is true when the text differs from
                    // Strings.LockInstrument, and that branch disconnects.
                    bool isConnectingToFWUpdate = btnConnect.Text != Strings.LockInstrument;
                    IFwUpdate updateCtrl = instrNode.Nodes[0].DisplayControl as IFwUpdate;
                    if (isConnectingToFWUpdate)
                    {
                        //see below for explanation
                        if (instrNode.Tag != null && instrNode.Tag is ILabInstrument)
                        {
                            (instrNode.Tag as ILabInstrument).PropertyChanged += new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);
                        }
                        // ReconnectSystems is never reached for legacy controls.
                        // fwUpdateCtrl_Disconnected later reconnects the system recorded for the
                        // instrument name.
                        updateCtrl.Disconnect();
                    }
                    else
                    {
                        // disconnect all systems if they are already connected
                        // this is to free up IO for FW update that links to same instruments as LA
                        ILabInstrument labInstrument = instrNode.Tag as ILabInstrument;
                        // Tags set in InitializeTree are ILabInstrument objects. If the tag is not
                        // one, the instrument name is looked up directly in the connected-systems
                        // map.
                        if (labInstrument != null)
                        {
                            string updateAddress = labInstrument.InstrAddress;
                            PrepareSystemsThatAreAlreadyConnected(updateAddress, labInstrument, updateCtrl);
                        }
                        else
                        {
                            ILabSystem labSystem;
                            if (systemsAlreadyConnectedInLabAdvisor.TryGetValue(instrTag, out labSystem)) // insrument not apart of LA systems (sim instruments)
                            {
                                InstrController instrCtrl = InstrController.Instance;
                                instrCtrl.DisconnectSystem(labSystem.SysName, true);
                                AddSystemToBeReconnected(updateCtrl, labSystem);
                            }
                        }
                        // The control is counted as connected as soon as Connect is called, so the
                        // lock is applied before the connection finishes.
                        updateCtrl.Connect();

                        connectedControls.Add(updateCtrl as Control);
                        SetNavigationLockState();
                    }
                }
                else if (instrNode.Nodes[0].DisplayControl is IFwUpdateControl)
                {
                    IFwUpdateControl updateCtrl = instrNode.Nodes[0].DisplayControl as IFwUpdateControl;

                    // For IFwUpdateControl the current ConnectionState decides the direction.
                    // Connected means this click disconnects.
                    bool isConnectingToFWUpdate = updateCtrl.ConnectionState == InstrumentConnectionState.Connected;

                    if (isConnectingToFWUpdate)
                    {
                        // Delay for our instrument property change event
                        // Because in the case of Reconnect, that event comes before Disconnecting,
                        // since the command "_disconnect" still needs the instrument property, 
                        // that event does not order properly
                        if (instrNode.Tag != null && instrNode.Tag is ILabInstrument)
                        {
                            (instrNode.Tag as ILabInstrument).PropertyChanged += new PropertyChangedEventHandler(instr_PropertyChangedAfterReconnect);
                        }

                        updateCtrl.Disconnect();
                    }
                    else
                    {
                        ILabInstrument labInstrument = instrNode.Tag as ILabInstrument;
                        if (labInstrument != null)
                        {
                            string updateAddress = labInstrument.InstrAddress;
                            PrepareSystemsThatAreAlreadyConnected(updateAddress, labInstrument, updateCtrl);
                        }
                        else
                        {
                            ILabSystem labSystem;
                            if (systemsAlreadyConnectedInLabAdvisor.TryGetValue(instrTag, out labSystem)) // insrument not apart of LA systems (sim instruments)
                            {
                                InstrController instrCtrl = InstrController.Instance;
                                instrCtrl.DisconnectSystem(labSystem.SysName, true);
                                AddSystemToBeReconnected(updateCtrl, labSystem);
                            }
                        }

                        // Conflicting systems are freed before Connect, so the instrument's
                        // connection is released first.
                        updateCtrl.Connect();

                        connectedControls.Add(updateCtrl as Control);
                        SetNavigationLockState();
                    }
                }
            }
        }


        /// <summary>
        /// Clicks the connect button on every header that still shows the LockInstrument text,
        /// which is the text that sends BtnConnect_Click down the connect path. Every top-level
        /// node holds an FWUHeader, as InitializeTree builds it.
        /// </summary>
        private void btnConnectAll_Click(Object sender, EventArgs e)
        {
            Button btn;

            foreach (CustomUCTreeNode item in ctInstruments.Nodes)
            {
                btn = (item.DisplayControl as FWUHeader).BtnConnect;

                // PerformClick runs BtnConnect_Click at once for each matching header, before the
                // loop moves on.
                if (btn.Text == Strings.LockInstrument)
                {
                    btn.PerformClick();
                }
            }

            SetNavigationLockState();
        }


        /// <summary>
        /// On OK, the chosen folder is stored in the settings, shown in the label, and pushed to
        /// every existing update control. Cancel leaves all three unchanged.
        /// </summary>
        private void btnSetFolder_Click(Object sender, EventArgs e)
        {
            FolderBrowserDialogEx dlg = new FolderBrowserDialogEx();
            dlg.RootFolder = System.Environment.SpecialFolder.Desktop;
            dlg.SelectedPath = AppSet.Settings.FWUpdatePath;
            dlg.ShowNewFolderButton = false;
            dlg.ShowEditBox = true;
            dlg.ShowFullPathInEditBox = true;
            dlg.Description = Properties.Resources.FWUpdateFileDirectorySelectDescription;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                AppSet.Settings.FWUpdatePath = dlg.SelectedPath;

                lblDefPath.Text = string.Format(CultureInfo.CurrentUICulture, Strings.UcFWUpdateDefaultFirmwareFolder, AppSet.Settings.FWUpdatePath);

                foreach (Control control in updateControls)
                {
                    if (control is IFwUpdate)
                    {
                        (control as IFwUpdate).FirmwarePath = AppSet.Settings.FWUpdatePath;
                    }
                    else if (control is IFwUpdateControl)
                    {
                        (control as IFwUpdateControl).FirmwarePath = AppSet.Settings.FWUpdatePath;
                    }
                }
            }
        }


        /// <summary>
        /// True only when the first child shows one of the two control types. A missing node, no
        /// children, or a bare placeholder gives false.
        /// </summary>
        private bool HasFirmwareUpdateControl(CustomUCTreeNode instrNode)
        {
            if (instrNode == null || instrNode.Nodes.Count == 0 || instrNode.Nodes[0].DisplayControl == null)
            {
                return false;
            }

            return instrNode.Nodes[0].DisplayControl is IFwUpdateControl ||
                instrNode.Nodes[0].DisplayControl is IFwUpdate;
        }


        /// <summary>
        /// Only provider-based instruments are handled. The control gets the instrument name as
        /// Tag, so the FindHeader overloads can locate its node. It also gets the current folder
        /// and stays hidden until ApplyUpdateControl shows it. A null control or one that is not a
        /// WinForms Control leaves the placeholder in place.
        /// </summary>
        private void CreateFirmwareUpdateControl(CustomUCTreeNode instrNode)
        {
            if (HasFirmwareUpdateControl(instrNode))
            {
                return;
            }

            ILabInstrument instrument = instrNode.Tag as ILabInstrument;

            if (instrument != null)
            {
                IFWUpdateControlProvider ctrlProvider = instrument.Control as IFWUpdateControlProvider;

                if (ctrlProvider != null)
                {
                    IFwUpdateControl updateCtrl = ctrlProvider.GetFwUpdateControl();

                    if (updateCtrl == null || !(updateCtrl is System.Windows.Forms.Control))
                    {
                        return;
                    }

                    (updateCtrl as Control).Visible = false;
                    (updateCtrl as Control).Tag = instrument.InstrName;
                    updateCtrl.FirmwarePath = AppSet.Settings.FWUpdatePath;

                    IFwUpdate fwUpdate = updateCtrl as IFwUpdate;

                    ApplyUpdateControl(instrNode, updateCtrl);
                }
                else
                {
                    // The legacy control is loaded in InitializeTree, so there is nothing to do here.
                }
            }
        }


        /// <summary>
        /// For an expanded node, looks for a hosted IFwUpdateControl that names its own help topic
        /// and switches the screen's help to it. Collapsed nodes, or nodes without such a control,
        /// restore the screen's default topic.
        /// </summary>
        private void instrNode_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            CustomUCTreeNode instrNode = sender as CustomUCTreeNode;
            
            if (instrNode != null && !instrNode.Collapsed)
            {
                IFwUpdateControl fwUpdateControl = null;

                if (instrNode.DisplayControl != null && instrNode.DisplayControl is IFwUpdateControl)
                {
                    fwUpdateControl = instrNode.DisplayControl as IFwUpdateControl;
                }
                else
                {
                    if (instrNode.Nodes.Count > 0)
                    {
                        if (instrNode.Nodes[0].DisplayControl != null && instrNode.Nodes[0].DisplayControl is IFwUpdateControl)
                        {
                            fwUpdateControl = instrNode.Nodes[0].DisplayControl as IFwUpdateControl;
                        }
                        else if (instrNode.Nodes[0].Nodes.Count > 0 && instrNode.Nodes[0].Nodes[0].DisplayControl != null)
                        {
                            if (instrNode.Nodes[0].Nodes[0].DisplayControl is IFwUpdateControl)
                            {
                                fwUpdateControl = instrNode.Nodes[0].DisplayControl as IFwUpdateControl;
                            }
                        }
                    }
                    else if (instrNode.Nodes.Count > 1)
                    {
                        if (instrNode.Nodes[1].DisplayControl != null && instrNode.Nodes[1].DisplayControl is IFwUpdateControl)
                        {
                            fwUpdateControl = instrNode.Nodes[1].DisplayControl as IFwUpdateControl;
                        }
                    }
                }

                if (fwUpdateControl != null && !string.IsNullOrEmpty(fwUpdateControl.HelpName))
                {
                    mHelpName = fwUpdateControl.HelpName;
                    mHelpID = fwUpdateControl.HelpID;
                    return;
                }
            }

            mHelpName = "LabAdvisorUI";
            mHelpID = "UI_FirmwareUpdate_Descr.html";
        }


        /// <summary>
        /// Checking a node creates its update control on first use. ApplyUpdateControl then removes
        /// this handler.
        /// </summary>
        private void instrNode_CheckedChanged(object sender, EventArgs e)
        {
            CustomUCTreeNode instrNode = sender as CustomUCTreeNode;

            if (!HasFirmwareUpdateControl(instrNode))
            {
                CreateFirmwareUpdateControl(instrNode);
            }
        }


        /// <summary>
        /// A different group tab shows different systems, so the tree is rebuilt.
        /// </summary>
        private void tcGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeTree();
        }


        /// <summary>
        /// Like the other legacy handlers, this finds the header through the sender's Tag and does
        /// not check for null.
        /// </summary>
        private void fwUpdateCtrl_Connecting(object sender, EventArgs e)
        {
            FWUHeader fwUpdateHeader = FindHeader(sender as IFwUpdate);     
            fwUpdateHeader.ShowConnectionProgress = true;
        }


        /// <summary>
        /// A control that implements both interfaces can raise these legacy events. That case only
        /// hides progress and expands the node. The plain legacy case also re-enables the connect
        /// button so it can disconnect.
        /// </summary>
        private void fwUpdateCtrl_Connected(object sender, EventArgs e)
        {
            FWUHeader fwUpdateHeader = FindHeader(sender as IFwUpdate);         
            CustomUCTreeNode fwUpdateNode = FindTreeNode(fwUpdateHeader);

            if (sender is IFwUpdateControl)
            {
                fwUpdateHeader.IsConnected = true;
                // when using an FWUpdate control now we only need to hide it here (not always set BtnConnect.Enabled = true)
                // This can lead to deadlock events in Agilent.InstrDiag.Ctrl.ControlHelper.ErrorHandler() when Firmwareupdate is open
                fwUpdateHeader.ShowConnectionProgress = false; // hide progress bar
                fwUpdateNode.ExpandNode(true); // expand tree node to show control
            }
            else
            {
                fwUpdateHeader.IsConnected = true;
                fwUpdateHeader.HideConnectionProgress();
                fwUpdateNode.ExpandNode(true);

                fwUpdateHeader.BtnConnect.Enabled = true;
            }
        }


        /// <summary>
        /// The status text is saved before IsConnected changes and restored afterwards, so the
        /// failure message survives. The control leaves connectedControls, and the lock is
        /// recomputed.
        /// </summary>
        private void fwUpdateCtrl_ConnectFailed(object sender, EventArgs e)
        {
            FWUHeader fwUpdateHeader = FindHeader(sender as IFwUpdate);
            CustomUCTreeNode fwUpdateNode = FindTreeNode(fwUpdateHeader);

            string status = fwUpdateHeader.Status;

            fwUpdateHeader.IsConnected = false;

            if (sender is IFwUpdateControl)
            {
                fwUpdateHeader.ShowConnectionProgress = false;
                connectedControls.Remove(sender as Control);
                SetNavigationLockState();
                fwUpdateHeader.BtnConnectEnabled = true;

                fwUpdateHeader.Status = status;
            }
            else
            {
                fwUpdateHeader.HideConnectionProgress();
                connectedControls.Remove(sender as Control);
                SetNavigationLockState();

                fwUpdateHeader.BtnConnect.Enabled = true;

                fwUpdateHeader.Status = status;
            }
        }

        private void fwUpdateCtrl_Disconnecting(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// This is mainly to company with update controls that are hard to detect the disconnection event by ILabInstrument,
        /// because they're off-system/ non-LA HiSlip.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fwUpdateCtrl_Disconnected(object sender, EventArgs e)
        {
            // Only the system recorded for this control's instrument name is reconnected. Systems
            // listed in systemsThatNeedToBeReconnected are not touched here.
            IFwUpdate fwUpdateControl = sender as IFwUpdate;

            FWUHeader fwUpdateHeader = FindHeader(fwUpdateControl);
            CustomUCTreeNode fwUpdateNode = FindTreeNode(fwUpdateHeader);
            
            ILabSystem labSystem;
            if (systemsAlreadyConnectedInLabAdvisor.TryGetValue(((fwUpdateControl as Control).Tag.ToString()), out labSystem))
            {
                InstrController instrCtrl = InstrController.Instance;
                instrCtrl.ConnectSystem(labSystem.SysName);
            }
            // Both branches mark the header disconnected, drop the control from connectedControls,
            // recompute the lock and re-enable the connect button.
            if (sender is IFwUpdateControl)
            {
                fwUpdateHeader.IsConnected = false;
                fwUpdateHeader.ShowConnectionProgress = false;

                connectedControls.Remove(fwUpdateControl as Control);
                SetNavigationLockState();

                fwUpdateHeader.BtnConnectEnabled = true;
            }
            else
            {
                fwUpdateHeader.IsConnected = false;
                fwUpdateHeader.HideConnectionProgress();

                connectedControls.Remove(fwUpdateControl as Control);
                SetNavigationLockState();

                fwUpdateHeader.BtnConnect.Enabled = true;
            }
        }


        /// <summary>
        /// Shows the event's message in the header's status line.
        /// </summary>
        private void fwUpdateCtrl_StatusMessage(object sender, MessageEventArgs e)
        {
            FWUHeader fwUpdateHeader = FindHeader(sender as IFwUpdate);

            fwUpdateHeader.Status = e.Message;
        }


        /// <summary>
        /// Enabling the update button is posted through DoBeginInvoke, so it runs on the UI thread
        /// even when the event is raised on another thread.
        /// </summary>
        private void fwUpdateCtrl_ReadyForUpdate(object sender, EventArgs e)
        {
            FWUHeader instrHead = FindHeader(sender as IFwUpdate);         
            CustomUCTreeNode instrNode = FindTreeNode(instrHead);

            DoBeginInvoke(delegate()
            {
                instrHead.BtnUpdate.Enabled = true;
            });
        }


        /// <summary>
        /// Shows the event's integer argument as the header's progress value.
        /// </summary>
        private void fwUpdateCtrl_Progess(object sender, IntEventArgs e)
        {
            FWUHeader fwUpdateHeader = FindHeader(sender as IFwUpdate);

            fwUpdateHeader.Progress = e.Argument;
        }


        /// <summary>
        /// The control's height is the preferred height plus 20 plus the node's vertical margin,
        /// and the node copies it. For example, 300 with a margin of 4 gives 324.
        /// </summary>
        private void fwUpdateCtrl_PreferedHeightChanged(object sender, IntEventArgs e)
        {
            FWUHeader fwUpdateHeader = FindHeader(sender as IFwUpdate);
            CustomUCTreeNode instrNode = FindTreeNode(fwUpdateHeader);
            CustomUCTreeNode updateCtrlNode = instrNode.Nodes[0];

            Control control = sender as Control;

            control.Height = e.Argument + 20 + updateCtrlNode.Margin.Vertical;
            updateCtrlNode.Height = control.Height;
        }


        /// <summary>
        /// Disabling the update button is posted to the UI thread the same way as in
        /// fwUpdateCtrl_ReadyForUpdate.
        /// </summary>
        private void fwUpdateCtrl_NotReadyForUpdate(object sender, EventArgs e)
        {
            FWUHeader instrHead = FindHeader(sender as IFwUpdate);

            DoBeginInvoke(delegate()
            {
                instrHead.BtnUpdate.Enabled = false;
            });
        }
	}
}
