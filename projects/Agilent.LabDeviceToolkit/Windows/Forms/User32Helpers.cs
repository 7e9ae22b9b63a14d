using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Screen areas of combo boxes and the mouse buttons of mouse messages, worked out from the
    /// controls' own geometry so that they also hold where no native combo box exists.
    /// </summary>
    internal static class User32Helpers
    {
        /// <summary>
        /// The screen rectangles of a combo box: the whole control, its edit part and its open
        /// drop-down list.
        /// </summary>
        public static void GetComboBoxRectangles(ComboBox comboBox, out Rectangle wholeArea, out Rectangle editArea, out Rectangle dropDownArea)
        {
            wholeArea = comboBox.RectangleToScreen(comboBox.ClientRectangle);
            int buttonWidth = comboBox.DropDownStyle == ComboBoxStyle.Simple ? 0 : SystemInformation.VerticalScrollBarWidth;
            editArea = new Rectangle(wholeArea.X, wholeArea.Y, Math.Max(0, wholeArea.Width - buttonWidth), wholeArea.Height);
            dropDownArea = GetComboBoxDropDownRectangle(comboBox);
        }

        /// <summary>
        /// The screen rectangle of the combo box's drop-down list (below the control); empty
        /// while the list is closed.
        /// </summary>
        public static Rectangle GetComboBoxDropDownRectangle(ComboBox comboBox)
        {
            if (!comboBox.DroppedDown)
            {
                return Rectangle.Empty;
            }
            var whole = comboBox.RectangleToScreen(comboBox.ClientRectangle);
            return new Rectangle(whole.X, whole.Bottom, Math.Max(comboBox.DropDownWidth, whole.Width), comboBox.DropDownHeight);
        }

        /// <summary>
        /// The pressed mouse buttons from the key state (wParam) of a mouse message.
        /// </summary>
        public static MouseButtons GetButton(int wParam)
        {
            var buttons = MouseButtons.None;
            if ((wParam & 0x0001) != 0) buttons |= MouseButtons.Left;
            if ((wParam & 0x0002) != 0) buttons |= MouseButtons.Right;
            if ((wParam & 0x0010) != 0) buttons |= MouseButtons.Middle;
            if ((wParam & 0x0020) != 0) buttons |= MouseButtons.XButton1;
            if ((wParam & 0x0040) != 0) buttons |= MouseButtons.XButton2;
            return buttons;
        }
    }
}
