/*
 * Provides WinForms controls bound to a multisampler's state. HoudiniControl holds the device and
 * raises PropertyChanged when it is replaced. HoudiniNeedleComboBox lists the existing needles
 * from the device's NeedlesInformation. It refills that list when the needle existence flags
 * change, moving the refill onto the UI thread when needed. SamplerPaletteTrayControl builds one
 * row of check boxes per drawer from a PaletteTrayContainer and rebuilds them whenever the
 * container reports a change. On a click, it enforces the selection rules, raises PaletteClicked,
 * and then shows the state the container now reports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>Base of the controls that show and drive a multisampler (HoudiniDevice).</summary>
    public class HoudiniControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Protected so derived controls can read it, but assigning it directly bypasses the
        /// "Device" notification.
        /// </summary>
        protected HoudiniDevice houdiniDevice;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The multisampler the control works with.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HoudiniDevice Device
        {
            get { return houdiniDevice; }
            set { SetDevice(value); }
        }

        /// <summary>
        /// If an override skips the base call, the field stays unchanged and no PropertyChanged is
        /// raised.
        /// </summary>
        protected virtual void SetDevice(HoudiniDevice value)
        {
            houdiniDevice = value;
            RaisePropertyChanged("Device");
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Having no subscribers makes this a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>Lists the multisampler's needles that exist (and "none" when asked to) to choose one.</summary>
    public class HoudiniNeedleComboBox : ComboBox
    {
        /// <summary>A needle of the list; Needle 0 is "no needle".</summary>
        public class NeedleComboBoxItem
        {
            public NeedleComboBoxItem(int needle, string text)
            {
                Needle = needle;
                Text = text;
            }

            public int Needle { get; private set; }

            public string Text { get; private set; }

            /// <summary>
            /// The ComboBox shows an item's ToString, so Text is the label the operator sees.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }

        private HoudiniDevice device;
        private bool showNone = true;

        public HoudiniNeedleComboBox()
        {
            // DropDownList prevents typing, so only listed needles can be chosen.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>Whether the list starts with "no needle".</summary>
        [DefaultValue(true)]
        public bool ShowNone
        {
            get { return showNone; }
            // The list is refilled at once, and the previous needle stays selected if it is still
            // listed.
            set { showNone = value; FillItems(); }
        }

        /// <summary>Whether the needle the sampler holds is selected when the list is filled.</summary>
        [DefaultValue(false)]
        public bool AutoSelectCurrentNeedle { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HoudiniDevice Device
        {
            get { return device; }
            set
            {
                // The handler is detached from the old device before the swap, so it no longer
                // triggers refills. A null device still refills, leaving at most the "-" entry.
                if (device != null)
                    device.NeedlesInformation.PropertyChanged -= NeedlesInformation_PropertyChanged;
                device = value;
                if (device != null)
                    device.NeedlesInformation.PropertyChanged += NeedlesInformation_PropertyChanged;
                FillItems();
            }
        }

        private void NeedlesInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the existence flags cause a refill. A change of State alone does not
            // re-select the fetched needle.
            if (e.PropertyName == "Needle1Exists" || e.PropertyName == "Needle2Exists")
            {
                // The event may arrive on a non-UI thread, so the refill is queued asynchronously
                // onto the control's thread.
                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(FillItems));
                else
                    FillItems();
            }
        }

        private void FillItems()
        {
            // Remembers the needle selected before clearing; -1 means nothing was selected.
            int selected = SelectedItem is NeedleComboBoxItem item ? item.Needle : -1;
            Items.Clear();
            if (showNone)
                Items.Add(new NeedleComboBoxItem(0, "-"));
            if (device != null)
            {
                if (device.NeedlesInformation.Needle1Exists)
                    Items.Add(new NeedleComboBoxItem(1, Strings.HoudiniNeedle1));
                if (device.NeedlesInformation.Needle2Exists)
                    Items.Add(new NeedleComboBoxItem(2, Strings.HoudiniNeedle2));
                if (AutoSelectCurrentNeedle)
                {
                    HoudiniNeedlesInformation.NeedleState state = device.NeedlesInformation.State;
                    // Example: with State Needle2Fetched, needle 2 is chosen. Any other state
                    // keeps the remembered needle.
                    selected = state == HoudiniNeedlesInformation.NeedleState.Needle1Fetched ? 1 : state == HoudiniNeedlesInformation.NeedleState.Needle2Fetched ? 2 : selected;
                }
            }
            // If the chosen needle is no longer listed, the first item is selected instead ("-"
            // when ShowNone is on). An empty list leaves nothing selected.
            NeedleComboBoxItem select = Items.Cast<NeedleComboBoxItem>().FirstOrDefault(needle => needle.Needle == selected);
            if (select != null)
                SelectedItem = select;
            else if (Items.Count > 0)
                SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Shows the drawers of a multisampler and their palettes (rooms) as check boxes: checked is a
    /// palette on the lobby (CheckPaletteOnLobby) or a palette in use. A click on a palette is
    /// reported through PaletteClicked; the container then tells the new state.
    /// </summary>
    public class SamplerPaletteTrayControl : UserControl
    {
        /// <summary>The palette that was clicked.</summary>
        public class PaletteClickedEventArgs : EventArgs
        {
            public PaletteClickedEventArgs(PaletteTrayInformation paletteInformation)
            {
                PaletteInformation = paletteInformation;
            }

            public PaletteTrayInformation PaletteInformation { get; private set; }
        }

        private readonly TableLayoutPanel table;
        private PaletteTrayContainer paletteContainer;
        /// <summary>
        /// Set during Rebuild so that Palette_Click ignores events while boxes are being recreated.
        /// </summary>
        private bool updating;

        public event EventHandler<PaletteClickedEventArgs> PaletteClicked;

        public SamplerPaletteTrayControl()
        {
            table = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(table);
        }

        /// <summary>Whether the operator may leave all drawers unchecked.</summary>
        [DefaultValue(false)]
        public bool AllowEmptyDrawerSelection { get; set; }

        /// <summary>Whether more than one palette may be checked.</summary>
        [DefaultValue(false)]
        public bool AllowMultipleSelection { get; set; }

        /// <summary>Checked means on the lobby (true) or in use (false).</summary>
        [DefaultValue(false)]
        public bool CheckPaletteOnLobby { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PaletteTrayContainer PaletteContainer
        {
            get { return paletteContainer; }
            set
            {
                // Same detach-then-attach pattern as the needle list, so only the current
                // container triggers rebuilds.
                if (paletteContainer != null)
                    paletteContainer.PropertyChanged -= PaletteContainer_PropertyChanged;
                paletteContainer = value;
                if (paletteContainer != null)
                    paletteContainer.PropertyChanged += PaletteContainer_PropertyChanged;
                Rebuild();
            }
        }

        public bool IsAnyDrawerChecked()
        {
            // Looks at the check boxes of every drawer, not just one drawer.
            return table.Controls.OfType<CheckBox>().Any(box => box.Checked);
        }

        public bool IsAnyPaletteOnLobby()
        {
            // With no container this is false, without querying anything.
            return paletteContainer != null && paletteContainer.GetPaletteOnLobby() != null;
        }

        private void PaletteContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A disposed control has no handle to invoke on, so late notifications are dropped.
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Rebuild));
            else
                Rebuild();
        }

        private bool IsChecked(PaletteTrayInformation palette)
        {
            // The same check box can mean "on the lobby" or "in use", depending on
            // CheckPaletteOnLobby.
            return CheckPaletteOnLobby ? palette.State == PaletteTrayInformation.PaletteTrayState.OnLobby : palette.IsInUse;
        }

        private void Rebuild()
        {
            updating = true;
            table.SuspendLayout();
            // Every rebuild discards all boxes and creates new ones from the container's current
            // state.
            table.Controls.Clear();
            if (paletteContainer != null)
            {
                int row = 0;
                // Each drawer fills one row, with its palettes in the columns in the order the
                // container lists them. Example: Floor 1, Room 3, description "A" is labelled "1-3
                // A".
                foreach (var drawer in paletteContainer.Palettes)
                {
                    int column = 0;
                    foreach (PaletteTrayInformation palette in drawer.Value.Values)
                    {
                        CheckBox box = new CheckBox
                        {
                            AutoSize = true,
                            Text = string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}", palette.Floor, palette.Room, palette.Description),
                            Enabled = palette.Exists && palette.State != PaletteTrayInformation.PaletteTrayState.Moving,
                            Checked = IsChecked(palette),
                            Tag = palette
                        };
                        box.Click += Palette_Click;
                        table.Controls.Add(box, column++, row);
                    }
                    row++;
                }
            }
            table.ResumeLayout();
            updating = false;
        }

        private void Palette_Click(object sender, EventArgs e)
        {
            if (updating)
                return;
            CheckBox box = (CheckBox)sender;
            PaletteTrayInformation palette = (PaletteTrayInformation)box.Tag;
            // The previous state is read from the palette, not the box, because the click has
            // already toggled the box's Checked value.
            bool wasChecked = IsChecked(palette);
            // Counts the boxes still checked plus this one, which the click just cleared. A count
            // of 1 means it was the only checked palette, so it is re-checked and no event is
            // raised.
            if (wasChecked && !AllowEmptyDrawerSelection && table.Controls.OfType<CheckBox>().Count(other => other.Checked || other == box) <= 1)
            {
                box.Checked = true;
                return;
            }
            // When checking a new palette without multiple selection, the other boxes are cleared
            // here; the container then reports the real state.
            if (!wasChecked && !AllowMultipleSelection)
            {
                foreach (CheckBox other in table.Controls.OfType<CheckBox>().Where(other => other != box && other.Checked))
                    other.Checked = false;
            }
            // Handlers are expected to update the container. The box is then set from the palette,
            // so it reverts if the palette's state did not change.
            PaletteClicked?.Invoke(this, new PaletteClickedEventArgs(palette));
            box.Checked = IsChecked(palette);
        }
    }
}
