namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents the parameters for a scan of the sample.
/// </summary>
/// <param name="FromEm">The starting emission wavelength of the scan.</param>
/// <param name="ToEm">The end emission wavelength of the scan.</param>
/// <param name="IncrementEm">The emission wavelength increment steps.</param>
/// <param name="FromExShort">The starting short excitation wavelength of the scan.</param>
/// <param name="ToExShort">The end short excitation wavelength of the scan.</param>
/// <param name="FromExLong">The starting long excitation wavelength of the scan.</param>
/// <param name="ToExLong">The end long excitation wavelength of the scan.</param>
/// <param name="IncrementEx">The excitation wavelength increment steps.</param>
/// <param name="AcquisitionTimePerPoint">The time to spend per wavelength step.</param>
/// <param name="IsStepScan">
/// Indicates whether to step the scan or swing it to the requested position.</param>
public record ScanParameters(
    int FromEm,
    int ToEm,
    int IncrementEm,
    int FromExShort,
    int ToExShort,
    int FromExLong,
    int ToExLong,
    int IncrementEx,
    TimeSpan AcquisitionTimePerPoint,
    bool IsStepScan = false)
{
    /// <summary>
    /// The positional values are re-declared as settable properties, so the parameters can be
    /// changed after creation. They are not checked until ValidateParameters is called.
    /// </summary>
    public int FromEm { get; set; } = FromEm;
    public int ToEm { get; set; } = ToEm;
    public int IncrementEm { get; set; } = IncrementEm;
    public int FromExShort { get; set; } = FromExShort;
    public int ToExShort { get; set; } = ToExShort;
    public int FromExLong { get; set; } = FromExLong;
    public int ToExLong { get; set; } = ToExLong;
    public int IncrementEx { get; set; } = IncrementEx;
    public TimeSpan AcquisitionTimePerPoint { get; set; } = AcquisitionTimePerPoint;
    public bool IsStepScan { get; set; } = IsStepScan;

    /// <summary>
    /// Helper method to generate the parameters for an ExScan. In an ExScan, the emission wavelength is fixed while the excitation wavelength is scanned.
    /// The short wavelength is used for both SHPCW and PCW scanning.
    /// </summary>
    /// <param name="em">The wavelength to scan for emission.</param>
    /// <param name="exFrom">The starting wavelength to scan for excitation.</param>
    /// <param name="exTo">The end wavelength to scan for excitation.</param>
    /// <param name="exIncrement">The wavelength increment for each scan.</param>
    /// <param name="acquisitionTimePerPoint">The time for and acquisition at each wavelength point.</param>
    /// <param name="isStepScan">Indicates whether the gratings are stepped or moved continuously.</param>
    public static ScanParameters CreateExcitationScan(int em, int exFrom, int exTo, int exIncrement, TimeSpan acquisitionTimePerPoint, bool isStepScan = false)
        => new(FromEm: em, ToEm: em + 1, IncrementEm: 2, FromExShort: exFrom, ToExShort: exTo, FromExLong: exFrom, ToExLong: exTo, IncrementEx: exIncrement, acquisitionTimePerPoint, isStepScan);

    /// <summary>
    /// Helper method to generate the parameters for an EmScan. In an EmScan, the excitation wavelength is fixed while the emission wavelength is scanned.
    /// The short wavelength is used for both SHPCW and PCW scanning.
    /// </summary>
    /// <param name="ex">The wavelength to scan for excitation.</param>
    /// <param name="emFrom">The starting wavelength to scan for emission.</param>
    /// <param name="emTo">The end wavelength to scan for emission.</param>
    /// <param name="emIncrement">The wavelength increment for each scan.</param>
    /// <param name="acquisitionTimePerPoint">The time for and acquisition at each wavelength point.</param>
    /// <param name="isStepScan">Indicates whether the gratings are stepped or moved continuously.</param>
    public static ScanParameters CreateEmissionScan(int ex, int emFrom, int emTo, int emIncrement, TimeSpan acquisitionTimePerPoint, bool isStepScan = false)
        => new(FromEm: emFrom, ToEm: emTo, IncrementEm: emIncrement, FromExShort: ex, ToExShort: ex + 1, FromExLong: ex, ToExLong: ex + 1, IncrementEx: 2, acquisitionTimePerPoint, isStepScan);

    /// <summary>
    /// Helper method to generate the parameters for a rectangular 3D scan. In a rectangular 3D scan, both excitation and emission wavelengths are scanned,
    /// with the short and long wavelengths for excitation scanned in one swing such that the short and long scan is continuous.
    /// </summary>
    /// <param name="emFrom">The starting wavelength to scan for emission.</param>
    /// <param name="emTo">The end wavelength to scan for emission.</param>
    /// <param name="emIncrement">The wavelength increment for each step of emission.</param>
    /// <param name="exFrom">The starting wavelength to scan for excitation.</param>
    /// <param name="exTo">The end wavelength to scan for excitation.</param>
    /// <param name="exIncrement">The wavelength increment for each scan.</param>
    /// <param name="acquisitionTimePerPoint">The time for and acquisition at each wavelength point.</param>
    /// <param name="isStepScan">Indicates whether the gratings are stepped or moved continuously.</param>
    public static ScanParameters CreateRectangular3DScan(int emFrom, int emTo, int emIncrement, int exFrom, int exTo, int exIncrement, TimeSpan acquisitionTimePerPoint, bool isStepScan = false)
        => new(FromEm: emFrom, ToEm: emTo, IncrementEm: emIncrement, FromExShort: exFrom, ToExShort: exTo, FromExLong: exFrom, ToExLong: exTo, IncrementEx: exIncrement, acquisitionTimePerPoint, isStepScan);

    /// <summary>
    /// Gets a value indicating whether the scan is a 3D scan.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore()]
    public bool IsRectangular3DScan => ((this.ToEm - this.FromEm) >= this.IncrementEm) && ((this.ToExShort - this.FromExShort) >= this.IncrementEx) && ((this.ToExLong - this.FromExLong) >= this.IncrementEx);

    /// <summary>
    /// Validates the scan parameters to make sure that they are within acceptable ranges.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when any parameter is out of valid range.</exception>
    internal void ValidateParameters()
    {
        // Validate wavelength ranges (200-1200 nm)
        ScanParameters.EnsureWLValid(this.IsStepScan, this.FromEm, "FromEm");
        // Every wavelength must be in 200..1200 nm unless IsStepScan is set. In that case all of
        // them are accepted.
        ScanParameters.EnsureWLValid(this.IsStepScan, this.ToEm, "ToEm");
        ScanParameters.EnsureWLValid(this.IsStepScan, this.FromExShort, "FromExShort");
        ScanParameters.EnsureWLValid(this.IsStepScan, this.ToExShort, "ToExShort");
        ScanParameters.EnsureWLValid(this.IsStepScan, this.FromExLong, "FromExLong");
        ScanParameters.EnsureWLValid(this.IsStepScan, this.ToExLong, "ToExLong");

        // A zero increment would make the Points and Extract loops never advance, and it would
        // divide by zero in the index math.
        if (this.IncrementEx <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(this.IncrementEx), "Increment must be greater than 0");
        }
        if (this.IncrementEm <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(this.IncrementEm), "Increment must be greater than 0");
        }
        // Equal From and To values are allowed. The single-wavelength helpers use To = From + 1
        // with increment 2 instead, which still yields only one point.
        if (this.FromEm > this.ToEm)
        {
            throw new ArgumentOutOfRangeException(nameof(this.FromEm), "FromEm must be less than or equal to ToEm");
        }
        if (this.FromExShort > this.ToExShort)
        {
            throw new ArgumentOutOfRangeException(nameof(this.FromExShort), "FromExShort must be less than or equal to ToExShort");
        }
        if (this.FromExLong > this.ToExLong)
        {
            throw new ArgumentOutOfRangeException(nameof(this.FromExLong), "FromExLong must be less than or equal to ToExLong");
        }
        // A positive value below 1 ms passes this check but becomes 0 in the command, because
        // GetScanCommand truncates the milliseconds.
        if (this.AcquisitionTimePerPoint.TotalMilliseconds <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(this.AcquisitionTimePerPoint), "Acquisition time per point must be greater than 0ms");
        }
    }

    /// <summary>
    /// The parameter name is passed in so the thrown exception names the offending field.
    /// </summary>
    private static void EnsureWLValid(bool stepScan, int wl, string parameterName)
    {
        if (stepScan)
        {
            // Step scans are allowed to be outside the normal range as to allow for the diffraction order calibrating
            return;
        }
        if (wl is < 200 or > 1200)
        {
            throw new ArgumentOutOfRangeException(parameterName, "Wavelength must be between 200 nm and 1200 nm");
        }
    }

    /// <summary>
    /// Gets the scan command based on the current parameters.
    /// </summary>
    /// <returns>The command string for the scan.</returns>
    internal string GetScanCommand()
    {
        // ~SCAN:SELECT [FromEm],[ToEm],[IncrementEm],
        //              [FromExShort],[ToExShort],
        //              [FromExLong],[ToExLong],[IncrementEx],
        //              [Time ms]
        var isStep = this.IsStepScan ? ":STEP" : "";
        // The step variant only changes the keyword to ~SCAN:SELECT:STEP. The argument order
        // matches the layout comment above.
        return $"~SCAN:SELECT{isStep} {this.FromEm},{this.ToEm},{this.IncrementEm}," +
               $"{this.FromExShort},{this.ToExShort}," +
               $"{this.FromExLong},{this.ToExLong},{this.IncrementEx}," +
               $"{(ulong)this.AcquisitionTimePerPoint.TotalMilliseconds}";
    }

    public override string ToString()
    {
        return $"ScanParameters: Em({this.FromEm}-{this.ToEm} by {this.IncrementEm}), " +
               $"ExShort({this.FromExShort}-{this.ToExShort}), ExLong({this.FromExLong}-{this.ToExLong} by {this.IncrementEx}), " +
               $"PerPointMs: {this.AcquisitionTimePerPoint.TotalMilliseconds}ms, " +
               $"{(this.IsStepScan ? "StepScan" : "WlScan")}";
    }
}

/// <summary>
/// Represents the result of a scan of the sample.
/// The SampleRaw and RefRaw are 1D arrays representing the flattened 2D matrix
/// of the scan results, where each row corresponds to a unique Em position and each column corresponds to a unique Ex position.
/// MxN matrix given by Em and Ex respectively. The flattened data assumes row major order where each row is fixed Em and iterates through
/// Ex values.
///
/// To access data: for any em index i and ex index j, look at index (width * i + j), where width is the number of Ex positions.
/// </summary>
public class ScanResult
{
    /// <summary>
    /// Only for deserialization
    /// </summary>
    internal ScanResult()
    {

    }

    /// <summary>
    /// The arrays are stored as given, without a length check. A size mismatch shows up later, in
    /// the matrix conversion or as an index error in Points.
    /// </summary>
    internal ScanResult(ScanParameters scanParameters, double[] sampleRaw, double[]? refRaw)
    {
        ScanParameters = scanParameters;
        SampleRaw = sampleRaw;
        RefRaw = refRaw;
    }

    /// <summary>
    /// The parameters used for the scan.
    /// </summary>
    public ScanParameters ScanParameters { get; internal set; }

    /// <summary>
    /// The raw sample data as a flattened 2D matrix (MxN), where M is the number of
    /// emission wavelengths and N is the number of excitation wavelengths.
    /// </summary>
    public double[] SampleRaw { get; internal set; }

    /// <summary>
    /// The raw reference data as a flattened 2D matrix (MxN), where M is the number of
    /// emission wavelengths and N is the number of excitation wavelengths.
    /// </summary>
    public double[]? RefRaw { get; internal set; }

    /// <summary>
    /// An enumerable of all scan result points.
    /// </summary>
    public IEnumerable<ScanResultPoint> Points
    {
        // The Ex axis is taken only from the short-excitation range. The long-excitation fields
        // play no part in indexing.
        get
        {
            // With From = 300, To = 301 and increment 2, only em = 300 is produced, so the
            // single-wavelength helpers yield exactly one row.
            for (int em = this.ScanParameters.FromEm; em <= this.ScanParameters.ToEm; em += this.ScanParameters.IncrementEm)
            {
                for (int ex = this.ScanParameters.FromExShort; ex <= this.ScanParameters.ToExShort; ex += this.ScanParameters.IncrementEx)
                {
                    int emIndex = (em - this.ScanParameters.FromEm) / this.ScanParameters.IncrementEm;
                    int exIndex = (ex - this.ScanParameters.FromExShort) / this.ScanParameters.IncrementEx;
                    // Row-major index computed from the full original width. For example, Ex
                    // 250..260 by 5 gives width 3, so em index 1 and ex index 2 map to 1*3+2 = 5.
                    int index = (emIndex * (((this.ScanParameters.ToExShort - this.ScanParameters.FromExShort) / this.ScanParameters.IncrementEx) + 1)) + exIndex;

                    yield return new ScanResultPoint
                    {
                        Em = em,
                        Ex = ex,
                        Sample = this.SampleRaw[index],
                        Ref = this.RefRaw?[index],
                    };
                }
            }
        }
    }

    /// <summary>
    /// The sample matrix must exist, so a null result is turned into an exception. Any length
    /// mismatch already throws earlier, inside the conversion.
    /// </summary>
    public double[,] DataMatrixSample => OneDTo2DDataMatrix(this.SampleRaw) ?? throw new Exception("Internal error, SampleRaw is null!");

    public double[,]? DataMatrixRef => OneDTo2DDataMatrix(this.RefRaw);

    /// <summary>
    /// Returns null for null input. The result is indexed [ex, em]: the first dimension is width
    /// (Ex count) and the second is height (Em count).
    /// </summary>
    private double[,]? OneDTo2DDataMatrix(double[]? data)
    {
        if (data is null)
        {
            return null;
        }

        // Integer division drops any remainder. With Ex 250..262 by 5 the width is 3, so a point
        // at 262 does not exist.
        int width = ((this.ScanParameters.ToExShort - this.ScanParameters.FromExShort) / this.ScanParameters.IncrementEx) + 1;
        int height = ((this.ScanParameters.ToEm - this.ScanParameters.FromEm) / this.ScanParameters.IncrementEm) + 1;

        // The flattened length must equal width*height exactly, otherwise the index math would
        // read the wrong cells.
        if ((width * height) != data.Length)
        {
            throw new InvalidOperationException($"DataRaw length {data.Length} does not match expected size {height} * {width} = {height * width} from ScanParameters: {this.ScanParameters}");
        }

        double[,] dataMatrix = new double[width, height];
        for (int row = 0; row < width; row++)
        {
            for (int col = 0; col < height; col++)
            {
                // The source is row-major by Em, so Em index col and Ex index row are read from
                // col*width+row.
                int index = col * width + row;
                dataMatrix[row, col] = data[index];
            }
        }
        return dataMatrix;
    }

    /// <summary>
    /// Extracts sub-data from the scan result.
    /// </summary>
    /// <param name="emStart">Emission starting wavelength in the range close interval [ScanParameters.FromEm, ScanParameters.ToEm].</param>
    /// <param name="emStop">Emission stopping wavelength in the range close interval [ScanParameters.FromEm, ScanParameters.ToEm].</param>
    /// <param name="exStart">Excitation starting wavelength in the range close interval [ScanParameters.FromExShort, ScanParameters.ToExShort].</param>
    /// <param name="exStop">Excitation stopping wavelength in the range close interval [ScanParameters.FromExShort, ScanParameters.ToExShort].</param>
    /// <returns>A new ScanResult containing the extracted data.</returns>
    /// <exception cref="NotSupportedException">Thrown when the scan is not of rectangular 3D type.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when wavelength ranges are invalid.</exception>
    /// <exception cref="ArgumentException">Thrown when wavelength ranges are not valid data points in the current scan.</exception>
    public ScanResult Extract(int emStart, int emStop, int exStart, int exStop)
    {
        // This needs Em and both Ex ranges to span more than one value. A 2D scan built with the
        // single-wavelength helpers is rejected.
        if (!this.ScanParameters.IsRectangular3DScan)
        {
            throw new NotSupportedException("Extract is only supported for rectangular scans!");
        }

        ScanParameters originalParams = this.ScanParameters;

        // Validate wavelength ranges are within the scan bounds
        if (emStart < originalParams.FromEm || emStop > originalParams.ToEm || emStart > emStop)
        {
            throw new ArgumentOutOfRangeException(nameof(emStart), $"emStart: {emStart}, emStop: {emStop}, ScanParameters: {originalParams}");
        }

        if (exStart < originalParams.FromExShort || exStop > originalParams.ToExShort || exStart > exStop)
        {
            throw new ArgumentOutOfRangeException(nameof(exStart), $"exStart: {exStart}, exStop: {exStop}, ScanParameters: {originalParams}");
        }

        // Validate that the requested ranges align with emission and excitation available data points
        if ((emStart - originalParams.FromEm) % originalParams.IncrementEm != 0 ||
           (emStop - originalParams.FromEm) % originalParams.IncrementEm != 0 ||
           (exStart - originalParams.FromExShort) % originalParams.IncrementEx != 0 ||
           (exStop - originalParams.FromExShort) % originalParams.IncrementEx != 0)
        {
            throw new ArgumentException($"emStart: {emStart}, emStop: {emStop}" +
                            $", exStart: {exStart}, exStop: {exStop}" +
                            $" must be part of the source data defined by ScanParameters: {originalParams}");
        }

        // Calculate new dimensions
        int newEmCount = ((emStop - emStart) / originalParams.IncrementEm) + 1;
        // Both bounds are inclusive, so 300..310 by 5 gives 3 points.
        int newExCount = ((exStop - exStart) / originalParams.IncrementEx) + 1;

        // Extract sample data
        double[] extractedSample = new double[newEmCount * newExCount];
        double[]? extractedRef = null;
        // The reference buffer is only created when reference data exists, so the result keeps the
        // same null state for Ref.
        if (this.RefRaw != null)
        {
            extractedRef = new double[newEmCount * newExCount];
        }

        for (int em = emStart; em <= emStop; em += originalParams.IncrementEm)
        {
            for (int ex = exStart; ex <= exStop; ex += originalParams.IncrementEx)
            {
                // Calculate original data index
                int emIndex = (em - originalParams.FromEm) / originalParams.IncrementEm;
                int exIndex = (ex - originalParams.FromExShort) / originalParams.IncrementEx;
                // The stride is the full original width, not the extracted width, because the
                // source array keeps its original layout.
                int originalIndex = (emIndex * (((originalParams.ToExShort - originalParams.FromExShort) / originalParams.IncrementEx) + 1)) + exIndex;

                // Calculate new data index
                int newEmIndex = (em - emStart) / originalParams.IncrementEm;
                int newExIndex = (ex - exStart) / originalParams.IncrementEx;
                // The destination uses the new, narrower width, so the output is again a dense
                // row-major matrix.
                int newIndex = (newEmIndex * newExCount) + newExIndex;

                // Copy data
                extractedSample[newIndex] = this.SampleRaw[originalIndex];
                if (this.RefRaw != null && extractedRef != null)
                {
                    extractedRef[newIndex] = this.RefRaw[originalIndex];
                }
            }
        }

        // The long-excitation range is set to the extracted short range, so the result stays
        // consistent with how the short range indexes data.
        return new ScanResult(new ScanParameters(emStart, emStop, originalParams.IncrementEm, exStart, exStop, exStart, exStop, originalParams.IncrementEx, originalParams.AcquisitionTimePerPoint, IsStepScan: originalParams.IsStepScan), extractedSample, extractedRef);
    }

    /// <summary>
    /// Points is enumerated completely here, so the DTO holds a snapshot that is independent of
    /// later array changes.
    /// </summary>
    public ScanResultDto ToDto()
    {
        return new ScanResultDto
        {
            ScanParameters = this.ScanParameters,
            Points = this.Points.ToArray()
        };
    }

    public override string ToString()
    {
        // The point count is the flattened sample length, which is Em count times Ex count.
        return $"ScanResult: {this.ScanParameters}, NumberOfPoints: {this.SampleRaw.Length}";
    }
}

/// <summary>
/// Manages the data of a single point in the scan.
/// </summary>
public class ScanResultPoint
{
    /// <summary>
    /// Gets or sets the excitation wavelength in nm for this point.
    /// </summary>
    public int Ex { get; set; }

    /// <summary>
    /// Gets or sets the emission wavelength in nm for this point.
    /// </summary>
    public int Em { get; set; }

    /// <summary>
    /// Gets or sets the sample value as measured from the signal.
    /// </summary>
    public double Sample { get; set; }

    /// <summary>
    /// Gets or sets the reference value as measure from the LS14 Lamp Sample Pair.
    /// This value is given after correcting any DC signal values.
    /// </summary>
    public double? Ref { get; set; }

    public override string ToString()
    {
        return $"Ex: {this.Ex}, Em: {this.Em}, Sample: {this.Sample}, Ref: {this.Ref}";
    }
}

public class ScanResultDto
{
    public ScanParameters ScanParameters { get; set; }
    public ScanResultPoint[] Points { get; set; }
}

/// <summary>
/// Represents the result of a fine calibration process.
/// </summary>
public class WavelengthCalibrationResultDto
{
    public string ResultVersion { get; set; }
    public DateTime Date { get; set; }
    public string ModuleId { get; set; }
    public string Firmware { get; set; }
    public string CellInfoText { get; set; }
    public CoarseCalibrationResult CoarseResult { get; set; }
    public IEnumerable<FineScanResultDto> FineScans { get; set; }

    /// <summary>
    /// Only the coarse zero-order positions are kept. All polynomial coefficients are set to zero,
    /// so the calibration offsets are still range-checked by the constructor.
    /// </summary>
    public FineCalibrationResult BuildFineResult()
    {
        var res = new FineCalibrationResult(
            new GratingCalibration(this.CoarseResult.ExZeroOrderOnCellRefinePositionSteps, 0, 0, 0, this.CoarseResult.EmZeroOrderOnCellRefinePositionSteps, 0, 0, 0),
            this.FineScans.ToDictionary(fs => fs.Scan, fs => new ScanResult(fs.Params, fs.Sample, fs.Ref)));
        return res;
    }

    public static WavelengthCalibrationResultDto FromSolarisAndResults(ICL_Det_Solaris sol, CoarseCalibrationResult coarseResult, FineCalibrationResult fineResult)
    {
        string cellInfo = "failed to fetch";
        // A failed cell-info query must not stop the export, so any exception is swallowed and the
        // placeholder text is kept.
        try
        {
            cellInfo = sol.SendCommand("CELL:INFO?").Reply;
        }
        catch (Exception)
        {
        }

        return new WavelengthCalibrationResultDto()
        {
            ResultVersion = 2026012602.ToString(),
            Date = DateTime.UtcNow,
            ModuleId = sol.ModuleID,
            Firmware = sol.LcModule.ModuleFWRevision + " " + sol.LcModule.ModuleFWRevisionBuild,
            CellInfoText = cellInfo,
            FineScans = fineResult.RamanScans.Select(kv => new FineScanResultDto()
            {
                Scan = kv.Key,
                Params = kv.Value.ScanParameters,
                Ref = kv.Value.RefRaw,
                Sample = kv.Value.SampleRaw,
            }),
            CoarseResult = coarseResult,
        };
    }
}

/// <summary>
/// Represents the result of a fine wavelength scan performed during calibration.
/// </summary>
public class WavelengthAccuracyResult
{
    /// <summary>
    /// Gets or sets the expected excitation wavelength (nm) for point A of the Raman line.
    /// </summary>
    public double PointAExpectedNmEx { get; set; }

    /// <summary>
    /// Gets or sets the expected emission wavelength (nm) for point A of the Raman line.
    /// </summary>
    public double PointAExpectedNmEm { get; set; }

    /// <summary>
    /// Gets or sets the expected excitation wavelength (nm) for point B of the Raman line.
    /// </summary>
    public double PointBExpectedNmEx { get; set; }

    /// <summary>
    /// Gets or sets the expected emission wavelength (nm) for point B of the Raman line.
    /// </summary>
    public double PointBExpectedNmEm { get; set; }

    /// <summary>
    /// Gets or sets the scan A result.
    /// </summary>
    public ScanResultDto? ScanA { get; set; }

    /// <summary>
    /// Gets or sets the scan B result.
    /// </summary>
    public ScanResultDto? ScanB { get; set; }

    /// <summary>
    /// Gets or sets the scan A result after filtering.
    /// </summary>
    public ScanResultDto? ScanAFiltered { get; set; }

    /// <summary>
    /// Gets or sets the scan B result after filtering.
    /// </summary>
    public ScanResultDto? ScanBFiltered { get; set; }

    /// <summary>
    /// Gests or sets the reframed scan result A.
    /// </summary>
    public ScanResultDto? ScanAReframed { get; set; }

    /// <summary>
    /// Gests or sets the reframed scan result B.
    /// </summary>
    public ScanResultDto? ScanBReframed { get; set; }

    /// <summary>
    /// Gets or sets the 2D Gaussian fit result for scan A.
    /// </summary>
    public SharedTestAlgorithms.Detector.FLDWavelengthCalibration.Gaussian2DFitResult? ScanAFitResult { get; set; }

    /// <summary>
    /// Gets or sets the 2D Gaussian fit result for scan B.
    /// </summary>
    public SharedTestAlgorithms.Detector.FLDWavelengthCalibration.Gaussian2DFitResult? ScanBFitResult { get; set; }
}

public class FineScanResultDto
{
    public string Scan { get; set; }
    public ScanParameters Params { get; set; }
    public double[] Ref { get; set; }
    public double[] Sample { get; set; }
}
