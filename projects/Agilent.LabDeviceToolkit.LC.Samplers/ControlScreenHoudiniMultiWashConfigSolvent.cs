/*
 * Edits one wash solvent with three drop-down lists, a numeric time box and a text box, laid out
 * as label and entry pairs in two columns. Every edit, by the user or through a setter, raises
 * PropertyChanged with the name of the public property it affects. The index properties read
 * SelectedIndex directly and write through Select. The time is kept in a field apart from the box,
 * so that switching it off keeps the last value while the box shows a not-applicable text, and
 * switching it on writes that value back.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// One solvent of the multisampler's multi-mode needle wash (WASH:MULTI): its channel, wash
    /// time, seat back flush and needle wash at the flush port (combo indexes, -1 while none is
    /// chosen) and its name. The start condition uses it without time and name.
    /// </summary>
    public class ControlScreenHoudiniMultiWashConfigSolvent : UserControl, INotifyPropertyChanged
    {
        private readonly Label channelLabel = new Label { Text = "Channel", AutoSize = true };
        private readonly Label timeLabel = new Label { Text = "Time [s]", AutoSize = true };
        private readonly Label seatBackFlushLabel = new Label { Text = "Seat back flush", AutoSize = true };
        private readonly Label needleWashLabel = new Label { Text = "Needle wash at flush port", AutoSize = true };
        private readonly Label nameLabel = new Label { Text = "Solvent name", AutoSize = true };
        private readonly ComboBox channelComboBox = new ComboBox { Name = "channelComboBox", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericTextBox timeBox = new NumericTextBox { Name = "timeBox" };
        private readonly ComboBox seatBackFlushComboBox = new ComboBox { Name = "seatBackFlushComboBox", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox needleWashComboBox = new ComboBox { Name = "needleWashComboBox", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox nameBox = new TextBox { Name = "nameBox" };
        /// <summary>
        /// The time that Time returns, in seconds; the box text is parsed into it only while
        /// timeEnabled is true.
        /// </summary>
        private int time;
        /// <summary>
        /// Starts true, so a new control edits the time at once.
        /// </summary>
        private bool timeEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public ControlScreenHoudiniMultiWashConfigSolvent()
        {
            // The item order fixes the indexes: channel 0 is Off and 1 to 3 are A to C, and Off
            // and On are 0 and 1. IsValid relies on channel index 0 meaning Off.
            channelComboBox.Items.AddRange(new object[] { "Off", "A", "B", "C" });
            seatBackFlushComboBox.Items.AddRange(new object[] { "Off", "On" });
            needleWashComboBox.Items.AddRange(new object[] { "Off", "On" });
            // The box counts only numbers in the 0 to 999 range as valid, and IsValid reads that
            // check.
            timeBox.NumberRanges.Add(new NumericValue.Range(0, 999, NumericValue.Range.RangeType.WhiteList));
            timeBox.ValidateOnTextChange = false;

            // AddRow adds a label and then its entry, so with two columns each pair fills one row
            // in the order of these calls.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            AddRow(layout, channelLabel, channelComboBox);
            AddRow(layout, timeLabel, timeBox);
            AddRow(layout, seatBackFlushLabel, seatBackFlushComboBox);
            AddRow(layout, needleWashLabel, needleWashComboBox);
            AddRow(layout, nameLabel, nameBox);
            Controls.Add(layout);

            // Setters change SelectedIndex or Text and so raise these events too; setting the
            // index that is already selected raises nothing.
            channelComboBox.SelectedIndexChanged += (s, e) => RaisePropertyChanged("Channel");
            seatBackFlushComboBox.SelectedIndexChanged += (s, e) => RaisePropertyChanged("SeatBackFlush");
            needleWashComboBox.SelectedIndexChanged += (s, e) => RaisePropertyChanged("NeedleWashAtFlushPort");
            nameBox.TextChanged += (s, e) => RaisePropertyChanged("SolventName");
            // Text that is not a number gives 0, and a fraction is cut toward zero: 12.7 stores
            // 12. A number out of range, such as 1500, is still stored, and only IsValid rejects
            // it.
            timeBox.TextChanged += (s, e) =>
            {
                // While the time is not applicable the box shows that, and the time stays as it was.
                if (timeEnabled)
                    time = double.IsNaN(timeBox.Number) ? 0 : (int)timeBox.Number;
                RaisePropertyChanged("Time");
            };
        }

        private static void AddRow(TableLayoutPanel layout, Label label, Control input)
        {
            // The same width for every entry keeps the second column even.
            input.Width = 120;
            layout.Controls.Add(label);
            layout.Controls.Add(input);
        }

        /// <summary>Whether the labels beside the entries show (the first solvent of a row of them).</summary>
        public bool ShowLabels
        {
            // Only the channel label is read, because the setter always sets all five labels
            // together.
            get { return channelLabel.Visible; }
            set
            {
                foreach (Label label in new[] { channelLabel, timeLabel, seatBackFlushLabel, needleWashLabel, nameLabel })
                    label.Visible = value;
            }
        }

        public int Channel
        {
            get { return channelComboBox.SelectedIndex; }
            set { Select(channelComboBox, value); }
        }

        public int SeatBackFlush
        {
            get { return seatBackFlushComboBox.SelectedIndex; }
            set { Select(seatBackFlushComboBox, value); }
        }

        public int NeedleWashAtFlushPort
        {
            get { return needleWashComboBox.SelectedIndex; }
            set { Select(needleWashComboBox, value); }
        }

        public bool SeatBackFlushEnabled
        {
            get { return seatBackFlushComboBox.Enabled; }
            set { seatBackFlushComboBox.Enabled = value; }
        }

        public bool NeedleWashAtFlushPortEnabled
        {
            get { return needleWashComboBox.Enabled; }
            set { needleWashComboBox.Enabled = value; }
        }

        public string SolventName
        {
            get { return nameBox.Text; }
            set { nameBox.Text = value ?? string.Empty; }
        }

        public bool SolventNameEnabled
        {
            get { return nameBox.Enabled; }
            set { nameBox.Enabled = value; }
        }

        public int Time
        {
            get { return time; }
            set
            {
                // The value is stored even while the time is off, so turning it on later shows it.
                // Writing the box raises TextChanged, which parses the text back into time.
                time = value;
                if (timeEnabled)
                    timeBox.Text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public bool TimeEnabled
        {
            get { return timeEnabled; }
            set
            {
                // The flag is set before the text is written, so the TextChanged handler run by
                // the not-applicable text leaves time alone. With a time of 30, turning it off
                // shows that text and keeps 30, and turning it on shows 30 again.
                timeEnabled = value;
                timeBox.Enabled = value;
                timeBox.Text = value ? time.ToString(System.Globalization.CultureInfo.InvariantCulture) : Strings.DVCNotApplicable;
            }
        }

        /// <summary>A solvent that is off needs no time; any other needs a time in its range.</summary>
        public bool IsValid
        {
            // Channel Off is valid whatever the time box holds. Channel A with 1200 is invalid
            // while the time is on. A channel of -1, with nothing chosen, still needs a valid
            // time.
            get { return channelComboBox.SelectedIndex == 0 || !timeEnabled || timeBox.IsValidNumber; }
        }

        /// <summary>Out-of-range indexes, -1 among them, leave the current choice.</summary>
        private static void Select(ComboBox comboBox, int index)
        {
            if (index > -1 && index < comboBox.Items.Count)
                comboBox.SelectedIndex = index;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Nothing happens when no listener is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
