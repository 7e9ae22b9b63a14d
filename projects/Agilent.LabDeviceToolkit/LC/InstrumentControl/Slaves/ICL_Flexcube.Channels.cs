using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves
{
    /// <summary>
    /// Switching of the FlexCube for the pump tests: both valve positions at once, and the solvent
    /// channel of a pump line on the selection valve of its valve (A.. on valve A, B.. on valve B).
    /// </summary>
    public partial class ICL_Flexcube
    {
        /// <summary>
        /// Sets the positions of valve 1 and valve 2; -1 keeps a valve as it is.
        /// </summary>
        public void SwitchValves(int valve1Position, int valve2Position)
        {
            if (valve1Position != -1)
                Valve1.Position = valve1Position;
            if (valve2Position != -1)
                Valve2.Position = valve2Position;
        }

        /// <summary>
        /// Routes the pump channel through the FlexCube: the channel's letter picks the valve, its
        /// number the solvent channel (none is the first). Other channels are no FlexCube line.
        /// </summary>
        public ICL_Reply SetChannel(PumpChannel channel)
        {
            var reply = new ICL_Reply();
            string name = channel.ToString();
            if (name[0] != 'A' && name[0] != 'B')
            {
                reply.AddError("Channel " + name + " is not routed through the FlexCube");
                return reply;
            }
            int solventChannel = name.Length > 1 ? int.Parse(name.Substring(1), CultureInfo.InvariantCulture) - 1 : 0;
            reply.AddReply(SendCommand(string.Format(CultureInfo.InvariantCulture, "SSV{0} {1}", name[0], solventChannel)));
            return reply;
        }
    }
}
