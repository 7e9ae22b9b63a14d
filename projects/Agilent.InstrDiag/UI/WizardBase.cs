/*
 * Runs a wizard on one TabControl that shows one page at a time. TransferTabPages moves the pages
 * placed on the control into an ordered list with a visibility flag for each page, then takes them
 * off the control. Navigation rebuilds the visible list on each call, removes the selected tab and
 * adds the page at the new index, then refreshes Previous, Next and Finish through
 * SetButtonStates. Visibility set before the transfer is held in a buffer and applied at its end.
 * Subclasses react through the protected Cancel, Finish and IndexChanged events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    public class WizardBase : UserControl
    {
        /// <summary>
        /// A page whose IsReady flag decides whether Next or Finish is enabled while it is shown;
        /// other pages leave that button always enabled.
        /// </summary>
        public class WizardTabPage : TabPage
        {
            public bool IsReady { get; set; }

            public WizardTabPage() : base()
            {
                IsReady = true;
            }

            public WizardTabPage(string text) : base(text)
            {
                IsReady = true;
            }
        }

        private List<TabPage> tabPages;
        private List<TabPage> currentTabPage;
        /// <summary>
        /// GetVisibleTabPages enumerates these keys, so the wizard order comes from this
        /// dictionary; false hides a page from navigation without dropping it.
        /// </summary>
        private Dictionary<TabPage, bool> tabPageVisibility;
        /// <summary>
        /// Holds visibility set for pages not yet transferred; TransferTabPages replays and empties
        /// it.
        /// </summary>
        private Dictionary<TabPage, bool> bufferedTabPageVisibility;
        /// <summary>
        /// Position in the visible list, not in tabControl; -1 means no page has been shown yet.
        /// </summary>
        private int index;
        private int previousIndex;

        public int Index
        {
            get
            {
                return index;
            }
        }

        public int PreviousIndex
        {
            get
            {
                return previousIndex;
            }
        }
        public bool NextButtonEnabled
        {
            get
            {
                return nextButton.Enabled;
            }

            set
            {
                nextButton.Enabled = value;
            }
        }

        protected event EventHandler CancelButtonClicked;
        protected event EventHandler FinishButtonClicked;
        protected event EventHandler IndexChanged;

        public WizardBase()
        {
            InitializeComponent();

            NextButtonEnabled = true;
            tabPages = new List<TabPage>();
            tabPageVisibility = new Dictionary<TabPage, bool>();
            bufferedTabPageVisibility = new Dictionary<TabPage, bool>();

            // With index -1, the first Next call moves to visible page 0.
            index = -1;

            previousButton.Text = Resources.Strings.WizardPreviousButtonText;

            // The bool results of the navigation methods are discarded for button clicks.
            nextButton.Click += (a, b) => this.NextTabPageButtonClicked();
            previousButton.Click += (a, b) => this.PreviousTabPageButtonClicked();
            cancelButton.Click += (sender, e) => CancelButtonClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Clearing both collections resets every transferred page to visible, so visibility set
        /// earlier on an already-known page is lost; only buffered values survive.
        /// </summary>
        protected void TransferTabPages(bool doKeepCurrentSelection)
        {
            tabPages.Clear();
            tabPageVisibility.Clear();
            TabPage currentTabPage = doKeepCurrentSelection ? tabControl.SelectedTab : null;

            // Pages are copied first and removed in a separate loop because removing them inside
            // this loop would change the collection being enumerated.
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                tabPages.Add(tabPage);
                tabPageVisibility.Add(tabPage, true);
            }

            foreach (TabPage tabPage in tabPages)
            {
                // With doKeepCurrentSelection, the selected tab stays on the control so it remains
                // displayed.
                if (!doKeepCurrentSelection || tabPage != currentTabPage)
                {
                    tabControl.TabPages.Remove(tabPage);
                }
            }

            // ToArray takes a snapshot because the loop removes keys. A buffered page that was not
            // on the control is written back to the buffer and then removed, so its setting is
            // dropped.
            foreach (TabPage tabPage in bufferedTabPageVisibility.Keys.ToArray())
            {
                SetTabPageVisbility(tabPage, bufferedTabPageVisibility[tabPage]);
                bufferedTabPageVisibility.Remove(tabPage);
            }
        }

        protected void SetTabPageVisbility(TabPage tabPage, bool visible)
        {
            // Unknown pages are buffered and return without a button refresh.
            if (!tabPageVisibility.ContainsKey(tabPage))
            {
                if (!bufferedTabPageVisibility.ContainsKey(tabPage))
                {
                    bufferedTabPageVisibility.Add(tabPage, visible);
                }
                else
                {
                    bufferedTabPageVisibility[tabPage] = visible;
                }

                return;
            }

            tabPageVisibility[tabPage] = visible;
            // Refreshed because the visible count decides whether the current page shows Finish.
            SetButtonStates();
        }

        protected List<TabPage> GetVisibleTabPages()
        {
            List<TabPage> visibleTabPages = new List<TabPage>();

            // Rebuilt on every call, so callers see visibility changes immediately.
            foreach (TabPage tabPage in tabPageVisibility.Keys)
            {
                if (tabPageVisibility[tabPage])
                {
                    visibleTabPages.Add(tabPage);
                }
            }

            return visibleTabPages;
        }

        /// <summary>
        /// Skips the current TabPage by moving one index value in the appropriate "previous/next" direction.
        /// </summary>
        /// <returns>True if the current page was skipped; false if there are no further pages in the selected direction.</returns>
        protected bool SkipCurrentPage()
        {
            // If moving forward in the visible TabPages, skip the page; else go to the previous page.
            if (previousIndex < index && index < GetVisibleTabPages().Count - 1)
            {
                // Example: 4 visible pages, previousIndex 1, index 2, and 2 < 3 so the page is
                // skipped forward; on the last page (index 3), or when the last move went back, it
                // goes to the previous page instead.
                return this.NextTabPageButtonClicked();
            }
            else
            {
                return this.PreviousTabPageButtonClicked();
            }
        }

        protected void SetButtonStates()
        {
            // Only index 0 disables Previous; -1 leaves it enabled.
            previousButton.Enabled = index == 0 ? false : true;
            // Example: 3 visible pages at index 2 shows Finish text.
            nextButton.Text = index == GetVisibleTabPages().Count - 1 ? Resources.Strings.WizardFinishButtonText : Resources.Strings.WizardNextButtonText;

            // Set the Next (or Finish) button enabled/disabled depending on the readiness of the current TabPage (if it's a WizardTabPage)
            WizardTabPage wizardTabPage = tabControl.SelectedTab as WizardTabPage;
            if (wizardTabPage != null)
            {
                nextButton.Enabled = wizardTabPage.IsReady;
            }
            else
            {
                nextButton.Enabled = true;
            }
        }

        protected void SelectFirstPage()
        {
            List<TabPage> visibleTabPages = GetVisibleTabPages();

            // With no visible pages, nothing changes.
            if (visibleTabPages.Count > 0)
            {
                // Make sure the page to be displayed is the top page in the TabControl (in case
                // the last TabPage shown was further in the index).
                if (tabControl.SelectedTab != null)
                {
                    // Keeps the one-shown-page rule.
                    tabControl.TabPages.Remove(tabControl.SelectedTab);
                }

                // Once the selected tab is removed, the added page is the only one, so it is the
                // one displayed.
                tabControl.TabPages.Add(visibleTabPages[0]);
                // IndexChanged is not raised here.
                previousIndex = index;
                index = 0;
                SetButtonStates();
            }
        }

        /// <summary>
        /// Moves to the next visible TabPage in the TabControl.
        /// </summary>
        /// <returns>True if a next visible TabPage exists; false if not.</returns>
        protected bool NextTabPageButtonClicked()
        {
            if (GetVisibleTabPages().Count == 0)
            {
                return false;
            }

            EventHandler indexChanged;

            // On the last page, Next acts as Finish: the index stays and the method returns false.
            if (index == GetVisibleTabPages().Count - 1)
            {
                indexChanged = FinishButtonClicked;
                indexChanged?.Invoke(nextButton, new EventArgs());
                return false;
            }

            // previousIndex is recorded so SkipCurrentPage can tell the direction of travel.
            previousIndex = index;
            index++;

            if (tabControl.SelectedTab != null)
            {
                tabControl.TabPages.Remove(tabControl.SelectedTab);
            }

            // The visible list is rebuilt here, so a page hidden since the last move shifts which
            // page lands at this index.
            tabControl.TabPages.Add(GetVisibleTabPages()[index]);
            SetButtonStates();
            indexChanged = IndexChanged;
            indexChanged?.Invoke(this, new EventArgs());

            return true;
        }

        protected bool PreviousTabPageButtonClicked()
        {
            // Also returns false at index -1, before any page is shown.
            if (GetVisibleTabPages().Count == 0 || index <= 0)
            {
                return false;
            }

            previousIndex = index;
            index--;

            if (tabControl.SelectedTab != null)
            {
                tabControl.TabPages.Remove(tabControl.SelectedTab);
            }

            tabControl.TabPages.Add(GetVisibleTabPages()[index]);
            SetButtonStates();
            EventHandler indexChanged = IndexChanged;
            indexChanged?.Invoke(this, new EventArgs());

            return true;
        }

        protected int IndexOf(TabPage tabPage)
        {
            // Returns -1 for a hidden or unknown page.
            return GetVisibleTabPages().IndexOf(tabPage);
        }

        protected TabPage GetTabPage(int index)
        {
            // Out-of-range indices return null rather than throwing.
            if (index < 0 || index > GetVisibleTabPages().Count - 1)
            {
                return null;
            }

            return GetVisibleTabPages()[index];
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected System.Windows.Forms.TabControl tabControl;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.Button previousButton;
        protected internal System.Windows.Forms.Button nextButton;
        protected internal System.Windows.Forms.Button cancelButton;

        /// <summary>
        /// Text and layout come from the control's resources. cancelButton carries
        /// DialogResult.Cancel, so clicking it also closes a hosting modal form, besides raising
        /// CancelButtonClicked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardBase));
            this.panel1 = new System.Windows.Forms.Panel();
            this.previousButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.previousButton);
            this.panel1.Controls.Add(this.nextButton);
            this.panel1.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // previousButton
            // 
            resources.ApplyResources(this.previousButton, "previousButton");
            this.previousButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.previousButton.Name = "previousButton";
            this.previousButton.UseVisualStyleBackColor = true;
            // 
            // nextButton
            // 
            resources.ApplyResources(this.nextButton, "nextButton");
            this.nextButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.nextButton.Name = "nextButton";
            this.nextButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // WizardBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panel1);
            this.Name = "WizardBase";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
