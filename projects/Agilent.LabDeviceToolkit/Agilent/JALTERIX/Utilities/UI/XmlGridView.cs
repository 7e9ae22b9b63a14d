/*
 * Shows an XML document as a five-column tree grid and writes cell edits back into that DOM. The
 * columns are indicator margin, node name, value, schema description, and a reference column
 * holding the underlying XmlNode. The document comes from XmlFilename or SetXmlDocument. A schema,
 * given directly or found through xsi:noNamespaceSchemaLocation, feeds an XsdManager that supplies
 * descriptions, value lists, date types, default values and the entries of the right-click insert
 * menus. PopulateTreeGrid rebuilds the rows from the DOM, while editing, menu insertion and
 * deletion change the DOM and the affected rows together; SetFilter hides non-matching rows, and
 * CheckedNodes holds the indicator-margin marks.
 */
using AdvancedDataGridView;
using Agilent.JALTERIX.Utilities.UI.Helpers;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace Agilent.JALTERIX.Utilities.UI
{
	/// <summary>
	/// XmlGridView
	/// </summary>
	public class XmlGridView : UserControl, INotifyPropertyChanged
	{
		#region Public Events

		/// <summary>
		/// The AllowMarking event is fired when the user clicks in the IndicatorMargin
		/// </summary>
		public event EventHandler<AllowMarkingEventArgs> AllowMarking;

		/// <summary>
		/// The AllowEditing event is fired before a context menu item is shown
		/// </summary>
		public event EventHandler<AllowEditingEventArgs> AllowEditing;
		#endregion

		#region Private Fields

		// Actually there are two Xml documents: one for the document that is handled and one for the Xsd-file
		// describing it. The Xsd document can either be built implicitly by the XmlGridView or it can be provided
		// (recommended to do that)
		private XmlDocument _xmlDocument = new XmlDocument();
		/// <summary>
		/// Schema document. The XsdFilename and XmlFilename setters load into this instance, but
		/// SetXmlDocument replaces the field with the XsdManager's XsdDocument, so a caller holding
		/// the old instance through XsdDocument may end up with a different object.
		/// </summary>
		private XmlDocument _xsdDocument = new XmlDocument();
		/// <summary>
		/// File name of the shown document. SetXmlDocument leaves it unchanged, so it can still
		/// name a file loaded earlier.
		/// </summary>
		private string _xmlFilename = null;
		private string _xsdFilename = null;

		/// <summary>
		/// Schema helper; null while no schema is known. Context-menu entries are created only when
		/// it is set, because FillToolStripItems returns early without it, so the insertion path
		/// reached through those entries uses it directly.
		/// </summary>
		private XsdManager _xsdManager = null;

		// Set this variable to 'true' if the document must not be modified
		private bool _modified = false;
		/// <summary>
		/// Read-only switch. CellBeginEdit cancels every edit, the drop-down and date-picker
		/// handlers stop writing, the Delete entry is disabled when the menu opens, and
		/// IsAllowedToBeAppended refuses insertions.
		/// </summary>
		private bool _readOnly = false;

		/// <summary>
		/// Column indexes into each row's Cells, matching the order passed to Columns.AddRange in
		/// InitializeComponent: indicator margin 0, node name 1, value 2, description 3, XmlNode
		/// reference 4. They are static, so they hold for every instance, and the Index...Cell
		/// properties expose them.
		/// </summary>
		private static int _indicatorMargin = 0;
		private static int _indexNode = 1;
		private static int _indexValue = 2;
		private static int _indexDescription = 3;
		private static int _indexXmlRef = 4;

		/// <summary>
		/// Set by XsdFilename when a non-null schema path is assigned. The XmlFilename setter then
		/// keeps that path instead of clearing it and looking up the document's own schema
		/// reference.
		/// </summary>
		private bool _xsdFilenameManuallySet = false;
		/// <summary>
		/// int.MinValue marks the count as not yet computed, and FilterCount then counts all rows.
		/// PopulateTreeGrid resets it to this value, and SetFilter replaces it with a real count.
		/// </summary>
		private int _filterCount = int.MinValue;
		private string _filter = "";

		/// <summary>
		/// Regex and RegexIgnoreCase test the name and value cells with Regex.IsMatch, so partial
		/// matches count. The two MatchWholeWord modes compare the whole cell text with the filter
		/// under the current culture, ignoring or respecting case.
		/// </summary>
		public enum FilterModeType { Regex, RegexIgnoreCase, MatchWholeWordAndCase, MatchWholeWord }

		/// <summary>
		/// Treated as bit flags by the &amp; tests in the XmlFilename setter and
		/// AppendOrPrependElements. With the default values None is 0, FileHandling 1, NodeHandling
		/// 2 and All 3, so All passes both tests and None passes neither.
		/// </summary>
		public enum ShowErrorMessageType { None, FileHandling, NodeHandling, All }

		/// <summary>
		/// Selects which schema children CheckForAttributes and CheckForElements keep: Optional
		/// (minOccurs 0, or use not required), Mandatory, or All without filtering.
		/// </summary>
		private enum XmlNodeSelection { Optional, Mandatory, All }

		private FilterModeType _filterMode = FilterModeType.Regex;

		private bool _filterIgnoreValues = false;
		private bool _filterIgnoreComments = false;

		/// <summary>
		/// When true, AddOptionalElements inserts the schema's optional attributes and elements
		/// into the loaded DOM before the rows are built. PopulateTreeGrid clears Modified
		/// afterwards, so these insertions do not count as user changes.
		/// </summary>
		private bool _AddOptionalElements = false;

		/// <summary>
		/// Overlay list with the schema's allowed values. It is parented to the grid, so its
		/// position uses grid client coordinates, the same ones GetCellDisplayRectangle returns.
		/// </summary>
		private ListBox _dropDownList;
		private DateTimePicker _dateTimePicker;
		/// <summary>
		/// Guards _dateTimePicker_ValueChanged. CellBeginEdit clears it while assigning the
		/// picker's starting value and sets it afterwards, so only changes the user makes are
		/// written back.
		/// </summary>
		private bool _dateTimePickerActive;
		/// <summary>
		/// Rows whose own name or value matched the last filter, in GetAllNodes order. SetFilter
		/// rebuilds it, and SelectNextFilteredNode and SelectPreviousFilteredNode walk it.
		/// </summary>
		private List<TreeGridNode> _nodesHittedByFilter = new List<TreeGridNode>();

		/// <summary>
		/// XML node under edit or under the last right-click. CellBeginEdit, the overlay handlers,
		/// the context-menu setup and the delete handler all share it, so the last event that set
		/// it decides what those handlers act on.
		/// </summary>
		private XmlNode _currentXmlNode;
		/// <summary>
		/// Row the context menu was opened on. CreateNewNode starts from it as the parent row, and
		/// the delete handler moves it to the deleted row's parent.
		/// </summary>
		private TreeGridNode _lastRightClickedTreeNode;

		private int _selectedIndex = -1;

		private ShowErrorMessageType _showError = ShowErrorMessageType.All;

		/// <summary>
		/// Form whose KeyDown is hooked for Escape handling. It is kept so the handler can be
		/// unhooked when the parent chain or the setting changes.
		/// </summary>
		private Form _MainForm;

		private bool _EscapeCharHandlingActive;

		#region Appearance

		/// <summary>
		/// Positions in the images list for the indicator margin. The checked image is set when a
		/// mark is made by clicking, and the unchecked one is put back when a mark is cleared.
		/// </summary>
		private int _indicatorMarginUncheckedImageIndex = 3;
		private int _indicatorMarginCheckedImageIndex = 4;

		/// <summary>
		/// Per-kind row styling, read when AddTreeNodes or AddChildTreeNode builds a row. Writeable
		/// back colours go on rows built with an editable value, ReadOnly ones on element rows set
		/// up as not editable. The constructor replaces the three fonts with the control's Font.
		/// </summary>
		private Color _elementForeColor = Color.DarkRed;
		private Color _elementBackColorReadOnly = Color.AliceBlue;
		private Color _elementBackColorWriteable = Color.GhostWhite;
		private Font _elementFont = SystemFonts.DefaultFont;
		private int _elementImageIndex = 0;

		private Color _attributeForeColor = Color.DarkBlue;
		private Color _attributeBackColorReadOnly = Color.AliceBlue;
		private Color _attributeBackColorWriteable = Color.GhostWhite;
		private Font _attributeFont = SystemFonts.DefaultFont;
		private int _attributeImageIndex = 1;

		private Color _commentForeColor = Color.DarkGreen;
		private Color _commentBackColorReadOnly = Color.AliceBlue;
		private Color _commentBackColorWriteable = Color.GhostWhite;
		private Font _commentFont = SystemFonts.DefaultFont;
		private int _commentImageIndex = 2;

		#endregion

		/// <summary>
		/// Controls which type of error message is shown to the user. The default is to show all error messages
		/// to the user
		/// </summary>
		public ShowErrorMessageType ShowError
		{
			get { return _showError; }
			set { _showError = value; }
		}
		#endregion

		#region Ctors

		/// <summary>
		/// Default ctor - creates an empty control with an empty document
		/// </summary>
		public XmlGridView() : base()
		{
			// InitializeComponent creates the grid, columns, images and menu that the other
			// members use, so it runs first. The fonts then take the control's Font in place of
			// the SystemFonts defaults.
			InitializeComponent();

			_elementFont = Font;
			_attributeFont = Font;
			_commentFont = Font;

			_EscapeCharHandlingActive = false;

			// The filtered-node navigation moves from the one selected row it finds, which fits
			// single selection. The MultiSelect property can still change this.
			treeGridView1.MultiSelect = false;
		}
		#endregion

		#region Control Event: Load
		/// <summary>
		/// Event handler for Load event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void XmlGridView_Load(object sender, EventArgs e)
		{
			// InitializeComponent leaves the grid's ImageList null. It is attached here so the row
			// ImageIndex values refer to the images list.
			treeGridView1.ImageList = images;

			treeGridView1.DefaultCellStyle.BackColor = Color.AliceBlue;

            // If the control is moved, the parent form might change.
            ParentChanged += XmlGridView_ParentChanged;

            // Hooks the parent form now if EscapeHandlingActive was already set before the control
            // loaded. The ParentChanged subscription above repeats this whenever the control is
            // re-parented.
            EscapeCharHandling();

			// The overlay controls are created on Load, so handlers that run earlier see them as
			// null; the null checks in the Escape and row-leave handlers allow for that.
			_dropDownList = new ListBox();
			_dropDownList.Parent = treeGridView1;
			_dropDownList.Visible = false;
			_dropDownList.SelectedIndexChanged += new EventHandler(_dropDownList_SelectedIndexChanged);
			_dropDownList.MouseDoubleClick += new MouseEventHandler(_dropDownList_MouseDoubleClick);

			_dateTimePicker = new DateTimePicker();
			_dateTimePicker.Parent = treeGridView1;
			_dateTimePicker.Visible = false;
			_dateTimePicker.ValueChanged += new EventHandler(_dateTimePicker_ValueChanged);

			// Avoid mouse double clicks
			treeGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
		}
		#endregion

		/// <summary>
		/// Re-parenting can move the control to another form, so the Escape hook is rebuilt for the
		/// new parent chain.
		/// </summary>
		private void XmlGridView_ParentChanged(object sender, EventArgs e)
        {
			EscapeCharHandling();
		}
        #region Event: EscapeCharHandling

        /// <summary>
        /// Executed when the EscapeCharHandling will be activated
        /// </summary>
        private void EscapeCharHandling()
		{
            // Clear event registration for potentially old form.
			if (_MainForm != null)
            {
				// Removing a freshly created delegate works because delegate equality compares
				// target and method, so this unhooks the handler added earlier.
				_MainForm.KeyDown -= new KeyEventHandler(XmlGridView_KeyDown);
                _MainForm = null;
			}

			// Walks up the parent chain to the nearest Form. KeyPreview lets that form see key
			// presses before the focused child, so Escape reaches XmlGridView_KeyDown even while a
			// grid cell editor has focus. If the chain has no Form, nothing is hooked until
			// ParentChanged runs again.
			if ( _EscapeCharHandlingActive)
            {
				Control par = Parent;
				while (par != null && !(par is Form))
					par = par.Parent;
				if (par != null)
				{
					_MainForm = par as Form;
					_MainForm.KeyPreview = true;
					_MainForm.KeyDown += new KeyEventHandler(XmlGridView_KeyDown);
				}
			}

		}

        #region Control Event: XmlGridView_KeyDown

        /// <summary>
        /// Event bandler for a keydown Escape, it is need to check first whether a Escape char should be 
        /// handled or not.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XmlGridView_KeyDown(object sender, KeyEventArgs e)
        {
			// Escape closes both overlays. An Escape already handled by an earlier handler is
			// ignored, and setting Handled in a form's preview KeyDown keeps the key from reaching
			// the focused control.
			if (e.KeyCode == Keys.Escape && !e.Handled)
			{
				if (_dateTimePicker != null)
				{
					_dateTimePicker.Visible = false;
				}

				if (_dropDownList != null)
				{
					_dropDownList.Visible = false;
				}


				e.Handled = true;
			}
		}
		#endregion

		#endregion

		#region Control Event: _dateTimePicker_ValueChanged
		/// <summary>
		/// Event handler for ValueChanged Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _dateTimePicker_ValueChanged(object sender, EventArgs e)
		{
			// Writes only for a picker opened by CellBeginEdit while the view is writable. Tag
			// tells the kind: true for nodes XsdManager.IsDateTimeNode reported, written with
			// XmlConvert in local mode so the text carries the local offset; false for IsDateNode
			// nodes, written as four-digit year, month and day.
			if (_currentXmlNode != null && !_readOnly && _dateTimePickerActive)
			{
				//check if DateTime or Date
				if (_dateTimePicker.Tag != null && (bool)_dateTimePicker.Tag)
				{
					//DateTime: Use local time serialization since XmlConvert.ToString(DateTime) defaults to serializing as UTC.
					_currentXmlNode.InnerText = XmlConvert.ToString(_dateTimePicker.Value, XmlDateTimeSerializationMode.Local);

				}
				else if (_dateTimePicker.Tag != null && !(bool)_dateTimePicker.Tag)
				{
					//Date
					_currentXmlNode.InnerText = _dateTimePicker.Value.ToString("yyyy-MM-dd");
				}
				// The new text goes into the cell's editor and then into the cell value. Assigning
				// Value raises CellValueChanged, which copies the text into the XML node again and
				// sets Modified.
				treeGridView1.CurrentNode.Cells[_indexValue].InitializeEditingControl(treeGridView1.CurrentRow.Index, _currentXmlNode.InnerText, treeGridView1.CurrentNode.Cells[_indexValue].Style);
				treeGridView1.CurrentNode.Cells[_indexValue].Value = _currentXmlNode.InnerText;
			}
		}
		#endregion

		#region Control Event: treeGridView1_CellValueChanged

		/// <summary>
		/// Copies an edited value cell into the XML node referenced by the same row and marks the
		/// row and the document as changed. Events for the header row or other columns are ignored.
		/// </summary>
		private void treeGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Ignore clicks that are not in our cells
			if (e.RowIndex < 0 || e.ColumnIndex != _indexValue)
            {
				return;
			}

			// XmlAttribute derives from XmlNode, so this cast also yields attribute rows. Setting
			// InnerText on an attribute sets its value; on an element it replaces all child nodes
			// with one text node.
			XmlNode node = treeGridView1.Rows[e.RowIndex].Cells[_indexXmlRef].Value as XmlNode;
			// A bold name marks rows edited since the last load or save. Setting Modified to false
			// turns every name back to regular.
			treeGridView1.Rows[e.RowIndex].Cells[_indexNode].Style.Font = new Font(treeGridView1.DefaultCellStyle.Font, FontStyle.Bold);
			if (node != null)
			{
				if (treeGridView1.Rows[e.RowIndex].Cells[_indexValue].Value != null)
				{
					node.InnerText = treeGridView1.Rows[e.RowIndex].Cells[_indexValue].Value.ToString();
				}
				else
                {
					node.InnerText = string.Empty;
				}
			}
			else
			{
				XmlAttribute att = treeGridView1.Rows[e.RowIndex].Cells[_indexXmlRef].Value as XmlAttribute;
				if (att != null)
				{
					if (treeGridView1.Rows[e.RowIndex].Cells[_indexValue].Value != null)
					{
						att.Value = treeGridView1.Rows[e.RowIndex].Cells[_indexValue].Value.ToString();
					}
					else
                    {
						att.InnerText = string.Empty;
					}
				}
			}

			// Indicate the document has changed
			Modified = true;
		}
		#endregion

		#region Control Event: _dropDownList_SelectedIndexChanged
		/// <summary>
		/// Copies the picked entry into the cell editor and the cell. The cell assignment raises
		/// CellValueChanged, which writes the XML node. A null selection, as after the list is
		/// cleared, is ignored.
		/// </summary>
		private void _dropDownList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_currentXmlNode != null && !_readOnly && (_dropDownList.SelectedItem != null))
			{
				treeGridView1.CurrentNode.Cells[_indexValue].InitializeEditingControl(treeGridView1.CurrentRow.Index, _dropDownList.SelectedItem.ToString(), treeGridView1.CurrentNode.Cells[_indexValue].Style);
				treeGridView1.CurrentNode.Cells[_indexValue].Value = _dropDownList.SelectedItem.ToString();
			}
		}
		#endregion

		#region Control Event: _dropDownList_MouseDoubleClick

		/// <summary>
		/// Event handler for DoubleClicks in the dropdown listbox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _dropDownList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The value was already applied on selection, so a double-click only closes the list.
			if (_currentXmlNode != null && !_readOnly)
			{
				_dropDownList.Visible = false;
			}
		}
		#endregion

		#region Control Event: treeGridView1_RowLeave

		/// <summary>
		/// Closes both overlays when the current row changes, so they do not stay over another
		/// row's cell.
		/// </summary>
		private void treeGridView1_RowLeave(object sender, DataGridViewCellEventArgs e)
		{
			if (_dateTimePicker != null)
			{
				_dateTimePicker.Visible = false;
			}

			if (_dropDownList != null)
			{
				_dropDownList.Visible = false;
			}
		}
		#endregion

		#region Control Event: treeGridView1_CellBeginEdit

		/// <summary>
		/// Prepares editing of a value cell. A schema value list opens the drop-down under the
		/// cell, and date or date-time nodes open the picker over it with the node's current value;
		/// both can open for the same node.
		/// </summary>
		private void treeGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (_readOnly)
			{
				e.Cancel = true;
				return;
			}

			// Non-value columns edit without overlays. The read-only check above runs first, so it
			// cancels edits in any column.
			if (e.RowIndex < 0 || e.ColumnIndex != _indexValue)
            {
				return;
			}

			_currentXmlNode = treeGridView1.Rows[e.RowIndex].Cells[_indexXmlRef].Value as XmlNode;

			if (_currentXmlNode != null)
			{
				// GetRestrictions returns null without a schema, and an empty list leaves the
				// drop-down closed.
				List<string> restrictList = GetRestrictions(_currentXmlNode);
				if (restrictList != null && restrictList.Count > 0)
				{
					_dropDownList.Items.Clear();
					_dropDownList.Items.AddRange(restrictList.ToArray());
					SetDropDownListPosition();
					_dropDownList.Visible = true;
				}

				DateTime tmpValue;

				// The date-time test runs before the date test, so a node reported as both gets
				// the date-time format. The active flag is cleared while Value is assigned, so
				// this programmatic change is not written back.
				if (_xsdManager != null && _xsdManager.IsDateTimeNode(_currentXmlNode, out tmpValue))
				{
					_dateTimePickerActive = false;
					_dateTimePicker.Value = tmpValue;
                    _dateTimePicker.Tag = true;
                    _dateTimePicker.Format = DateTimePickerFormat.Custom;
                    _dateTimePicker.CustomFormat = @" ddddd, MMMM dd, yyyy hh:mm:ss tt ";  // space needed on 1st characters to avoid clipping.
					SetDatePickerPosition();
					_dateTimePicker.Show();
					_dateTimePicker.BringToFront();
					_dateTimePickerActive = true;
				}
				else if (_xsdManager != null && _xsdManager.IsDateNode(_currentXmlNode, out tmpValue))
				{
					_dateTimePickerActive = false;
					_dateTimePicker.Value = tmpValue;
					_dateTimePicker.Tag = false;
					_dateTimePicker.Format = DateTimePickerFormat.Short;
					SetDatePickerPosition();
					_dateTimePicker.Show();
					_dateTimePicker.BringToFront();
					_dateTimePickerActive = true;
				}
			}
		}
		#endregion

		#region Control Event: treeGridView1_CellEndEdit

		/// <summary>
		/// Only the drop-down closes here. The date picker stays until the row changes or Escape is
		/// pressed.
		/// </summary>
		private void treeGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (_dropDownList != null)
			{
				_dropDownList.Visible = false;
			}
		}
		#endregion

		#region Control Event: treeGridView1_Resize

		/// <summary>
		/// The drop-down follows the current cell after resizing, scrolling and column-width
		/// changes. These handlers do not reposition the date picker.
		/// </summary>
		private void treeGridView1_Resize(object sender, EventArgs e)
		{
			SetDropDownListPosition();
		}
		#endregion

		#region Control Event: treeGridView1_Scroll

		private void treeGridView1_Scroll(object sender, ScrollEventArgs e)
		{
			SetDropDownListPosition();
		}
		#endregion

		#region Control Event: treeGridView1_ColumnWidthChanged

		private void treeGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			SetDropDownListPosition();
		}
		#endregion

		#region Control Event: treeGridView1_CellMouseClick

		/// <summary>
		/// Left clicks in the indicator margin toggle a mark on the row, and right clicks build and
		/// show the context menu. In both cases subscribers can veto through AllowMarking or
		/// AllowEditing before anything changes.
		/// </summary>
		private void treeGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
            if (!(sender is Control))
            {
                return;
            }

			if (e.Button == MouseButtons.Left)
			{
				#region Left Mouse Button
				if (e.ColumnIndex == _indicatorMargin && e.RowIndex != -1)
				{
					// slot is -1 when no CheckedNodes entry refers to this row's XML node. The
					// event args then receive true, telling subscribers that a mark is about to be
					// set.
					int slot = _checkedNodes.FindIndex(temp => temp.XmlNode.Equals(treeGridView1.Rows[e.RowIndex].Cells[_indexXmlRef].Value as XmlNode));
					AllowMarkingEventArgs args = new AllowMarkingEventArgs(treeGridView1.GetNodeForRow(treeGridView1.Rows[e.RowIndex]), (slot == -1));
					if (AllowMarking != null)
						AllowMarking(this, args);

					// A mark set by clicking is a BreakPoint and does not scroll; it carries the
					// step and script indexes a subscriber put into the args. Clicking a marked
					// row removes every entry for its node.
					if (args.AllowMarking)
					{

						if (slot == -1)
						{
							SetIndicationNode(e.RowIndex, images.Images[_indicatorMarginCheckedImageIndex], CheckedNodeEntry.CheckedNodeType.BreakPoint, false, args.StepIndex, args.ScriptItemIndex);
						}
						else
						{
							ClearIndicationNode(e.RowIndex);
						}
					}
				}


				#endregion
			}
			else if (e.Button == MouseButtons.Right)
			{
				#region Right Mouse Button
				if (e.RowIndex != -1)
				{
					// Right clicks on the header row are ignored. Subscribers can refuse the menu
					// by clearing AllowEditing.
					AllowEditingEventArgs args = new AllowEditingEventArgs(treeGridView1.GetNodeForRow(treeGridView1.Rows[e.RowIndex]));
					if (AllowEditing != null)
						AllowEditing(this, args);

					if (args.AllowEditing)
					{
						// bAttributeOnly decides whether sibling insertion is offered. It is false
						// for the root row, which has no parent element to insert into.
						bool bAttributeOnly = true;
						_currentXmlNode = treeGridView1.Rows[e.RowIndex].Cells[_indexXmlRef].Value as XmlNode;

						// The root row holds the XmlDocument. The menus then work on its document
						// element, and nothing can be inserted next to the root as a sibling.
						if (_currentXmlNode is XmlDocument)
						{
							_currentXmlNode = ((XmlDocument)_currentXmlNode).DocumentElement;
							bAttributeOnly = false;
						}

						_lastRightClickedTreeNode = treeGridView1.GetNodeForRow(treeGridView1.Rows[e.RowIndex]);

						if (_currentXmlNode != null)
						{
							// The first selected row is deselected and its index kept, then the
							// clicked row is selected so the menu visibly refers to it.
							foreach (DataGridViewRow row in treeGridView1.Rows)
							{
								if (row.Selected)
								{
									_selectedIndex = row.Index;
									row.Selected = false;
									break;
								}
							}

							treeGridView1.Rows[e.RowIndex].Selected = true;

							// Prepare context menuStrip
							appendAttributeToolStripMenuItem.DropDownItems.Clear();
							// Submenus are rebuilt on each right click because their entries
							// depend on the clicked node and its existing children. Append entries
							// come from the node's own schema children, and position entries from
							// its parent's.
							appendElementToolStripMenuItem.DropDownItems.Clear();
							addAttributeAtThisPositionToolStripMenuItem.DropDownItems.Clear();
							addElementAtThisPositionToolStripMenuItem.DropDownItems.Clear();

							FillToolStripItems(ref appendElementToolStripMenuItem, _currentXmlNode, null, InsertNodeType.InsertType.Child, typeof(XmlElement));
							FillToolStripItems(ref appendAttributeToolStripMenuItem, _currentXmlNode, null, InsertNodeType.InsertType.Child, typeof(XmlAttribute));

							if (bAttributeOnly)
							{
								FillToolStripItems(ref addElementAtThisPositionToolStripMenuItem, _currentXmlNode.ParentNode, null, InsertNodeType.InsertType.Sibling, typeof(XmlElement));
							}

							// A submenu without entries is hidden. The separator shows only when
							// at least one submenu has entries.
							appendElementToolStripMenuItem.Visible = appendElementToolStripMenuItem.DropDown.Items.Count != 0;
							appendAttributeToolStripMenuItem.Visible = appendAttributeToolStripMenuItem.DropDown.Items.Count != 0;
							addElementAtThisPositionToolStripMenuItem.Visible = addElementAtThisPositionToolStripMenuItem.DropDown.Items.Count != 0;
							addAttributeAtThisPositionToolStripMenuItem.Visible = addAttributeAtThisPositionToolStripMenuItem.DropDown.Items.Count != 0;

							if ((appendAttributeToolStripMenuItem.DropDownItems.Count > 0) ||
								(appendElementToolStripMenuItem.DropDownItems.Count > 0) ||
								(addElementAtThisPositionToolStripMenuItem.DropDownItems.Count > 0) ||
								(addAttributeAtThisPositionToolStripMenuItem.DropDownItems.Count > 0))
							{
								toolStripSeparator1.Visible = true;
							}
							else
							{
								toolStripSeparator1.Visible = false;
							}

							// The menu opens at the mouse position, and only when the clicked row
							// refers to an XML node.
							contextMenuStrip.Show(Cursor.Position);
						}
					}
				}
				#endregion
			}
		}
		#endregion


		/// <summary>
		/// The components container owns the image list and context menu created in
		/// InitializeComponent, so disposing it releases them with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}


		#region Control Event: newItem_Click

		/// <summary>
		/// Event handler for all items of the context menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void newItem_Click(object sender, EventArgs e)
        {
			// The clicked item is a leaf of the context menu. The row the menu was opened on
			// becomes the parent row for the new nodes.
			CreateNewNode((ToolStripItem)sender, _lastRightClickedTreeNode);
		}

		/// <summary>
		/// Creates a new (sub)node. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="parentNode"></param>
		private TreeGridNode CreateNewNode(ToolStripItem sender, TreeGridNode parentNode)
		{
			if (sender == null)
            {
				return null;
			}

			// Retrieve the insert position information for all nested items
			List<InsertNodeType> lInfo = new List<InsertNodeType>();

			InsertNodeType info = null;
			// Walks from the clicked item up through OwnerItem until a top-level insert menu is
			// reached, collecting each item's InsertNodeType, so lInfo runs leaf first. An item
			// without that tag stops the whole insertion with null before anything changes.
			for (ToolStripItem item = sender; !System.Object.ReferenceEquals(item, appendAttributeToolStripMenuItem) && !System.Object.ReferenceEquals(item, appendElementToolStripMenuItem) && !System.Object.ReferenceEquals(item, addElementAtThisPositionToolStripMenuItem); item = item.OwnerItem)
			{
				info = item.Tag as InsertNodeType;
				if (info == null)
				{
					return null;
				}
				lInfo.Add(info);
			}

			// Create the new nodes
			TreeGridNode newNode = null;
			// Creates nodes outermost first. Example: under append element, a choice entry A holds
			// entry B, so lInfo is [B, A]. Step i=1 inserts A into the right-clicked node, and the
			// inner loop hands the new A to B as its reference node because B is a ChoiceChild.
			// Step i=0 then inserts B inside A, and since parentNode advances to each new row, B's
			// row lands under A's.
			for (int i = lInfo.Count - 1; i > -1; i--)
			{
				XmlNode xsdStructureNode = lInfo[i].XsdNode;
				XmlNode precedingXmlNode = null;
				bool bAppendNode = false;
				XmlNode newInstance = null;
				switch (lInfo[i].InsertMode)
				{
					case InsertNodeType.InsertType.Child:
						// For child inserts, the schema-order decision is made here for the row
						// and again inside AppendOrPrependElements for the DOM. Both run before
						// the insertion with the same inputs, so they find the same neighbouring
						// node.
						bAppendNode = IsNodeAppended(lInfo[i].InsertReferenceNode, _xsdManager.GetName(xsdStructureNode), xsdStructureNode, out precedingXmlNode);
						newInstance = AppendOrPrependElements(lInfo[i].InsertReferenceNode, _xsdManager.GetName(xsdStructureNode), xsdStructureNode);
						break;
					case InsertNodeType.InsertType.ChoiceChild:
						bAppendNode = IsNodeAppended(lInfo[i].InsertReferenceNode, _xsdManager.GetName(xsdStructureNode), xsdStructureNode, out precedingXmlNode);
						newInstance = AppendOrPrependElements(lInfo[i].InsertReferenceNode, _xsdManager.GetName(xsdStructureNode), xsdStructureNode);
						break;
					case InsertNodeType.InsertType.Sibling:
						// A sibling insert places the row directly after the right-clicked row.
						// The DOM position still follows the schema order within the parent
						// element.
						precedingXmlNode = _lastRightClickedTreeNode.Cells[_indexXmlRef].Value as XmlNode;
						newInstance = AppendOrPrependElements(lInfo[i].InsertReferenceNode, _xsdManager.GetName(xsdStructureNode), xsdStructureNode);
						break;
				}

				// Pass the new xml node on as new InsertReferenceNode
				for (int j = i - 1; j > -1; j--)
				{
					// Only directly nested choice entries receive the new node; the first
					// non-choice entry stops the hand-over.
					if (lInfo[j].InsertMode != InsertNodeType.InsertType.ChoiceChild)
					{
						break;
					}
					lInfo[j].InsertReferenceNode = newInstance;
				}

				// get possible default value
				string defaultValue = CheckForDefaultValue(newInstance);
				// A schema default becomes the new node's text. CheckForDefaultValue returns an
				// empty string when there is no schema helper.
				if (!string.IsNullOrEmpty(defaultValue))
				{
					newInstance.InnerText = defaultValue;
				}
				else if (xsdStructureNode.Attributes.GetNamedItem("type") != null)
				{
					if (xsdStructureNode.Attributes["type"].Value.Equals("xs:string"))
					{
						newInstance.InnerText = CheckForDefaultValue(newInstance);
					}
					else
					{
						XmlNode xsdTypeNode = _xsdManager.FindXsdTypeNodeForXsdNode(xsdStructureNode);
					}
				}

				// Required attributes and child elements are added to the DOM before the row is
				// built, so AddChildTreeNode shows them through its recursive AddTreeNodes call.
				AddMandatoryElements(newInstance);
				//
				// update XmlGridView
				//

				TreeGridNode precedingTreeGridNode = null;

				// The parent row is expanded so the new row is placed among displayed rows, whose
				// grid row indexes AddChildTreeNode uses for positioning.
				if (parentNode != null)
				{
					parentNode.Expand();
				}

				if ((lInfo[i].InsertMode == InsertNodeType.InsertType.Child) || lInfo[i].InsertMode == InsertNodeType.InsertType.ChoiceChild)
				{
					// FindMappedTreeGridNode returns null when no neighbouring row is found, and
					// AddChildTreeNode then adds the row at the end of the parent's rows.
					precedingTreeGridNode = FindMappedTreeGridNode(parentNode, precedingXmlNode);
					newNode = AddChildTreeNode(parentNode, newInstance, precedingTreeGridNode, bAppendNode);
				}
				else if (lInfo[i].InsertMode == InsertNodeType.InsertType.Sibling)
				{
					precedingTreeGridNode = FindMappedTreeGridNode(parentNode.Parent, precedingXmlNode);
					newNode = AddChildTreeNode(parentNode.Parent, newInstance, precedingTreeGridNode, true);
				}

				// The new row is bolded and selected, and the document is marked modified. The
				// loop then continues with this row as parent for the next nested entry.
				treeGridView1.Refresh();
				if (newNode != null)
				{
					newNode.Cells[_indexNode].Style.Font = new Font(treeGridView1.DefaultCellStyle.Font, FontStyle.Bold);
					treeGridView1.ClearSelection();
					newNode.Selected = true;
					Modified = true;
				}

				parentNode = newNode;
			}
			return newNode;
		}
		#endregion

		#region Control Event: deleteToolStripMenuItem_Click
		/// <summary>
		/// _lastRightClickedTreeNode is moved to the parent first because the row is removed from
		/// the parent's collection at the end. An attribute is removed by name from the parent
		/// element; the root row maps to the document element.
		/// </summary>
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Works on the node and row captured by the last right-click. The menu entry is
			// enabled only when the view is not read-only.
			XmlNode nodeForDeletion = _currentXmlNode;
			TreeGridNode nodeToDelete = _lastRightClickedTreeNode;
			_lastRightClickedTreeNode = nodeToDelete.Parent;

			// Attributes are removed by name from the element of the parent row; for the root row
			// the XmlDocument maps to its document element.
			if (nodeForDeletion is XmlAttribute)
			{
				XmlNode pn = nodeToDelete.Parent.Cells[_indexXmlRef].Value as XmlNode;
				if (pn != null)
				{
					if (pn is XmlDocument)
						pn = ((XmlDocument)pn).DocumentElement;
					pn.Attributes.RemoveNamedItem(nodeForDeletion.Name);
				}
			}
			else
			{
				// Other nodes are emptied and detached from their XML parent, and _currentXmlNode
				// follows to that parent, like the row field above. A node without an XML parent
				// clears the whole document instead.
				_currentXmlNode = nodeForDeletion.ParentNode;
				if (_currentXmlNode != null)
				{
					nodeForDeletion.RemoveAll();
					_currentXmlNode.RemoveChild(nodeForDeletion);
				}
				else if (_xmlDocument != null)
				{
					_xmlDocument.RemoveAll();
				}
			}

			_lastRightClickedTreeNode.Nodes.Remove(nodeToDelete);
			Modified = true;
		}
		#endregion


		#region OnClick: ExpandMenuItem
		/// <summary>
		/// Expands every level below the right-clicked row; the collapse handler below mirrors it.
		/// </summary>
		private void ExpandMenuItem_Click(object sender, EventArgs e)
		{
			if (_lastRightClickedTreeNode != null)
			{
				_lastRightClickedTreeNode.Expand(TreeGridView.ExpandCollapseKind.AllLevels);
			}
		}
		#endregion

		#region OnClick: CollapseMenuItem
		private void CollapseMenuItem_Click(object sender, EventArgs e)
		{
			if (_lastRightClickedTreeNode != null)
			{
				_lastRightClickedTreeNode.Collapse(TreeGridView.ExpandCollapseKind.AllLevels);
			}
		}
		#endregion

		/// <summary>
		/// Evaluated each time the menu opens, so a ReadOnly change takes effect at the next
		/// opening.
		/// </summary>
		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			deleteToolStripMenuItem.Enabled = !_readOnly;
		}

		#region Control Event: XmlGridView_KeyUp
		/// <summary>
		/// Escape pressed while the control itself has focus closes the overlays, independent of
		/// the form-level hook that EscapeHandlingActive controls.
		/// </summary>
		private void XmlGridView_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				_dateTimePicker.Visible = false;
				if (_dropDownList != null)
				{
					_dropDownList.Visible = false;
				}
			}
		}
		#endregion


		#region Public Properties

		/// <summary>
		/// Static column indexes for external code that reads row cells; they return the same
		/// values the private index fields hold.
		/// </summary>
		public static int IndexIndicatorCell
		{
			get { return _indicatorMargin; }
		}

		public static int IndexNameCell
		{
			get { return _indexNode; }
		}

		public static int IndexValueCell
		{
			get { return _indexValue; }
		}

		public static int IndexDescriptionCell
		{
			get { return _indexDescription; }
		}

		public static int IndexXmlDocCell
		{
			get { return _indexXmlRef; }
		}


		/// <summary>
		/// Exposes the row and marker images so callers can pass one to SetIndicationNode.
		/// </summary>
		public ImageList Images
		{
			get { return images; }
		}

		/// <summary>
		/// Changing these indexes affects only marks made or cleared by clicking afterwards.
		/// </summary>
		public int IndicatorMarginUncheckedImageIndex
		{
			set { _indicatorMarginUncheckedImageIndex = value; }
			get { return _indicatorMarginUncheckedImageIndex; }
		}

		public int IndicatorMarginCheckedImageIndex
		{
			set { _indicatorMarginCheckedImageIndex = value; }
			get { return _indicatorMarginCheckedImageIndex; }
		}


		/// <summary>
		/// Determines if the TreeGridView allows multiselections.
		/// </summary>
		public bool MultiSelect
		{
			get { return treeGridView1.MultiSelect; }
			set { treeGridView1.MultiSelect = value; }
		}

		/// <summary>
		/// Switches the EscapeChar handling on or off. A value of 'true' switches the handling on.
		/// </summary>
		[Browsable(true)]
		public bool EscapeHandlingActive
		{
			// A new value rebuilds the form hook at once: true hooks the nearest parent form's
			// KeyDown, and false only removes an existing hook. Assigning the current value does
			// nothing.
			get { return _EscapeCharHandlingActive; }

			set
			{
				if (value == _EscapeCharHandlingActive)
				{
					// Nothing to do if same value
					return;
				}

				_EscapeCharHandlingActive = value;
				EscapeCharHandling();
			}
		}

		/// <summary>
		/// Appearance values are only stored. A change shows in rows built afterwards by
		/// PopulateTreeGrid or a menu insertion.
		/// </summary>
		public Color ElementForeColor
		{
			set { _elementForeColor = value; }
			get { return _elementForeColor; }
		}

		public Color ElementBackColorReadOnly
		{
			set { _elementBackColorReadOnly = value; }
			get { return _elementBackColorReadOnly; }
		}

		public Color ElementBackColorWriteable
		{
			set { _elementBackColorWriteable = value; }
			get { return _elementBackColorWriteable; }
		}

		public Font ElementFont
		{
			set { _elementFont = value; }
			get { return _elementFont; }
		}

		public int ElementImageIndex
		{
			set { _elementImageIndex = value; }
			get { return _elementImageIndex; }
		}


		public Color AttributeForeColor
		{
			set { _attributeForeColor = value; }
			get { return _attributeForeColor; }
		}

		public Color AttributeBackColorReadOnly
		{
			set { _attributeBackColorReadOnly = value; }
			get { return _attributeBackColorReadOnly; }
		}

		public Color AttributeBackColorWriteable
		{
			set { _attributeBackColorWriteable = value; }
			get { return _attributeBackColorWriteable; }
		}

		public Font AttributeFont
		{
			set { _attributeFont = value; }
			get { return _attributeFont; }
		}

		public int AttributeImageIndex
		{
			set { _attributeImageIndex = value; }
			get { return _attributeImageIndex; }
		}

		public Color CommentForeColor
		{
			set { _commentForeColor = value; }
			get { return _commentForeColor; }
		}

		public Color CommentBackColorReadOnly
		{
			set { _commentBackColorReadOnly = value; }
			get { return _commentBackColorReadOnly; }
		}

		public Color CommentBackColorWriteable
		{
			set { _commentBackColorWriteable = value; }
			get { return _commentBackColorWriteable; }
		}

		public Font CommentFont
		{
			set { _commentFont = value; }
			get { return _commentFont; }
		}

		public int CommentImageIndex
		{
			set { _commentImageIndex = value; }
			get { return _commentImageIndex; }
		}

		/// <summary>
		/// Assigning a path loads the file into the existing XmlDocument, resolves the schema,
		/// optionally adds optional nodes, rebuilds the grid and raises PropertyChanged.
		/// Reassigning the same string returns early, so the file is not reread. Null or empty
		/// clears the document and the schema helper.
		/// </summary>
		public string XmlFilename
		{
			get { return _xmlFilename; }

			set
			{
				// Do nothing if same object
				if (value == _xmlFilename)
				{
					return;
				}
				// _xmlFilename changes before the file is read, so if XmlDocument.Load throws for
				// a missing or malformed file, the property already reports the new path.
				_xmlFilename = value;
				// Without a manually set schema path, the previous one is dropped so that the new
				// document's own schema reference is looked up.
				if (!_xsdFilenameManuallySet)
				{
					_xsdFilename = null;
				}

				if (!string.IsNullOrEmpty(_xmlFilename))
				{

					// Create a DOM-Document from the file
					_xmlDocument.Load(_xmlFilename);

					// Read the schema referenced by the document when none is set
					if (string.IsNullOrEmpty(_xsdFilename) && (_xmlDocument.DocumentElement != null) && (_xmlDocument.DocumentElement.Attributes != null) && (_xmlDocument.DocumentElement.Attributes.GetNamedItem("xsi:noNamespaceSchemaLocation") != null))
					{
						// A schema reference without a folder is resolved next to the XML file:
						// run.xml in C:\data with reference run.xsd gives C:\data\run.xsd. A
						// reference that has a relative folder is used as given.
						_xsdFilename = _xmlDocument.DocumentElement.Attributes["xsi:noNamespaceSchemaLocation"].Value;
						if (!string.IsNullOrEmpty(_xsdFilename))
						{
							// if the filename refenenced is not the full path name (contains no separator)
							// build the full path and name using the folder path of the xml-file
							if (string.IsNullOrEmpty(Path.GetDirectoryName(_xsdFilename)))
							{
								// if specified prepend the xsd filepath
								_xsdFilename = Path.Combine(Path.GetDirectoryName(_xmlFilename), _xsdFilename);
							}

							// On a load failure _xsdDocument stays empty. With the FileHandling
							// bit in ShowError, a message box reports the failure and loading
							// continues; without it, an Exception with the same text is thrown.
							_xsdDocument.RemoveAll();
							try
							{
								_xsdDocument.Load(_xsdFilename);
							}
							catch
							{
								if ((_showError & XmlGridView.ShowErrorMessageType.FileHandling) == XmlGridView.ShowErrorMessageType.FileHandling)
								{
									MessageBox.Show(string.Format(Strings.XmlGridErrorCouldNotLoadSchema, _xsdFilename), Application.ProductName);
								}
								else
								{
									throw new Exception(string.Format(Strings.XmlGridErrorCouldNotLoadSchema, _xsdFilename));
								}
							}
						}
					}
					// A helper is built whenever a schema path is known, even if loading it failed
					// above. With a manually set path, the helper uses the schema the XsdFilename
					// setter loaded.
					if (!string.IsNullOrEmpty(_xsdFilename))
					{
						_xsdManager = new XsdManager(_xmlDocument, _xsdDocument);
					}
					else
					{
						_xsdManager = null;
						_xsdDocument.RemoveAll();
					}
				}
				else
				{
					_xsdManager = null;
					_xmlDocument.RemoveAll();
				}

				if (_AddOptionalElements)
				{
					AddOptionalElements(_xmlDocument.DocumentElement);
				}

				PopulateTreeGrid();
				RaisePropertyChanged("XmlFilename");
			}
		}

		public string XsdFilename
		{
			get { return _xsdFilename; }

			set
			{
				// Do nothing if same object
				if (value == _xsdFilename)
				{
					return;
				}

				_xsdFilename = value;
				// Any non-null value, even an empty string, counts as manually set, and null
				// clears the flag. The helper is created here only when an XML file name is
				// already set; setting XsdFilename before XmlFilename also works, because the
				// XmlFilename setter keeps the manual path.
				_xsdFilenameManuallySet = (value != null);

				if (!string.IsNullOrEmpty(_xsdFilename))
				{
					// XmlDocument.Load throws for a missing or malformed schema. Unlike the
					// XmlFilename path, ShowError is not consulted here.
					_xsdDocument.Load(_xsdFilename);
					if (!string.IsNullOrEmpty(_xmlFilename))
					{
						_xsdManager = new XsdManager(_xmlDocument, _xsdDocument);
					}

				}
				else
				{
					_xsdManager = null;
					_xsdDocument.RemoveAll();
				}

				PopulateTreeGrid();
				RaisePropertyChanged("XsdFilename");
			}
		}


		/// <summary>
		/// The live DOM behind the rows. Changes made through it reach the grid only after a
		/// rebuild such as SetXmlDocument or UpdateTreeNode.
		/// </summary>
		[Browsable(false)]
		public XmlDocument XmlDocument
		{
			get { return _xmlDocument; }
		}

		[Browsable(false)]
		public XmlDocument XsdDocument
		{
			get { return _xsdDocument; }
		}

		public TreeGridView GridView
		{
			get { return treeGridView1; }
		}

		/// <summary>
		/// Only a real change raises PropertyChanged. Clearing the flag returns every row name to
		/// regular after the bolding of edited or inserted rows; SaveXml and PopulateTreeGrid clear
		/// it.
		/// </summary>
		public bool Modified
		{
			get { return _modified; }

			set
			{
				// Do nothing if the Modified flag does not change
				if (value != _modified)
				{
					_modified = value;
					if (!_modified)
					{
						// Reset all font attributes
						foreach (TreeGridNode node in GetAllNodes())
						{
							node.Cells[_indexNode].Style.Font = new Font(treeGridView1.DefaultCellStyle.Font, FontStyle.Regular);
						}
					}
					RaisePropertyChanged("Modified");
				}
			}
		}

		/// <summary>
		/// Assigning runs SetFilter at once, even for the current value, then raises
		/// PropertyChanged.
		/// </summary>
		public string Filter
		{
			get { return _filter; }

			set 
			{
				// This will update the _filterCount field
				SetFilter(value);
				RaisePropertyChanged("Filter");
			}
		}

		/// <summary>
		/// Returns the number of visible nodes for the current filter. It is valid only if the caller
		/// evaluates the number immediately after assigning a filter value 
		/// </summary>
		public int FilterCount
		{
			get 
			{
				// Before any filter runs after a rebuild, this counts all rows. After SetFilter
				// with text, it holds the rows that were visible when SetFilter reached them: the
				// matches and the later siblings shown with them, but not the ancestors or
				// descendants made visible for context.
				if (_filterCount == int.MinValue)
				{
					List<TreeGridNode> allNodes = GetAllNodes();
					_filterCount = allNodes.Count;
				}
				return _filterCount; 
			}
		}

		/// <summary>
		/// Changing the mode, or either ignore flag below, reapplies the current filter
		/// immediately.
		/// </summary>
		public FilterModeType FilterMode
		{
			get { return _filterMode; }

			set 
			{
				if (value != _filterMode)
				{
					_filterMode = value;
					SetFilter(_filter);
				}
			}
		}

		public bool FilterIgnoreValue
		{
			get { return _filterIgnoreValues; }

			set
			{
				if (value != _filterIgnoreValues)
				{
					_filterIgnoreValues = value;
					SetFilter(_filter);
				}
			}
		}


		public bool FilterIgnoreComments
		{
			get { return _filterIgnoreComments; }

			set
			{
				if (value != _filterIgnoreComments)
				{
					_filterIgnoreComments = value;
					SetFilter(_filter);
				}
			}
		}

		/// <summary>
		/// Prepends a '\' in front of all characters that are considered to be meta chars
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public string EscapeRegexMetaCharacters(string text)
		{
			// The backslash is doubled first, so the backslashes added for the other characters
			// are not doubled again. Example: 1+1 becomes 1\+1 and a.b becomes a\.b. SetFilter
			// does not call this, so a caller who wants a literal match in Regex mode escapes the
			// text before assigning Filter.
			return (text.Replace(@"\", @"\\").
				Replace("[", @"\[").
				Replace("{", @"\{").
				Replace("^", @"\^").
				Replace("$", @"\$").
				Replace(".", @"\.").
				Replace(@"|", @"\|").
				Replace("?", @"\?").
				Replace("*", @"\*").
				Replace("+", @"\+").
				Replace("(", @"\(").
				Replace(")", @"\)"));
		}

		/// <summary>
		/// Selects the previous node that matches the filter condition. Nodes that do not match the condition
		/// are skipped
		/// </summary>
		public TreeGridNode SelectPreviousFilteredNode()
		{
			// The pool is the set of rows the last filter hit, or every row when none were hit,
			// for example with an empty filter. A selected row in the pool steps to its
			// predecessor, and the first pool row returns itself without changing the selection.
			List<TreeGridNode> pool;

			if (_nodesHittedByFilter.Count == 0)
			{
				pool = GetAllNodes();
			}
			else
			{
				pool = _nodesHittedByFilter;
			}

			if (pool.Count == 0)
			{
				return null;
			}

			// Find predecessor of filter hitted node
			for (int i = pool.Count - 1; i > -1; i--)
			{
				if (pool[i].Selected)
				{
					if (i > 0)
					{
						SelectNode(pool[i - 1]);
						return pool[i - 1];
					}
					else
					{
						// Already first filtered node was found
						return pool[i];
					}
				}
			}

			//
			// Takes care about hidden nodes
			//

			List<TreeGridNode> allNodes = GetAllNodes();

			// Notification of last selection seen 
			bool hold = false;

			// The selected row is not in the pool, so the search walks all rows backwards from it
			// to the nearest earlier pool row. Example: pool rows at positions 2, 5 and 9 with the
			// selection at 7. Positions 9 and 8 are skipped, 7 sets hold, 6 is not in the pool,
			// and 5 is selected and returned. With no selection or no earlier pool row, the result
			// is null.
			for (int i = allNodes.Count - 1; i > -1; i--)
			{
				if (allNodes[i].Selected)
				{
					hold = true;
				}
				else if (hold && pool.Contains(allNodes[i]))
				{
					SelectNode(allNodes[i]);
					return allNodes[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Selects the next node that matches the filter condition. Nodes that do not match the condition
		/// are skipped
		/// </summary>
		public TreeGridNode SelectNextFilteredNode()
		{
			// Mirror of SelectPreviousFilteredNode. It steps to the next pool row, returns the
			// last pool row unchanged, and falls back to scanning forward from a selected row
			// outside the pool.
			List<TreeGridNode> pool;

			if (_nodesHittedByFilter.Count == 0)
			{
				pool = GetAllNodes();
			}
			else
			{
				pool = _nodesHittedByFilter;
			}

			if (pool.Count == 0)
			{
				return null;
			}

			// Find successor of filter hitted node
			for (int i = 0; i < pool.Count; i++)
			{
				if (pool[i].Selected)
				{
					if (i < pool.Count - 1)
					{
						SelectNode(pool[i + 1]);
						return pool[i + 1];
					}
					else
					{
						// Already last hitted node was found - do nothing
						return pool[i];
					}
				}
			}

			//
			// Takes care about hidden nodes
			//

			List<TreeGridNode> allNodes = GetAllNodes();

			// Notification of last selection seen 
			bool hold = false;

			for (int i = 0; i < allNodes.Count; i++)
			{
				if (allNodes[i].Selected)
				{
					hold = true;
				}
				else if (hold && pool.Contains(allNodes[i]))
				{
					SelectNode(allNodes[i]);
					return allNodes[i];
				}
			}

			return null;
		}
		
		/// <summary>
		/// Ancestors are collected bottom-up and inserted at the front, so they expand from the
		/// root down, and their attribute rows are made visible in case a filter hid them. The
		/// current cell moves only when the row's first cell is displayed; otherwise only the
		/// selection changes.
		/// </summary>
		protected void SelectNode(TreeGridNode node)
		{
			if (node == null)
			{
				return;
			}

			List<TreeGridNode> parents = new List<TreeGridNode>();

			for (TreeGridNode parent = node.Parent; parent != null; parent = parent.Parent)
			{
				parents.Insert(0, parent);
			}

			for (int i = 0; i < parents.Count; i++)
			{
				parents[i].Expand();
				MakeAttributesVisible(parents[i]);
			}

			treeGridView1.ClearSelection();
			node.Selected = true;
			if (node.Cells.Count > 0 && node.Cells[0].Displayed)
			{
				treeGridView1.CurrentCell = node.Cells[0];
			}
		}

		protected void SetFilter(string filter)
		{
			// Both using blocks end on every exit, including the early return for an empty filter,
			// so the wait cursor and suspended layout are restored.
			using(new WaitCursor())
			{
				using(new TreeGridView.LayoutSuspender(treeGridView1))
				{
					_filter = filter;
					_nodesHittedByFilter.Clear();

					// This dictionary is used to save the nodes that are matching the condition or nodes that are
					// parents of nodes that are matching the condition. It is necessary to find the place where
					// to set the window
					Dictionary<TreeGridNode, object> parentNodes = new Dictionary<TreeGridNode, object>();
					Dictionary<TreeGridNode, object> parentNodesToKeep = new Dictionary<TreeGridNode, object>();

					// GetAllNodes yields each parent before its children. The parent-based rules
					// below rely on this, because a row's parent has already been decided when the
					// row is reached.
					List<TreeGridNode> allNodes = GetAllNodes();

					if (string.IsNullOrEmpty(_filter))
					{
						_filterCount = allNodes.Count;

						// Handle empty filter to avoid any overhead in subsequent code 
						foreach (TreeGridNode node in allNodes)
						{
							node.Visible = true;
						}
						return;
					}

                    _filterCount = 0;

                    // An invalid pattern falls back to an empty regex, which matches every string,
                    // so all rows stay visible. RegexIgnoreCase is folded into Regex mode once its
                    // option is built into the regex.
                    Regex rx = null;
					FilterModeType mode = _filterMode;
					if (_filterMode == FilterModeType.RegexIgnoreCase)
					{
						try
						{
							rx = new Regex(_filter, RegexOptions.IgnoreCase);
						}
						catch
						{
							rx = new Regex("");
						}
						mode = FilterModeType.Regex;
					}
					else if (_filterMode == FilterModeType.Regex)
					{
						try
						{
							rx = new Regex(_filter);
						}
						catch
						{
							// Assign an invalid string to the filter to show all nodes
							// the user is informed about the issue in the filter text box
							rx = new Regex("");
						}
					}

					TreeGridNode lastFoundNode = null;
					foreach (TreeGridNode node in allNodes)
					{
						// Rows already forced visible as siblings of an earlier match keep that
						// visibility and are not added to the hit list.
						if (!parentNodesToKeep.ContainsKey(node))
						{
							switch (mode)
							{
								case FilterModeType.Regex:
									// A row matches on its name, or on its value unless values are
									// ignored. In Regex mode an empty value cell is skipped.
									node.Visible = (rx.IsMatch((string)node.Cells[_indexNode].Value) || (!_filterIgnoreValues && !string.IsNullOrEmpty((string)node.Cells[_indexValue].Value) && rx.IsMatch((string)node.Cells[_indexValue].Value)));
									break;
								case FilterModeType.MatchWholeWord:
									node.Visible = (_filter.Equals((string)node.Cells[_indexNode].Value, StringComparison.CurrentCultureIgnoreCase) || (!_filterIgnoreValues && _filter.Equals((string)node.Cells[_indexValue].Value, StringComparison.CurrentCultureIgnoreCase)));
									break;
								case FilterModeType.MatchWholeWordAndCase:
									node.Visible = (_filter.Equals((string)node.Cells[_indexNode].Value, StringComparison.CurrentCulture) || (!_filterIgnoreValues && _filter.Equals((string)node.Cells[_indexValue].Value, StringComparison.CurrentCulture)));
									break;
								default:
									node.Visible = true;
									break;
							}

							// Cache nodes that correspond to the filter condition
							if (node.Visible)
							{
								_nodesHittedByFilter.Add(node);
							}
						}

						// Visible rows are counted and recorded in parentNodes, so their
						// descendants, reached later, are shown by the else branch at the end.
						if (node.Visible)
						{
							_filterCount++;
							parentNodes.Add(node, null);

							if (!node.HasChildren)
							{
								XmlNode xmlNode = node.Cells[_indexXmlRef].Value as XmlNode;
								// A matching comment leaf acts as a heading. With comments ignored
								// it is hidden and uncounted again; otherwise its following
								// siblings are shown up to the next comment row.
								if (xmlNode != null && xmlNode.Name == "#comment")
								{
									if (_filterIgnoreComments)
									{
										node.Visible = false;
										_filterCount--;
										parentNodes.Remove(node);
										continue;
									}
									else
									{
										// Show all subsequent nodes up to the next #comment node
										for (TreeGridNode sibling = node.GetNextSibling(); sibling != null; sibling = sibling.GetNextSibling())
										{
											XmlNode siblingXmlNode = sibling.Cells[_indexXmlRef].Value as XmlNode;
											if (siblingXmlNode == null || siblingXmlNode.Name == "#comment")
											{
												break;
											}
											sibling.Visible = true;
											if (!parentNodesToKeep.ContainsKey(sibling))
											{
												parentNodesToKeep.Add(sibling, null);
											}
										}
									}
								}
								else
								{
									// A matching non-comment leaf shows all its siblings except
									// itself, together with their attribute rows, and marks them
									// so their own test is skipped later.
									for (TreeGridNode sibling = node.GetFirstSibling(); sibling != null; sibling = sibling.GetNextSibling())
									{
										if (sibling == node)
										{
											sibling = node.GetNextSibling();
											if (sibling == null)
											{
												break;
											}
										}
										sibling.Visible = true;
										MakeAttributesVisible(sibling);
										if (!parentNodesToKeep.ContainsKey(sibling))
										{
											parentNodesToKeep.Add(sibling, null);
										}
									}
								}
							}

							// Every ancestor of a match becomes visible with its attribute rows,
							// so the match can be reached in the tree.
							for (TreeGridNode parent = node.Parent; parent != null; parent = parent.Parent)
							{
								parent.Visible = true;
								MakeAttributesVisible(parent);
							}

							// Only the first match in tree order is remembered, for the selection
							// below.
							if (lastFoundNode == null)
							{
								lastFoundNode = node;
							}
						}
						else if ((node.Parent != null) && parentNodes.ContainsKey(node.Parent))
						{
							// Show all subsequent nodes until last child of current root
							node.Visible = true;
							// A non-matching row under a visible parent is shown too. Because
							// parentNodes grows as rows are shown, a match's whole subtree stays
							// visible.
							parentNodes.Add(node, null);
						}
					}

					// Ensure that last found node receives selection
					if (lastFoundNode != null)
					{
						// The remembered match is revealed by expanding its ancestors from the
						// root down, then becomes the sole selection and the current cell.
						List<TreeGridNode> parents = new List<TreeGridNode>();

						for (TreeGridNode parent = lastFoundNode.Parent; parent != null; parent = parent.Parent)
						{
							parents.Insert(0, parent);
						}

						for (int i = 0; i < parents.Count; i++)
						{
							parents[i].Expand();
							MakeAttributesVisible(parents[i]);
						}

						treeGridView1.ClearSelection();
						lastFoundNode.Selected = true;
						if (lastFoundNode.Cells.Count > 0)
						{
							treeGridView1.CurrentCell = lastFoundNode.Cells[0];
						}
					}
				}
			}
		}

		/// <summary>
		/// Only direct child rows holding an XmlAttribute are shown; deeper rows are left as they
		/// are.
		/// </summary>
		private void MakeAttributesVisible(TreeGridNode node)
		{
			if (node == null)
			{
				return;
			}

			foreach (TreeGridNode child in node.Nodes)
			{
				if ((child.Cells[_indexXmlRef].Value as XmlNode) is XmlAttribute)
				{
					child.Visible = true;
				}
			}
		}

		[Browsable(true)]
		public bool ReadOnly
		{
			// Only the flag changes. An overlay already open stays open until other events close
			// it, though its handlers stop writing.
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		/// <summary>
		/// Determines if the indicator margin is displayed
		/// </summary>
		public bool ShowIndicatorMargin
		{
			// The column is 25 pixels wide when shown and 2 when hidden, so a thin strip remains.
			get { return _showIndicatorMargin; }
			set
			{
				_showIndicatorMargin = value;

				// Show IndicatorMargin
				if (_showIndicatorMargin)
				{
					treeGridView1.Columns[_indicatorMargin].Width = 25;
				}
				else
				{
					treeGridView1.Columns[_indicatorMargin].Width = 2;
				}
			}
		}


		/// <summary>
		/// Marks in the indicator margin. The SetIndicationNode methods add an entry without
		/// looking for an existing one, so a node can hold several; the ClearIndicationNode methods
		/// remove all entries of a node.
		/// </summary>
		private List<CheckedNodeEntry> _checkedNodes = new List<CheckedNodeEntry>();

		/// <summary>
		/// List of position information changes
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<CheckedNodeEntry> CheckedNodes
		{
			// Assigning a new list changes no margin images; only the list and PropertyChanged are
			// affected.
			get { return _checkedNodes; }
			set
			{
				_checkedNodes = value;
				RaisePropertyChanged("CheckedNodes");
			}
		}

		private bool _showIndicatorMargin = false;

		/// <summary>
		/// Read by the XmlFilename setter and SetXmlDocument, so a change applies at the next load.
		/// </summary>
		public bool AddOptionalItems
		{
			get { return _AddOptionalElements; }
			set { _AddOptionalElements = value; }
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Overloads without a type set a Cursor mark, and this shortest one also scrolls the row
		/// into view.
		/// </summary>
		public void SetIndicationNode(TreeGridNode node, Image image)
		{
			SetIndicationNode(node, image, CheckedNodeEntry.CheckedNodeType.Cursor, true);
		}

		public void SetIndicationNode(TreeGridNode node, Image image, bool scrollIntoView)
		{
			SetIndicationNode(node, image, CheckedNodeEntry.CheckedNodeType.Cursor, scrollIntoView);
		}

		public void SetIndicationNode(TreeGridNode node, Image image, CheckedNodeEntry.CheckedNodeType nodeType, bool scrollIntoView)
		{
			SetIndicationNodeInternal(node, image, nodeType);

			// Scrolling is skipped when the row has no grid row index, which is -1.
			if (scrollIntoView && (node.RowIndex != -1))
			{
				treeGridView1.FirstDisplayedScrollingRowIndex = node.RowIndex;
			}
		}

		/// <summary>
		/// Stores the step and script indexes on the new entry for later readers of CheckedNodes.
		/// </summary>
		public void SetIndicationNode(TreeGridNode node, Image image, CheckedNodeEntry.CheckedNodeType nodeType, bool scrollIntoView, int stepIdx, int scriptItemIdx)
		{
			CheckedNodeEntry checkedNodeEntry = SetIndicationNodeInternal(node, image, nodeType);
			checkedNodeEntry.StepIndex = stepIdx;
			checkedNodeEntry.ScriptItemIndex = scriptItemIdx;

			if (scrollIntoView && (node.RowIndex != -1))
			{
				treeGridView1.FirstDisplayedScrollingRowIndex = node.RowIndex;
			}
		}
		
		/// <summary>
		/// Sets the margin image, records an entry holding the row's XML node and the row, and
		/// raises PropertyChanged for CheckedNodes.
		/// </summary>
		private CheckedNodeEntry SetIndicationNodeInternal(TreeGridNode node, Image image, CheckedNodeEntry.CheckedNodeType nodeType)
		{
			node.Cells[_indicatorMargin].Value = image;
			CheckedNodeEntry checkedNodeEntry = new CheckedNodeEntry(nodeType, node.Cells[_indexXmlRef].Value as XmlNode, node);
			_checkedNodes.Add(checkedNodeEntry);
			RaisePropertyChanged("CheckedNodes");
			return checkedNodeEntry;
		}

		/// <summary>
		/// Every entry for the node is removed. The unchecked image is set and PropertyChanged is
		/// raised once per removed entry, and not at all when the node had no mark.
		/// </summary>
		public void ClearIndicationNode(TreeGridNode node)
		{
			List<CheckedNodeEntry> entries = _checkedNodes.FindAll(temp => temp.XmlNode.Equals((node.Cells[_indexXmlRef].Value as XmlNode)));
			foreach (CheckedNodeEntry entry in entries)
			{
				_checkedNodes.Remove(entry);
				node.Cells[_indicatorMargin].Value = images.Images[_indicatorMarginUncheckedImageIndex];
				RaisePropertyChanged("CheckedNodes");
			}
		}

		private void SetIndicationNode(int rowIndex, Image image, CheckedNodeEntry.CheckedNodeType nodeType, bool scrollIntoView)
		{
			SetIndicationNode(rowIndex, image, nodeType);

			if (scrollIntoView)
			{
				treeGridView1.FirstDisplayedScrollingRowIndex = rowIndex;
			}
		}

		private void SetIndicationNode(int rowIndex, Image image, CheckedNodeEntry.CheckedNodeType nodeType, bool scrollIntoView, int stepIdx, int scriptItemIdx)
		{
			CheckedNodeEntry checkedNodeEntry = SetIndicationNode(rowIndex, image, nodeType);
			checkedNodeEntry.StepIndex = stepIdx;
			checkedNodeEntry.ScriptItemIndex = scriptItemIdx;

			if (scrollIntoView)
			{
				treeGridView1.FirstDisplayedScrollingRowIndex = rowIndex;
			}
		}

		/// <summary>
		/// Row-index variant used by mouse marking. A row index of -1 adds nothing and returns
		/// null.
		/// </summary>
		private CheckedNodeEntry SetIndicationNode(int rowIndex, Image image, CheckedNodeEntry.CheckedNodeType nodeType)
		{
			if (rowIndex != -1)
			{
				treeGridView1.Rows[rowIndex].Cells[_indicatorMargin].Value = image;
				CheckedNodeEntry checkedNodeEntry = new CheckedNodeEntry(nodeType, treeGridView1.Rows[rowIndex].Cells[_indexXmlRef].Value as XmlNode, treeGridView1.GetNodeForRow(treeGridView1.Rows[rowIndex]));
				_checkedNodes.Add(checkedNodeEntry);
				RaisePropertyChanged("CheckedNodes");
				return checkedNodeEntry;
			}

			return null;
		}

		private void ClearIndicationNode(int rowIndex)
		{
			List<CheckedNodeEntry> entries = _checkedNodes.FindAll(temp => temp.XmlNode.Equals((treeGridView1.Rows[rowIndex].Cells[_indexXmlRef].Value as XmlNode)));
			foreach (CheckedNodeEntry entry in entries)
			{
				_checkedNodes.Remove(entry);
				treeGridView1.Rows[rowIndex].Cells[_indicatorMargin].Value = images.Images[_indicatorMarginUncheckedImageIndex];
				RaisePropertyChanged("CheckedNodes");
			}
		}

		/// <summary>
		/// Associates the XmlGridView with 'external' xml documents
		/// </summary>
		/// <param name="xmlDocument"></param>
		/// <param name="xsdDocument"></param>
		/// <remarks>
		/// Setting an external XML-Document changes the public properties 'XmlFilename'. Associating an
		/// xmlDocument can be useful when the XmlGridView is extended by features that support markup
		/// in the UserInterface. Each markup must have access to the current document
		/// </remarks>
		public void SetXmlDocument(XmlDocument xmlDocument, XmlDocument xsdDocument, string xsdRootElement)
		{
			// Associate current XmlDocument with external XmlDocument if not null
			if (xmlDocument != null)
			{
				// The caller's XmlDocument instance is kept by reference, so edits in the grid
				// change it directly. Null starts an empty document.
				_xmlDocument = xmlDocument;
			}
			else
			{
				_xmlDocument = new XmlDocument();
			}

			// Use the xsd document when its valud, otherwise try to find FileName when specified
			if (xsdDocument != null && xsdDocument.ChildNodes.Count > 0)
			{
				_xsdDocument = xsdDocument;
			}
			else
			{
				// A schema document counts as usable only if it has child nodes. Otherwise the XML
				// document's own schema reference is tried.
				_xsdDocument = new XmlDocument();

				// Take care: Analyze the name of the schema when given  
				if ((_xmlDocument.DocumentElement != null) && (_xmlDocument.DocumentElement.Attributes != null) && (_xmlDocument.DocumentElement.Attributes.GetNamedItem("xsi:noNamespaceSchemaLocation") != null))
				{
					_xsdFilename = _xmlDocument.DocumentElement.Attributes["xsi:noNamespaceSchemaLocation"].Value;

					if (!string.IsNullOrEmpty(_xsdFilename))
					{
						// BaseURI is empty for a document that was not loaded from a location. A
						// folderless schema reference is then left as it is.
						if (!string.IsNullOrEmpty(_xmlDocument.BaseURI))
						{
							if (string.IsNullOrEmpty(Path.GetDirectoryName(_xsdFilename)))
							{
								// Concatenate directories of xml and xsd document when necessary
								string directory = _xmlDocument.BaseURI;
								if (directory.Contains("file:///"))
								{
									directory = directory.Replace("file:///", string.Empty);
								}
								else
								{
									directory = "\\\\" + directory.Replace("file://", string.Empty);
								}
								_xsdFilename = Path.Combine(Path.GetDirectoryName(directory), _xsdFilename);
							}
						}

						_xsdDocument.RemoveAll();
						try
						{
							_xsdDocument.Load(_xsdFilename);
						}
						catch
						{
							// A schema that fails to load is dropped silently here, unlike in the
							// XmlFilename setter.
							_xsdDocument = new XmlDocument();
						}
					}
				}
			}

			// Unlike the file-based path, the helper is created even with an empty schema.
			// xsdRootElement is passed on, and the shorter overloads pass an empty string.
			_xsdManager = new XsdManager(_xmlDocument, _xsdDocument, xsdRootElement);

			// From here on _xsdDocument is the helper's XsdDocument, which the XsdDocument
			// property and the one-argument SetXmlDocument reuse.
			_xsdDocument = _xsdManager.XsdDocument;

			if (_AddOptionalElements)
			{
				AddOptionalElements(_xmlDocument.DocumentElement);
			}

			// _xmlFilename is not touched, so the root row keeps a previously loaded file name as
			// its label. No PropertyChanged is raised.
			PopulateTreeGrid();
		}


		public string GetXsdFilename(XmlDocument xmlDocument, bool prependXmlFilePath)
		{
			// Analyze reference to xsd-File
			if ((xmlDocument.DocumentElement != null) && (xmlDocument.DocumentElement.Attributes != null) && (xmlDocument.DocumentElement.Attributes.GetNamedItem("xsi:noNamespaceSchemaLocation") != null))
			{
				string _xsdFilename = xmlDocument.DocumentElement.Attributes["xsi:noNamespaceSchemaLocation"].Value;

				if (!string.IsNullOrEmpty(_xsdFilename))
				{
					if (prependXmlFilePath && !string.IsNullOrEmpty(xmlDocument.BaseURI) && string.IsNullOrEmpty(Path.GetDirectoryName(_xsdFilename)))
					{
						Uri baseUri;
						string basePath = Uri.TryCreate(xmlDocument.BaseURI, UriKind.Absolute, out baseUri) && baseUri.IsFile ? baseUri.LocalPath : xmlDocument.BaseURI;
						_xsdFilename = Path.GetDirectoryName(basePath) + "\\" + _xsdFilename;
					}

					return _xsdFilename;
				}
			}
			return "";
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="xmlDocument"></param>
		/// <param name="xsdDocument"></param>
		/// <remarks>
		/// Calling this function without passing the root eleemnt as arument assumes that
		/// the output XmlFile will be build from the first element specified in the schema
		/// </remarks>
		public void SetXmlDocument(XmlDocument xmlDocument, XmlDocument xsdDocument)
		{
			SetXmlDocument(xmlDocument, xsdDocument, string.Empty);
		}


		/// <summary>
		/// Updates the displayed value in the XmlGridView. After a call to SetXmlDocument has been
		/// made it is useful to use this member to update the displayed information.
		/// </summary>
		public void SetXmlDocument(XmlDocument xmlDocument)
		{
			SetXmlDocument(xmlDocument, _xsdDocument, string.Empty);
		}

		public void SetXsdDocument(XmlDocument xsdDocument)
		{
			SetXmlDocument(_xmlDocument, xsdDocument, string.Empty);
		}

		/// <summary>
		/// Each SaveXml overload writes the DOM as it is and clears Modified, returning row names
		/// to regular. A save that throws leaves the flag set.
		/// </summary>
		public void SaveXml(string fileName)
		{
			_xmlDocument.Save(fileName);
			Modified = false;
		}

        public void SaveXml(Stream outStream)
        {
            _xmlDocument.Save(outStream);
            Modified = false;
        }

        public void SaveXml(System.IO.TextWriter writer)
        {
            _xmlDocument.Save(writer);
            Modified = false;
        }

        public void SaveXml(XmlWriter w)
        {
            _xmlDocument.Save(w);
            Modified = false;
        }


        /// <summary>
		/// Returns a list of all nodes of the TreeGridView control. The list can be empty if
		/// the control is empty
		/// </summary>
		public List<TreeGridNode> GetAllNodes()
		{
			// Depth-first with each parent before its children, including hidden and collapsed
			// rows. SetFilter and the filtered-node navigation depend on this order.
			List<TreeGridNode> allNodes = new List<TreeGridNode>();
			foreach (TreeGridNode _node in treeGridView1.Nodes)
			{
				allNodes.Add(_node);
				GetChildNodes(_node, ref allNodes);
			}
			return allNodes;
		}


		/// <summary>
		/// The first top-level row, which PopulateTreeGrid creates for the document itself; null
		/// before any rows exist.
		/// </summary>
		public TreeGridNode GetRootNode()
		{
			if (treeGridView1.Nodes.Count > 0)
				return treeGridView1.Nodes[0];

			return null;
		}


		/// <summary>
		/// Rebuilds one row's child rows from the given XML node without touching Modified or the
		/// current filter.
		/// </summary>
		public void UpdateTreeNode(TreeGridNode rootNode, XmlNode xmlNode)
		{
			rootNode.ClearNodes();
			AddTreeNodes(rootNode, xmlNode);
		}

		/// <summary>
		/// Collapses only the visible direct children; deeper levels keep their state.
		/// </summary>
		public void CollapseChildNodes(TreeGridNode parent)
		{
			foreach (TreeGridNode item in parent.Nodes)
			{
				if (item.Visible)
				{
					item.Collapse();
				}
			}
		}


		/// <summary>
		/// The XPath runs against the XML node of parentNode, which for the root row is the
		/// XmlDocument itself. Each result is mapped to a row within parentNode's subtree. Results
		/// without a row are skipped, such as text nodes whose value sits in the parent row.
		/// </summary>
		public List<TreeGridNode> SelectNodes(TreeGridNode parentNode, string xpath)
		{
			List<TreeGridNode> nodes = new List<TreeGridNode>();

			XmlNodeList xnodes = GetXmlNode(parentNode).SelectNodes(xpath);

			if (xnodes != null && xnodes.Count > 0)
			{
				foreach (XmlNode xnode in xnodes)
				{
					TreeGridNode node = FindNodeByXmlNode(parentNode, xnode);
					if (node != null)
						nodes.Add(node);
				}
			}

			return nodes;
		}

		public void ScrollSelectionInView()
		{
			treeGridView1.ScrollSelectionInView();
			treeGridView1.PerformLayout();
		}

		/// <summary>
		/// This hides Control.Focus with a void method, so a call through a Control reference still
		/// focuses the user control rather than the grid.
		/// </summary>
		public void Focus()
		{
			treeGridView1.Focus();
		}

		/// <summary>
		/// Recursivelly searches the child nodes of the passed parent treeNode
		/// for the node which acts as the parent XmlNode of the one passed
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="xmlNode"></param>
		/// <returns></returns>
		private TreeGridNode FindNodeByXmlNode(TreeGridNode parent, XmlNode xmlNode)
		{
			// Depth-first search of the subtree for the row whose XmlRef cell holds xmlNode
			// itself, compared with Equals. Returns null when no row refers to it.
			if (xmlNode.Equals(GetXmlNode(parent)))
			{
				return parent;
			}

			TreeGridNode target = null;
			foreach (TreeGridNode childNode in parent.Nodes)
			{
				target = FindNodeByXmlNode(childNode, xmlNode);
				if (target != null)
					return target;
			}

			return null;
		}

		/// <summary>
		/// With an empty name list every row expands. Otherwise only rows whose name cell is in the
		/// list expand, so all rows sharing a name expand together. Children are visited whether or
		/// not their parent expanded.
		/// </summary>
		public void ExpandNodes(TreeGridNodeCollection nodes, List<string> selectedNodes)
		{
			foreach (TreeGridNode node in nodes)
			{
				bool bExpanded = true;

				if (selectedNodes.Count > 0)
				{
					bExpanded = false;
					if (selectedNodes.Contains(node.Cells[IndexNameCell].Value as string))
					{
						bExpanded = true;
					}
				}

				if (bExpanded)
				{
					node.Expand();
				}

				if (node.Nodes.Count > 0)
				{
					ExpandNodes(node.Nodes, selectedNodes);
				}
			}
		}

		/// <summary>
		/// expands all nodes
		/// </summary>
		/// <param name="nodes"></param>
		public void ExpandNodes(TreeGridNodeCollection nodes)
		{
			ExpandNodes(nodes, new List<string>());
		}


		/// <summary>
		/// Ancestors are expanded from the root down before the row itself; deep also expands every
		/// descendant.
		/// </summary>
		public void ExpandNode(TreeGridNode node, bool deep)
		{
			ExpandParents(node);
			node.Expand();
			if (deep)
			{
				ExpandChilds(node);
			}
		}


		private void ExpandParents(TreeGridNode node)
		{
			List<TreeGridNode> parents = new List<TreeGridNode>();
			TreeGridNode parent = node.Parent;

			while (parent != null)
			{
				parents.Add(parent);
				parent = parent.Parent;
			}

			parents.Reverse();

			foreach (TreeGridNode item in parents)
			{
				item.Expand();
			}
		}


		private void ExpandChilds(TreeGridNode node)
		{
			foreach (TreeGridNode child in node.Nodes)
			{
				child.Expand();
				ExpandChilds(child);
			}
		}

		/// <summary>
		/// Collects the names of rows whose Displayed flag is set, whether or not they are
		/// expanded, and stops descending at a row that is not displayed. Each name is stored once,
		/// which suits ExpandNodes, since that restores by name.
		/// </summary>
		public void GetExpandedTreeNodes(TreeGridNode rootNode, ref List<string> expandedNodes)
		{
			// Outside of view events were received too.
			if (rootNode.Displayed)
			{
				string text = rootNode.Cells[IndexNameCell].Value as string;
				if (!expandedNodes.Contains(text))
					expandedNodes.Add(text);

				foreach (TreeGridNode treeNode in rootNode.Nodes)
				{
					GetExpandedTreeNodes(treeNode, ref expandedNodes);
				}
			}
		}

		/// <summary>
		/// Pre-order search for the first row whose name cell equals nodeName under ordinal,
		/// case-sensitive comparison.
		/// </summary>
		public TreeGridNode GetNamedNode(string nodeName, TreeGridNode rootNode)
		{
			if (((string)rootNode.Cells[IndexNameCell].Value).Equals(nodeName))
			{
				return rootNode;
			}

			foreach (TreeGridNode node in rootNode.Nodes)
			{
				TreeGridNode result = GetNamedNode(nodeName, node);
				if (result != null)
					return result;
			}

			return null;
		}

		/// <summary>
		/// Typed cell accessors. The as casts return null when the cell holds something else.
		/// </summary>
		public string GetName(TreeGridNode node)
		{
			return node.Cells[IndexNameCell].Value as string;
		}

		public string GetValue(TreeGridNode node)
		{
			return node.Cells[IndexValueCell].Value as string;
		}

		public string GetDesc(TreeGridNode node)
		{
			return node.Cells[IndexDescriptionCell].Value as string;
		}

		public XmlNode GetXmlNode(TreeGridNode node)
		{
			return node.Cells[IndexXmlDocCell].Value as XmlNode;
		}
		#endregion

		#region Private Methods
		private void GetChildNodes(TreeGridNode treeNode, ref List<TreeGridNode> treeNodes)
		{
			if (treeNode == null || treeNodes == null)
				return;

			foreach (TreeGridNode node in treeNode.Nodes)
			{
				treeNodes.Add(node);
				GetChildNodes(node, ref treeNodes);
			}
		}

		/// <summary>
		/// Rebuilds the whole grid from _xmlDocument. The root row holds the XmlDocument itself in
		/// the XmlRef column, so code that needs an element from that cell maps it to DocumentElement. An
		/// active filter is not reapplied.
		/// </summary>
		private void PopulateTreeGrid()
		{
			_filterCount = int.MinValue;

			if (_xmlDocument == null)
			{
				return;
			}

			// CellValueChanged is detached while rows are built. AddTreeNodes writes value cells,
			// and the handler would otherwise bold those names, rewrite the nodes and set
			// Modified.
			treeGridView1.CellValueChanged -= treeGridView1_CellValueChanged;
			treeGridView1.Nodes.Clear();

			TreeGridNode node = null;
			if (string.IsNullOrEmpty(_xmlFilename))
			{
				// Annahme: Schema-Instanz noch unbekannt
				if (_xmlDocument.DocumentElement == null)
				{
					node = treeGridView1.Nodes.Add(null, string.Empty, string.Empty, string.Empty, _xmlDocument);
				}
				else
				{
					node = treeGridView1.Nodes.Add(null, _xmlDocument.DocumentElement.Name, string.Empty, string.Empty, _xmlDocument);
				}
			}
			else
			{
				node = treeGridView1.Nodes.Add(null, Path.GetFileName(_xmlFilename), string.Empty, string.Empty, _xmlDocument);
			}
			node.ImageIndex = _elementImageIndex;
			node.ReadOnly = true;
			node.DefaultCellStyle.BackColor = Color.AliceBlue;
			
			// The root row stands for the document element: its attributes and children form the
			// next level. The XML declaration and nodes outside the document element get no rows.
			if (_xmlDocument.ChildNodes.Count > 0)
			{
				AddTreeNodes(node, _xmlDocument.DocumentElement);
			}

			// Modified is cleared only after the rows exist, so its font reset reaches all of
			// them.
			Modified = false;

			treeGridView1.CellValueChanged += treeGridView1_CellValueChanged;
		}

        /// <summary>
        /// Adds one row per attribute and per non-text child node of parentXmlNode under
        /// parentNode, then recurses into those children. Text children get no row: their value
        /// goes into the parent row's value cell, which becomes editable.
        /// </summary>
        private void AddTreeNodes(TreeGridNode parentNode, XmlNode parentXmlNode)
        {
            if (parentXmlNode == null)
            {
                return;
            }

            TreeGridNode pnode;

            // Introduce Attributes as child nodes
            if (parentXmlNode.Attributes != null)
            {
                foreach (XmlAttribute attribute in parentXmlNode.Attributes)
                {
                    string description = GetAnnotationText(attribute);

                    pnode = parentNode.Nodes.Add(null, attribute.Name, attribute.Value, description, attribute);
                    pnode.Tag = attribute;
                    pnode.ImageIndex = _attributeImageIndex;
                    pnode.DefaultCellStyle.BackColor = _attributeBackColorWriteable;
                    pnode.DefaultCellStyle.ForeColor = _attributeForeColor;
                    pnode.DefaultCellStyle.Font = _attributeFont;
                    parentNode.Cells[_indexNode].ReadOnly = true;
                    parentNode.Cells[_indexValue].ReadOnly = false;
                }
            }

            // Recursively descend into hierarchies
            foreach (XmlNode node in parentXmlNode.ChildNodes)
            {
                List<XmlNode> optionalElements = null;
                List<XmlNode> optionalAttributes = null;
                List<XmlNode> restrictions = null;
                string type = null;
                string annotation = string.Empty;
                XmlNode xsdNode = null;
                if (_xsdManager != null)
                {
                    xsdNode = _xsdManager.FindCorrespondingXsdNode(node);
                    _xsdManager.AnalyzeXsdNode(xsdNode, ref optionalElements, ref optionalAttributes, ref restrictions, ref type, ref annotation);
                }

                // Each child first locks the parent's value cell, and a text or comment child
                // unlocks it again, so the last child processed decides. Example: text followed by
                // a child element leaves the value read-only, while a single text child leaves it
                // editable.
                parentNode.Cells[_indexValue].ReadOnly = true;
                if (node.Name.Equals("#text"))
                {
                    parentNode.Cells[_indexValue].Value = node.Value;
                    parentNode.Cells[_indexValue].ReadOnly = false;
                    parentNode.Cells[_indexNode].ReadOnly = true;
                    parentNode.DefaultCellStyle.BackColor = _elementBackColorWriteable;
                    parentNode.DefaultCellStyle.ForeColor = _elementForeColor;
                    parentNode.DefaultCellStyle.Font = _attributeFont;
                }
                else
                {
                    string description = GetAnnotationText(node);

                    // Use empty element to set default value from the schema.
                    if (string.IsNullOrEmpty(node.InnerText))
                    {
                        // Filling an empty element with its schema default changes the DOM while
                        // rows are built, and PopulateTreeGrid clears Modified afterwards. The
                        // default is stored as InnerXml escaped by SecurityElement.Escape, which
                        // turns <, >, &, quotes and apostrophes into entities.
                        string defaultValue = CheckForDefaultValue(node);
                        if (!string.IsNullOrEmpty(defaultValue))
                        {
                            node.InnerText = defaultValue;
                            node.InnerXml = System.Security.SecurityElement.Escape(defaultValue);
                        }
                    }

                    pnode = parentNode.Nodes.Add(null, node.Name, node.Value, description, node);
                    parentNode.Cells[_indexNode].ReadOnly = true;

                    pnode.Tag = node;
                    // Comment rows get comment styling. A node whose schema entry is a simpleType
                    // gets an editable value cell and gives its parent the read-only colour; any
                    // other node's row is read-only as a whole.
                    if (node.Name.Equals("#comment"))
                    {
                        pnode.ImageIndex = _commentImageIndex;
                        pnode.DefaultCellStyle.BackColor = _commentBackColorWriteable;
                        pnode.DefaultCellStyle.ForeColor = _commentForeColor;
                        pnode.DefaultCellStyle.Font = _commentFont;
                        parentNode.Cells[_indexValue].ReadOnly = false;
                    }
                    else if (xsdNode != null && xsdNode.Name.Equals("xs:simpleType", StringComparison.OrdinalIgnoreCase))
                    {
                        pnode.ImageIndex = _elementImageIndex;
                        pnode.DefaultCellStyle.BackColor = _elementBackColorWriteable;
                        pnode.DefaultCellStyle.ForeColor = _elementForeColor;
                        pnode.DefaultCellStyle.Font = _elementFont;
                        pnode.Cells[_indexValue].ReadOnly = false;
                        parentNode.DefaultCellStyle.BackColor = _elementBackColorReadOnly;
                        parentNode.DefaultCellStyle.ForeColor = _elementForeColor;
                    }
                    else
                    {
                        pnode.ImageIndex = _elementImageIndex;
                        pnode.ReadOnly = true;
                        pnode.DefaultCellStyle.BackColor = _elementBackColorReadOnly;
                        pnode.DefaultCellStyle.ForeColor = _elementForeColor;
                        pnode.DefaultCellStyle.Font = _elementFont;
                    }

                    AddTreeNodes(pnode, node); // Recursion
                }
            }
        }

		private TreeGridNode GetRoot(TreeGridNode startNode)
		{
			TreeGridNode currentNode = ((TreeGridNode)startNode.Clone());
			while (!currentNode.IsRoot)
			{
				currentNode = currentNode.Parent;
			}
			return currentNode;
		}

		/// <summary>
		/// Builds the row for a newly inserted XML node, beside refNode or at the end of
		/// parentNode's rows. It fills the five cells, styles the row by node kind and adds rows
		/// for the node's own attributes and children. Returns null for a null node, as when
		/// AppendOrPrependElements failed.
		/// </summary>
		private TreeGridNode AddChildTreeNode(TreeGridNode parentNode, XmlNode xmlNode, TreeGridNode refNode, bool append)
		{
			if (xmlNode == null)
			{
				return null;
			}

			string description = GetAnnotationText(xmlNode);

			TreeGridNode pnode = null;

			TreeGridNode newNode = new TreeGridNode(treeGridView1);
			pnode = newNode;
			if (refNode != null)
			{
				TreeGridNode node = GetRoot(refNode);
				int index = parentNode.Nodes.IndexOf(refNode);

				if (append)
				{
					// For appending, the insert uses refNode's grid row index plus one, and its
					// position among its siblings plus one per displayed child row. When that row
					// index exceeds the last sibling index, the row is added at the end instead.
					int refRowIndex = refNode.RowIndex + 1;

					int subIndex = parentNode.Nodes.IndexOf(refNode);

					if (refNode.HasChildren)
                    {
						foreach (TreeGridNode item in refNode.Nodes)
						{
							if (item.Displayed)
							{
								subIndex++;
							}
						}
					}

					if (refRowIndex > (parentNode.Nodes.Count - 1))
					{
						parentNode.Nodes.Add(newNode);
					}
					else
					{
						parentNode.Nodes.Insert(refRowIndex, newNode, subIndex);
					}
				}
				else
				{
					// Hack for 'non displayed' items
					int refRowIndex = refNode.RowIndex > 0 ? refNode.RowIndex : 0;

					// Inserting before uses refNode's own row index, clamped to 0 when it is -1,
					// together with its sibling position.
					int subIndex = parentNode.Nodes.IndexOf(refNode);

					parentNode.Nodes.Insert(refRowIndex, newNode, subIndex);
				}
			}
			else
			{
				pnode = parentNode.Nodes.Add(null, xmlNode.Name, xmlNode.Value, description, xmlNode);
			}

			
			// Cells are written again for both paths, because a row created with the plain
			// constructor starts empty.
			pnode.Cells[_indicatorMargin].Value = null;
			pnode.Cells[_indexNode].Value = xmlNode.Name;
			pnode.Cells[_indexValue].Value = xmlNode.Value;
			pnode.Cells[_indexDescription].Value = description;
			pnode.Cells[_indexXmlRef].Value = xmlNode;			// links to underlying xml node

			parentNode.Cells[_indexNode].ReadOnly = true;
			pnode.Tag = xmlNode;

			if (xmlNode.Name.Equals("#comment"))
			{
				pnode.ImageIndex = _commentImageIndex;
				pnode.DefaultCellStyle.BackColor = _commentBackColorWriteable;
				pnode.DefaultCellStyle.ForeColor = _commentForeColor;
				pnode.DefaultCellStyle.Font = _commentFont;
				parentNode.Cells[_indexValue].ReadOnly = false;
				parentNode.Cells[_indexNode].ReadOnly = true;
			}
			else
			{
				// Attribute rows get the attribute image but the element colours and font.
				switch (pnode.Cells[_indexXmlRef].Value)
				{
					case XmlAttribute attribute:
						pnode.ImageIndex = _attributeImageIndex;
						break;
					default:
						pnode.ImageIndex = _elementImageIndex;
						break;
				}
				pnode.DefaultCellStyle.BackColor = _elementBackColorWriteable;
				pnode.DefaultCellStyle.ForeColor = _elementForeColor;
				pnode.DefaultCellStyle.Font = _elementFont;
			}

			AddTreeNodes(pnode, xmlNode); // Recursion
			return pnode;
		}

		/// <summary>
		/// Places the list just under the current cell, 2 pixels below it and as wide as the cell.
		/// </summary>
		private void SetDropDownListPosition()
		{
            if (_dropDownList != null)
            {
                Rectangle rect = treeGridView1.GetCellDisplayRectangle(treeGridView1.CurrentCellAddress.X, treeGridView1.CurrentCellAddress.Y, false);
                _dropDownList.Left = rect.Location.X;
                _dropDownList.Width = rect.Width;
                _dropDownList.Top = rect.Location.Y + rect.Height + 2;
            }
		}


		/// <summary>
		/// Places the picker over the current cell, 2 pixels down, as wide as the cell.
		/// </summary>
		private void SetDatePickerPosition()
		{
            if (_dateTimePicker != null)
            {
                Rectangle rect = treeGridView1.GetCellDisplayRectangle(treeGridView1.CurrentCellAddress.X, treeGridView1.CurrentCellAddress.Y, false);
                _dateTimePicker.Left = rect.Location.X;
                _dateTimePicker.Width = rect.Width;
                _dateTimePicker.Top = rect.Location.Y + 2;
            }
		}


		/// <summary>
		/// Cerates and attaches one ToolStripItem with subitems for each sub-element of the passed xmlNode
		/// </summary>
		/// <param name="toolStrip"></param>
		/// <param name="currentNode"></param>
		/// <param name="xsdNode"></param>
		/// <param name="nodeType"></param>
		/// <param name="xmlNodeType"></param>
		private void FillToolStripItems(ref ToolStripMenuItem toolStrip, XmlNode currentNode, XmlNode xsdNode, InsertNodeType.InsertType nodeType, Type xmlNodeType)
		{
			// Adds one menu entry per schema child element or per schema attribute of currentNode,
			// depending on xmlNodeType. Each entry carries an InsertNodeType with the schema node,
			// the XML node to insert into and the insert mode. Enabled non-choice entries call
			// newItem_Click.
			List<XmlNode> optionalElements = new List<XmlNode>();
			List<XmlNode> optionalAttributes = new List<XmlNode>();
			List<XmlNode> restrictions = new List<XmlNode>();
			string annotation = null;

			// Without a schema no entries are added, which leaves the submenus empty and hidden.
			if (_xsdManager == null)
            {
				return;
			}

			if (xsdNode == null)
            {
				xsdNode = _xsdManager.FindCorrespondingXsdNode(currentNode);
			}

			_xsdManager.AnalyzeXsdNode(xsdNode, ref optionalElements, ref optionalAttributes, ref restrictions, ref annotation);

			// Fill element children -----------------------------------------------------------------  
			if (optionalElements != null && xmlNodeType == typeof(XmlElement))
			{
				int index = 0;

				foreach (XmlNode node in optionalElements)
				{
					// Check if the insert mode is "XmlSchemaChoice"
					Boolean isXSChoice = false;

					// When the XML node already has children and its schema content starts with
					// xs:choice, the choice has been made, so every element entry in this call is
					// shown disabled.
					if ((currentNode.ChildNodes != null)
						&& (currentNode.ChildNodes.Count > 0)
						&& (xsdNode.HasChildNodes)
						&& xsdNode.FirstChild.Name.Equals("xs:choice"))
					{
						// Do not extend a second choice when the first xml childnode is already set
						isXSChoice = true;
						index++;
					}

					ToolStripMenuItem pitem = null;
					// Entries are labelled with the ref name for referenced elements, otherwise
					// with the name attribute.
					if (node.Attributes.GetNamedItem("ref") != null)
						pitem = toolStrip.DropDownItems.Add(node.Attributes["ref"].Value, images.Images[_elementImageIndex]) as ToolStripMenuItem;
					else
						pitem = toolStrip.DropDownItems.Add(node.Attributes["name"].Value, images.Images[_elementImageIndex]) as ToolStripMenuItem;

					if (pitem != null)
					{
						InsertNodeType info = new InsertNodeType(node, currentNode, nodeType);
						pitem.Tag = info;

						if (isXSChoice)
						{
							pitem.Enabled = false;
						}
						else
						{
							pitem.Enabled = IsAllowedToBeAppended(currentNode, node);
						}

						if (pitem.Enabled)
						{
							// Only a clear it does not work with ToolStripItem-hierarchies
							if (_xsdManager.IsXSChoice(node))
							{
								// An entry that is itself a choice gets a submenu of ChoiceChild
								// entries and no click handler. Its own tag's reference node is
								// reset to the XML node, which CreateNewNode later hands down to
								// the chosen branch.
								FillToolStripItems(ref pitem, node, node, InsertNodeType.InsertType.ChoiceChild, typeof(XmlElement));

								// a xs:choice element may have a subitem its useful to pass the parent node
								// from which the new node will be linked.
								if (pitem != null)
								{
									(pitem.Tag as InsertNodeType).InsertReferenceNode = currentNode;
								}

								continue;
							}
							else
							{
								pitem.Click += new EventHandler(newItem_Click);
							}
						}
					}
					index++;
				}
			}

			// Fill attribute names -----------------------------------------------------------------
			if (optionalAttributes != null && xmlNodeType == typeof(XmlAttribute))
			{
				foreach (XmlNode node in optionalAttributes)
				{
					ToolStripItem pitem = null;
					// Attribute entries use the name attribute, or the first attribute's value
					// when there is none. An attribute the node already has is disabled.
					if (node.Attributes.GetNamedItem("name") != null)
						pitem = toolStrip.DropDownItems.Add(node.Attributes["name"].Value, images.Images[_attributeImageIndex]);
					else
						pitem = toolStrip.DropDownItems.Add(node.Attributes[0].Value, images.Images[_attributeImageIndex]);

					if (pitem != null)
					{
						InsertNodeType info = new InsertNodeType(node, currentNode, nodeType);
						pitem.Tag = info;
						pitem.Enabled = IsAllowedToBeAppended(currentNode, node);	// is new node still available for this node?
						if (pitem.Enabled)
						{
							pitem.Click += new EventHandler(newItem_Click);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the direct child row whose XmlRef cell holds refNode by reference, or null when
		/// none does.
		/// </summary>
		private TreeGridNode FindMappedTreeGridNode(TreeGridNode parentNode, XmlNode refNode)
		{
			foreach (TreeGridNode node in parentNode.Nodes)
			{
				XmlNode xmlNode = node.Cells[_indexXmlRef].Value as XmlNode;
				if (xmlNode is XmlDocument)
				{
					xmlNode = xmlNode.LastChild;
				}

				if (System.Object.ReferenceEquals(refNode, (node.Cells[_indexXmlRef].Value as XmlNode)))
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Attributes are appended to the attribute collection. Elements are placed by schema order
		/// from IsNodeAppended, after the preceding node or before the following one. A null
		/// reference node occurs only for a parent without children or a missing schema list, and
		/// InsertAfter then puts the element first.
		/// </summary>
		private XmlNode AppendOrPrependElements(XmlNode parentXmlNode, string name, XmlNode xsdNode)
		{
			XmlNode newNode = null;
			XmlNode precedingNode = null;
			try
			{
				if (IsNodeAppended(parentXmlNode, name, xsdNode, out precedingNode))
				{
					if (xsdNode.Name.Equals("xs:attribute"))
					{
						newNode = parentXmlNode.Attributes.Append(_xmlDocument.CreateAttribute(name));
					}
					else
					{
						newNode = parentXmlNode.InsertAfter(_xmlDocument.CreateNode(XmlNodeType.Element, name, null), precedingNode);
					}
				}
				else
				{
					if (xsdNode.Name.Equals("xs:attribute"))
					{
						newNode = parentXmlNode.Attributes.Append(_xmlDocument.CreateAttribute(name));
					}
					else
					{
						newNode = parentXmlNode.InsertBefore(_xmlDocument.CreateNode(XmlNodeType.Element, name, null), precedingNode);
					}
				}
			}
			catch (Exception e)
			{
				// A DOM exception is shown when the NodeHandling bit is set and is swallowed
				// otherwise. Either way the method returns null.
				if ((_showError & XmlGridView.ShowErrorMessageType.NodeHandling) == XmlGridView.ShowErrorMessageType.NodeHandling)
				{
					MessageBox.Show(this, e.Message, Application.ProductName);
				}
			}
			return newNode;
		}

		/// <summary>
		/// Finds where a new child named name belongs in schema order, scanning existing children
		/// in document order. The first child whose schema position comes after the new one becomes
		/// refNode with false (insert before); otherwise the last child seen becomes refNode with
		/// true (insert after). Example: schema A, B, C and children A and C; for a new B, A
		/// precedes and C follows, so B goes before C.
		/// </summary>
		private bool IsNodeAppended(XmlNode parentXmlNode, string name, XmlNode xsdNode, out XmlNode refNode)
		{
			refNode = null;
			xsdNode = _xsdManager.DereferenceIfRequired(xsdNode);

			// Get all xsd nodes
			List<XmlNode> allXsdNodes = CheckForElements(parentXmlNode, XmlNodeSelection.All);
			if (allXsdNodes == null)
			{
				return true;
			}

			List<string> xsdNames = new List<string>();
			List<string> xmlNames = new List<string>();
			int index = 0;

			foreach (XmlNode allXsdNode in allXsdNodes)
			{
				xsdNames.Add(_xsdManager.GetName(allXsdNode));
			}

			List<XmlNode> xmlNodes;

			xmlNodes = new List<XmlNode>();
			foreach (XmlNode childNode in parentXmlNode.ChildNodes)
			{
				xmlNames.Add(childNode.Name);
				xmlNodes.Add(childNode);
			}

			XmlNode preceedingTagCandidate = null;
			XmlNode followingTagCandidate = null;

			index = xsdNames.IndexOf(name);

			for (int i = 0; i < xmlNodes.Count; i++)
			{
				string s = xmlNodes[i].Name;
				// Children the schema does not list, such as text or comments, get -1 and count as
				// preceding. A name missing from the schema gets index -1 too, so it goes before
				// the first listed child.
				int j = xsdNames.IndexOf(s);
				if (index < j)
				{
					followingTagCandidate = xmlNodes[i];
					break;
				}
				else
				{
					preceedingTagCandidate = xmlNodes[i];
				}
			}
			string refName = string.Empty;
			if (followingTagCandidate != null)
			{
				refNode = followingTagCandidate;
				return false;
			}
			else if (preceedingTagCandidate != null)
			{
				refNode = preceedingTagCandidate;
				return true;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Creates the node an xs:element or xs:attribute schema entry describes under parentNode.
		/// For elements it also creates the required attributes and, recursively, the required
		/// child elements. Elements are appended after existing children, not placed by schema
		/// order. Returns null when the schema entry has no name.
		/// </summary>
		private XmlNode CreateXMLNodeAndItsRequiredChildNodes(XmlNode parentNode, XmlNode xsdTypeNode)
		{
			xsdTypeNode = _xsdManager.DereferenceIfRequired(xsdTypeNode);

			string name = _xsdManager.GetName(xsdTypeNode);
			if (!string.IsNullOrEmpty(name))
			{
				XmlNode childNode = null;

				if (xsdTypeNode.Name.Equals("xs:element"))
				{
					if (_xsdManager != null)
					{
						List<XmlNode> xsdRequiredElements = new List<XmlNode>();
						List<XmlNode> xsdRequiredAttributes = new List<XmlNode>();
						List<XmlNode> restrictions = new List<XmlNode>();
						string tmp2 = null;
						string annotation = string.Empty;
						_xsdManager.AnalyzeXsdNode(xsdTypeNode, ref xsdRequiredElements, ref xsdRequiredAttributes, ref restrictions, ref tmp2, ref annotation);

						childNode = parentNode.AppendChild(_xmlDocument.CreateNode(XmlNodeType.Element, name, null));

						if (xsdTypeNode.Attributes.GetNamedItem("type") != null && xsdTypeNode.Attributes["type"].Value.Equals("xs:string"))
						{
							childNode.InnerText = "";
						}

						// Recursively add and populate  the required (child)nodes - hierarchically
						foreach (XmlNode xsdAttribute in xsdRequiredAttributes)
						{
							// Attributes marked use=required are added with an empty value.
							if (xsdAttribute.Attributes.GetNamedItem("use") != null && xsdAttribute.Attributes["use"].Value.Equals("required"))
							{
								childNode.Attributes.Append(_xmlDocument.CreateNode(XmlNodeType.Attribute, xsdAttribute.Attributes["name"].Value, null) as XmlAttribute);
							}
						}
						foreach (XmlNode xsdElement in xsdRequiredElements)
						{
							// Child elements without minOccurs count as required, since the schema
							// default is one occurrence.
							if (xsdElement.Attributes.GetNamedItem("minOccurs") == null
								|| (xsdElement.Attributes.GetNamedItem("minOccurs") != null
									&& !xsdElement.Attributes["minOccurs"].Value.Equals("0")))
							{
								CreateXMLNodeAndItsRequiredChildNodes(childNode, xsdElement);
							}
						}
					}
					else
					{
						childNode = parentNode.AppendChild(_xmlDocument.CreateNode(XmlNodeType.Element, name, null));
					}
				}
				else if (xsdTypeNode.Name.Equals("xs:attribute"))
				{
					// An attribute entry creates the attribute and applies its schema default.
					childNode = parentNode.Attributes.Append(_xmlDocument.CreateNode(XmlNodeType.Attribute, xsdTypeNode.Attributes["name"].Value, null) as XmlAttribute);
					childNode.Value = CheckForDefaultValue(childNode);
				}

				return childNode;
			}

			return null;
		}

		/// <summary>
		/// Selects direct children named name through the XPath ./name, resolving prefixes with the
		/// helper's namespace manager. Returns null for a null parent or an empty name.
		/// </summary>
		private XmlNodeList FindChildElementsByName(XmlNode parentNode, string name)
		{
			if (parentNode == null)
			{
				return null;
			}

			XmlNodeList lNodes = null;

			if ((parentNode != null) && !string.IsNullOrEmpty(name))
			{
				// Nachfolger auswerten
				string xpath = string.Format("./{0}", name);
				lNodes = parentNode.SelectNodes(xpath, _xsdManager.XmlSchemaNamespaceManager);
			}

			return lNodes;
		}

		/// <summary>
		/// Read-only mode refuses every insertion. The document node maps to its document element.
		/// </summary>
		private Boolean IsAllowedToBeAppended(XmlNode xmlParentNode, XmlNode xsdChildNode)
		{
			if (xmlParentNode is XmlDocument)
				xmlParentNode = ((XmlDocument)xmlParentNode).DocumentElement;
				
			if (_readOnly)
			{
				return false;
			}

			String name;

			// handle attributes first
			if (xsdChildNode.Name.Equals("xs:attribute"))
			{
				// An attribute may be added only when the parent does not have it yet.
				name = _xsdManager.GetName(xsdChildNode);
				if (!System.Object.ReferenceEquals(xmlParentNode, XmlDocument) && xmlParentNode.Attributes.GetNamedItem(name) != null)
				{
					return false;
				}
				return true;
			}

			// ...after that elements: check maximum occurance
			int maxOccurence = 1;
			// maxOccurs defaults to 1, unbounded becomes int.MaxValue, and an unparsable value
			// refuses the insert. An element without its own maxOccurs inside an xs:choice uses
			// the choice's limit, and it is refused once the parent's child nodes reach that
			// number, text and comments included.
			if (xsdChildNode.Attributes.GetNamedItem("maxOccurs") != null)
			{
				string tmpNumber = xsdChildNode.Attributes["maxOccurs"].Value;
				if (tmpNumber.Equals("unbounded", StringComparison.InvariantCultureIgnoreCase))
				{
					maxOccurence = int.MaxValue;
				}
				else if (!int.TryParse(tmpNumber, out maxOccurence))
				{
					return false;
				}
			}
			else if ((xsdChildNode.ParentNode.Name == "xs:choice") && (xsdChildNode.ParentNode.Attributes.GetNamedItem("maxOccurs") != null))
			{
				string tmpNumber = xsdChildNode.ParentNode.Attributes["maxOccurs"].Value;
				if (tmpNumber.Equals("unbounded", StringComparison.InvariantCultureIgnoreCase))
				{
					maxOccurence = int.MaxValue;
				}
				else if (!int.TryParse(tmpNumber, out maxOccurence))
				{
					return false;
				}
				else if (xmlParentNode.ChildNodes.Count == maxOccurence)
				{
					// choice does not allow more children - only 1 selected
					return false;
				}
			}
			// Allowed while the existing same-named children stay below the limit: with maxOccurs
			// 2, zero or one existing child allows the insert and two refuse it.
			XmlNodeList nodes = FindChildElementsByName(xmlParentNode, _xsdManager.GetName(xsdChildNode));
			if (nodes == null || nodes.Count > (maxOccurence - 1))
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Without a schema helper the description is null, as is the restriction list below.
		/// </summary>
		private string GetAnnotationText(XmlNode xmlNode)
		{
			if (_xsdManager != null)
			{
				return _xsdManager.GetAnnotationText(xmlNode);
			}

			return null;
		}


		private List<string> GetRestrictions(XmlNode xmlNode)
		{
			if (_xsdManager != null)
				return _xsdManager.GetRestrictions(xmlNode);

			return null;
		}


		/// <summary>
		/// Adds the schema's required attributes to parentXmlNode and, unless the node's schema
		/// entry is a choice, its required elements. It then repeats this for every child node,
		/// including the ones just created.
		/// </summary>
		private void AddMandatoryElements(XmlNode parentXmlNode)
		{
			if (parentXmlNode == null)
			{
				return;
			}

			// Handle mandatory attributes first
			List<XmlNode> mandatoryAttributes = CheckForMandatoryAttributes(parentXmlNode);
			if (mandatoryAttributes != null && mandatoryAttributes.Count > 0)
			{
				foreach (XmlNode mandatoryAttribute in mandatoryAttributes)
				{
					if (mandatoryAttribute != null && IsAllowedToBeAppended(parentXmlNode, mandatoryAttribute))
					{
						CreateXMLNodeAndItsRequiredChildNodes(parentXmlNode, mandatoryAttribute);
					}
				}
			}


			// For a node whose schema entry is a choice, no member element is added automatically.
			if (!_xsdManager.IsXSChoice(_xsdManager.FindCorrespondingXsdNode(parentXmlNode)))
			{
				// process mandatory elements when not a choice
				List<XmlNode> mandatoryElements = CheckForMandatoryElements(parentXmlNode);
				if (mandatoryElements != null && mandatoryElements.Count > 0)
				{
					foreach (XmlNode mandatoryElement in mandatoryElements)
					{
						if (IsAllowedToBeAppended(parentXmlNode, mandatoryElement))
						{
							CreateXMLNodeAndItsRequiredChildNodes(parentXmlNode, mandatoryElement);
						}
					}
				}
			}

			foreach (XmlNode childNode in parentXmlNode.ChildNodes)
			{
				AddMandatoryElements(childNode);
			}
		}

		/// <summary>
		/// The same walk for optional attributes and elements. IsOptionalElementAlreadyAdded keeps
		/// it from adding an element that is already present or from filling a choice that already
		/// has a child.
		/// </summary>
		private void AddOptionalElements(XmlNode parentXmlNode)
		{
			if (parentXmlNode == null)
			{
				return;
			}

			// Handle Optional Attributes first
			List<XmlNode> optionalAttributes = CheckForOptionalAttributes(parentXmlNode);
			if (optionalAttributes != null && optionalAttributes.Count > 0)
			{
				foreach (XmlNode optinalAttribute in optionalAttributes)
				{
					if (optinalAttribute != null && IsAllowedToBeAppended(parentXmlNode, optinalAttribute))
					{
						CreateXMLNodeAndItsRequiredChildNodes(parentXmlNode, optinalAttribute);
					}
				}
			}

			// Handle Optional Elements then
			List<XmlNode> optionalElements = CheckForOptionalElements(parentXmlNode);
			if (optionalElements != null && optionalElements.Count > 0)
			{
				foreach (XmlNode optionalElement in optionalElements)
				{
					if (IsAllowedToBeAppended(parentXmlNode, optionalElement) && !IsOptionalElementAlreadyAdded(parentXmlNode, optionalElement))
					{
						// this if is for schemas with choice preputs on optional elements
						CreateXMLNodeAndItsRequiredChildNodes(parentXmlNode, optionalElement);
					}
				}
			}

			foreach (XmlNode childNode in parentXmlNode.ChildNodes)
			{
				AddOptionalElements(childNode);
			}
		}


		private XmlNode InsertNodeAtCorrectPosition(XmlNode parentXmlNode, XmlNode xsdInsertNode)
		{
			XmlNode precedingXmlNode = null;
			XmlNode insertNode = null;

			foreach (XmlElement childNode in parentXmlNode.ChildNodes)
			{
				precedingXmlNode = null;
				insertNode = null;

				if (!IsNodeAppended(childNode, _xsdManager.GetName(xsdInsertNode), xsdInsertNode, out precedingXmlNode))
				{
					break;
				}
			}

			if (precedingXmlNode != null)
			{
				insertNode = AppendOrPrependElements(precedingXmlNode, _xsdManager.GetName(xsdInsertNode), xsdInsertNode);
			}

			return insertNode;
		}


		/// <summary>
		/// Reports an element as added when the parent has children and either the element's named
		/// type or the parent's schema entry starts with xs:choice, or when a child with the
		/// element's name exists. A parent without children gives false.
		/// </summary>
		private Boolean IsOptionalElementAlreadyAdded(XmlNode parentXmlNode, XmlNode nodeToAdd)
		{
			Boolean added = false;

			if (parentXmlNode.HasChildNodes)
			{
				XmlNode schemaElementNode = _xsdManager.DereferenceIfRequired(nodeToAdd);
				XmlNode schemaTypeNode = _xsdManager.FindCorrespondingXsdNode(parentXmlNode);
				schemaTypeNode = _xsdManager.DereferenceIfRequired(schemaTypeNode);

				if (schemaElementNode != null && schemaTypeNode != null)
				{
					XmlNode ctNode = schemaElementNode.Attributes.GetNamedItem("type");
					if (ctNode != null)
					{
						ctNode = _xsdManager.FindXsdTypeNode(schemaElementNode.Attributes["type"].Value);
						if (ctNode != null && ctNode.HasChildNodes && ctNode.FirstChild.Name == "xs:choice")
						{
							return true;
						}
					}

					if (schemaTypeNode.HasChildNodes && schemaTypeNode.FirstChild.Name == "xs:choice")
					{
						return true;
					}

					foreach (XmlNode childNode in parentXmlNode.ChildNodes)
					{
						if (childNode.Name == schemaElementNode.Attributes["name"].Value)
						{
							return true;
						}
					}
				}
			}

			return added;
		}


		private List<XmlNode> CheckForOptionalAttributes(XmlNode node)
		{
			return CheckForAttributes(node, XmlNodeSelection.Optional);
		}

		private List<XmlNode> CheckForMandatoryAttributes(XmlNode node)
		{
			return CheckForAttributes(node, XmlNodeSelection.Mandatory);
		}


		/// <summary>
		/// Filters the node's schema attributes by use: Optional drops use=required, Mandatory
		/// keeps only use=required, All keeps each one. Example: a required, b optional and c
		/// without use give b and c for Optional and a for Mandatory. Without a schema the list is
		/// empty.
		/// </summary>
		private List<XmlNode> CheckForAttributes(XmlNode node, XmlNodeSelection selection)
		{
			List<XmlNode> optionalElements = new List<XmlNode>();
			List<XmlNode> optionalAttributes = new List<XmlNode>();
			List<XmlNode> restrictions = new List<XmlNode>();
			string annotation = null;

			if (_xsdManager != null)
			{
				XmlNode xsdNode = _xsdManager.FindCorrespondingXsdNode(node);
				_xsdManager.AnalyzeXsdNode(xsdNode, ref optionalElements, ref optionalAttributes, ref restrictions, ref annotation);
			}

			// Process mandatoryAttributes (based on the required)
			if (optionalAttributes != null && optionalAttributes.Count > 0)
			{
				List<XmlNode> removeList = new List<XmlNode>();
				foreach (XmlNode optionalAttr in optionalAttributes)
				{
					switch (selection)
					{
						case XmlNodeSelection.Optional:
							if (optionalAttr.Attributes.GetNamedItem("use") != null && optionalAttr.Attributes.GetNamedItem("use").Value == "required")
								removeList.Add(optionalAttr);
							break;
						case XmlNodeSelection.Mandatory:
							if (optionalAttr.Attributes.GetNamedItem("use") != null)
							{
								if (optionalAttr.Attributes.GetNamedItem("use").Value != "required")
									removeList.Add(optionalAttr);
							}
							else
								removeList.Add(optionalAttr);
							break;
					}
				}

				if (selection != XmlNodeSelection.All)
				{
					foreach (XmlNode remove in removeList)
					{
						optionalAttributes.Remove(remove);
					}
				}
			}

			return optionalAttributes;
		}

		private List<XmlNode> CheckForOptionalElements(XmlNode node)
		{
			return CheckForElements(node, XmlNodeSelection.Optional);
		}

		private List<XmlNode> CheckForMandatoryElements(XmlNode node)
		{
			return CheckForElements(node, XmlNodeSelection.Mandatory);
		}

		/// <summary>
		/// Filters the node's schema child elements by minOccurs: Optional keeps minOccurs 0, and
		/// Mandatory drops it, so a missing minOccurs counts as mandatory. When the schema entry
		/// starts with xs:choice, only its first element survives Optional or Mandatory filtering.
		/// Without a schema the list is empty.
		/// </summary>
		private List<XmlNode> CheckForElements(XmlNode node, XmlNodeSelection selection)
		{
			List<XmlNode> optionalElements = new List<XmlNode>();
			List<XmlNode> optionalAttributes = new List<XmlNode>();
			List<XmlNode> restrictions = new List<XmlNode>();
			XmlNode xsdNode = null;
			string annotation = null;

			if (_xsdManager != null)
			{
				xsdNode = _xsdManager.FindCorrespondingXsdNode(node);
				_xsdManager.AnalyzeXsdNode(xsdNode, ref optionalElements, ref optionalAttributes, ref restrictions, ref annotation);
			}

			// Process mandatoryAttributes (based on the required)
			if (optionalElements != null && optionalElements.Count > 0)
			{
				List<XmlNode> removeList = new List<XmlNode>();
				int index = 0;
				foreach (XmlNode optionalElem in optionalElements)
				{
					if ((xsdNode.FirstChild.Name == "xs:choice") && index > 0)
					{
						// in case of Choice just pass the elements furthe on. Choice will result in recursive call
						removeList.Add(optionalElem);
						index++;
						continue;
					}

					switch (selection)
					{
						case XmlNodeSelection.Optional:
							if (optionalElem.Attributes.GetNamedItem("minOccurs") != null)
							{
								if (optionalElem.Attributes.GetNamedItem("minOccurs").Value != "0")
									removeList.Add(optionalElem);
							}
							else
								removeList.Add(optionalElem);
							break;
						case XmlNodeSelection.Mandatory:
							if (optionalElem.Attributes.GetNamedItem("minOccurs") != null)
							{
								if (optionalElem.Attributes.GetNamedItem("minOccurs").Value == "0")
									removeList.Add(optionalElem);
							}
							break;
					}
					index++;
				}

				if (selection != XmlNodeSelection.All)
				{
					foreach (XmlNode remove in removeList)
					{
						optionalElements.Remove(remove);
					}
				}
			}

			return optionalElements;
		}

		private List<XmlNode> CheckForRestrictions(XmlNode node)
		{
			List<XmlNode> optionalElements = new List<XmlNode>();
			List<XmlNode> optionalAttributes = new List<XmlNode>();
			List<XmlNode> restrictions = new List<XmlNode>();
			string tmp = null;

			if (_xsdManager != null)
			{
				XmlNode xsdNode = _xsdManager.FindCorrespondingXsdNode(node);
				_xsdManager.AnalyzeXsdNode(xsdNode, ref optionalElements, ref optionalAttributes, ref restrictions, ref tmp);
			}

			return restrictions;
		}

		/// <summary>
		/// Returns what AnalyzeXsdNode writes into its last argument for the node's schema entry,
		/// or an empty string without a schema helper.
		/// </summary>
		private string CheckForDefaultValue(XmlNode node)
		{
			List<XmlNode> optionalElements = new List<XmlNode>();
			List<XmlNode> optionalAttributes = new List<XmlNode>();
			List<XmlNode> restrictions = new List<XmlNode>();
			string defaultValue = string.Empty;
			string anyThing = null;

			if (_xsdManager != null)
			{
				XmlNode xsdNode = _xsdManager.FindCorrespondingXsdNode(node);
				_xsdManager.AnalyzeXsdNode(xsdNode, ref optionalElements, ref optionalAttributes, ref restrictions, ref anyThing, ref defaultValue);
			}
			return defaultValue;
		}
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Container owning the image list and context menu; Dispose releases it.
		/// </summary>
		private IContainer components = null;
		private TreeGridView treeGridView1;
		private ImageList images;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem appendAttributeToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem appendElementToolStripMenuItem;
		private ToolStripMenuItem deleteToolStripMenuItem;
		/// <summary>
		/// Grid columns in display order; their positions must stay in step with the static index
		/// fields.
		/// </summary>
		private DataGridViewImageColumn IndicatorMargin;
		private TreeGridColumn Node;
		private DataGridViewTextBoxColumn Value;
		private DataGridViewTextBoxColumn Description;
		private DataGridViewImageColumn XmlRef;
		private ToolStripMenuItem addElementAtThisPositionToolStripMenuItem;
		private ToolStripMenuItem addAttributeAtThisPositionToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem ExpandMenuItem;
		private ToolStripMenuItem CollapseMenuItem;

		/// <summary>
		/// Designer-style setup. The Load handler replaces EditProgrammatically with EditOnEnter,
		/// and the CellValueChanged subscription made here is the one PopulateTreeGrid detaches and
		/// reattaches.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			DataGridViewCellStyle gridCellStyle = new DataGridViewCellStyle();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(XmlGridView));
			DataGridViewCellStyle nodeCellStyle = new DataGridViewCellStyle();
			treeGridView1 = new TreeGridView();
			IndicatorMargin = new DataGridViewImageColumn();
			Node = new TreeGridColumn();
			Value = new DataGridViewTextBoxColumn();
			Description = new DataGridViewTextBoxColumn();
			XmlRef = new DataGridViewImageColumn();
			images = new ImageList(components);
			contextMenuStrip = new ContextMenuStrip(components);
			appendAttributeToolStripMenuItem = new ToolStripMenuItem();
			appendElementToolStripMenuItem = new ToolStripMenuItem();
			addElementAtThisPositionToolStripMenuItem = new ToolStripMenuItem();
			addAttributeAtThisPositionToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			deleteToolStripMenuItem = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			ExpandMenuItem = new ToolStripMenuItem();
			CollapseMenuItem = new ToolStripMenuItem();
			((ISupportInitialize)treeGridView1).BeginInit();
			contextMenuStrip.SuspendLayout();
			SuspendLayout();

			// treeGridView1
			treeGridView1.AllowUserToAddRows = false;
			treeGridView1.AllowUserToDeleteRows = false;
			treeGridView1.AllowUserToOrderColumns = true;
			treeGridView1.AllowUserToResizeColumns = false;
			treeGridView1.AllowUserToResizeRows = false;
			treeGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			treeGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
			treeGridView1.Columns.AddRange(new DataGridViewColumn[] { IndicatorMargin, Node, Value, Description, XmlRef });
			gridCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			gridCellStyle.BackColor = SystemColors.Window;
			gridCellStyle.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			gridCellStyle.ForeColor = SystemColors.ControlText;
			gridCellStyle.SelectionBackColor = SystemColors.Highlight;
			gridCellStyle.SelectionForeColor = SystemColors.HighlightText;
			gridCellStyle.WrapMode = DataGridViewTriState.False;
			treeGridView1.DefaultCellStyle = gridCellStyle;
			resources.ApplyResources(treeGridView1, "treeGridView1");
			treeGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
			treeGridView1.ImageList = null;
			treeGridView1.Name = "treeGridView1";
			treeGridView1.RowHeadersVisible = false;
			treeGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			treeGridView1.ShowLines = false;
			treeGridView1.CellBeginEdit += new DataGridViewCellCancelEventHandler(treeGridView1_CellBeginEdit);
			treeGridView1.CellEndEdit += new DataGridViewCellEventHandler(treeGridView1_CellEndEdit);
			treeGridView1.CellMouseClick += new DataGridViewCellMouseEventHandler(treeGridView1_CellMouseClick);
			treeGridView1.CellValueChanged += new DataGridViewCellEventHandler(treeGridView1_CellValueChanged);
			treeGridView1.ColumnWidthChanged += new DataGridViewColumnEventHandler(treeGridView1_ColumnWidthChanged);
			treeGridView1.RowLeave += new DataGridViewCellEventHandler(treeGridView1_RowLeave);
			treeGridView1.Scroll += new ScrollEventHandler(treeGridView1_Scroll);
			treeGridView1.Resize += new EventHandler(treeGridView1_Resize);

			// IndicatorMargin
			IndicatorMargin.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			IndicatorMargin.FillWeight = 37.97468F;
			IndicatorMargin.Frozen = true;
			resources.ApplyResources(IndicatorMargin, "IndicatorMargin");
			IndicatorMargin.Image = (Image)resources.GetObject("IndicatorMargin.Image");
			IndicatorMargin.Name = "IndicatorMargin";
			IndicatorMargin.ReadOnly = true;
			IndicatorMargin.Resizable = DataGridViewTriState.False;

			// Node
			Node.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			nodeCellStyle.WrapMode = DataGridViewTriState.False;
			Node.DefaultCellStyle = nodeCellStyle;
			Node.DefaultNodeImage = null;
			Node.FillWeight = 386.9562F;
			resources.ApplyResources(Node, "Node");
			Node.Name = "Node";
			Node.ReadOnly = true;
			Node.SortMode = DataGridViewColumnSortMode.NotSortable;

			// Value
			Value.FillWeight = 81.01266F;
			resources.ApplyResources(Value, "Value");
			Value.Name = "Value";
			Value.Resizable = DataGridViewTriState.True;
			Value.SortMode = DataGridViewColumnSortMode.NotSortable;

			// Description
			Description.FillWeight = 81.01266F;
			resources.ApplyResources(Description, "Description");
			Description.Name = "Description";
			Description.ReadOnly = true;
			Description.SortMode = DataGridViewColumnSortMode.NotSortable;

			// XmlRef
			resources.ApplyResources(XmlRef, "XmlRef");
			XmlRef.Name = "XmlRef";

			// images
			images.ImageStream = (ImageListStreamer)resources.GetObject("images.ImageStream");
			images.TransparentColor = Color.Transparent;
			images.Images.SetKeyName(0, "Element3.png");
			images.Images.SetKeyName(1, "Attribute4.png");
			images.Images.SetKeyName(2, "Comment7.png");
			images.Images.SetKeyName(3, "empty16x16.png");
			images.Images.SetKeyName(4, "RedBall16x16.png");
			images.Images.SetKeyName(5, "Element2.png");
			images.Images.SetKeyName(6, "AttributeOptional.png");

			// contextMenuStrip
			contextMenuStrip.Items.AddRange(new ToolStripItem[] {
				appendAttributeToolStripMenuItem,
				appendElementToolStripMenuItem,
				addElementAtThisPositionToolStripMenuItem,
				addAttributeAtThisPositionToolStripMenuItem,
				toolStripSeparator1,
				deleteToolStripMenuItem,
				toolStripSeparator2,
				ExpandMenuItem,
				CollapseMenuItem });
			contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(contextMenuStrip, "contextMenuStrip");

			// appendAttributeToolStripMenuItem
			appendAttributeToolStripMenuItem.Name = "appendAttributeToolStripMenuItem";
			resources.ApplyResources(appendAttributeToolStripMenuItem, "appendAttributeToolStripMenuItem");

			// appendElementToolStripMenuItem
			appendElementToolStripMenuItem.Name = "appendElementToolStripMenuItem";
			resources.ApplyResources(appendElementToolStripMenuItem, "appendElementToolStripMenuItem");

			// addElementAtThisPositionToolStripMenuItem
			addElementAtThisPositionToolStripMenuItem.Name = "addElementAtThisPositionToolStripMenuItem";
			resources.ApplyResources(addElementAtThisPositionToolStripMenuItem, "addElementAtThisPositionToolStripMenuItem");

			// addAttributeAtThisPositionToolStripMenuItem
			addAttributeAtThisPositionToolStripMenuItem.Name = "addAttributeAtThisPositionToolStripMenuItem";
			resources.ApplyResources(addAttributeAtThisPositionToolStripMenuItem, "addAttributeAtThisPositionToolStripMenuItem");

			// toolStripSeparator1
			toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");

			// deleteToolStripMenuItem
			deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			resources.ApplyResources(deleteToolStripMenuItem, "deleteToolStripMenuItem");
			deleteToolStripMenuItem.Click += new EventHandler(deleteToolStripMenuItem_Click);

			// toolStripSeparator2
			toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");

			// ExpandMenuItem
			ExpandMenuItem.Name = "ExpandMenuItem";
			resources.ApplyResources(ExpandMenuItem, "ExpandMenuItem");
			ExpandMenuItem.Click += new EventHandler(ExpandMenuItem_Click);

			// CollapseMenuItem
			CollapseMenuItem.Name = "CollapseMenuItem";
			resources.ApplyResources(CollapseMenuItem, "CollapseMenuItem");
			CollapseMenuItem.Click += new EventHandler(CollapseMenuItem_Click);

			// XmlGridView
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(treeGridView1);
			Name = "XmlGridView";
			Load += new EventHandler(XmlGridView_Load);
			KeyUp += new KeyEventHandler(XmlGridView_KeyUp);
			((ISupportInitialize)treeGridView1).EndInit();
			contextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
