namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

using System;
using System.Globalization;
using System.Text;
using Agilent.LabDeviceToolkit.IO;

/// <summary>
/// Represents grating calibration data for the detector.
/// Because of the internal translation to steps, the actual positions may differ
/// slightly from the expected ones.
/// </summary>
/// <remarks>
/// Ex Wavelength: <code>f(x) = (h3 * x^2) + (h2 * x) + h1</code>
/// Em Wavelength: <code>f(x) = (h3 * x^2) + (h2 * x) + h1</code>
/// </remarks>
public record GratingCalibration
{
    /// <summary>
    /// These are public mutable fields, so values set after construction are only checked again by
    /// an explicit Validate call.
    /// </summary>
    public int ExZeroOffsetSteps;
    public double ExA;
    public double ExB;
    public double ExC;
    public int EmZeroOffsetSteps;
    public double EmA;
    public double EmB;
    public double EmC;

    /// <summary>
    /// Initializes a new instance of the <see cref="GratingCalibration"/> record and validates it.
    /// </summary>
    /// <param name="exZeroOffsetSteps">The zero offset position for excitation in step counts <c>[0..1843200]</c>.</param>
    /// <param name="exA">The quadratic coefficient for calculating the excitation parameters. This corresponds to the <c>h3</c> coefficient of getCalibParam.</param>
    /// <param name="exB">The linear coefficient for excitation. This corresponds to the <c>h2</c> coefficient of getCalibParam.</param>
    /// <param name="exC">The constant coefficient for excitation. This corresponds to the <c>h1</c> coefficient of getCalibParam.</param>
    /// <param name="emZeroOffsetSteps">The zero offset position for emission in step counts <c>[0...1843200]</c>.</param>
    /// <param name="emA">The quadratic coefficient for calculating the emission parameters. This corresponds to the <c>h3</c> coefficient of getCalibParams.</param>
    /// <param name="emB">The linear coefficient for emission. This corresponds to the <c>h2</c> coefficient of getCalibParam.</param>
    /// <param name="emC">The constant coefficient for emission. This corresponds to the <c>h1</c> coefficient of getCalibParam.</param>
    public GratingCalibration(
        int exZeroOffsetSteps, double exA, double exB, double exC,
        int emZeroOffsetSteps, double emA, double emB, double emC)
    {
        // All fields are assigned before Validate runs, because Validate reads the fields rather
        // than the parameters.
        this.ExZeroOffsetSteps = exZeroOffsetSteps;
        this.ExA = exA;
        this.ExB = exB;
        this.ExC = exC;
        this.EmZeroOffsetSteps = emZeroOffsetSteps;
        this.EmA = emA;
        this.EmB = emB;
        this.EmC = emC;
        this.Validate();
    }

    /// <summary>
    /// Gets the null calibration (all coefficients set to 0).
    /// This clears an existing calibration on cell for temporary calibration.
    /// </summary>
    public static GratingCalibration NullCalibration => new(0, 0, 0, 0, 0, 0, 0, 0);

    /// <summary>
    /// Creates a new instance of <see cref="GratingCalibration"/> from an LCReply.
    /// </summary>
    /// <param name="reply">The LCReply to parse.</param>
    public static GratingCalibration FromReply(LCReplyData reply) => new(
        exZeroOffsetSteps: reply.GetIntParam(0),
        exA: reply.GetDoubleParam(1),
        exB: reply.GetDoubleParam(2),
        exC: reply.GetDoubleParam(3),
        emZeroOffsetSteps: reply.GetIntParam(4),
        emA: reply.GetDoubleParam(5),
        emB: reply.GetDoubleParam(6),
        emC: reply.GetDoubleParam(7));

    /// <summary>
    /// Constructs the grating calibration command.
    /// </summary>
    /// <param name="temporary">indicate whether to set calibration values permanently.</param>
    /// <returns>The constructed command string.</returns>
    internal string ToCommand(bool temporary = false)
    {
        // Grating:Cal [ExZeroOffsetSteps], [ExA], [ExB], [ExC],
        //
        //             [EmZeroOffsetSteps], [EmA], [EmB], [EmC],
        //
        //             [SecondsSince1970], [temporary]
        StringBuilder stringBuilder = new();
        stringBuilder.Append("GRAT:CAL ");
        // The ints are widened to double so one loop and one format cover all eight values. The
        // format writes up to 31 decimals with no exponent and a '.' separator, so 1.5e-7 is sent
        // as 0.00000015.
        foreach (double c in new[] { this.ExZeroOffsetSteps, this.ExA, this.ExB, this.ExC,
                                     this.EmZeroOffsetSteps, this.EmA, this.EmB, this.EmC })
        {
            stringBuilder.Append(
                c.ToString(
                    "0.###############################",
                    CultureInfo.InvariantCulture));
            // Every value, including EmC, is followed by a comma, so the timestamp can be appended
            // directly after it.
            stringBuilder.Append(",");
        }
        // Whole seconds since 1970 in UTC, truncated to uint. DateTime.UtcNow is used so the local
        // time zone does not shift the value.
        stringBuilder.Append(
            ((uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds)
                .ToString(CultureInfo.InvariantCulture));
        // The flag is appended only for temporary calibrations. Otherwise the command ends at the
        // timestamp.
        if (temporary)
        {
            stringBuilder.Append(",0");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Validates the calibration parameters to ensure they are within acceptable ranges. At the moment only zero offsets are validated.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">Thrown when the zero offsets are outside of acceptable boundaries.</exception>
    public void Validate()
    {
        // Both offsets must lie in the closed range 0 to 1843200 steps. The constructor calls this
        // method, so no instance is created with an offset outside that range.
        if (this.ExZeroOffsetSteps is < 0 or > 1843200)
        {
            throw new ArgumentOutOfRangeException(nameof(ExZeroOffsetSteps), $"Excitation zero offset steps must be between 0 and {1843200}.");
        }
        if (this.EmZeroOffsetSteps is < 0 or > 1843200)
        {
            throw new ArgumentOutOfRangeException(nameof(EmZeroOffsetSteps), $"Emission zero offset steps must be between 0 and {1843200}.");
        }
    }

}
