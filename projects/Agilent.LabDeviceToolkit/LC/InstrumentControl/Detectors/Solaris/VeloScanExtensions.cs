using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

/// <summary>
/// Peak finding and signal checks over scan rows.
/// </summary>
internal static class VeloScanExtensions
{
    /// <summary>
    /// Analyzes the reference intensity scan data to find the grating position that maximizes reference intensity.
    /// Uses a sliding window parabolic fit to identify the peak.
    /// </summary>
    /// <param name="scanResult">The reference scan result data containing grating positions and reference intensities</param>
    /// <returns>The grating position (as integer) that produces maximum reference intensity based on parabolic fitting</returns>
    /// <remarks>
    /// The function uses a windowed parabolic fitting approach:
    /// 1. Converts scan result data to arrays for processing
    /// 2. Finds the position with maximum reference intensity
    /// 3. Defines a 11-point window around the maximum (5 points before and after)
    /// 4. Handles edge cases where the window would extend beyond array bounds by clamping start index to 0
    /// 5. Fits a parabola to the intensity data within this window to find the true maximum
    /// 6. Rounds the calculated position to the nearest integer grating position
    /// This approach is more robust than simple maximum finding as it accounts for noise in the data.
    /// </remarks>
    public static int MaxRefPositionParabolaFit(this IReadOnlyCollection<VeloScanResultRow> scanResult)
    {
        // Both arrays come from the same enumeration order, so their indices refer to the same
        // row.
        var scanResultArray = scanResult.Select(p => p.GratingPosition).ToArray();
        var intensity = scanResult.Select(p => p.Reference).ToArray();

        // Find index with the global maximum
        var maxIdx = Array.IndexOf(intensity, intensity.Max());

        // Define a sliding window around maxIdx
        var x = scanResultArray.Skip(Math.Max(0, maxIdx - 5)).Take(11).ToArray();

        // The window start is clamped only at the low end. Example: maxIdx 2 gives indices 0 to
        // 10, so the peak is off-centre. Near the end, Take returns fewer than 11 points, and
        // fewer than 3 makes FitParabola throw. For a tied maximum, IndexOf picks the first
        // occurrence.
        var y = intensity.Skip(Math.Max(0, maxIdx - 5)).Take(11).ToArray();

        // Grating positions go into the fit unshifted, so large positions give large power sums.
        var coef = ParabolaFit.FitParabola(Array.ConvertAll(x, v => (double)v), y);
        // Math.Round defaults to rounding halves to even, so a vertex at 10.5 gives 10 and one at
        // 11.5 gives 12.
        return (int)Math.Round(ParabolaFit.GetVertexX(coef));
    }

    public static bool HasPmtOverrun(this IReadOnlyCollection<VeloScanResultRow> scanResult)
    {
        // The threshold is inclusive: a sample exactly at the limit counts as overrun.
        return scanResult.Any(rr => rr.Sample >= 47144);
    }

    public static void EnsureNoPmtOverrun(this IReadOnlyCollection<VeloScanResultRow> scanResult, string message = "PMT Overrun")
    {
        if (scanResult.HasPmtOverrun())
        {
            throw new PMTSaturatedException(message);
        }

        // For an empty collection Any returns false, so this Max call throws
        // InvalidOperationException.
        Console.WriteLine($"No PMT overrun detected in scan result. max value is: {scanResult.Max(r => r.Sample)}");
    }

    /// <summary>
    /// Analyzes the sample intensity scan data to find the grating position that maximizes sample intensity.
    /// Uses a sliding window parabolic fit to identify the peak.
    /// </summary>
    /// <param name="scanResult">The sample scan result data containing grating positions and sample intensities</param>
    /// <returns>The grating position (as integer) that produces maximum sample intensity based on parabolic fitting</returns>
    /// <remarks>
    /// The function uses a windowed parabolic fitting approach:
    /// 1. Converts scan result data to arrays for processing
    /// 2. Finds the position with maximum sample intensity
    /// 3. Defines a 11-point window around the maximum (5 points before and after)
    /// 4. Handles edge cases where the window would extend beyond array bounds by clamping start index to 0
    /// 5. Fits a parabola to the intensity data within this window to find the true maximum
    /// 6. Rounds the calculated position to the nearest integer grating position
    /// This approach is more robust than simple maximum finding as it accounts for noise in the data.
    /// </remarks>
    public static int MaxSamplePositionParabolaFit(this IReadOnlyCollection<VeloScanResultRow> scanResult)
    {
        var scanResultArray = scanResult.Select(p => p.GratingPosition).ToArray();
        var intensity = scanResult.Select(p => p.Sample).ToArray();

        // Find index with the global maximum
        var maxIdx = Array.IndexOf(intensity, intensity.Max());

        // Define a sliding window around maxIdx
        var x = scanResultArray.Skip(Math.Max(0, maxIdx - 5)).Take(11).ToArray();

        // This uses the same windowing as the reference fit, applied to the Sample values.
        var y = intensity.Skip(Math.Max(0, maxIdx - 5)).Take(11).ToArray();

        var coef = ParabolaFit.FitParabola(Array.ConvertAll(x, v => (double)v), y);
        return (int)Math.Round(ParabolaFit.GetVertexX(coef));
    }

    /// <summary>
    /// Gets statistics about the reference scan result including min, max, and ratio.
    /// </summary>
    /// <param name="scanResult">The reference scan result data</param>
    /// <returns>A tuple containing (minRef, maxRef, ratio)</returns>
    /// <exception cref="ArgumentException">Thrown when scanResult is null or empty</exception>
    public static (double minRef, double maxRef, double ratio) GetRefScanStatistics(this IReadOnlyCollection<VeloScanResultRow> scanResult)
    {
        // Each row is enumerated twice below, once for Min and once for Max, so the collection
        // must stay the same between those passes.
        if (scanResult == null || scanResult.Count == 0)
        {
            throw new ArgumentException("Scan result is null or empty", nameof(scanResult));
        }

        var minRef = scanResult.Min(r => r.Reference);
        var maxRef = scanResult.Max(r => r.Reference);

        // A positive minimum is required before dividing. A zero minimum would give an infinite or
        // NaN ratio, and a negative one a meaningless ratio.
        if (minRef <= 0)
        {
            throw new InvalidOperationException($"Scan result contains non-positive reference values. Minimum reference value: {minRef}");
        }

        var ratio = maxRef / minRef;

        return (minRef, maxRef, ratio);
    }

    public static void SanityCheckZeroOrderExRef(this IReadOnlyCollection<VeloScanResultRow> scanResult, string procedureName = "Procedure")
    {
        // The lower bound for the scan's peak reference intensity.
        const double minMaxRefIntensity = 5e5;

        // The peak must stand out from the lowest point by at least this factor.
        const double singleMaxThenZeroMinRefRatio = 1.5;

        var scanStats = GetRefScanStatistics(scanResult);

        // The intensity check runs before the ratio check, so a weak scan reports intensity even
        // if its ratio is also low.
        if (scanStats.maxRef < minMaxRefIntensity)
        {
            throw new InvalidOperationException(
                $"{procedureName} failed during EX zero order scan because the maximum reference intensity {scanStats.maxRef} is below the required minimum of {minMaxRefIntensity} at low reference gain.");
        }

        // Example: max 6e5 and min 5e5 give a ratio of 1.2, which fails even though the intensity
        // check passed.
        if (scanStats.ratio < singleMaxThenZeroMinRefRatio)
        {
            throw new InvalidOperationException(
                $"{procedureName} failed during EX zero order scan because the ratio of maximum to minimum reference intensity {scanStats.ratio} is below the required minimum of {singleMaxThenZeroMinRefRatio} at low reference gain.");
        }
    }
}
