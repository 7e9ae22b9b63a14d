namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.Houdini
{
    /// <summary>
    /// Defines the well plate rooms.
    /// </summary>
    public enum Room
    {
        /// <summary>
        /// No room, or Unspecified room.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// Front Room.
        /// </summary>
        Front = 1,

        /// <summary>
        /// Back Room.
        /// </summary>
        Back = 2,
    }
}
