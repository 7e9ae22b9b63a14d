using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Tells whether the network settings entered are valid now.
    /// </summary>
    public delegate void EventHandlerInputValid(object sender, ValidEventArgs e);

    /// <summary>
    /// One network setting: its name and a box for its value. An IP address or subnet mask is
    /// checked as it is typed; an invalid one shows why and makes the box invalid.
    /// </summary>
    public class CIPAddressBox : UserControl
    {
        public enum ValidationType
        {
            None,
            /// <summary>Four numbers 0-255 separated by dots.</summary>
            IP,
            /// <summary>An IP address whose bits are ones followed by zeros.</summary>
            SM
        }

        private readonly Label titleLabel;
        private readonly TextBox valueBox;
        private readonly Label errorLabel;
        private readonly ValidationType validation;
        private readonly string invalidMessage;

        /// <summary>
        /// Raised on every change of the value, with whether it is valid.
        /// </summary>
        public event EventHandlerInputValid AdressChanged;

        /// <summary>
        /// A value that is shown only (host name, DIP switches).
        /// </summary>
        public CIPAddressBox(string title)
            : this(title, ValidationType.None, string.Empty, true)
        {
        }

        public CIPAddressBox(string title, ValidationType validation, string invalidMessage, bool readOnly)
        {
            this.validation = validation;
            this.invalidMessage = invalidMessage;
            titleLabel = new Label { Text = title, Location = new Point(0, 4), Size = new Size(110, 20) };
            valueBox = new TextBox { Location = new Point(115, 0), Size = new Size(150, 20), ReadOnly = readOnly };
            errorLabel = new Label { Location = new Point(270, 4), Size = new Size(260, 20), ForeColor = Color.Red };
            valueBox.TextChanged += (sender, e) => OnValueChanged();
            Controls.AddRange(new Control[] { titleLabel, valueBox, errorLabel });
            Size = new Size(540, 26);
        }

        public string Value
        {
            get { return valueBox.Text; }
            set { valueBox.Text = value ?? string.Empty; }
        }

        public bool ReadOnly
        {
            get { return valueBox.ReadOnly; }
            set { valueBox.ReadOnly = value; }
        }

        public bool IsValid
        {
            get { return IsValidValue(validation, Value); }
        }

        public static bool IsValidValue(ValidationType validation, string value)
        {
            switch (validation)
            {
                case ValidationType.IP:
                    return ParseAddress(value) != null;
                case ValidationType.SM:
                    byte[] bytes = ParseAddress(value);
                    if (bytes == null)
                    {
                        return false;
                    }
                    uint mask = (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
                    // Ones followed by zeros: the inverted mask plus one is a power of two.
                    uint inverted = ~mask;
                    return (inverted & (inverted + 1)) == 0;
                default:
                    return true;
            }
        }

        private static byte[] ParseAddress(string value)
        {
            string[] parts = (value ?? string.Empty).Trim().Split('.');
            if (parts.Length != 4)
            {
                return null;
            }

            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int number;
                if (parts[i].Length == 0 || parts[i].Length > 3 || !int.TryParse(parts[i], System.Globalization.NumberStyles.None, null, out number) || number > 255)
                {
                    return null;
                }
                bytes[i] = (byte)number;
            }
            return bytes;
        }

        private void OnValueChanged()
        {
            bool valid = IsValid;
            errorLabel.Text = valid ? string.Empty : invalidMessage;
            EventHandlerInputValid handler = AdressChanged;
            if (handler != null)
            {
                handler(this, new ValidEventArgs(valid));
            }
        }
    }
}
