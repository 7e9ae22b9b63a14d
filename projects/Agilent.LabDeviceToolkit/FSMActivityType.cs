namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// The activity types that a state can be engaged in.
    /// </summary>
    public enum FSMActivityType
    {
        /// <summary>
        /// Actvity has never been engaged on this state. 
        /// </summary>
        NotStarted = 0,

        /// <summary>
        /// Idle activity executed right before this state transitions to another.
        /// </summary>
        Idle = 1,

        /// <summary>
        /// Transitioning activity executed during this state.  
        /// </summary>
        Transitioning = 2,

        /// <summary>
        /// Busy activity executed during this state.
        /// </summary>
        Busy = 3,

        /// <summary>
        /// Actviity finished and timed or condition based transitions were performed.  
        /// </summary>
        Finished = 4
    }
}
