namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    /// <summary>
    /// Base of the Chip Cube tests (pressure test, valve calibration): an LC test of the
    /// module under test, run by the test-set engine.
    /// </summary>
    public abstract class ChipCubeTest : LCBase
    {
        protected ChipCubeTest()
        {
            IsTest = true;
        }
    }
}
