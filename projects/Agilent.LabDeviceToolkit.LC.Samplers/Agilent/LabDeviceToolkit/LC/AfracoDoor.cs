using System;
using Agilent.LabDeviceToolkit.LC.Samplers;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// The Class that inherits SamplerDoor and implements all functions which are special to Afraco Door. 
    /// </summary>
    public class AfracoDoor : SamplerDoor
    {
        #region Constructor
        /// <summary>
        /// Constructor accepting a Afraco device.
        /// </summary>
        /// <param name="afracoDevice">Object of type AfracoDevice</param>
        public AfracoDoor(AfracoDevice afracoDevice) : base(afracoDevice)
        {
        }
        #endregion

        #region Function override Section 
        protected override SamplerDoor.DoorState GetState()
        {
            // Only an AfracoDevice carries an initialization state; any other device falls back to
            // the base State.
            AfracoDevice afracoDevice = mLCDevice as AfracoDevice;
            if ( afracoDevice != null)
            {
            // While booting with the door opened, the door reads as Open whatever the base State
            // reports.
            if (afracoDevice.InitializationState == AfracoInitializationState.BootProcessOngoingDoorOpened)
                return DoorState.Open;
            }
            else
                return base.GetState();
            return base.GetState();
        }
        #endregion
    }
}
