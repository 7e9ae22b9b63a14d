namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

using System.Collections.Generic;
using System;

/// <summary>
/// Represents the result of the `SolnpQuadraticFit` optimization.
/// </summary>
public class SolnpQuadraticFitResult
{
    /// <summary>
    /// Gets the excitation fit result.
    /// </summary>
    public SolnpQuadraticFit.OptimizationResult ExFitResult { get; internal set; }

    /// <summary>
    /// Gets the emission fit result.
    /// </summary>
    public SolnpQuadraticFit.OptimizationResult EmFitResult { get; internal set; }

    /// <summary>
    /// Gets the zero offset for excitation in steps.
    /// </summary>
    public int ExZeroOffset { get; internal set; }

    /// <summary>
    /// Gets the excitation parameters as [a, b, c] from the quadratic fit y = ax^2 + bx + c.
    /// </summary>
    public double[] ExParameters => new[]
    {
        this.ExFitResult.Parameters[2],
        this.ExFitResult.Parameters[1],
        this.ExFitResult.Parameters[0]
    };

    /// <summary>
    /// Gets the zero offset for emission in steps.
    /// </summary>
    public int EmZeroOffset { get; internal set; }

    /// <summary>
    /// Gets the emission parameters as [a, b, c] from the quadratic fit y = ax^2 + bx + c.
    /// </summary>
    public double[] EmParameters => new[]
    {
        this.EmFitResult.Parameters[2],
        this.EmFitResult.Parameters[1],
        this.EmFitResult.Parameters[0]
    };

    /// <summary>
    /// ExParameters and EmParameters are already ordered [a, b, c], which matches the (A, B, C)
    /// parameter order of the constructor. Validation of the zero offsets applies here too.
    /// </summary>
    public GratingCalibration ToGratingCalibration() => new(
        this.ExZeroOffset, this.ExParameters[0], this.ExParameters[1], this.ExParameters[2],
        this.EmZeroOffset, this.EmParameters[0], this.EmParameters[1], this.EmParameters[2]);

    /// <summary>
    /// Gets the Raman peak positions refined during the optimization process.
    /// </summary>
    public Dictionary<string, SolnpRamanRefinedPosition> RamanPeakPositions { get; internal set; } = new();
}

public class SolnpRamanRefinedPosition
{
    public double ExTarget { get; internal set; }
    public double EmTarget { get; internal set; }
    public double ExActual { get; internal set; }
    public double EmActual { get; internal set; }
    /// <summary>
    /// These are absolute differences, so they show how far the actual value is from the target but
    /// not in which direction.
    /// </summary>
    public double ExDiff => Math.Abs(this.ExActual - this.ExTarget);
    public double EmDiff => Math.Abs(this.EmActual - this.EmTarget);
}
