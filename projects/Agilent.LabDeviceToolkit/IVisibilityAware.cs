namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// A component whose content depends on the user's visibility level: items with a higher
    /// MIN_VISIBILITY_LEVEL are not shown.
    /// </summary>
    public interface IVisibilityAware
    {
        int VisibilityLevel { set; }
    }
}
