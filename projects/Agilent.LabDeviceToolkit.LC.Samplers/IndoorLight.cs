using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// This class represents a indoor light object of a wellplate sampler
    /// </summary>
    public class IndoorLight : LCDeviceComponentBase
    {
        /// <summary>
        /// Represents the possible on off states of the wellplate sampler indoor light.
        ///
        /// The documenation is hard to understand. Therefore the constants of this enum
        /// is translated into human understandable terms:
        /// "unknown" if the state could not be determined. (9 in documentation)
        /// "device has no light" if there is no light. (-1 in documentation)
        /// "off" (0 in documentation)
        /// "on" (1 in documentation)
        /// 
        /// </summary>
        public enum LightOnOffState
        {
            /// <summary>
            ///  Light turned off.
            /// </summary>
            Off = 0,
            /// <summary>
            /// Light turned on
            /// </summary>
            On = 1,
            /// <summary>
            /// Unknown state of indoor light
            /// </summary>
            Unknown = 2,
            /// <summary>
            /// Device has no light
            /// </summary>
            DeviceHasNoLight = 3
        }

        /// <summary>
        /// The device is held as the base-class reference, so every member casts it back to
        /// SamplerDevice to reach sampler-only properties such as IsManualInjector.
        /// </summary>
        public IndoorLight(SamplerDevice samplerDevice)
        {
            mLCDevice = samplerDevice;
        }

        /// <summary>
        /// Turn the indoor light on.
        /// Uses the Wellplate Sampler Command LGHT. Does nothing if indoor light is not supported by the device.
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData TurnOn()
        {
            // Manual injectors have no light, so no command is sent and an empty reply of type
            // Unknown is returned instead of an instrument reply.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData errorReply = new LCReplyData();
                errorReply.Type = LCReplyData.ReplyType.ReplyError;
                return errorReply;
            }

            // Modules whose type contains "1364D" take the FSV command rather than LGHT, with the
            // same 1/0 argument for on/off.
            if (mLCDevice.Module.ModuleType.Contains("1364D"))
            {
                // different behavior/command of MultiViper compared to Leonardi multi sampler
                return mLCDevice.SendCommandSynchronously("FSV 1");
            }

            return mLCDevice.SendCommandSynchronously("LGHT 1");
        }

        /// <summary>
        /// Turn the indoor light off.
        /// Uses the  Command LGHT. Does nothing if indoor light is not supported by the device.
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData TurnOff()
        {
            // Same manual-injector short-circuit as TurnOn: nothing is sent and a reply of type
            // Unknown is returned.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData errorReply = new LCReplyData();
                errorReply.Type = LCReplyData.ReplyType.ReplyError;
                return errorReply;
            }

            // Modules whose type contains "1364D" are switched with FSV; all others with LGHT.
            if (mLCDevice.Module.ModuleType.Contains("1364D"))
            {
                // different behavior/command of MultiViper compared to Leonardi multi sampler
                return mLCDevice.SendCommandSynchronously("FSV 0");
            }

            return mLCDevice.SendCommandSynchronously("LGHT 0");
        }

        /// <summary>
        /// Get the current state of the indoor light.
        /// Does nothing if indoor light is not supported by the device.
        /// </summary>
        public LightOnOffState OnOffState
        {
            get
            {
                // A manual injector reports DeviceHasNoLight without querying the instrument.
                if (((SamplerDevice)mLCDevice).IsManualInjector)
                {
                    return LightOnOffState.DeviceHasNoLight; // does not have an indoor lamp

                }

                if (mLCDevice.Module.ModuleType.Contains("1364D"))
                {
                    // different behavior/command of MultiViper compared to Leonardi multi sampler
                    LCReplyData reply1 = mLCDevice.SendCommandSynchronously("FSV?");
                    // A null or rejected reply maps to Unknown rather than throwing.
                    if (reply1 != null && reply1.IsAcceptedCommand)
                    {
                        // The numeric reply is mapped onto the enum, so 0 gives Off, 1 gives On,
                        // 9 gives Unknown and -1 gives DeviceHasNoLight; a non-numeric reply throws
                        // a FormatException from Convert.ToInt32.
                        return ToLightOnOffState(Convert.ToInt32(reply1.Reply, CultureInfo.InvariantCulture));
                    }
                    return LightOnOffState.Unknown;
                }

                // Every other module is queried with LGHT?, and its reply is read the same way as
                // the FSV? reply above.
                LCReplyData reply = mLCDevice.SendCommandSynchronously("LGHT?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    return ToLightOnOffState(Convert.ToInt32(reply.Reply, CultureInfo.InvariantCulture));
                }

                return LightOnOffState.Unknown;
            }
        }

        private static LightOnOffState ToLightOnOffState(int raw)
        {
            if (raw == 9)
            {
                return LightOnOffState.Unknown;
            }
            if (raw == -1)
            {
                return LightOnOffState.DeviceHasNoLight;
            }
            return (LightOnOffState)raw;
        }
    }
}
