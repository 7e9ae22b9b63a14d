namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// The items a test header can show; UserValue is an item the caller names and fills.
    /// </summary>
    public enum LdtTestHeaderItemType
    {
        Name,
        Description,
        Status,
        StartTime,
        StopTime,
        ApproximateTime,
        UserValue,
    }
}
