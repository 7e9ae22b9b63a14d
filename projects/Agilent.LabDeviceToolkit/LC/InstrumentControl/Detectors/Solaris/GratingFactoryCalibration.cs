namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

using Newtonsoft.Json;

/// <summary>
/// Factory calibration data for the gratings.
/// This data describes a physical property of the grating and acts as a starting point for calibration.
/// </summary>
public class GratingFactoryCalibration
{

    /// <summary>
    /// Gets or sets the diffraction order for the most recent assembly.
    /// </summary>
    public int DiffracOrder { get; set; }

    /// <summary>
    /// Gets or sets the groves per meter for the most recent assembly.
    /// </summary>
    public double GroovesPerM { get; set; }

    /// <summary>
    /// Gets or sets the slits angle in radians for the most recent assembly.
    /// </summary>
    public double SlitsAngleInRad { get; set; }

    /// <summary>
    /// Gets or sets the micro step offset to 0th order for the most recent assembly.
    /// </summary>
    public int UStepOffsetTo0Order { get; set; }


    /// <summary>
    /// Gets or sets the number of micro steps per revolution for the most recent assembly.
    /// </summary>
    public int UStepsPerRot { get; set; }

    /// <summary>
    /// Creates a new instance of <see cref="GratingFactoryCalibration"/> from its JSON representation.
    /// </summary>
    /// <param name="json">The JSON text to parse.</param>
    internal static GratingFactoryCalibration FromJson(string json)
    {
        // Unknown JSON members are ignored. A missing or null value leaves the property at its
        // default, for example 0 for DiffracOrder.
        return JsonConvert.DeserializeObject<GratingFactoryCalibration>(json, new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
        });
    }
}
