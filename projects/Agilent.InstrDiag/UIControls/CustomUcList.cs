/*
 * Keeps its entries both in the items list and among the panel's controls, each docked to the top
 * so that every new entry appears below the earlier ones. Clicks on a control and calls to
 * SetSelectedItem both go through Select. Select lets ItemSelectionChanging veto the change,
 * stores the new selection, recolours every entry through ApplyStyle and then raises
 * ItemSelectionChanged. The colours come from DefaultItemStyle, or from a new ListItemStyle when
 * none is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.UI;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// A vertical list of controls, one selected at a time, coloured by DefaultItemStyle. A click
    /// selects an entry; ItemSelectionChanging lets a handler keep the old selection.
    /// </summary>
    public class CustomUcList : Panel
    {
        /// <summary>
        /// Entries in the order they were added. Only these, and not other children of the panel,
        /// are coloured and selectable.
        /// </summary>
        private readonly List<CustomUcListItem> items = new List<CustomUcListItem>();
        /// <summary>
        /// Null until the first selection goes through.
        /// </summary>
        private CustomUcListItem selected;

        public event EventHandler ItemSelectionChanged;
        public event EventHandler<CanChangeEventArgs> ItemSelectionChanging;

        public CustomUcList()
        {
            AutoScroll = true;
        }

        private ListItemStyle defaultItemStyle;

        public ListItemStyle DefaultItemStyle
        {
            get { return defaultItemStyle; }
            // Setting the style recolours all entries at once.
            set { defaultItemStyle = value; ApplyStyle(); }
        }

        public bool MultiSelect { get; set; }

        public List<CustomUcListItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// The control of the selected entry, or null.
        /// </summary>
        public Control SelectedItem
        {
            get { return selected == null ? null : selected.DisplayControl; }
        }

        public void AddItem(Control control)
        {
            CustomUcListItem item = new CustomUcListItem(control);
            items.Add(item);
            control.Dock = DockStyle.Top;
            // The lambda captures this item, so each control's click selects its own entry.
            control.Click += (s, e) => Select(item, true);
            Controls.Add(control);
            // BringToFront makes the newest control the last one to be docked, so with
            // DockStyle.Top it is placed below the controls added before it.
            control.BringToFront();
            ApplyStyle();
        }

        /// <summary>
        /// Selects the entry of the control, as a click does.
        /// </summary>
        public void SetSelectedItem(Control control)
        {
            // A control that is not in the list is ignored.
            CustomUcListItem item = items.Find(i => i.DisplayControl == control);
            if (item != null)
            {
                Select(item, true);
            }
        }

        private void Select(CustomUcListItem item, bool raise)
        {
            // Selecting the current entry again, or clicking while the list is disabled, changes
            // nothing and raises no event.
            if (item == selected || !Enabled)
            {
                return;
            }
            // Handlers start from a yes. If CanChange is false after they have run, the old
            // selection stays and nothing is recoloured.
            CanChangeEventArgs args = new CanChangeEventArgs(true);
            ItemSelectionChanging?.Invoke(this, args);
            if (!args.CanChange)
            {
                return;
            }
            selected = item;
            ApplyStyle();
            if (raise)
            {
                ItemSelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ApplyStyle()
        {
            // Without a style, a new ListItemStyle supplies the colours.
            ListItemStyle style = DefaultItemStyle ?? new ListItemStyle();
            foreach (CustomUcListItem item in items)
            {
                item.DisplayControl.BackColor = item == selected ? style.BackColorSelected : style.BackColor;
                item.DisplayControl.ForeColor = item == selected ? style.ForeColorSelected : style.ForeColor;
            }
        }
    }

    /// <summary>
    /// An entry of a CustomUcList.
    /// </summary>
    public class CustomUcListItem
    {
        public CustomUcListItem(Control displayControl)
        {
            DisplayControl = displayControl;
        }

        public Control DisplayControl { get; private set; }
    }
}
