/*
 * Form that shows each added external UI control on its own tab page of a TabControl, which fills
 * the window and is created right after the designer strips. Each page is keyed by its control's
 * ID through TabPage.Tag, and RemoveControl uses that key to find the page to take down.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    public partial class ExternalUIWindow : Form
    {
        #region Private Fields
        /// <summary>
        /// Holds the TabControl created in the constructor; the type checks below guard the casts.
        /// </summary>
        private object _DockContainer;
        #endregion

        #region Constructor
        public ExternalUIWindow()
        {
            InitializeComponent();
            DebugWindowCtorTabControl();
        }

        private void DebugWindowCtorTabControl()
        {
            _DockContainer = new TabControl();
            (_DockContainer as TabControl).Dock = DockStyle.Fill;
            (_DockContainer as TabControl).BringToFront();
            this.Controls.Add((_DockContainer as TabControl));
        }

        #endregion

        #region New Public Interface
        public void AddControl(ExternalUIBase c)
        {
            AddControlToTabControl(c);
        }

        private void AddControlToTabControl(ExternalUIBase c)
        {
            if (_DockContainer is TabControl)
            {
                Control control = c;
                TabPage newTabPage = new TabPage(c.Title);
                newTabPage.Controls.Add(control);
                // This Tag is the only key RemoveControl matches on, so the control's ID must be
                // set before adding and stay unchanged while the page exists.
                newTabPage.Tag = c.ID;
                (_DockContainer as TabControl).TabPages.Add(newTabPage);
            }
        }

        public void RemoveControl(ExternalUIBase c)
        {
            RemoveControlFromTabControl(c);
        }

        private void RemoveControlFromTabControl(ExternalUIBase c)
        {
            if (_DockContainer is TabControl)
            {
                TabPage pageToRemove = null;

                foreach (TabPage tempPage in (_DockContainer as TabControl).TabPages)
                {
                    // The first page whose Tag equals the ID is taken; if none matches, nothing is
                    // removed.
                    if (tempPage.Tag as string == c.ID)
                    {
                        pageToRemove = tempPage;
                        // Detaching the control first keeps the page's Dispose, which disposes
                        // child controls, from disposing the control, so it can be added again
                        // later.
                        pageToRemove.Controls.Clear();
                        break;
                    }
                }

                if (pageToRemove != null)
                {
                    (_DockContainer as TabControl).TabPages.Remove(pageToRemove);
                    pageToRemove.Dispose();
                }
            }
        }

        #endregion

        #region Public Events

        public event EventHandler<ItemClosedEventArgs> ItemClosed;

        #endregion

        #region Public Methods

        public void RemoveExternalUIWindow()
        {

        }

        #endregion
    }
}
