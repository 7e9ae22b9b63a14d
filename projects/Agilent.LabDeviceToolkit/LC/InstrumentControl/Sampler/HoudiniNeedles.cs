/*
 * Groups the sampler's two needles and runs needle-wide commands through one shared ICL_Houdini.
 * The constructor builds one HoudiniNeedle for Left and one for Right, all on that same device
 * object, and Needles, Left and Right return these instances. ActiveNeedle queries or sets the
 * device's needle use mode on every access, with no caching. MoveHome, IntoVessel and Up send a
 * command and block until a completion event arrives or the wait times out. MoveHome also turns
 * the alternative end events into error messages.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public class HoudiniNeedles
    {
        /// <summary>
        /// Keyed by needle position. Left and Right index it directly, so both keys must stay
        /// present; the Needles property hands out this same dictionary.
        /// </summary>
        Dictionary<NeedlePosition, HoudiniNeedle> _needles;
        ICL_Houdini _houdini;
        private const string NeedleCommandFinished = "25020";

        public HoudiniNeedles(ICL_Houdini houdini)
        {
            _needles = new Dictionary<NeedlePosition, HoudiniNeedle>();
            _needles.Add(NeedlePosition.Left, new HoudiniNeedle(houdini, NeedlePosition.Left));
            _needles.Add(NeedlePosition.Right, new HoudiniNeedle(houdini, NeedlePosition.Right));
            _houdini = houdini;
        }

        public Dictionary<NeedlePosition, HoudiniNeedle> Needles
        {
            get
            {
                return _needles;
            }
        }

        public HoudiniNeedle Left
        {
            get
            {
                return _needles[NeedlePosition.Left];
            }
        }

        public HoudiniNeedle Right
        {
            get
            {
                return _needles[NeedlePosition.Right];
            }
        }

        /// <summary>
        /// Each get sends a query and casts the integer reply straight to NeedlePosition, and each
        /// set sends the enum's integer value. The value is never cached, so every read is a device
        /// round-trip.
        /// </summary>
        public NeedlePosition ActiveNeedle
        {
            get
            {
                var needle = _houdini.SendCommand<int>("NEEDLE:USEMODE?");
                return (NeedlePosition)needle;
            }

            set
            {
                _houdini.SendCommand($"NEEDLE:USEMODE {(int)value}");
            }

        }

        public ICL_Reply MoveHome()
        {
            // The wait ends on any of three events: the finished event, 25021 or 25022. The wait
            // counts as successful even when 25021 or 25022 ended it, so those two are turned into
            // errors below.
            var reply = _houdini.SendAndWaitForEvent("NEEDLE:TO:HOME", false, new[] { NeedleCommandFinished, "25021", "25022" }, 10_000);

            // A timeout gets its own message, and any other failed wait gets the generic
            // needle-seat message.
            if (reply == false)
            {
                if (reply.Result == ICL_Reply.MethodResult.Timeout)
                {
                    reply.SetErrorMessage(Strings.ErrMovingNeedleSeatTimeout);
                }
                else
                {
                    reply.SetErrorMessage(Strings.ErrMoveNeedleSeat);
                }
            }
            else
            {
                // Finds out which of the three awaited events ended the wait.
                var eventData = reply.LCReply.AdditionalLabDeviceData as LCEventData;

                if (eventData.CodeNumber == 25021 || eventData.CodeNumber == 25022)
                {
                    reply.SetErrorMessage(Strings.ErrMoveNeedleSeat);
                    return reply;
                }
            }
            return reply;
        }

        /// <summary>
        /// Runs in two steps: position over palette 1 at the given row and column, then enter the
        /// vessel with the given mode. The second step runs only if the first succeeded, and the
        /// reply of the step that ran last is returned.
        /// </summary>
        public ICL_Reply IntoVessel(int row, int column, int mode, double gap)
        {
            var reply = _houdini.SendAndWaitForEvent($"NEEDLE:TOPO:PALETTE 1, {row}, {column}", true, new[] { NeedleCommandFinished }, 20_000);
            if (!reply.Succeeded) return reply;
            return _houdini.SendAndWaitForEvent($"NEEDLE:INTO:VESSEL 1, {mode}", true, new[] { NeedleCommandFinished }, 10_000);
        }

        /// <summary>
        /// Selects the needle through ActiveNeedle and then sends a single move. For example, tray
        /// 1, rack 2, row 3, column 4 gives "NEEDLE:TO:POS 0, 0, 0,0,1, 2,1,3,4".
        /// </summary>
        public ICL_Reply IntoVessel(NeedlePosition needle, int tray, int rack, int row, int column)
        {
            ActiveNeedle = needle;
            return _houdini.SendAndWaitForEvent($"NEEDLE:TO:POS 0, 0, 0,0,{tray}, {rack},1,{row},{column}", true, new[] { NeedleCommandFinished }, 20_000);
        }

        public ICL_Reply Up()
        {
            return _houdini.SendAndWaitForEvent("NEEDLE:UP", true, new[] { NeedleCommandFinished }, 10_000);
        }

        /// <summary>
        /// Set/Get:
        /// 1: calculated bottom for needle to depth
        /// 2: find real bottom using a sensor
        /// </summary>
        public HoudiniVeselBottomMode VeselBottomMode
        {
            get
            {
                // Only device values 1 and 2 map to a mode; any other reply throws.
                int mode = _houdini.SendCommand<int>("NEEDLE:VMODE?");
                switch (mode)
                {
                    case 1:
                        return HoudiniVeselBottomMode.Calculated;
                    case 2:
                        return HoudiniVeselBottomMode.Sensing;
                    default:
                        throw new Exception("Unknown NEEDLE:VMODE " + mode);
                }
            }

            set
            {
                // A value other than Calculated or Sensing sends nothing.
                switch (value)
                {
                    case HoudiniVeselBottomMode.Calculated:
                        _houdini.SendCommand($"NEEDLE:VMODE 1");
                        break;
                    case HoudiniVeselBottomMode.Sensing:
                        _houdini.SendCommand($"NEEDLE:VMODE 2");
                        break;
                }
            }
        }
    }
}
