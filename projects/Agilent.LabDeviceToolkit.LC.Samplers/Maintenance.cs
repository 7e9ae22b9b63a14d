using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// This class represents the maintance object of a wellplate sampler
    /// </summary>
    public class Maintenance : LCDeviceComponentBase
    {
        /// <summary>
        /// Create an object of a Maintanance of a Wellplate Sampler
        /// </summary>
        /// <param name="samplerDevice">The sampler the maintenance object belongs to.</param>
        public Maintenance(SamplerDevice samplerDevice)
        {
            // The maintenance object sends its commands through the sampler passed in here.
            mLCDevice = samplerDevice;
        }

        /// <summary>
        /// Sets the needle condition for needle change to INITIATE
        /// Uses the Wellplate Sampler Command CNON.
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData BeginChangeNeedle()
        {
            // Manual injectors get a reply of type Unknown and no command is sent.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData ret1 = new LCReplyData();
                ret1.Type = LCReplyData.ReplyType.ReplyError;
                return ret1;
            }
            else
                return mLCDevice.SendCommand("CNON", 15000, true, new string[] { "4260" });
        }

        /// <summary>
        /// Ends the needle change.
        /// Uses the Wellplate Sampler Command CNOF.
        /// </summary>
        /// <returns>The reply from the instrument.</returns>
        public LCReplyData EndChangeNeedle()
        {
            // Same manual-injector short-circuit as BeginChangeNeedle.
            if (((SamplerDevice)mLCDevice).IsManualInjector)
            {
                LCReplyData ret1 = new LCReplyData();
                ret1.Type = LCReplyData.ReplyType.ReplyError;
                return ret1;
            }
            else
                return mLCDevice.SendCommand("CNOF", 15000, true, new string[] { "4260" });
        }
    }
}
