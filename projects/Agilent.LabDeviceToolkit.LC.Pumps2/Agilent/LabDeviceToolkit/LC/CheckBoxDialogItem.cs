using System;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Item hold the Value displayed as checkBox and the text content shown next to it
    /// </summary>
    public class CheckBoxDialogItem : ICloneable
    {
        public int ID { get; private set; }

        public string Text { get; private set; }

        public bool Value { get; set; }

        public CheckBoxDialogItem(int id, string text, bool initialValue)
        {
            this.ID = id;
            this.Text = text;
            this.Value = initialValue;
        }

        /// <summary>
        /// The item starts unchecked.
        /// </summary>
        public CheckBoxDialogItem(int id, string text) : this(id, text, false)
        {
        }

        /// <summary>
        /// The copy keeps the same ID, Text and Value, so changing the copy's Value leaves the
        /// original unchanged.
        /// </summary>
        public object Clone()
        {
            return new CheckBoxDialogItem(ID, Text, Value);
        }
    }
}
