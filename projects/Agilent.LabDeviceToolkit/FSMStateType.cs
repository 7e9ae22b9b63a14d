namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// The state type that the state is defined by.
    /// </summary>
    public enum FSMStateType
    {
        /// <summary>
        /// The initial state object.
        /// </summary>
        InitialState = 0,

        /// <summary>
        /// A standard state object.
        /// </summary>
        State = 1,

        /// <summary>
        /// A standard state object that users can not directly transition to
        /// </summary>
        IntermediateState = 2,

        /// <summary>
        /// A final state object.
        /// </summary>
        FinalState = 3
    }
}
