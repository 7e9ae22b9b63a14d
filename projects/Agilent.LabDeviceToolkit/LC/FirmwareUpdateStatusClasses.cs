/*
 * Declares int-backed enums for the LC layer: method and event kinds, call-state markers, list
 * selection styles, a ranked product level, and the step, step result, task action and task state
 * values of the firmware update process. Each member has an explicit value, so its stored or
 * compared number does not change if members are reordered.
 */
namespace Agilent.LabDeviceToolkit.LC
{
    using System.Threading;
    using Agilent.LabDeviceToolkit.IO;

    public enum EPMethod : int
    {
        None = 0,
        RealTime = 1,
    }

    public enum SelectionStyle : int
    {
        Default = 0,
        Grid = 1,
        Filled = 2,
    }

	public enum EPCallState : int
    {
        None = 0,
        Enter = 1,
        Leave = 2,
    }

	public enum EPEvent : int
    {
        None = 0,
        Automation = 1,
        Procedure = 2,
        RealTime = 3,
    }

    #region FW Update Classes
    /// <summary>
    ///  FW Update process is made of these steps
    /// </summary>
    internal enum LCFWUpdateStep : int
    {
        /// <summary>
        /// Idle is 0, so an unassigned LCFWUpdateStep field reads as Idle.
        /// </summary>
        Idle = 0,
        BootingMainSystem = 1,
        UpdatingResidentSystem = 2,
        BootingResidentSystem = 3, 
        UpdatingMainSystem = 4,
        Finished = 5,
        FinishedMain = 6,
        FinishedMainWithError = 7,
        FinishedResident = 8,
        FinishedResidentWithError = 9,
        Waiting = 10,
        Aborted = 11,
        BusyHere = 12,
        Connecting = 13,
        WaitingForSynchronization = 14
    }

    //----------------------------------------------------------------------

    internal enum LCFWUpdateStepResult : int
    {
        /// <summary>
        /// Timeout is 0, not Unknown (4), so a default LCFWUpdateStepResult reads as Timeout.
        /// </summary>
        Timeout = 0,
        Failed = 1,
        Succeeded = 2,
        InternalError = 3,
        Unknown = 4,
        DeviceReplyError = 5,
        NotConnected = 6
    }

    /// <summary>
    /// Values rise in steps of 10, so levels compare numerically; for example FSE (30) is greater
    /// than Advanced (20).
    /// </summary>
    public enum LabAdvisorProductLevel
    {
        Basic = 10,
        Advanced = 20,
        FSE = 30,
        Factory = 40,
        Dev	= 50,
    }
    //------------------------------------------------------------------------

    internal enum LCFWUpdateTaskAction : int
    {
        DoNothing = 0,
        UpdateResident = 1,
        UpdateMain = 2,
        UpdateResidentAndMain = 3,
        UpdateMainAndResident = 4,
        RepairCorruptedCANSlave = 5
    }
  
    //---------------------------------------------------------------------

    internal enum LCFWUpdateTaskState : int
    {
        /// <summary>
        /// Undefined is 0, the value of a task state that was never set.
        /// </summary>
        Undefined = 0,
        Initialized = 1,
        Running = 2,
        Finished = 3,
        FinishedWithError = 4
    }
	#endregion
}
