/*
 * Manages a set of external UI controls through one "External UI" menu and a window that is opened
 * lazily. AddExternalUI builds a menu item and an LdtUIAction for each control and records the
 * pair in _ActionControlList. The action ID also serves as the menu item name and, once the
 * control is activated, as the control ID and tab Tag, so clicks, removal and window events use it
 * to find their entry again. A menu click opens the window if needed and toggles the control
 * between activated on a tab and released; closing the window releases every control and unchecks
 * the menu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// This class hosts an external UI window
    /// </summary>
    public class ExternalUIWindowHost : IDisposable
    {
        #region Private and Protected Elements
        /// <summary>
        /// Action and control pairs; while the list is empty, AddExternalUI builds a new menu strip
        /// and parent item.
        /// </summary>
        private List<ActionControl> _ActionControlList = null;

        /// <summary>
        /// Created on the first menu click and reset to null when it closes, so the next click
        /// creates a new one.
        /// </summary>
        private ExternalUIWindow window = null;
        private Form _ParentForm = null;
        private ToolStripMenuItem _ParentMenuItem = null;
        private MenuStrip _MenuStrip;
        #endregion

        #region Constructors

        public ExternalUIWindowHost()
        {
            _ActionControlList = new List<ActionControl>();
        }

        public ExternalUIWindowHost(Form form)
        {
            _ParentForm = form;
            _ActionControlList = new List<ActionControl>();
        }

        #endregion

        #region External UI handling

        /// <summary>
        /// Wraps a single control in a list and hands it to the list overload.
        /// </summary>
        public MenuStrip AddExternalUI(ExternalUIBase externalUI) 
        {
            List<ExternalUIBase> UIControlList = new List<ExternalUIBase>();
            UIControlList.Add(externalUI);
            return AddExternalUI(UIControlList);
        }

        // delegate to invoke
        public delegate MenuStrip AddExternalUICall(List<ExternalUIBase> externalUIs);

        /// <summary>
        /// Adds a menu item and action for each non-null control and returns the host's menu strip,
        /// building the strip first when no controls are registered.
        /// </summary>
        public MenuStrip AddExternalUI(List<ExternalUIBase> externalUIs)
        {
            if (this._ActionControlList.Count == 0)
            {
                _MenuStrip = new MenuStrip();
                // create the parent menu for this UIControl
                _ParentMenuItem = new ToolStripMenuItem("&External UI");
                // insert the parent menu into the menu strip
                _MenuStrip.Items.Add(_ParentMenuItem);
            }

            // If the menu strip belongs to another thread, the whole call is re-run on that thread
            // through Invoke and its result is returned.
            if (_ParentMenuItem.Owner.InvokeRequired)
            {
                return (MenuStrip)_ParentMenuItem.Owner.Invoke(new AddExternalUICall(AddExternalUI), new object[] { externalUIs });
            }

            ToolStripMenuItem menuItem = null;
            foreach (ExternalUIBase externalUI in externalUIs)
            {
                if (externalUI != null && _ParentMenuItem != null)
                {
                    // Insert the dockable UI element into the window menu
                    LdtUIAction action = new LdtUIAction(_ParentMenuItem.Name, externalUI.Title, externalUI.ToolTipText,
                        true, externalUI.UIImage, PerformActionHandler);
                    externalUI.Text = externalUI.ToolTipText;


                    // Create a new menu item
                    menuItem = new ToolStripMenuItem(externalUI.Title, externalUI.UIImage, PerformActionHandler);
                    menuItem.ToolTipText = externalUI.ToolTipText;
                    // The action ID as item name is the key that the click handler,
                    // RemoveExternalUI and OnFormClosed use to find this entry.
                    menuItem.Name = action.ID;

                    // add the menu item for this UI element to the parent menu
                    _ParentMenuItem.DropDownItems.Add(menuItem);

                    // remember the action together with its UI element
                    _ActionControlList.Add(new ActionControl(action, externalUI));

                    action.Enabled = true; // always start with enabled = true
                }
            }

            return _MenuStrip;
        }

        // delegate to invoke
        public delegate MenuStrip RemoveExternalUICall(ExternalUIBase externalUI);
        /// <summary>
        /// Needs an earlier AddExternalUI, since _ParentMenuItem is used before any check. Removes
        /// the control's menu item, releases it if active, takes its tab out of an open window and
        /// drops its entry; a control that is not registered changes nothing.
        /// </summary>
        public MenuStrip RemoveExternalUI(ExternalUIBase externalUI) 
        {
            if (_ParentMenuItem.Owner.InvokeRequired)
            {
                return (MenuStrip)_ParentMenuItem.Owner.Invoke(new RemoveExternalUICall(RemoveExternalUI), new object[] { externalUI });
            }

            // remove element from control/menu list
            ActionControl acm = _ActionControlList.Find(temp => temp.EmbeddedControl == externalUI);
            if (acm != null)
            {
                // remove the menu items
                LdtUIAction action = acm.Action;
                // Only the first item carrying the action's ID is removed.
                for (int j = 0; j < _ParentMenuItem.DropDownItems.Count; j++)
                {
                    if (_ParentMenuItem.DropDownItems[j].Name.Equals(action.ID))
                    {
                        _ParentMenuItem.DropDownItems.RemoveAt(j);
                        break;
                    }
                }

                if (acm.EmbeddedControl.Active)
                {
                    acm.EmbeddedControl.Release();
                }

                // remove from the external UI window
                if (window != null) // see if window is already opened
                {
                    window.RemoveControl(acm.EmbeddedControl);
                }

                // remove the action-control entry
                _ActionControlList.Remove(acm);
            }

            return _MenuStrip;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closing the window raises FormClosed, whose handler releases every control; with no
        /// window open, nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (this.window != null)
            {
                this.window.Close();
            }
        }

        #endregion

        #region Host Window Creation Methods

        /// <summary>
        /// Open external UI window
        /// </summary>
        private void OpenExternalUIWindow()
        {
            // shall be shown non-modal so we can interact with whole application
            if (window == null)
            {
                window = new ExternalUIWindow();
                // With a parent form the window is owned by it; either way it is shown
                // non-modally.
                if (_ParentForm != null)
                    window.Show(_ParentForm);
                else
                    window.Show();

                // Handlers are attached once per window, since a window is only created when the
                // field is null.
                window.FormClosed += window_FormClosed;
                window.ItemClosed += window_ItemClosed;
            }

            foreach (ActionControl actionItem in _ActionControlList)
            {
                actionItem.Action.Enabled = true;
            }
        }
        #endregion

        #region Window Events
        private void window_ItemClosed(object sender, ItemClosedEventArgs e)
        {
            // The entry is found by action ID, matched against the item name the event carries.
            ActionControl closedItem = _ActionControlList.Find(temp => temp.Action.ID == e.ItemName);
            if (closedItem != null)
            {
                closedItem.Action.Checked = false;
                closedItem.EmbeddedControl.Release();
            }
        }

        private void window_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnFormClosed();
        }
        #endregion

        #region Event Handler Implementations
        /// <summary>
        /// Clears the field so the next menu click creates a new window, then unchecks every action
        /// and menu item and releases every control, active or not.
        /// </summary>
        private void OnFormClosed()
        {
            window.RemoveExternalUIWindow();
            // Removing the child controls before the form is disposed keeps the tab control, and
            // the external controls on its pages, out of the form's disposal.
            window.Controls.Clear();
            window = null;

            foreach(ActionControl actionControl in _ActionControlList)
            {
                actionControl.Action.Checked = false;
                // The menu item is looked up by its name, the action ID; the string indexer
                // returns null when nothing matches.
                ToolStripMenuItem item = _ParentMenuItem.DropDownItems[actionControl.Action.ID] as ToolStripMenuItem;
                if (item != null)
                {
                    item.Checked = false;
                }
                actionControl.EmbeddedControl.Release();
            }
        }
        #endregion

        #region Menu Item Handlers
        /// <summary>
        /// An inactive control is activated and, only if Activate returns true, its item and action
        /// are checked and it is added as a tab; an active control is released, its tab is removed
        /// and its item is unchecked.
        /// </summary>
        private void PerformActionHandler(Object sender, EventArgs args)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            // get the associated action and control
            ActionControl actionSet = _ActionControlList.Find(temp => temp.Action.ID == menuItem.Name);
            
            if (actionSet != null)
            {
                if (window == null)
                {
                    OpenExternalUIWindow();
                }

                if (!actionSet.EmbeddedControl.Active)
                {
                    // call the activate method
                    if (actionSet.EmbeddedControl.Activate())
                    {
                        menuItem.Checked = true;
                        actionSet.Action.Checked = true;
                        // The action ID becomes the control ID, so the tab Tag matches it in
                        // RemoveControl.
                        actionSet.EmbeddedControl.ID = actionSet.Action.ID;
                        window.AddControl(actionSet.EmbeddedControl);
                    }
                }
                else
                {
                    // deactivate the control
                    actionSet.Action.Checked = false;
                    actionSet.EmbeddedControl.Release();
                    
                    // remove the user control from the window (if window is visible)
                    if (window != null)
                    {
                        window.RemoveControl(actionSet.EmbeddedControl);
                    }

                    menuItem.Checked = false;
                }
            }

        }
        #endregion

        /// <summary>
        /// Offers a newly added item to every registered control. A LabDevice matches a control
        /// when its DataSourcesNeeded contains the instrument identifier, address, driver type or
        /// connect type, and then the device's Instrument is passed; exceptions are swallowed per
        /// control, so the rest still get the item. Any other item is matched by its name and
        /// passed unchanged.
        /// </summary>
        public void ItemAddedHandler(Object sender, ItemEventArgs e)
        {
            foreach (ActionControl ac in _ActionControlList)
            {
                ExternalUIBase externalUI = ac.EmbeddedControl;
                if (e.Item is Agilent.LabDeviceToolkit.IO.LabDevice)
                {
                    try
                    {
                        Agilent.LabDeviceToolkit.IO.LabDevice item = e.Item as Agilent.LabDeviceToolkit.IO.LabDevice;
                        if (externalUI.DataSourcesNeeded.Contains(item.Instrument.Identifier) ||
                            externalUI.DataSourcesNeeded.Contains(item.Connect.Address) ||
                            externalUI.DataSourcesNeeded.Contains(item.LabDeviceDriverType) ||
                            externalUI.DataSourcesNeeded.Contains(item.LabDeviceConnectType))
                        {
                            externalUI.SetDataSource(e.ItemName, item.Instrument);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    if (externalUI.DataSourcesNeeded.Contains(e.ItemName))
                    {
                        externalUI.SetDataSource(e.ItemName, e.Item);
                    }
                }
            }
        }

    }
}
