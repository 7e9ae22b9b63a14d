/*
 * Shows the log and result entries of lab systems in a grid and lets the user filter them by
 * system group, system, device class, device, log type and time range. The filter lists feed each
 * other: UpdateScreen fills the group combo and calls SetupInstrFilter, and selecting a system
 * runs CacheLogs, SetupDevFilter, SetupSourceFilter and finally UpdateResultList. UpdateResultList
 * filters the shared mLogCache into a new dictionary for the LogGridView. Change handlers are
 * detached while a list is refilled and attached again afterwards, so filling a list by code does
 * not start the next step early. Buttons open the selected result for review or printing, export
 * the shown data, add a log entry, or load an external result file or zip export that replaces the
 * data source.
 */
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.UIShared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Data;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.Reporting;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.Common;
using Ionic.Zip;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    /// <summary>
    /// A screen hosted by the main form. Initialize must run before UpdateScreen or any filter
    /// handler, because those read mDataSource.
    /// </summary>
    public class UcLogsResults : AppScreenBase
    {
        /// <summary>
        /// Set by logView_LogSelected. The Review and Print buttons read its FilePath and are only
        /// enabled after a selection whose path is not empty.
        /// </summary>
        private ILogResult mSelectedLog;

        private LogGridView mLogView;
        /// <summary>
        /// Set to App.Data in Initialize and swapped for the loaded ApplicationData in
        /// btnLoad_Click, so every later filter step reads the external data.
        /// </summary>
        private IObserveData mDataSource;
        /// <summary>
        /// Holds one Instr_PropertyChanged subscription per instrument of the shown system. It is
        /// cleared at the start of each CacheLogs and in Dispose.
        /// </summary>
        private DataBinder mDataBinder = new DataBinder();
        /// <summary>
        /// Maps a system name, or the not-in-system resource text, to all results of that entry's
        /// devices. CacheLogs and SetupSourceFilter fill it, UpdateResultList reads it, and each of
        /// them holds its lock while doing so.
        /// </summary>
        private Dictionary<string, List<ILogResult>> mLogCache = new Dictionary<string, List<ILogResult>>();
        /// <summary>
        /// Toggles between 0 and 1 in btnView_Click. UpdateResultList passes mViewIndex == 0 to the
        /// grid, and the start value of 1 means that flag is false at first.
        /// </summary>
        private int mViewIndex = 1;
        /// <summary>
        /// Last group index handled, so reselecting the same group does not rebuild the filters.
        /// </summary>
        private int lastSystemGroupIndex = 0;
        /// <summary>
        /// Set once a zip export is loaded. It keeps the Add Log button disabled from then on.
        /// </summary>
        private bool reviewExternalData = false;
        /// <summary>
        /// Extraction target for loaded zip exports. btnReview_Click looks for result files in its
        /// LrsFiles subfolder, and Dispose deletes it.
        /// </summary>
        private string tempDirectory;
        private ToolTip tipViewData;

        public UcLogsResults()
        {
            InitializeComponent();
            Headline = Strings.HeadlineLogsResults;
            mHelpName = "LabAdvisorUI";
            mHelpID = "UI_LogsResults_Descr.html";

            // Adding log entries is not offered in review mode.
            btnAddLog.Visible = !AppSet.Settings.ReviewMode;

            // Both buttons stay off until a log with a file path is selected.
            btnPrint.Enabled = false;
            btnReview.Enabled = false;

            // init time filter list
            lbTime.DataSource = System.Enum.GetValues(typeof(DateFilter));
            // Gives the list a defined selection before the saved filter below overrides it.
            lbTime.SelectedIndex = 0;

            // init source filter panel
            panelFilter.ExpandedHeight = panelFilter.Height;
            // ExpandedHeight is taken from the designer height first, so expanding a panel
            // restored as collapsed returns to that height.
            panelFilter.Collapsed = AppSet.Settings.GetCurrentContact().FilterExpLog;
            panelFilter.ChangedState += new System.EventHandler(FilterPanel_ChangedState);

            // get saved visual state of time filter
            lbTime.SelectedItem = (DateFilter)AppSet.Settings.GetCurrentContact().FilterLogTime;

            // hooks
            lbSource.SelectedIndexChanged += new System.EventHandler(FilterSource_Changed);
            // The handlers are attached only after the saved time filter is restored, so restoring
            // it does not run UpdateResultList before any data is bound.
            lbTime.SelectedIndexChanged += new System.EventHandler(FilterTime_Changed);

            // create log view
            mLogView = new LogGridView();
            // Selection enables the buttons, and a double-click acts like the Review button.
            mLogView.LogSelected += new IResultHandler(logView_LogSelected);
            mLogView.LogDoubleClick += new IResultHandler(logView_LogDoubleClick);
            mLogView.Dock = DockStyle.Fill;

            // add log view to panel
            this.pLogs.Controls.Add(mLogView);

            // add tooltips
            tipViewData = new ToolTip();
            tipViewData.SetToolTip(this.btnLoad, Strings.ViewTheDataOfALabAdvisorZipFile);

            // create a temporary directory for exporting results
            tempDirectory = System.IO.Path.Combine(System.IO.Path.Combine(AppSet.Settings.RootPath, "ImportTemp"), "Data");

            // Scales item heights to the screen DPI from a 96 DPI base. For example, at 144 DPI,
            // 12f * 144 / 96 = 18 pixels, and 13f gives 19.5, which rounds to 20.
            using (Graphics dpiGraphics = CreateGraphics())
            {
                this.cbDevClass.ItemHeight = (int)Math.Round(12f * dpiGraphics.DpiY / 96);
                this.cbSystemGroup.ItemHeight = (int)Math.Round(12f * dpiGraphics.DpiY / 96);
                this.lbInstr.ItemHeight = (int)Math.Round(13f * dpiGraphics.DpiY / 96);
                this.lbDev.ItemHeight = (int)Math.Round(13f * dpiGraphics.DpiY / 96);
                this.lbSource.ItemHeight = (int)Math.Round(13f * dpiGraphics.DpiY / 96);
                this.lbTime.ItemHeight = (int)Math.Round(13f * dpiGraphics.DpiY / 96);
            }
        }

        public override void Initialize(DaidalosMainForm App)
        {
            base.Initialize(App);

            // get hold of the data - could be done in the Update Method but this
            // requires registering event triggered when data changed.

            mDataSource = App.Data;
            // The grid receives the same source as the filters.
            mLogView.LogDataSource = mDataSource;
        }

        /// <summary>
        /// Reacts only to ChangeType.System and ignores every other change type.
        /// </summary>
        public override void UpdateScreen(ChangeType type)
        {
            if (type == ChangeType.System)
            {
                this.cbSystemGroup.DataSource = this.mDataSource.GetSystemGroups();

                // Preselects the group of the system selected elsewhere in the application, if
                // there is one.
                ILabSystem sys = this.mApp.Data.GetSelectedSystem();
                if (sys != null)
                {
                    this.cbSystemGroup.SelectedItem = sys.SysGroup;
                }

                // Removing before adding keeps exactly one subscription across repeated calls.
                // Attaching after DataSource and SelectedItem are set keeps those assignments from
                // firing the handler.
                cbSystemGroup.SelectedIndexChanged -= FilterSystemGroup_Changed;
                cbSystemGroup.SelectedIndexChanged += new System.EventHandler(FilterSystemGroup_Changed);

                // The group combo only makes sense with groups enabled and at least two groups to
                // choose from.
                if (Globals.ShowSysGroups && this.cbSystemGroup.Items.Count > 1)
                {
                    this.cbSystemGroup.Visible = true;
                }
                else
                {
                    this.cbSystemGroup.Visible = false;
                }

                // Init instrument filter
                SetupInstrFilter(Globals.ShowSysGroups);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Stops instrument property changes from calling back into this control after it is
            // gone.
            mDataBinder.ClearBindings();

            if (tipViewData != null)
            {
                tipViewData.RemoveAll();
                tipViewData.Dispose();
            }

            // Runs on every Dispose call, whatever the value of disposing, so extracted files do
            // not outlive the screen.
            this.DeleteFolder(tempDirectory);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region UIControlMethods

        /// <summary>
        /// Rebuilds mLogCache and the device class choices for the entry selected in lbInstr. It
        /// must run before SetupDevFilter, because it resets cbDevClass to "All", which
        /// SetupDevFilter reads.
        /// </summary>
        private void CacheLogs()
        {
            lock (this.mLogCache)
            {
                this.mLogCache.Clear();
                mDataBinder.ClearBindings();

                AppController ctrl = AppController.Instance;
                List<ILabSystem> sysList = mDataSource.GetSystemList();

                // Detached so that clearing the combo and selecting index 0 below do not rebuild
                // the device list halfway through.
                cbDevClass.SelectedIndexChanged -= FilterDeviceClass_Changed;
                cbDevClass.Items.Clear();
                // "All" is always index 0, and SetupDevFilter treats index 0 as no class filter.
                cbDevClass.Items.Add(Properties.Resources.LogsAll);

                if (((string)lbInstr.SelectedItem) != Properties.Resources.LogsNotInSys)
                {
                    // Matched by name against the full system list. When no system matches, the
                    // cache stays empty.
                    ILabSystem sys = sysList.Find(retSys => retSys.SysName == ((string)lbInstr.SelectedItem));

                    if (sys != null)
                    {
                        foreach (ILabInstrument instr in sys.SysInstruments)
                        {
                            // When an instrument's Results change, Instr_PropertyChanged reruns
                            // this method and the result list.
                            mDataBinder.AddBinding(new System.ComponentModel.PropertyChangedEventHandler(Instr_PropertyChanged),
                                instr);

                            // filter devices in instrument level
                            List<ILogResult> allInstrResults = new List<ILogResult>();

                            foreach (ILabDevice device in instr.InstrDevList)
                            {
                                // A missing device gets a synthetic error entry instead of
                                // results. Its timestamp is the current time, so every time filter
                                // passes it.
                                if (device is DeviceMissing)
                                {
                                    LogResult missingResult = new LogResult();
                                    missingResult.DeviceSerial = device.Serial;
                                    missingResult.DeviceType = device.Type;
                                    missingResult.InstrumentResult = false;
                                    missingResult.LogType = ResultType.Error.ToString();
                                    missingResult.Result = string.Empty;
                                    missingResult.TimeStamp = DateTime.Now;
                                    missingResult.Title = string.Format(Strings.ErrorRequiredAddOnIsMissing, instr.InstrType);

                                    allInstrResults.Add(missingResult);
                                }
                                else
                                {
                                    // Classifications are collected only from devices that have a
                                    // result list.
                                    if (device.Results != null)
                                    {
                                        allInstrResults.AddRange(device.Results);

                                        if (!string.IsNullOrEmpty(device.Classification) &&
                                            !cbDevClass.Items.Contains(device.Classification))
                                        {
                                            cbDevClass.Items.Add(device.Classification);
                                        }
                                    }
                                }
                            }

                            // add or update logCache
                            if (this.mLogCache.ContainsKey(sys.SysName))
                            {
                                // All instruments of one system share one key. The first
                                // instrument's list becomes the stored list, and each later one is
                                // appended to it.
                                this.mLogCache[sys.SysName].AddRange(allInstrResults);
                            }
                            else
                            {
                                this.mLogCache.Add(sys.SysName, allInstrResults);
                            }

                        }
                    }
                }
                else
                {
                   // For devices outside any system, only class names are collected here. The
                   // cache for them is filled per device in SetupSourceFilter.
                   List<string> notAssigned = ctrl.GetNotAssignedDevices();

                   foreach (string key in notAssigned)
                   {
                       ILabDevice device = ctrl.GetDeviceCanvas(key);
                       if (!string.IsNullOrEmpty(device.Classification) && !cbDevClass.Items.Contains(device.Classification))
                       {
                           cbDevClass.Items.Add(device.Classification);
                       }
                   }
                }

                // A count above 2 means "All" plus at least two classes. A single class gives no
                // real choice.
                if (cbDevClass.Items.Count > 2)
                {
                    cbDevClass.Visible = true;
                }
                else
                {
                    cbDevClass.Visible = false;
                }

                // Resets the class filter to "All" on each rebuild.
                cbDevClass.SelectedIndex = 0;

                cbDevClass.SelectedIndexChanged += new System.EventHandler(FilterDeviceClass_Changed);

                // device class selection is only offered for devices not assigned to a system
                if (lbInstr.SelectedItem != null && lbInstr.SelectedItem.ToString() != Properties.Resources.LogsNotInSys)
                {
                    // Because of this check, the class combo is only left visible when the
                    // not-in-system entry is selected.
                    cbDevClass.Visible = false;
                }
            }
        }

        /// <summary>
        /// Updates list with different filter settings applied
        /// </summary>
        private void UpdateResultList()
        {
            // True when the "All" entry of the device list is selected. In that case every listed
            // entry passes, not only the selected ones.
            bool allSource = lbDev.SelectedItems.Contains(Properties.Resources.LogsAll);

            List<string> deviceFilter = new List<string>();
            foreach (object o in lbDev.Items)
            {
                if ((allSource && lbDev.Items.Contains(o)) || lbDev.SelectedItems.Contains(o))
                {
                    deviceFilter.Add(o.ToString());
                }
            }

            // F00019
            // To avoid C# "The field length limit has been reached" exception, 
            // we can only show max 200 device IDs in UcLogsResults. Remove the 
            // ones beyond [201, n]
            //
            if (deviceFilter.Count > 200)
            {
                // Keeps the first 200 entries in list order. Results of devices past that point do
                // not appear at all.
                deviceFilter = deviceFilter.GetRange(0, 200);
            }

            List<string> sourceFilter = new List<string>();
            // The source list's "All" entry uses the DateFilter_All text. When it is selected, the
            // log type is not checked.
            bool allSources = lbSource.SelectedItems.Contains(Properties.Resources.DateFilter_All);
            foreach (string o in lbSource.SelectedItems)
            {
                sourceFilter.Add(o.ToString());
            }

            DateFilter time = (DateFilter)lbTime.SelectedItem;

            // MinValue is kept for the "all time" choice, so every timestamp passes. For example,
            // with Last24Hours at 10:00, only entries stamped 10:00 the previous day or later
            // remain.
            DateTime dateFilter = DateTime.MinValue;
            switch (time)
            {
                case DateFilter.LastHour: dateFilter = DateTime.Now.AddHours(-1); break;
                case DateFilter.Last24Hours: dateFilter = DateTime.Now.AddHours(-24); break;
                case DateFilter.Last7Days: dateFilter = DateTime.Now.AddDays(-7); break;
                case DateFilter.Last30Days: dateFilter = DateTime.Now.AddDays(-30); break;
            }

            // Filtering writes to a new dictionary, so mLogCache keeps the unfiltered results for
            // the next filter change.
            Dictionary<string, List<ILogResult>> new_logcache = new Dictionary<string, List<ILogResult>>();

            // 0019891: heavy usage of logCache
            lock (this.mLogCache)
            {
                // filter
                foreach (string sys in mLogCache.Keys)
                {
                    // A result must pass the source, time and device checks. The device ID is
                    // built with DeviceHelper.GetDevId, the same way SetupDevFilter builds the
                    // list entries.
                    List<ILogResult> results = mLogCache[sys].FindAll(retRes =>
                        (allSources || sourceFilter.Contains(retRes.LogType)) &&
                        (DateTime.Compare(retRes.TimeStamp, dateFilter) >= 0) &&
                        (deviceFilter.Contains(DeviceHelper.GetDevId(retRes.DeviceType, retRes.DeviceSerial)))
                        );

                    // Systems with no matching result are left out of the grid.
                    if (results.Count > 0)
                    {
                        new_logcache.Add(sys, results);
                    }
                }
            }

            mLogView.SetData(new_logcache, mViewIndex == 0);

            Refresh();
        }

        /// <summary>
        /// Refills the system list from the chosen group, or from all systems when groups are off,
        /// and then selects an entry, which starts the full filter cascade.
        /// </summary>
        private void SetupInstrFilter(bool showSystemGroups)
        {
            // Both handlers are detached while the lists are refilled, so clearing and re-adding
            // entries triggers nothing.
            lbInstr.SelectedIndexChanged -= FilterInstr_Changed;
            lbDev.SelectedIndexChanged -= FilterDevice_Changed;

            lbInstr.Items.Clear();

            List<ILabSystem> sysList = showSystemGroups ?
                mDataSource.GetSystemsInGroup(((string)cbSystemGroup.SelectedItem)) :
                mDataSource.GetSystemList();

            foreach (ILabSystem sys in sysList)
            {
                lbInstr.Items.Add(sys.SysName);
            }

            // The extra entry for devices outside any system is always the last one.
            lbInstr.Items.Add(Properties.Resources.LogsNotInSys);

            ILabSystem dataPanelSelectedSystem = this.mApp.Data.GetSelectedSystem();
            if (cbSystemGroup.Visible)
            {
                // When the group combo is shown, the preselection is looked up within the chosen
                // group.
                dataPanelSelectedSystem = this.mApp.Data.GetSelectedSystem(((string)cbSystemGroup.SelectedItem));
            }

            SetupDevFilter();
            if (lbDev.Items.Count > 0)
            {
                lbDev.SelectedIndex = 0;
            }

            // Attached again before the selection below is made, so that selection runs
            // FilterInstr_Changed and with it CacheLogs, the device and source lists, and the
            // result list.
            lbInstr.SelectedIndexChanged += new System.EventHandler(FilterInstr_Changed);
            lbDev.SelectedIndexChanged += new System.EventHandler(FilterDevice_Changed);

            if (dataPanelSelectedSystem != null && lbInstr.Items.Contains(dataPanelSelectedSystem.SysName))
            {
                lbInstr.SelectedItems.Add(dataPanelSelectedSystem.SysName);
            }
			else
			{
				// Falls back to the first entry: the first system, or the not-in-system entry when
				// the group holds no systems.
				lbInstr.SelectedIndex = 0;
			}
        }

        /// <summary>
        /// Fills lbDev with device IDs for the systems selected in lbInstr, limited by the class
        /// chosen in cbDevClass. It also sets whether Add Log is enabled.
        /// </summary>
        private void SetupDevFilter()
        {
            List<ILabSystem> temp = new List<ILabSystem>();
            lbDev.Items.Clear();
            lbDev.Items.Add(Properties.Resources.LogsAll);

            List<string> instr = new List<string>();
            foreach (object o in lbInstr.SelectedItems)
            {
                instr.Add(o.ToString());
            }

            // Selected names are matched against the full system list of the data source, not only
            // the current group.
            foreach (ILabSystem sys in mDataSource.GetSystemList())
            {
                if (instr.Contains(sys.SysName))
                {
                    temp.Add(sys);
                }
            }

            foreach (ILabSystem sys in temp)
            {
                foreach (ILabInstrument instrument in sys.SysInstruments)
                {
                    foreach (ILabDevice device in instrument.InstrDevList)
                    {
                        // Index 0 is "All". Any other selection skips devices of a different
                        // classification.
                        if (cbDevClass.SelectedIndex > 0 && cbDevClass.SelectedItem.ToString() != device.Classification)
                        {
                            continue;
                        }

                        string id = DeviceHelper.GetDevId(device.Type, device.Serial);

                        // A device ID that appears in several instruments is listed only once.
                        if (!lbDev.Items.Contains(id))
                        {
                            lbDev.Items.Add(id);
                        }
                    }
                }
            }

            // Not-assigned devices come from the application controller, not from the data source.
            if (lbInstr.SelectedItems.Contains(Properties.Resources.LogsNotInSys))	// add entry from AppController
            {
                List<string> notAssigned = AppController.Instance.GetNotAssignedDevices();

                foreach (string id in notAssigned)
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        ILabDevice dev = AppController.Instance.GetDeviceCanvas(id);
                        if (cbDevClass.SelectedIndex > 0 && cbDevClass.SelectedItem.ToString() != dev.Classification)
                        {
                            continue;
                        }

                        lbDev.Items.Add(id);
                    }
                }

                // With "All" removed, every entry is one device. SetupSourceFilter then loads
                // results for the single selected device.
                lbDev.Items.RemoveAt(0);	// remove "All"
            }

            // 0020301: Users are allowed to add log entries in LDT mode. Hide btbAddLog in external data mode instead of hiding in LDT mode.
            btnAddLog.Enabled = !(lbInstr.SelectedItems.Contains(Properties.Resources.LogsNotInSys) || lbDev.Items.Count <= 0 || reviewExternalData);
        }

        /// <summary>
        /// Fills lbSource with the distinct log types of the selected entry's cached results. For
        /// the not-in-system entry, it first reloads the cache from the selected device.
        /// </summary>
        private void SetupSourceFilter()
        {
            // collect all sources of first filtered system

            lock (this.mLogCache)
            {
                // Needs a selection in lbInstr. FilterInstr_Changed returns early on -1 before it
                // gets here.
                string sys = lbInstr.Items[lbInstr.SelectedIndex].ToString();

                if (sys == Properties.Resources.LogsNotInSys)
                {
                    if (lbDev.SelectedItem == null)
                    {
                        // With no device chosen, neither the cache nor the source list is changed.
                        return;
                    }

                    // The cache then holds only this one device's results, under the not-in-system
                    // key that UpdateResultList iterates.
                    mLogCache.Clear();
                    List<ILogResult> results = new List<ILogResult>();
                    results.AddRange(AppController.Instance.LoadDeviceResults(lbDev.SelectedItem.ToString()));
                    mLogCache.Add(Properties.Resources.LogsNotInSys, results);
                }

                // Detached so that refilling the list and selecting index 0 do not overwrite the
                // saved source filter.
                lbSource.SelectedIndexChanged -= FilterSource_Changed;
                lbSource.Items.Clear();

                lbSource.Items.Add(Properties.Resources.DateFilter_All);

                if (mLogCache.ContainsKey(sys))
                {
                    foreach (ILogResult res in mLogCache[sys])
                    {
                        if (!lbSource.Items.Contains(res.LogType))
                        {
                            lbSource.Items.Add(res.LogType);
                        }
                    }
                }

                // Sorting reorders the entries alphabetically, so the index 0 selected next is the
                // first entry in that order.
                lbSource.Sorted = true;

                lbSource.SelectedIndex = 0;
                lbSource.SelectedIndexChanged += new System.EventHandler(FilterSource_Changed);
            }
        }

        #endregion

        #region UIEvents

        private void logView_LogSelected(object sender, ILogResult e)
        {
            mSelectedLog = e;
            // A log without a file path has nothing to open or print.
            btnReview.Enabled = !string.IsNullOrEmpty(e.FilePath);
            btnPrint.Enabled = !string.IsNullOrEmpty(e.FilePath);
        }

        private void logView_LogDoubleClick(object sender, ILogResult e)
        {
            btnReview.PerformClick();
        }

        /// <summary>
        /// Draws items for both owner-drawn combo boxes. Items are cast to string, so both combos
        /// must hold strings.
        /// </summary>
        private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rect = e.Bounds;
            Font font = null;

            // Index -1 occurs when there is no item to draw, and then nothing is painted.
            if (e.Index >= 0)
            {
                int n = e.Index;
                ComboBox cb = sender as ComboBox;

                font = cb.Font;

                string text = (string)cb.Items[n];

                using (StringFormat stringformat = new StringFormat())
                {
                    stringformat.Alignment = StringAlignment.Near;

                    // Focused or selected items use the visual style's selection colours, and all
                    // others are black on white.
                    if ((e.State & DrawItemState.Focus) != 0 || (e.State & DrawItemState.Selected) != 0)
                    {
                        using (SolidBrush backBrush = new SolidBrush(VisualStyle.Navigation.ColSelection))
                        using (SolidBrush textBrush = new SolidBrush(VisualStyle.Navigation.ColSelectionText))
                        {
                            e.Graphics.FillRectangle(backBrush, rect);
                            e.Graphics.DrawString(text, font, textBrush, rect, stringformat);
                        }
                    }
                    else
                    {
                        using (SolidBrush backBrush = new SolidBrush(System.Drawing.Color.White))
                        using (SolidBrush textBrush = new SolidBrush(System.Drawing.Color.Black))
                        {
                            e.Graphics.FillRectangle(backBrush, rect);
                            e.Graphics.DrawString(text, font, textBrush, rect, stringformat);
                        }
                    }
                }
            }
        }

        #endregion

        #region DataBinding

        private void Instr_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change to Results reloads the cache and the grid. Other property names
                // are ignored.
                case "Results":
                    {
                        CacheLogs();
                        UpdateResultList();
                    }
                    break;
            }
        }

        #endregion

        #region Filter

        private void FilterInstr_Changed(System.Object sender, System.EventArgs e)
        {
            // -1 occurs while the list is cleared or refilled. Handling it would index an empty
            // selection.
            if (this.lbInstr.SelectedIndex == -1)
            {
                return;
            }

            // Keeps the index-0 selection below from running UpdateResultList before the source
            // list is rebuilt.
            lbDev.SelectedIndexChanged -= FilterDevice_Changed;

            // Order matters: CacheLogs resets the class filter and fills the cache, SetupDevFilter
            // uses that class filter, and SetupSourceFilter needs both the cache and a selected
            // device.
            CacheLogs();

            SetupDevFilter();

            if (lbDev.Items.Count > 0)
            {
                lbDev.SelectedIndex = 0;
            }

            SetupSourceFilter();

            lbDev.SelectedIndexChanged += new System.EventHandler(FilterDevice_Changed);

            UpdateResultList();
        }

        private void FilterDevice_Changed(System.Object sender, System.EventArgs e)
        {
            if (lbDev.SelectedIndex == -1)
            {
                return;
            }

            // Not-assigned devices have a per-device cache, so changing the device reloads results
            // and log types.
            if ((string)lbInstr.SelectedItem == Properties.Resources.LogsNotInSys)
            {
                SetupSourceFilter();
            }

            UpdateResultList();
        }

        private void FilterSource_Changed(System.Object sender, System.EventArgs e)
        {
            if (lbSource.SelectedIndex == -1)
            {
                return;
            }

            // update filter setting
            AppSet.Settings.GetCurrentContact().FilterLogSource.Clear();
            foreach (string s in this.lbSource.SelectedItems)
            {
                AppSet.Settings.GetCurrentContact().FilterLogSource.Add(s);
            }

            UpdateResultList();
        }

        private void FilterTime_Changed(System.Object sender, System.EventArgs e)
        {
            if (lbTime.SelectedIndex == -1)
            {
                return;
            }

            // update filter setting
            AppSet.Settings.GetCurrentContact().FilterLogTime = Convert.ToInt32(lbTime.SelectedItem);

            UpdateResultList();
        }
        private void FilterSystemGroup_Changed(System.Object sender, System.EventArgs e)
        {
            // Selecting the same group again does not reset the system and device selections.
            if (lastSystemGroupIndex == this.cbSystemGroup.SelectedIndex)
            {
                return;     // no change on system group
            }

            lastSystemGroupIndex = this.cbSystemGroup.SelectedIndex;
            SetupInstrFilter(Globals.ShowSysGroups);
        }

        private void FilterDeviceClass_Changed(System.Object sender, System.EventArgs e)
        {
            // The device list is rebuilt for the new class, and its first entry is selected before
            // the grid is refreshed.
            SetupDevFilter();
            if (lbDev.Items.Count > 0)
            {
                lbDev.SelectedIndex = 0;
            }

            UpdateResultList();
        }

        private void FilterPanel_ChangedState(object sender, System.EventArgs e)
        {
            // update filter setting
            AppSet.Settings.GetCurrentContact().FilterExpLog = panelFilter.Collapsed;
        }
        #endregion

        #region PropertyMethods

        #endregion

        #region TestRuns

        /// <summary>
        /// Dispalys result of test run
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReview_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "Logs & Results / Review Result");

            // The button is only enabled once a log is selected, so mSelectedLog is set by then.
            // The empty-path check still guards direct calls.
            if (string.IsNullOrEmpty(mSelectedLog.FilePath))
            {
                FileLogger.Write(LogCategory.Internal, LogLevel.Error, "UI", "LogPath is empty");

                System.Windows.Forms.MessageBox.Show(string.Format(Strings.UcLogResCouldNotFindResultFileWithFilename, string.Empty));

                return;
            }

            string logPath = mSelectedLog.FilePath;
            string filePath = string.Empty;

            filePath = System.IO.Path.Combine(AppSet.Settings.LrsPath, logPath);

            string tempPath = this.tempDirectory;
            tempPath = System.IO.Path.Combine(tempPath, "LrsFiles");
            tempPath = System.IO.Path.Combine(tempPath, logPath);

            // A copy extracted from a loaded zip export takes precedence over the file under the
            // configured result path with the same relative name.
            if (System.IO.File.Exists(tempPath))
            {
                filePath = tempPath;
            }

            // Try to display the data
            if (!mApp.InitLDTReview(filePath))
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Strings.UcLogResCouldNotFindResultFileWithFilename, logPath));
            }

            return;
        }

        /// <summary>
        /// Builds the report viewer inside an overlay on the parent control. The wait cursor covers
        /// only construction, and Show runs after it is restored.
        /// </summary>
        private void ShowReportViewer(string headline, TESTSET testSet, int testId, int resultId)
        {
            OverlayBox overlayBox;

            using (WaitCursor curserWait = new WaitCursor())
            {
                overlayBox = new OverlayBox(this.Parent);

                LrsReportViewer reportViewer = new LrsReportViewer();

                // Only a back button is offered, since the viewer has nothing to confirm.
                overlayBox.CloseButton.Text = Properties.Resources.btnBack;
                overlayBox.OkButton.Visible = false;

                overlayBox.Headline.Text = headline;

                reportViewer.ApplyVisualStyle(Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.CurrentVisualStyle.VisualStyle);

                reportViewer.OverlayBoxParent = overlayBox;
                reportViewer.ResultId = resultId;
                reportViewer.TestId = testId;
                reportViewer.TestSet = testSet;

                overlayBox.HostedControl = reportViewer;
            }
            overlayBox.Show();
        }

        #endregion

        private void btnPrint_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "Logs & Results / Print Result");

            // Unlike Review, Print only looks under the configured result path and ignores
            // extracted copies.
            string resFile = AppSet.Settings.LrsPath + System.IO.Path.DirectorySeparatorChar + mSelectedLog.FilePath;

            if (System.IO.File.Exists(resFile))
            {
                TESTSET ts = TESTSET.DeSerializeTestsetXML(resFile);
                // A -1 test and result ID are passed together with the whole deserialized test
                // set.
                ShowReportViewer(string.Empty, ts, -1, -1);
            }
            else
                MessageBox.Show(Strings.UcLogResCouldNotFindLRSFile);
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "Logs & Results / Load External Data");

            // An empty name means the user cancelled the file choice.
            string filePath = AppController.Instance.ImportDataFileName();

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // Lower-cased so that the extension check ignores case.
            string fileType = System.IO.Path.GetExtension(filePath).ToLower();

            // Try to display in LRS Report Viewer
            if (fileType == ".lrs")
            {
                if (!mApp.InitLDTReview(filePath))
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(Strings.UcLogResCouldNotFindResultFileWithFilename, filePath));
                }

                return;
            }

            // Try to extract a LAx zip export file
            if (ZipFile.IsZipFile(filePath))
            {
                // Previous extraction results are removed first. If that fails, the import stops
                // so old and new files do not mix.
                if (!this.DeleteFolder(this.tempDirectory))
                {
                    MessageBox.Show(this, Strings.ErrorWhileExtractingDataIntoTempFolder, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                System.IO.Directory.CreateDirectory(this.tempDirectory);

                using (ZipFile zip = ZipFile.Read(filePath))
                {
                    zip.ExtractAll(this.tempDirectory);
                }

                // The newer data file name is tried first, and the older name is tried only when
                // it is absent.
                string fileName = "AgiInstrDiag.Data2.xml";

                if (!System.IO.File.Exists(System.IO.Path.Combine(this.tempDirectory, fileName)))
                {
                    // try the older version
                    fileName = "EvlaLin.Data.xml";
                }

                if (!System.IO.File.Exists(System.IO.Path.Combine(this.tempDirectory, fileName)))
                {
                    MessageBox.Show(this, Strings.ErrorThisFileIsNotAValidLabAdvisorDataFile, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

                // Reads the data file from the extraction folder. A null result is reported below.
                ApplicationData data = ApplicationData.FileReadFrom(this.tempDirectory, fileName);

                if (data != null)
                {
                    // The devices and their results come from the device files beside the data file.
                    data.Instruments.ForEach(instr => instr.LoadDevices());
                    // From here on, every filter step reads the loaded data instead of the
                    // application's own data.
                    this.mDataSource = data;
                    this.reviewExternalData = true;
                    // Groups are not offered for loaded data, and SetupInstrFilter(false) lists
                    // all of its systems.
                    this.cbSystemGroup.Visible = false;
                    SetupInstrFilter(false);

                    // The filter panel caption shows which file is being viewed.
                    panelFilter.Caption = filePath;

                    // Not-assigned devices come from the controller, not from the loaded file, so
                    // their entry is removed.
                    this.lbInstr.Items.Remove(Properties.Resources.LogsNotInSys);
                }
                else
                {
                    MessageBox.Show(this, "Could not open data file.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else // Non-valid file
            {
                MessageBox.Show(this, Strings.ErrorThisFileIsNotAValidLabAdvisorDataFile, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
        }

        #region LogView

        private void btnExport_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "Logs & Results / Export Filtered Data");
            // Exports whatever the grid currently holds, so all active filters apply.
            AppController.Instance.ExportResults(this.mLogView.Data);
        }

        /// <summary>
        /// Deletes a folder tree. It returns true when the folder is absent or deleted, and false
        /// only when the final delete fails. Failures on single entries are logged and skipped.
        /// </summary>
        private bool DeleteFolder(string folderPath)
        {
            if (System.IO.Directory.Exists(folderPath))
            {
                string[] filesAndDirs = System.IO.Directory.GetFileSystemEntries(folderPath);

                if (filesAndDirs != null)
                {
                    for (int i = 0; i < filesAndDirs.Length; ++i)
                    {
                        try
                        {
                            // Attributes are reset to Normal before deletion. An entry whose
                            // attributes cannot be set is logged and skipped.
                            System.IO.File.SetAttributes(filesAndDirs[i], System.IO.FileAttributes.Normal);
                        }
                        catch (Exception ex)
                        {
                            FileLogger.Write(LogCategory.Internal, LogLevel.Error, "UI", "Error while deleting " + folderPath, ex);
                            continue;
                        }

                        if (System.IO.Directory.Exists(filesAndDirs[i]))
                        {
                            // Subfolders are emptied by recursion instead of being deleted as
                            // files.
                            this.DeleteFolder(filesAndDirs[i]);
                            continue;
                        }

                        try
                        {
                            System.IO.File.Delete(filesAndDirs[i]);
                        }
                        catch (Exception ex)
                        {
                            FileLogger.Write(LogCategory.Internal, LogLevel.Error, "UI", "Error while deleting " + folderPath, ex);
                        }
                    }
                }

                try
                {
                    System.IO.File.SetAttributes(folderPath, System.IO.FileAttributes.Normal);
                    // The recursive delete removes whatever the loop left behind.
                    System.IO.Directory.Delete(folderPath, true);
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.Internal, LogLevel.Error, "UI", "Error while deleting " + folderPath, ex);
                    return false;
                }
            }

            return true;
        }

        #endregion

        private void btnView_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "Logs & Results / View Mode Change");
            // Cycles 1 → 0 → 1. For example, from 1 the value becomes 2, which wraps to 0 and
            // shows the module caption. The next click gives 1 and the time caption.
            mViewIndex++;
            mViewIndex = mViewIndex > 1 ? 0 : mViewIndex;

            switch (mViewIndex)
            {
                case 0:
                    {
                        btnView.Text = Properties.Resources.LogViewModule;
                        break;
                    }
                case 1:
                    {
                        btnView.Text = Properties.Resources.LogViewTime;
                        break;
                    }
            }
            // The grid is rebuilt with the new layout flag.
            UpdateResultList();
        }

        private void btnAddLog_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "Logs & Results / Add Log Entry");

            // Needs a selected system entry. The button is disabled for the not-in-system entry
            // and when no devices are listed.
            string sysName = lbInstr.Items[lbInstr.SelectedIndex].ToString();

            ILabSystem sys = mDataSource.GetSystemList().Find(
                  retSys => retSys.SysName == sysName);

            if (sysName != null)
            {
                // Opened as a modal dialog for the matched system.
                AddLog log = new AddLog(sys);
                log.ShowDialog(this);
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pLogs;
        private System.Windows.Forms.Panel pFilter;
        private Agilent.InstrDiag.UIControls.GradPanel pMain;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnAddLog;
        private System.Windows.Forms.Button btnReview;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private ListBoxEx lbInstr;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.Label label4;
        private ListBoxEx lbTime;
        private System.Windows.Forms.Label label5;
        private ListBoxEx lbDev;
        private ListBoxEx lbSource;
        private Agilent.InstrDiag.UIControls.FilterPanel panelFilter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbSystemGroup;
        private System.Windows.Forms.ComboBox cbDevClass;
        private System.Windows.Forms.ImageList treeImages;

        /// <summary>
        /// Designer-built layout. It attaches FilterDeviceClass_Changed, which CacheLogs later
        /// detaches and attaches again, while cbSystemGroup's selection handler is only attached in
        /// UpdateScreen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcLogsResults));
            this.pLogs = new System.Windows.Forms.Panel();
            this.pFilter = new System.Windows.Forms.Panel();
            this.cbDevClass = new System.Windows.Forms.ComboBox();
            this.cbSystemGroup = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbInstr = new ListBoxEx(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.btnView = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.lbTime = new ListBoxEx(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.lbDev = new ListBoxEx(this.components);
            this.lbSource = new ListBoxEx(this.components);
            this.panelFilter = new Agilent.InstrDiag.UIControls.FilterPanel();
            this.treeImages = new System.Windows.Forms.ImageList(this.components);
            this.pMain = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
            this.btnExport = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnAddLog = new System.Windows.Forms.Button();
            this.btnReview = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.BottomPanel.SuspendLayout();
            this.pFilter.SuspendLayout();
            this.pMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // BottomPanel
            // 
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
            this.BottomPanel.Controls.Add(this.pictureBox2);
            this.BottomPanel.Controls.Add(this.pictureBox1);
            this.BottomPanel.Controls.Add(this.btnExport);
            this.BottomPanel.Controls.Add(this.btnPrint);
            this.BottomPanel.Controls.Add(this.btnAddLog);
            this.BottomPanel.Controls.Add(this.btnReview);
            this.BottomPanel.Controls.Add(this.btnLoad);
            // 
            // pLogs
            // 
            this.pLogs.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.pLogs, "pLogs");
            this.pLogs.Name = "pLogs";
            // 
            // pFilter
            // 
            this.pFilter.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pFilter.Controls.Add(this.cbDevClass);
            this.pFilter.Controls.Add(this.cbSystemGroup);
            this.pFilter.Controls.Add(this.label2);
            this.pFilter.Controls.Add(this.lbInstr);
            this.pFilter.Controls.Add(this.label3);
            this.pFilter.Controls.Add(this.btnView);
            this.pFilter.Controls.Add(this.label4);
            this.pFilter.Controls.Add(this.lbTime);
            this.pFilter.Controls.Add(this.label5);
            this.pFilter.Controls.Add(this.lbDev);
            this.pFilter.Controls.Add(this.lbSource);
            this.pFilter.Controls.Add(this.panelFilter);
            resources.ApplyResources(this.pFilter, "pFilter");
            this.pFilter.Name = "pFilter";
            // 
            // cbDevClass
            // 
            this.cbDevClass.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbDevClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDevClass.FormattingEnabled = true;
            resources.ApplyResources(this.cbDevClass, "cbDevClass");
            this.cbDevClass.Name = "cbDevClass";
            this.cbDevClass.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBox_DrawItem);
            this.cbDevClass.SelectedIndexChanged += new System.EventHandler(this.FilterDeviceClass_Changed);
            // 
            // cbSystemGroup
            // 
            this.cbSystemGroup.BackColor = System.Drawing.SystemColors.Window;
            this.cbSystemGroup.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbSystemGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSystemGroup.FormattingEnabled = true;
            resources.ApplyResources(this.cbSystemGroup, "cbSystemGroup");
            this.cbSystemGroup.Name = "cbSystemGroup";
            this.cbSystemGroup.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBox_DrawItem);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lbInstr
            // 
            this.lbInstr.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            resources.ApplyResources(this.lbInstr, "lbInstr");
            this.lbInstr.FormattingEnabled = true;
            this.lbInstr.Name = "lbInstr";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnView
            // 
            resources.ApplyResources(this.btnView, "btnView");
            this.btnView.Name = "btnView";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lbTime
            // 
            this.lbTime.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbTime.FormattingEnabled = true;
            resources.ApplyResources(this.lbTime, "lbTime");
            this.lbTime.Name = "lbTime";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lbDev
            // 
            this.lbDev.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbDev.FormattingEnabled = true;
            resources.ApplyResources(this.lbDev, "lbDev");
            this.lbDev.Name = "lbDev";
            this.lbDev.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // lbSource
            // 
            this.lbSource.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbSource.FormattingEnabled = true;
            this.lbSource.Items.AddRange(new object[] {
            resources.GetString("lbSource.Items")});
            resources.ApplyResources(this.lbSource, "lbSource");
            this.lbSource.Name = "lbSource";
            this.lbSource.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // panelFilter
            // 
            resources.ApplyResources(this.panelFilter, "panelFilter");
            this.panelFilter.BackColor = System.Drawing.Color.DimGray;
            this.panelFilter.Collapsed = false;
            this.panelFilter.ExpandedHeight = -1;
            this.panelFilter.Name = "panelFilter";
            // 
            // treeImages
            // 
            this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImages.ImageStream")));
            this.treeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.treeImages.Images.SetKeyName(0, "Apps_24.png");
            this.treeImages.Images.SetKeyName(1, "IxteVex.png");
            // 
            // pMain
            // 
            resources.ApplyResources(this.pMain, "pMain");
            this.pMain.Controls.Add(this.pLogs);
            this.pMain.Controls.Add(this.pFilter);
            this.pMain.GradCol1 = System.Drawing.Color.DimGray;
            this.pMain.GradCol2 = System.Drawing.Color.Silver;
            this.pMain.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.pMain.Name = "pMain";
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnAddLog
            // 
            resources.ApplyResources(this.btnAddLog, "btnAddLog");
            this.btnAddLog.Name = "btnAddLog";
            this.btnAddLog.UseVisualStyleBackColor = true;
            this.btnAddLog.Click += new System.EventHandler(this.btnAddLog_Click);
            // 
            // btnReview
            // 
            resources.ApplyResources(this.btnReview, "btnReview");
            this.btnReview.Name = "btnReview";
            this.btnReview.UseVisualStyleBackColor = true;
            this.btnReview.Click += new System.EventHandler(this.btnReview_Click);
            // 
            // btnLoad
            // 
            resources.ApplyResources(this.btnLoad, "btnLoad");
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = Properties.Resources.ActionSeperator;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.BackgroundImage = Properties.Resources.ActionSeperator;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // UcLogsResults
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pMain);
            this.Name = "UcLogsResults";
            this.Controls.SetChildIndex(this.pMain, 0);
            this.Controls.SetChildIndex(this.BottomPanel, 0);
            this.BottomPanel.ResumeLayout(false);
            this.pFilter.ResumeLayout(false);
            this.pFilter.PerformLayout();
            this.pMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
