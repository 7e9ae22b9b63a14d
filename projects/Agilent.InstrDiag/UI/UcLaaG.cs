/*
 * Shows the lab systems of the selected group as an expandable tree under a strip of group tabs,
 * and keeps both in step with the application data. UpdateScreen, on ApplicationLoaded, binds to
 * mApp.Data, fills the tabs and calls UpdateTree, which builds nodes through AddSystemNode and
 * AddDeviceNodes. After that, Data_PropertyChanged, Sys_PropertyChanged and Instr_PropertyChanged
 * patch or rebuild parts of the tree. Device rows are built lazily: only under parents that are
 * not collapsed, or by ExpandNode when Node_CheckedChanged sees an expand, and collapsing disposes
 * them again. Each dialog handler sets mHelpContent while its modal dialog is open, so HelpID
 * points at that dialog's page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.UI;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.Controller;

namespace Agilent.InstrDiag.UI
{
	using Strings = Agilent.InstrDiag.Resources.Strings;
	public partial class UcLaaG : AppScreenBase
	{
		#region Help redirection

		/// <summary>
		/// Names the dialog this screen has open. Each dialog handler sets it before ShowDialog and
		/// puts it back to Default afterwards.
		/// </summary>
		private HelpContent mHelpContent = HelpContent.Default;
		
		private enum HelpContent
		{
			Default,
			ImportSys,
			ImportGroup,
			AddSystem,
			AddSystemReview,
			EditSystem,
			EditSystemReview
		}

		/// <summary>
		/// Maps the open dialog to its help page; with Default, meaning no dialog is open, it falls
		/// back to base.HelpID.
		/// </summary>
		public override string HelpID
		{
			get
			{
				switch (mHelpContent) {
					case HelpContent.ImportSys:
						return "Apps_ReviewClient_ImportSystem.html";
					case HelpContent.ImportGroup:
						return "Apps_ReviewClient_ImportGroup.html";
					case HelpContent.AddSystem:
						return "UI_AddSystem_Descr.html";
					case HelpContent.AddSystemReview:
						return "Apps_ReviewClient_AddSystem.html";
					case HelpContent.EditSystem:
						return "UI_SystemProperties_Descr.html";
					case HelpContent.EditSystemReview:
						return "Apps_ReviewClient_SystemProperties.html";
					default:
						return base.HelpID;
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the designer layout, then adapts it to two global modes. ReviewMode picks the
		/// help set and shows the two import buttons with their separator. ShowSysGroups decides
		/// whether the group tab strip is shown. The screen starts hidden.
		/// </summary>
		public UcLaaG()
		{
			InitializeComponent();
			Headline = Strings.navSystemOverview;

			mHelpName = Globals.ReviewMode ? "LabAdvisorApps" : "LabAdvisorUI";
			mHelpID = Globals.ReviewMode ? "Apps_ReviewClient_Descr.html" : "UI_SystemOverview_Descr.html";

			btnImportGroup.Visible = Globals.ReviewMode;
			btnImportSystem.Visible = Globals.ReviewMode;
			sepImport.Visible = Globals.ReviewMode;
			
			this.Visible = false;
			pSystemGroups.Visible = Globals.ShowSysGroups;
			if (!Globals.ShowSysGroups)
			{
				// With the group panel hidden, the tree grows by that panel's height so the freed
				// space is used.
				ctSystems.Height += pSystemGroups.Height;
			}

			// SelectSystemNode detaches and reattaches this SelectionChanged handler by method, so
			// it must remain ctSystems_NodeClicked.
			ctSystems.SelectionChanged += new EventHandler(ctSystems_NodeClicked);
			ctSystems.NodeDoubleClicked += new EventHandler(ctSystems_NodeDoubleClicked);
			ctSystems.Invalidated += new InvalidateEventHandler(ctSystems_Invalidated);
		}

		/// <summary>
		/// Keeps the EMF and status labels anchored to the right edge, 17 pixels further left while
		/// the tree's vertical scrollbar shows. For example, with Width 800, lblEMF sits at X 543
		/// with the scrollbar and at 560 without; lblStat stays 55 pixels to its right in both
		/// cases.
		/// </summary>
		void ctSystems_Invalidated(object sender, InvalidateEventArgs e)
		{
			if(ctSystems.VerticalScroll.Visible)
			{
				lblEMF.Location = new Point(Width - 257, lblEMF.Location.Y);
				lblStat.Location = new Point(Width - 202, lblStat.Location.Y);
			}
			else
			{
				lblEMF.Location = new Point(Width - 240, lblEMF.Location.Y);
				lblStat.Location = new Point(Width - 185, lblStat.Location.Y);
			}
		}


		#endregion

		/// <summary>
		/// Acts only on ApplicationLoaded. It subscribes to data changes, fills the Fast Connect
		/// list, makes sure a system is selected, and builds the tabs before the tree. The tabs
		/// must come first because UpdateTree reads tcGroups.SelectedTabID.
		/// </summary>
		public override void UpdateScreen(ChangeType type)
		{
			if (type == ChangeType.ApplicationLoaded)
			{
				// This binding is how later system add, remove and select notifications reach the
				// screen. Dispose clears every binding held by mDataBinder.
				mDataBinder.AddBinding(new PropertyChangedEventHandler(Data_PropertyChanged), mApp.Data as INotifyPropertyChanged);

				// Fast Connect
				cbFastConnectType.Items.Clear();
				foreach (IAddonInstrument addon in LabAddons.InstrumentAddons) 
				{
					// Only addons whose Features include the FastConnect flag are listed.
					// SelectedIndex is reset to 0 on each match, so the first entry ends up
					// selected.
					if ((addon.Features & AddonFeatures.FastConnect) == AddonFeatures.FastConnect) 
					{
						cbFastConnectType.Items.Add(addon.AddonName);
						cbFastConnectType.SelectedIndex = 0;
					}
				}
				
				// The combo box is shown only when there is a choice, meaning two or more types;
				// the button needs one. Both stay hidden in review mode. For example, with one
				// FastConnect addon the button shows, the combo box is hidden, and a click uses
				// that single entry.
				cbFastConnectType.Visible = ((cbFastConnectType.Items.Count > 1) && (!Globals.ReviewMode));
				btnRs232.Visible          = ((cbFastConnectType.Items.Count > 0) && (!Globals.ReviewMode));
				
				// Fill in the groups
				List<ILabSystem> systemList = mApp.Data.GetSystemList();
				ILabSystem selSys = mApp.Data.GetSelectedSystem();
				if ((selSys == null) && (systemList.Count > 0))
				{
					// If we have >= 1 system and none selected, select the first system
					AppController.Instance.SelectSystem(systemList[0].SysName);
					selSys = systemList[0];
				}

				List<String> groups = mApp.Data.GetSystemGroups();
				tcGroups.Clear();
				foreach (string group in groups)
				{
					tcGroups.AddTab(group, group);
				}

				// These handlers are attached after the stored groups are added as tabs but before
				// the default tab. So, if AddTab raises TabAdded, only the default tab reaches
				// AppController.AddGroup.
				tcGroups.TabSelectionChanged		+= new EventHandler(tcGroups_TabSelectionChanged);
				tcGroups.TabDeleted					+= new EventHandler<CustomTabControl.TabEvnetArgs>(tcGroups_TabDeleted);
				tcGroups.TabAdded						+= new EventHandler<CustomTabControl.TabEvnetArgs>(tcGroups_TabAdded);
				tcGroups.TabTextChanged			+= new EventHandler<CustomTabControl.TabTextChangedEventArgs>(tcGroups_TabTextChanged);

				// With no stored groups, one tab is created whose ID and text are both the default
				// group string followed by "1".
				if (groups.Count == 0)
				{
					// No groups in system
					tcGroups.AddTab(Strings.sysGroupAddTabDefault + "1", Strings.sysGroupAddTabDefault + "1");
				}
				else
				{
					tcGroups.SelectedTabID = mApp.Data.GetSelectedGroup();
				}
				// An empty name forces no system open; each system's open state comes from what
				// AppController stored.
				UpdateTree(string.Empty);
				SelectSystemNode();
				UpdateConnectionCount();
			}
		}

		/// <summary>
		/// In normal mode this fills the Fast Connect list on its own, selecting the first entry
		/// only when the list is not empty. In review mode the status label and both Fast Connect
		/// controls are hidden instead.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (Globals.ReviewMode)
			{
				lblStat.Visible = false;
				btnRs232.Visible = false;

				// Fast Connect
				cbFastConnectType.Visible = false;			
			}
			else
			{
				// Fast Connect
				cbFastConnectType.Items.Clear();
				foreach (IAddonInstrument addon in LabAddons.InstrumentAddons)
				{
					if ((addon.Features & AddonFeatures.FastConnect) == AddonFeatures.FastConnect)
						cbFastConnectType.Items.Add(addon.AddonName);
				}
	
				if (cbFastConnectType.Items.Count > 0)
					cbFastConnectType.SelectedIndex = 0;
				cbFastConnectType.Visible = ( cbFastConnectType.Items.Count > 1 );
			}
		}

		/// <summary>
		/// Adds a tab, with the group name as both ID and text, for each stored group that has none
		/// yet. It then selects activeGroup's tab if that group is among them. Existing tabs are
		/// kept, so repeated calls do not duplicate tabs.
		/// </summary>
		private void CreateTabs(string activeGroup)
		{
			List<string> groups = mApp.Data.GetSystemGroups();
			foreach (string group in groups)
			{
				CustomTabControl.TabRect tabPage = tcGroups.TabPages.Find(delegate(CustomTabControl.TabRect retTab) { return retTab.ID == group; });
				if (tabPage == null)
				{
					tcGroups.AddTab(group, group);
				}
				if (activeGroup == group)
				{
					tcGroups.SelectedTabID = group;
				}
			}
		}

		private void UpdateConnectionCount()
		{
			int stat;
			bool triple;
			foreach (CustomTabControl.TabRect tab in tcGroups.TabPages)
			{
				stat = 0;
				triple = false;
				foreach (ILabSystem sys in mApp.Data.GetSystemList())
				{
					if (sys.SysGroup == tab.ID)
					{
						if(sys.SysStatus < Status.Offline)
						{
							stat++;
						}
						if (sys.SysStatus == Status.Insufficient_EMFs
							|| sys.SysStatus == Status.ExpiredEMFs)
						{
							triple = true;
						}
					}
				}
				if (stat > 0)
				{
					tab.Text = tab.ID + " (" + stat + ")";
					if (triple)
						tab.Text = tab.ID + " (@" + stat + ")";
				}
				else
				{
					tab.Text = tab.ID;
				}
			}
		}

		/// <summary>
		/// Update the system tree.
		/// </summary>
		private void UpdateTree(string expandSys)
		{
			// When group tabs are shown but none is selected, the tree is not refilled and only
			// the spacer node is added.
			if (tcGroups.SelectedTab == null && Globals.ShowSysGroups)
			{
				AddSpacer();
			}
			else
			{
				List<ILabSystem> sysList = mApp.Data.GetSystemsInGroup(tcGroups.SelectedTabID);
				Cursor = Cursors.WaitCursor;

				// The old nodes must be disposed first, because AddSystemNode skips any system
				// whose name is already at the top level, so nothing would be rebuilt.
				ctSystems.DisposeNodes();
				ctSystems.Refresh();
				ctSystems.SelectionColor = Definitions.COLOR_SYSTEM_SELECT;

				// Drawing and layout stay suspended while all nodes are added, and are resumed
				// below in reverse order.
				ControlHelper.SuspendDrawing(ctSystems);
				ctSystems.SuspendLayout();

				bool expand;
				foreach (ILabSystem sys in sysList)
				{
					expand = (sys.SysName == expandSys);

					AddSystemNode(sys, expand);
				}
				// An empty group gets the spacer node, which also disables Edit and Remove and
				// clears the selected system.
				if (ctSystems.Nodes.Count == 0)
				{
					AddSpacer();
				}
				else
				{
					SelectSystemNode();
				}

				ctSystems.ResumeLayout();
				ControlHelper.ResumeDrawing(ctSystems, true);
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Highlights the node of the data's selected system. It enables Edit and Remove only when
		/// that system's status is at or below Offline in Status order. The SelectionChanged
		/// handler is detached meanwhile, because selecting a node would call ctSystems_NodeClicked
		/// and select the system again through AppController.
		/// </summary>
		private void SelectSystemNode()
		{
			ILabSystem selSys = mApp.Data.GetSelectedSystem();
			if (selSys == null) 
				return; 			// If we default, then we recurse into here!  (Bad)
			// Unhook events - looks like we are reentrant from the find() below
			ctSystems.SelectionChanged -= new EventHandler(ctSystems_NodeClicked);
			if (selSys != null)
			{
				// If no node carries the system's name, the top-level nodes are searched by the
				// SysName of their tagged system. The spacer has no Tag and is skipped, and the
				// match is renamed so the next Find succeeds.
				CustomUCTreeNode node = ctSystems.Find(selSys.SysName);
				
				if (null == node)
				{
					foreach (CustomUCTreeNode n in ctSystems.Nodes)
					{
						if (n.Tag != null && (n.Tag as ILabSystem).SysName == selSys.SysName)
						{
							n.Name = selSys.SysName;
							node = n;
						}
					}
				}

				if (node != null)
				{
					node.SelectNode();
					btnEdit.Enabled = (selSys.SysStatus <= Status.Offline) ? true : false;
					btnRemove.Enabled = (selSys.SysStatus <= Status.Offline) ? true : false;
				}
			}
			// Rehook up events
			ctSystems.SelectionChanged += new EventHandler(ctSystems_NodeClicked);
		}

		/// <summary>
		/// Builds one system's subtree: a header node tagged with the system, then device nodes for
		/// each instrument. With more than one instrument, each gets its own node holding its
		/// devices. With exactly one, the devices hang straight off the system node, which
		/// Node_CheckedChanged relies on when it checks for Count == 1. A system whose name is
		/// already at level 0 is skipped.
		/// </summary>
		private void AddSystemNode(ILabSystem sys, bool expand)
		{
			if (ctSystems.Find(sys.SysName, 0) != null)
			{
				return;
			}

			HeaderOverview header = new HeaderOverview(new EventHandler(ContextEdit_Click));
			header.SetDataSource(sys);
			header.BackColor = Definitions.COLOR_SYSTEM_BACKGROUND;

			CustomUCTreeNode sysNode = new CustomUCTreeNode();
			sysNode.Name = sys.SysName;
			sysNode.Tag = sys;
			sysNode.DisplayControl = header;
			sysNode.SeperatorColor = Definitions.COLOR_SYSTEM_BACKGROUND;
			sysNode.SetBorderColor(Direction.Right, Color.SteelBlue);

			ctSystems.AddNode(sysNode);

			// The saved expanded state is applied before any children are added, because
			// AddDeviceNodes builds device rows only under parents that are not collapsed.
			if (AppController.Instance.GetSystemExpanded(sys.SysGroup, sys.SysName))
				sysNode.ExpandNode(false);
			else
				sysNode.CollapseNode(false);

			foreach (ILabInstrument instr in sys.SysInstruments)
			{
				CustomUCTreeNode instrNode;
				if (sys.SysInstruments.Count > 1)
				{
					HeaderOverview instrHdr = new HeaderOverview(new EventHandler(ContextEdit_Click));
					instrHdr.SetDataSource(sys, instr);
					instrHdr.BackColor = Definitions.COLOR_INSTRUMENT_BACKGROUND;
					// The instrument header also carries the system in Tag, which
					// ContextEdit_Click reads when a header has no DataSource.
					instrHdr.Tag = sys;
					instrNode = new CustomUCTreeNode();
					instrNode.IsSelectable = false;
					instrNode.Name = instr.InstrName;
					instrNode.FullRowSelect = false;
					instrNode.DisplayControl = instrHdr;
					instrNode.SeperatorColor = Color.LightGray;
					instrNode.Tag = instr;

					sysNode.AddNode(instrNode);
					// An instrument node stays open only if its name is in the system's
					// ExpandedInstr list.
					if (!sys.ExpandedInstr.Contains(instr.InstrName))
					{
						instrNode.CollapseNode(false);
					}

					instrNode.CheckedChanged += new EventHandler(Node_CheckedChanged);

					AddDeviceNodes(instr, instrNode);
				}
				else
				{
					AddDeviceNodes(instr, sysNode);
				}

				// Per-instrument and per-system bindings let device and structure changes update
				// this subtree; Dispose clears them all through mDataBinder.
				mDataBinder.AddBinding(new PropertyChangedEventHandler(Instr_PropertyChanged), instr);
			}

			mDataBinder.AddBinding(new PropertyChangedEventHandler(Sys_PropertyChanged), sys);

			sysNode.CheckedChanged += new EventHandler(Node_CheckedChanged);
			// If we need to expand the system (and it is not already expanded), then we do it here
			if (expand && sysNode.Collapsed)
			{
				sysNode.ExpandNode(false);
				// Node_CheckedChanged is called directly after each ExpandNode here, as in the
				// double-click handler, to build the device rows and store the open state.
				Node_CheckedChanged(sysNode, new EventArgs());
				// Also expand instrument nodes
				foreach (CustomUCTreeNode instrNode in sysNode.Nodes)
				{
					if (instrNode.Tag is ILabInstrument)
					{
						instrNode.ExpandNode(false);
						Node_CheckedChanged(instrNode, new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Removes the system's top-level node and disposes its header control. If the tree becomes
		/// empty, it adds the spacer.
		/// </summary>
		private void RemoveSystemNode(string removedSys)
		{
			CustomUCTreeNode sysNode = ctSystems.Find(removedSys, 0);
			if (sysNode != null)
			{
				ctSystems.RemoveNode(removedSys);
				(sysNode.DisplayControl as HeaderOverview).Dispose();
			}

			if (ctSystems.Nodes.Count == 0)
			{
				AddSpacer();
			}
		}

		/// <summary>
		/// Resyncs one instrument's device nodes after a device change. It first looks for the
		/// instrument's node at depth 1. If that is absent, as for a single-instrument system, it
		/// finds the system owning this exact instrument object and uses the system's node. If no
		/// system owns it, it logs an error and returns.
		/// </summary>
		private void AddDeviceNodes(ILabInstrument instr)
		{
			// Get node
			CustomUCTreeNode instrNode = ctSystems.Find(instr.InstrName, 1);
			if (instrNode == null)
			{
				ILabSystem sys = AppController.Instance.Data.GetSystemList().Find(delegate(ILabSystem retSys) 
					{
					foreach (ILabInstrument tmpInstr in retSys.SysInstruments)
					{
						if (tmpInstr == instr)
							return true;
					}
					return false;
				});
				if (sys != null)
				{
					instrNode = ctSystems.Find(sys.SysName);
				}
				else
				{
					FileLogger.Write(LogCategory.Pos, LogLevel.Error, "Could not find system tree node for instrument " + instr.InstrName + " (" + instr.InstrAddress + ")");
					return;
				}
			}
			if(instrNode != null)
			{
			AddDeviceNodes(instr, instrNode);
			}
		}

		/// <summary>
		/// Makes instrNode's children match instr.InstrDevRefList. IDs without a node get one at
		/// position i, and existing ones are kept. Any child whose ID is no longer listed is
		/// removed at the end. For example, with children A, B, C and list A, C, D: A and C stay, D
		/// is inserted at index 2, and B is removed afterwards.
		/// </summary>
		private void AddDeviceNodes(ILabInstrument instr, CustomUCTreeNode instrNode)
		{
			ctSystems.SuspendLayout();
			List<CustomUCTreeNode> remNodes = new List<CustomUCTreeNode>(instrNode.Nodes.ToArray());
			for (int i = 0; i < instr.InstrDevRefList.Count; i++)
			{
				string id = instr.InstrDevRefList[i];
				string type = DeviceHelper.GetDevType(id);
				string serial = DeviceHelper.GetDevSerial(id);

				CustomUCTreeNode node = instrNode.Find(id);
				if (node == null)
				{
					node = new CustomUCTreeNode();
					node.IsExpandable = false;
					node.Height = 60;
					node.IsSelectable = false;
					node.FullRowSelect = false;
					node.SeperatorColor = Color.LightGray;
					node.SeperatorWidth = 2;
					node.Name = id;
					// A device node takes its parent's Tag, so it holds either the system or the
					// instrument.
					node.Tag = instrNode.Tag;

					instrNode.AddNode(node, i);

					// A display row is built only for the nodes of an expanded parent (whether or not
					// the screen is shown yet); children of collapsed parents get their rows later
					// through ExpandNode when the parent is opened.
					if (!instrNode.Collapsed)
					{
						ILabDevice dev = instr.GetDevice(type, serial);
						if (dev != null)
						{
							RowOverview tmpRow = new RowOverview();
							tmpRow.DataSource = dev;

							RowLcModule tmpModule = new RowLcModule();
							tmpModule.DataSource = dev;
							tmpModule.RowControl = tmpRow;
							// A DeviceMissing placeholder gets no context menu; every other device
							// gets the instrument controller's menu.
							if (!(dev is DeviceMissing))
							{
								tmpModule.ContextMenuStrip = instr.Control.GetContextMenu(dev.Type, dev.Serial);
							}

							node.DisplayControl = tmpModule;
						}
					}
				}
				else
				{
					remNodes.Remove(node);
				}
			}
			foreach (CustomUCTreeNode node in remNodes)
			{
				instrNode.RemoveNode(node.Name);
			}
			ctSystems.ResumeLayout();
		}

		/// <summary>
		/// Adds a placeholder node whose HeaderSpacer opens the Add System dialog through
		/// AddInstrument. It disables Edit and Remove and passes an empty name to
		/// AppController.SelectSystem.
		/// </summary>
		private void AddSpacer()
		{
			btnRemove.Enabled = false;
			btnEdit.Enabled = false;

			CustomUCTreeNode treeNode = new CustomUCTreeNode();

			treeNode.DisplayControl = new HeaderSpacer();
			(treeNode.DisplayControl as HeaderSpacer).AddInstrument += new EventHandler(AddSys_Click);

			treeNode.Name = "spacer";

			ctSystems.AddNode(treeNode);
			treeNode.SelectNode();
			
			AppController.Instance.SelectSystem(string.Empty);

		}

		/// <summary>
		/// Fills the rows of a node just expanded. For each child, the device in instr.InstrDevList
		/// whose GetDevId(type, serial) equals the child's Name gets a RowLcModule wrapping a
		/// RowOverview, built as in AddDeviceNodes. Children with no matching device keep their
		/// current display control, and a null instr does nothing.
		/// </summary>
		private void ExpandNode(ILabInstrument instr, CustomUCTreeNode instrNode)
		{
			if (instr != null)
			{
				// Create device rows
				foreach (CustomUCTreeNode devNode in instrNode.Nodes)
				{
					// Only fill this node if the instrument holds the device
					foreach (ILabDevice dev in instr.InstrDevList)
					{
						if (DeviceHelper.GetDevId(dev.Type, dev.Serial) == devNode.Name)
						{
							RowOverview tmpRow = new RowOverview();
							tmpRow.DataSource = dev;

							RowLcModule tmpModule = new RowLcModule();
							tmpModule.DataSource = dev;
							tmpModule.RowControl = tmpRow;
							if (!(dev is DeviceMissing))
							{
								tmpModule.ContextMenuStrip = instr.Control.GetContextMenu(dev.Type, dev.Serial);
							}
							
							devNode.DisplayControl = tmpModule;
						}
					}
				}
			}
		}

		/// <summary>
		/// Take a system to edit and show the edit screen for it.
		/// </summary>
		private void ShowEditDlg(ILabSystem systemToEdit)
		{
			// After OK in review mode, if the selected system's group differs from the shown tab,
			// CreateTabs adds that group's tab if needed and selects it. mHelpContent covers only
			// the time the dialog is open.
			if (Globals.ReviewMode)
			{
				mHelpContent = HelpContent.EditSystemReview;
				EditReviewDlg ctrlEditSystem = new EditReviewDlg(systemToEdit, tcGroups.TabIDs, string.Empty, false);
				if (ctrlEditSystem.ShowDialog(this) == DialogResult.OK)
				{
					ILabSystem selSys = mApp.Data.GetSelectedSystem();
					if (selSys.SysGroup != tcGroups.SelectedTabID)
					{
						CreateTabs(selSys.SysGroup);
						SelectSystemNode();
					}
				}
				ctrlEditSystem.Dispose();
			}
			else
			{
				mHelpContent = HelpContent.EditSystem;
				using (EditSystem ctrlEditSystem = new EditSystem(systemToEdit, tcGroups.TabIDs))
				{
					ctrlEditSystem.ShowDialog(this);
				}
			}
			mHelpContent = HelpContent.Default;
		}

		/// <summary>
		/// Handlers for events.
		/// </summary>
		private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Additions and removals arrive as "SystemRemoved:<name>" or "SystemAdded:<name>",
			// split on ':'. For example, "SystemRemoved:Sys2" drops only that node, while
			// "SystemAdded:Sys3" rebuilds the whole tree with Sys3 opened.
			if (e.PropertyName.Contains("SystemRemoved"))
			{
				string[] sysName = e.PropertyName.Split(':');
				
				RemoveSystemNode(sysName[1]);
			}
			else if (e.PropertyName.Contains("SystemAdded"))
			{
				string[] sysName = e.PropertyName.Split(':');

				UpdateTree(sysName[1]);				
			}
			switch (e.PropertyName)
			{
				// The system's group tab is selected before SelectSystemNode searches the tree for
				// its node.
				case "SelectedSystem":
					ILabSystem sys = mApp.Data.GetSelectedSystem();
					if (sys != null && sys.SysGroup != tcGroups.SelectedTabID)
					{
						tcGroups.SelectedTabID = sys.SysGroup;
					}
					SelectSystemNode();
					break;
			}
		}

		/// <summary>
		/// A status change re-evaluates the Edit and Remove buttons and the tab counts. A group
		/// change may also need a new tab for the target group.
		/// </summary>
		private void Sys_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ILabSystem sys = sender as ILabSystem;
			switch (e.PropertyName)
			{
				case "SysStatus":
					SelectSystemNode();
					UpdateConnectionCount();
					break;
				case "SysGroup":
					CreateTabs(sys.SysGroup);
					SelectSystemNode();
					UpdateConnectionCount();
					break;
				case "InstrumentAdded":
					// Rebuild the tree so the system returns to its initial layout,
					// i.e. 1 instr = no children, or >1 instr = instr as children.
					RemoveSystemNode(sys.SysName);
					UpdateTree(string.Empty);
					break;
				case "InstrumentRemoved":
					// Rebuild the tree so the system returns to its initial layout,
					// i.e. 1 instr = no children, or >1 instr = instr as children.
					RemoveSystemNode(sys.SysName);
					UpdateTree(string.Empty); // re-init
					break;
			}
		}

		/// <summary>
		/// Both events resync all of the instrument's device nodes, since AddDeviceNodes adds new
		/// ones and removes stale ones.
		/// </summary>
		private void Instr_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ILabInstrument instr = sender as ILabInstrument;
			switch (e.PropertyName)
			{
				case "DeviceAdded":
					AddDeviceNodes(instr);
					break;
				case "DeviceRemoved":
					AddDeviceNodes(instr);
					break;
			}
		}

		/// <summary>
		/// Runs after a system or instrument node opens or closes. On close, a system node closes
		/// its children, while other nodes dispose their children's row controls. On open, rows are
		/// built through ExpandNode: directly under a single-instrument system, or under each child
		/// instrument listed in ExpandedInstr. The new state is then saved in AppController, per
		/// group for systems and by name for instruments.
		/// </summary>
		private void Node_CheckedChanged(object sender, EventArgs e)
		{
			CustomUCTreeNode node = sender as CustomUCTreeNode;
			// Find the sys tag if this is the sys node or the instrument tag if it is the inst node
			ILabSystem sys = null;
			ILabInstrument instr = null;
			if (node.Tag is ILabSystem)
			{
				sys = node.Tag as ILabSystem;
			}
			else if (node.Tag is ILabInstrument)
			{
				instr = node.Tag as ILabInstrument;
			}

			if (node.Collapsed)
			{
				foreach (CustomUCTreeNode child in node.Nodes)
				{
					if (sys == null)
					{
						if (child.DisplayControl != null)
						{
							child.DisplayControl.Dispose();
						}
					}
					else
					{
						child.CollapseNode(false);
					}
				}
			}
			else
			{
				ControlHelper.ResumeDrawing(ctSystems, true);
				ControlHelper.SuspendDrawing(ctSystems);

				if (sys != null)
				{
					if (sys.SysInstruments.Count == 1)
					{
						instr = sys.SysInstruments[0];
					}
					else
					{					
						foreach (CustomUCTreeNode child in node.Nodes)
						{
							if (sys.ExpandedInstr.Contains((child.Tag as ILabInstrument).InstrName))
							{
								child.ExpandNode(false);
								ExpandNode(child.Tag as ILabInstrument, child);
							}
						}
					}
				}

				if (instr != null)
					ExpandNode(instr, node);

				ControlHelper.ResumeDrawing(ctSystems, true);
			}

			if (sys != null)
			{
				if (node.Collapsed)
				{
					AppController.Instance.RemoveSystemExpanded(tcGroups.SelectedTabID, node.Name);
				}
				else
				{
					// Collapse all expanded sibling systems
					string collapsedSys = AppController.Instance.SetSystemExpanded(tcGroups.SelectedTabID, node.Name);
					CustomUCTreeNode winSys = ctSystems.Find(collapsedSys, 0);
					if(winSys != null)
					{
						// Only the node named by SetSystemExpanded is closed here, and only if it
						// is in the tree.
						winSys.CollapseNode(false); // temporarily ignore animation for colapse
					}
				}
			}
			else
			{
				AppController.Instance.InstrumentExpandedState(instr.InstrName, !node.Collapsed);
			}
		}

		private void ctSystems_NodeClicked(object sender, EventArgs e)
		{
			// The tree also reports a selection change when its nodes are cleared on a refill.
			if (ctSystems.SelectedNode == null)
				return;
			AppController control = AppController.Instance;
			string id = ctSystems.SelectedNode.Name;
			control.SelectSystem(id);
		}

		/// <summary>
		/// Only header nodes, meaning systems and instruments, toggle on double-click; device rows
		/// and the spacer are ignored.
		/// </summary>
		private void ctSystems_NodeDoubleClicked(object sender, EventArgs e)
		{
			
			CustomUCTreeNode node = sender as CustomUCTreeNode;
			if (node.DisplayControl is HeaderOverview)
			{
				if (node.Collapsed)
					node.ExpandNode(false);
				else
					node.CollapseNode(false);

				Node_CheckedChanged(sender, e);
			}
		}

		/// <summary>
		/// Also runs from the spacer's AddInstrument event. The current tab is passed as the preset
		/// group. After OK in review mode, the view moves to the selected system's group if it
		/// differs.
		/// </summary>
		private void AddSys_Click(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Add System");
			if (Globals.ReviewMode)
			{
				mHelpContent = HelpContent.AddSystemReview;	
				EditReviewDlg addReviewSys = new EditReviewDlg(null, tcGroups.TabIDs, tcGroups.SelectedTabID, false);
				if (addReviewSys.ShowDialog(this) == DialogResult.OK)
				{
					ILabSystem selSys = mApp.Data.GetSelectedSystem();
					if (selSys.SysGroup != tcGroups.SelectedTabID)
					{
						CreateTabs(selSys.SysGroup);
						SelectSystemNode();
					}
				}				
				addReviewSys.Dispose();
			}
			else
			{
				mHelpContent = HelpContent.AddSystem;	
				AddSystem addSys = new AddSystem(tcGroups.SelectedTabID);
				addSys.ShowDialog(this);
				addSys.Dispose();
				
			}
			mHelpContent = HelpContent.Default;
		}
		
		/// <summary>
		/// The button is disabled at once so a second click cannot ask again. The node itself goes
		/// when Data_PropertyChanged receives SystemRemoved.
		/// </summary>
		private void RemoveSys_Clicked(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Remove System");
			btnRemove.Enabled = false;
			AppController control = AppController.Instance;

			control.RemoveSystem(ctSystems.SelectedNode.Name);
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Edit System");
			ShowEditDlg(mApp.Data.GetSelectedSystem());
		}

		private void ContextEdit_Click(object sender, EventArgs e)
		{
			HeaderOverview hdrOverview = sender as HeaderOverview;
			if (hdrOverview.DataSource == null)
			{//if we don't have a data source, we're in system view
				ShowEditDlg(hdrOverview.Tag as ILabSystem);
			}
			else
			{ //we have an instrument selected, use the data source
				ShowEditDlg(hdrOverview.DataSource);
			}
		}

		/// <summary>
		/// Sends the chosen connection type name to InstrController and counts the use under
		/// "FastConnect". The button is shown only with at least one entry, which UpdateScreen
		/// selects.
		/// </summary>
		private void btnRs232_Click(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Fast Connect");
			string connType = cbFastConnectType.Items[cbFastConnectType.SelectedIndex].ToString();
			InstrController.Instance.DoFastConnect(connType);
			StatsController.Instance.IncrementCounter("FastConnect");
		}

		/// <summary>
		/// After a successful import, the view moves to the selected system's group when it differs
		/// from the shown tab; a null selection is skipped.
		/// </summary>
		private void btnImportSystem_Click(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Import System");
			mHelpContent = HelpContent.ImportSys;
			AddReviewDlg addReviewSys = new AddReviewDlg(mApp.Data, FileExplorer.SelectMode.System, tcGroups.SelectedTabID);
			if (addReviewSys.ShowDialog(this) == DialogResult.OK)
			{
				ILabSystem selSys = mApp.Data.GetSelectedSystem();
				if (selSys != null && selSys.SysGroup != tcGroups.SelectedTabID)
				{
					CreateTabs(selSys.SysGroup);
					SelectSystemNode();
				}
			}
			mHelpContent = HelpContent.Default;
		}

		/// <summary>
		/// Works like the system import but picks a whole group; the same group switch follows OK.
		/// </summary>
		private void btnImportGroup_Click(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Import Group");
			mHelpContent = HelpContent.ImportGroup;
			AddReviewDlg addReviewSys = new AddReviewDlg(mApp.Data, FileExplorer.SelectMode.Group, tcGroups.SelectedTabID);
			if (addReviewSys.ShowDialog(this) == DialogResult.OK)
			{
				ILabSystem selSys = mApp.Data.GetSelectedSystem();
				if (selSys != null && selSys.SysGroup != tcGroups.SelectedTabID)
				{
					CreateTabs(selSys.SysGroup);
					SelectSystemNode();
				}
			}
			mHelpContent = HelpContent.Default;
		}

		/// <summary>
		/// Stores the newly shown group in AppController and rebuilds the tree for it.
		/// </summary>
		void tcGroups_TabSelectionChanged(object sender, EventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Select Group: " + tcGroups.SelectedTabID);
			AppController.Instance.SelectGroup(tcGroups.SelectedTabID);
			UpdateTree(string.Empty);
		}

		/// <summary>
		/// Deleting a tab is vetoed through e.Canceled, with a message, if the group still has
		/// systems or is the last tab. Otherwise the group is deleted in AppController. For
		/// example, with two tabs and the target group empty, it is deleted; with one tab, it is
		/// kept.
		/// </summary>
		void tcGroups_TabDeleted(object sender, CustomTabControl.TabEvnetArgs e)
		{
			if (mApp.Data.GetSystemsInGroup(e.Name).Count > 0)
			{
				String caption = Agilent.InstrDiag.Resources.Strings.popupSystemAlert;
				String message = Agilent.InstrDiag.Resources.Strings.popupDeleteGroup;
				MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK);
				e.Canceled = true;
			}
			else if (tcGroups.TabIDs.Count <= 1)
			{
				String caption = Agilent.InstrDiag.Resources.Strings.popupSystemAlert;
				String message = Agilent.InstrDiag.Resources.Strings.popupDeleteLastGroup;
				MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK);
				e.Canceled = true;
			}
			else
			{
				FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Delete Group: " + e.Name);
				AppController.Instance.DeleteGroup(e.Name);
			}
		}

		/// <summary>
		/// A tab added by the user becomes a new group in AppController under the tab's name.
		/// </summary>
		void tcGroups_TabAdded(object sender, CustomTabControl.TabEvnetArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Add Group: " + e.Name);
			AppController.Instance.AddGroup(e.Name);
		}

		/// <summary>
		/// Renaming a tab renames the group in AppController from the old name to the new one.
		/// </summary>
		void tcGroups_TabTextChanged(object sender, CustomTabControl.TabTextChangedEventArgs e)
		{
			FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Rename Group: " + e.OldName + " -> " + e.NewName);
			AppController.Instance.RenameSystemGroup(e.OldName, e.NewName);
		}
	}
}
