/*
 * Shows a grid of toggle buttons, one per tray and rack position, with an optional strip of
 * numbered column labels above them, and tracks which buttons are selected. CreateItems builds the
 * grid from the row and column counts, and ApplyUnitConfiguration rebuilds it from a
 * UnitConfiguration, attaching each location to its button and deciding which buttons are enabled.
 * Visibility, enabling and button heights are then recomputed by HandleUnassociatedItems and
 * SetButtonVisibleAndEnabledState. Selection lives only in each button's Checked state and is
 * changed through the Set/Add/Remove methods, which also bold the matching labels and raise
 * PropertyChanged. DrawBackground repaints the grid and label strip on every grid paint and
 * resize.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using static HathiDevice;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public partial class HathiTrayAndRackSelectorEx : UserControl, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Container disposed in Dispose; nothing else in this class adds to it.
        /// </summary>
        private IContainer components = null;

        private ControlGrid controlGrid;

        /// <summary>
        /// Row and column counts drive CreateItems; while a unit configuration is applied they are
        /// overwritten from its highest tray and rack numbers.
        /// </summary>
        private int numberOfRows;

        private int numberOfColumns;

        /// <summary>
        /// Set directly by ApplyUnitConfiguration rather than through the private setters, so no
        /// PropertyChanged is raised for them there.
        /// </summary>
        private int numberOfAssociatedRows;

        private int numberOfAssociatedColumns;

        /// <summary>
        /// Holds the last value passed to SetSelectedItemIndex and is used only to decide whether
        /// that call raises notifications; the SelectedItemIndex getter reads the checked buttons
        /// instead.
        /// </summary>
        private int selectedItemIndex;

        /// <summary>
        /// Height of the column label strip painted by DrawBackground: the tallest label height
        /// minus one, or 0 when column labels are hidden.
        /// </summary>
        private int columnLabelHeight;

        /// <summary>
        /// Width of the painted label strip, kept at the client width minus 2 by the constructor
        /// and the Resize handler.
        /// </summary>
        private int columnLabelWidth;

        private Size buttonSize;

        /// <summary>
        /// Row inversion changes only each button's Row property, not the grid cell it is added to;
        /// column inversion moves only the column labels.
        /// </summary>
        private bool isRowInverted;

        private bool isColumnInverted;

        private bool hideUnassociatedItems;

        private bool hideRacksWithoutUnits;

        /// <summary>
        /// Together with hideRacksWithoutUnits, decides whether associated locations that have no
        /// units are enabled and shown.
        /// </summary>
        private bool isRacksWithoutUnitsEnabled;

        private FlatStyle flatStyle;

        /// <summary>
        /// Template appearance whose five colour and border values are copied onto each button's
        /// own FlatAppearance.
        /// </summary>
        private FlatButtonAppearance flatButtonAppearance;

        private Color labelBackColor;

        private bool showRowLabels;

        private bool showColumnLabels;

        /// <summary>
        /// Last configuration given to ApplyUnitConfiguration; null means RefreshContent rebuilds a
        /// plain grid without location data.
        /// </summary>
        private UnitConfiguration unitConfiguration;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Defaults give a 3 by 3 grid of 23 by 23 buttons with column labels and no row labels,
        /// and racks without units hidden and disabled.
        /// </summary>
        public HathiTrayAndRackSelectorEx()
        {
            this.InitializeComponent();
            Agilent.LabDeviceToolkit.UIControls2.Utilities.SetAutoScaleMode(this, AutoScaleMode.Inherit);
            this.selectedItemIndex = 0;
            this.numberOfRows = 3;
            this.numberOfColumns = 3;
            this.columnLabelHeight = 23;
            // With the designer size of 115 pixels wide, this gives a 113 pixel label strip.
            this.columnLabelWidth = this.ClientSize.Width - 2;
            this.ButtonSize = new Size(23, 23);
            this.flatStyle = FlatStyle.Flat;
            // A throwaway button is created only to obtain a FlatButtonAppearance instance to
            // serve as the template.
            this.flatButtonAppearance = (new HathiTrayAndRackSelectionButton()).FlatAppearance;
            this.flatButtonAppearance.CheckedBackColor = Color.Teal;
            this.labelBackColor = Color.FromKnownColor(KnownColor.ButtonFace);
            this.showRowLabels = false;
            this.showColumnLabels = true;
            this.hideRacksWithoutUnits = true;
            this.isRacksWithoutUnitsEnabled = false;
            this.CreateItems();
            this.controlGrid.Location = new Point(0, 0);
            this.controlGrid.Size = this.ClientSize;
            // Keeps the grid filling the client area and the label strip width in step with it,
            // then repaints the background.
            this.Resize += (sender, e) =>
            {
                this.controlGrid.Size = this.ClientSize;
                this.columnLabelWidth = this.ClientSize.Width - 2;
                // In the designer the height is nudged up and back down, which leaves it unchanged
                // but makes the grid go through a size change twice.
                if (this.DesignMode)
                {
                    this.controlGrid.Height++;
                    this.controlGrid.Height--;
                }
                this.DrawBackground();
            };
            // Every grid paint repaints the background and label strip, so both stay drawn after
            // invalidation.
            this.controlGrid.Paint += (sender, e) =>
            {
                this.DrawBackground();
            };
        }

        #endregion Constructors

        #region Events (1)

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Changing a count rebuilds the grid, which clears the selection; when a configuration is
        /// applied, RefreshContent reapplies it and the count is replaced by the configuration's
        /// value, e.g. setting 5 rows with a highest tray number of 3 ends with 3 rows.
        /// </summary>
        public int NumberOfRows
        {
            get { return this.numberOfRows; }
            set
            {
                if (this.numberOfRows == value) return;
                this.numberOfRows = value;
                this.RefreshContent();
                this.RaisePropertyChanged("NumberOfRows");
            }
        }

        public int NumberOfColumns
        {
            get { return this.numberOfColumns; }
            set
            {
                if (this.numberOfColumns == value) return;
                this.numberOfColumns = value;
                this.RefreshContent();
                this.RaisePropertyChanged("NumberOfColumns");
            }
        }

        /// <summary>
        /// The setter returns early on an equal value, so PropertyChanged is raised only on a real
        /// change.
        /// </summary>
        public int NumberOfAssociatedColumns
        {
            get { return this.numberOfAssociatedColumns; }
            private set
            {
                if (this.numberOfAssociatedColumns == value) return;
                this.numberOfAssociatedColumns = value;
                this.RaisePropertyChanged("NumberOfAssociatedColumns");
            }
        }

        public int NumberOfAssociatedRows
        {
            get { return this.numberOfAssociatedRows; }
            private set
            {
                if (this.numberOfAssociatedRows == value) return;
                this.numberOfAssociatedRows = value;
                this.RaisePropertyChanged("NumberOfAssociatedRows");
            }
        }

        /// <summary>
        /// Returns the first checked button in grid order, or null when nothing is checked.
        /// </summary>
        public HathiTrayAndRackSelectionButton SelectedItem
        {
            get
            {
                var temp = this.GetSelectedItems();
                return temp.Count == 0 ? null : temp[0];
            }
        }

        public List<HathiTrayAndRackSelectionButton> SelectedItems
        {
            get
            {
                return this.GetSelectedItems();
            }
        }

        /// <summary>
        /// Reads the index of the first checked button, or -1; writing goes through
        /// SetSelectedItemIndex, which replaces any multi-selection with at most one button.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return this.GetSelectedItemIndex(); }
            set
            {
                this.SetSelectedItemIndex(value);
            }
        }

        /// <summary>
        /// Writing replaces the whole selection and raises notifications when the resulting list
        /// differs from the current one; null clears it.
        /// </summary>
        public List<int> SelectedItemIndices
        {
            get { return this.GetSelectedItemIndices(); }
            set
            {
                this.SetSelectedItemIndices(value, true);
            }
        }

        public bool ShowColumnLabels
        {
            get { return this.showColumnLabels; }
            set
            {
                if (this.showColumnLabels == value) return;
                this.showColumnLabels = value;
                this.RefreshContent();
            }
        }

        public bool ShowRowLabels
        {
            get { return this.showRowLabels; }
            set
            {
                if (this.showRowLabels == value) return;
                this.showRowLabels = value;
                this.RefreshContent();
            }
        }

        /// <summary>
        /// Besides resizing every button, the new height feeds the height calculation in
        /// HandleUnassociatedItems, which is rerun here.
        /// </summary>
        public Size ButtonSize
        {
            get { return this.buttonSize; }
            set
            {
                if ((this.buttonSize != value)
                    && ((this.buttonSize.Width != value.Width)
                        || (this.buttonSize.Height != value.Height)))
                {
                    this.buttonSize = value;

                    // The grid column width and row height follow the button size, replacing the
                    // 44 set in InitializeComponent.
                    this.controlGrid.ColumnWidth = this.buttonSize.Width;
                    this.controlGrid.RowHeight = this.buttonSize.Height;
                    this.HandleUnassociatedItems();

                    foreach (var button in this.Items)
                    {
                        button.Size = this.buttonSize;
                    }
                    this.RaisePropertyChanged("ButtonSize");
                }
            }
        }

        /// <summary>
        /// True when at least one checked button has an associated location.
        /// </summary>
        public bool IsAssociatedItemSelected
        {
            get
            {
                foreach (var temp in this.GetSelectedItems())
                {
                    if (temp.LocationData.IsAssociated)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsRowInverted
        {
            get { return this.isRowInverted; }
            set
            {
                if (this.isRowInverted == value) return;
                this.isRowInverted = value;
                this.RefreshContent();
                this.RaisePropertyChanged("IsRowInverted");
            }
        }

        public bool IsColumnInverted
        {
            get { return this.isColumnInverted; }
            set
            {
                if (this.isColumnInverted == value) return;
                this.isColumnInverted = value;
                this.RefreshContent();
                this.RaisePropertyChanged("IsColumnInverted");
            }
        }

        /// <summary>
        /// IsMultiSelect decides whether a click toggles one button in a multi-selection or
        /// replaces the single selection.
        /// </summary>
        public bool IsMultiSelect { get; set; }

        public bool IsMultiSelectionAllowed { get; set; }

        /// <summary>
        /// Built fresh on each read by scanning every grid control, so each access walks the whole
        /// grid; labels are filtered out by the type check.
        /// </summary>
        public List<HathiTrayAndRackSelectionButton> Items
        {
            get
            {
                var buttons = new List<HathiTrayAndRackSelectionButton>();
                foreach (var control in this.controlGrid.GetAllControls())
                {
                    var button = control as HathiTrayAndRackSelectionButton;
                    if (button != null)
                    {
                        buttons.Add(button);
                    }
                }
                return buttons;
            }
        }

        /// <summary>
        /// Reads grid column 0 from row 1 on when column labels are shown, since row 0 then holds
        /// them.
        /// </summary>
        public List<Label> RowLabels
        {
            get
            {
                var labels = new List<Label>();
                var startColumnIndex = this.showColumnLabels? 1 : 0;
                for (var i = startColumnIndex; i < this.controlGrid.RowCount; ++i)
                {
                    var label = this.controlGrid.GetControl(0, i) as Label;
                    if (label != null)
                    {
                        labels.Add(label);
                    }
                }
                return labels;
            }
        }

        public List<Label> ColumnLabels
        {
            get
            {
                var labels = new List<Label>();
                // Column labels are placed in grid row 0 starting at column 0, since no row labels
                // are created there.
                var startRowIndex = 0;
                for (var i = startRowIndex; i < this.controlGrid.ColumnCount; ++i)
                {
                    var label = this.controlGrid.GetControl(i, 0) as Label;
                    if (label != null)
                    {
                        labels.Add(label);
                    }
                }
                return labels;
            }
        }

        /// <summary>
        /// Applies the style to the existing buttons; ApplyUnitConfiguration also applies it when
        /// it fills them.
        /// </summary>
        public FlatStyle FlatStyle
        {
            get { return this.flatStyle; }
            set
            {
                if (this.flatStyle == value) return;
                this.flatStyle = value;
                foreach (var item in this.Items)
                {
                    item.FlatStyle = this.flatStyle;
                }
            }
        }

        /// <summary>
        /// The comparison is by reference; a matching instance is ignored, and otherwise the values
        /// are copied into each button's FlatAppearance instead of replacing it.
        /// </summary>
        public FlatButtonAppearance FlatAppearance
        {
            get { return this.flatButtonAppearance; }
            set
            {
                if (this.flatButtonAppearance == value) return;
                this.flatButtonAppearance = value;
                foreach (var item in this.Items)
                {
                    ApplyFlatButtonAppearance(item.FlatAppearance, this.flatButtonAppearance);
                }
            }
        }

        /// <summary>
        /// Both settings rerun SetButtonVisibleAndEnabledState, which recomputes visibility,
        /// enabling and heights for every button.
        /// </summary>
        public bool IsRacksWithoutUnitsEnabled
        {
            get { return this.isRacksWithoutUnitsEnabled; }
            set
            {
                if (this.isRacksWithoutUnitsEnabled == value) return;
                this.isRacksWithoutUnitsEnabled = value;
                this.SetButtonVisibleAndEnabledState();
            }
        }

        /// <summary>
        /// Hides or shows buttons by association and recomputes their heights through
        /// HandleUnassociatedItems.
        /// </summary>
        public bool HideUnassociatedItems
        {
            get { return this.hideUnassociatedItems; }
            set
            {
                if (this.hideUnassociatedItems == value) return;
                this.hideUnassociatedItems = value;
                this.HandleUnassociatedItems();
            }
        }

        public bool HideRacksWithoutUnits
        {
            get { return this.hideRacksWithoutUnits; }
            set
            {
                if (this.hideRacksWithoutUnits == value) return;
                this.hideRacksWithoutUnits = value;
                this.SetButtonVisibleAndEnabledState();
            }
        }

        /// <summary>
        /// Passes straight through to the grid; DrawBackground fills the grid with this colour on
        /// every paint.
        /// </summary>
        public Color GridBackColor
        {
            get { return this.controlGrid.BackColor;}
            set { this.controlGrid.BackColor = value; }
        }

        /// <summary>
        /// Recolours the labels that exist; DrawBackground also reads this field when painting the
        /// strip and resetting label colours.
        /// </summary>
        public Color LabelBackColor
        {
            get { return this.labelBackColor; }
            set
            {
                if (this.labelBackColor == value) return;
                this.labelBackColor = value;
                foreach (Label label in this.RowLabels)
                {
                    label.BackColor = value;
                }
                foreach (Label label in this.ColumnLabels)
                {
                    label.BackColor = value;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Selects the first associated rackAndTray based on the position in the drawers
        /// (the rackAndTray in the first drawer is located at the top).
        /// </summary>
        /// <returns>returns true if an associated rackAndTray has been found and selected, else false</returns>
        public bool SelectFirstAssociatedItem(bool doIgnoreItemsWithoutUnits)
        {
            // Groups buttons as drawer, then rack, then button, skipping buttons without location
            // data.
            var sorter = this.SortItemsByDrawerPosition(this.Items);
            var nextRackAndTray = Int32.MaxValue;
            // Drawers are visited in dictionary order; within a drawer the smallest qualifying
            // rack number wins, e.g. associated racks 3 and 1 give rack 1, and the method stops at
            // the first drawer that has one.
            foreach (var drawer in sorter.Keys)
            {
                foreach (var rackAndTray in sorter[drawer].Keys)
                {
                    if (sorter[drawer][rackAndTray].LocationData.IsAssociated)
                    {
                        // When requested, associated racks with no units are passed over.
                        if (doIgnoreItemsWithoutUnits && (sorter[drawer][rackAndTray].LocationData.Units.Count == 0))
                        {
                            continue;
                        }
                        nextRackAndTray = Math.Min(nextRackAndTray, rackAndTray);
                    }
                }

                if (!nextRackAndTray.Equals(Int32.MaxValue))
                {
                    var button = sorter[drawer][nextRackAndTray];
                    this.SelectedItemIndex = button.Index;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a two-level lookup from drawer number to rack number to button; when two buttons
        /// report the same drawer and rack, the later one in grid order replaces the earlier.
        /// </summary>
        private Dictionary<int, Dictionary<int, HathiTrayAndRackSelectionButton>> SortItemsByDrawerPosition(List<HathiTrayAndRackSelectionButton> items)
        {
            var sorter = new Dictionary<int, Dictionary<int, HathiTrayAndRackSelectionButton>>();
            foreach (var button in this.Items)
            {
                var location = button.LocationData;
                if (location == null)
                {
                    continue;
                }
                if (!sorter.ContainsKey(location.Drawer))
                {
                    sorter.Add(location.Drawer, new Dictionary<int, HathiTrayAndRackSelectionButton>());
                }
                if (!sorter[location.Drawer].ContainsKey(location.Rack))
                {
                    sorter[location.Drawer].Add(location.Rack, button);
                }
                else
                {
                    sorter[location.Drawer][location.Rack] = button;
                }
            }
            return sorter;
        }

        /// <summary>
        /// Sets visibility by association, then gives every button in a column the same height so
        /// the column's total stays at rows times button height.
        /// </summary>
        private void HandleUnassociatedItems()
        {
            // Outside the designer, only buttons with associated location data stay visible; in
            // the designer every button is shown.
            if (this.hideUnassociatedItems && !this.DesignMode)
            {
                foreach(var item in this.Items)
                {
                    item.Visible = ((item.LocationData != null) && (item.LocationData.IsAssociated));
                }
            }
            else
            {
                foreach (var item in this.Items)
                {
                    item.Visible = true;
                }
            }

            // Recalculating the array height because this.ClientSize may not have the correct size yet.
            int activeItemsInEachColumn;
            // Total height available to one column: button height times row count, e.g. 23 × 3 =
            // 69.
            var totalColumnWidth = this.buttonSize.Height * this.numberOfRows;
            for (var column = 0; column < this.numberOfColumns; ++column)
            {
                // Do not shrink the radio buttons
                activeItemsInEachColumn = Math.Max(2, this.GetNumberOfAssociatedRows(column)); 
                // The count is at least 2, so the height is at most half the total; with 69, a gap
                // height of 3 and one associated row this gives 69/2 = 34 (truncated) minus 3 =
                // 31, and with three associated rows 23 - 3 = 20.
                var itemHeight = ((activeItemsInEachColumn == 0) ? 0 : (int)(((decimal)totalColumnWidth) / activeItemsInEachColumn)) - this.controlGrid.Gap.Height;
                for (var row = this.showColumnLabels ? 1 : 0; row < this.controlGrid.RowCount; ++row)
                {
                    var control = this.controlGrid.GetControl(column, row);
                    if (control != null)
                    {
                        // The control in the first row scanned in each column also gets an
                        // invisible height of the item height plus the gap.
                        if (row == (this.showColumnLabels ? 1 : 0))
                        {
                            this.controlGrid.SetInvisibleHeight(control, itemHeight + this.controlGrid.Gap.Height);
                        }
                        control.Height = itemHeight;
                    }
                }
            }
            // Layout is rerun once after all heights are set, rather than once per control.
            this.controlGrid.DoArrangeControls();
        }

        /// <summary>
        /// Copies border and background colours from the template; FlatButtonAppearance cannot be
        /// assigned to a button, so values are copied field by field.
        /// </summary>
        private void ApplyFlatButtonAppearance(FlatButtonAppearance target, FlatButtonAppearance source)
        {
            target.BorderColor = source.BorderColor;
            target.BorderSize = source.BorderSize;
            target.CheckedBackColor = source.CheckedBackColor;
            target.MouseDownBackColor = source.MouseDownBackColor;
            target.MouseOverBackColor = source.MouseOverBackColor;
        }

        /// <summary>
        /// Counts rows in the given column whose button has associated location data, looking
        /// buttons up by their Row and Column properties; rows with no button count as
        /// unassociated.
        /// </summary>
        private int GetNumberOfAssociatedRows(int column)
        {
            var rows = 0;
            HathiTrayAndRackSelectionButton selectionButton;
            for(var i = 0; i < this.numberOfRows; ++i)
            {
                selectionButton = this.GetItem(column, i);
                if ((selectionButton != null) && (selectionButton.LocationData != null) && (selectionButton.LocationData.IsAssociated))
                {
                    ++rows;
                }
            }
            return rows;
        }

        /// <summary>
        /// Rules: no location or an unassociated one is disabled and shown only when
        /// hideUnassociatedItems is false; an associated one with units is shown and enabled; an
        /// associated one with no units is shown unless hideRacksWithoutUnits, and enabled only if
        /// isRacksWithoutUnitsEnabled.
        /// </summary>
        private void SetButtonVisibleAndEnabledState(HathiTrayAndRackSelectionButton button)
        {
            if (button == null)
            {
                return;
            }
            if (button.LocationData != null)
            {
                if (!button.LocationData.IsAssociated)
                { // rackAndTray is not associated
                    button.Visible = !this.hideUnassociatedItems;
                    button.Enabled = false;
                }
                else
                { // rackAndTray is associated
                    button.Visible = (button.LocationData.Units.Count > 0) || !this.hideRacksWithoutUnits;
                    button.Enabled = (button.LocationData.Units.Count > 0) || this.isRacksWithoutUnitsEnabled;
                }
            }
            else
            {
                button.Visible = !this.hideUnassociatedItems;
                button.Enabled = false;
            }
        }

        /// <summary>
        /// Same height scheme as HandleUnassociatedItems but without subtracting the grid gap, and
        /// only buttons are resized; in the designer all buttons are shown and the enabled state is
        /// left as is.
        /// </summary>
        private void SetButtonVisibleAndEnabledState()
        {
            if (this.DesignMode)
            {
                foreach (var button in this.Items)
                {
                    button.Visible = true;
                }
            }
            else
            {
                foreach (var button in this.Items)
                {
                    this.SetButtonVisibleAndEnabledState(button);
                }
            }

            var totalColumnWidth = this.numberOfRows * this.buttonSize.Height;

            // Recalculating the array height because this.ClientSize may not have the correct size yet.
            HathiTrayAndRackSelectionButton item;
            int numberOfActiveItemsInEachColumn;
            for (var column = 0; column < this.numberOfColumns; ++column)
            {
                // Do not shrink the radio buttons
                numberOfActiveItemsInEachColumn = Math.Max(2, this.GetNumberOfAssociatedRows(column));
                // With 3 rows of 23 pixels and one associated row, the count is raised to 2 and
                // each button in that column gets 69/2 = 34 pixels.
                int itemHeight = ((numberOfActiveItemsInEachColumn == 0) ? 0 : (int)((decimal)totalColumnWidth / numberOfActiveItemsInEachColumn));
                for (var row = 0; row < this.numberOfRows; ++row)
                {
                    item = this.GetItem(column, row);
                    if (item != null)
                    {
                        item.Height = itemHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Searches by the button's own Row and Column properties, not by grid cell; returns null
        /// when no button matches. Each call rebuilds Items.
        /// </summary>
        public HathiTrayAndRackSelectionButton GetItem(int column, int row)
        {
            return this.Items.Find(temp => (temp.Column == column) && (temp.Row == row));
        }

        /// <summary>
        /// Rebuilds the grid for a configuration: selection and grid are cleared first, and null
        /// leaves an empty grid with the configuration cleared.
        /// </summary>
        public void ApplyUnitConfiguration(UnitConfiguration unitConfiguration)
        {
            this.ClearSelection();
            this.controlGrid.Clear();
            this.unitConfiguration = unitConfiguration;
            if (unitConfiguration == null)
            {
                return;
            }
            // assign all items that are found in the configuration.
            this.numberOfRows = unitConfiguration.HighestTrayNumber;
            // Backing fields are written directly; the public setters would call RefreshContent
            // and re-enter this method.
            this.numberOfAssociatedRows = numberOfRows;
            this.numberOfColumns = unitConfiguration.HighestRackNumber;
            this.numberOfAssociatedColumns = this.numberOfColumns;
            this.CreateItems();

            UnitLocation location;
            HathiTrayAndRackSelectionButton button;
            foreach (var  drawer in unitConfiguration.ConfigurationData.Keys)
            {
                foreach (var rack in unitConfiguration.ConfigurationData[drawer].Keys)
                {
                    location = unitConfiguration.ConfigurationData[drawer][rack];
                    // Drawer numbers map to columns and rack numbers to rows, both 1-based: drawer
                    // 1, rack 2 gives column 0, row 1. Locations without a matching button are
                    // skipped.
                    button = this.GetItem(drawer - 1, rack - 1);
                    if (button != null)
                    {
                        button.Text = location.ToString();
                        if (!location.IsAssociated)
                        {
                            button.Enabled = false;
                        }
                        else
                        {
                            button.Enabled = (location.Units.Count > 0) ||  isRacksWithoutUnitsEnabled;
                        }
                        button.Enabled = button.Enabled && (location.IsAssociated || isRacksWithoutUnitsEnabled);
                        button.FlatStyle = this.flatStyle;
                        ApplyFlatButtonAppearance(button.FlatAppearance, this.flatButtonAppearance);
                        button.LocationData = location;
                        if (this.hideUnassociatedItems)
                        {
                            button.Visible = button.Enabled;
                        }
                    }
                }
            }

            // Visibility and heights are recomputed after all location data is attached, since
            // they depend on it.
            if (this.hideUnassociatedItems)
            {
                this.HandleUnassociatedItems();
            }

            // In non-designer use this recomputes visibility and enabling for every button, so its
            // rules decide the final state over the values set in the loop above.
            this.SetButtonVisibleAndEnabledState();
            this.controlGrid.DoArrangeControls();
        }
        
        /// <summary>
        /// Groups buttons of associated bed locations by a key joining NameKey and Serial with a
        /// colon; unassociated locations are skipped, and drawer and rack map to column and row as
        /// in ApplyUnitConfiguration.
        /// </summary>
        public void ApplyBedConfiguration(BedConfiguration bedConfiguration)
        {
            var sorter = new Dictionary<string, List<HathiTrayAndRackSelectionButton>>();

            BedLocation bedLocation;
            foreach (var drawer in bedConfiguration.ConfigurationData.Keys)
            {
                foreach (var rack in bedConfiguration.ConfigurationData[drawer].Keys)
                {
                    bedLocation = bedConfiguration.ConfigurationData[drawer][rack];
                    if (!bedLocation.IsAssociated)
                    {
                        continue;
                    }
                    var key = string.Format("{0}:{1}", bedLocation.NameKey, bedLocation.Serial);
                    if (!sorter.ContainsKey(key))
                    {
                        sorter.Add(key, new List<HathiTrayAndRackSelectionButton>());
                    }
                    sorter[key].Add(this.GetItem(drawer - 1, rack - 1));
                }
            }
        }

        /// <summary>
        /// Matches on the location's own drawer and rack numbers rather than grid position, and
        /// returns null when no button carries such a location.
        /// </summary>
        public UnitLocation FindLocationData(int drawer, int rack)
        {
            var rackAndTray = this.Items.Find(temp => temp.LocationData != null && temp.LocationData.Drawer == drawer && temp.LocationData.Rack == rack);
            return rackAndTray == null ? null : rackAndTray.LocationData;
        }

        /// <summary>
        /// An empty size makes the label size itself to its text, bounded below by the 20 by 20
        /// minimum.
        /// </summary>
        private Label CreateLabel(string text, Size size)
        {
            var label = new Label();
            label.AutoSize = false;
            if (size.IsEmpty)
            {
                label.AutoSize = true;
            }
            label.Size = size;
            label.MinimumSize = new Size(20,20);
            label.BackColor = this.labelBackColor;
            label.Text = text;
            // Wider labels get left and right margins, taller ones top and bottom margins, and
            // square or empty sizes get margins on all sides.
            if (size.Height < size.Width)
            {
                label.Margin = new Padding(3, 0, 3, 0);
            }
            else if (size.Height > size.Width)
            {
                label.Margin = new Padding(0, 3, 0, 3);
            }
            else
            {
                label.Margin = new Padding(3);
            }
            label.TextAlign = ContentAlignment.MiddleCenter;
            return label;
            
        }

        /// <summary>
        /// Without a configuration the grid is rebuilt blank; otherwise the stored configuration is
        /// reapplied so location data survives the rebuild.
        /// </summary>
        private void RefreshContent()
        {
            if (this.unitConfiguration == null)
            {
                this.CreateItems();
                return;
            }
            this.ApplyUnitConfiguration(this.unitConfiguration);
        }

        /// <summary>
        /// Rebuilds the grid: labels "1" to n go in grid row 0 and buttons in grid rows 1 to
        /// numberOfRows, whether or not labels are shown. Existing selection and controls are
        /// discarded.
        /// </summary>
        private void CreateItems()
        {
            this.ClearSelection();
            this.controlGrid.Clear();
            // Redraw stays suppressed while controls are added and is turned back on after the
            // first background paint.
            this.controlGrid.SuppressRedraw = true;
            HathiTrayAndRackSelectionButton button;
            if (this.showColumnLabels)
            {
                Label label;

                int height = 0;
                for (int column = 0; column < this.numberOfColumns; column++)
                {
                    label = this.CreateLabel(string.Format("{0}", column + 1), Size.Empty);
                    // Inverted columns place label k at ColumnMaxIndex minus k, so the numbering
                    // runs right to left.
                    if (this.isColumnInverted)
                    {
                        this.controlGrid.AddControl((this.controlGrid.ColumnMaxIndex - column), 0, label);
                    }
                    else
                    {
                        this.controlGrid.AddControl(column, 0, label);
                    }
                    height = Math.Max(height, label.Height - 1);
                }
                this.columnLabelHeight = height;
            }
            else
            {
                this.columnLabelHeight = 0;
            }
            
            // Create the buttons
            int index = -1;
            for (var row = 0; row < this.numberOfRows; row++)
            {
                for (var column = 0; column < this.numberOfColumns; column++)
                {
                    // create a button
                    button = new HathiTrayAndRackSelectionButton
                    {
                        Visible = false,
                        AutoCheck = false,
                        AutoSize = false,
                        Size = this.buttonSize,
                        TextAlign = ContentAlignment.MiddleCenter
                    };
                    // Indices run row by row regardless of inversion: in a 3 by 3 grid, row 1,
                    // column 2 gets index 1 × 3 + 2 = 5.
                    index++;
                    button.Index = index;
                    // With 3 rows, inversion gives the first created row Row 2 and the last Row 0.
                    if (this.isRowInverted)
                    {
                        button.Row = this.numberOfRows - 1 - row;
                    }
                    else
                    {
                        button.Row = row;
                    }
                    button.Column = column;
                    // AutoCheck is off, so Checked changes only through the selection methods this
                    // handler calls.
                    button.Click += (sender, e) =>
                    {
                        var clickedButton = sender as HathiTrayAndRackSelectionButton;
                        if (clickedButton != null)
                        {
                            // In multi-select mode a click toggles only the clicked button and
                            // leaves the others as they are.
                            if (this.IsMultiSelect)
                            {
                                if (!clickedButton.Checked)
                                {
                                    this.AddSelectedItemIndex(clickedButton.Index);
                                }
                                else
                                {
                                    this.RemoveSelectedItemIndex(clickedButton.Index, true);
                                }
                            }
                            else
                            {
                                // In single-select mode clicking the checked button clears the
                                // selection through index -1; any other button replaces it.
                                if (!clickedButton.Checked)
                                {
                                    this.SetSelectedItemIndex(clickedButton.Index);
                                }
                                else
                                {
                                    this.SetSelectedItemIndex(-1);
                                }
                            }
                        }
                    };
                    // Grid row is offset by one for the label row, using the uninverted row.
                    this.controlGrid.AddControl(column, row + 1, button);
                }
            }
            this.DrawBackground();
            this.controlGrid.SuppressRedraw = false;
            this.DrawBackground();
        }

        /// <summary>
        /// Paints directly with the grid's own graphics: the grid back colour everywhere, then with
        /// column labels a strip in the label colour across the top.
        /// </summary>
        private void DrawBackground()
        {
            // CreateGraphics needs a window handle, so painting before the handle exists or after
            // disposal is skipped.
            if (!this.controlGrid.IsHandleCreated || this.controlGrid.IsDisposed)
            {
                return;
            }
            using (var graphics = this.controlGrid.CreateGraphics())
            {
                if (this.showColumnLabels)
                {
                    System.Drawing.Brush brush = new SolidBrush(this.controlGrid.BackColor);
                    Pen pen = new Pen(brush);
                    Rectangle rect = this.controlGrid.ClientRectangle;
                    graphics.DrawRectangle(pen, rect);
                    graphics.FillRectangle(brush, rect);
                    pen.Dispose();
                    brush.Dispose();

                    brush = new SolidBrush(this.labelBackColor);
                    pen = new Pen(brush);
                    // Strip starts at the grid padding and is shortened by the scroll offsets,
                    // e.g. a 113 pixel width scrolled 10 pixels right becomes 103.
                    rect = new Rectangle(this.controlGrid.Padding.Left, this.controlGrid.Padding.Top, this.columnLabelWidth - this.controlGrid.HorizontalScroll.Value, this.columnLabelHeight - this.controlGrid.VerticalScroll.Value);
                    graphics.DrawRectangle(pen, rect);
                    graphics.FillRectangle(brush, rect);
                    pen.Dispose();
                    brush.Dispose();

                    foreach (var control in this.controlGrid.GetControlsByRow(0).ToArray())
                    {
                        if ((control != null) && control.IsHandleCreated && !control.IsDisposed)
                        {
                            // Label colour changes are posted to each label's message queue rather
                            // than applied while this drawing is under way; a label's parent other
                            // than the grid is recoloured too.
                            control.BeginInvoke((MethodInvoker)(() =>
                            {
                                control.BackColor = this.labelBackColor;
                                if ((control.Parent != null) && (control.Parent != this.controlGrid))
                                {
                                    control.Parent.BackColor = this.labelBackColor;
                                }
                            }));
                        }
                    }
                }
                else
                {
                    System.Drawing.Brush brush = new SolidBrush(this.controlGrid.BackColor);
                    Pen pen = new Pen(brush);
                    graphics.DrawRectangle(pen, this.controlGrid.ClientRectangle);
                    graphics.FillRectangle(brush, this.controlGrid.ClientRectangle);
                    pen.Dispose();
                    brush.Dispose();
                }
            }
            
            
        }
        /// <summary>
        /// Unchecks every button and resets row and column label fonts to regular.
        /// </summary>
        private void ClearSelection()
        {
            foreach (var button in this.Items)
            {
                button.Checked = false;
            }
            foreach (var label in this.RowLabels)
            {
                label.Font = new Font(label.Font, FontStyle.Regular);
            }
            foreach (var label in this.ColumnLabels)
            {
                label.Font = new Font(label.Font, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Selects one button by index, replacing any other selection; an index outside 0 to rows ×
        /// columns - 1 leaves nothing selected, e.g. 9 or -1 in a 3 by 3 grid.
        /// </summary>
        private void SetSelectedItemIndex(int value)
        {
            // Change is judged against the stored index, not the checked buttons, so repeating the
            // same index raises no notifications.
            bool isSelectionStateChanged = this.selectedItemIndex != value;
            this.selectedItemIndex = value;
            this.ClearSelection();
            if ((value < 0) || (value > (this.numberOfColumns * this.numberOfRows) - 1))
            {
                if (isSelectionStateChanged)
                {
                    this.RaisePropertyChanged("SelectedItemIndices");
                    this.RaisePropertyChanged("SelectedItems");
                    this.RaisePropertyChanged("SelectedItem");
                }
                return;
            }
            foreach (var button in this.Items)
            {
                if (button.Index != this.selectedItemIndex)
                {
                    continue;
                }
                button.Checked = true;
                if (button.Row > -1)
                {
                    // Labels are found by text, so the label reading Row + 1 or Column + 1 is made
                    // bold; with no row labels created, only the column label is found.
                    var label = this.RowLabels.Find(temp => (temp.Text == (button.Row + 1).ToString()));
                    if (label != null)
                    {
                        label.Font = new Font(label.Font, FontStyle.Bold);
                    }
                }
                if (button.Column > -1)
                {
                    var label = this.ColumnLabels.Find(temp => (temp.Text == (button.Column + 1).ToString()));
                    if (label != null)
                    {
                        label.Font = new Font(label.Font, FontStyle.Bold);
                    }
                }
                break;
            }
            // All three selection properties are notified together because each is derived from
            // the same checked buttons.
            if (isSelectionStateChanged)
            {
                this.RaisePropertyChanged("SelectedItemIndices");
                this.RaisePropertyChanged("SelectedItems");
                this.RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Adds one button to the selection without clearing others; indices already selected or
        /// out of range are ignored.
        /// </summary>
        private void AddSelectedItemIndex(int value)
        {
            if (this.GetSelectedItemIndices().Contains(value))
            {
                return;
            }
            if ((value < 0) || (value > (this.numberOfColumns * this.numberOfRows) - 1))
            {
                return;
            }
            foreach (var button in this.Items)
            {
                if (button.Index != value)
                {
                    continue;
                }
                button.Checked = true;
                if (button.Row > -1)
                {
                    var label = this.RowLabels.Find(temp => (temp.Text == (button.Row + 1).ToString()));
                    if (label != null)
                    {
                        label.Font = new Font(label.Font, FontStyle.Bold);
                    }
                }
                if (button.Column > -1)
                {
                    var label = this.ColumnLabels.Find(temp => (temp.Text == (button.Column + 1).ToString()));
                    if (label != null)
                    {
                        label.Font = new Font(label.Font, FontStyle.Bold);
                    }
                }
                break;
            }
            // Notifications are raised on every addition that passes the checks above.
            this.RaisePropertyChanged("SelectedItemIndices");
            this.RaisePropertyChanged("SelectedItems");
            this.RaisePropertyChanged("SelectedItem");
        }

        /// <summary>
        /// Removes the index from the current list and rebuilds the whole selection from what
        /// remains.
        /// </summary>
        private void RemoveSelectedItemIndex(int value, bool doNotify)
        {
            var values = this.GetSelectedItemIndices();
            if (!values.Contains(value))
            {
                return;
            }
            values.Remove(value);
            this.SetSelectedItemIndices(values, doNotify);
        }

        /// <summary>
        /// Clears every button, then checks those whose Index is in the list; indices with no
        /// matching button are ignored.
        /// </summary>
        private void SetSelectedItemIndices(List<int> values, bool doNotify)
        {
            if (values == null)
            {
                values = new List<int>();
            }
            // The comparison is order-sensitive: the current list is in grid order, so passing [4,
            // 1] while 1 and 4 are checked counts as a change and notifies.
            var isSelectionStateChanged = doNotify && !this.IsEqual(this.GetSelectedItemIndices(), values);

            this.ClearSelection();
            foreach (var button in this.Items)
            {
                if (!values.Contains(button.Index))
                {
                    continue;
                }
                button.Checked = true;
                if (button.Row > -1)
                {
                    var label = this.RowLabels.Find(temp => (temp.Text == (button.Row + 1).ToString()));
                    if (label != null)
                    {
                        label.Font = new Font(label.Font, FontStyle.Bold);
                    }
                }
                if (button.Column > -1)
                {
                    var label = this.ColumnLabels.Find(temp => (temp.Text == (button.Column + 1).ToString()));
                    if (label != null)
                    {
                        label.Font = new Font(label.Font, FontStyle.Bold);
                    }
                }
            }
            
            if(isSelectionStateChanged)
            {
                this.RaisePropertyChanged("SelectedItemIndices");
                this.RaisePropertyChanged("SelectedItems");
                this.RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Equal only when both lists hold the same elements in the same order.
        /// </summary>
        private bool IsEqual<T>(List<T> list1, List<T> list2)
        {
            return list1.SequenceEqual(list2);
        }

        /// <summary>
        /// First checked button in grid order, or null.
        /// </summary>
        private HathiTrayAndRackSelectionButton GetSelectedItem()
        {
            foreach(var button in this.Items)
            {
                if (button.Checked)
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// All checked buttons in the order Items returns them.
        /// </summary>
        private List<HathiTrayAndRackSelectionButton> GetSelectedItems()
        {
            var selectedButtons = new List<HathiTrayAndRackSelectionButton>();
            foreach (var button in this.Items)
            {
                if (button.Checked)
                {
                    selectedButtons.Add(button);
                }
            }
            return selectedButtons;
        }

        private int GetSelectedItemIndex()
        {
            var button = this.GetSelectedItem();
            return button == null ? - 1 : button.Index;
        }
        
        /// <summary>
        /// Index values of the checked buttons in grid order; an empty list when none are checked.
        /// </summary>
        private List<int> GetSelectedItemIndices()
        {
            var values = new List<int>();
            foreach (var button in this.GetSelectedItems())
            {
                if (button.Checked)
                {
                    values.Add(button.Index);
                }
            }
            return values;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list.
            var temp = this.PropertyChanged;
            if (temp != null)
            {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Disposes the components container when disposing; the grid and buttons are child
        /// controls and go with the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the docked grid: a 3 by 3 pixel gap, which the height calculations subtract,
        /// rows auto-sized, and a column width of 44 that the ButtonSize setter in the constructor
        /// then replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlGrid = new ControlGrid();
            this.SuspendLayout();
            // 
            // controlGrid
            // 
            this.controlGrid.AlignColumnWidths = false;
            this.controlGrid.AlignRowHeights = true;
            this.controlGrid.AutoScroll = true;
            this.controlGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.controlGrid.BackColor = System.Drawing.Color.Transparent;
            this.controlGrid.ColumnAutoSize = false;
            this.controlGrid.ColumnWidth = 44;
            this.controlGrid.CondensedView = true;
            this.controlGrid.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.controlGrid.Dock = DockStyle.Fill;
            this.controlGrid.Gap = new System.Drawing.Size(3, 3);
            this.controlGrid.Location = new System.Drawing.Point(0, 0);
            this.controlGrid.Name = "controlGrid";
            this.controlGrid.RowAutoSize = true;
            this.controlGrid.RowHeight = 0;
            this.controlGrid.Size = new System.Drawing.Size(115, 90);
            this.controlGrid.SuppressRedraw = false;
            this.controlGrid.TabIndex = 4;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.controlGrid);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "HathiTrayAndRackSelectorEx";
            this.Size = new System.Drawing.Size(115, 90);
            this.ResumeLayout(false);
        }
        #endregion Methods
    }
}
