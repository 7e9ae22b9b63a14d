/*
 * Gives names to numeric state codes. Unknown is the zero default, and members are not listed in
 * numeric order.
 */
namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
  public enum ChipCubeStateEvent
  {
    Unknown = 0,

    UnloadPosition = 5455,
    StandbyPosition = 5456,
    NewChipWasLoaded = 5405,
    OperatePosition = 5457,
    NoTrappingInProgress = 5459,
    TrappingInProgress = 5760
  }
}
