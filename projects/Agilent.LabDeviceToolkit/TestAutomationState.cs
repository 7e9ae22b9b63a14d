namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// enum of all the states that a test can be in
    /// </summary>
    public enum TestAutomationState
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Inactive
        /// </summary>
        Inactive = 1,

        /// <summary>
        /// Activating
        /// </summary>
        Activating = 2,

        /// <summary>
        /// Active
        /// </summary>
        Active = 3,

        /// <summary>
        /// Starting
        /// </summary>
        Starting = 4,

        /// <summary>
        /// Running
        /// </summary>
        Running = 5,

        /// <summary>
        /// Finishing
        /// </summary>
        Finishing = 6,

        /// <summary>
        /// Releasing
        /// </summary>
        Releasing = 7,
    }
}
