using System.Globalization;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// The signal view of the result view's signal tab: the signal view with the settings that the
    /// result view passes on (signal pop-up, CSV export, single Y axis, legend culture, visibility
    /// level).
    /// </summary>
    public class UIXMLSignalView2 : UIXMLSignalView, IVisibilityAware
    {
        public bool AllowSignalPopup { get; set; }

        public bool AllowCSVExport { get; set; }

        public bool AllowSingleYAxisMode { get; set; }

        public CultureInfo LegendCulture { get; set; } = CultureInfo.CurrentCulture;

        public int VisibilityLevel { get; set; }
    }
}
