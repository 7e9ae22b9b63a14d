/*
 * Drives the sampler's palette transport and drawer slide through a shared ICL_Houdini. Palette
 * moves wait up to 15 seconds for one completion event. The checked TakePalette overload also
 * records device events during the move and copies the first error-type event into the reply. The
 * drawer slide state is read from the device's state machine on each access. CloseDrawer uses it
 * to choose between a plain command and a blocking wait.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.instance.ProjectSpecific.Houdini;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public class HoudiniRobot
    {
        const string PaletteCommandFinished = "25023";
        ICL_Houdini _houdini;

        public HoudiniRobot(ICL_Houdini houdini)
        {
            _houdini = houdini;
        }

        public HoudiniDrawerSlideState DrawerSlideState
        {
            get
            {
                // If no state machine is found, the state is Unknown. Otherwise the machine's code
                // number is cast to the enum, whose values equal the slide event codes.
                var stateMachine = _houdini.LookupStateMachine("HpsDrawerSlideProcedure");
                if (stateMachine == null)
                {
                    return HoudiniDrawerSlideState.Unknown;
                }

                return (HoudiniDrawerSlideState)stateMachine.CodeNumber;
            }
        }

        public ICL_Reply TakePalette(int floor, int room)
        {
            return _houdini.SendAndWaitForEvent($"PALETTE:TOBO {floor},{room}", true, new[] { PaletteCommandFinished }, 15_000);
        }

        public ICL_Reply TakePalette(int floor, int room, bool checkError)
        {
            ICL_Reply reply;
            // Recording starts before the command and stops right after the wait, so only events
            // raised during the move are searched. Only the first event of type "EE" is added as
            // an error.
            var evRec = _houdini.RecordEvents();
            reply = _houdini.SendAndWaitForEvent($"PALETTE:TOBO {floor},{room}", true, new[] { PaletteCommandFinished }, 15_000);
            evRec.Recording = false;
            var error = evRec.Events.Find(tmp => tmp.EventType.Equals("EE"));
            if (error != null)
            {
                reply.AddError(error.CodeDescriptionLocalized);
            }
            return reply;
        }

        public ICL_Reply TakePaletteHome()
        {
            return _houdini.SendAndWaitForEvent($"PALETTE:HOME", true, new[] { PaletteCommandFinished }, 15_000);
        }

        public ICL_Reply OpenDrawer(DrawerInfo drawer)
        {
            // Waits for the event whose code equals HoudiniDrawerSlideState.Opened.
            return _houdini.SendAndWaitForEvent($"DRAWER:SLIDE:OPEN {drawer.FloorForFWCommands}", false, new[] { "25252" }, 15_000);
        }

        public ICL_Reply CloseDrawer()
        {
            // If the slide already reads Closed, the command is sent once and its reply is wrapped
            // without waiting. Otherwise the call waits up to 15 s for the event equal to Closed.
            if (DrawerSlideState == HoudiniDrawerSlideState.Closed)
            {
                ICL_Reply reply = new ICL_Reply();
                reply.AddReply(_houdini.SendCommand($"DRAWER:SLIDE:CLOSE"));
                return reply;
            }
            return _houdini.SendAndWaitForEvent($"DRAWER:SLIDE:CLOSE", false, new[] { "25250" }, 15_000);
        }

        /// <summary>
        /// Values equal the device's state and event code numbers, so DrawerSlideState can cast
        /// directly; Unknown stands for a missing state machine.
        /// </summary>
        public enum HoudiniDrawerSlideState
        {
            Unknown = 0,
            Closed = 25250,
            Moving = 25251,
            Opened = 25252
        }

    }
}
