using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.LCHelperLib;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// The screen of SelectPlugin: the instrument's modules on the left, on the right the tests of
	/// the test set that support the selected module, with their last result. Start opens the
	/// selected test; Help shows its help file.
	/// </summary>
	internal class SelectPluginUI : UserControl
	{
		public class UIEventArgs : EventArgs
		{
			public UIEventArgs(TestInfo selectedTest)
			{
				SelectedTest = selectedTest;
				Continue = true;
			}

			public TestInfo SelectedTest { get; private set; }

			/// <summary>Set to false by a handler of OnCheckWhetherInstrumentIsLocked to stop the start.</summary>
			public bool Continue { get; set; }
		}

		public delegate void UIEventHandler(object sender, UIEventArgs args);
		public delegate void UIModuleEventHandler(object sender, ModuleGrid.SelectionChangedEventArgs args);

		public event UIModuleEventHandler OnModuleSelectionChanged;
		public event UIEventHandler OnStartSelectedTest;
		public event UIEventHandler OnActivateSelectedTest;
		public event UIEventHandler OnCheckWhetherInstrumentIsLocked;
		public event UIEventHandler OnHelpSelectedTest;

		private readonly Label lblCaption;
		private readonly ModuleGrid moduleGrid;
		private readonly ListView lvTests;
		private readonly TextBox txtDescription;
		private readonly Button btnStart;
		private readonly Button btnHelp;
		private List<TestInfo> mTests = new List<TestInfo>();
		private bool mShowLastResult = true;
		private bool mShowHelpButton = true;

		public SelectPluginUI()
		{
			lblCaption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Font, FontStyle.Bold) };
			moduleGrid = new ModuleGrid { Dock = DockStyle.Left, Width = 260 };
			moduleGrid.SelectionChanged += moduleGrid_SelectionChanged;
			lvTests = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
			lvTests.Columns.Add(Strings.PluginListColumnID, 60);
			lvTests.Columns.Add(Strings.PluginListColumnName, 300);
			lvTests.Columns.Add(Strings.PluginListColumnResult, 120);
			lvTests.SelectedIndexChanged += (s, e) => UpdateButtons();
			lvTests.DoubleClick += (s, e) => StartSelectedTest();
			txtDescription = new TextBox { Dock = DockStyle.Bottom, Height = 60, Multiline = true, ReadOnly = true };
			btnStart = new Button { Text = Strings.PluginClassTest, Dock = DockStyle.Right, Width = 100 };
			btnStart.Click += (s, e) => StartSelectedTest();
			btnHelp = new Button { Text = "?", Dock = DockStyle.Right, Width = 40 };
			btnHelp.Click += (s, e) =>
			{
				if (SelectedTest != null && OnHelpSelectedTest != null)
					OnHelpSelectedTest(this, new UIEventArgs(SelectedTest));
			};
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.Add(btnStart);
			buttons.Controls.Add(btnHelp);
			Controls.Add(lvTests);
			Controls.Add(txtDescription);
			Controls.Add(buttons);
			Controls.Add(moduleGrid);
			Controls.Add(lblCaption);
			UpdateButtons();
		}

		/// <summary>Caption from the test's name and the plug-in class; showLastResult shows the result column.</summary>
		public void Init(string name, string pluginClass, bool showLastResult)
		{
			lblCaption.Text = String.IsNullOrEmpty(pluginClass) ? name : name + " - " + pluginClass;
			btnStart.Text = pluginClass;
			mShowLastResult = showLastResult;
			if (!showLastResult)
				lvTests.Columns[2].Width = 0;
		}

		public bool ShowHelpButton
		{
			get { return mShowHelpButton; }
			set
			{
				mShowHelpButton = value;
				UpdateButtons();
			}
		}

		/// <summary>Takes the instrument's modules into the module list; false without an instrument.</summary>
		public bool SetInstrument(LCBase.InstrumentControl instrument)
		{
			if (instrument == null || instrument.DeviceDriver == null)
				return false;
			moduleGrid.DeviceDriver = instrument.DeviceDriver;
			return true;
		}

		/// <summary>Lists the modules and keeps the tests; the tests shown follow the selected module.</summary>
		public void FillWithData(List<TestInfo> tests, List<LC1100Module> modules)
		{
			LC1100Module selected = moduleGrid.SelectedModule;
			mTests = tests ?? new List<TestInfo>();
			moduleGrid.Modules = modules;
			if (modules != null && modules.Count > 0)
				moduleGrid.SelectedModule = (selected != null && modules.Contains(selected)) ? selected : modules[0];
			FillTests();
		}

		private TestInfo SelectedTest
		{
			get { return lvTests.SelectedItems.Count > 0 ? (TestInfo)lvTests.SelectedItems[0].Tag : null; }
		}

		private void moduleGrid_SelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs e)
		{
			if (OnModuleSelectionChanged != null && e.SelectedModule != null)
				OnModuleSelectionChanged(this, e);
			FillTests();
		}

		/// <summary>A test is shown for the selected module when its supported-module pattern matches the module's type and the module is not excluded.</summary>
		private void FillTests()
		{
			LC1100Module module = moduleGrid.SelectedModule;
			lvTests.BeginUpdate();
			lvTests.Items.Clear();
			foreach (TestInfo test in mTests)
			{
				if (module == null || !Regex.IsMatch(module.ModuleType, test.SupportedModules) || TestSetUtils.IsExcludedModule(module, test.ExcludedModules))
					continue;
				string result = (mShowLastResult && test.CanDisplayLastResult(module.ModuleUniqueIdentifier)) ? test.GetLastResultName(module.ModuleUniqueIdentifier) : "";
				ListViewItem item = new ListViewItem(new string[] { test.TestXMLID, test.Name, result });
				item.Tag = test;
				lvTests.Items.Add(item);
			}
			lvTests.EndUpdate();
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			TestInfo test = SelectedTest;
			btnStart.Enabled = test != null;
			btnHelp.Visible = mShowHelpButton;
			btnHelp.Enabled = test != null && test.HasHelp;
			txtDescription.Text = test == null ? "" : test.Description;
		}

		/// <summary>
		/// Asks whether the instrument may be used, then starts the test (one that is started or
		/// needs locks) or only activates it.
		/// </summary>
		private void StartSelectedTest()
		{
			TestInfo test = SelectedTest;
			if (test == null)
				return;
			UIEventArgs args = new UIEventArgs(test);
			if (OnCheckWhetherInstrumentIsLocked != null)
				OnCheckWhetherInstrumentIsLocked(this, args);
			if (!args.Continue)
				return;
			if (test.StartTest || test.RequiredLocks != null)
			{
				if (OnStartSelectedTest != null)
					OnStartSelectedTest(this, args);
			}
			else if (OnActivateSelectedTest != null)
				OnActivateSelectedTest(this, args);
		}
	}
}
