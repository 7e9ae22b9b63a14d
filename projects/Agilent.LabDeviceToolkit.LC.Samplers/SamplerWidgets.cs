/*
 * Provides WinForms controls for sampler screens: two owner-drawn combo boxes that grey out and
 * refuse items, a double-buffered list view, a button that pops up its menu, a text box that
 * checks sampler positions against the installed trays, and a checked list of modules.
 * RestrictedComboBox refuses items by an index limit, and EnhancedComboBox refuses them by a flag
 * on each item. Both undo a refused choice inside OnSelectedIndexChanged by setting SelectedIndex
 * back, which re-enters the handler, so the base handler and the SelectedIndexChanged listeners
 * only see allowed choices. VialPositionTextBox validates again on every text change and in
 * AdaptToModule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// A combo box whose items beyond MaxAccessibleIndex are shown grey and cannot be chosen, for
    /// positions that are worked through in order. With AutoRaiseMaxAccessibleIndex choosing the
    /// last accessible item makes the next one accessible.
    /// </summary>
    public class RestrictedComboBox : ComboBox
    {
        private int maxAccessibleIndex;
        /// <summary>
        /// The index a refused choice falls back to; -1 means no selection.
        /// </summary>
        private int lastAccessibleSelection = -1;

        public RestrictedComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        [DefaultValue(0)]
        public int MaxAccessibleIndex
        {
            get { return maxAccessibleIndex; }
            set { maxAccessibleIndex = value; Invalidate(); }
        }

        [DefaultValue(false)]
        public bool AutoRaiseMaxAccessibleIndex { get; set; }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex > maxAccessibleIndex)
            {
                // Falls back to the last accessible choice, or to none if the limit has since been
                // lowered below it. Setting SelectedIndex re-enters this method, which then
                // records that index and raises the event.
                SelectedIndex = lastAccessibleSelection <= maxAccessibleIndex ? lastAccessibleSelection : -1;
                return;
            }
            lastAccessibleSelection = SelectedIndex;
            // Example: with 5 items and MaxAccessibleIndex 2, choosing item 2 raises the limit to
            // 3, so item 3 turns selectable while item 4 is still refused. The limit never goes
            // past the last item, and the setter redraws the list.
            if (AutoRaiseMaxAccessibleIndex && SelectedIndex >= 0 && SelectedIndex == maxAccessibleIndex && maxAccessibleIndex < Items.Count - 1)
                MaxAccessibleIndex = maxAccessibleIndex + 1;
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                // Items up to the limit use the normal colour; those beyond it are drawn as grey
                // text.
                Color color = e.Index <= maxAccessibleIndex ? e.ForeColor : SystemColors.GrayText;
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, color, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
        }
    }

    /// <summary>A combo box with items that can be disabled (shown grey, not to be chosen) and carry a tool tip.</summary>
    public class EnhancedComboBox : ComboBox
    {
        public class EnhancedComboBoxItem
        {
            public EnhancedComboBoxItem(bool enabled, string text, string toolTip)
            {
                Enabled = enabled;
                Text = text;
                ToolTip = toolTip;
            }

            public bool Enabled { get; set; }

            public string Text { get; set; }

            public string ToolTip { get; set; }

            /// <summary>
            /// GetItemText falls back to ToString, so Text is what the list shows.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }

        private int lastEnabledSelection = -1;

        public EnhancedComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        private bool IsEnabled(int index)
        {
            // Indexes out of range (including -1) and items that are not EnhancedComboBoxItem
            // count as enabled. Plain items can therefore always be chosen, and -1 is always a
            // usable fallback.
            EnhancedComboBoxItem item = index >= 0 && index < Items.Count ? Items[index] as EnhancedComboBoxItem : null;
            return item == null || item.Enabled;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0 && !IsEnabled(SelectedIndex))
            {
                // Returns to the last enabled choice, or clears the selection if that item has
                // been disabled since; the assignment re-enters this method.
                SelectedIndex = IsEnabled(lastEnabledSelection) ? lastEnabledSelection : -1;
                return;
            }
            lastEnabledSelection = SelectedIndex;
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds,
                    IsEnabled(e.Index) ? e.ForeColor : SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }
    }

    /// <summary>
    /// A list view that draws without flicker while its items change; made owner-drawn (as its
    /// screens make it), it draws its headers and items itself in the default way.
    /// </summary>
    public class EnhancedListView : ListView
    {
        public EnhancedListView()
        {
            // Double buffering removes flicker. The handlers below only run when OwnerDraw is set,
            // and DrawDefault hands each part back to the system's normal drawing.
            DoubleBuffered = true;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }
    }

    /// <summary>A button that opens its drop-down menu below itself when clicked.</summary>
    public class DropDownMenuButton : Button
    {
        [DefaultValue(null)]
        public ContextMenuStrip DropDownMenu { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The point is in button coordinates, so the menu opens under the button's left edge,
            // after the Click handlers have run.
            if (DropDownMenu != null)
                DropDownMenu.Show(this, new Point(0, Height));
        }
    }

    /// <summary>
    /// A text box for a sampler position: a vial number of the installed trays, a position in
    /// P-notation (P1-A1) or, for open-bed samplers, a location name. Its colour and IsValid tell
    /// whether the text is a position.
    /// </summary>
    public class VialPositionTextBox : TextBox
    {
        public enum AllowedPatternType
        {
            VialNumber,
            VialNumberOrPNotation,
            Location
        }

        /// <summary>
        /// Matches P, a tray digit, a dash, a row letter and a one- or two-digit column, in any
        /// letter case.
        /// </summary>
        private static readonly Regex PNotation = new Regex(@"^P(\d)-([A-Z])(\d{1,2})$", RegexOptions.IgnoreCase);
        private bool isValid;
        private readonly ErrorProvider errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };

        public event EventHandler IsValidChanged;

        [DefaultValue(AllowedPatternType.VialNumberOrPNotation)]
        public AllowedPatternType AllowedPattern { get; set; } = AllowedPatternType.VialNumberOrPNotation;

        public TrayType LeftTray { get; set; }

        public TrayType RightTray { get; set; }

        /// <summary>Whether only vials count, not the wells of a well plate tray (vial numbers never name wells).</summary>
        public bool IgnoreWellplatePositions { get; set; }

        public Color ErrorColor { get; set; } = Color.MistyRose;

        public Color ValidColor { get; set; } = SystemColors.Window;

        public NumberComboBox.ErrorIconPositionEnum ErrorIconPosition { get; set; }

        /// <summary>
        /// When null, an invalid text gets an empty error string, which shows no error icon.
        /// </summary>
        public string NotValidMessage { get; set; }

        public bool IsValid
        {
            get { return isValid; }
            set
            {
                // Returning early keeps IsValidChanged from firing when validity does not change.
                if (isValid == value)
                    return;
                isValid = value;
                IsValidChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The vial number the text stands for, -1 when it is none.</summary>
        public int VialNumber { get; private set; } = -1;

        /// <summary>Takes the trays of a sampler; without one any vial number in 1..100 per tray is allowed.</summary>
        public void AdaptToModule(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            TrayInformation trays = deviceDriver != null && module != null ? new SamplerDevice(deviceDriver, module).TrayInformation : new TrayInformation();
            LeftTray = trays.LeftTray;
            RightTray = trays.RightTray;
            // Validates again so the colour and IsValid follow the new trays at once.
            Validate(Text);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Validate(Text);
            base.OnTextChanged(e);
        }

        private void Validate(string text)
        {
            // Reset first, so every branch that fails leaves -1.
            VialNumber = -1;
            text = (text ?? string.Empty).Trim();
            bool valid = false;
            int number;
            if (AllowedPattern == AllowedPatternType.Location)
            {
                // Any non-empty trimmed text is a location; it is not parsed, so VialNumber stays
                // -1.
                valid = text.Length > 0;
            }
            else if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                // In both vial modes a plain integer is tried first and must pass the tray check.
                valid = IsValidVial(number);
                VialNumber = valid ? number : -1;
            }
            else if (AllowedPattern == AllowedPatternType.VialNumberOrPNotation)
            {
                Match match = PNotation.Match(text);
                if (match.Success)
                {
                    int tray = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) - 1;
                    int row = char.ToUpperInvariant(match.Groups[2].Value[0]) - 'A';
                    int column = int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
                    // Example: "P2-C5" gives tray 1, row 2 and column 5, so 1 * 100 + 2 * 10 + 5 =
                    // 125; "p1-a10" gives 0 + 0 + 10 = 10.
                    number = tray * 100 + row * 10 + column;
                    // Columns outside 1..10 are refused because they would land on another row's
                    // number: P1-A11 would give 11, the same as P1-B1.
                    valid = column >= 1 && column <= 10 && IsValidVial(number);
                    VialNumber = valid ? number : -1;
                }
            }
            // The colour and error icon are set before IsValid, so IsValidChanged listeners see
            // them already updated.
            BackColor = valid ? ValidColor : ErrorColor;
            errorProvider.SetError(this, valid ? string.Empty : NotValidMessage ?? string.Empty);
            IsValid = valid;
        }

        private bool IsValidVial(int number)
        {
            // With neither tray installed, any number from 1 to 200 is accepted.
            if (LeftTray == TrayType.NoTray && RightTray == TrayType.NoTray)
                return number >= 1 && number <= 200;
            try
            {
                // Otherwise TrayInformation decides. A tray pair it rejects with
                // InvalidTrayInformationException makes every number invalid.
                TrayInformation trays = new TrayInformation(LeftTray, RightTray);
                return trays.IsValidVialNumber(number);
            }
            catch (InvalidTrayInformationException)
            {
                return false;
            }
        }
    }
}

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>A checked list of modules (unique identifier and description) to choose from.</summary>
    public class SelectModulesControl : UserControl
    {
        /// <summary>A module of the list.</summary>
        public class Module
        {
            public Module(string uniqueIdentifier, string description)
            {
                UniqueIdentifier = uniqueIdentifier;
                Description = description;
            }

            public string UniqueIdentifier { get; private set; }

            public string Description { get; private set; }
        }

        private readonly ListView list;

        public event EventHandler SelectionChanged;

        public SelectModulesControl()
        {
            // The header is hidden, and the two columns hold the identifier and the description.
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None };
            list.Columns.Add(string.Empty, 160);
            list.Columns.Add(string.Empty, 240);
            list.ItemChecked += (sender, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(list);
        }

        /// <summary>Whether the modules' descriptions are shown beside them.</summary>
        [DefaultValue(true)]
        public bool ShowDescription
        {
            // The description is hidden by giving its column width 0; any width above 0, even one
            // set by resizing, reads as shown.
            get { return list.Columns[1].Width > 0; }
            set { list.Columns[1].Width = value ? 240 : 0; }
        }

        public void AddModule(bool selected, string uniqueIdentifier, string description)
        {
            // Tag holds the Module that GetModules, GetSelectedModules and ScrollIntoView cast
            // back, so items must only be added here.
            ListViewItem item = new ListViewItem(new[] { uniqueIdentifier, description }) { Checked = selected, Tag = new Module(uniqueIdentifier, description) };
            list.Items.Add(item);
        }

        public List<Module> GetModules()
        {
            return list.Items.Cast<ListViewItem>().Select(item => (Module)item.Tag).ToList();
        }

        public List<Module> GetSelectedModules()
        {
            return list.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => (Module)item.Tag).ToList();
        }

        public void ScrollIntoView(string uniqueIdentifier)
        {
            // Only the first item with that identifier is scrolled to; an unknown identifier does
            // nothing.
            ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(candidate => ((Module)candidate.Tag).UniqueIdentifier == uniqueIdentifier);
            if (item != null)
                item.EnsureVisible();
        }
    }
}
