/*
 * Reports the door as Open while a boot with the door open is in progress, and otherwise defers to
 * the base door logic.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public class ICL_AfracoDoor : ICL_SamplerDoor
    {
        public ICL_AfracoDoor(ICL_Afraco afracoDevice) : base(afracoDevice) { }

        public override DoorState State => GetState();

        /// <summary>
        /// Each read of State queries the device's ready state through the sampler.
        /// </summary>
        private DoorState GetState()
        {
            ICL_Afraco afraco = _Sampler as ICL_Afraco;
            if (afraco != null && afraco.InitializationState == AfracoInitializationState.BootProcessOngoingDoorOpened)
            {
                return DoorState.Open;
            }
            else
            {
                return base.State;
            }
        }
    }
}
