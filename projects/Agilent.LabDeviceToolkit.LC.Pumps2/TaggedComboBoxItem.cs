namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>An entry of a combo box: the text it shows and the object it stands for.</summary>
    public class TaggedComboBoxItem
    {
        public TaggedComboBoxItem(string text, object tag)
        {
            Text = text;
            Tag = tag;
        }

        public string Text { get; set; }

        public object Tag { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
