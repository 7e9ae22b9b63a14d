/*
 * Lets the user pick a sampler location on a HathiDevice: either a bed position or a reference
 * vial from a drop-down. A bed position is a drawer/rack item in the tray-and-rack grid, then a
 * unit, row and column, and the toggle button's checked state decides which mode is active.
 * Assigning Device loads the reference vials and the unit configuration, then wires the grid, unit
 * box and device events. Choosing a grid item refills the unit box, choosing a unit rebuilds the
 * row and column limits, and each edit ends in UpdatePropertyValues. That method recomputes the
 * public selection properties, raising PropertyChanged for each value that changes. Device events
 * with one specific code reload the configuration on the UI thread, and UpdateUnitConfiguration
 * reads straight from Device, so Device must be set first.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// User control with an INotifyPropertyChanged surface so a host can watch the selection; the
    /// selection properties have private setters and change only through the UI or the public Set,
    /// Select and Clear methods.
    /// </summary>
    public class HathiBedLocationSelector : UserControl, INotifyPropertyChanged, ILdtVisualStyleSupport
    {
        // Experimental features that use BED_LOCATIONS2 interface
        public enum UnitListingType
        {
            /// <summary>
            /// Default source: ApplyUnitConfiguration reads units through GetUnitConfiguration.
            /// </summary>
            BED_UNITS_Stable,
            /// <summary>
            /// ApplyUnitConfiguration reads units through GetUnitConfiguration2 instead; the choice
            /// takes effect on the next configuration load.
            /// </summary>
            BED_LOCATIONS2_Experimental
        }

        private bool isValidSelection;
        private HathiDevice hathiDevice;
        /// <summary>
        /// Location data of the grid item whose units fill the unit box; null when no grid item is
        /// selected, and also null while SetUnitLocationData is refilling the unit box.
        /// </summary>
        private HathiDevice.UnitLocation unitLocation;
        private HathiDevice.UnitType selectedUnit;
        /// <summary>
        /// Row and column hold -1 when the matching box has no valid number; a linear-addressed
        /// unit reports row 0.
        /// </summary>
        private int selectedRow;
        private int selectedColumn;
        private HathiDevice.ReferenceVialPosition selectedReferenceVial;
        private IContainer components = null;
        private Panel topPanel;
        private Panel mainPanel;
        private Label label9;
        /// <summary>
        /// Toggle button whose Checked state is the mode: checked means reference vial, unchecked
        /// means bed location; IsReferenceVialSelected reads and writes it.
        /// </summary>
        private HathiTrayAndRackSelectionButton referenceVialsCheckBox;
        private HathiTrayAndRackSelectorEx hathiTrayAndRackSelector;
        private Panel bedLocationPanel;
        private Label unitUserNameLabel;
        private Label unitLabel;
        private Label columnLabel;
        private Label rowLabel;
        private Panel referenceVialPanel;
        private Label label4;
        private NumberComboBox unitComboBox;
        private NumericComboBox columnComboBox;
        private NumericComboBox rowComboBox;
        private ComboBox referenceVialComboBox;
        private ErrorProvider errorProvider;

        public event PropertyChangedEventHandler PropertyChanged;

        public HathiBedLocationSelector()
        {
            InitializeComponent();

            // Default source; it can be changed before Device is assigned, since the first load
            // happens in SetDevice.
            this.UnitListingSource = UnitListingType.BED_UNITS_Stable;

            this.bedLocationPanel.Dock = global::System.Windows.Forms.DockStyle.Right;
            this.unitLocation = null;

            // Replaces the en-US culture set in InitializeComponent so numbers are parsed in the
            // user's culture.
            this.rowComboBox.Culture = global::System.Globalization.CultureInfo.CurrentCulture;
            this.columnComboBox.Culture = global::System.Globalization.CultureInfo.CurrentCulture;
            // Every text edit in either box recomputes the selection properties at once; this
            // handler stays attached even while SetRowAndColumnLimits resets the boxes.
            this.rowComboBox.TextChanged += new global::System.EventHandler(this.textBox_TextChanged);
            this.columnComboBox.TextChanged += new global::System.EventHandler(this.textBox_TextChanged);

            this.selectedUnit = null;
            this.selectedRow = -1;
            this.selectedColumn = -1;
            this.SelectedReferenceVial = null;
            this.isValidSelection = false;
            // The control itself does not take focus; focus goes to its child controls.
            this.SetStyle(ControlStyles.Selectable, false);
            // AutoCheck is off on the button, so a click toggles the mode here through
            // IsReferenceVialSelected, which also raises its PropertyChanged.
            this.referenceVialsCheckBox.Click += delegate (object a, EventArgs b)
            {
                this.IsReferenceVialSelected = !this.referenceVialsCheckBox.Checked;
            };

            // Swaps the right-hand panels to match the mode; it does not recompute the selection
            // properties itself.
            this.referenceVialsCheckBox.CheckedChanged += delegate (object a, EventArgs b)
            {
                if (this.referenceVialsCheckBox.Checked)
                {
                    // Entering reference mode drops any grid selection, so a bed item does not
                    // stay selected alongside a reference vial.
                    if (this.hathiTrayAndRackSelector.SelectedItem != null)
                    {
                        this.hathiTrayAndRackSelector.SelectedItemIndex = -1;
                    }

                    this.unitComboBox.Enabled = false;
                    // If the top panel holding the toggle is hidden, the bed panel stays in view
                    // even in reference mode.
                    if (this.ShowReferenceVials)
                    {
                        this.bedLocationPanel.Visible = false;
                        this.referenceVialPanel.Visible = true;
                    }
                    else
                    {
                        this.referenceVialPanel.Visible = false;
                        this.bedLocationPanel.Visible = true;
                        this.bedLocationPanel.Dock = global::System.Windows.Forms.DockStyle.Right;
                    }
                }
                else
                {
                    // Back in bed mode the unit box is enabled only when the current grid item has
                    // units.
                    this.unitComboBox.Enabled = this.unitComboBox.Items.Count > 0;
                    this.referenceVialPanel.Visible = false;
                    this.bedLocationPanel.Visible = true;
                    this.bedLocationPanel.Dock = global::System.Windows.Forms.DockStyle.Right;
                }
            };

            this.referenceVialComboBox.SelectedIndexChanged += delegate (object a, EventArgs b)
            {
                this.UpdatePropertyValues();
            };

            this.VisibleChanged += delegate (object a, EventArgs b)
            {
                if (this.Visible)
                {
                    // If the selector has a valid location but does not show it, this is a symptomatic fix
                    if (this.hathiTrayAndRackSelector.SelectedItem != null)
                    {
                        this.rowComboBox.SelectionLength = 0;
                        this.columnComboBox.SelectionLength = 0;
                    }
                }
            };
        }

        /// <summary>
        /// Setting Device runs SetDevice, which does nothing when the same instance is assigned
        /// again.
        /// </summary>
        public HathiDevice Device
        {
            get
            {
                return this.hathiDevice;
            }

            set
            {
                this.SetDevice(value);
            }
        }

        public bool IsValidSelection
        {
            get
            {
                return this.isValidSelection;
            }

            private set
            {
                if (value != this.isValidSelection)
                {
                    this.isValidSelection = value;
                    this.RaisePropertyChanged("IsValidSelection");
                }
            }
        }

        /// <summary>
        /// Setting it changes the button's Checked state, which runs the CheckedChanged handler and
        /// swaps the panels before PropertyChanged is raised.
        /// </summary>
        public bool IsReferenceVialSelected
        {
            get
            {
                return this.referenceVialsCheckBox.Checked;
            }

            private set
            {
                if (value != this.referenceVialsCheckBox.Checked)
                {
                    this.referenceVialsCheckBox.Checked = value;
                    this.RaisePropertyChanged("IsReferenceVialSelected");
                }
            }
        }

        /// <summary>
        /// The private setters of the selection properties all store the value and raise
        /// PropertyChanged only when it differs from the stored one.
        /// </summary>
        public HathiDevice.UnitType SelectedUnit
        {
            get
            {
                return this.selectedUnit;
            }

            private set
            {
                if (value != this.selectedUnit)
                {
                    this.selectedUnit = value;
                    this.RaisePropertyChanged("SelectedUnit");
                }
            }
        }

        public int SelectedRow
        {
            get
            {
                return this.selectedRow;
            }

            private set
            {
                if (value != this.selectedRow)
                {
                    this.selectedRow = value;
                    this.RaisePropertyChanged("SelectedRow");
                }
            }
        }

        public int SelectedColumn
        {
            get
            {
                return this.selectedColumn;
            }

            private set
            {
                if (value != this.selectedColumn)
                {
                    this.selectedColumn = value;
                    this.RaisePropertyChanged("SelectedColumn");
                }
            }
        }

        /// <summary>
        /// Text of the selected grid item's location data, or an empty string when nothing is
        /// selected or the item has no data.
        /// </summary>
        public string LocationText
        {
            get
            {
                return this.hathiTrayAndRackSelector.SelectedItem != null && this.hathiTrayAndRackSelector.SelectedItem.LocationData != null
                    ? this.hathiTrayAndRackSelector.SelectedItem.LocationData.ToString()
                    : string.Empty;
            }
        }

        /// <summary>
        /// Raw text of the unit box, returned even if it does not parse as a number.
        /// </summary>
        public string UnitText
        {
            get
            {
                return this.unitComboBox.Text;
            }
        }

        public string RowText
        {
            get
            {
                return this.rowComboBox.Text;
            }
        }

        public string ColumnText
        {
            get
            {
                return this.columnComboBox.Text;
            }
        }

        public HathiDevice.ReferenceVialPosition SelectedReferenceVial
        {
            get
            {
                return this.selectedReferenceVial;
            }

            private set
            {
                if (value != this.selectedReferenceVial)
                {
                    this.selectedReferenceVial = value;
                    this.RaisePropertyChanged("SelectedReferenceVial");
                }
            }
        }

        /// <summary>
        /// These three settings pass straight through to the grid and raise PropertyChanged only on
        /// a change.
        /// </summary>
        public bool HideRacksWithoutUnits
        {
            get
            {
                return this.hathiTrayAndRackSelector.HideRacksWithoutUnits;
            }

            set
            {
                if (value != this.hathiTrayAndRackSelector.HideRacksWithoutUnits)
                {
                    this.hathiTrayAndRackSelector.HideRacksWithoutUnits = value;
                    this.RaisePropertyChanged("HideRacksWithoutUnits");
                }
            }
        }

        public bool HideUnassociatedItems
        {
            get
            {
                return this.hathiTrayAndRackSelector.HideUnassociatedItems;
            }

            set
            {
                if (value != this.hathiTrayAndRackSelector.HideUnassociatedItems)
                {
                    this.hathiTrayAndRackSelector.HideUnassociatedItems = value;
                    this.RaisePropertyChanged("HideUnassociatedItems");
                }
            }
        }

        public bool IsRacksWithoutUnitsEnabled
        {
            get
            {
                return this.hathiTrayAndRackSelector.IsRacksWithoutUnitsEnabled;
            }

            set
            {
                if (value != this.hathiTrayAndRackSelector.IsRacksWithoutUnitsEnabled)
                {
                    this.hathiTrayAndRackSelector.IsRacksWithoutUnitsEnabled = value;
                    this.RaisePropertyChanged("IsRacksWithoutUnitsEnabled");
                }
            }
        }

        /// <summary>
        /// Visibility of the top panel with the reference-vial toggle; it also switches the control
        /// between two fixed heights, the larger one when the panel is shown.
        /// </summary>
        public bool ShowReferenceVials
        {
            get
            {
                return this.topPanel.Visible;
            }

            set
            {
                this.topPanel.Visible = value;
                if (value)
                {
                    this.Height = 233;
                }
                else
                {
                    this.Height = 188;
                }
            }
        }

        /// <summary>
        /// Shows or hides the unit/row/column panel and gives its width to the grid or takes it
        /// back.
        /// </summary>
        public bool ShowBedLocationPanel
        {
            get
            {
                return this.bedLocationPanel.Visible;
            }

            set
            {
                // The guard keeps repeated sets from resizing the grid again: with a 150-wide
                // panel and a 300-wide grid, showing gives 150, hiding gives 300, and showing
                // twice still gives 150.
                if (this.bedLocationPanel.Visible != value)
                {
                    this.bedLocationPanel.Visible = value;
                    if (value)
                    {
                        this.hathiTrayAndRackSelector.Width -= this.bedLocationPanel.Width;
                    }
                    else
                    {
                        this.hathiTrayAndRackSelector.Width += this.bedLocationPanel.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the grid so hosts can reach its own properties and events directly.
        /// </summary>
        public HathiTrayAndRackSelectorEx TrayAndRackSelector { get { return this.hathiTrayAndRackSelector; } }

        /// <summary>
        /// Read by ApplyUnitConfiguration on each load to choose which device query to use.
        /// </summary>
        public UnitListingType UnitListingSource { get; set; }

        /// <summary>
        /// Central recompute that turns the current UI state into the public selection properties;
        /// in each branch IsValidSelection is set last, so its PropertyChanged handlers already see
        /// the other values updated.
        /// </summary>
        private void UpdatePropertyValues()
        {
            if (this.referenceVialsCheckBox.Checked)
            {
                // In reference mode only the vial box matters; the bed properties keep their
                // previous values.
                HathiDevice.ReferenceVialPosition selectedTag = this.referenceVialComboBox.SelectedItem as HathiDevice.ReferenceVialPosition;
                this.SelectedReferenceVial = selectedTag;
                if (selectedTag == null)
                {
                    this.IsValidSelection = false;
                    // The error icon is only managed for the vial box; the numeric boxes have
                    // their own error colors.
                    this.errorProvider.SetError(this.referenceVialComboBox, Strings.StatusInvalidLocation);
                }
                else
                {
                    this.IsValidSelection = true;
                    this.errorProvider.SetError(this.referenceVialComboBox, string.Empty);
                }
            }
            else
            {
                // GetCurrentUnit returns null with no grid item, no unit or an unknown unit
                // number, which makes the selection invalid in both branches below.
                this.SelectedUnit = this.GetCurrentUnit();
                if (this.selectedUnit != null && this.selectedUnit.IsLinearAddressed)
                {
                    // Linear-addressed units use the column box alone as the position, so row is
                    // pinned to 0: column text 7 gives row 0, column 7, valid.
                    this.SelectedRow = 0;
                    this.SelectedColumn = this.columnComboBox.IsValidNumber ? (int)this.columnComboBox.Number : -1;
                    this.IsValidSelection = this.selectedUnit != null && this.columnComboBox.IsValidNumber;
                }
                else
                {
                    // Grid-addressed units need both numbers: a row box holding A, which the
                    // replacements map to 1, and column 5 give row 1, column 5, valid; an empty
                    // row box gives row -1 and an invalid selection.
                    this.SelectedRow = this.rowComboBox.IsValidNumber ? (int)this.rowComboBox.Number : -1;
                    this.SelectedColumn = this.columnComboBox.IsValidNumber ? (int)this.columnComboBox.Number : -1;
                    this.IsValidSelection = this.selectedUnit != null && this.rowComboBox.IsValidNumber && this.columnComboBox.IsValidNumber;
                }
            }
        }

        /// <summary>
        /// Uses the same rules as the bed branch of UpdatePropertyValues, but reads the boxes live,
        /// changes no stored property, raises no event and ignores reference-vial mode.
        /// </summary>
        public void GetCurrentSelection(out bool isValid, out HathiDevice.UnitType unit, out int row, out int column)
        {
            unit = this.GetCurrentUnit();
            if (unit != null && unit.IsLinearAddressed)
            {
                row = 0;
                column = this.columnComboBox.IsValidNumber ? (int)this.columnComboBox.Number : -1;
                isValid = unit != null && this.columnComboBox.IsValidNumber;
            }
            else
            {
                row = this.rowComboBox.IsValidNumber ? (int)this.rowComboBox.Number : -1;
                column = this.columnComboBox.IsValidNumber ? (int)this.columnComboBox.Number : -1;
                isValid = unit != null && this.rowComboBox.IsValidNumber && this.columnComboBox.IsValidNumber;
            }
        }

        /// <summary>
        /// Same as GetCurrentSelection, with the validity returned instead of passed out.
        /// </summary>
        public bool TryGetCurrentSelection(out HathiDevice.UnitType unit, out int row, out int column)
        {
            unit = this.GetCurrentUnit();
            if (unit != null && unit.IsLinearAddressed)
            {
                row = 0;
                column = this.columnComboBox.IsValidNumber ? (int)this.columnComboBox.Number : -1;
                return unit != null && this.columnComboBox.IsValidNumber;
            }
            else
            {
                row = this.rowComboBox.IsValidNumber ? (int)this.rowComboBox.Number : -1;
                column = this.columnComboBox.IsValidNumber ? (int)this.columnComboBox.Number : -1;
                return unit != null && this.rowComboBox.IsValidNumber && this.columnComboBox.IsValidNumber;
            }
        }

        /// <summary>
        /// Selects a bed position by its values: the grid item by drawer and rack, then the unit,
        /// then row and column. Returns true only if every part was found and is valid, but still
        /// applies as much as it can after a miss.
        /// </summary>
        public bool SetCurrentSelection(int drawer, int rack, int unit, int row, int column, bool isLinearAddressed)
        {
            bool result = true;
            // Leaves reference mode first so the bed panel is active.
            this.IsReferenceVialSelected = false;

            // Linear search over the grid items; the first item whose location data matches both
            // drawer and rack wins.
            HathiTrayAndRackSelectionButton target = this.hathiTrayAndRackSelector.Items.Find(temp => {
                HathiDevice.UnitLocation locationData = temp.LocationData;
                return locationData != null && locationData.Drawer == drawer && locationData.Rack == rack;
            });

            if (target != null)
            {
                // Once Device has been set, selecting the item fires the grid's PropertyChanged,
                // which refills the unit box and resets row and column to their first entries
                // before the values below are applied.
                this.hathiTrayAndRackSelector.SelectedItemIndex = target.Index;
            }
            else
            {
                this.hathiTrayAndRackSelector.SelectedItemIndex = -1;
                result = false;
            }

            // Choosing the unit by its text fires the unit box's SelectedIndexChanged when the
            // index changes, which rebuilds the row and column lists for that unit; the checks
            // below read the rebuilt lists.
            this.unitComboBox.Text = unit.ToString();
            if (isLinearAddressed)
            {
                this.rowComboBox.SelectedIndex = -1;
                // A linear unit leaves the row list empty, so an empty list confirms the unit
                // really is linear; otherwise the column is cleared and the result becomes false.
                if (this.rowComboBox.Items.Count == 0)
                {
                    this.columnComboBox.Text = column.ToString();
                }
                else
                {
                    this.columnComboBox.SelectedIndex = -1;
                }

                result &= this.unitComboBox.SelectedIndex != -1 && this.rowComboBox.Items.Count == 0 && this.columnComboBox.IsValidNumber;
            }
            else
            {
                if (this.rowComboBox.Items.Count > 0)
                {
                    // The row number becomes its letter in the row box, so row 2 and column 5 set
                    // the boxes to B and 5.
                    this.rowComboBox.Text = this.GetLetter(row);
                    this.columnComboBox.Text = column.ToString();
                }
                else
                {
                    // No row entries means the unit is linear, which contradicts
                    // isLinearAddressed, so both boxes are cleared and the result is false.
                    this.rowComboBox.SelectedIndex = -1;
                    this.columnComboBox.SelectedIndex = -1;
                }

                result &= this.unitComboBox.SelectedIndex != -1 && this.rowComboBox.Items.Count > 0 && this.rowComboBox.IsValidNumber && this.columnComboBox.IsValidNumber;
            }

            return result;
        }

        /// <summary>
        /// Switches to reference mode and picks the vial whose text equals the given position's
        /// text, so a freshly built ReferenceVialPosition matches an entry. Returns false and
        /// clears the vial box when none matches. The argument must not be null while the list has
        /// entries, since its ToString is called.
        /// </summary>
        public bool SetCurrentSelection(HathiDevice.ReferenceVialPosition referenceVialPosition)
        {
            this.IsReferenceVialSelected = true;
            foreach (object item in this.referenceVialComboBox.Items)
            {
                HathiDevice.ReferenceVialPosition test = item as HathiDevice.ReferenceVialPosition;
                if (test != null && test.ToString() == referenceVialPosition.ToString())
                {
                    this.referenceVialComboBox.SelectedItem = test;
                    return true;
                }
            }

            this.referenceVialComboBox.SelectedIndex = -1;
            return false;
        }

        /// <summary>
        /// Mirrors the arm's current location into the control; it returns false and clears the
        /// selection without a device, when the command is not accepted, or for any location type
        /// other than bed or reference vial.
        /// </summary>
        public bool SetCurrentSelectionFromDevice()
        {
            if (this.hathiDevice == null)
            {
                this.ClearSelection();
                return false;
            }

            HathiDevice.ArmLocationType locationType;
            HathiDevice.Tool grippingTool;
            int drawer, rack, unit, row, column;
            LCReplyData reply = this.hathiDevice.GetArmLocation(out locationType, out grippingTool, out drawer, out rack, out unit, out row, out column);
            if (reply != null && reply.IsAcceptedCommand)
            {
                switch (locationType)
                {
                    case HathiDevice.ArmLocationType.Bed:
                        // A bed location with row 0 and a positive column is taken as linear
                        // addressed: row 0, column 4 selects position 4, while row 2, column 3
                        // selects B and 3. Returns true even if the drawer or rack is not in the
                        // grid.
                        this.SetCurrentSelection(drawer, rack, unit, row, column, row == 0 && column > 0);
                        return true;
                    case HathiDevice.ArmLocationType.ReferenceVial:
                        // The reported row and column identify the vial, and SetCurrentSelection
                        // matches it by text.
                        this.SetCurrentSelection(new HathiDevice.ReferenceVialPosition(row, column));
                        return true;
                }
            }

            this.ClearSelection();
            return false;
        }

        /// <summary>
        /// Leaves reference mode and lets the grid select its first associated item; returns
        /// whether the grid found one.
        /// </summary>
        public bool SelectFirstBedLocation()
        {
            this.IsReferenceVialSelected = false;
            return this.hathiTrayAndRackSelector.SelectFirstAssociatedItem(true);
        }

        /// <summary>
        /// Switches to reference mode and picks the first vial; returns false when the device lists
        /// no vials.
        /// </summary>
        public bool SelectFirstReferenceVial()
        {
            this.IsReferenceVialSelected = true;
            this.referenceVialComboBox.SelectedIndex = this.referenceVialComboBox.Items.Count > 0 ? 0 : -1;
            return this.referenceVialComboBox.SelectedIndex > -1;
        }

        /// <summary>
        /// In reference mode this only switches back to bed mode, keeping whatever grid item is
        /// selected; in bed mode it clears the grid item. Either way the properties are recomputed
        /// afterwards.
        /// </summary>
        public void ClearSelection()
        {
            if (this.IsReferenceVialSelected)
            {
                this.IsReferenceVialSelected = false;
            }
            else
            {
                this.hathiTrayAndRackSelector.SelectedItemIndex = -1;
            }

            this.UpdatePropertyValues();
        }

        /// <summary>
        /// Reloads the unit configuration from Device and recomputes the properties; Device must be
        /// set, since the load reads from it.
        /// </summary>
        public void UpdateUnitConfiguration()
        {
            this.ApplyUnitConfiguration();
            this.UpdatePropertyValues();
        }

        /// <summary>
        /// Maps a 1-based row number to its capital letter: 1 gives A and 3 gives C.
        /// </summary>
        private string GetLetter(int number)
        {
            return char.ConvertFromUtf32(64 + number);
        }

        /// <summary>
        /// Swaps devices: it first detaches the old device's event. For a non-null device it then
        /// loads the vials and units and wires the handlers; setting null only detaches and leaves
        /// the current lists on screen.
        /// </summary>
        private void SetDevice(HathiDevice value)
        {
            if (this.hathiDevice == value)
            {
                return;
            }

            if (this.hathiDevice != null)
            {
                this.hathiDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.hathiDevice_OnEvent);
            }

            this.hathiDevice = value;
            if (this.hathiDevice != null)
            {
                // The vial list is rebuilt from the device and the first vial is preselected; with
                // no vials the box is disabled.
                this.referenceVialComboBox.Items.Clear();
                foreach (HathiDevice.ReferenceVialPosition vial in this.hathiDevice.ReferenceVialPositions)
                {
                    this.referenceVialComboBox.Items.Add(vial);
                }

                if (this.referenceVialComboBox.Items.Count == 0)
                {
                    this.referenceVialComboBox.Enabled = false;
                }
                else
                {
                    this.referenceVialComboBox.SelectedIndex = 0;
                    this.referenceVialComboBox.Enabled = true;
                }

                // Order matters: the configuration must fill the grid, and may auto-select an
                // item, before the unit box is filled from that item.
                this.ApplyUnitConfiguration();
                this.SetUnitLocationData(this.hathiTrayAndRackSelector.SelectedItem == null ? null : this.hathiTrayAndRackSelector.SelectedItem.LocationData);
                // The unit box handler is attached only further down, so the row and column limits
                // are built here explicitly.
                this.SetRowAndColumnLimits();
                // From here on, selecting a grid item refills the unit box through this handler.
                this.hathiTrayAndRackSelector.PropertyChanged += new PropertyChangedEventHandler(this.hathiTrayAndRackSelector_PropertyChanged);
                this.UpdatePropertyValues();

                // Device events are subscribed only after the initial state is built.
                this.hathiDevice.OnEvent += new EventHandler<ComponentDataEventArgs>(this.hathiDevice_OnEvent);
                this.unitComboBox.SelectedIndexChanged += new EventHandler(this.unitComboBox_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Shows the current unit's plate name, falling back to its container user name. The label
        /// is blank when the location has no units or no unit is chosen, and shows a fixed
        /// no-container text when there is no location.
        /// </summary>
        private void SetUnitUserNameLabelText(HathiDevice.UnitLocation unitLocation)
        {
            if (unitLocation == null)
            {
                this.unitUserNameLabel.Text = Strings.NoContainerSelected;
            }
            else
            {
                if (unitLocation.Units.Count == 0)
                {
                    this.unitUserNameLabel.Text = string.Empty;
                }
                else
                {
                    HathiDevice.UnitType currentUnit = this.GetCurrentUnit();
                    if (currentUnit == null)
                    {
                        this.unitUserNameLabel.Text = string.Empty;
                    }
                    else
                    {
                        this.unitUserNameLabel.Text = string.IsNullOrEmpty(currentUnit.PlateName) ? currentUnit.ContainerUserName : currentUnit.PlateName;
                    }
                }

                // The label is hidden whenever its text is empty; the no-location branch leaves
                // its visibility as it was.
                this.unitUserNameLabel.Visible = !string.IsNullOrEmpty(this.unitUserNameLabel.Text);
            }
        }

        /// <summary>
        /// Fills the unit box with the unit numbers of a grid item's location; null leaves it
        /// empty.
        /// </summary>
        private void SetUnitLocationData(HathiDevice.UnitLocation unitLocation)
        {
            // unitLocation stays null while the box is cleared and refilled, so a
            // SelectedIndexChanged fired by Clear finds no current unit. It is set just before the
            // first unit is selected, so that selection rebuilds the limits for the new location.
            this.unitLocation = null;
            this.unitComboBox.Items.Clear();
            this.SetUnitUserNameLabelText(unitLocation);
            if (unitLocation == null)
            {
                this.SetRowAndColumnLimits();
            }
            else
            {
                foreach (int unit in unitLocation.Units.Keys)
                {
                    // Unit numbers are listed as text in the dictionary's key order, and
                    // GetCurrentUnit parses them back.
                    this.unitComboBox.Items.Add(string.Format("{0}", unit));
                }

                this.unitLocation = unitLocation;
                if (this.unitComboBox.Items.Count > 0)
                {
                    this.unitComboBox.Enabled = true;
                    this.unitComboBox.SelectedIndex = 0;
                }
                else
                {
                    // A location without units disables the box and resets the row and column
                    // boxes to empty and disabled.
                    this.unitComboBox.Enabled = false;
                    this.SetRowAndColumnLimits();
                }
            }
        }

        /// <summary>
        /// Rebuilds the row and column boxes for the current unit. It clears ranges, replacements
        /// and items, then sets the layout, allowed range, list entries and the first entry as the
        /// default. It runs on every unit change and when the location is cleared.
        /// </summary>
        private void SetRowAndColumnLimits()
        {
            // The letter-fixing and validation handlers are detached during the reset and
            // reattached at the end only where they apply. The constructor's text-changed handler
            // stays attached, so UpdatePropertyValues still runs while the boxes are cleared.
            this.rowComboBox.TextChanged -= this.rowTextBox_TextChanged;

            this.rowComboBox.ValidationDone -= this.comboBox_ValidationDone;
            this.columnComboBox.ValidationDone -= this.comboBox_ValidationDone;

            this.rowComboBox.Text = string.Empty;
            this.rowComboBox.NumberRanges.Clear();
            this.rowComboBox.TextOrNumberReplacements.Clear();
            this.rowComboBox.Enabled = false;
            this.rowComboBox.Items.Clear();
            this.columnComboBox.Text = string.Empty;
            this.columnComboBox.NumberRanges.Clear();
            this.columnComboBox.TextOrNumberReplacements.Clear();
            this.columnComboBox.Enabled = false;
            this.columnComboBox.Items.Clear();
            this.SetUnitUserNameLabelText(this.unitLocation);
            // With no unit, both boxes stay empty and disabled and no validation handler is
            // reattached.
            HathiDevice.UnitType currentUnit = this.GetCurrentUnit();
            if (currentUnit == null)
            {
                this.rowComboBox.ValidateOnTextChange = false;
                this.columnComboBox.ValidateOnTextChange = false;
            }
            else
            {
                // Linear units hide the row box, move the column box and its label up into the
                // row's place and relabel it as a position.
                if (currentUnit.IsLinearAddressed)
                {
                    this.rowComboBox.ValidateOnTextChange = false;
                    this.rowComboBox.Visible = false;

                    this.rowLabel.Visible = false;

                    this.columnLabel.Text = Strings.BedLocationPositionLabelText;
                    this.columnLabel.Top = this.rowLabel.Top;
                    this.columnComboBox.Top = this.rowComboBox.Top;
                }
                else
                {
                    this.rowComboBox.Visible = true;

                    this.rowLabel.Visible = true;

                    this.columnLabel.Text = Strings.BedLocationColumnLabelText;
                    // Grid units put the column controls 26 pixels below the row controls, undoing
                    // the move a linear unit makes.
                    this.columnLabel.Top = this.rowLabel.Top + 26;
                    this.columnComboBox.Top = this.rowComboBox.Top + 26;
                }

                // All linear addressed items are actually row only but row count is 1
                // But there is ALSO an unlikely case of walkaway rack that has both row and column count of 0
                // If that ever happens, we need to determine which one is 0 and we don't care which one it is
                // It just means the other will tell us how many items actually exists in the bed location
                if (currentUnit.IsLinearAddressed)
                {
                    int min, max;

                    // Example: RowStart 0 with ColumnStart 1 and ColumnEnd 12 gives positions 1 to
                    // 12. If neither side is zero, RowStart 1, ColumnStart 1, RowEnd 1 and
                    // ColumnEnd 8 give 1 to 8 from the products.
                    if (currentUnit.RowStart == 0 || currentUnit.RowEnd == 0)
                    {
                        min = currentUnit.ColumnStart;
                        max = currentUnit.ColumnEnd;
                    }
                    else if (currentUnit.ColumnStart == 0 || currentUnit.ColumnEnd == 0)
                    {
                        min = currentUnit.RowStart;
                        max = currentUnit.RowEnd;
                    }
                    else
                    {
                        min = currentUnit.RowStart * currentUnit.ColumnStart;
                        max = currentUnit.RowEnd * currentUnit.ColumnEnd;
                    }

                    // Lists every position in min..max; a range with min above max lists nothing
                    // and leaves the box without a default.
                    for (int iterator = min; iterator <= max; iterator++)
                    {
                        this.columnComboBox.Items.Add(iterator);
                    }

                    // The hidden row box gets a range that accepts any integer, so it never fails
                    // validation.
                    this.rowComboBox.NumberRanges.Add(new NumericValue.Range(int.MinValue, int.MaxValue, NumericValue.Range.RangeType.WhiteList));
                    this.columnComboBox.NumberRanges.Add(new NumericValue.Range(min, max, NumericValue.Range.RangeType.WhiteList));

                    this.columnComboBox.Enabled = true;
                    this.columnComboBox.ValidateOnTextChange = true;
                    this.columnComboBox.SelectedIndex = this.columnComboBox.Items.Count > 0 ? 0 : -1;
                }
                else
                {
                    // Row validation accepts RowStart..RowEnd, and each row number can be typed as
                    // a digit string, a capital letter or a small letter.
                    this.rowComboBox.NumberRanges.Add(new NumericValue.Range(currentUnit.RowStart, currentUnit.RowEnd, NumericValue.Range.RangeType.WhiteList));
                    this.rowComboBox.TextReplacementKeptWhileFocused = true;
                    for (int iterator = currentUnit.RowStart; iterator <= currentUnit.RowEnd; iterator++)
                    {
                        // Example for row 3: the strings 3, C and c are all registered as
                        // replacements for the number 3.
                        this.rowComboBox.TextOrNumberReplacements.Add(new TextOrNumberReplacement(iterator, Convert.ToString(iterator), StringComparison.InvariantCulture, TextOrNumberReplacementItemToShow.Number));
                        this.rowComboBox.TextOrNumberReplacements.Add(new TextOrNumberReplacement(iterator, char.ConvertFromUtf32(64 + iterator), StringComparison.InvariantCulture, TextOrNumberReplacementItemToShow.Text));
                        // Only the capital letters appear in the drop-down list.
                        this.rowComboBox.Items.Add(char.ConvertFromUtf32(64 + iterator));
                        this.rowComboBox.TextOrNumberReplacements.Add(new TextOrNumberReplacement(iterator, char.ConvertFromUtf32(96 + iterator), StringComparison.InvariantCulture, TextOrNumberReplacementItemToShow.Text));
                    }

                    for (int iterator = currentUnit.ColumnStart; iterator <= currentUnit.ColumnEnd; iterator++)
                    {
                        this.columnComboBox.Items.Add(iterator);
                    }

                    this.rowComboBox.Enabled = true;

                    this.columnComboBox.NumberRanges.Add(new NumericValue.Range(currentUnit.ColumnStart, currentUnit.ColumnEnd, NumericValue.Range.RangeType.WhiteList));
                    this.columnComboBox.Enabled = true;
                    this.rowComboBox.ValidateOnTextChange = true;
                    this.columnComboBox.ValidateOnTextChange = true;
                    // Both boxes default to their first entry, such as row A and the first column.
                    this.rowComboBox.SelectedIndex = this.rowComboBox.Items.Count > 0 ? 0 : -1;
                    this.columnComboBox.SelectedIndex = this.columnComboBox.Items.Count > 0 ? 0 : -1;
                    // Lower-case fixing and row validation are reattached only for grid units.
                    this.rowComboBox.TextChanged += this.rowTextBox_TextChanged;
                    this.rowComboBox.ValidationDone += this.comboBox_ValidationDone;
                }

                // Column validation applies to both kinds of unit; the direct call then recomputes
                // the properties once for the new defaults.
                this.columnComboBox.ValidationDone += this.comboBox_ValidationDone;
                this.comboBox_ValidationDone(this, new NumericComboBox.ValidationEventArgs());
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdatePropertyValues();
        }

        private void textBox_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            this.UpdatePropertyValues();
        }

        /// <summary>
        /// Recomputes after a numeric combo box finishes validating; it is also called directly at
        /// the end of SetRowAndColumnLimits.
        /// </summary>
        private void comboBox_ValidationDone(object sender, NumericComboBox.ValidationEventArgs e)
        {
            this.UpdatePropertyValues();
        }

        /// <summary>
        /// Capitalizes a single small letter typed in the row box when it falls in a row range:
        /// with rows 1 to 8, typing c becomes C and the caret moves after it. Capital letters and
        /// digits give values at or below zero here and are left as typed.
        /// </summary>
        private void rowTextBox_TextChanged(object sender, EventArgs e)
        {
            string s = this.rowComboBox.Text;
            if (s.Length == 1)
            {
                int value = s[0] - 96;
                foreach (NumericValue.Range range in this.rowComboBox.NumberRanges)
                {
                    if (value >= range.Min && value <= range.Max)
                    {
                        this.rowComboBox.Text = s.ToUpper();
                        this.rowComboBox.SelectionStart = 1;
                        this.rowComboBox.SelectionLength = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Each unit change rebuilds the row and column limits for that unit.
        /// </summary>
        private void unitComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SetRowAndColumnLimits();
        }

        /// <summary>
        /// Resolves the unit box's text to a unit of the current location. Returns null with no
        /// location, no selection, unparsable text or an unknown number; with units 1 and 2 and
        /// text 2 it returns unit 2.
        /// </summary>
        private HathiDevice.UnitType GetCurrentUnit()
        {
            if (this.unitLocation == null || this.unitComboBox.SelectedIndex < 0)
            {
                return null;
            }
            else
            {
                int unitNumber;
                return !int.TryParse(this.unitComboBox.Text, out unitNumber) || !this.unitLocation.Units.ContainsKey(unitNumber)
                    ? null
                    : this.unitLocation.Units[unitNumber];
            }
        }

        /// <summary>
        /// Runs the delegate on a thread-pool task and returns at once, without handing back the
        /// task.
        /// </summary>
        private void PerformAsyncronous(MethodInvoker method)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() => { method.Invoke(); });
        }

        /// <summary>
        /// Runs the delegate synchronously on the UI thread and returns its result, which for a
        /// MethodInvoker is null. It returns null without running it when the control is disposed,
        /// has no handle, or Invoke throws.
        /// </summary>
        private object DoInvokeMethod(MethodInvoker methodInvoker)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    return this.Invoke(methodInvoker);
                }
            }
            catch
            {
                // Specific exceptions are not typically documented. But if the Form closes while async update is performing
                // ... it will raise an exception that cannot be handled except to log it or ignore it, given the context
                // ... does not care about exceptions. The update process will be performed after being restored
                // ... Documentation says the handle will be "recreated" when you show the control if it gets "Destroyed"
            }

            return null;
        }

        /// <summary>
        /// Queues the delegate on the UI thread and returns the IAsyncResult; it returns null when
        /// the control is disposed, has no handle, or BeginInvoke throws.
        /// </summary>
        private object DoBeginInvokeMethod(MethodInvoker methodInvoker)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    return this.BeginInvoke(methodInvoker);
                }
            }
            catch
            {
                // Specific exceptions are not typically documented. But if the Form closes while async update is performing
                // ... it will raise an exception that cannot be handled except to log it or ignore it, given the context
                // ... does not care about exceptions. The update process will be performed after being restored
                // ... Documentation says the handle will be "recreated" when you show the control if it gets "Destroyed"
            }

            return null;
        }

        /// <summary>
        /// Device events can arrive off the UI thread, so handling is marshalled with a synchronous
        /// Invoke: the raising thread waits until the UI work finishes.
        /// </summary>
        private void hathiDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {
            // The handle may no longer be available when the form closes, so the update is skipped then
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            // Only the locations changed event warrants a UI update of this control
            this.DoInvokeMethod(() =>
            {
                LCEventData eventData = e.Data as LCEventData;
                if (eventData != null)
                {
                    switch (eventData.Code)
                    {
                        // Any other code, or data that is not LCEventData, is ignored.
                        case "29702":
                            this.ApplyUnitConfiguration();
                            this.UpdatePropertyValues();
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Reacts only to the grid's SelectedItem changes; other property names are ignored.
        /// </summary>
        private void hathiTrayAndRackSelector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedItem":
                    // Picking a grid item leaves reference mode by setting the button directly.
                    // This swaps the panels through CheckedChanged but raises no PropertyChanged
                    // for IsReferenceVialSelected.
                    if (this.referenceVialsCheckBox.Checked && this.hathiTrayAndRackSelector.SelectedItem != null)
                    {
                        this.referenceVialsCheckBox.Checked = false;
                    }

                    this.SetUnitLocationData(this.hathiTrayAndRackSelector.SelectedItem == null ? null : this.hathiTrayAndRackSelector.SelectedItem.LocationData);
                    this.UpdatePropertyValues();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Loads the unit configuration through the query chosen by UnitListingSource, hands it to
        /// the grid and selects an initial grid item if none is selected. It must run on the UI
        /// thread: from another thread it re-enters itself through Invoke, or returns without work
        /// when the control is disposed or has no handle.
        /// </summary>
        private void ApplyUnitConfiguration()
        {
            if (this.InvokeRequired)
            {
                if (this.IsDisposed || !this.IsHandleCreated)
                {
                    return;
                }

                this.Invoke(new MethodInvoker(() => { this.ApplyUnitConfiguration(); }));
            }
            else
            {
                HathiDevice.UnitConfiguration selection = null;

                // Any other UnitListingSource value leaves selection null, which is still passed
                // to the grid below.
                switch (this.UnitListingSource)
                {
                    case UnitListingType.BED_UNITS_Stable:
                        selection = this.hathiDevice.GetUnitConfiguration();
                        break;
                    case UnitListingType.BED_LOCATIONS2_Experimental:
                        selection = this.hathiDevice.GetUnitConfiguration2();
                        break;
                }

                string configData = string.Empty;

                // Gathers each location's record text, one per line, across the two-level
                // dictionary; errors while walking it are swallowed so they cannot stop the load.
                if (selection != null && selection.ConfigurationData != null)
                {
                    try
                    {
                        foreach (int key1 in selection.ConfigurationData.Keys)
                        {
                            foreach (int key2 in selection.ConfigurationData[key1].Keys)
                            {
                                HathiDevice.UnitLocation location = selection.ConfigurationData[key1][key2];
                                if (selection != null)
                                {
                                    configData += location.RecordData + Environment.NewLine;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // The grid is refreshed even when no configuration came back.
                this.hathiTrayAndRackSelector.ApplyUnitConfiguration(selection);

                try
                {
                    // An initial location has to be selected when it goes from nothing to something
                    if (this.hathiTrayAndRackSelector.Items.Count > 0 && this.hathiTrayAndRackSelector.SelectedItemIndex < 0)
                    {
                        // Picks the first visible, associated item in index order; selecting it
                        // fires the grid's PropertyChanged, which fills the unit box.
                        for (int i = 0; i < this.hathiTrayAndRackSelector.Items.Count; i++)
                        {
                            // Something has changed in the API or data that causes this index out of bounds
                            // For now, it crashes, so we'll do a safe approach.
                            if (this.hathiTrayAndRackSelector.Items[i].Visible && this.hathiTrayAndRackSelector.Items[i].LocationData.IsAssociated)
                            {
                                this.hathiTrayAndRackSelector.SelectedItemIndex = i;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Copies the delegate first, so an unsubscribe between the null check and the call
            // cannot lead to calling null.
            PropertyChangedEventHandler tempEvent = this.PropertyChanged;
            if (tempEvent != null)
            {
                tempEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Applies the shared visual style, then sets the two hint labels to dark gray, so that
        /// color is what remains whatever the style set.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            this.unitUserNameLabel.ForeColor = Color.FromKnownColor(KnownColor.ControlDarkDark);
            this.label9.ForeColor = Color.FromKnownColor(KnownColor.ControlDarkDark);
        }


        /// <summary>
        /// Detaches from the device so it stops calling into a disposed control, then disposes the
        /// components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.hathiDevice != null)
            {
                this.hathiDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.hathiDevice_OnEvent);
            }

            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls, mostly from resources. The row and column
        /// ranges here, 0 to 65535 and 1 to 65535, and the en-US culture are only starting values
        /// that the constructor and SetRowAndColumnLimits replace. AutoCheck is off on the toggle
        /// so the constructor's Click handler controls it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HathiBedLocationSelector));
            Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range range1 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range();
            Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range range2 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range();
            this.topPanel = new Panel();
            this.referenceVialsCheckBox = new HathiTrayAndRackSelectionButton();
            this.mainPanel = new Panel();
            this.label9 = new Label();
            this.hathiTrayAndRackSelector = new HathiTrayAndRackSelectorEx();
            this.bedLocationPanel = new Panel();
            this.unitUserNameLabel = new Label();
            this.unitComboBox = new NumberComboBox();
            this.unitLabel = new Label();
            this.columnComboBox = new NumericComboBox();
            this.columnLabel = new Label();
            this.rowComboBox = new NumericComboBox();
            this.rowLabel = new Label();
            this.referenceVialPanel = new Panel();
            this.referenceVialComboBox = new ComboBox();
            this.label4 = new Label();
            this.errorProvider = new ErrorProvider(this.components);
            this.topPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.bedLocationPanel.SuspendLayout();
            this.referenceVialPanel.SuspendLayout();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.BackColor = SystemColors.Control;
            this.topPanel.Controls.Add((Control)this.referenceVialsCheckBox);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // referenceVialsCheckBox
            // 
            resources.ApplyResources(this.referenceVialsCheckBox, "referenceVialsCheckBox");
            this.referenceVialsCheckBox.AutoCheck = false;
            this.referenceVialsCheckBox.FlatAppearance.CheckedBackColor = SystemColors.MenuHighlight;
            this.referenceVialsCheckBox.FlatAppearance.MouseDownBackColor = SystemColors.Highlight;
            this.referenceVialsCheckBox.FlatAppearance.MouseOverBackColor = SystemColors.HotTrack;
            this.referenceVialsCheckBox.Name = "referenceVialsCheckBox";
            this.referenceVialsCheckBox.UseVisualStyleBackColor = true;
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add((Control)this.label9);
            this.mainPanel.Controls.Add((Control)this.hathiTrayAndRackSelector);
            this.mainPanel.Controls.Add((Control)this.bedLocationPanel);
            this.mainPanel.Controls.Add((Control)this.referenceVialPanel);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = SystemColors.ControlDarkDark;
            this.label9.Name = "label9";
            // 
            // hathiTrayAndRackSelector
            // 
            resources.ApplyResources(this.hathiTrayAndRackSelector, "hathiTrayAndRackSelector");
            this.hathiTrayAndRackSelector.BackColor = Color.WhiteSmoke;
            this.hathiTrayAndRackSelector.ButtonSize = new Size(41, 41);
            this.hathiTrayAndRackSelector.FlatStyle = FlatStyle.Standard;
            this.hathiTrayAndRackSelector.GridBackColor = Color.Transparent;
            this.hathiTrayAndRackSelector.HideRacksWithoutUnits = false;
            this.hathiTrayAndRackSelector.HideUnassociatedItems = true;
            this.hathiTrayAndRackSelector.IsColumnInverted = false;
            this.hathiTrayAndRackSelector.IsMultiSelect = false;
            this.hathiTrayAndRackSelector.IsMultiSelectionAllowed = false;
            this.hathiTrayAndRackSelector.IsRacksWithoutUnitsEnabled = false;
            this.hathiTrayAndRackSelector.IsRowInverted = true;
            this.hathiTrayAndRackSelector.LabelBackColor = Color.WhiteSmoke;
            this.hathiTrayAndRackSelector.Name = "hathiTrayAndRackSelector";
            this.hathiTrayAndRackSelector.NumberOfColumns = 3;
            this.hathiTrayAndRackSelector.NumberOfRows = 3;
            this.hathiTrayAndRackSelector.SelectedItemIndex = -1;
            this.hathiTrayAndRackSelector.SelectedItemIndices = (List<int>)resources.GetObject("hathiTrayAndRackSelector.SelectedItemIndices");
            this.hathiTrayAndRackSelector.ShowColumnLabels = true;
            this.hathiTrayAndRackSelector.ShowRowLabels = false;
            // 
            // bedLocationPanel
            // 
            this.bedLocationPanel.Controls.Add((Control)this.unitUserNameLabel);
            this.bedLocationPanel.Controls.Add((Control)this.unitComboBox);
            this.bedLocationPanel.Controls.Add((Control)this.unitLabel);
            this.bedLocationPanel.Controls.Add((Control)this.columnComboBox);
            this.bedLocationPanel.Controls.Add((Control)this.columnLabel);
            this.bedLocationPanel.Controls.Add((Control)this.rowComboBox);
            this.bedLocationPanel.Controls.Add((Control)this.rowLabel);
            resources.ApplyResources(this.bedLocationPanel, "bedLocationPanel");
            this.bedLocationPanel.Name = "bedLocationPanel";
            // 
            // unitUserNameLabel
            // 
            resources.ApplyResources(this.unitUserNameLabel, "unitUserNameLabel");
            this.unitUserNameLabel.ForeColor = SystemColors.ControlDarkDark;
            this.unitUserNameLabel.Name = "unitUserNameLabel";
            // 
            // unitComboBox
            // 
            resources.ApplyResources(this.unitComboBox, "unitComboBox");
            this.unitComboBox.BackColor = SystemColors.Window;
            this.unitComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.unitComboBox.ErrorColor = Color.Transparent;
            this.unitComboBox.ErrorHint = "";
            this.unitComboBox.ErrorIconPosition = NumberComboBox.ErrorIconPositionEnum.OutsideRight;
            this.unitComboBox.FormattingEnabled = true;
            this.unitComboBox.Name = "unitComboBox";
            this.unitComboBox.Number = double.NaN;
            this.unitComboBox.NumberStyles = global::System.Globalization.NumberStyles.Float;
            this.unitComboBox.ReadOnly = true;
            this.unitComboBox.ValidateOnTextChange = true;
            this.unitComboBox.ValidColor = SystemColors.Window;
            // 
            // unitLabel
            // 
            resources.ApplyResources(this.unitLabel, "unitLabel");
            this.unitLabel.Name = "unitLabel";
            // 
            // columnComboBox
            // 
            resources.ApplyResources(this.columnComboBox, "columnComboBox");
            this.columnComboBox.BackColor = SystemColors.Window;
            this.columnComboBox.Culture = new global::System.Globalization.CultureInfo("en-US");
            this.columnComboBox.ErrorCaptureFocus = false;
            this.columnComboBox.ErrorColor = Color.Red;
            this.columnComboBox.ErrorHint = null;
            this.columnComboBox.ErrorIconPosition = NumericComboBox.ErrorIconPositionEnum.OutsideRight;
            this.columnComboBox.Name = "columnComboBox";
            this.columnComboBox.Number = 1D;
            range1.Max = 65535D;
            range1.Min = 1D;
            range1.Type = Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList;
            this.columnComboBox.NumberRanges.Add(range1);
            this.columnComboBox.NumberStyles = global::System.Globalization.NumberStyles.Integer;
            this.columnComboBox.TextReplacementKeptWhileFocused = false;
            this.columnComboBox.ValidateOnTextChange = true;
            this.columnComboBox.ValidColor = SystemColors.Window;
            // 
            // columnLabel
            // 
            resources.ApplyResources(this.columnLabel, "columnLabel");
            this.columnLabel.Name = "columnLabel";
            // 
            // rowComboBox
            // 
            resources.ApplyResources(this.rowComboBox, "rowComboBox");
            this.rowComboBox.BackColor = SystemColors.Window;
            this.rowComboBox.Culture = new global::System.Globalization.CultureInfo("en-US");
            this.rowComboBox.ErrorCaptureFocus = false;
            this.rowComboBox.ErrorColor = Color.Red;
            this.rowComboBox.ErrorHint = null;
            this.rowComboBox.ErrorIconPosition = NumericComboBox.ErrorIconPositionEnum.OutsideRight;
            this.rowComboBox.Name = "rowComboBox";
            this.rowComboBox.Number = 1D;
            range2.Max = 65535D;
            range2.Min = 0D;
            range2.Type = Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList;
            this.rowComboBox.NumberRanges.Add(range2);
            this.rowComboBox.NumberStyles = global::System.Globalization.NumberStyles.Integer;
            this.rowComboBox.TextReplacementKeptWhileFocused = true;
            this.rowComboBox.ValidateOnTextChange = true;
            this.rowComboBox.ValidColor = SystemColors.Window;
            // 
            // rowLabel
            // 
            resources.ApplyResources(this.rowLabel, "rowLabel");
            this.rowLabel.Name = "rowLabel";
            // 
            // referenceVialPanel
            // 
            this.referenceVialPanel.Controls.Add((Control)this.referenceVialComboBox);
            this.referenceVialPanel.Controls.Add((Control)this.label4);
            resources.ApplyResources(this.referenceVialPanel, "referenceVialPanel");
            this.referenceVialPanel.Name = "referenceVialPanel";
            // 
            // referenceVialComboBox
            // 
            resources.ApplyResources(this.referenceVialComboBox, "referenceVialComboBox");
            this.referenceVialComboBox.BackColor = SystemColors.Window;
            this.referenceVialComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.referenceVialComboBox.Name = "referenceVialComboBox";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add((Control)this.topPanel);
            this.Controls.Add((Control)this.mainPanel);
            this.Name = "HathiBedLocationSelector";
            this.topPanel.ResumeLayout(false);
            this.mainPanel.ResumeLayout(false);
            this.bedLocationPanel.ResumeLayout(false);
            this.bedLocationPanel.PerformLayout();
            this.referenceVialPanel.ResumeLayout(false);
            this.referenceVialPanel.PerformLayout();
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
