/*
 * Hosts a result view under a navigator panel with a result spinner and three print buttons, all
 * filled from one test-set XML and one test XML. Callers pass either a live test object or the two
 * XML objects to an Initialize overload. Both overloads fill the shared fields and then run
 * InitializeView, which sets the spinner range, the print buttons and the visibility of the
 * navigator panel. It then prepares the view either for a running test or for browsing a stored
 * result. Moving the spinner redraws the chosen result and raises ResultIndexChanged, and each
 * print button passes different IDs to the test set's PrintResults.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Xml.Reporting;
using TEST = Agilent.LabDeviceToolkit.Xml.TEST;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit
{
	public class UIResultControl : System.Windows.Forms.UserControl, ILdtVisualStyleSupport
	{
		#region Constructor, Initialize and Reste

		public UIResultControl()
		{
			InitializeComponent();
			
			PanelRuns.Visible = false;

			// The result views get their handles on this (the interface) thread, so that results
			// a test reports from its own thread are passed to it by the views' Invoke.
			CreateHandles(this);
		}

		private static void CreateHandles(Control control)
		{
			// Reading Handle creates the native window if it does not exist yet, and the recursion
			// does the same for every nested child control.
			IntPtr handle = control.Handle;
			foreach (Control child in control.Controls)
				CreateHandles(child);
		}


		/// <summary>
		/// Keeps the live test as well as its XML, so that TestRunning can later call
		/// InitializeView again and run mode can read the test's result and procedure.
		/// </summary>
		public void Initialize(LdtBase currentTest)
		{
			_currentTest = currentTest;
			_currentTestXML = currentTest.TestXML;
			_currentTestSetXML = currentTest.TestSetXML;
			
			InitializeView();
		}


		/// <summary>
		/// Sets only the XML fields and leaves _currentTest as it was.
		/// </summary>
		public void Initialize(TESTSET testSetXML, TEST testXML)
		{
			_currentTestXML = testXML;
			_currentTestSetXML = testSetXML;
			
			InitializeView();
		}


		public void Reset()
		{
			// After this, setting TestRunning only stores the flag, because the setter
			// re-initialises only when _currentTest is set.
			_currentTest = null;
			resultView.Reset();
		}


		public void SetDisplayMode(DISPLAYLEVEL displayLevel)
		{
			resultView.DisplayMode = displayLevel;
		}


		private void InitializeView()
		{
			resultView.VisibilityLevel = Globals.gAppConf.VisibilityLevel;

			// Stays -1 when RESULTS is null, so that the navigator controls are disabled further
			// down.
			int actualResultCount = -1;
			btnPrintResult.Visible = _currentTestSetXML.SHOWPRINT;
			btnPrintTest.Visible = _currentTestSetXML.SHOWPRINT;
			btnPrintTestset.Visible = _currentTestSetXML.SHOWPRINT;

			if (_currentTestXML.RESULTS != null)
			{
				// change value of control only when there are results, otherwise an exception is thrown
				upDownNumberOfResults.ValueChanged -= upDownNumberOfResults_ValueChanged;

				// adjust number of results
				actualResultCount = _currentTestXML.RESULTS.Length;
				// The handler is detached above, so these assignments do not redraw the view or
				// raise ResultIndexChanged. Maximum is set before Value so that the new value is
				// in range. For 3 results, the spinner gets 1..3 and shows 3, and the label reads
				// "of 3". For an empty array, the range is 1..1 and the label reads "of 0".
				upDownNumberOfResults.Maximum = Math.Max(actualResultCount, 1);
				upDownNumberOfResults.Minimum = 1;
				upDownNumberOfResults.Value = Math.Max(actualResultCount, 1);
				upDownNumberOfResults.ValueChanged += 
					(upDownNumberOfResults_ValueChanged);
				
				labelNumberOfResults.Text = "of " + actualResultCount.ToString();
			}

			if (_testRunning)
			{
				SetItemState(false);
				resultView.InitializeRunMode(_currentTestXML, _currentTest.TestResult, _currentTest.Procedure);
			}
			else
			{
				// Get the cul informatin from first environment in XML.
				try
				{
					if (_currentTestSetXML.TESTENVIRONMENTS != null
						&& _currentTestSetXML.TESTENVIRONMENTS.Length > 0
						&& _currentTestSetXML.TESTENVIRONMENTS[0].UICulture != null)
					{
						resultView.ResultCultureInfo =
							new System.Globalization.CultureInfo(_currentTestSetXML.TESTENVIRONMENTS[0].UICULTURE);
					}
				}
				catch
				{
					// Ignore not valid setting, use the default.
				}

				// The spinner is 1-based and the view index is 0-based, so 3 results open index 2,
				// the most recent one.
				resultView.InitializeViewMode(_currentTestXML, actualResultCount - 1);
				if (actualResultCount > 0)
				{
					PanelRuns.Visible = _currentTestSetXML.SHOWRESULTNAVIGATOR;
					SetItemState(true);
				}
				else
				{
					SetItemState(false);
				}

				// Runs after the branch above and overrides both PanelRuns.Visible and the state
				// of the print-testset button set there.
				SetPrintAllTestsButton();
			}

		}


		private void SetPrintAllTestsButton()
		{
			// The panel is shown only if some test in the whole set has results and both SHOWPRINT
			// and SHOWRESULTNAVIGATOR are true.
			PanelRuns.Visible = (AreThereAnyResultsAvailable()
				&& _currentTestSetXML.SHOWPRINT
				&& _currentTestSetXML.SHOWRESULTNAVIGATOR);

			btnPrintTestset.Enabled = (PanelRuns.Visible);
			btnPrintTestset.Visible = (PanelRuns.Visible);
		}


		/// <summary>
		/// Any exception while walking the tests is swallowed and counts as no results.
		/// </summary>
		private bool AreThereAnyResultsAvailable()
		{
			try
			{
				foreach (TEST testXML in _currentTestSetXML.Tests)
				{
					if (testXML.RESULTS != null
						&& testXML.RESULTS.Length > 0)
					{
						return true;
					}
				}
			}
			catch
			{
			}
			return false;
		}

		private void SetItemState(bool enabled)
		{
			upDownNumberOfResults.Enabled = enabled;
			btnPrintResult.Enabled = enabled;
			btnPrintTest.Enabled = enabled;
			btnPrintTestset.Enabled = enabled;
		}
		#endregion


		#region Public Properties
		[Browsable(false)]
		public bool TestRunning
		{
			get { return _testRunning; }
			set { _testRunning = value; if (_currentTest != null) InitializeView(); }
		}
		#endregion


		#region Event handling Code
		public event EventHandler<ResultIndexChangedEventArgs> ResultIndexChanged;

		/// <summary>
		/// The spinner value 2 selects index 1. The view is redrawn before subscribers hear of the
		/// change.
		/// </summary>
		private void upDownNumberOfResults_ValueChanged(object sender, EventArgs e)
		{
			resultView.InitializeViewMode(_currentTestXML, Convert.ToInt32(upDownNumberOfResults.Value - 1, System.Globalization.CultureInfo.InvariantCulture));

			if (ResultIndexChanged != null)
			{
				ResultIndexChanged(this, new ResultIndexChangedEventArgs(_currentTestXML, Convert.ToInt32(upDownNumberOfResults.Value - 1, System.Globalization.CultureInfo.InvariantCulture)));
			}
		}

		private void btnPrintResult_Click(object sender, System.EventArgs e)
		{
			// Prints only the result selected in the spinner, using the same 1-to-0 index shift as
			// the view.
			_currentTestSetXML.PrintResults(
				new InitReportSettings
				{
					TestID = _currentTestXML.Id,
					ResultID = (int)(upDownNumberOfResults.Value - 1),
					PrintNamedValues = true,
					PrintValues = true,
					PrintSteps = true,
					PrintSignals = true,
					ParentPanel = null,
					VisibilityLevel = Globals.gAppConf.VisibilityLevel
				}
			);
		}

		private void btnPrintTest_Click(object sender, System.EventArgs e)
		{
			// Same settings as Print Result, except that ResultID is -1 instead of the selected
			// index.
			_currentTestSetXML.PrintResults(
				new InitReportSettings
				{
					TestID = _currentTestXML.Id,
					ResultID = -1,
					PrintNamedValues = true,
					PrintValues = true,
					PrintSteps = true,
					PrintSignals = true,
					ParentPanel = null,
					VisibilityLevel = Globals.gAppConf.VisibilityLevel
				}
			);
		}

		private void btnPrintTestset_Click(object sender, System.EventArgs e)
		{
			// Same settings, with -1 for both TestID and ResultID.
			_currentTestSetXML.PrintResults(
				new InitReportSettings
				{
					TestID = -1,
					ResultID = -1,
					PrintNamedValues = true,
					PrintValues = true,
					PrintSteps = true,
					PrintSignals = true,
					ParentPanel = null,
					VisibilityLevel = Globals.gAppConf.VisibilityLevel
				}
			);
		}		
		#endregion
		

		#region Visual Style Handling
		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			// A null style is ignored. Otherwise the shared style is applied first, and the
			// background colors below then override whatever it set.
			if (visualStyle != null)
			{
				visualStyle.ApplyVisualStyle(this);

				this.BackColor = visualStyle.AutomationTree.BackColor;
				PanelRuns.BackColor = visualStyle.AutomationTree.BackColor;
				// The labels copy the panel's new color so they blend with it.
				labelNumberOfResults.BackColor = PanelRuns.BackColor;
				labelResults.BackColor = PanelRuns.BackColor;
			}
		}
		#endregion


		#region Windows Form Designer generated code
		internal Agilent.LabDeviceToolkit.Xml.UIXMLResultView resultView;
		internal System.Windows.Forms.Label labelResults;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void InitializeComponent()
		{
			this.PanelRuns = new System.Windows.Forms.Panel();
			this.btnPrintTestset = new System.Windows.Forms.Button();
			this.btnPrintTest = new System.Windows.Forms.Button();
			this.btnPrintResult = new System.Windows.Forms.Button();
			this.labelNumberOfResults = new System.Windows.Forms.Label();
			this.upDownNumberOfResults = new System.Windows.Forms.NumericUpDown();
			this.labelResults = new System.Windows.Forms.Label();
			this.resultView = new Agilent.LabDeviceToolkit.Xml.UIXMLResultView();
			this.PanelRuns.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownNumberOfResults)).BeginInit();
			this.SuspendLayout();
			// 
			// PanelRuns
			// 
			this.PanelRuns.BackColor = System.Drawing.SystemColors.ControlDark;
			this.PanelRuns.Controls.Add(this.btnPrintTestset);
			this.PanelRuns.Controls.Add(this.btnPrintTest);
			this.PanelRuns.Controls.Add(this.btnPrintResult);
			this.PanelRuns.Controls.Add(this.labelNumberOfResults);
			this.PanelRuns.Controls.Add(this.upDownNumberOfResults);
			this.PanelRuns.Controls.Add(this.labelResults);
			this.PanelRuns.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelRuns.Location = new System.Drawing.Point(0, 0);
			this.PanelRuns.Name = "PanelRuns";
			this.PanelRuns.Padding = new System.Windows.Forms.Padding(0, 10, 0, 10);
			this.PanelRuns.Size = new System.Drawing.Size(647, 40);
			this.PanelRuns.TabIndex = 2;
			// 
			// btnPrintTestset
			// 
			this.btnPrintTestset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrintTestset.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnPrintTestset.Location = new System.Drawing.Point(541, 5);
			this.btnPrintTestset.Name = "btnPrintTestset";
			this.btnPrintTestset.Size = new System.Drawing.Size(100, 30);
			this.btnPrintTestset.TabIndex = 5;
			this.btnPrintTestset.Text = "Print All Tests";
			this.btnPrintTestset.UseVisualStyleBackColor = true;
			this.btnPrintTestset.Click += new System.EventHandler(this.btnPrintTestset_Click);
			// 
			// btnPrintTest
			// 
			this.btnPrintTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrintTest.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnPrintTest.Location = new System.Drawing.Point(435, 5);
			this.btnPrintTest.Name = "btnPrintTest";
			this.btnPrintTest.Size = new System.Drawing.Size(100, 30);
			this.btnPrintTest.TabIndex = 4;
			this.btnPrintTest.Text = "Print Test";
			this.btnPrintTest.UseVisualStyleBackColor = true;
			this.btnPrintTest.Click += new System.EventHandler(this.btnPrintTest_Click);
			// 
			// btnPrintResult
			// 
			this.btnPrintResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrintResult.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnPrintResult.Location = new System.Drawing.Point(329, 5);
			this.btnPrintResult.Name = "btnPrintResult";
			this.btnPrintResult.Size = new System.Drawing.Size(100, 30);
			this.btnPrintResult.TabIndex = 3;
			this.btnPrintResult.Text = "Print Result";
			this.btnPrintResult.UseVisualStyleBackColor = true;
			this.btnPrintResult.Click += new System.EventHandler(this.btnPrintResult_Click);
			// 
			// labelNumberOfResults
			// 
			this.labelNumberOfResults.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelNumberOfResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelNumberOfResults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelNumberOfResults.Location = new System.Drawing.Point(165, 10);
			this.labelNumberOfResults.Name = "labelNumberOfResults";
			this.labelNumberOfResults.Size = new System.Drawing.Size(80, 20);
			this.labelNumberOfResults.TabIndex = 2;
			this.labelNumberOfResults.Text = "of ";
			this.labelNumberOfResults.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// upDownNumberOfResults
			// 
			this.upDownNumberOfResults.Dock = System.Windows.Forms.DockStyle.Left;
			this.upDownNumberOfResults.Location = new System.Drawing.Point(115, 10);
			this.upDownNumberOfResults.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.upDownNumberOfResults.Name = "upDownNumberOfResults";
			this.upDownNumberOfResults.Size = new System.Drawing.Size(50, 20);
			this.upDownNumberOfResults.TabIndex = 1;
			this.upDownNumberOfResults.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelResults
			// 
			this.labelResults.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelResults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelResults.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelResults.Location = new System.Drawing.Point(0, 10);
			this.labelResults.Name = "labelResults";
			this.labelResults.Size = new System.Drawing.Size(115, 20);
			this.labelResults.TabIndex = 0;
			this.labelResults.Text = "Show test result";
			this.labelResults.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// resultView
			// 
			this.resultView.DisplayMode = Agilent.LabDeviceToolkit.Xml.DISPLAYLEVEL.All;
			this.resultView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultView.Location = new System.Drawing.Point(0, 40);
			this.resultView.Name = "resultView";
			this.resultView.Size = new System.Drawing.Size(647, 391);
			this.resultView.TabIndex = 3;
			// 
			// UIResultControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.resultView);
			this.Controls.Add(this.PanelRuns);
			this.Name = "UIResultControl";
			this.Size = new System.Drawing.Size(647, 431);
			this.PanelRuns.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.upDownNumberOfResults)).EndInit();
			this.ResumeLayout(false);

		}
		internal System.Windows.Forms.Panel PanelRuns;
		private System.Windows.Forms.Button btnPrintTestset;
		private System.Windows.Forms.Button btnPrintTest;
		private System.Windows.Forms.Button btnPrintResult;
		internal System.Windows.Forms.Label labelNumberOfResults;
		internal System.Windows.Forms.NumericUpDown upDownNumberOfResults;
		private int _VisibilityLevel;
		private LdtBase _currentTest;
		private TEST _currentTestXML;
		private TESTSET _currentTestSetXML;
		private bool _testRunning;
		private System.ComponentModel.IContainer components;
		#endregion

	}


	/// <summary>
	/// Carries the test XML and the 0-based index of the result that the spinner now shows.
	/// </summary>
	public class ResultIndexChangedEventArgs : EventArgs
	{
		public TEST TestXML;
		public int ResultIndex;

		public ResultIndexChangedEventArgs(TEST testXML, int index)
		{
			TestXML = testXML;
			ResultIndex = index;
		}
	}


}
