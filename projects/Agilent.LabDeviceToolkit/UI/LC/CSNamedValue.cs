using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    /// <summary>
    /// A named value of the control-screen configuration for the modules that match its pattern.
    /// </summary>
    public class CSNamedValue : CSStruct<NamedValue>
    {
        public CSNamedValue(NamedValue xmlItem, string modulePattern)
            : base(xmlItem)
        {
            ModulePattern = modulePattern;
        }

        protected override void Initialize(NamedValue xmlItem)
        {
            base.Initialize(xmlItem);
            if (xmlItem != null)
            {
                Title = xmlItem.Name;
            }
        }
    }
}
