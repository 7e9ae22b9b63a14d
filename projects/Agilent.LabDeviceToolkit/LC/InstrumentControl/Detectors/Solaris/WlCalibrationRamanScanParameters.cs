/*
 * Holds one Raman calibration scan's emission and excitation ranges with a shared step, and turns
 * them into a rectangular 3D scan.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

internal record WlCalibrationRamanScanParameters
{
    public string Name { get; set; }
    public bool UseForModelFit { get; set; }
    public int EmFrom { get; set; }
    public int EmTo { get; set; }
    public int ExFrom { get; set; }
    public int ExTo { get; set; }
    public int Step { get; set; }
    public double ExpectedEmNm { get; set; }
    public double ExpectedExNm { get; set; }

    public ScanParameters To3DScanParameters(TimeSpan acquisitionTimePerPoint = default)
    {
        // Step sets both axes' spacing; a zero time, the parameter default, becomes 10 ms per
        // point.
        return ScanParameters.CreateRectangular3DScan(EmFrom, EmTo, Step, ExFrom, ExTo, Step,
            acquisitionTimePerPoint == default ? TimeSpan.FromMilliseconds(10) : acquisitionTimePerPoint, false);
    }
}
