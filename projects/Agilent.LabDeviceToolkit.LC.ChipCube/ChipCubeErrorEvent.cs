/*
 * Gives names to numeric chip cube error codes, so a raw code can be cast to a readable member.
 * Unknown is zero, the enum's default value.
 */
namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
  public enum ChipCubeErrorEvent
  {
    Unknown = 0,

    MoveInhibitWhileMoving = 5500,
    ChipTagNotFound = 5501,
    OperatingLeverEncounteredProblemWhileMoving = 5502,
    ChipWithdrawDriveEncounteredProblemWhileMoving = 5503,
    MultiTipDriveEncounteredProblemWhileMoving = 5504,
    ClampDriveEncounteredProblemWhileMoving = 5505,
    InnerRotorSwitchToRequestedTargetPositionFailed = 5506,
    /// <summary>
    /// No member uses 5507, so casting 5507 gives a value with no name.
    /// </summary>
    OuterRotorSwitchToRequestedTargetPositionFailed = 5508,
    SeparationPumpPressureWaitTimeout = 5509,
    ValvePositionMismatch = 5510,

    ChipTypeUnknown = 5511,
  }
}
