/*
 * Controls the FlexCube's purge pump by sending text commands through the ICL_Flexcube passed to
 * the constructor. Every getter and setter is a fresh device round trip, and nothing is cached.
 * On/off is read back through ACT:PPMP?, either reduced to a bool or parsed into PurgePumpState.
 * Flow and the need flag are read and written with their own commands. The flow limits are fixed
 * constants rather than values queried from the device.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves
{
    public class FlexCubePurgePump
    {
        public enum PurgePumpState
        {
            Unknown = -1,
            Off = 0,
            On = 1,
            Initializing = 2,
            Busy = 3,
            Locked = 4
        }

        /// <summary>
        /// TurnOn and TurnOff return null without sending anything while this is null.
        /// </summary>
        private ICL_Flexcube _FlexCube = null;

        public FlexCubePurgePump(ICL_Flexcube flexCube)
        {
            _FlexCube = flexCube;
        }

        public LCReplyData TurnOn()
        {
            if (_FlexCube == null)
            {
                return null;
            }

            return _FlexCube.SendCommand("PPMP 1");
        }

        public LCReplyData TurnOff()
        {
            if (_FlexCube == null)
            {
                return null;
            }

            return _FlexCube.SendCommand("PPMP 0");
        }

        public Boolean IsTurnedOn
        {
            get
            {
                // Sends the same ACT:PPMP? query that State uses and reduces the reply to a bool,
                // with false handed to ConvertReplyToBool as its default.
                return IOUtilities.ConvertReplyToBool(_FlexCube.SendCommand("ACT:PPMP?"), false);
            }
        }

        public PurgePumpState State
        {
            get
            {
                LCReplyData reply = _FlexCube.SendCommand("ACT:PPMP?");
                // A null or rejected reply skips parsing and yields Unknown.
                if (reply != null && reply.IsAcceptedCommand)
                {
                    PurgePumpState state = PurgePumpState.Unknown;
                    try
                    {
                        // The reply is parsed as an invariant-culture integer and cast straight to
                        // the enum. The cast does not check the range, so a reply of "7" gives a
                        // value of 7 rather than Unknown. Non-numeric or overflowing text throws
                        // and lands in the catch below.
                        state = (PurgePumpState)Convert.ToInt32(reply.Reply, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // Do nothing; cancel with PurgePumpState.Unknown
                        state = PurgePumpState.Unknown;
                    }
                    return state;
                }

                return PurgePumpState.Unknown;
            }
        }

        public double Flow
        {
            get
            {
                // double.NaN is the default handed to ConvertReplyToDouble.
                return IOUtilities.ConvertReplyToDouble(_FlexCube.SendCommand("PPMP:FLOW?"), double.NaN);
            }
            set
            {
                // Invariant formatting sends 0.5 as "PPMP:FLOW 0.5" under any UI culture. The
                // value is not clamped to FlowMin or FlowMax.
                LCReplyData reply = _FlexCube.SendCommand("PPMP:FLOW " + value.ToString(CultureInfo.InvariantCulture));
                // "PurgePump.Flow" is raised only when the device accepted the command; a rejected
                // value raises nothing.
                if (reply.IsAcceptedCommand)
                {
                    _FlexCube.RaisePropertyChangedEvent("PurgePump.Flow");
                }
            }
        }

        public double FlowMin
        {
            // Fixed limits, not read from the instrument.
            get { return 0.001; }
        }

        public double FlowMax
        {
            get { return 4.0; }
        }

        public Boolean IsNeeded
        {
            get
            {
                string isNeededString = "NEED:PPMP?";
                // The format string has no placeholders, so string.Format returns it unchanged.
                return IOUtilities.ConvertReplyToBool(_FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, isNeededString)), false);
            }
            set
            {
                string isNeededString = "NEED:PPMP {0}";
                // true sends "NEED:PPMP 1" and false sends "NEED:PPMP 0"; the reply is not
                // checked.
                if (value)
                {
                    _FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, isNeededString, 1));
                }
                else
                {
                    _FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, isNeededString, 0));
                }
            }
        }
    }
}
