namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// What an InfoProgressBar writes on its bar: the percentage or its custom text.
    /// </summary>
    public enum ProgressBarDisplayText
    {
        Percentage,
        CustomText
    }
}
