/*
 * Shows a user control for reviewing the stored results of a TESTSET. The combo box holds one
 * owner-drawn entry per test that has a RESULTS array. Selecting an entry calls ShowTest, which
 * rebuilds a numbered menu of that test's results and clicks its last item. The click handler
 * records the chosen result index and loads that result into the embedded result view. An optional
 * grid below the result view lists the test set's log history. The result view must exist before
 * any combo entry is selected, because selection runs ShowTest at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using static Agilent.LabDeviceToolkit.Automation;
using Agilent.InstrDiag;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.InstrDiag
{
	public partial class LdtTestReview : UserControl, ILdtVisualStyleSupport
	{
		#region local variables
		/// <summary>
		/// The initial 160 is overwritten in CreateLDTReviewTestUI, first with 100 and then with
		/// the measured widest entry plus 40, before the constructor applies it.
		/// </summary>
		private int _cmbTestsWidth = 160;
		/// <summary>
		/// Holds the help file path of the last shown test that had one; a test without one leaves
		/// the earlier value in place.
		/// </summary>
		private string _helpFile = null;


		/// <summary>
		/// Created in CreateLDTReviewTestUI; the parameterless constructor alone leaves it null.
		/// </summary>
		UIXMLResultView _uiResView = null;

		TESTSET _currentTestSet;
		/// <summary>
		/// Zero-based index of the displayed result; stays -1 until a result menu item is clicked.
		/// </summary>
		int _currentResultIndex = -1;

		/// <summary>
		/// Kept so that ShowTest can reapply the style after the result view is reloaded for
		/// another test.
		/// </summary>
		LdtVisualStyle _visualStyle;
		#endregion

		#region Constructors and Initialization
		public LdtTestReview()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Constructs an LdtTestReview used to review the test results
		/// stored in the specified TestSet Object.  
		/// </summary>
		/// <param name="testSet"></param>
		public LdtTestReview(TESTSET testSet, string testID)
			: this()
		{
            _currentTestSet = testSet;
			// Filling the combo box here selects an entry, which fires SelectedIndexChanged and
			// ShowTest before the owner-draw settings below are in place.
			CreateLDTReviewTestUI(testSet, testID);

			// Owner Draw Test combo box with images
			this.cmbTests.ComboBox.DrawMode = DrawMode.OwnerDrawVariable;
			this.cmbTests.ComboBox.DrawItem += new DrawItemEventHandler(this.ComboBox_DrawItem);
			cmbTests.ComboBox.Width = _cmbTestsWidth;
		}
		#endregion


		public Agilent.LabDeviceToolkit.Xml.TEST SelectedTest
		{
			get
			{
				if (_currentTestSet == null)
					return null;
				if (!(cmbTests.SelectedItem is LdtTestReviewComboBoxItem))
					return null;
				// Uses the item's implicit conversion to TEST.
				Agilent.LabDeviceToolkit.Xml.TEST t =
					(cmbTests.SelectedItem as LdtTestReviewComboBoxItem);

				return t;
			}
		}

		public int SelectedResultIndex
		{
			get
			{
				return _currentResultIndex;
			}
		}

		/// <summary>
		/// Applies the specified visual style to all of child components contained int this control.
		/// </summary>
		/// <param name="visualStyle"></param>
		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			// A null style skips styling but still forces the flat style and stores null, so
			// ShowTest stops reapplying any earlier style.
			if (visualStyle != null)
			{
				visualStyle.ApplyVisualStyle(this);
				if (_uiResView != null)
				{
					_uiResView.ApplyVisualStyle(visualStyle);
				}
			}
			// Set after the visual style is applied, so the combo box stays Standard whatever the
			// style set.
			this.cmbTests.FlatStyle = FlatStyle.Standard;

			_visualStyle = visualStyle;
		}
		/// <summary>
		/// Print the currently displayed result.
		/// </summary>
		public void PrintResult()
		{
			if (_currentTestSet == null)
				return;
			
            if (!(cmbTests.SelectedItem is LdtTestReviewComboBoxItem))
                return;

            Agilent.LabDeviceToolkit.Xml.TEST t = 
                (cmbTests.SelectedItem as LdtTestReviewComboBoxItem);

			// The index is -1 if no result menu item has been clicked yet.
			_currentTestSet.PrintResults(t.Id, _currentResultIndex, null);
		}

        #region private helper functions
        private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index -1 means there is no item to paint, so only the background is drawn.
            if (e.Index == -1)
                return;
            LdtTestReviewComboBoxItem item = cmbTests.Items[e.Index] as LdtTestReviewComboBoxItem;
            if (item == null)
                return;
            // The image sits at the entry's left edge, and the text below starts 16 pixels to its
            // right.
            e.Graphics.DrawImage(item.Image, e.Bounds.Left, e.Bounds.Top);           
            if ((e.State & DrawItemState.Focus) != 0)
                e.DrawFocusRectangle();
            // The highlight text brush is used only for the selected entry in a focused or
            // selected state, to contrast with the background drawn by DrawBackground; other cases
            // use the control's fore color through a brush that is disposed after each draw.
            if (cmbTests.SelectedIndex == e.Index)
            {
                if ((e.State & DrawItemState.Focus) != 0 || (e.State & DrawItemState.Selected) != 0)
                {
                    e.Graphics.DrawString(item.ToString(), cmbTests.Font,
                               System.Drawing.SystemBrushes.HighlightText,
                               e.Bounds.Location.X + 16,
                               e.Bounds.Location.Y);
                }
                else
                    using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(cmbTests.ForeColor))
                        e.Graphics.DrawString(item.ToString(), cmbTests.Font,
                                textBrush,
                                e.Bounds.Location.X + 16,
                                e.Bounds.Location.Y);
            }
            else
                using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(cmbTests.ForeColor))
                    e.Graphics.DrawString(item.ToString(), cmbTests.Font,
                               textBrush,
                               e.Bounds.Location.X + 16,
                               e.Bounds.Location.Y);

        }

		/// <summary>
		/// builds the UI necessary to display a test program and its results
		/// </summary>
		private void CreateLDTReviewTestUI(TESTSET testSet, string testID)
		{
			// Created before the combo box is filled, because selecting an entry runs ShowTest,
			// which uses this view.
			_uiResView = new UIXMLResultView();
			_uiResView.DisplayMode = DISPLAYLEVEL.Advanced;

			_uiResView.Dock = DockStyle.Fill;
			ldtPanel.Controls.Add(_uiResView);
			_uiResView.Show();

			cmbTests.Items.Clear();
            // This width is kept as the final value only when there is no test set or test list.
            _cmbTestsWidth = 100;
            bool showSBResults = false;
            int maxItemSize = 18; // initial value

			if (testSet != null && testSet.Tests != null)
			{
                LdtTestReviewComboBoxItem comboBoxItem;
                int textSize;
				foreach (Agilent.LabDeviceToolkit.Xml.TEST t in testSet.Tests)
				{
					// Tests with a null RESULTS array are left out, while a test with an empty
					// array is still listed.
					if (t.RESULTS != null)
					{
                        comboBoxItem = new LdtTestReviewComboBoxItem(t);
						cmbTests.Items.Add(comboBoxItem);
                        // Each entry needs its text width plus 38; for example, text 100 pixels
                        // wide gives 138, and the combo box becomes 178.
                        textSize = TextRenderer.MeasureText(comboBoxItem.ToString(), cmbTests.Font).Width;
                        if (textSize + 38 > maxItemSize)
                            maxItemSize = textSize + 38;

                        // Each matching ID selects again, so if several tests share the ID, the
                        // last one stays selected.
                        if (t.ID == testID)
							cmbTests.SelectedItem = comboBoxItem;

                        // The result menu button is shown only if some listed test has more than
                        // one result.
                        showSBResults = showSBResults || t.RESULTS.Length > 1;
					}
				}
                _cmbTestsWidth = maxItemSize + 40;
				// Falls back to the first entry when no test matched testID.
				if (cmbTests.SelectedItem == null && cmbTests.Items.Count > 0)
					cmbTests.SelectedIndex = 0;
            }
			else 
				ShowTest(null);

            sbtnResults.Visible = showSBResults;

            // The log grid appears only when a history exists and the test set asks for it;
            // otherwise its panel collapses, giving the result view the full area.
            if (testSet != null && testSet.LOGLINE_HISTORY != null && testSet.SHOWLOG)
            {
                dgvLogEntries.Visible = true;
                splitReviewLogs.Panel2Collapsed = false; 
                foreach (Agilent.LabDeviceToolkit.Xml.LOG_ENTRY log in testSet.LOGLINE_HISTORY)
                {
                    switch (log.LOG_CATEGORY)
                    {
                        case LOG_CATEGORY.LogError:
                            // The first cell carries the category word and a background color by
                            // category, and timestamps are shown in local time.
                            int rIndex = dgvLogEntries.Rows.Add("Error", log.LOG_SOURCE,
                                log.LOG_TIMESTAMP.ToLocalTime(), log.LOG_MESSAGE);
                            dgvLogEntries.Rows[rIndex].Cells[0].Style.BackColor = Color.Red;
                            break;
                        case LOG_CATEGORY.LogWarning:
                            int wIndex = dgvLogEntries.Rows.Add("Warning", log.LOG_SOURCE,
                                log.LOG_TIMESTAMP.ToLocalTime(), log.LOG_MESSAGE);
                            dgvLogEntries.Rows[wIndex].Cells[0].Style.BackColor = Color.Yellow;
                            break;
                        case LOG_CATEGORY.LogMessage:
                            int mIndex = dgvLogEntries.Rows.Add("Message", log.LOG_SOURCE,
                               log.LOG_TIMESTAMP.ToLocalTime(), log.LOG_MESSAGE);
                            dgvLogEntries.Rows[mIndex].Cells[0].Style.BackColor = Color.Green;
                            break;
                        default:
                            // Any other category puts a 1×1 bitmap in the category cell and sets
                            // no color.
                            dgvLogEntries.Rows.Add(new Bitmap(1, 1), log.LOG_SOURCE,
                               log.LOG_TIMESTAMP.ToLocalTime(), log.LOG_MESSAGE);
                            break;
                    }
                }
            }
            else
            {
                dgvLogEntries.Visible = false;
                splitReviewLogs.Panel2Collapsed = true; 
            }

		}

		/// <summary>
		/// sets up the UI to support review of a specific LDT Test Result
		/// </summary>
		/// <param name="t"></param>
		private void ShowTest(TEST t)
		{
			if (t == null)
			{
				// With no test, the view is cleared and the title shows only the product name.
				_uiResView.Reset();
				this.Text = string.Format(CultureInfo.CurrentUICulture, "{0}", Application.ProductName);
				return;
			}

			string HelpFilePath = string.Empty;
			if (t.HELPFILE != null)
			{
				HelpFilePath = t.HELPFILE.HELPFILEPATH;
				_helpFile = HelpFilePath;
			}

			string labelString = t.NAME;
			// The localized name is used whenever it is non-empty.
			if (!string.IsNullOrEmpty(t.NAME_LOCALIZED))
			{
				labelString = t.NAME_LOCALIZED;
			}

			if (t.RESULTS.Length > 0)
			{
                foreach (ToolStripMenuItem tsmi in sbtnResults.DropDownItems)
                {
                    // Handlers are detached before the old items are cleared.
                    tsmi.Click -= resultMenuItem_Click;
                }
                sbtnResults.DropDownItems.Clear();

				int resIndex = 0;
                ToolStripMenuItem lastMenuItem = null;

				foreach (RESULT r in t.RESULTS)
				{
					resIndex++;
                    // Menu text is the 1-based result number, which resultMenuItem_Click parses
                    // back into the zero-based index.
                    ToolStripMenuItem resultMenuItem = new ToolStripMenuItem(resIndex.ToString());
                    resultMenuItem.Click += new EventHandler(resultMenuItem_Click);
                    sbtnResults.DropDownItems.Add(resultMenuItem);
                    lastMenuItem = resultMenuItem;					
				}

				// The title always uses the stop time of the first result, RESULTS[0].
				this.Text = string.Format(CultureInfo.CurrentUICulture,
					"{0} - {1}: {2} {3}", Application.ProductName, labelString,
					t.RESULTS[0].TESTSTOPTIME.ToShortDateString(),
					t.RESULTS[0].TESTSTOPTIME.ToShortTimeString());

                // Clicking the last menu item loads the latest result through
                // resultMenuItem_Click.
                if (lastMenuItem != null)
                    lastMenuItem.PerformClick();
                else
                    sbtnResults.Visible = false;
			}
			else
			{
				_uiResView.Reset();
				this.Text = string.Format(CultureInfo.CurrentUICulture,
					"{0} - {1}", Application.ProductName, labelString);
			}

			// Reapplied because the view has just been reset or reloaded.
			if (_visualStyle != null)
				_uiResView.ApplyVisualStyle(_visualStyle);
		}

        void resultMenuItem_Click(object sender, EventArgs e)
        {
            if (!(cmbTests.SelectedItem is LdtTestReviewComboBoxItem))
                return;

            ToolStripItem tsi = sender as ToolStripItem;
            if (tsi != null)
            {
                // Menu text "3" gives index 2, and the button text below receives 3 and the menu
                // item count.
                _currentResultIndex = Convert.ToInt32(tsi.Text) - 1;
                _uiResView.AllowSignalPopup = false;
                _uiResView.InitializeViewMode(
                    (cmbTests.SelectedItem as LdtTestReviewComboBoxItem).Test, _currentResultIndex);
                sbtnResults.Text = string.Format(
                    CultureInfo.CurrentUICulture, Strings.CurrentIndexOfCount,
                    _currentResultIndex+1, sbtnResults.DropDownItems.Count);
            }
        }
		#endregion
        #region events


        private void sbtnResults_ButtonClick(object sender, EventArgs e)
        {
            // Clicking the main part of the split button opens the same list as its arrow.
            sbtnResults.ShowDropDown();
        }


		#endregion


		private void cmbTests_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selections that are not review items are ignored, and ShowTest receives the test
			// through the implicit conversion.
			if (cmbTests.SelectedItem is LdtTestReviewComboBoxItem)
			{
				Agilent.LabDeviceToolkit.Xml.TEST t =
					(cmbTests.SelectedItem as LdtTestReviewComboBoxItem);
				ShowTest(t);
			}
		}
	}
}
