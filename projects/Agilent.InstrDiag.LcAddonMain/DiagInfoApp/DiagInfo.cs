/*
 * A diagnostics catalog screen: the user picks an instrument type, a device, a product level and,
 * at FSE level and above, a software revision or a desktop config file, and the grid lists the
 * matching procedures, commands and other items returned by DataHandling. Init runs InitializeApp,
 * which fills the combo boxes, restores the last selection from a text file and then runs the
 * first query. Each selection change calls QueryAndShowResults, which either lays results out in
 * three type columns or, in overview mode, lists one level's items together with the lower levels
 * that also contain them. Selecting a cell fills the details pane, and the help buttons or a
 * double-click open a link, a help topic or a property view. The grid can also be printed page by
 * page or exported for every device as a CSV file, and Release saves the selection for the next
 * session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.LcAddon.DiagInfoApp.Resources;
using Agilent.InstrDiag.LcAddon.Properties;
using Agilent.InstrDiag.UIShared.NotificationBar;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon.DiagInfoApp
{
	public class DiagInfo : UserControl, IAppScreen
	{
		/// <summary>
		/// Revision entry for the revision combo: ToString supplies the text shown in the list,
		/// while NumericVersion is the value handed to queries, so "2.21.597 SR1" is shown but
		/// "2.21.597" is used.
		/// </summary>
		public class LAVersion
		{
			public string NumericVersion { get; set; }

			public string HumanVersion { get; set; }

			public override string ToString()
			{
				return HumanVersion;
			}
		}

		/// <summary>
		/// Settings file name, combined with DataStoragePath; it holds instrument type, device,
		/// product level and revision, one per line.
		/// </summary>
		private const string mStorageFileName = "DiagInfoData.txt";

		private string mDataPath = "";

		/// <summary>
		/// Gate for QueryAndShowResults: it stays false while InitializeApp fills the combos, so
		/// the SelectedIndexChanged events raised during setup do not start queries against
		/// half-filled lists.
		/// </summary>
		private bool mbQueryData;

		/// <summary>
		/// Texts of the last selection whose results were shown; they are updated only when a query
		/// returned rows.
		/// </summary>
		private string mstrLastDeviceType = "";

		private string mstrLastProductLevel = "";

		private string mstrLastLARevision = "";

		/// <summary>
		/// Print state shared across PrintPage calls: the next grid row to print and the current
		/// page number, both reset in BeginPrint.
		/// </summary>
		private int mPrintLineNo;

		private int mPrintPageNo;

		private DataHandling mDataHandling;

		private IContainer components;

		private Label label1;

		private ComboBox cmbInstrType;

		private ComboBox cmbDeviceType;

		private ComboBox cmbProductLevel;

		private Label label2;

		private Label label3;

		private Label label4;

		private Label lblLARevision;

		private PictureBox pictureBox1;

		private Label label6;

		private Label label7;

		private DataGridView dgvResults;

		private TextBox txtDetails;

		private PrintDocument printDocument1;

		private PrintPreviewDialog printPreviewDialog1;

		private Button btnPrint;

		private PrintDialog printDialog1;

		private Button btnPreview;

		private PropertyGrid propertyGrid1;

		private DataGridViewTextBoxColumn Column1;

		private DataGridViewTextBoxColumn Column2;

		private DataGridViewTextBoxColumn Column3;

		private Panel panelDetails;

		private CheckBox chkOverview;

		private ComboBox cmbLARevision;

		private Panel panelButtons;

		private Panel panelInfo;

		private Button btnWiki;

		private Button btnHelp;

		private Button btnObject;

		private Button btnExport;

		private PictureBox picDisclaimer;

		private ToolTip toolTip1;

		public string AppName => Strings.DiagInfoAppName;

		public string Description => Strings.DiagInfoAppDescription;

		public Image Icon => LcResources.ServiceAndDiagnostics_32;

		public int Priority => 6000;

		public string HelpName => "LabAdvisorApps";

		public string HelpID => "Apps_DiagCat_Descr.htm";

		public ProductLevel ValidForLevel => ProductLevel.Pro;

		public List<int> ValidForProductNumbers => null;

		public bool ShowBuyHint => false;

		public string DataStoragePath
		{
			get
			{
				return mDataPath;
			}
			set
			{
				mDataPath = value;
			}
		}

		/// <summary>
		/// True when a real revision, not the first combo entry at index 0, is selected and it is
		/// not a desktop config file; file names are told apart by their "ControlScreenConfig"
		/// prefix.
		/// </summary>
		internal bool EnabledHistoricalData
		{
			get
			{
				if (cmbLARevision.Visible && cmbLARevision.SelectedIndex > 0 && !getLAVersionFromDropdown().StartsWith("ControlScreenConfig"))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Same test as EnabledHistoricalData but true only for the desktop "ControlScreenConfig"
		/// file entries, so at most one of the two is true at a time.
		/// </summary>
		internal bool EnabledDesktopData
		{
			get
			{
				if (cmbLARevision.Visible && cmbLARevision.SelectedIndex > 0 && getLAVersionFromDropdown().StartsWith("ControlScreenConfig"))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Relies on the ProductLevel enum being ordered, so every level from FSE upward counts as
		/// FSE mode.
		/// </summary>
		internal bool EnabledFSEMode
		{
			get
			{
				if (AppSet.Settings.ProductLevel < ProductLevel.FSE)
				{
					return false;
				}
				return true;
			}
		}

		internal bool EnabledFactoryMode
		{
			get
			{
				if (AppSet.Settings.ProductLevel < ProductLevel.Factory)
				{
					return false;
				}
				return true;
			}
		}

		internal string SelectedLARevision => getLAVersionFromDropdown();

		public event EventHandler<AppCallEventArgs> CallbackEvent;

		/// <summary>
		/// The Resize handler keeps the product level label and combo, the print button and the
		/// overview checkbox 6 pixels to the right of the device combo, so they stay aligned when
		/// that combo's width changes.
		/// </summary>
		public DiagInfo()
		{
			InitializeComponent();
			cmbDeviceType.Resize += delegate
			{
				int left = cmbDeviceType.Right + 6;
				label4.Left = left;
				cmbProductLevel.Left = left;
				btnPrint.Left = cmbProductLevel.Right + 6;
				chkOverview.Left = left;
			};
		}

		/// <summary>
		/// Order matters: DataHandling must exist before ReadData, because setting the instrument
		/// combo's text fires cmbInstrType_SelectedIndexChanged, which reads DeviceGroups to fill
		/// the device combo. Exceptions end setup and show their message in the details box.
		/// </summary>
		private void InitializeApp()
		{
			try
			{
				mDataHandling = new DataHandling(this);
				// The designer adds three product level entries; below FSE the third is removed,
				// and from Factory up a fourth is added, so the combo index lines up with
				// Selection2ProductLevel (0 Lite, 1 Full, 2 CE, 3 IS).
				if (AppSet.Settings.ProductLevel < ProductLevel.FSE && cmbProductLevel.Items.Count > 2)
				{
					cmbProductLevel.Items.RemoveAt(2);
				}
				if (AppSet.Settings.ProductLevel >= ProductLevel.Factory)
				{
					cmbProductLevel.Items.Add("Factory");
				}
				btnPreview.Visible = AppSet.Settings.ProductLevel >= ProductLevel.Factory;
				lblLARevision.Visible = AppSet.Settings.ProductLevel >= ProductLevel.FSE;
				cmbLARevision.Visible = lblLARevision.Visible;
				picDisclaimer.Visible = false;
				dgvResults.Rows.Clear();
				txtDetails.Text = "";
				mbQueryData = false;
				if (AppSet.Settings.ProductLevel >= ProductLevel.FSE)
				{
					// Selecting index 0 fires cmbLARevision_SelectedIndexChanged, which returns at
					// once because mbQueryData is still false.
					cmbLARevision.SelectedIndex = 0;
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.23.704",
						HumanVersion = "2.23.704"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.22.620",
						HumanVersion = "2.22.620"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.21.597",
						HumanVersion = "2.21.597 SR1"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.21.583",
						HumanVersion = "2.21.583"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.20.543",
						HumanVersion = "2.20.543"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.19.519",
						HumanVersion = "2.19.519 SR2"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.19.503",
						HumanVersion = "2.19.503 SR1"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.19.494",
						HumanVersion = "2.19.494"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.18.479",
						HumanVersion = "2.18.479"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.17.453",
						HumanVersion = "2.17.453"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.16.414",
						HumanVersion = "2.16.414"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "2.15.386",
						HumanVersion = "2.15.386"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.14.373",
						HumanVersion = "B.02.14 [373] SP1"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.14.365",
						HumanVersion = "B.02.14 [365]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.12.342",
						HumanVersion = "B.02.12 [342]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.11.308",
						HumanVersion = "B.02.11 [308] SP1"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.11.292",
						HumanVersion = "B.02.11 [292]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.10.253",
						HumanVersion = "B.02.10 [253]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.09.195",
						HumanVersion = "B.02.09 [195]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.08.178",
						HumanVersion = "B.02.08 [178] SP1"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.08.169",
						HumanVersion = "B.02.08 [169]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.07.152",
						HumanVersion = "B.02.07 [152] SP2"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.06.122",
						HumanVersion = "B.02.06 [122]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.05.114",
						HumanVersion = "B.02.05 [114]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.04.093",
						HumanVersion = "B.02.04 [093]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.03.064",
						HumanVersion = "B.02.03 [064]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.02.047",
						HumanVersion = "B.02.02 [047] SP1"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.02.043",
						HumanVersion = "B.02.02 [043]"
					});
					cmbLARevision.Items.Add(new LAVersion
					{
						NumericVersion = "B.02.01.028",
						HumanVersion = "B.02.01 [028]"
					});
					// Config files named ControlScreenConfig*.fsa or *.xml on the user's desktop
					// are added as plain strings, so getLAVersionFromDropdown returns their file
					// name instead of a numeric version.
					DirectoryInfo directoryInfo = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
					FileInfo[] files = directoryInfo.GetFiles("ControlScreenConfig*.fsa");
					FileInfo[] files2 = directoryInfo.GetFiles("ControlScreenConfig*.xml");
					if (files.Length + files2.Length > 0)
					{
						foreach (FileInfo file in files)
						{
							cmbLARevision.Items.Add(file.Name);
						}
						foreach (FileInfo file2 in files2)
						{
							cmbLARevision.Items.Add(file2.Name);
						}
					}
				}
				// Restoring the saved texts fires the combo handlers while queries are still
				// blocked; the instrument is applied first so the device list exists before the
				// saved device text is set.
				ReadData();
				mbQueryData = true;
				QueryAndShowResults();
			}
			catch (Exception ex)
			{
				txtDetails.Text = ex.Message;
			}
		}

		/// <summary>
		/// Runs the query for the current selection and repaints the grid; it does nothing until
		/// InitializeApp has cleared the mbQueryData gate. The cursor is reset after the catch, so
		/// it is restored even when DataHandling throws.
		/// </summary>
		private void QueryAndShowResults()
		{
			if (!mbQueryData)
			{
				return;
			}
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				dgvResults.Rows.Clear();
				txtDetails.Text = "";
				picDisclaimer.Visible = EnabledHistoricalData;
				// Forces a repaint so the cleared grid and the disclaimer icon are visible while
				// the wait cursor is up.
				Refresh();
				List<ModuleListItem> list = new List<ModuleListItem>();
				if (cmbDeviceType.Text != mstrLastDeviceType || cmbProductLevel.Text != mstrLastProductLevel || getLAVersionFromDropdown() != mstrLastProductLevel)
				{
					// Overview mode gathers the results of every level from index 0 up to the
					// selected one, for example Lite, Full and CE when index 2 is selected, so
					// ShowResults can tell which lower levels share an item.
					if (chkOverview.Checked)
					{
						list.AddRange(mDataHandling.CalculateResult(GetSelectedDeviceType(), 0, getLAVersionFromDropdown()));
						if (cmbProductLevel.SelectedIndex >= 1)
						{
							list.AddRange(mDataHandling.CalculateResult(GetSelectedDeviceType(), 1, getLAVersionFromDropdown()));
						}
						if (cmbProductLevel.SelectedIndex >= 2)
						{
							list.AddRange(mDataHandling.CalculateResult(GetSelectedDeviceType(), 2, getLAVersionFromDropdown()));
						}
						if (cmbProductLevel.SelectedIndex >= 3)
						{
							list.AddRange(mDataHandling.CalculateResult(GetSelectedDeviceType(), 3, getLAVersionFromDropdown()));
						}
					}
					else
					{
						list = mDataHandling.CalculateResult(GetSelectedDeviceType(), cmbProductLevel.SelectedIndex, getLAVersionFromDropdown());
					}
				}
				// An empty result disables print and preview and adds a single header-style row
				// with the no-result text.
				if (list != null && list.Count > 0)
				{
					ShowResults(list);
					mstrLastDeviceType = cmbDeviceType.Text;
					mstrLastProductLevel = cmbProductLevel.Text;
					mstrLastLARevision = getLAVersionFromDropdown();
					btnPreview.Enabled = true;
					btnPrint.Enabled = true;
				}
				else
				{
					btnPreview.Enabled = false;
					btnPrint.Enabled = false;
					dgvResults.Rows.Add(new ModuleListItem(ModuleListItem.ItemTypes.Procedure, Strings.DiagInfoNoResult, ModuleListItem.DrawTypes.Header));
				}
			}
			catch (Exception ex)
			{
				txtDetails.Text = ex.Message;
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Two layouts: overview mode shows two columns (item and the levels that contain it) with
		/// whole-row selection; otherwise three columns of procedures, commands and other items
		/// with cell selection and the details panel below.
		/// </summary>
		private void ShowResults(List<ModuleListItem> result)
		{
			Column3.Visible = !chkOverview.Checked;
			panelDetails.Visible = !chkOverview.Checked;
			dgvResults.SelectionMode = (chkOverview.Checked ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect);
			// The grid fills its parent down to a 10 pixel margin and, outside overview mode,
			// gives up the height of the details panel.
			dgvResults.Height = dgvResults.Parent.Height - dgvResults.Top - 10;
			if (!chkOverview.Checked)
			{
				dgvResults.Height -= panelDetails.Height;
			}
			if (chkOverview.Checked)
			{
				// The first overview row carries only the product level label text, right-aligned
				// in column 1, as a grey header.
				dgvResults.Rows.Add(null, new ModuleListItem(ModuleListItem.ItemTypes.Other, label4.Text + "  ", ModuleListItem.DrawTypes.Header));
				dgvResults.Rows[dgvResults.RowCount - 1].Cells[0].Style.BackColor = Color.LightGray;
				dgvResults.Rows[dgvResults.RowCount - 1].Cells[1].Style.BackColor = Color.LightGray;
				dgvResults.Rows[dgvResults.RowCount - 1].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
				foreach (ModuleListItem listItem in result)
				{
					// Only items of the selected level are listed; items of lower levels serve
					// only for the Match lookups below.
					if (listItem.ProdLevel != Selection2ProductLevel(cmbProductLevel.SelectedIndex))
					{
						continue;
					}
					// Builds the list of levels by prepending lower levels, so the result reads
					// from lowest to highest. Example with Full selected and a matching Lite item:
					// text2 + "  " first, then text + 9 spaces is prepended, giving Lite name, 9
					// spaces, Full name, 2 spaces, with the names taken from the combo entries.
					string detectedLevels = "";
					string seprator1 = "  ";
					string seprator2 = "         ";
					string text = cmbProductLevel.Items[0].ToString();
					string text2 = cmbProductLevel.Items[1].ToString();
					// The CE name is empty when the combo has only two entries, i.e. below FSE
					// level.
					string text3 = ((cmbProductLevel.Items.Count > 2) ? cmbProductLevel.Items[2].ToString() : "");
					if (!listItem.IsHeader)
					{
						if (listItem.ProdLevel == ProductLevelLDT.IS)
						{
							// For the highest level the literal "Factory" is used, because the
							// fourth combo entry is added in code rather than read from resources.
							detectedLevels = "Factory" + seprator1;
							if (result.Exists((ModuleListItem iter) => iter.ProdLevel == ProductLevelLDT.CE && listItem.Match(iter)))
							{
								detectedLevels = text3 + seprator2 + detectedLevels;
							}
							if (result.Exists((ModuleListItem iter) => iter.ProdLevel == ProductLevelLDT.Full && listItem.Match(iter)))
							{
								detectedLevels = text2 + seprator2 + detectedLevels;
							}
							if (result.Exists((ModuleListItem iter) => iter.ProdLevel == ProductLevelLDT.Lite && listItem.Match(iter)))
							{
								detectedLevels = text + seprator2 + detectedLevels;
							}
						}
						else if (listItem.ProdLevel == ProductLevelLDT.CE)
						{
							detectedLevels = text3 + seprator1;
							if (result.Exists((ModuleListItem iter) => iter.ProdLevel == ProductLevelLDT.Full && listItem.Match(iter)))
							{
								detectedLevels = text2 + seprator2 + detectedLevels;
							}
							if (result.Exists((ModuleListItem iter) => iter.ProdLevel == ProductLevelLDT.Lite && listItem.Match(iter)))
							{
								detectedLevels = text + seprator2 + detectedLevels;
							}
						}
						else if (listItem.ProdLevel == ProductLevelLDT.Full)
						{
							detectedLevels = text2 + seprator1;
							if (result.Exists((ModuleListItem iter) => iter.ProdLevel == ProductLevelLDT.Lite && listItem.Match(iter)))
							{
								detectedLevels = text + seprator2 + detectedLevels;
							}
						}
						else
						{
							detectedLevels = text + seprator1;
						}
					}
					dgvResults.Rows.Add(listItem, new ModuleListItem(listItem.ItemType, detectedLevels, ModuleListItem.DrawTypes.Overview));
					if (listItem.IsHeader)
					{
						dgvResults.Rows[dgvResults.RowCount - 1].Cells[0].Style.BackColor = Color.LightGray;
						dgvResults.Rows[dgvResults.RowCount - 1].Cells[1].Style.BackColor = Color.LightGray;
					}
					dgvResults.Rows[dgvResults.RowCount - 1].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
				}
				return;
			}
			// Items are split by type while keeping their order; Button items share the command
			// column, and types other than the four handled here are not shown.
			List<int> procedureIndices = new List<int>();
			List<int> commandIndices = new List<int>();
			List<int> otherIndices = new List<int>();
			int index = 0;
			foreach (ModuleListItem item in result)
			{
				switch (item.ItemType)
				{
				case ModuleListItem.ItemTypes.Command:
				case ModuleListItem.ItemTypes.Button:
					commandIndices.Add(index);
					break;
				case ModuleListItem.ItemTypes.Procedure:
					procedureIndices.Add(index);
					break;
				case ModuleListItem.ItemTypes.Other:
					otherIndices.Add(index);
					break;
				}
				index++;
			}
			// Row count is the longest of the three lists; shorter columns get null cells.
			// Example: 3 procedures, 5 commands and 1 other item give 5 rows, with procedure cells
			// empty in rows 4 and 5 and other cells empty from row 2.
			int rowCount = Math.Max(procedureIndices.Count, Math.Max(commandIndices.Count, otherIndices.Count));
			bool firstSelected = false;
			for (int i = 0; i < rowCount; i++)
			{
				ModuleListItem procedureItem = ((i < procedureIndices.Count && procedureIndices[i] >= 0) ? result[procedureIndices[i]] : null);
				ModuleListItem commandItem = ((i < commandIndices.Count && commandIndices[i] >= 0) ? result[commandIndices[i]] : null);
				ModuleListItem otherItem = ((i < otherIndices.Count && otherIndices[i] >= 0) ? result[otherIndices[i]] : null);
				dgvResults.Rows.Add(procedureItem, commandItem, otherItem);
				// Selecting the first non-header procedure cell triggers SelectionChanged, so the
				// details pane shows that item right after a query.
				if (procedureItem != null && !procedureItem.IsHeader && !firstSelected)
				{
					dgvResults.Rows[dgvResults.RowCount - 1].Cells[0].Selected = true;
					firstSelected = true;
				}
				if (procedureItem != null && procedureItem.IsHeader)
				{
					dgvResults.Rows[dgvResults.RowCount - 1].Cells[0].Style.BackColor = Color.LightGray;
				}
				if (commandItem != null && commandItem.IsHeader)
				{
					dgvResults.Rows[dgvResults.RowCount - 1].Cells[1].Style.BackColor = Color.LightGray;
				}
				if (otherItem != null && otherItem.IsHeader)
				{
					dgvResults.Rows[dgvResults.RowCount - 1].Cells[2].Style.BackColor = Color.LightGray;
				}
			}
		}

		/// <summary>
		/// Fills the details pane from the selected item: the help, wiki and object buttons are
		/// enabled only when the item has the matching data, and Details lines are joined with CRLF
		/// without a trailing break. The button panel is shown only at Factory level.
		/// </summary>
		private void ShowDetails()
		{
			try
			{
				panelButtons.Visible = AppSet.Settings.ProductLevel >= ProductLevel.Factory;
				btnHelp.Enabled = false;
				btnWiki.Enabled = false;
				btnObject.Enabled = false;
				propertyGrid1.Visible = false;
				propertyGrid1.SelectedObject = null;
				txtDetails.Visible = true;
				txtDetails.Text = "";
				ModuleListItem selectedListItem = GetSelectedListItem();
				if (selectedListItem != null)
				{
					btnHelp.Enabled = !string.IsNullOrEmpty(selectedListItem.HelpID);
					btnWiki.Enabled = !string.IsNullOrEmpty(selectedListItem.TWikiLink);
					btnObject.Enabled = selectedListItem.BusinessObject != null;
					string[] details = selectedListItem.Details;
					foreach (string text in details)
					{
						if (!string.IsNullOrEmpty(txtDetails.Text))
						{
							txtDetails.Text += "\r\n";
						}
						txtDetails.Text += text;
					}
				}
			}
			catch (Exception ex)
			{
				txtDetails.Text = ex.Message;
			}
		}

		/// <summary>
		/// Precedence: the wiki link when Shift alone is held or the wiki button is used, then the
		/// test case link when Alt alone is held, then the help topic, and last the business object
		/// in the property grid, which needs Factory level or the wiki button. The button is null
		/// on double-click, so only the modifier keys decide there.
		/// </summary>
		private void ShowHelp(Button button)
		{
			try
			{
				ModuleListItem selectedListItem = GetSelectedListItem();
				if (selectedListItem != null)
				{
					if (!string.IsNullOrEmpty(selectedListItem.TWikiLink) && (Control.ModifierKeys == Keys.Shift || button == btnWiki))
					{
						StartWebPage(selectedListItem.TWikiLink);
					}
					else if (!string.IsNullOrEmpty(selectedListItem.TestCaseLink) && Control.ModifierKeys == Keys.Alt)
					{
						StartWebPage(selectedListItem.TestCaseLink);
					}
					else if (!string.IsNullOrEmpty(selectedListItem.HelpID))
					{
						OnlineHelp.ShowHelp(this, selectedListItem.HelpFile, selectedListItem.HelpID, null);
					}
					else if (selectedListItem.BusinessObject != null && (AppSet.Settings.ProductLevel >= ProductLevel.Factory || button == btnWiki))
					{
						txtDetails.Visible = false;
						propertyGrid1.SelectedObject = selectedListItem.BusinessObject;
						propertyGrid1.Visible = true;
					}
				}
			}
			catch (Exception ex)
			{
				txtDetails.Text = ex.Message;
			}
		}

		/// <summary>
		/// Launches the link by passing it as the process file name. Any exception from starting or
		/// from waiting for input idle is discarded, so a failed launch shows no message.
		/// </summary>
		private static void StartWebPage(string link)
		{
			Process process = new Process();
			process.StartInfo.FileName = link;
			try
			{
				process.Start();
				process.WaitForInputIdle();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads the first selected cell, which with MultiSelect off is the only one; null values
		/// and header items count as no selection, so callers never act on headers.
		/// </summary>
		private ModuleListItem GetSelectedListItem()
		{
			DataGridViewSelectedCellCollection selectedCells = dgvResults.SelectedCells;
			if (selectedCells == null || selectedCells.Count == 0)
			{
				return null;
			}
			ModuleListItem moduleListItem = (ModuleListItem)selectedCells[0].Value;
			if (moduleListItem == null || moduleListItem.IsHeader)
			{
				return null;
			}
			return moduleListItem;
		}

		/// <summary>
		/// Device entries are shown as the device id followed by a label, so the first
		/// space-separated token is the id, e.g. "ABC \"Label\"" gives "ABC". A text without spaces
		/// is returned whole, and an empty text gives "".
		/// </summary>
		private string GetSelectedDeviceType()
		{
			if (!string.IsNullOrEmpty(cmbDeviceType.Text))
			{
				string[] tokens = cmbDeviceType.Text.Split(' ');
				if (tokens.Length > 1)
				{
					return tokens[0];
				}
				return cmbDeviceType.Text;
			}
			return "";
		}

		/// <summary>
		/// Each device id is shown with its module label in quotes. Ids that end with a space are
		/// marked with "!!!" and a trailing "?"; the lookup uses the trimmed id, and
		/// GetSelectedDeviceType still gets the id back as the first token.
		/// </summary>
		private void SetDeviceTypes(List<string> mDevices)
		{
			cmbDeviceType.Items.Clear();
			foreach (string mDevice in mDevices)
			{
				LC1100Module lCModule = mDataHandling.GetLCModule(mDevice.Trim());
				if (mDevice.EndsWith(" "))
				{
					cmbDeviceType.Items.Add(mDevice + "!!! \"" + lCModule.ModuleLabelName + "\" ?");
				}
				else
				{
					cmbDeviceType.Items.Add(mDevice + " \"" + lCModule.ModuleLabelName + "\"");
				}
			}
		}

		/// <summary>
		/// Only a file of exactly four lines, the count WriteData writes, is accepted; the first
		/// three lines set the instrument, device and product level texts, and read errors are
		/// shown in a message box.
		/// </summary>
		private void ReadData()
		{
			try
			{
				string path = Path.Combine(mDataPath, mStorageFileName);
				if (File.Exists(path))
				{
					string[] lines = File.ReadAllLines(path);
					if (lines.Length == 4)
					{
						cmbInstrType.Text = lines[0];
						cmbDeviceType.Text = lines[1];
						cmbProductLevel.Text = lines[2];
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Strings.AppFileAccessException, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Overwrites the settings file with the four current values; with an empty
		/// DataStoragePath, Path.Combine yields just the file name.
		/// </summary>
		private void WriteData()
		{
			try
			{
				string path = Path.Combine(mDataPath, mStorageFileName);
				File.WriteAllLines(path, new string[4]
				{
					cmbInstrType.Text,
					cmbDeviceType.Text,
					cmbProductLevel.Text,
					getLAVersionFromDropdown()
				});
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Strings.AppFileAccessException, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Maps a combo index to a level: 1 Full, 2 CE, 3 IS, and every other value, including -1
		/// for no selection, Lite.
		/// </summary>
		internal ProductLevelLDT Selection2ProductLevel(int nSelection)
		{
			if (nSelection == 1)
			{
				return ProductLevelLDT.Full;
			}
			if (nSelection == 2)
			{
				return ProductLevelLDT.CE;
			}
			if (nSelection == 3)
			{
				return ProductLevelLDT.IS;
			}
			return ProductLevelLDT.Lite;
		}

		public void Init()
		{
			InitializeApp();
		}

		public void Release()
		{
			WriteData();
		}

		/// <summary>
		/// True as soon as any available addon name starts with the fixed prefix; an empty list
		/// gives false.
		/// </summary>
		public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
		{
			foreach (IAddonInstrument availableAddon in availableAddons)
			{
				if (availableAddon.AddonName.StartsWith("IxteVex"))
				{
					return true;
				}
			}
			return false;
		}

		private void OnCallbackEvent(AppActions action, object parameter)
		{
			this.CallbackEvent?.Invoke(this, new AppCallEventArgs(action, parameter));
		}

		/// <summary>
		/// DeviceGroups is indexed in parallel with the instrument combo entries, and the count
		/// check skips entries that have no group. The first device is then selected, which fires
		/// the device handler and a new query.
		/// </summary>
		private void cmbInstrType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (mDataHandling.DeviceGroups.Count > cmbInstrType.SelectedIndex)
			{
				SetDeviceTypes(mDataHandling.DeviceGroups[cmbInstrType.SelectedIndex]);
				if (cmbDeviceType.Items.Count > 0)
				{
					cmbDeviceType.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Shows the module picture for the selected device, or hides the picture box when there is
		/// no device or no image, then queries again.
		/// </summary>
		private void cmbDeviceType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(GetSelectedDeviceType()))
			{
				LC1100Module lCModule = mDataHandling.GetLCModule(GetSelectedDeviceType());
				Image moduleImage = lCModule.ModuleImage;
				if (moduleImage != null)
				{
					pictureBox1.Image = moduleImage;
					pictureBox1.Visible = true;
				}
				else
				{
					pictureBox1.Visible = false;
				}
			}
			else
			{
				pictureBox1.Visible = false;
			}
			QueryAndShowResults();
		}

		private void cmbProductLevel_SelectedIndexChanged(object sender, EventArgs e)
		{
			QueryAndShowResults();
		}

		private void cmbLARevision_SelectedIndexChanged(object sender, EventArgs e)
		{
			QueryAndShowResults();
		}

		private void chkOverview_CheckedChanged(object sender, EventArgs e)
		{
			QueryAndShowResults();
		}

		private void dgvResults_SelectionChanged(object sender, EventArgs e)
		{
			ShowDetails();
		}

		private void dgvResults_DoubleClick(object sender, EventArgs e)
		{
			ShowHelp(null);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp((Button)sender);
		}

		private void btnWiki_Click(object sender, EventArgs e)
		{
			ShowHelp((Button)sender);
		}

		private void btnObject_Click(object sender, EventArgs e)
		{
			ShowHelp((Button)sender);
		}

		/// <summary>
		/// Falls back to the first entry when nothing is selected. LAVersion entries give their
		/// numeric version, while the resource entry and desktop file names give their text.
		/// </summary>
		private string getLAVersionFromDropdown()
		{
			object revision = cmbLARevision.SelectedItem;
			if (revision == null && cmbLARevision.Items.Count > 0)
			{
				revision = cmbLARevision.Items[0];
			}
			if (revision is LAVersion)
			{
				return (revision as LAVersion).NumericVersion;
			}
			return revision.ToString();
		}

		/// <summary>
		/// Writes a CSV of the whole catalog to the desktop, named with the product level text and
		/// a timestamp. For each device of every group it queries the selected level alone, without
		/// the overview accumulation, and writes one "device, group, item" line per non-header
		/// item, where group is the name of the header item seen last.
		/// </summary>
		private void btnExport_Click(object sender, EventArgs e)
		{
			try
			{
				txtDetails.Text = string.Empty;
				Cursor.Current = Cursors.WaitCursor;
				Refresh();
				string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "DiagnosticCatalogComplete-" + cmbProductLevel.Text + DateTime.Now.ToString("-yyyy-MM-dd-HH-mm-ss") + ".csv");
				using (StreamWriter streamWriter = new StreamWriter(fileName, append: false))
				{
					streamWriter.WriteLine(AppSet.Settings.AppNameShort + " " + AppSet.Settings.AppVersion + " " + AppName);
					streamWriter.WriteLine("");
					streamWriter.WriteLine("LA Revision Filter:   " + getLAVersionFromDropdown());
					streamWriter.WriteLine("Product Level Filter: " + cmbProductLevel.Text);
					streamWriter.WriteLine("Catalog Created:      " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					streamWriter.WriteLine("");
					streamWriter.WriteLine("Type, Group, Diag Item");
					foreach (List<string> deviceGroup in mDataHandling.DeviceGroups)
					{
						foreach (string item in deviceGroup)
						{
							List<ModuleListItem> moduleItems = mDataHandling.CalculateResult(item, cmbProductLevel.SelectedIndex, getLAVersionFromDropdown());
							string group = string.Empty;
							foreach (ModuleListItem moduleItem in moduleItems)
							{
								if (!moduleItem.IsHeader)
								{
									streamWriter.WriteLine(item + ", " + group + ", " + moduleItem.Name);
								}
								else
								{
									group = moduleItem.Name;
								}
							}
						}
					}
					streamWriter.Close();
					// Removing notifications with the same id first means repeated exports leave
					// only the newest notice, whose button opens the file and then dismisses it.
					UIController.Instance.RemoveNotificationsById("ExportDiagCatalogCSV");
					UIController.Instance.ShowNotification(new NotificationMessage
					{
						Message = $"CSV File written to '{fileName}'",
						Severity = MessageSeverity.Info,
						Timeout = 10000,
						Id = "ExportDiagCatalogCSV",
						ActionButtons = new ActionButton[1]
						{
							new ActionButton
							{
								Text = "Open now...",
								Callback = delegate(NotificationMessage x)
								{
									Process.Start(fileName);
									UIController.Instance.RemoveNotification(x);
								}
							}
						}
					});
				}
			}
			catch (Exception ex)
			{
				txtDetails.Text = ex.Message;
			}
			Cursor.Current = Cursors.Default;
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			try
			{
				printPreviewDialog1.ShowDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, AppName);
				btnPreview.Enabled = false;
			}
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			try
			{
				DialogResult dialogResult = printDialog1.ShowDialog();
				if (dialogResult == DialogResult.OK)
				{
					printDocument1.Print();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, AppName);
				btnPrint.Enabled = false;
			}
		}

		/// <summary>
		/// Resets the shared print state at the start of each print or preview run, so a preview
		/// followed by a print both start from row 0 on page 1.
		/// </summary>
		private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
		{
			mPrintLineNo = 0;
			mPrintPageNo = 1;
		}

		/// <summary>
		/// Called once per page: the row cursor mPrintLineNo continues across calls, and
		/// HasMorePages asks for another call. The page width is split into thirds; for example a
		/// 600 pixel margin width gives 200 pixel columns.
		/// </summary>
		private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
		{
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			Pen pen = new Pen(Color.Black);
			// Rows are sized from the first grid row, made 10 percent taller outside overview
			// mode.
			int rowHeight = (chkOverview.Checked ? dgvResults.Rows[0].Height : ((int)((double)dgvResults.Rows[0].Height * 1.1)));
			int columnWidth = e.MarginBounds.Width / 3;
			int x = e.MarginBounds.X;
			int y = e.MarginBounds.Y;
			int bottom = e.MarginBounds.Y + e.MarginBounds.Height;
			// Page 1 gets a three-row header block: a grey box two thirds wide holding the title,
			// the device and the level plus date, and a framed right third holding the module
			// picture. The rows advance by four, so one empty row follows the block.
			if (mPrintPageNo == 1)
			{
				int headerRows = 3;
				string title = AppSet.Settings.AppNameShort + " " + AppSet.Settings.AppVersion + " " + AppName;
				if (EnabledHistoricalData || EnabledDesktopData)
				{
					title = title + " (" + Strings.DiagInfoPrintDesktopXML + ")";
				}
				Rectangle rect = new Rectangle(x, y, columnWidth * 2, rowHeight * headerRows);
				e.Graphics.FillRectangle(Brushes.LightGray, rect);
				e.Graphics.DrawRectangle(Pens.Black, rect);
				rect = new Rectangle(x + columnWidth * 2, y, columnWidth, rowHeight * headerRows);
				e.Graphics.DrawRectangle(Pens.Black, rect);
				if (pictureBox1.Image != null)
				{
					e.Graphics.DrawImage(pictureBox1.Image, GetImageRect(rect, pictureBox1.Image.Size));
				}
				rect = new Rectangle(x, y, columnWidth * 2, rowHeight);
				e.Graphics.DrawString(title, dgvResults.Font, Brushes.Black, rect, stringFormat);
				rect = new Rectangle(x, y + rowHeight, columnWidth * 2, rowHeight);
				e.Graphics.DrawString(label3.Text + ": " + cmbDeviceType.Text, dgvResults.Font, Brushes.Black, rect, stringFormat);
				rect = new Rectangle(x, y + rowHeight * 2, columnWidth, rowHeight);
				e.Graphics.DrawString(label4.Text + ": " + cmbProductLevel.Text, dgvResults.Font, Brushes.Black, rect, stringFormat);
				rect = new Rectangle(x + columnWidth, y + rowHeight * 2, columnWidth, rowHeight);
				stringFormat.Alignment = StringAlignment.Far;
				e.Graphics.DrawString(DateTime.Now.ToString("D", CultureInfo.CurrentCulture), dgvResults.Font, Brushes.Black, rect, stringFormat);
				stringFormat.Alignment = StringAlignment.Near;
				y += rowHeight * (headerRows + 1);
			}
			else
			{
				// Later pages get a single full-width grey banner with device, level and page
				// number, followed by one empty row.
				string banner = AppName + ", " + label3.Text + ": " + cmbDeviceType.Text + ", " + label4.Text + ": " + cmbProductLevel.Text + ", " + Strings.DiagInfoPrintPage + mPrintPageNo;
				Rectangle rect = new Rectangle(x, y, columnWidth * 3, rowHeight);
				e.Graphics.FillRectangle(Brushes.LightGray, rect);
				e.Graphics.DrawRectangle(Pens.Black, rect);
				e.Graphics.DrawString(banner, dgvResults.Font, Brushes.Black, rect, stringFormat);
				y += rowHeight * 2;
			}
			while (mPrintLineNo < dgvResults.Rows.Count)
			{
				// The page break is tested before each row: a row is drawn while its top is at or
				// above the bottom margin, and otherwise the page number is advanced and another
				// page is requested.
				if (y > bottom)
				{
					mPrintPageNo++;
					e.HasMorePages = true;
					return;
				}
				// Overview mode has two columns, each 1.5 thirds wide so together they fill the
				// width; for example 300 pixels each at a 200 pixel column width.
				int cellWidth = (chkOverview.Checked ? (columnWidth * 3 / 2) : columnWidth);
				Rectangle rectCell = new Rectangle(x, y, cellWidth, rowHeight);
				PrintCell(e, stringFormat, rectCell, 0);
				rectCell.X += cellWidth;
				PrintCell(e, stringFormat, rectCell, 1);
				if (!chkOverview.Checked)
				{
					rectCell.X += cellWidth;
					PrintCell(e, stringFormat, rectCell, 2);
				}
				y += rowHeight;
				mPrintLineNo++;
			}
		}

		/// <summary>
		/// Fits the image into the box while keeping its aspect ratio and centers it. Example: a
		/// 200x60 box shrinks by 2 on each side to 196x56; a 300x100 image becomes 168x56, and
		/// inflating by -14 horizontally centers it.
		/// </summary>
		private Rectangle GetImageRect(Rectangle rectSpace, Size sizeImage)
		{
			Rectangle result = new Rectangle(rectSpace.X, rectSpace.Y, rectSpace.Width, rectSpace.Height);
			result.Inflate(-2, -2);
			if (sizeImage.Height > result.Height)
			{
				sizeImage.Width = (int)((double)sizeImage.Width * ((double)result.Height / (double)sizeImage.Height));
				sizeImage.Height = result.Height;
			}
			if (sizeImage.Width > result.Width)
			{
				sizeImage.Height = (int)((double)sizeImage.Height * ((double)result.Width / (double)sizeImage.Width));
				sizeImage.Width = result.Width;
			}
			result.Inflate(-((result.Width - sizeImage.Width) / 2), -((result.Height - sizeImage.Height) / 2));
			return result;
		}

		/// <summary>
		/// Copies the grid cell's look to paper: a LightGray background fills the cell, and
		/// right-aligned cells use a copy of the format set to Far, so the shared format stays
		/// left-aligned for later cells.
		/// </summary>
		private void PrintCell(PrintPageEventArgs e, StringFormat str, Rectangle rectCell, int nColumn)
		{
			if (dgvResults.Rows[mPrintLineNo].Cells[nColumn].Style.BackColor == Color.LightGray)
			{
				e.Graphics.FillRectangle(Brushes.LightGray, rectCell);
			}
			if (dgvResults.Rows[mPrintLineNo].Cells[nColumn].Value != null)
			{
				if (dgvResults.Rows[mPrintLineNo].Cells[nColumn].Style.Alignment == DataGridViewContentAlignment.MiddleRight)
				{
					StringFormat stringFormat = new StringFormat(str);
					stringFormat.Alignment = StringAlignment.Far;
					e.Graphics.DrawString(dgvResults.Rows[mPrintLineNo].Cells[nColumn].Value.ToString(), dgvResults.Font, Brushes.Black, rectCell, stringFormat);
				}
				else
				{
					e.Graphics.DrawString(dgvResults.Rows[mPrintLineNo].Cells[nColumn].Value.ToString(), dgvResults.Font, Brushes.Black, rectCell, str);
				}
			}
			e.Graphics.DrawRectangle(Pens.Black, rectCell);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and loads their text and layout from resources; the product level
		/// combo starts with three entries and the revision combo with one, the index-0 entry that
		/// the revision checks treat specially.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Agilent.InstrDiag.LcAddon.DiagInfoApp.DiagInfo));
			this.label1 = new System.Windows.Forms.Label();
			this.cmbInstrType = new System.Windows.Forms.ComboBox();
			this.cmbDeviceType = new System.Windows.Forms.ComboBox();
			this.cmbProductLevel = new System.Windows.Forms.ComboBox();
			this.cmbLARevision = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblLARevision = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.dgvResults = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.txtDetails = new System.Windows.Forms.TextBox();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
			this.btnPrint = new System.Windows.Forms.Button();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.btnPreview = new System.Windows.Forms.Button();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.panelDetails = new System.Windows.Forms.Panel();
			this.panelInfo = new System.Windows.Forms.Panel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnExport = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnObject = new System.Windows.Forms.Button();
			this.btnWiki = new System.Windows.Forms.Button();
			this.chkOverview = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.picDisclaimer = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.dgvResults)).BeginInit();
			this.panelDetails.SuspendLayout();
			this.panelInfo.SuspendLayout();
			this.panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picDisclaimer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.cmbInstrType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbInstrType.FormattingEnabled = true;
			this.cmbInstrType.Items.AddRange(new object[8]
			{
				resources.GetString("cmbInstrType.Items"),
				resources.GetString("cmbInstrType.Items1"),
				resources.GetString("cmbInstrType.Items2"),
				resources.GetString("cmbInstrType.Items3"),
				resources.GetString("cmbInstrType.Items4"),
				resources.GetString("cmbInstrType.Items5"),
				resources.GetString("cmbInstrType.Items6"),
				resources.GetString("cmbInstrType.Items7")
			});
			resources.ApplyResources(this.cmbInstrType, "cmbInstrType");
			this.cmbInstrType.Name = "cmbInstrType";
			this.cmbInstrType.SelectedIndexChanged += new System.EventHandler(cmbInstrType_SelectedIndexChanged);
			resources.ApplyResources(this.cmbDeviceType, "cmbDeviceType");
			this.cmbDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDeviceType.FormattingEnabled = true;
			this.cmbDeviceType.Name = "cmbDeviceType";
			this.cmbDeviceType.SelectedIndexChanged += new System.EventHandler(cmbDeviceType_SelectedIndexChanged);
			this.cmbProductLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbProductLevel, "cmbProductLevel");
			this.cmbProductLevel.FormattingEnabled = true;
			this.cmbProductLevel.Items.AddRange(new object[3]
			{
				resources.GetString("cmbProductLevel.Items"),
				resources.GetString("cmbProductLevel.Items1"),
				resources.GetString("cmbProductLevel.Items2")
			});
			this.cmbProductLevel.Name = "cmbProductLevel";
			this.cmbProductLevel.SelectedIndexChanged += new System.EventHandler(cmbProductLevel_SelectedIndexChanged);
			this.cmbLARevision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLARevision.FormattingEnabled = true;
			this.cmbLARevision.Items.AddRange(new object[1]
			{
				resources.GetString("cmbLARevision.Items")
			});
			resources.ApplyResources(this.cmbLARevision, "cmbLARevision");
			this.cmbLARevision.Name = "cmbLARevision";
			this.cmbLARevision.TabStop = false;
			this.cmbLARevision.SelectedIndexChanged += new System.EventHandler(cmbLARevision_SelectedIndexChanged);
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			resources.ApplyResources(this.lblLARevision, "lblLARevision");
			this.lblLARevision.Name = "lblLARevision";
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			this.dgvResults.AllowUserToAddRows = false;
			this.dgvResults.AllowUserToDeleteRows = false;
			this.dgvResults.AllowUserToResizeColumns = false;
			this.dgvResults.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvResults, "dgvResults");
			this.dgvResults.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvResults.ColumnHeadersVisible = false;
			this.dgvResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[3]
			{
				this.Column1,
				this.Column2,
				this.Column3
			});
			this.dgvResults.MultiSelect = false;
			this.dgvResults.Name = "dgvResults";
			this.dgvResults.ReadOnly = true;
			this.dgvResults.RowHeadersVisible = false;
			this.dgvResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgvResults.SelectionChanged += new System.EventHandler(dgvResults_SelectionChanged);
			this.dgvResults.DoubleClick += new System.EventHandler(dgvResults_DoubleClick);
			resources.ApplyResources(this.Column1, "Column1");
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			resources.ApplyResources(this.Column2, "Column2");
			this.Column2.Name = "Column2";
			this.Column2.ReadOnly = true;
			resources.ApplyResources(this.Column3, "Column3");
			this.Column3.Name = "Column3";
			this.Column3.ReadOnly = true;
			resources.ApplyResources(this.txtDetails, "txtDetails");
			this.txtDetails.BackColor = System.Drawing.SystemColors.Window;
			this.txtDetails.Name = "txtDetails";
			this.txtDetails.ReadOnly = true;
			this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(printDocument1_BeginPrint);
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printDocument1_PrintPage);
			resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
			this.printPreviewDialog1.Document = this.printDocument1;
			this.printPreviewDialog1.Name = "printPreviewDialog1";
			resources.ApplyResources(this.btnPrint, "btnPrint");
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(btnPrint_Click);
			this.printDialog1.Document = this.printDocument1;
			this.printDialog1.UseEXDialog = true;
			resources.ApplyResources(this.btnPreview, "btnPreview");
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.UseVisualStyleBackColor = true;
			this.btnPreview.Click += new System.EventHandler(btnPreview_Click);
			resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.propertyGrid1.ToolbarVisible = false;
			this.panelDetails.Controls.Add(this.panelInfo);
			this.panelDetails.Controls.Add(this.panelButtons);
			resources.ApplyResources(this.panelDetails, "panelDetails");
			this.panelDetails.Name = "panelDetails";
			this.panelInfo.Controls.Add(this.propertyGrid1);
			this.panelInfo.Controls.Add(this.txtDetails);
			this.panelInfo.Controls.Add(this.label7);
			resources.ApplyResources(this.panelInfo, "panelInfo");
			this.panelInfo.Name = "panelInfo";
			this.panelButtons.Controls.Add(this.btnExport);
			this.panelButtons.Controls.Add(this.btnHelp);
			this.panelButtons.Controls.Add(this.btnObject);
			this.panelButtons.Controls.Add(this.btnPreview);
			this.panelButtons.Controls.Add(this.btnWiki);
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Name = "panelButtons";
			resources.ApplyResources(this.btnExport, "btnExport");
			this.btnExport.Name = "btnExport";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(btnExport_Click);
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(btnHelp_Click);
			resources.ApplyResources(this.btnObject, "btnObject");
			this.btnObject.Name = "btnObject";
			this.btnObject.UseVisualStyleBackColor = true;
			this.btnObject.Click += new System.EventHandler(btnObject_Click);
			resources.ApplyResources(this.btnWiki, "btnWiki");
			this.btnWiki.Name = "btnWiki";
			this.btnWiki.UseVisualStyleBackColor = true;
			this.btnWiki.Click += new System.EventHandler(btnWiki_Click);
			resources.ApplyResources(this.chkOverview, "chkOverview");
			this.chkOverview.Name = "chkOverview";
			this.chkOverview.UseVisualStyleBackColor = true;
			this.chkOverview.CheckedChanged += new System.EventHandler(chkOverview_CheckedChanged);
			resources.ApplyResources(this.picDisclaimer, "picDisclaimer");
			this.picDisclaimer.Name = "picDisclaimer";
			this.picDisclaimer.TabStop = false;
			this.toolTip1.SetToolTip(this.picDisclaimer, resources.GetString("picDisclaimer.ToolTip"));
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.picDisclaimer);
			this.Controls.Add(this.chkOverview);
			this.Controls.Add(this.panelDetails);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.dgvResults);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblLARevision);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbLARevision);
			this.Controls.Add(this.cmbProductLevel);
			this.Controls.Add(this.cmbDeviceType);
			this.Controls.Add(this.cmbInstrType);
			this.Controls.Add(this.label1);
			this.Name = "DiagInfo";
			((System.ComponentModel.ISupportInitialize)(this.dgvResults)).EndInit();
			this.panelDetails.ResumeLayout(false);
			this.panelInfo.ResumeLayout(false);
			this.panelInfo.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picDisclaimer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
