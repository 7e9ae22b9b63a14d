/*
 * Shared base for the module types in its mapping attribute, adding a query of the host firmware
 * revision through HREV?.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves
{
    [ReflectionModule2ClassMapping("[GK]1170A|[GK]4227A|[GK]1390B|[GK]7170B|[GK]7175A")]
    public class ICL_SlaveBase : ICL_BaseDevice
    {
        internal ICL_SlaveBase(IIxteVexDevDrv devDriver, LC1100Module module) : base(devDriver, module) { }

        /// <summary>
        /// Get the latest revision from the host
        /// </summary>
        public ICL_ReplyLoad<ICL_FWRevision> GetHostRevision()
        {
            var rpl = SendCommand("HREV?");
            var st = new ICL_ReplyLoad<ICL_FWRevision>();
            st.AddReply(rpl);
            // The revision is parsed from the reply text only when st converts to true after
            // taking the reply; otherwise no return value is set.
            if (st)
            {
                st.SetReturnValue(new ICL_FWRevision(rpl.Reply));
            }
            return st;
        }
    }
}
