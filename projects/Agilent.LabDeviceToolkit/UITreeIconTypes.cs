namespace Agilent.LabDeviceToolkit
{
    // This enum is used by the Unit Test UI Trees to determine what default icons to display for tests.
    internal enum UITreeIconTypes
    {
        /// <summary>
        /// Values are used as icon indexes by the UI trees, so keep their order.
        /// </summary>
        Blank = 0,
        Complete = 1,
        Error = 2,
        Warning = 3,
        Invalid = 4,
        InProgress = 5
    }
}
