/*
 * Drives a Solaris detector through two flows: wavelength calibration and a wavelength accuracy
 * check. The calibration steps must run in order (prepare, coarse calibration, fine scans,
 * evaluation, then writing the calibration) because the coarse and fine results are kept in fields
 * that later steps read. Every public step blocks on its async Internal counterpart with Wait, so
 * an exception arrives wrapped in an AggregateException. Results are recorded as named values on
 * TestResult. The accuracy test also fills plugin result values, writes CSV and JSON copies to the
 * temp folder, and marks the test failed when any result value is flagged invalid.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.TypeSpecific.ProjectSpecific.Solaris.DataObjects;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.DataObjects;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;
using Agilent.LabDeviceToolkit.Xml;
using Newtonsoft.Json;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris
{
    public class SolarisWavelengthTests : SolarisBaseTest
    {
        /// <summary>
        /// Set by DoCoarseCalibration and read by EvaluateResults, so the coarse step must run
        /// first in the same instance.
        /// </summary>
        private CoarseCalibrationResult coarseCalibrationResult;
        /// <summary>
        /// Set by AcquireScansForFineCalibration and read by both EvaluateResults and
        /// SetCalibrationValues.
        /// </summary>
        private FineCalibrationResult fineCalibrationResult;
        private WavelengthCalibrationResultDto calibrationResultDto;

        public void PrepareForWlCalibration()
        {
            // Blocks the caller until the whole preparation completes, including the lamp
            // burn-time wait.
            PrepareForWlCalibrationInternal(CancellationToken).Wait();
        }

        public async Task PrepareForWlCalibrationInternal(System.Threading.CancellationToken cancellationToken)
        {
            // Simulated modules are rejected with an exception before any flushing or lamp
            // handling.
            if (Sol.LcModule.IsSimulator)
            {
                throw new Exception("Cannot perform Wavelength Calibration on a Simulator");
            }

            // If the cell is not confirmed flushed, preparation returns without error and without
            // touching the lamp, so the step still completes.
            if (!EnsureCellFlushed()) return;
            await TurnLampOnIfOffAsync();
            await WaitForLampBurnTime(TimeSpan.FromMinutes(30));
        }

        public void PrepareForWavelengthAccuracyTest()
        {
            PrepareForWavelengthAccuracyTestInternal(CancellationToken).Wait();
        }

        public async Task PrepareForWavelengthAccuracyTestInternal(System.Threading.CancellationToken cancellationToken)
        {
            if (Sol.LcModule.IsSimulator)
            {
                throw new Exception("Cannot perform Wavelength Accuracy Test on a Simulator");
            }

            // Unlike calibration preparation, this one checks for permanent not-ready conditions
            // first, ahead of the flush check.
            EnsureNoPermanentNotReadies();
            if (!EnsureCellFlushed()) return;
            await TurnLampOnIfOffAsync();
            await WaitForLampBurnTime(TimeSpan.FromMinutes(30));
        }

        public void DoCoarseCalibration()
        {
            DoCoarseCalibrationInternal(CancellationToken).Wait();
        }

        public async Task DoCoarseCalibrationInternal(System.Threading.CancellationToken cancellationToken)
        {
            coarseCalibrationResult = await Sol.Calibration_CoarseAsync(cancellationToken);

            // For reporting (MDQ badness visible in Ace) store a few of the values somewhere where they can be fetched easily
            TestResult.NAMEDVALUES.Add("HadToReducePmtToLow", coarseCalibrationResult.HadToReducePmtToLow.ToString(), "", DISPLAYLEVEL.Advanced, false);
            // Max over an empty scan throws, which fails the step before lamp and cell info are
            // stored. Invariant culture keeps the stored text independent of the machine locale.
            TestResult.NAMEDVALUES.Add("MaxIntensityReferenceEx", coarseCalibrationResult.ExZeroOrderFineScan.Max(p => p.Reference).ToString(CultureInfo.InvariantCulture), "counts", DISPLAYLEVEL.Advanced, false);
            TestResult.NAMEDVALUES.Add("MaxIntensitySampleEx", coarseCalibrationResult.ExZeroOrderOnCellRefineScan.Max(p => p.Sample).ToString(CultureInfo.InvariantCulture), "counts", DISPLAYLEVEL.Advanced, false);
            TestResult.NAMEDVALUES.Add("MaxIntensitySampleEm", coarseCalibrationResult.EmZeroOrderOnCellRefineScan.Max(p => p.Sample).ToString(CultureInfo.InvariantCulture), "counts", DISPLAYLEVEL.Advanced, false);
            // Both store helpers swallow their own errors, so missing lamp or cell information
            // never fails the coarse step.
            await StoreLampInfo();
            await StoreCellInfo();
        }

        private async Task StoreLampInfo()
        {
            try
            {
                // Only the first value from the Lamp_Info stream is used; a null value skips all
                // three lamp entries.
                LampInfo lampInfo = await Sol.Lamp_Info.FirstOrDefaultAsync();
                if (lampInfo != null)
                {
                    var serialNumber = TestResult.NAMEDVALUES.Add();
                    serialNumber.NAME = "LampSerial";
                    serialNumber.NAME_LOCALIZED = Strings.LampTagSerialNo_ResultValueName;
                    serialNumber.NAMEDVALUE_VALUE = lampInfo.SerialNumber;
                    serialNumber.Show();

                    var ignitions = TestResult.NAMEDVALUES.Add();
                    ignitions.NAME = "LampIgnitions";
                    ignitions.NAME_LOCALIZED = Strings.LampTagIgnitions_ResultValueName;
                    // N0 shows the ignition count with no decimals.
                    ignitions.SetValueNumeric(lampInfo.Ignitions, "N0");

                    var hours = TestResult.NAMEDVALUES.Add();
                    hours.NAME = "LampHours";
                    hours.NAME_LOCALIZED = Strings.HgXeLamp_TotalBurnTime;
                    // The invariant value keeps full precision, while the localized one is rounded
                    // to two decimals in the user's culture. For example, 1234.567 h is stored as
                    // "1234.567" and shown as "1234,57" under a German culture.
                    hours.NAMEDVALUE_VALUE = lampInfo.BurnTime.TotalHours.ToString(CultureInfo.InvariantCulture);
                    hours.NAMEDVALUE_VALUE_LOCALIZED = lampInfo.BurnTime.TotalHours.ToString("F2", CultureInfo.CurrentCulture);
                    hours.NAMEDVALUE_UNIT = "hours"; // By convention, all Ace "NAMEDVALUES" are in invariant culture
                    hours.NAMEDVALUE_UNIT_LOCALIZED = Strings.Unit_Hours;
                    hours.Show();
                }
            }
            catch (Exception)
            {
                //do not stop the test, it is entirely possible to get the lamp information added later.
            }
        }


        private async Task StoreCellInfo()
        {
            try
            {
                // Runs from both the coarse calibration and the accuracy test, so cell details get
                // recorded in either flow. The product and serial numbers are each passed as both
                // the invariant and the localized value.
                CellInfo cellInfo = await Sol.Cell_GetInfoAsync();
                if (cellInfo != null)
                {
                    TestResult.NAMEDVALUES.Replace(
                        "CellType",
                        Strings.CellType_ResultValueName,
                        cellInfo.ProductNumber,
                        cellInfo.ProductNumber);

                    //Adding Cell Tag Serial No to the Cal Dbase Results Query.
                    TestResult.NAMEDVALUES.Replace(
                        "CellSerial",
                        Strings.CellTagSerialNo_ResultValueName,
                        cellInfo.SerialNumber,
                        cellInfo.SerialNumber);
                }
            }
            catch (Exception)
            {
                //do not stop the test, it is entirely possible to get the cell information added later.
            }
        }

        public void AcquireScansForFineCalibration()
        {
            AcquireScansForFineCalibrationInternal(CancellationToken).Wait();
        }

        public async Task AcquireScansForFineCalibrationInternal(System.Threading.CancellationToken cancellationToken)
        {
            fineCalibrationResult = await Sol.Calibration_FineAsync(cancellationToken);
        }

        public void EvaluateResults()
        {
            EvaluateResultsInternal(CancellationToken).Wait();
        }

        public async Task EvaluateResultsInternal(System.Threading.CancellationToken cancellationToken)
        {
            // Needs the coarse and fine results from earlier steps; if either step did not run,
            // its field is still null when handed over here.
            calibrationResultDto = WavelengthCalibrationResultDto.FromSolarisAndResults(Sol, coarseCalibrationResult, fineCalibrationResult);
            var calibrationResultJson = JsonConvert.SerializeObject(calibrationResultDto);
            TestResult.NAMEDVALUES.Add("WavelengthCalibrationResultJson", calibrationResultJson, "json", DISPLAYLEVEL.Advanced, false);

            try
            {
                // Called only to check that the fine result converts into a grating calibration.
                // The converted value is discarded, and SetCalibrationValues converts it again.
                fineCalibrationResult.ToGratingCalibration();
            }
            catch (Exception ex)
            {
                // The full exception text goes into the test comment before the rethrow, so the
                // step still fails while the details stay with the result.
                TestResult.SET_COMMENT = ex.ToString();
                throw;
            }
        }

        public void SetCalibrationValues()
        {
            SetCalibrationValuesInternal(CancellationToken).Wait();
        }

        public async Task SetCalibrationValuesInternal(System.Threading.CancellationToken cancellationToken)
        {
            // Converted again from the fine result. The test is marked Done only after the write
            // to the detector completes.
            var gratingCalibration = fineCalibrationResult.ToGratingCalibration();
            await Sol.Grating_SetCalibrationAsync(gratingCalibration, false);
            TestStatus = TESTSTATUS.Done;
        }

        private double CalculateDeviation(double measuredNm, double expectedNm)
        {
            // Positive means the measured peak lies above the expected wavelength; 350.4 measured
            // against 350.0 expected gives about +0.4 nm.
            return measuredNm - expectedNm;
        }

        public void PerformWavelengthAccuracyTest()
        {
            // Unlike the other steps, this one takes no cancellation token.
            PerformWavelengthAccuracyTestInternal().Wait();
        }

        public async Task PerformWavelengthAccuracyTestInternal()
        {
            await StoreCellInfo();
            var result = await Sol.Calibration_WavelengthAccuracyAsync();

            // The fit's Muy is taken as the excitation position and Mux as the emission position,
            // for both scan A and scan B.
            PluginData.ResultValues["PointAEx"].Value = CalculateDeviation(result.ScanAFitResult.Muy, result.PointAExpectedNmEx);
            PluginData.ResultValues["PointAEm"].Value = CalculateDeviation(result.ScanAFitResult.Mux, result.PointAExpectedNmEm);
            PluginData.ResultValues["PointBEx"].Value = CalculateDeviation(result.ScanBFitResult.Muy, result.PointBExpectedNmEx);
            PluginData.ResultValues["PointBEm"].Value = CalculateDeviation(result.ScanBFitResult.Mux, result.PointBExpectedNmEm);

            var resultJson = JsonConvert.SerializeObject(result);
            TestResult.NAMEDVALUES.Add("WavelengthAccuracyResultJson", resultJson, "json", DISPLAYLEVEL.Advanced, false);

            // The file name in the temp folder is fixed, so each run overwrites the previous CSV.
            string outputFileCsv = Path.Combine(Path.GetTempPath(), "WavelengthAccuracyResult.csv");
            try
            {
                using (var writer = new StreamWriter(outputFileCsv))
                {
                    writer.WriteLine("ExpectedEx,ExpectedEm,MeasuredEx,MeasuredEm,DeviationEx,DeviationEm");
                    // Expected wavelengths use default invariant formatting, while measured values
                    // and deviations are rounded to two decimals. With expected 350 and measured
                    // 350.437, the row holds 350, 350.44 and 0.44.
                    string rowA = string.Join(",",
                            result.PointAExpectedNmEx.ToString(CultureInfo.InvariantCulture),
							result.PointAExpectedNmEm.ToString(CultureInfo.InvariantCulture),
                            result.ScanAFitResult.Muy.ToString("F2", CultureInfo.InvariantCulture),
                            result.ScanAFitResult.Mux.ToString("F2", CultureInfo.InvariantCulture),
                            CalculateDeviation(result.ScanAFitResult.Muy, result.PointAExpectedNmEx).ToString("F2", CultureInfo.InvariantCulture),
                            CalculateDeviation(result.ScanAFitResult.Mux, result.PointAExpectedNmEm).ToString("F2", CultureInfo.InvariantCulture)
                            );
                    writer.WriteLine(rowA);

                    string rowB = string.Join(",",
                            result.PointBExpectedNmEx.ToString(CultureInfo.InvariantCulture),
							result.PointBExpectedNmEm.ToString(CultureInfo.InvariantCulture),
                            result.ScanBFitResult.Muy.ToString("F2", CultureInfo.InvariantCulture),
                            result.ScanBFitResult.Mux.ToString("F2", CultureInfo.InvariantCulture),
                            CalculateDeviation(result.ScanBFitResult.Muy, result.PointBExpectedNmEx).ToString("F2", CultureInfo.InvariantCulture),
                            CalculateDeviation(result.ScanBFitResult.Mux, result.PointBExpectedNmEm).ToString("F2", CultureInfo.InvariantCulture)
                            );
                    writer.WriteLine(rowB);

                    await writer.FlushAsync();
                }

                AddLogLine("Wrote ACE CSV Wavelength Accuracy Result to " + outputFileCsv, LOG_CATEGORY.LogMessage);
            }
            catch (Exception ex)
            {
                // A write failure is only logged; it does not change the test status.
                AddLogLine($"Failed to write ACE CSV Result to {outputFileCsv}: {ex}", LOG_CATEGORY.LogError);
            }

            string outputFileJson = Path.Combine(Path.GetTempPath(), "WavelengthAccuracyResult.json");
            try
            {
                // Writes the same JSON text already stored in the named values.
                File.WriteAllText(outputFileJson, resultJson);
                AddLogLine("Wrote ACE JSON Wavelength Accuracy Result to " + outputFileJson, LOG_CATEGORY.LogMessage);
            }
            catch (Exception ex)
            {
                AddLogLine($"Failed to write ACE JSON Result to {outputFileJson}: {ex}", LOG_CATEGORY.LogError);
            }

            // When no value is flagged invalid, the status is left untouched, so this method never
            // marks the test passed by itself.
            if (PluginData.ResultValues.Values.Any(r => r.TestXmlItem.ISVALIDSpecified && !r.TestXmlItem.ISVALID)) //Fail if there is any failed parameter.
            {
                TestResult.SET_COMMENT = Strings.WLAccuracy_FailureRecommendation;
                TestStatus = TESTSTATUS.Failed;
            }
        }
    }
}
