/*
 * Collects the scan rows and found positions, in steps, from each stage of a coarse grating
 * calibration for the excitation and emission sides. It also stores expected and actual
 * first-order 365 nm positions, with their differences computed on read. ToString prints only the
 * zero-order positions, and ToGratingCalibration turns two of them into offsets.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    public class CoarseCalibrationResult
    {
        public IReadOnlyCollection<VeloScanResultRow> ExZeroOrderCoarseScan { get; set; }
        public int ExZeroOrderCoarsePositionSteps { get; set; }

        public IReadOnlyCollection<VeloScanResultRow> ExZeroOrderFineScan { get; set; }
        public int ExZeroOrderFinePositionSteps { get; set; }

        public int ExZeroOrderOnCellPositionSteps { get; set; }

        public IReadOnlyCollection<VeloScanResultRow> EmZeroOrderCoarseScan { get; set; }
        public int EmZeroOrderCoarsePositionSteps { get; set; }
        public bool HadToReducePmtToLow { get; set; }

        public IReadOnlyCollection<VeloScanResultRow> EmZeroOrderFineScan { get; set; }
        public int EmZeroOrderFinePositionSteps { get; set; }

        public IReadOnlyCollection<VeloScanResultRow> ExZeroOrderOnCellRefineScan { get; set; }
        public int ExZeroOrderOnCellRefinePositionSteps { get; set; }

        public IReadOnlyCollection<VeloScanResultRow> EmZeroOrderOnCellRefineScan { get; set; }
        public int EmZeroOrderOnCellRefinePositionSteps { get; set; }

        public IReadOnlyCollection<VeloScanResultRow> ExFirstOrder365nmScan { get; set; }
        public int ExFirstOrder365nmPositionExpectedSteps { get; set; }
        public int ExFirstOrder365nmPositionActualSteps { get; set; }
        /// <summary>
        /// This is computed on every read as actual minus expected; for example, expected 1200 and
        /// actual 1185 give -15.
        /// </summary>
        public int ExFirstOrder365nmPositionErrorSteps => ExFirstOrder365nmPositionActualSteps - ExFirstOrder365nmPositionExpectedSteps;

        public IReadOnlyCollection<VeloScanResultRow> EmFirstOrder365nmScan { get; set; }
        public int EmFirstOrder365nmPositionExpectedSteps { get; set; }
        public int EmFirstOrder365nmPositionActualSteps { get; set; }
        /// <summary>
        /// The same rule applies on the emission side: a positive value means the actual position
        /// lies above the expected one.
        /// </summary>
        public int EmFirstOrder365nmPositionErrorSteps => EmFirstOrder365nmPositionActualSteps - EmFirstOrder365nmPositionExpectedSteps;

        public override string ToString()
        {
            // The first-order 365 nm values and the PMT flag are left out of this text.
            return $"ExZeroOrderCoarsePositionSteps: {ExZeroOrderCoarsePositionSteps}\n" +
                $"ExZeroOrderFinePositionSteps: {ExZeroOrderFinePositionSteps}\n" +
                $"ExZeroOrderOnCellPositionSteps: {ExZeroOrderOnCellPositionSteps}\n" +
                $"EmZeroOrderCoarsePositionSteps: {EmZeroOrderCoarsePositionSteps}\n" +
                $"EmZeroOrderFinePositionSteps: {EmZeroOrderFinePositionSteps}\n" +
                $"ExZeroOrderOnCellRefinePositionSteps: {ExZeroOrderOnCellRefinePositionSteps}\n" +
                $"EmZeroOrderOnCellRefinePositionSteps: {EmZeroOrderOnCellRefinePositionSteps}";
        }

        public GratingCalibration ToGratingCalibration()
        {
            // The with expression copies NullCalibration and replaces only the two offsets, so
            // every other field keeps NullCalibration's values. Excitation takes the on-cell
            // position and emission takes the fine position, not the refine results.
            return GratingCalibration.NullCalibration with {
                ExZeroOffsetSteps = this.ExZeroOrderOnCellPositionSteps,
                EmZeroOffsetSteps = this.EmZeroOrderFinePositionSteps

            };
        }
    }
}
