using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Object of a door of the sampler
    /// </summary>
    public class SamplerDoor : LCDeviceComponentBase
    {
        /// <summary>
        /// Represents the different states of the sampler door
        ///
        /// The documenation is hard to understand. Therefore the constants of this enum
        /// is translated into human understandable terms:
        /// "unknown" if the state could not be determined. (9 in documentation)
        /// "device has no door" if there is no (more) door. (-1 in documentation)
        /// "open" (0 in documentation)
        /// "closed" (1 in documentation)
        /// </summary>
        public enum DoorState
        {
            /// <summary>
            /// Door is open.
            /// </summary>
            Open = 0,
            /// <summary>
            /// Door is closed.
            /// </summary>
            Closed,
            /// <summary>
            /// Unknown state of door.
            /// </summary>
            Unknown,
            /// <summary>
            /// Device has no door
            /// </summary>
            DeviceHasNoDoor
        }

        /// <summary>
        /// The door keeps a reference to its owning sampler and uses that sampler's driver and
        /// module for every query and command.
        /// </summary>
        public SamplerDoor(SamplerDevice samplerDevice)
        {
            mLCDevice = samplerDevice;
        }

        /// <summary>
        /// The state of the Sampler Door
        /// </summary>
        public SamplerDoor.DoorState State { get { return GetState(); } }

        /// <summary>
        /// The state is read from the driver's cached state machines rather than by sending a
        /// command, so it is only as current as the last event the driver received.
        /// </summary>
        protected virtual DoorState GetState()
        {
            // With no device there is nothing to look up, so the state is Unknown.
            if (mLCDevice == null)
            {
                return SamplerDoor.DoorState.Unknown;
            }

            // Manual injectors report DeviceHasNoDoor without looking anything up.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                return SamplerDoor.DoorState.DeviceHasNoDoor;
            }

            LCEventData eventData = null;
            // Event code 4030 on the "Door" state machine means open; any other code, or no entry,
            // falls through to the multi-sampler doors.
            eventData = mLCDevice.DeviceDriver.LookupStateMachine(mLCDevice.Module, "Door");
            if (eventData != null && eventData.CodeNumber == 4030)
            {
                return SamplerDoor.DoorState.Open;
            }

            // case multi sampler
            eventData = mLCDevice.DeviceDriver.LookupStateMachine(mLCDevice.Module, "FrontDoor");
            // For multi samplers, the front door reports open with code 4350 and the side door
            // with 4353; either one being open makes the whole door Open.
            if (eventData != null && eventData.CodeNumber == 4350)
                return SamplerDoor.DoorState.Open;

            eventData = mLCDevice.DeviceDriver.LookupStateMachine(mLCDevice.Module, "SideDoor");
            if (eventData != null && eventData.CodeNumber == 4353)
                return SamplerDoor.DoorState.Open;

            // When none of the three state machines reports open, the door counts as Closed, and
            // this includes the case where none of them exists.
            return SamplerDoor.DoorState.Closed;
        }

        #region DOOR command

        /// <summary>
        /// Executes the DOOR command (opens the door)
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData DoOpen()
        {
            // With no device, null is returned instead of a reply object.
            if (mLCDevice == null)
            {
                return null;
            }

            // Manual injectors get a reply of type Unknown and no command is sent.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData ret1 = new LCReplyData();
                ret1.Type = LCReplyData.ReplyType.ReplyError;
                return ret1;
            }

            // differtent behavior of new high performance sampler (G5667A)
            // G5667A: /DOOR has no response until sampler door is opened or session times out
            // G7129A: /DOOR -> immediate response: cmd interruppted (small delay)

            // Modules have a default command timeout of 10 seconds this isn't enough if you manually oben the doors about
            // a G7167A Multiple Wellplate Sampler. Setting a timeout of 15 seconds is needed.

            return mLCDevice.SendCommand("DOOR", 15000, false,
                            new string[] { "4350" });
        }

        #endregion

        #region DLOC command

        /// <summary>
        /// Deactivates the door sensor using the DLOC command, does nothing when called on a manual injector
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData DoDeactivateDoorSensor()
        {
            // With no device, null is returned.
            if (mLCDevice == null)
            {
                return null;
            }

            // Manual injectors get a reply of type Unknown and no command is sent.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData ret1 = new LCReplyData();
                ret1.Type = LCReplyData.ReplyType.ReplyError;
                return ret1;
            }

            // DLOC 1 deactivates the sensor; DoActivateDoorSensor sends DLOC 0.
            return mLCDevice.SendCommandSynchronously("DLOC 1");
        }

        /// <summary>
        /// Activates the door sensor using the DLOC command, does nothing when called on a manual injector
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData DoActivateDoorSensor()
        {
            // With no device, null is returned.
            if (mLCDevice == null)
            {
                return null;
            }

            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData ret1 = new LCReplyData();
                ret1.Type = LCReplyData.ReplyType.ReplyError;
                return ret1;
            }

            // DLOC 0 re-activates the sensor, reversing DoDeactivateDoorSensor.
            return mLCDevice.SendCommandSynchronously("DLOC 0");
        }
        #endregion
    }
}
