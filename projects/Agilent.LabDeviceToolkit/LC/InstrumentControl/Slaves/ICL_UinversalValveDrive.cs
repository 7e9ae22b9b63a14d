using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves
{
    /// <summary>
    /// The universal valve drive (G1170A) as a slave module: it switches its valve by position
    /// (POS n) and hands out the valve with its tag data.
    /// </summary>
    [ReflectionModule2ClassMapping("[GK]1170A")]
    public class ICL_UinversalValveDrive : ICL_SlaveBase, ICL_IValveDriveProvider
    {
        internal ICL_UinversalValveDrive(IIxteVexDevDrv devDriver, LC1100Module module) : base(devDriver, module) { }

        public ICL_IValveDrive ValveDrive
        {
            get { return new ICL_GenericUniversalValveDrive(this, new ICL_GenericTagTranceiverCollection(this)["Valve"]); }
        }

        /// <summary>
        /// Switches the valve to the given position.
        /// </summary>
        public ICL_Reply SwitchValves(int position)
        {
            var reply = new ICL_Reply();
            reply.AddReply(SendCommand("POS " + position.ToString(CultureInfo.InvariantCulture)));
            return reply;
        }
    }
}
