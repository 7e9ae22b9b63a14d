/// <summary>
/// Combo box item showing a text and holding a double value
/// </summary>
public class ComboBoxItemDouble
{
    public ComboBoxItemDouble(string text, double tag)
    {
        Text = text;
        Value = tag;
    }

    public string Text { get; set; }

    public double Value { get; set; }

    /// <summary>
    /// The combo box displays ToString, so Text is what the user sees.
    /// </summary>
    public override string ToString()
    {
        return Text;
    }
}
