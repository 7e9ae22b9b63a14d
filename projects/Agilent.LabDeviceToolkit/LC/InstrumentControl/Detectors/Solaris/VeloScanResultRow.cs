namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

/// <summary>
/// A data point retrieved during a fine scan of the detector.
/// </summary>
/// <param name="GratingPosition">The position of the grating.</param>
/// <param name="Nm">The wavelength - only relevant for velo scan, not microstep scan</param>
/// <param name="Sample">The raw sample data.</param>
/// <param name="Reference">The reference data.</param>
public class VeloScanResultRow(int GratingPosition, double? Nm, double Sample, double Reference)
{
    /// <summary>
    /// Gets the position of the grating at the time of the data point.
    /// </summary>
    public int GratingPosition { get; } = GratingPosition;

    /// <summary>
    /// Gets the wavelength in nanometers if velo scan, else <see langword="null"/>.
    /// </summary>
    public double? Nm { get; } = Nm;

    /// <summary>
    /// Gets the raw sample data at the time of the data point.
    /// </summary>
    public double Sample { get; } = Sample;

    /// <summary>
    /// Gets the reference data at the time of the data point.
    /// </summary>
    public double Reference { get; } = Reference;

    /// <summary>
    /// Nm is omitted from the text even when it is set.
    /// </summary>
    public override string ToString()
    {
        return $"Grating Position: {this.GratingPosition}, Sample: {this.Sample}, Reference: {this.Reference}";
    }
}
