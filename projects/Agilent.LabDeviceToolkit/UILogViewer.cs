using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit
{
	#region Using statements

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
	using System.IO;
	using System.Globalization;
    #endregion

	/// <summary>
	/// Summary description for UILogViewer.
	/// </summary>
    public class UILogViewer :  UserControl, ILdtVisualStyleSupport
	{
		/// <summary>
		/// These events re-raise the tree selection and result selection changes with this control
		/// as the sender.
		/// </summary>
		public event EventHandler<TestIDEventArgs>	LogViewerTestSelectionChanged = null;
		public event EventHandler<ResultIndexChangedEventArgs> LogViewerResultSelectionChanged = null;
		private TESTSET		currentTestSet = null;
		private TEST		currentTest = null;
		private Hashtable	tests = null;
		private	Color		treeNodeColor = Color.Black;

		/// <summary>
		/// Holds the data passed by the user for viewing the logs. This is maintained only in the LDT Log Viewer
		/// </summary>
		private String		mFullFilePath = "";
		/// <summary>
		/// Tree buttons are hidden and results are shown as text, because this control only views a
		/// saved test set.
		/// </summary>
		public UILogViewer()
		{
			// Required for Windows.Forms Class Composition Designer support
			this.InitializeComponent();
			
			//hide the tree buttons - expand, close, auto reload
			this.uiTestTree.panelButtons.Visible = false;

			//pass the tree instance to the method invoker instance
			this.mMethodInvoker.TreeControl = this.uiTestTree;

			//display as text
			this.uiResultView.resultView.DisplayMode = DISPLAYLEVEL.Light;

			// register event handler
			this.uiResultView.ResultIndexChanged += new EventHandler<ResultIndexChangedEventArgs>(this.uiResultView_ResultIndexChanged);
		}

		#region internal variables and controls
		internal UIMethodInvoker				mMethodInvoker = null;
		internal Panel							panelMode;
		internal Agilent.LabDeviceToolkit.Windows.Forms.UIGradientLabel labelMode;
		internal PictureBox						pictureMode;
		internal Panel							Panel2;
        private SplitContainer splitContainer1;
        private UITree uiTestTree;
        private SplitContainer splitContainer2;
        private UIResultControl uiResultView;
        private UILog uiLogLines;
		#endregion

		/// <summary>
		/// This method needs to be called by API to initialize the LogViewer
		/// </summary>
		/// <param name="fullFilePath">Full path of the log file that is used to populate the GUI</param>
		public void Initialize(String fullFilePath)
		{
			// Only the file overloads set the path. The stream overloads clear it, and
			// the SHIFT+CTRL raw view reads whatever path is set.
			this.mFullFilePath = fullFilePath;
			this.currentTestSet = TESTSET.DeSerializeTestsetXML(fullFilePath);
			InitializeInternal(this.currentTestSet, false);
		}

		/// <summary>
		/// This method needs to be called by API to initialize the LogViewer
		/// </summary>
		/// <param name="fullFilePath">Full path of the log file that is used to populate the GUI</param>
		/// <param name="bEnableLogLines"></param>
		public void Initialize(String fullFilePath, bool bEnableLogLines)
		{
			this.mFullFilePath = fullFilePath;
			this.currentTestSet = TESTSET.DeSerializeTestsetXML(fullFilePath);
			InitializeInternal(this.currentTestSet, bEnableLogLines);
		}

		/// <summary>
		/// This method needs to be called by API to initialize the LogViewer
		/// </summary>
		/// <param name="stream">MemoryStream from which to retrieve the agt obtained from the hardware. The agt is displayed in the GUI.</param>		
		public void Initialize(MemoryStream stream)
		{			
			this.mFullFilePath = "";
			this.currentTestSet = TESTSET.DeSerializeTestsetXML(stream);
			InitializeInternal(this.currentTestSet, false);
		}

		/// <summary>
		/// This method needs to be called by API to initialize the LogViewer
		/// </summary>
		/// <param name="stream">MemoryStream from which to retrieve the agt obtained from the hardware. The agt is displayed in the GUI.</param>		
		/// <param name="bEnableLogLines"></param>
		public void Initialize(MemoryStream stream, bool bEnableLogLines)
		{			
			this.mFullFilePath = "";
			this.currentTestSet = TESTSET.DeSerializeTestsetXML(stream);
			InitializeInternal(this.currentTestSet, bEnableLogLines);
		}

		/// <summary>
		/// Method to populate the GUI - This method is called by the overloaded methods that take in the agt.
		/// </summary>
		/// <param name="currentTestSet"></param>
		/// <param name="bEnableLogLines"></param>
		private void InitializeInternal(TESTSET currentTestSet, bool bEnableLogLines)
		{
			int			i = 0;
			TEST		test = null;
			TESTGROUP	group = null;
			string		idStr = null;
			int		first = -1;
			
			//Display the navigator
			if (currentTestSet != null)
			{
				currentTestSet.SHOWRESULTNAVIGATOR = true;
			}

			// Maps each numeric test ID to its TEST and is rebuilt on every initialize. The tree
			// selection handler looks tests up here.
			tests = new Hashtable();
			this.uiLogLines.LogHistory = null;

			if (currentTestSet != null)
			{
				// populate tests and groups
				for(i=0; i<currentTestSet.Items.Length; i++)
				{
					if(currentTestSet.Items[i].GetType() == typeof(TEST))
					{
						test = (TEST) currentTestSet.Items[i];
						idStr = test.ID;
						// Underscores are removed and the rest is parsed as an invariant integer,
						// e.g. "1_02" becomes 102. A non-numeric ID throws FormatException. Two
						// IDs that give the same number throw ArgumentException at tests.Add.
						idStr = idStr.Replace("_", "");
						this.mMethodInvoker.Tree_AddTestNode(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), test.NAME, false, Strings.EmptyString, false, test.NameForLocalizedUI);

						if(test.RESULTS != null && test.RESULTS.Length > 0)
						{
							// Only the last result decides the mark. COMPLETE and
							// COMPLETE_WITH_WARNING show Complete and every other status shows
							// Error. A test with no results gets no mark.
							if(test.RESULTS[test.RESULTS.Length-1].TESTSTATUS == TESTSTATUS.Passed || 
								test.RESULTS[test.RESULTS.Length-1].TESTSTATUS == TESTSTATUS.Done)
							{
								this.mMethodInvoker.Tree_MarkNode(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), true, System.Windows.Forms.CheckState.Unchecked, this.treeNodeColor, UITreeIconTypes.Complete);
							}
							else
							{
								this.mMethodInvoker.Tree_MarkNode(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), true, System.Windows.Forms.CheckState.Unchecked, this.treeNodeColor, UITreeIconTypes.Error);
							}
						}

						tests.Add(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), test);

						// Remembers the first test in document order, whether it is top level or
						// inside a group, so it can be selected afterwards.
						if(first == -1)
						{
							first = Convert.ToInt32(idStr, CultureInfo.InvariantCulture);
						}
					}
					else if(currentTestSet.Items[i].GetType() == typeof(TESTGROUP))
					{
						group = (TESTGROUP) currentTestSet.Items[i];
						// The group's NAME is shown when it has no localized name.
						if(string.IsNullOrEmpty(group.NAME_LOCALIZED))
						{
							this.mMethodInvoker.Tree_AddGroupNode(group.NAME, group.EXPAND, group.NAME);
						}
						else
						{
							this.mMethodInvoker.Tree_AddGroupNode(group.NAME, group.EXPAND, group.NAME_LOCALIZED);
						}

						// populate tests
						foreach(TEST t in group.TEST)
						{
							test = t;
							idStr = test.ID;
							idStr = idStr.Replace("_", "");
							// The group NAME, not the localized one, is passed so the test node is
							// attached under that group.
							this.mMethodInvoker.Tree_AddTestNode(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), test.NAME, false, group.NAME, false,test.NameForLocalizedUI);
							if(test.RESULTS != null && test.RESULTS.Length > 0)
							{
								if(test.RESULTS[test.RESULTS.Length-1].TESTSTATUS == TESTSTATUS.Passed || 
									test.RESULTS[test.RESULTS.Length-1].TESTSTATUS == TESTSTATUS.Done)
								{
									this.mMethodInvoker.Tree_MarkNode(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), true, System.Windows.Forms.CheckState.Unchecked, this.treeNodeColor, UITreeIconTypes.Complete);
								}
								else
								{
									this.mMethodInvoker.Tree_MarkNode(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), true, System.Windows.Forms.CheckState.Unchecked, this.treeNodeColor, UITreeIconTypes.Error);
								}
							}

							tests.Add(Convert.ToInt32(idStr, CultureInfo.InvariantCulture), test);

							if(first == -1)
							{
								first = Convert.ToInt32(idStr, CultureInfo.InvariantCulture);
							}
						}
					}
				}
				
				//select the first test in the tree
				this.mMethodInvoker.Tree_SelectNode(first);

				//display the result for the first test
				if(currentTestSet.Tests.Length > 0)
				{
					// The result view starts on the first entry of Tests. It is only filled when
					// the set holds at least one test.
					this.uiResultView.Initialize(currentTestSet, currentTestSet.Tests[0]);
				}

				//only loglines read from the log file are displayed. Live loglines from the setup callbacks are not displayed.
				if(bEnableLogLines && currentTestSet.SHOWLOG && currentTestSet.LOGLINE_HISTORY != null)
				{
					// The log panel opens only when the caller enables it, the file has SHOWLOG
					// set, and log history exists.
					this.splitContainer2.Panel2Collapsed = false;
					this.uiLogLines.LogHistory = new LOGLINE_HISTORY(currentTestSet);
				}
			}
		}

		/// <summary>
		/// Property that can be used to set the color of the tree nodes - currently set to Black
		/// </summary>
		public Color TreeNodeColor
		{
			set {this.treeNodeColor = value;}
			get {return this.treeNodeColor;}
		}

		#region callbacks (events)

		private void uiResultView_ResultIndexChanged(object sender, ResultIndexChangedEventArgs e)
		{
			// bubble up the event
			if (this.LogViewerResultSelectionChanged != null)
			{
				this.LogViewerResultSelectionChanged(this, e);
			}
		}

		/// <summary>
		/// The ID comes from the tree. An ID missing from the map yields null from the Hashtable,
		/// and that null is passed on to the result view.
		/// </summary>
		private void uiTestTree_ActivationChangedEventHandler(object sender, TestIDEventArgs e)
		{
			currentTest = (TEST) tests[e.TestId];
		
			//update the result display
			this.uiResultView.Initialize(currentTestSet, currentTest);

			// bubble up the event
			if (this.LogViewerTestSelectionChanged != null)
			{
				this.LogViewerTestSelectionChanged(this,e);
			}
		}

		#endregion

		#region client area display events

		private void pictureMode_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				/*
				 * pressing SHIFT+CTRL while double-clicking the test image shows the 
				 * raw contents of the log file
				 */
				if(ModifierKeys == (Keys.Shift | Keys.Control))	
				{
					// The raw view is only available when the viewer was loaded from a file that
					// still exists.
					if(!string.IsNullOrEmpty(mFullFilePath) && new FileInfo(mFullFilePath).Exists == true)
					{
						string fileContents = TESTSET.DeSerializeTestsetXML(mFullFilePath,0);
						if(!string.IsNullOrEmpty(fileContents))
						{
							Globals.ShowMessageBox(FindForm(), fileContents, UIMessageDialog.Icons.NoticeIcon, 
								UIMessageDialog.Buttons.Ok);
						}
					}
				}
				/*
				 * otherwise show / hide loglines panel
				 */
				else
				{
					// Toggles the log panel and stores the new state in the test set's SHOWLOG
					// flag.
					this.splitContainer2.Panel2Collapsed = !this.splitContainer2.Panel2Collapsed;
					this.currentTestSet.SHOWLOG = !this.splitContainer2.Panel2Collapsed;

					// The log history is built on the first opening and then reused, so its lines
					// are not added again.
					if(!this.splitContainer2.Panel2Collapsed && 
						currentTestSet.LOGLINE_HISTORY != null &&  this.uiLogLines.LogHistory == null)
					{
						this.uiLogLines.LogHistory = new LOGLINE_HISTORY(currentTestSet);
					}
				}
			}
			catch(Exception excep)
			{
				// Any failure here is shown as a warning box rather than thrown out of the UI
				// event.
				Globals.ShowMessageBox(FindForm(), excep.Message, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
			}
		}
		#endregion

		#region ILdtVisualStyleSupport Members
		/// <summary>
		/// Applies Visual Style (Color, Font, Background) to this control
		/// </summary>
		/// <param name="visualStyle"></param>
		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			if (visualStyle != null)
			{
				// The style is applied to the whole control first. The header panel's visibility
				// then follows the style's header setting.
				visualStyle.ApplyVisualStyle(this);

				/* Show or hide Panel Mode */
				panelMode.Visible = visualStyle.Header.Visible;

				return;
			}
		}
		#endregion

        #region Windows Form Designer generated code
        private IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UILogViewer));
			this.panelMode = new System.Windows.Forms.Panel();
			this.labelMode = new Agilent.LabDeviceToolkit.Windows.Forms.UIGradientLabel();
			this.pictureMode = new System.Windows.Forms.PictureBox();
			this.Panel2 = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.uiTestTree = new Agilent.LabDeviceToolkit.UITree();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.uiResultView = new Agilent.LabDeviceToolkit.UIResultControl();
			this.uiLogLines = new Agilent.LabDeviceToolkit.UILog();
			this.mMethodInvoker = new Agilent.LabDeviceToolkit.UIMethodInvoker();
			this.panelMode.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureMode)).BeginInit();
			this.Panel2.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMode
			// 
			this.panelMode.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panelMode.Controls.Add(this.labelMode);
			this.panelMode.Controls.Add(this.pictureMode);
			resources.ApplyResources(this.panelMode, "panelMode");
			this.panelMode.Name = "panelMode";
			// 
			// labelMode
			// 
			this.labelMode.BeginColor = System.Drawing.Color.LightSteelBlue;
			resources.ApplyResources(this.labelMode, "labelMode");
			this.labelMode.EndColor = System.Drawing.SystemColors.Control;
			this.labelMode.Name = "labelMode";
			// 
			// pictureMode
			// 
			resources.ApplyResources(this.pictureMode, "pictureMode");
			this.pictureMode.InitialImage = null;
			this.pictureMode.Name = "pictureMode";
			this.pictureMode.TabStop = false;
			this.pictureMode.DoubleClick += new System.EventHandler(this.pictureMode_DoubleClick);
			// 
			// Panel2
			// 
			this.Panel2.Controls.Add(this.splitContainer1);
			resources.ApplyResources(this.Panel2, "Panel2");
			this.Panel2.Name = "Panel2";
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.uiTestTree);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			// 
			// uiTestTree
			// 
			resources.ApplyResources(this.uiTestTree, "uiTestTree");
			this.uiTestTree.Name = "uiTestTree";
			this.uiTestTree.ActivationChanged += new System.EventHandler<Agilent.LabDeviceToolkit.TestIDEventArgs>(this.uiTestTree_ActivationChangedEventHandler);
			// 
			// splitContainer2
			// 
			resources.ApplyResources(this.splitContainer2, "splitContainer2");
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.uiResultView);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.uiLogLines);
			this.splitContainer2.Panel2Collapsed = true;
			// 
			// uiResultView
			// 
			resources.ApplyResources(this.uiResultView, "uiResultView");
			this.uiResultView.Name = "uiResultView";
			this.uiResultView.TestRunning = false;
			// 
			// uiLogLines
			// 
			resources.ApplyResources(this.uiLogLines, "uiLogLines");
			this.uiLogLines.LogHistory = null;
			this.uiLogLines.Name = "uiLogLines";
			// 
			// mMethodInvoker
			// 
			resources.ApplyResources(this.mMethodInvoker, "mMethodInvoker");
			this.mMethodInvoker.Name = "mMethodInvoker";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Panel2);
			this.Controls.Add(this.panelMode);
			this.Controls.Add(this.mMethodInvoker);
			this.Name = "UILogViewer";
			this.panelMode.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureMode)).EndInit();
			this.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion
    }
}
