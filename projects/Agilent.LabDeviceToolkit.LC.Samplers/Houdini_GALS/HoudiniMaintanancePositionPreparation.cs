/*
 * A group box with two No/Yes drop-down choices, one for the seat and one for the needle, exposed
 * as the booleans ChangeSeatChecked and ChangeNeedleChecked. Each box maps index 0 to false and
 * index 1 to true. Any change of selection raises PropertyChanged with the matching property name.
 * The layout properties move the boxes and keep each label 3 pixels below its box's top, while
 * LabelLeft and ComboBoxSize apply to both rows at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS
{
    /// <summary>
    /// What the operator wants to change on one needle of a multisampler: its seat and the needle
    /// itself, each chosen No or Yes. The rows line up with the screen's other choices
    /// (SeatComboBoxLocation, NeedleComboBoxLocation, LabelLeft).
    /// </summary>
    public class HoudiniMaintanancePositionPreparation : GroupBox, INotifyPropertyChanged
    {
        private readonly Label seatLabel;
        private readonly Label needleLabel;
        private readonly ComboBox seatComboBox;
        private readonly ComboBox needleComboBox;

        public event PropertyChangedEventHandler PropertyChanged;

        public HoudiniMaintanancePositionPreparation()
        {
            seatLabel = new Label { Text = Strings.HoudiniChangeSeat, AutoSize = true };
            needleLabel = new Label { Text = Strings.HoudiniChangeNeedle, AutoSize = true };
            seatComboBox = NewChoice("ChangeSeatChecked");
            needleComboBox = NewChoice("ChangeNeedleChecked");
            Controls.AddRange(new Control[] { seatLabel, needleLabel, seatComboBox, needleComboBox });
            // These setters also place the labels vertically, so the seat label's top becomes 21
            // and the needle label's 55.
            SeatComboBoxLocation = new Point(200, 18);
            NeedleComboBoxLocation = new Point(200, 52);
        }

        /// <summary>
        /// Items are added No then Yes, and the boolean properties rely on that order. The lambda
        /// captures propertyName, so each box reports its own property.
        /// </summary>
        private ComboBox NewChoice(string propertyName)
        {
            ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            box.Items.Add(Strings.No);
            box.Items.Add(Strings.Yes);
            // Set before the handler is attached, so construction raises no PropertyChanged.
            box.SelectedIndex = 0;
            box.SelectedIndexChanged += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return box;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        [DefaultValue(false)]
        public bool ChangeSeatChecked
        {
            get { return seatComboBox.SelectedIndex == 1; }
            set { seatComboBox.SelectedIndex = value ? 1 : 0; }
        }

        [DefaultValue(false)]
        public bool ChangeNeedleChecked
        {
            get { return needleComboBox.SelectedIndex == 1; }
            set { needleComboBox.SelectedIndex = value ? 1 : 0; }
        }

        public Point SeatComboBoxLocation
        {
            get { return seatComboBox.Location; }
            // Only Top is changed here. A label's horizontal position comes from LabelLeft.
            set { seatComboBox.Location = value; seatLabel.Top = value.Y + 3; }
        }

        public Point NeedleComboBoxLocation
        {
            get { return needleComboBox.Location; }
            set { needleComboBox.Location = value; needleLabel.Top = value.Y + 3; }
        }

        public Size ComboBoxSize
        {
            // Only the seat box is read, because the setter always gives both boxes the same size.
            get { return seatComboBox.Size; }
            set { seatComboBox.Size = value; needleComboBox.Size = value; }
        }

        public int LabelLeft
        {
            get { return seatLabel.Left; }
            set { seatLabel.Left = value; needleLabel.Left = value; }
        }
    }
}
