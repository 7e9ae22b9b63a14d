/*
 * Lists the selectable solvent settings, grouped by the pump channel each one affects, and lets
 * one of them be activated on the device.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    using System.Collections.Generic;

    public interface ISolventSetting
    {
        string Name { get; }

        PumpChannel AffectingChannel { get; }

        bool CurrentlyConfigured { get; }

        string SolventSettingCommand { get; }

        string ToString();
    }

    public interface ISolventCompressibility
    {
        Dictionary<PumpChannel, List<ISolventSetting>> GetSolventSettings();

        ICL_Reply ActivateSolventSetting(ISolventSetting setting);
    }
}
