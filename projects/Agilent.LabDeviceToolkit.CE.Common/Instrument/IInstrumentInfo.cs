/*
 * Describes the instrument context an action works in: the control and test objects, the CE and
 * detector modules, the modules it requires, its occupancy state, and the events raised for
 * component data and occupancy changes.
 */
using System;
using Agilent.LabDeviceToolkit.LC;
using static Agilent.LabDeviceToolkit.LC.LCBase;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    public delegate void ActOnOccupiedChange(object sender, OccupyState occupiedState, bool setOccupy);
    public interface IInstrumentInfo
    {
        InstrumentControl Instrument { get; set; } 
        LCBase Test { get; set; }
        LC1100Module CEModule { get; set; }
        LC1100Module DetectorModule { get; set; }
        OccupyState OccupiedState { get; }
        InstrumentModule RequiredModules { get; set; }
        event EventHandler<ComponentDataEventArgs> OnEvent; 
        LC1100Module GetModule(InstrumentModule module);

        event ActOnOccupiedChange OccupiedStateChanged;
    }
}
