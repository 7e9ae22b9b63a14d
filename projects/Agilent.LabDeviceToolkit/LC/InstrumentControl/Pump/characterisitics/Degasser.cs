/*
 * Wraps degasser control and readings for one device. The Activated and ActualVacuum properties
 * send a query on every read. The volume properties are computed locally from the chamber count
 * given at construction. Each test or switch method sends one command and returns its reply
 * wrapped in a new ICL_Reply.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{
    public class Degasser : IDegasser
    {
        /// <summary>
        /// Tubing volume for four chambers and for any other count; TubingVolume picks between
        /// them.
        /// </summary>
        public const double VOLUME_TUBING_2_CHANNELS = 1.533;
        public const double VOLUME_TUBING_4_CHANNELS = 2.34;
        /// <summary>
        /// Volume of a single chamber, multiplied by Chambers in ChamberVolume.
        /// </summary>
        public const double VOLUME_CHAMBER = 23.7;

        private ICL_BaseDevice Device { get; set; }

        /// <summary>
        /// The chamber count is stored only; nothing is sent to the device here.
        /// </summary>
        public Degasser(ICL_BaseDevice device, int chamberCount)
        {
            this.Device = device;
            Chambers = chamberCount;
        }
        public bool Activated
        {
            get
            {
                // Any non-zero reply counts as activated.
                return Device.SendCommand<int>("ACT:DGAS?") != 0;
            }
        }

        public double ActualVacuum
        {
            get
            {
                return Device.SendCommand<double>("ACT:VACM?");
            }
        }

        /// <summary>
        /// Settable after construction; changing it changes ChamberVolume and TubingVolume on the
        /// next read.
        /// </summary>
        public double Chambers {get; set;}
        public double ChamberVolume
        {
            get
            {
                // E.g. 4 chambers give 4 * 23.7 = 94.8.
                return Chambers * VOLUME_CHAMBER;
            }
        }
        public double TubingVolume
        {
            get
            {
                // Any chamber count other than exactly 4 uses the two-channel tubing volume.
                if (Chambers == 4)
                {
                    return VOLUME_TUBING_4_CHANNELS;
                }

                return VOLUME_TUBING_2_CHANNELS;
            }
        }

        public ICL_Reply StartTest(int speed, int time)
        {
            ICL_Reply reply = new ICL_Reply();
            // Speed and time are inserted as given, e.g. speed 800 and time 5 send "DGAS:RPM:STRT
            // 800,5".
            reply.AddReply(Device.SendCommand($"DGAS:RPM:STRT {speed},{time}"));
            return reply;
        }

        public ICL_Reply StopTest()
        {
            ICL_Reply reply = new ICL_Reply();
            reply.AddReply(Device.SendCommand("DGAS:RPM:STOP"));
            return reply;
        }

        public ICL_Reply SwitchOff()
        {
            ICL_Reply reply = new ICL_Reply();
            reply.AddReply(Device.SendCommand("DGAS 0"));
            return reply;
        }

        public ICL_Reply SwitchOn()
        {
            ICL_Reply reply = new ICL_Reply();
            reply.AddReply(Device.SendCommand("DGAS 1"));
            return reply;
        }
    }
}
