/*
 * Shows one test result either in a tab control with General, Limits, Signals and Tables pages or,
 * at the Light display level, as bare panels with no tabs. InitializeRunMode and
 * InitializeViewMode each pick a RESULT and pass it to Initialize, which resets the child views,
 * initializes them with the same test, result and mode, and then selects the page the result
 * prefers. CalculateUIComponentsHeight adds or removes each data page depending on whether its
 * view reports data, and it runs again on load, on resize and on child PropertyChanged events. The
 * one result header is moved into the header panel of whichever tab is selected. The Initialize
 * and Reset entry points move to the UI thread and drop the call if the control is disposed or has
 * no handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;


namespace Agilent.LabDeviceToolkit.Xml
{
	/// <summary>
	/// Control to show Signal Diagnostic Result as Information, Table or ZedGraph Representation
	/// </summary>
	public partial class UIXMLResultView : UserControl, ILdtVisualStyleSupport, IVisibilityAware
	{
		/// <summary>
		/// Stored only in run mode; InitializeViewMode leaves it null, and Reset clears it.
		/// </summary>
		private TEST mCurrentTestXML;
		private TESTRESULT mCurrentTestResults;
		/// <summary>
		/// The result whose PropertyChanged event this control listens to; Initialize swaps the
		/// subscription and Dispose removes it.
		/// </summary>
		private RESULT mCurrentResult;
		/// <summary>
		/// Holds the tab that was selected when Reset ran, so the next Initialize can select it
		/// again if that page is back in the tab control; Initialize sets it to null at the end.
		/// </summary>
		private TabPage _lastSelectedTab = null;

        /// <summary>
        /// Kept so that CalculateUIComponentsHeight can apply the style again to a signal view when
        /// its tab is re-inserted.
        /// </summary>
        private LdtVisualStyle mVisualStyle = null;
        /// <summary>
        /// While false, TabSignals and uiSignalView are kept out of the tab control and skipped by
        /// Reset, Initialize, ApplyVisualStyle and the header move; TabSignals2 holds the signal
        /// page instead.
        /// </summary>
        private bool mUseAdditionalOldSignalTab = false;
        private DISPLAYLEVEL mDisplayLevel = DISPLAYLEVEL.Standard;
        /// <summary>
        /// These two flags are passed to uiSignal2View only inside Initialize, so a change takes
        /// effect at the next Initialize call.
        /// </summary>
        private bool _AllowSignalPopup = true;
        private bool _AllowSignalCSVExport = true;

		public UIXMLResultView()
		{
			InitializeComponent();
			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}

			// Registering the child views here means components.Dispose in Dispose also disposes
			// them, including a view that is a hidden direct child of this control rather than a
			// child of a tab page.
			components.Add(this.uiDiagnosticView);
			components.Add(this.uiResultHeader);
			components.Add(this.uiLimitView);
			components.Add(this.uiTableView);
			components.Add(this.uiSignalView);
            components.Add(this.uiSignal2View);

			//---- used to ensure correct remove and insert of tabs
			IntPtr h = this.tabControlDC.Handle;
			// Applies the default Standard level, which keeps the tab control hosted and puts the
			// result header into the General header panel.
			SetView();

			//-- we need to size the tables after we have been given the correct space
			//-- to position them
			this.Load += new System.EventHandler(UIXMLResultView_Load);
			this.Resize += new System.EventHandler(UIXMLResultView_Resize);
			// Each of these handlers calls CalculateUIComponentsHeight, so a view that gains or
			// loses data makes its tab appear or disappear.
			this.uiLimitView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(uiLimitView_PropertyChanged);

            if (mUseAdditionalOldSignalTab)
			    this.uiSignalView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(uiSignalView_PropertyChanged);
            else
            {
                // The old signal page is taken out of the tab control right away, so it is never
                // shown while the flag is false.
                if (TabExists(TabSignals))
                    RemoveTab(TabSignals);
            }

			this.uiSignal2View.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(uiSignal2View_PropertyChanged);
			this.uiTableView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(uiTableView_PropertyChanged);
			this.tabControlDC.SelectedIndexChanged += new System.EventHandler(tabControlDC_SelectedIndexChanged);
		}

		protected override void Dispose(bool disposing)
		{
            // Removing a handler with a new delegate instance works because delegates compare
            // equal when their target and method match.
            if (mUseAdditionalOldSignalTab)
			    this.uiSignalView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(uiSignalView_PropertyChanged);
            this.uiSignal2View.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(uiSignal2View_PropertyChanged);
            this.uiTableView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(uiTableView_PropertyChanged);  

			if (disposing)
			{
				// The tab control is disposed explicitly because in Light mode it is not in
				// Controls, and base.Dispose only disposes the controls that are.
				this.tabControlDC.Dispose();
			}

			if (disposing && components != null)
			{
				components.Dispose();
			}

			if (mCurrentResult != null)
			{
				// Without this, the result object would keep a reference to this disposed control
				// through its event.
				mCurrentResult.PropertyChanged -= new PropertyChangedEventHandler(Result_PropertyChanged);
			}

			base.Dispose(disposing);
		}

        /// <summary>
        /// Sets or gets the DisplayMode.
        /// </summary>
        public DISPLAYLEVEL DisplayMode
        {
            get { return mDisplayLevel; }
            // SetView runs only when the level actually changes; the child views pick up the new
            // level at the next Initialize.
            set { if (value != mDisplayLevel) { mDisplayLevel = value; SetView(); } }
        }

        /// <summary>
        /// Sets or gets whether the signal popup button is available
        /// </summary>
        public bool AllowSignalPopup
        {
            set { _AllowSignalPopup = value; }
            get { return _AllowSignalPopup; }
        }

        /// <summary>
        /// Sets or gets whether the Export Signals as CSV is available
        /// </summary>
        public bool AllowCSVExport
        {
            set { _AllowSignalCSVExport = value; }
            get { return _AllowSignalCSVExport; }
        }

        /// <summary>
        /// Sets or gets whether the SingleYAxis button is available
        /// </summary>
        public bool AllowSingleYAxisMode
        {
            get
            {
                // Returns false instead of throwing when the signal view does not exist.
                if (uiSignal2View == null)
                    return false;

                return uiSignal2View.AllowSingleYAxisMode;
            }
            set
            {
                if (uiSignal2View != null)
                    uiSignal2View.AllowSingleYAxisMode = value;
            }
        }

        private int visibilityLevel = 0;
        /// <summary>
        /// Forwards the level to the signal, diagnostic, limit and table views; the result header
        /// and the old signal view do not receive it.
        /// </summary>
        public int VisibilityLevel
        {
            set
            {
                visibilityLevel = value;
                if (uiSignal2View != null)
                    uiSignal2View.VisibilityLevel = value;
                if (uiDiagnosticView != null)
                    uiDiagnosticView.VisibilityLevel = value;
                if (uiLimitView != null)
                    uiLimitView.VisibilityLevel = value;
                if (uiTableView != null)
                    uiTableView.VisibilityLevel = value;
            }
            private get
            { return visibilityLevel; }
        }

        /// <summary>
        /// Write-only; sets only the signal legend culture, and does nothing while uiSignal2View is
        /// null.
        /// </summary>
        public CultureInfo ResultCultureInfo
        {
            set
            {
                if (uiSignal2View != null)
                    uiSignal2View.LegendCulture = value;
            }
        }

		protected override void OnSizeChanged(EventArgs e)
		{
			// base.OnSizeChanged is posted to the message loop, so the SizeChanged event fires
			// after the current layout pass; before the handle exists the base method is not
			// called at all.
			if (this.IsHandleCreated)
			{
				try
				{
					// BeginInvoke throws if the handle is destroyed while the call is being made;
					// that case is caught below and the event is dropped.
					this.BeginInvoke(new MethodInvoker(() => { base.OnSizeChanged(e); }));
				}
				catch (ObjectDisposedException)
				{
					//-- ignore it ----
				}
				catch (InvalidOperationException)
				{
                    //-- ignore it ----
				}
			}
		}

		/// <summary>
		/// Initialize the control for test mode
		/// </summary>
		/// <param name="testXML">Test definition</param>
		/// <param name="testResults">Test Results</param>
		/// <param name="testProcedure">Test procedure</param>
		public void InitializeRunMode(TEST testXML, TESTRESULT testResults, TestProcedure testProcedure)
		{
			if (this.InvokeRequired)
			{
				try
				{
					// Invoke blocks the worker thread until the UI thread has run
					// InitializeRunMode again with the same arguments.
					this.Invoke(new ThreadSafeDelegates.InitializeCallRunMode(InitializeRunMode), new object[] { testXML, testResults, testProcedure });
				}
				catch (ObjectDisposedException)
				{
					//-- ignore it ----
				}
				catch (InvalidOperationException)
				{
					//-- ignore it ----
				}
			}
			else
			{
				RESULT runResult = null;
				// The newest run is shown: with three results, Last() gives the third. A null or
				// empty collection leaves runResult null, and Initialize then clears the views and
				// shows no result.
				if (testResults != null && testResults.Count() > 0)
				{
					runResult = testResults.Last();
				}

				Initialize(testXML, runResult, true, testProcedure, testResults);
			}
		}

		/// <summary>
		/// Initialize the control for Result view
		/// </summary>
		/// <param name="testXML">TEST definition</param>
		/// <param name="resultIndex">Index of the result to show</param>
		public void InitializeViewMode(TEST testXML, int resultIndex)
		{
			if (this.InvokeRequired)
			{
				try
				{
					this.Invoke(new Action<TEST, int>(InitializeViewMode), new object[] { testXML, resultIndex });
				}
				catch (ObjectDisposedException)
				{
					//-- ignore it ----
				}
				catch (InvalidOperationException)
				{
					//-- ignore it ----
				}
			}
			else
			{
                RESULT resultToInitialize = null;
				// An index that is negative or not below RESULTS.Length, for example 5 with 5
				// results, leaves the result null instead of throwing, so the views are still
				// reset and initialized empty.
				if (testXML != null && testXML.RESULTS != null &&  resultIndex >= 0 && resultIndex < testXML.RESULTS.Length)
				{
                    resultToInitialize = testXML.RESULTS[resultIndex];
				}

                // runMode is false, so Initialize does not store the test or result collection,
                // and no procedure is passed on.
                Initialize(testXML, resultToInitialize, false, null, null);
			}
		}

		/// <summary>
		/// Resets the control 
		/// </summary>
		public void Reset()
		{
			if (this.InvokeRequired)
			{
                try
                {
                    this.Invoke(new MethodInvoker(() => { Reset(); }));
                }
                catch (ObjectDisposedException)
                {
                    //-- ignore it ----
                }
                catch (InvalidOperationException)
                {
                    //-- ignore it ----
                }
			}
			else
			{
				// Saved before the tabs are removed, because removing the selected page changes
				// SelectedTab.
				this._lastSelectedTab = this.tabControlDC.SelectedTab;

				this.uiResultHeader.Reset();
				this.uiDiagnosticView.Reset();
				this.uiLimitView.Reset();
				// Only the General page stays after a reset; CalculateUIComponentsHeight inserts
				// the other pages again once their views have data.
				if (TabExists(TabLimits))
				{
					this.RemoveTab(TabLimits);
				}

                if (mUseAdditionalOldSignalTab)
                {
                    this.uiSignalView.Reset();
                    if (TabExists(TabSignals))
				    {
					    RemoveTab(TabSignals);
				    }
				}

                this.uiSignal2View.Reset();
                if (TabExists(TabSignals2))
                {
                    RemoveTab(TabSignals2);
                }

				this.uiTableView.Reset();
				if (TabExists(TabTables))
				{
					this.RemoveTab(TabTables);
				}

				// mCurrentResult and its subscription are left alone here; Initialize replaces
				// them.
				this.mCurrentTestXML = null;
				this.mCurrentTestResults = null;
			}
		}

		#region ------- event handler --------
		private void UIXMLResultView_Load(object sender, EventArgs e)
		{
			// Tab visibility is worked out again once the control has its final size and parent.
			CalculateUIComponentsHeight();
		}

		/// <summary>
		/// We need to resize tables in case form size is changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UIXMLResultView_Resize(object sender, EventArgs e)
		{
			CalculateUIComponentsHeight();
		}
		private void uiSignalView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			CalculateUIComponentsHeight();
		}

        private void uiSignal2View_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			CalculateUIComponentsHeight();
		}
		private void uiTableView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			CalculateUIComponentsHeight();
		}

		private void tabControlDC_SelectedIndexChanged(object sender, EventArgs e)
		{
            // A control can have only one parent, so adding uiResultHeader to another header panel
            // takes it out of the one it was in. Index 0 is always TabGeneral because AddTab never
            // inserts at 0.
            if (tabControlDC.SelectedIndex == 0)
            {
                this.panelHeaderGeneral.Controls.Add(this.uiResultHeader);
            }
            else if (tabControlDC.SelectedIndex == tabControlDC.TabPages.IndexOf(TabLimits))
            {
                this.panelHeaderLimits.Controls.Add(this.uiResultHeader);
            }
            else if (tabControlDC.SelectedIndex == tabControlDC.TabPages.IndexOf(TabTables))
            {
                this.panelHeaderTables.Controls.Add(this.uiResultHeader);
            }
            else if (tabControlDC.SelectedIndex == tabControlDC.TabPages.IndexOf(TabSignals) && mUseAdditionalOldSignalTab)
            {
                this.panelHeaderSignals.Controls.Add(this.uiResultHeader);
            }
            else if (tabControlDC.SelectedIndex == tabControlDC.TabPages.IndexOf(TabSignals2))
            {
                this.panelHeaderSignals2.Controls.Add(this.uiResultHeader);
            }
        }

		private void uiLimitView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			CalculateUIComponentsHeight();
		}
		#endregion ------- event handler --------

		private void CalculateUIComponentsHeight()
		{
			if (this.InvokeRequired)
			{
				try
				{
					// Runs again synchronously on the UI thread; if the control has been disposed
					// or has no handle, the exception is caught and this pass is skipped.
					this.Invoke(new ThreadSafeDelegates.SimpleCall(CalculateUIComponentsHeight));
				}
				catch (ObjectDisposedException)
				{
					//-- ignore it ----
				}
				catch (InvalidOperationException)
				{
					//-- ignore it ----
				}
			}
			else
			{
				// Counts the data pages placed so far after General at index 0, so each page is
				// inserted straight after the ones before it. With no limits, and both signals and
				// tables present, Signals2 goes to index 1 and Tables to index 2; if limits are
				// present, they become 1, 2 and 3.
				int tabPageIndex = 0;

				if (this.uiLimitView.HasDataToShow)
				{
                    tabPageIndex++;
					if (!TabExists(TabLimits))
					{
                        // Insert keeps the fixed order General, Limits, Signals, Tables even when
                        // pages appear at different times.
                        AddTab(tabPageIndex, TabLimits);
					}
				}
				else
				{
					if (TabExists(TabLimits))
					{
						RemoveTab(TabLimits);
					}
				}

                if (mUseAdditionalOldSignalTab)
                {
                    if (this.uiSignalView.HasDataToShow)
                    {
                        tabPageIndex++;
                        if (!TabExists(TabSignals))
                        {
                            AddTab(tabPageIndex, TabSignals);
                            // The view may have been parked as a hidden direct child of this
                            // control, so it is moved back onto its page and placed at z-order 0
                            // ahead of the header panel.
                            TabSignals.Controls.Add(this.uiSignalView);
                            this.TabSignals.Controls.SetChildIndex(this.uiSignalView, 0);
                            this.uiSignalView.Visible = true;
                        }
                        this.uiSignalView.ApplyVisualStyle(mVisualStyle);
                    }
                    else
                    {
                        // The view is parked only if it is still on its tab page; if it is already
                        // a direct child, for example in Light mode, nothing changes.
                        if (this.Controls.IndexOf(this.uiSignalView) < 0)
                        {
                            this.Controls.Add(this.uiSignalView);
                            this.uiSignalView.Visible = false;
                            RemoveTab(TabSignals);
                        }
                    }
                }

                if (this.uiSignal2View.HasDataToShow)
                {
                    tabPageIndex++;
                    if (!TabExists(TabSignals2))
                    {
                        AddTab(tabPageIndex, TabSignals2);
                        TabSignals2.Controls.Add(this.uiSignal2View);
                        this.TabSignals2.Controls.SetChildIndex(this.uiSignal2View, 0);
                        this.uiSignal2View.Visible = true;
                    }
                    // Applied every time so that a page that has just been re-inserted matches the
                    // current style.
                    this.uiSignal2View.ApplyVisualStyle(mVisualStyle);
                }
                else
                {
                    // Adding the view to this.Controls takes it off TabSignals2; it is hidden so
                    // that it takes no space while its tab is gone.
                    if (this.Controls.IndexOf(this.uiSignal2View) < 0)
                    {
                        this.Controls.Add(this.uiSignal2View);
                        this.uiSignal2View.Visible = false;
                        RemoveTab(TabSignals2);
                    }
                }

				if (this.uiTableView.HasDataToShow)
				{
                    tabPageIndex++;
					if (!TabExists(TabTables))
					{
						AddTab(tabPageIndex, TabTables);
					}
				}
				else
				{
					if (TabExists(TabTables))
					{
						RemoveTab(TabTables);
					}
				}
			}
		}

        private bool TabExists(TabPage tabPage)
		{
			// IndexOf returns -1 for a page that is not in the collection, which also makes a null
			// page count as missing.
			return (this.tabControlDC.TabPages.IndexOf(tabPage) >= 0);
		}

		private void AddTab(int index, TabPage tabPage)
		{
			this.tabControlDC.TabPages.Insert(index, tabPage);
		}

		private void RemoveTab(TabPage tabPage)
		{
			this.tabControlDC.TabPages.Remove(tabPage);
		}

		/// <summary>
		/// Sets the View by the enabled/disabled display modes
		/// </summary>
		private void SetView()
		{
			// Light mode drops every data page and the tab control itself, and shows only the
			// header and procedure panels directly on this control.
			if (mDisplayLevel == DISPLAYLEVEL.Light)
			{
				if (TabExists(TabTables))
				{
                    RemoveTab(TabTables);
				}

                if (TabExists(TabSignals))
				{
                    RemoveTab(TabSignals);
				}

                if (TabExists(TabSignals2))
                {
                    RemoveTab(TabSignals2);
                }

                if (TabExists(TabLimits))
				{
					RemoveTab(TabLimits);
				}

				// remove tab control out of the result view and add signal and general view directly 
				// we need only general tab
				if (this.Controls.IndexOf(this.tabControlDC) >= 0)
				{
					this.Controls.Remove(this.tabControlDC);
                    if (mUseAdditionalOldSignalTab)
                    {
                        if (this.Controls.IndexOf(this.uiSignalView) < 0)
                        {
                            // Signal views that would otherwise leave with the tab control stay
                            // parented here, hidden.
                            this.Controls.Add(this.uiSignalView);
                            this.uiSignalView.Visible = false;
                        }
                    }
                    if (this.Controls.IndexOf(this.uiSignal2View) < 0)
                    {
                        this.Controls.Add(this.uiSignal2View);
                        this.uiSignal2View.Visible = false;
                    }

					// The panels are re-parented out of TabGeneral; adding them to this control
					// removes them from the tab page.
					this.Controls.Add(this.panelProcedureResult);
					this.Controls.Add(this.panelHeaderGeneral);
				}
			}
			else if (this.Controls.IndexOf(this.tabControlDC) < 0)
			{
				// Leaving Light mode hosts the tab control again at z-order 0 and moves the
				// General panels back into their tab; the data pages come back through
				// CalculateUIComponentsHeight.
				this.Controls.Add(tabControlDC);
				this.Controls.SetChildIndex(this.tabControlDC, 0);
				
				this.TabGeneral.Controls.Add(this.panelHeaderGeneral);
				this.TabGeneral.Controls.Add(this.panelProcedureResult);
				// The procedure panel is placed at child index 0, in front of the header panel,
				// which sets the order in which docked layout handles them.
				this.TabGeneral.Controls.SetChildIndex(this.panelProcedureResult, 0);
			}

            // Makes sure that the header always starts on the General header panel, whichever tab
            // last held it.
            if (this.panelHeaderGeneral.Controls.IndexOf(this.uiResultHeader) < 0)
            {
                this.panelHeaderGeneral.Controls.Add(this.uiResultHeader);
            }
        }

		/// <summary>
		/// Initialize the Control
		/// </summary>
		/// <param name="runMode"></param>
		internal void Initialize(TEST testXML, RESULT result, bool runMode, TestProcedure testProcedure, TESTRESULT testResults)
		{
			// Reset runs first so that every view and tab starts empty and the current tab is
			// saved before the pages are removed.
			Reset();

			if (runMode)
			{
				this.mCurrentTestXML = testXML;
				this.mCurrentTestResults = testResults;
			}

			this.uiResultHeader.Initialize(testXML, result, runMode, testResults);

            uiDiagnosticView.DisplayMode = mDisplayLevel;
			uiDiagnosticView.Initialize(testXML, result, runMode, testProcedure, testResults);

			// In run mode at the Light level, the limit, signal and table views are not
			// initialized and stay reset; in view mode they are always filled.
			if (!runMode || (mDisplayLevel != DISPLAYLEVEL.Light))
			{
				this.uiLimitView.Initialize(testXML, result, runMode, testResults);
			}

			if (mDisplayLevel != DISPLAYLEVEL.Light || !runMode)
			{
                if (mUseAdditionalOldSignalTab)
                {
				    this.uiSignalView.DisplayMode = mDisplayLevel;
				    this.uiSignalView.Initialize(testXML, result, runMode, testResults);
                }
                this.uiSignal2View.DisplayMode = mDisplayLevel;
                // The popup and CSV flags are pushed before Initialize so that the view builds its
                // controls with them.
                this.uiSignal2View.AllowSignalPopup = this._AllowSignalPopup;
                this.uiSignal2View.AllowCSVExport = this._AllowSignalCSVExport;
				this.uiSignal2View.Initialize(testXML, result, runMode, testResults);
			}

			if (mDisplayLevel != DISPLAYLEVEL.Light || !runMode)
			{
				this.uiTableView.DisplayMode = mDisplayLevel;
				this.uiTableView.Initialize(testXML, result, runMode, testResults);
			}

            if (mCurrentResult != null)
			{
				mCurrentResult.PropertyChanged -= new PropertyChangedEventHandler(Result_PropertyChanged);
			}

			mCurrentResult = result;
			if (mCurrentResult != null)
			{
				mCurrentResult.PropertyChanged += new PropertyChangedEventHandler(Result_PropertyChanged);
				// Calls the handler directly, so the preferred page is selected at once instead of
				// only when the result changes later.
				Result_PropertyChanged(mCurrentResult, new PropertyChangedEventArgs("PREFERRED_PAGE"));
			}
			else
			{
				// Without a result, the saved tab is used if it exists again, and TabGeneral
				// otherwise.
				if (_lastSelectedTab != null && TabExists(_lastSelectedTab))
				{
					tabControlDC.SelectedTab = _lastSelectedTab;
				}
				else
				{
					tabControlDC.SelectedTab = this.TabGeneral;
				}
			}
			this._lastSelectedTab = null;
			// Runs last so that the data pages match what each view now reports.
			this.CalculateUIComponentsHeight();
		}

		private void Result_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// Blocks the caller until the handler has run on the UI thread.
				this.Invoke(new Action(() => { Result_PropertyChanged(sender, e); }));
				return;
			}

			if (e.PropertyName == "PREFERRED_PAGE")
			{
				// Only acts while the tab control is hosted; in Light mode there are no pages to
				// select.
				if (Controls.IndexOf(this.tabControlDC) >= 0)
				{
					// A saved tab takes priority over the result's preferred page.
					if (_lastSelectedTab != null && TabExists(_lastSelectedTab))
					{
						tabControlDC.SelectedTab = _lastSelectedTab;
					}
					else
					{
						PREFERRED_PAGE result = PREFERRED_PAGE.General;
						if (mCurrentResult != null)
						{
							result = mCurrentResult.PREFERRED_PAGE;
						}
						switch (result)
						{
							case PREFERRED_PAGE.General:
								tabControlDC.SelectedTab = this.TabGeneral;
								break;

							case PREFERRED_PAGE.Limits:
								tabControlDC.SelectedTab = this.TabLimits;
								break;

							// The Signals preference selects TabSignals2, not the old signal page.
							case PREFERRED_PAGE.Signals:
								tabControlDC.SelectedTab = this.TabSignals2;
								break;

							case PREFERRED_PAGE.Tables:
								tabControlDC.SelectedTab = this.TabTables;
								break;
						}
					}
				}
			}
		}

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            mVisualStyle = visualStyle;

            if (mVisualStyle != null)
            {
                // Writes a fixed color into the given style's TestResult before it is read; since
                // that color is never Transparent, the block below always runs when a style is
                // given.
                mVisualStyle.TestResult.BackColor = Color.FromArgb(240, 242, 247);
                this.BackColor = mVisualStyle.Global.BackColor;

                if (mVisualStyle.TestResult.BackColor != Color.Transparent)
                {
                    TabGeneral.BackColor = mVisualStyle.TestResult.BackColor;
                    TabLimits.BackColor = mVisualStyle.TestResult.BackColor;
                    if (mUseAdditionalOldSignalTab)
                    {
                        TabSignals.BackColor = mVisualStyle.TestResult.BackColor;
                    }
                    TabSignals2.BackColor = mVisualStyle.TestResult.BackColor;
                    TabTables.BackColor = mVisualStyle.TestResult.BackColor;
                }
            }

            // A null style is still passed to each child view; only the tab and background colors
            // are skipped.
            if (mUseAdditionalOldSignalTab)
            {
                uiSignalView.ApplyVisualStyle(mVisualStyle);
            }
            uiSignal2View.ApplyVisualStyle(mVisualStyle);
            uiResultHeader.ApplyVisualStyle(mVisualStyle);
            uiDiagnosticView.ApplyVisualStyle(mVisualStyle);
            uiLimitView.ApplyVisualStyle(mVisualStyle);
            uiTableView.ApplyVisualStyle(mVisualStyle);
        }
    }
}
